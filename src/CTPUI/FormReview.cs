/*
 * Sets up a full-screen review window and keeps the form's colors and controls ready for drawing.
 * The constructor points the static delegate fields at this instance's methods, so other code can
 * call back into the form to repaint panels and to supply indicator data and price ranges. It then
 * sizes the form to the screen, works out the bar geometry, fills both indicator combo boxes and
 * puts the designer controls into slot 0 of the per-slot arrays. Last, it loads colors and lays
 * out the panels. loadColors reads RGB triples through tryReadColor and overwrites only those
 * IndicatorCalculator colors whose stored triple has no negative component.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ServiceModel;
using TechnicalIndicators;

namespace CTPUI

{
    public partial class FormReview : Form
    { 
        public static Label invoker;

        /// <summary>
        /// Set once in the constructor from headerLabel's vertical position, and used as the base
        /// that colorTop is measured from.
        /// </summary>
        private int titleTop;
        private int colorTop;
        private int chartHeight, chartWidth, dragStartX;
        /// <summary>
        /// barWidth is fixed at 4 in the constructor, and barSpacing is derived from it only there,
        /// so changing barWidth later leaves the spacing at its old value.
        /// </summary>
        private int barWidth;
        private int barSpacing;
        private int dragStartY, mouseX, mouseY, PlotWidth, visibleBarCount;
        private bool ctrlDown;
        private bool isRefreshing;

        /// <summary>
        /// These fields are static and every construction overwrites them, so each delegate always
        /// wraps the methods of the most recently created FormReview.
        /// </summary>
        public static del_RefreshPanel refreshPanelCallback;
        public static del_SupplyMainIndData supplyMainIndDataCallback;
        public static del_UpdateBarsMainHLPP updateBarsMainHLPPCallback;
        public static del_SupplyIndData supplyIndDataCallback;
        public static del_UpdateBarsIndHLPP updateBarsIndHLPPCallback;

        private IContainer components;
        private Label cursorTimeLabel;
        private Button ActionButton;
        private CheckBox showLatestBox;
        private CheckBox showBarsCheckBox;
        private Label instrumentSummaryLabel;
        private Label portfolioSummaryLabel;
        private Label headerLabel;
        private Label valueLabel;
        private PictureBox firstPanel;
        private Label insNameLabel;
        private Label dateLabel;
        private Label timeLabel;
        private Label costLabel;
        private Label volumeLabel;
        private Label floatLabel;
        private Label errorLabel;
        private Label dealsLabel;
        private Button refreshButton;
        private Button editButton;
        private Button moveDownButton;
        private Button moveUpButton;
        private Button removeButton;
        private Button addButton;
        private Button clearButton;
        private Button setButton;
        private Label summaryLabel;
        private NumericUpDown indexUpDown;
        private Label mainIndLabel;
        private ComboBox indList;
        private Label indLabel;
        private ComboBox IndicatorComboBox;
        private Label idLabel;
        private Label loadingLabel;
        private Label thresholdLabel;
        private NumericUpDown thresholdUpDown;

        /// <summary>
        /// The native routine writes its text into the StringBuilder passed in, which is marshalled
        /// as an ANSI buffer sized by the builder's capacity.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F048", CharSet = CharSet.Ansi)]
        public static extern void voidGetTimeString(double time, int type, StringBuilder result);

        private int leftTitle = 20;
        private int emptyRow = 20;
        private int fixWidth = 20;
        private int deltaWidth = 20;
        /// <summary>
        /// All three entries start as the same gray.
        /// </summary>
        private Color[] barColors = new Color[3] { Color.FromArgb(160, 160, 160), Color.FromArgb(160, 160, 160), Color.FromArgb(160, 160, 160) };
        private Color SeparatorColor = Color.FromArgb(100,100,100);
        private Color textColor = Color.FromArgb(255, 255, 255);
        private string selectedId = string.Empty;
        private DateAndTime currentDateTime = new DateAndTime();

        private double commission = 5;
        /// <summary>
        /// Each per-key dictionary starts empty, and reading one with the indexer before its key
        /// has been added throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, int> currentIndex = new Dictionary<string, int> { };
        private Dictionary<string, int> firstVisibleIndex = new Dictionary<string, int> { };
        private Dictionary<string, double> crossPrices = new Dictionary<string, double> { };
        private Dictionary<string, double> highByInd = new Dictionary<string, double> { };
        private Dictionary<string, double> lowByInd = new Dictionary<string, double> { };
        private Dictionary<string, int> RowHeights = new Dictionary<string, int> { };
        private Dictionary<string, int> selectedBarIndex = new Dictionary<string, int> { };
        private Dictionary<string, Dictionary<string, double>> IndicatorFormats = new Dictionary<string, Dictionary<string, double>> { };
        private Dictionary<string, Dictionary<string, double>> indicatorLow = new Dictionary<string, Dictionary<string, double>> { };
        private Dictionary<string, Dictionary<string, double>> IndicatorScales = new Dictionary<string, Dictionary<string, double>> { };
        private Dictionary<string, int> TopOffsets = new Dictionary<string, int> { };
        private Dictionary<string, double> highPrice = new Dictionary<string, double> { };
        private Dictionary<string, bool> clearPending = new Dictionary<string, bool> { };

        private List<ReviewBar> portfolioBars = new List<ReviewBar> { };

        /// <summary>
        /// Every control array has three slots, but the constructor fills only slot 0; slots 1 and
        /// 2 stay null at this point.
        /// </summary>
        private Label[] summaryLabels = new Label[3];
        private Label[] valueLabels = new Label[3];
        private Label[] unitLabels = new Label[3];
        private NumericUpDown[] quantityInputs = new NumericUpDown[3];
        private Button[] coverButtons = new Button[3];
        private Button[] clearButtons = new Button[3];
        private Button[] addButtons = new Button[3];
        private Button[] removeButtons = new Button[3];
        private Button[] clearButtons3 = new Button[3];
        private Button[] moveDownButtons = new Button[3];
        private Button[] clearButtons2 = new Button[3];


        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormReview()
        {
            // Runs first because every designer control read below, such as headerLabel, firstPanel
            // and the combo boxes, exists only after this call.
            InitializeComponent();

            //加入回调函数
            refreshPanelCallback = new del_RefreshPanel(RenderPanel);
            // Each delegate is bound to a method of this instance, so a call through the static
            // field acts on this form's fields and controls.
            supplyMainIndDataCallback = new del_SupplyMainIndData(ApplyMainIndicator);
            updateBarsMainHLPPCallback = new del_UpdateBarsMainHLPP(RecomputePriceRange);
            supplyIndDataCallback = new del_SupplyIndData(DispatchIndicator);
            updateBarsIndHLPPCallback = new del_UpdateBarsIndHLPP(ComputeIndicatorRange);
            
            //设置宽高
            Height = IndicatorCalculator.ScreenHeight;
            Width = IndicatorCalculator.ScreenWidth;
            // With the screen's width and height and a location at the origin, the form covers the
            // whole screen.
            Location = new Point(0, 0);

            titleTop = headerLabel.Location.Y;
            // colorTop is firstPanel's vertical offset from the title label rather than an
            // absolute position, so it stays valid if the title row moves.
            colorTop = firstPanel.Location.Y - titleTop;

            // With leftTitle at 20, the header label spans the form width minus 20 pixels.
            headerLabel.Width = Width - leftTitle;
            barWidth = 4;
            // Ceiling of 4 × 1.4 = 5.6, so barSpacing is 6.
            barSpacing = (int)Math.Ceiling(barWidth * 1.4);

            // Runs three times, once per slot, so each instrument id starts as an empty string
            // rather than null.
            for(int ix = 0; ix < 3; ix ++)
            {
                instrumentIds[ix] = string.Empty;
            }

            //初始化各类对象
            IndicatorComboBox.DropDownHeight = Height - IndicatorComboBox.Location.Y - 100;
            // The drop-down reaches to 100 pixels above the form's bottom edge; for example, a
            // 1080-pixel form with the list at y = 80 gives a 900-pixel drop-down.
            indList.DropDownHeight = Height - indList.Location.Y - 100;
            // Showing element 0 as the initial text requires each indicator name list to have at
            // least one entry; an empty list throws IndexOutOfRangeException.
            IndicatorComboBox.Items.AddRange(Const.mainIndsStrs);
            IndicatorComboBox.Text = Const.mainIndsStrs[0];
            indList.Items.AddRange(Const.indsStrs);
            indList.Text = Const.indsStrs[0];

            // The designer-placed controls become slot 0 of the per-slot display arrays, so code
            // that indexes these arrays reaches them at index 0.
            panels[0] = firstPanel;
            showInss[0] = insNameLabel;
            showDates[0] = dateLabel;
            showTimes[0] = timeLabel;
            showCosts[0] = costLabel;
            showVols[0] = volumeLabel;
            showFloats[0] = floatLabel;

            summaryLabels[0] = summaryLabel;
            valueLabels[0] = valueLabel;
            unitLabels[0] = thresholdLabel;
            quantityInputs[0] = thresholdUpDown;

            coverButtons[0] = setButton;
            clearButtons[0] = clearButton;
            addButtons[0] = addButton;
            removeButtons[0] = removeButton;
            // clearButtons3 slot 0 receives moveUpButton and clearButtons2 slot 0 receives
            // editButton.
            clearButtons3[0] = moveUpButton;
            moveDownButtons[0] = moveDownButton;
            clearButtons2[0] = editButton;
            
            //初始化界面布局
            loadColors();
            // loadColors runs first, so any IndicatorCalculator colors the layout reads already
            // hold their configured values.
            LayoutReviewPanels();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void loadColors()
        {
            Color color;
            // The loop runs five times, and each smaller gate limits how many indexed keys a
            // family reads: five for MA, EMA and Ene, four for Cr, Macd and Dmi, three and two for
            // the later groups. For example, ix = 3 reads MAColor3, EMAColor3, EneColor3,
            // CrColor3, MacdColor3 and DmiColor3 and skips the rest.
            for (int ix = 0; ix < 5; ix++)
            {
                // A key whose read fails leaves the existing IndicatorCalculator color unchanged,
                // so the built-in defaults stay in place for anything not configured.
                if (tryReadColor("MAColor" + ix, out color)) IndicatorCalculator.HeatColors[ix] = color;
                if (tryReadColor("EMAColor" + ix, out color)) IndicatorCalculator.EmaColors[ix] = color;
                if (tryReadColor("EneColor" + ix, out color)) IndicatorCalculator.EnvelopeColors[ix] = color;

                if (ix < 4)
                {
                    if (tryReadColor("CrColor" + ix, out color)) IndicatorCalculator.CrColors[ix] = color;
                    if (tryReadColor("MacdColor" + ix, out color)) IndicatorCalculator.GradeColors[ix] = color;
                    if (tryReadColor("DmiColor" + ix, out color)) IndicatorCalculator.DmiColors[ix] = color;
                }

                // The "BarColor", "KdjColor" and "RsiColor" keys fill WarningColors, BandColors
                // and BorderColors.
                if (ix < 3)
                {
                    if (tryReadColor("BarColor" + ix, out color)) IndicatorCalculator.WarningColors[ix] = color;
                    if (tryReadColor("BollColor" + ix, out color)) IndicatorCalculator.BollColors[ix] = color;
                    if (tryReadColor("BbibollColor" + ix, out color)) IndicatorCalculator.BbiBollColors[ix] = color;
                    if (tryReadColor("KdjColor" + ix, out color)) IndicatorCalculator.BandColors[ix] = color;
                    if (tryReadColor("RsiColor" + ix, out color)) IndicatorCalculator.BorderColors[ix] = color;
                    if (tryReadColor("BiasColor" + ix, out color)) IndicatorCalculator.BiasColors[ix] = color;
                }

                if (ix < 2)
                {
                    if (tryReadColor("LineIndColor" + ix, out color)) IndicatorCalculator.TrendColors[ix] = color;
                    if (tryReadColor("VolColor" + ix, out color)) IndicatorCalculator.LineColors[ix] = color;
                    if (tryReadColor("DmaColor" + ix, out color)) IndicatorCalculator.DmaColors[ix] = color;
                    if (tryReadColor("ArbrColor" + ix, out color)) IndicatorCalculator.ArbrColors[ix] = color;
                    if (tryReadColor("PsyColor" + ix, out color)) IndicatorCalculator.PsyColors[ix] = color;
                }

                // These keys have no index suffix, so they are read only once, on the first pass.
                // "BbiColor" and "WrColor" set the calculator's BackColor and ForeColor,
                // "RocColor" sets CursorColor and "ProfitColor" sets ErrorColor.
                if (ix < 1)
                {
                    if (tryReadColor("LineColor", out color)) IndicatorCalculator.HeaderTextColor = color;
                    if (tryReadColor("LineMainIndColor", out color)) IndicatorCalculator.LineMainIndColor = color;
                    if (tryReadColor("BbiColor", out color)) IndicatorCalculator.BackColor = color;
                    if (tryReadColor("WrColor", out color)) IndicatorCalculator.ForeColor = color;
                    if (tryReadColor("VrColor", out color)) IndicatorCalculator.SelectionColor = color;
                    if (tryReadColor("AtrColor", out color)) IndicatorCalculator.AtrColor = color;
                    if (tryReadColor("CciColor", out color)) IndicatorCalculator.CciColor = color;
                    if (tryReadColor("RocColor", out color)) IndicatorCalculator.CursorColor = color;
                    if (tryReadColor("ProfitColor", out color)) IndicatorCalculator.ErrorColor = color;
                    if (tryReadColor("ObvColor", out color)) IndicatorCalculator.NoteColor = color;
                    if (tryReadColor("AsiColor", out color)) IndicatorCalculator.AsiColor = color;
                }
            }
        }

        /// <summary>
        /// Reads a red-green-blue triple under the key in the "Colors" section. Any negative
        /// component counts as "not configured": the method returns false and hands back
        /// Color.Empty, which the caller ignores. A component above 255 makes Color.FromArgb throw
        /// ArgumentException rather than return false.
        /// </summary>
        private static bool tryReadColor(string key, out Color color)
        {
            int[] rgb = IndicatorCalculator.ReadIntTriple("Colors", key);
            if (rgb[0] >= 0 && rgb[1] >= 0 && rgb[2] >= 0)
            {
                color = Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                return true;
            }
            color = Color.Empty;
            return false;
        }

    }
}
