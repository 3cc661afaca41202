using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.ServiceModel;
using CTPDP.CTPService;
using ConnectionAPI;
using TechnicalIndicators;

namespace CTPUI

{
    public partial class FormReview : Form
    { 
        public static Label invoker;

        private int titleTop;
        private int colorTop;
        private int rowAvgHeight, rowMyHeight, rowVolHeight;
        private int offsetTickix;
        private int offsetPanelix;
        private int rowEneHeight, rowBarsHeight, rowMacdHeight, rowDmiHeight, rowKdjHeight;
        private bool layoutDone;
        private bool redrawPending;

        /// <summary>
        /// These callbacks are static, so each new FormReview overwrites them and routes every
        /// caller to the most recently built instance.
        /// </summary>
        public static del_RefreshPanel refreshPanelCallback;
        public static del_SupplyMainIndData supplyMainIndDataCallback;
        public static del_UpdateBarsMainHLPP updateBarsMainHLPPCallback;
        public static del_SupplyIndData supplyIndDataCallback;
        public static del_UpdateBarsIndHLPP updateBarsIndHLPPCallback;

        private IContainer components;
        private Label label1;
        private Button button4;
        private CheckBox checkBox1;
        private CheckBox checkBox2;
        private Label label3;
        private Label label5;
        private Label label2;
        private Label label23;
        private PictureBox pictureBox1;
        private Label label_ins1;
        private Label label_date1;
        private Label label_time1;
        private Label label_cost1;
        private Label label_vol1;
        private Label label_float1;
        private Label label6;
        private Label label7;
        private Button button5;
        private Button button3;
        private Button button2;
        private Button button10;
        private Button button20;
        private Button button33;
        private Button button11;
        private Button button1;
        private Label label19;
        private NumericUpDown numericUpDown1;
        private Label label8;
        private ComboBox comboBox2;
        private Label label9;
        private ComboBox comboBox1;
        private Label label10;
        private Label label11;
        private Label label4;
        private NumericUpDown numericUpDown3;

        [DllImport("msvcq110.dll", EntryPoint = "F048", CharSet = CharSet.Ansi)]
        public static extern void voidGetTimeString(double time, int type, StringBuilder result);

        private int leftTitle = 20;
        private int emptyRow = 20;
        private int fixWidth = 20;
        private int deltaWidth = 20;
        private Color[] deskColors = new Color[3] { Color.FromArgb(160, 160, 160), Color.FromArgb(160, 160, 160), Color.FromArgb(160, 160, 160) };
        private Color lineColor = Color.FromArgb(100,100,100);
        private Color deltaColor = Color.FromArgb(255, 255, 255);
        private string curCandleType = string.Empty;
        private DateAndTime curDateAndTime = new DateAndTime();

        private double stepWidthRatio = 5;
        private Dictionary<string, int> gridWidthTypeix = new Dictionary<string, int> { };
        private Dictionary<string, int> gridHeightTypeix = new Dictionary<string, int> { };
        private Dictionary<string, double> latestTickPrices = new Dictionary<string, double> { };
        private Dictionary<string, double> gridHighTypeix = new Dictionary<string, double> { };
        private Dictionary<string, double> gridLowTypeix = new Dictionary<string, double> { };
        private Dictionary<string, int> gridOffsetTypeix = new Dictionary<string, int> { };
        private Dictionary<string, int> offsetWidthTypeix = new Dictionary<string, int> { };
        private Dictionary<string, Dictionary<string, double>> ma_values = new Dictionary<string, Dictionary<string, double>> { };
        private Dictionary<string, Dictionary<string, double>> ema_values = new Dictionary<string, Dictionary<string, double>> { };
        private Dictionary<string, Dictionary<string, double>> OHLC_values = new Dictionary<string, Dictionary<string, double>> { };
        private Dictionary<string, int> HLPeriodTypeix = new Dictionary<string, int> { };
        private Dictionary<string, double> HLPriceTypeix = new Dictionary<string, double> { };
        private Dictionary<string, bool> TypeixPanelLoaded = new Dictionary<string, bool> { };

        private List<ReviewBar> subReviewBars = new List<ReviewBar> { };

        private Label[] showInsLabels = new Label[3];
        private Label[] showDateLabels = new Label[3];
        private Label[] showTimeLabels = new Label[3];
        private NumericUpDown[] deltaTextBoxes = new NumericUpDown[3];
        private Button[] typeixDeltaButtons = new Button[3];
        private Button[] typeixRawDelatButtons = new Button[3];
        private Button[] typeixLoadButtons = new Button[3];
        private Button[] typeixRawPosButtons = new Button[3];
        private Button[] typeixDetailButtons = new Button[3];
        private Button[] typeixDeleteButtons = new Button[3];
        private Button[] typeixUnitButtons = new Button[3];


        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormReview()
        {
            // Runs first because every designer control read below, such as label2, pictureBox1
            // and the combo boxes, exists only after this call.
            InitializeComponent();

            //加入回调函数
            refreshPanelCallback = new del_RefreshPanel(RenderPanel);
            supplyMainIndDataCallback = new del_SupplyMainIndData(ApplyMainIndicator);
            updateBarsMainHLPPCallback = new del_UpdateBarsMainHLPP(RecomputePriceRange);
            supplyIndDataCallback = new del_SupplyIndData(DispatchIndicator);
            updateBarsIndHLPPCallback = new del_UpdateBarsIndHLPP(ComputeIndicatorRange);
            
            //设置宽高
            Height = IndicatorCalculator.ShiftOffset;
            Width = IndicatorCalculator.ScanStep;
            Location = new Point(0, 0);

            titleTop = label2.Location.Y;
            // colorTop is pictureBox1's vertical offset from the title label rather than an
            // absolute position, so it stays valid if the title row moves.
            colorTop = pictureBox1.Location.Y - titleTop;

            // The title spans the window width minus the left margin, so it has to be set after
            // Width.
            label2.Width = Width - leftTitle;
            offsetTickix = 4;
            // Ceiling of 4 × 1.4 = 5.6, so offsetPanelix is 6.
            offsetPanelix = (int)Math.Ceiling(offsetTickix * 1.4);

            for(int ix = 0; ix < 3; ix ++)
            {
                // All three instrument slots start as empty strings, so later code never sees null
                // here.
                instrumentIds[ix] = string.Empty;
            }

            //初始化各类对象
            comboBox1.DropDownHeight = Height - comboBox1.Location.Y - 100;
            comboBox2.DropDownHeight = Height - comboBox2.Location.Y - 100;
            comboBox1.Items.AddRange(Const.mainIndsStrs);
            // The first entry is the default choice, so mainIndsStrs and indsStrs must not be
            // empty.
            comboBox1.Text = Const.mainIndsStrs[0];
            comboBox2.Items.AddRange(Const.indsStrs);
            comboBox2.Text = Const.indsStrs[0];

            // Only slot 0 of each per-panel array is bound to a designer control here; slots 1 and
            // 2 of the arrays declared in this file are still null when the constructor ends.
            panels[0] = pictureBox1;
            showInss[0] = label_ins1;
            showDates[0] = label_date1;
            showTimes[0] = label_time1;
            showCosts[0] = label_cost1;
            showVols[0] = label_vol1;
            showFloats[0] = label_float1;

            showInsLabels[0] = label19;
            showDateLabels[0] = label23;
            showTimeLabels[0] = label4;
            deltaTextBoxes[0] = numericUpDown3;

            typeixDeltaButtons[0] = button1;
            typeixRawDelatButtons[0] = button11;
            typeixLoadButtons[0] = button33;
            typeixRawPosButtons[0] = button20;
            typeixDetailButtons[0] = button10;
            typeixDeleteButtons[0] = button2;
            typeixUnitButtons[0] = button3;
            
            //初始化界面布局
            loadColors();
            LayoutReviewPanels();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void loadColors()
        {
            Color color;
            // Keys are numbered from 0, so MAColor0 to MAColor4 fill entries 0 to 4.
            for (int ix = 0; ix < 5; ix++)
            {
                if (tryReadColor("MAColor" + ix, out color)) IndicatorCalculator.HeatColors[ix] = color;
                if (tryReadColor("EMAColor" + ix, out color)) IndicatorCalculator.EmaColors[ix] = color;
                if (tryReadColor("EneColor" + ix, out color)) IndicatorCalculator.EnvelopeColors[ix] = color;

                if (ix < 4)
                {
                    if (tryReadColor("CrColor" + ix, out color)) IndicatorCalculator.CrColors[ix] = color;
                    if (tryReadColor("MacdColor" + ix, out color)) IndicatorCalculator.GradeColors[ix] = color;
                    if (tryReadColor("DmiColor" + ix, out color)) IndicatorCalculator.DmiColors[ix] = color;
                }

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

                if (ix < 1)
                {
                    if (tryReadColor("LineColor", out color)) IndicatorCalculator.HeaderTextColor = color;
                    if (tryReadColor("LineMainIndColor", out color)) IndicatorCalculator.MainIndLineColor = color;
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
        /// Reads an R,G,B triple from the "Colors" section. If any component is negative, the entry
        /// counts as absent, color is set to Color.Empty and the caller keeps its current colour.
        /// </summary>
        private static bool tryReadColor(string key, out Color color)
        {
            // The returned array must hold at least three values.
            int[] rgb = IndicatorCalculator.ReadIntTriple("Colors", key);
            if (rgb[0] >= 0 && rgb[1] >= 0 && rgb[2] >= 0)
            {
                // FromArgb with three values gives an opaque colour, for example (255, 0, 0) is
                // opaque red. A component above 255 makes it throw ArgumentException.
                color = Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                return true;
            }
            color = Color.Empty;
            return false;
        }

    }
}
