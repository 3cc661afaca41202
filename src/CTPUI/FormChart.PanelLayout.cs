/*
 * Lays out the chart form as a grid of equal chart panels. AddPanels picks a row and column count
 * from activeTabIndex and sizes slot 0 to one grid cell. For each active product it then
 * recomputes how many bars fit across the chart width and where the visible bar range starts. Slot
 * 0's controls act as the template: every other slot's controls are either built fresh as copies
 * of slot 0's, or kept and only moved, each offset by that cell's column and row pitch. State is
 * shared through the form's per-slot control arrays and IndicatorCalculator's static dictionaries
 * VisibleBarCount, VisibleStart and VisibleEnd, and each active slot is redrawn once, after
 * placement and ranges are settled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using TechnicalIndicators;


namespace CTPUI
{
    public partial class FormChart : Form
    {
        /// <summary>
        /// Lays out activeTabIndex slots. panelIndex is the first slot whose controls are created
        /// anew, so slots from 1 up to panelIndex - 1 keep their existing controls and are only
        /// resized or moved. With panelIndex 1 or lower, every slot from 1 upward is rebuilt. Slot
        /// 0 is never recreated here, because all copies read their Size, Location offsets, colours
        /// and text from slot 0's controls. The size fields panelHeight, panelWidth and
        /// diagramWidth are written here and stay set after the call.
        /// </summary>
        private void AddPanels(int panelIndex)
        {
            // Writes an entry marker before any size or range changes, so the log shows the layout
            // pass starting ahead of the redraws at the end.
            IndicatorCalculator.LogOrder("addPanels（分配面板及合约）-------------------");
            // 分配每个面板，并添加合约到面板
            // 计算面板大小
            int vHeight = IndicatorCalculator.ScreenHeight - DefaultPeriod - labelTop;
            int tHeight;
            // Row count from the panel count: three rows for 3 or for 5 and more, two rows for 2
            // or 4, one row for 0 or 1. For example, with vHeight 900 and activeTabIndex 4 the
            // cell height tHeight is 450. Integer division drops any leftover pixels.
            if ((activeTabIndex > 4) || (activeTabIndex == 3))
            {
                tHeight = vHeight / 3;
            }
            else if (activeTabIndex > 1)
            {
                tHeight = vHeight / 2;
            }
            else
            {
                tHeight = vHeight;
            }
            // tHeight stays the row pitch used later to offset slots, while panelHeight is the
            // picture height inside a cell, smaller by dayBeginIndex and LinePeriod. With tHeight
            // 450 and those two at 20 and 30, panelHeight is 400.
            panelHeight = tHeight - dayBeginIndex - LinePeriod;
            //每个面板大小
            panels[0].Height = panelHeight;
            // Only slot 0 is sized here. Reused slots copy panels[0].Size and PriceLabels[0].Size
            // in the else branch, and new slots copy them when created.
            PriceLabels[0].Height = panelHeight;

            // For more than six panels formDetailWidth keeps whatever value it already held, so
            // the width available to the grid depends on the earlier state in that case.
            if (activeTabIndex <= 6)
            {
                formDetailWidth = 444;
            }
            // Horizontal space shared by all columns: the screen width less the side strip and the
            // detail area.
            int vWidth = IndicatorCalculator.ScreenWidth - sideWidth - formDetailWidth;
            int tWidth;
            // Column count: one column for up to 3 panels, two for 4 to 6, three for 7 and more.
            // Together with the row rule this gives 4 as two by two, 5 and 6 as two columns by
            // three rows, and 7 or more as three by three.
            if (activeTabIndex <= 3)
            {
                tWidth = vWidth;
            }
            else if (activeTabIndex <= 6)
            {
                tWidth = vWidth / 2;
            }
            else
            {
                tWidth = vWidth / 3;
            }
            // tWidth stays the column pitch for offsets, while panelWidth is the picture width,
            // narrower by leftWidth and splitWidth. The same width applies to every slot, since
            // all cells are equal.
            panelWidth = tWidth - leftWidth - splitWidth;
            panels[0].Width = panelWidth;
            diagramWidth = panelWidth - leftMargin - rightMargin; //图表宽度 = 图表面板宽度 - 图表左侧间隔 - 图表右侧间隔 
            // Every active product gets a bar count from the same diagramWidth, because all cells
            // share one size. The count is therefore recomputed whenever the grid changes.
            foreach (string key in IndicatorCalculator.ActiveProductIds)
            {
                // Subtracting the remainder first makes this an exact whole-number division, so
                // for positive values the result is the floor of diagramWidth over
                // BarCenterShift[key]. That shift works as the horizontal pixels per bar. For
                // example, width 700 and shift 6 give 700 % 6 = 4, and 696 / 6 = 116 bars. A shift
                // of 0 would throw DivideByZeroException.
                int t_DataBarWidth = (diagramWidth - diagramWidth % IndicatorCalculator.BarCenterShift[key]) / IndicatorCalculator.BarCenterShift[key];
                // Floor of two bars, so a very narrow cell still yields a usable range. For
                // example, width 10 and shift 8 give 1, which is raised to 2.
                if (t_DataBarWidth < 2)
                {
                    t_DataBarWidth = 2;
                }

                // Both branches store the same value, so VisibleBarCount ends up with one entry per
                // key in ActiveProductIds.
                if (!IndicatorCalculator.VisibleBarCount.ContainsKey(key))
                {
                    IndicatorCalculator.VisibleBarCount.Add(key, t_DataBarWidth);
                }
                else
                {
                    IndicatorCalculator.VisibleBarCount[key] = t_DataBarWidth;
                }


                // This start index puts the last bar at the right edge. With VisibleEnd 99 and a
                // count of 23 it is 77, and 77 to 99 are exactly 23 bars.
                IndicatorCalculator.VisibleStart[key] = IndicatorCalculator.VisibleEnd[key] - IndicatorCalculator.VisibleBarCount[key] + 1;
                // When fewer bars lie before VisibleEnd than fit on screen, the start goes
                // negative and is clamped to the first bar. For example, VisibleEnd 30 with a
                // count of 116 gives -85, which becomes 0, and the panel then shows only 31 bars,
                // from 0 to 30. VisibleEnd must already hold an entry for every active key.
                if (IndicatorCalculator.VisibleStart[key] < 0)
                {
                    IndicatorCalculator.VisibleStart[key] = 0;
                }
            }


            //修改每个面板上的图表面板以及所有控件的大小、位置
            if (activeTabIndex > 1)
            {
                // Slots 1 to activeTabIndex - 1 are placed relative to slot 0, so slot 0's
                // location is the top-left corner of the whole grid.
                for (int i = 1; i < activeTabIndex; i++) // 设置面板位置
                {
                    // Both offsets default to 0, so a slot in the first column or first row lines
                    // up with slot 0 on that axis.
                    int tempX = 0; //临时每个面板横坐标
                    int tempY = 0; //临时每个面板纵坐标
                    if (activeTabIndex > 6)
                    {
                        // Three by three grid: slot i sits in column i % 3 and row i / 3, which
                        // the explicit lists spell out for slots 1 to 8. For example, slot 5 is in
                        // column 2 and row 1, giving the offset (2 * tWidth, tHeight).
                        if ((i == 1) || (i == 4) || (i == 7))
                        {
                            tempX = tWidth;
                        }
                        else if ((i == 2) || (i == 5) || (i == 8))
                        {
                            tempX = tWidth * 2;
                        }

                        if ((i >= 3) && (i <= 5))
                        {
                            tempY = tHeight;
                        }
                        else if ((i >= 6) && (i <= 8))
                        {
                            tempY = tHeight * 2;
                        }
                    }
                    else if ((activeTabIndex > 3) && (activeTabIndex <= 6))
                    {
                        // Two-column grid: odd slots go in the right column, slots 2 and 3 in row
                        // 1, and slots 4 and 5 in row 2. With 4 panels, slots 0 and 1 form the top
                        // row and slots 2 and 3 the bottom row.
                        if ((i == 1) || (i == 3) || (i == 5))
                        {
                            tempX = tWidth;
                        }

                        if ((i == 2) || (i == 3))
                        {
                            tempY = tHeight;
                        }
                        else if ((i == 4) || (i == 5))
                        {
                            tempY = tHeight * 2;
                        }
                    }
                    else if (activeTabIndex <= 3)
                    {
                        // Single column: slots stack straight down, so slot 2 of 3 sits 2 *
                        // tHeight below slot 0.
                        tempY = i * tHeight;
                    }

                    // Slots at or above panelIndex get a full new set of controls. Slots below it
                    // keep their controls and fall through to the else branch, which only moves
                    // and resizes them.
                    if (i >= panelIndex) // 包含要重置的，但不包含要删除的
                    {
                        // New chart surface. It is named after slot 0 plus the slot number, takes
                        // slot 0's size, and shares slot 0's context menu instance.
                        panels[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(panels[i])).BeginInit();
                        panels[i].Name = panels[0].Name + i.ToString();
                        panels[i].Size = panels[0].Size;
                        panels[i].Location = new Point(panels[0].Location.X + tempX, panels[0].Location.Y + tempY);
                        panels[i].ContextMenuStrip = panels[0].ContextMenuStrip;
                        panels[i].TabStop = false;
                        // The same handler methods serve every slot's chart surface, so they
                        // receive the sender and must tell the slots apart from it.
                        panels[i].MouseDown += new System.Windows.Forms.MouseEventHandler(OnPanelMouseDown2);
                        panels[i].MouseUp += new System.Windows.Forms.MouseEventHandler(OnPanelMouseUp);
                        panels[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(OnPanelMouseDown);
                        panels[i].MouseLeave += new System.EventHandler(OnPanelMouseLeave);
                        panels[i].MouseMove += new System.Windows.Forms.MouseEventHandler(OnPanelMouseMove);

                        // The box is added to the form between BeginInit and EndInit, so it is
                        // already parented when initialization ends.
                        this.Controls.Add(panels[i]);
                        ((System.ComponentModel.ISupportInitialize)(panels[i])).EndInit();

                        // Closed-profit label for the slot. It starts with empty text and is
                        // copied from slot 0's size, offset position and text colour.
                        closeProfits[i] = new Label();
                        closeProfits[i].AutoSize = true;
                        closeProfits[i].Text = string.Empty;
                        closeProfits[i].Size = closeProfits[0].Size;
                        closeProfits[i].Location = new Point(closeProfits[0].Location.X + tempX, closeProfits[0].Location.Y + tempY);
                        closeProfits[i].ForeColor = closeProfits[0].ForeColor;
                        closeProfits[i].Click += new System.EventHandler(SelectCloseProfit);
                        closeProfits[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(OpenMarginFee);
                        this.Controls.Add(closeProfits[i]);

                        // Floating-profit label, built the same way as the closed-profit label but
                        // with only a click handler.
                        floatProfits[i] = new Label();
                        floatProfits[i].AutoSize = true;
                        floatProfits[i].Text = string.Empty;
                        floatProfits[i].Size = floatProfits[0].Size;
                        floatProfits[i].Location = new Point(floatProfits[0].Location.X + tempX, floatProfits[0].Location.Y + tempY);
                        floatProfits[i].ForeColor = floatProfits[0].ForeColor;
                        floatProfits[i].Click += new System.EventHandler(SelectFloatProfit);
                        this.Controls.Add(floatProfits[i]);


                        // Image.FromFile throws if the file is missing or unreadable. The empty
                        // catch then leaves the box without a background image and lets the rest
                        // of the slot still be built. The other three icon boxes below load their
                        // own images in the same way.
                        BackhandPictures[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(BackhandPictures[i])).BeginInit();
                        try
                        {
                            BackhandPictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\backhand_0.png");
                        }
                        catch { }
                        BackhandPictures[i].Size = BackhandPictures[0].Size;
                        BackhandPictures[i].Location = new Point(BackhandPictures[0].Location.X + tempX, BackhandPictures[0].Location.Y + tempY);
                        BackhandPictures[i].MouseEnter += new System.EventHandler(HandleNoOpEvent);
                        BackhandPictures[i].MouseLeave += new System.EventHandler(ToggleBackhandImage);
                        BackhandPictures[i].MouseClick += new System.Windows.Forms.MouseEventHandler(SelectBackhand);
                        ((System.ComponentModel.ISupportInitialize)(BackhandPictures[i])).EndInit();
                        this.Controls.Add(BackhandPictures[i]);

                        // Icon box whose mouse enter and leave handlers swap its image and whose
                        // click toggles the bar or line display.
                        LinePictures[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(LinePictures[i])).BeginInit();
                        try
                        {
                            LinePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\line_0.png");
                        }
                        catch { }
                        LinePictures[i].Size = LinePictures[0].Size;
                        LinePictures[i].Location = new Point(LinePictures[0].Location.X + tempX, LinePictures[0].Location.Y + tempY);
                        LinePictures[i].MouseEnter += new System.EventHandler(ShowLineBarImage);
                        LinePictures[i].MouseLeave += new System.EventHandler(ResetLineBarImage);
                        LinePictures[i].MouseClick += new System.Windows.Forms.MouseEventHandler(ToggleBarLine);
                        ((System.ComponentModel.ISupportInitialize)(LinePictures[i])).EndInit();
                        this.Controls.Add(LinePictures[i]);


                        // Reduce icon box. Its mouse down and mouse up events are wired to the
                        // handlers exactly as written here, and the same pairing is used for the
                        // enlarge box.
                        ReducePictures[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(ReducePictures[i])).BeginInit();
                        try
                        {
                            ReducePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\reduce_0.png");
                        }
                        catch { }
                        ReducePictures[i].Size = ReducePictures[0].Size;
                        ReducePictures[i].Location = new Point(ReducePictures[0].Location.X + tempX, ReducePictures[0].Location.Y + tempY);
                        ReducePictures[i].MouseDown += new System.Windows.Forms.MouseEventHandler(OnReduceButtonMouseUp);
                        ReducePictures[i].MouseEnter += new System.EventHandler(OnReduceButtonMouseEnter);
                        ReducePictures[i].MouseLeave += new System.EventHandler(OnReduceButtonMouseLeave);
                        ReducePictures[i].MouseUp += new System.Windows.Forms.MouseEventHandler(OnReduceButtonMouseDown);
                        ((System.ComponentModel.ISupportInitialize)(ReducePictures[i])).EndInit();
                        this.Controls.Add(ReducePictures[i]);


                        EnlargePictures[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(EnlargePictures[i])).BeginInit();
                        try
                        {
                            EnlargePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\enlarge_0.png");
                        }
                        catch { }
                        EnlargePictures[i].Size = EnlargePictures[0].Size;
                        EnlargePictures[i].Location = new Point(EnlargePictures[0].Location.X + tempX, EnlargePictures[0].Location.Y + tempY);
                        EnlargePictures[i].MouseDown += new System.Windows.Forms.MouseEventHandler(OnEnlargeButtonMouseUp);
                        EnlargePictures[i].MouseEnter += new System.EventHandler(OnEnlargeButtonMouseEnter);
                        EnlargePictures[i].MouseLeave += new System.EventHandler(OnEnlargeButtonMouseLeave);
                        EnlargePictures[i].MouseUp += new System.Windows.Forms.MouseEventHandler(OnEnlargeButtonMouseDown);
                        ((System.ComponentModel.ISupportInitialize)(EnlargePictures[i])).EndInit();
                        this.Controls.Add(EnlargePictures[i]);

                        // Hide icon box, using its own enter, leave and click handlers.
                        HidePictures[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(HidePictures[i])).BeginInit();
                        try
                        {
                            HidePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\hide_0.png");
                        }
                        catch { }
                        HidePictures[i].Size = HidePictures[0].Size;
                        HidePictures[i].Location = new Point(HidePictures[0].Location.X + tempX, HidePictures[0].Location.Y + tempY);
                        HidePictures[i].MouseEnter += new System.EventHandler(RefreshVisibilityActive);
                        HidePictures[i].MouseLeave += new System.EventHandler(RefreshVisibilityInactive);
                        HidePictures[i].MouseClick += new System.Windows.Forms.MouseEventHandler(ToggleVisibility);
                        ((System.ComponentModel.ISupportInitialize)(HidePictures[i])).EndInit();
                        this.Controls.Add(HidePictures[i]);


                        // Title label. Because AutoSize is turned on after Size is copied, the
                        // label resizes to fit its text rather than keeping slot 0's size.
                        PanelTitleLabels[i] = new Label();
                        PanelTitleLabels[i].Size = PanelTitleLabels[0].Size;
                        PanelTitleLabels[i].Location = new Point(PanelTitleLabels[0].Location.X + tempX, PanelTitleLabels[0].Location.Y + tempY);
                        PanelTitleLabels[i].AutoSize = true;
                        PanelTitleLabels[i].BackColor = PanelTitleLabels[0].BackColor;
                        PanelTitleLabels[i].ForeColor = PanelTitleLabels[0].ForeColor;
                        PanelTitleLabels[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(OnUpLabelMouseDown);
                        this.Controls.Add(PanelTitleLabels[i]);

                        // Second caption label, built like the title label but with its own
                        // double-click handler.
                        ImageBaseLabels[i] = new Label();
                        ImageBaseLabels[i].Size = ImageBaseLabels[0].Size;
                        ImageBaseLabels[i].Location = new Point(ImageBaseLabels[0].Location.X + tempX, ImageBaseLabels[0].Location.Y + tempY);
                        ImageBaseLabels[i].AutoSize = true;
                        ImageBaseLabels[i].BackColor = ImageBaseLabels[0].BackColor;
                        ImageBaseLabels[i].ForeColor = ImageBaseLabels[0].ForeColor;
                        ImageBaseLabels[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(OnDownLabelMouseDown);
                        this.Controls.Add(ImageBaseLabels[i]);

                        // Each button below copies slot 0's size, text and colours and gets its
                        // own click handler. Only the offset position differs between slots.
                        ScaleButtons[i] = new Button();
                        ScaleButtons[i].Size = ScaleButtons[0].Size;
                        ScaleButtons[i].Location = new Point(ScaleButtons[0].Location.X + tempX, ScaleButtons[0].Location.Y + tempY);
                        ScaleButtons[i].Text = ScaleButtons[0].Text;
                        ScaleButtons[i].BackColor = ScaleButtons[0].BackColor;
                        ScaleButtons[i].FlatStyle = ScaleButtons[0].FlatStyle;
                        ScaleButtons[i].UseVisualStyleBackColor = true;
                        ScaleButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(OnCloseClick);
                        this.Controls.Add(ScaleButtons[i]);

                        ZoomButtons[i] = new Button();
                        ZoomButtons[i].Size = ZoomButtons[0].Size;
                        ZoomButtons[i].Location = new Point(ZoomButtons[0].Location.X + tempX, ZoomButtons[0].Location.Y + tempY);
                        ZoomButtons[i].Text = ZoomButtons[0].Text;
                        ZoomButtons[i].ForeColor = ZoomButtons[0].ForeColor;
                        ZoomButtons[i].BackColor = ZoomButtons[0].BackColor;
                        ZoomButtons[i].FlatStyle = ZoomButtons[0].FlatStyle;
                        ZoomButtons[i].UseVisualStyleBackColor = true;
                        ZoomButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(OnReverseClick);
                        this.Controls.Add(ZoomButtons[i]);

                        InfoButtons[i] = new Button();
                        InfoButtons[i].Size = InfoButtons[0].Size;
                        InfoButtons[i].Location = new Point(InfoButtons[0].Location.X + tempX, InfoButtons[0].Location.Y + tempY);
                        InfoButtons[i].Text = InfoButtons[0].Text;
                        InfoButtons[i].ForeColor = InfoButtons[0].ForeColor;
                        InfoButtons[i].UseVisualStyleBackColor = true;
                        InfoButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(OnAddLongClick);
                        this.Controls.Add(InfoButtons[i]);

                        AccountButtons[i] = new Button();
                        AccountButtons[i].Size = AccountButtons[0].Size;
                        AccountButtons[i].Location = new Point(AccountButtons[0].Location.X + tempX, AccountButtons[0].Location.Y + tempY);
                        AccountButtons[i].Text = AccountButtons[0].Text;
                        AccountButtons[i].ForeColor = AccountButtons[0].ForeColor;
                        AccountButtons[i].UseVisualStyleBackColor = true;
                        AccountButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(OnAddShortClick);
                        this.Controls.Add(AccountButtons[i]);

                        PanelButtons[i] = new Button();
                        PanelButtons[i].Size = PanelButtons[0].Size;
                        PanelButtons[i].Location = new Point(PanelButtons[0].Location.X + tempX, PanelButtons[0].Location.Y + tempY);
                        PanelButtons[i].Text = PanelButtons[0].Text;
                        PanelButtons[i].UseVisualStyleBackColor = true;
                        PanelButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(OnCancelOrdersClick);
                        this.Controls.Add(PanelButtons[i]);

                        RefreshButtons[i] = new Button();
                        RefreshButtons[i].Size = RefreshButtons[0].Size;
                        RefreshButtons[i].Location = new Point(RefreshButtons[0].Location.X + tempX, RefreshButtons[0].Location.Y + tempY);
                        RefreshButtons[i].Text = RefreshButtons[0].Text;
                        RefreshButtons[i].UseVisualStyleBackColor = true;
                        RefreshButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(OnCancelOpposingOrdersClick);
                        this.Controls.Add(RefreshButtons[i]);

                        ControlButtons[i] = new Button();
                        ControlButtons[i].Size = ControlButtons[0].Size;
                        ControlButtons[i].Location = new Point(ControlButtons[0].Location.X + tempX, ControlButtons[0].Location.Y + tempY);
                        ControlButtons[i].ForeColor = ControlButtons[0].ForeColor;
                        ControlButtons[i].Text = ControlButtons[0].Text;
                        ControlButtons[i].UseVisualStyleBackColor = true;
                        ControlButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(OnSelectSymbolClick);
                        this.Controls.Add(ControlButtons[i]);


                        // Product selector. It is filled from the Name column of every row in
                        // CsvRowsBackup, and the first row's name is shown by default.
                        ProductCombos[i] = new ComboBox();
                        ProductCombos[i].Size = ProductCombos[0].Size;
                        ProductCombos[i].Location = new Point(ProductCombos[0].Location.X + tempX, ProductCombos[0].Location.Y + tempY);
                        ProductCombos[i].FormattingEnabled = ProductCombos[0].FormattingEnabled;
                        // When CsvRowsBackup is empty the combo gets no items and its text is left
                        // as it was created.
                        int t_InstrumentCount = IndicatorCalculator.CsvRowsBackup.Count;
                        if (t_InstrumentCount > 0)
                        {
                            for (int iIndex = 0; iIndex < t_InstrumentCount; iIndex++)
                            {
                                ProductCombos[i].Items.Add(IndicatorCalculator.CsvRowsBackup[iIndex]["Name"]);
                            }
                            ProductCombos[i].Text = IndicatorCalculator.CsvRowsBackup[0]["Name"];
                        }
                        this.Controls.Add(ProductCombos[i]);

                        // Start/stop button. Its caption and colour follow the instrument
                        // currently assigned to this slot.
                        StartStopButtons[i] = new Button();
                        StartStopButtons[i].Size = StartStopButtons[0].Size;
                        StartStopButtons[i].Location = new Point(StartStopButtons[0].Location.X + tempX, StartStopButtons[0].Location.Y + tempY);
                        StartStopButtons[i].ForeColor = StartStopButtons[0].ForeColor;
                        StartStopButtons[i].BackColor = StartStopButtons[0].BackColor;
                        StartStopButtons[i].FlatStyle = StartStopButtons[0].FlatStyle;
                        StartStopButtons[i].Font = StartStopButtons[0].Font;
                        // InstrumentCodes is indexed by slot. A null or empty code means no
                        // instrument is assigned, so the button shows the red "Start->" state.
                        string t_InstrumentName = IndicatorCalculator.InstrumentCodes[i];
                        if (string.IsNullOrEmpty(t_InstrumentName))
                        {
                            StartStopButtons[i].Text = "Start->";
                            StartStopButtons[i].BackColor = Color.FromArgb(192, 0, 0);
                        }
                        else
                        {
                            // PositionFlags is looked up by the slot's instrument code. True shows
                            // "● Stop" on dark cyan, and false shows the red "Start->" state.
                            if (IndicatorCalculator.PositionFlags[t_InstrumentName])
                            {
                                StartStopButtons[i].Text = "● Stop";
                                StartStopButtons[i].BackColor = Color.DarkCyan;
                            }
                            else
                            {
                                StartStopButtons[i].Text = "Start->";
                                StartStopButtons[i].BackColor = Color.FromArgb(192, 0, 0);
                            }
                        }
                        StartStopButtons[i].UseVisualStyleBackColor = true;
                        StartStopButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(OnStrategyToggleClick);
                        this.Controls.Add(StartStopButtons[i]);

                        //持仓状态帐户盈亏
                        ProfitLabels[i] = new Label();
                        // Profit and price labels take slot 0's size and colours, so
                        // PriceLabels[i] picks up the height set on PriceLabels[0] earlier.
                        ProfitLabels[i].Size = ProfitLabels[0].Size;
                        ProfitLabels[i].Location = new Point(ProfitLabels[0].Location.X + tempX, ProfitLabels[0].Location.Y + tempY);
                        ProfitLabels[i].BackColor = ProfitLabels[0].BackColor;
                        ProfitLabels[i].ForeColor = ProfitLabels[0].ForeColor;
                        this.Controls.Add(ProfitLabels[i]);

                        PriceLabels[i] = new Label();
                        PriceLabels[i].Size = PriceLabels[0].Size;
                        PriceLabels[i].Location = new Point(PriceLabels[0].Location.X + tempX, PriceLabels[0].Location.Y + tempY);
                        PriceLabels[i].BackColor = PriceLabels[0].BackColor;
                        PriceLabels[i].ForeColor = PriceLabels[0].ForeColor;
                        this.Controls.Add(PriceLabels[i]);

                        // Six picture boxes, each with its own click handler, SelectCodeSlot1 to
                        // SelectCodeSlot6. For double-click, the first box uses SelectInstrument
                        // and the other five share ToggleCodeSlotSelection.
                        PanelPictures[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(PanelPictures[i])).BeginInit();
                        PanelPictures[i].Location = new Point(PanelPictures[0].Location.X + tempX, PanelPictures[0].Location.Y + tempY);
                        PanelPictures[i].Size = PanelPictures[0].Size;
                        PanelPictures[i].MouseClick += new System.Windows.Forms.MouseEventHandler(SelectCodeSlot1);
                        PanelPictures[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(SelectInstrument);
                        ((System.ComponentModel.ISupportInitialize)(PanelPictures[i])).EndInit();
                        this.Controls.Add(PanelPictures[i]);

                        ClosePanelPictures[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(ClosePanelPictures[i])).BeginInit();
                        ClosePanelPictures[i].Location = new Point(ClosePanelPictures[0].Location.X + tempX, ClosePanelPictures[0].Location.Y + tempY);
                        ClosePanelPictures[i].Size = ClosePanelPictures[0].Size;
                        ClosePanelPictures[i].MouseClick += new System.Windows.Forms.MouseEventHandler(SelectCodeSlot2);
                        ClosePanelPictures[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(ToggleCodeSlotSelection);
                        ((System.ComponentModel.ISupportInitialize)(ClosePanelPictures[i])).EndInit();
                        this.Controls.Add(ClosePanelPictures[i]);

                        FloatPanelPictures[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(FloatPanelPictures[i])).BeginInit();
                        FloatPanelPictures[i].Location = new Point(FloatPanelPictures[0].Location.X + tempX, FloatPanelPictures[0].Location.Y + tempY);
                        FloatPanelPictures[i].Size = FloatPanelPictures[0].Size;
                        FloatPanelPictures[i].MouseClick += new System.Windows.Forms.MouseEventHandler(SelectCodeSlot3);
                        FloatPanelPictures[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(ToggleCodeSlotSelection);
                        ((System.ComponentModel.ISupportInitialize)(FloatPanelPictures[i])).EndInit();
                        this.Controls.Add(FloatPanelPictures[i]);

                        PanelLogos[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(PanelLogos[i])).BeginInit();
                        PanelLogos[i].Location = new Point(PanelLogos[0].Location.X + tempX, PanelLogos[0].Location.Y + tempY);
                        PanelLogos[i].Size = PanelLogos[0].Size;
                        PanelLogos[i].MouseClick += new System.Windows.Forms.MouseEventHandler(SelectCodeSlot4);
                        PanelLogos[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(ToggleCodeSlotSelection);
                        ((System.ComponentModel.ISupportInitialize)(PanelLogos[i])).EndInit();
                        this.Controls.Add(PanelLogos[i]);

                        PanelHeaders[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(PanelHeaders[i])).BeginInit();
                        PanelHeaders[i].Location = new Point(PanelHeaders[0].Location.X + tempX, PanelHeaders[0].Location.Y + tempY);
                        PanelHeaders[i].Size = PanelHeaders[0].Size;
                        PanelHeaders[i].MouseClick += new System.Windows.Forms.MouseEventHandler(SelectCodeSlot5);
                        PanelHeaders[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(ToggleCodeSlotSelection);
                        ((System.ComponentModel.ISupportInitialize)(PanelHeaders[i])).EndInit();
                        this.Controls.Add(PanelHeaders[i]);

                        PanelFooters[i] = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(PanelFooters[i])).BeginInit();
                        PanelFooters[i].Location = new Point(PanelFooters[0].Location.X + tempX, PanelFooters[0].Location.Y + tempY);
                        PanelFooters[i].Size = PanelFooters[0].Size;
                        PanelFooters[i].MouseClick += new System.Windows.Forms.MouseEventHandler(SelectCodeSlot6);
                        PanelFooters[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(ToggleCodeSlotSelection);
                        ((System.ComponentModel.ISupportInitialize)(PanelFooters[i])).EndInit();
                        this.Controls.Add(PanelFooters[i]);
                    }
                    else
                    {
                        // Reused slot. Only the chart surface and the profit and price labels get
                        // a new size, while every other control keeps its size and is just moved
                        // to the new cell.
                        panels[i].Size = panels[0].Size;
                        panels[i].Location = new Point(panels[0].Location.X + tempX, panels[0].Location.Y + tempY);

                        // The profit texts are cleared on every layout pass, so they stay empty
                        // until something writes them again.
                        closeProfits[i].Text = string.Empty;
                        closeProfits[i].Location = new Point(closeProfits[0].Location.X + tempX, closeProfits[0].Location.Y + tempY);
                        floatProfits[i].Text = string.Empty;
                        floatProfits[i].Location = new Point(floatProfits[0].Location.X + tempX, floatProfits[0].Location.Y + tempY);
                        BackhandPictures[i].Location = new Point(BackhandPictures[0].Location.X + tempX, BackhandPictures[0].Location.Y + tempY);

                        LinePictures[i].Location = new Point(LinePictures[0].Location.X + tempX, LinePictures[0].Location.Y + tempY);
                        ReducePictures[i].Location = new Point(ReducePictures[0].Location.X + tempX, ReducePictures[0].Location.Y + tempY);
                        EnlargePictures[i].Location = new Point(EnlargePictures[0].Location.X + tempX, EnlargePictures[0].Location.Y + tempY);
                        HidePictures[i].Location = new Point(HidePictures[0].Location.X + tempX, HidePictures[0].Location.Y + tempY);

                        PanelTitleLabels[i].Location = new Point(PanelTitleLabels[0].Location.X + tempX, PanelTitleLabels[0].Location.Y + tempY);
                        ImageBaseLabels[i].Location = new Point(ImageBaseLabels[0].Location.X + tempX, ImageBaseLabels[0].Location.Y + tempY);
                        ScaleButtons[i].Location = new Point(ScaleButtons[0].Location.X + tempX, ScaleButtons[0].Location.Y + tempY);
                        ZoomButtons[i].Location = new Point(ZoomButtons[0].Location.X + tempX, ZoomButtons[0].Location.Y + tempY);
                        InfoButtons[i].Location = new Point(InfoButtons[0].Location.X + tempX, InfoButtons[0].Location.Y + tempY);
                        AccountButtons[i].Location = new Point(AccountButtons[0].Location.X + tempX, AccountButtons[0].Location.Y + tempY);
                        PanelButtons[i].Location = new Point(PanelButtons[0].Location.X + tempX, PanelButtons[0].Location.Y + tempY);
                        RefreshButtons[i].Location = new Point(RefreshButtons[0].Location.X + tempX, RefreshButtons[0].Location.Y + tempY);
                        ControlButtons[i].Location = new Point(ControlButtons[0].Location.X + tempX, ControlButtons[0].Location.Y + tempY);
                        ProductCombos[i].Location = new Point(ProductCombos[0].Location.X + tempX, ProductCombos[0].Location.Y + tempY);
                        StartStopButtons[i].Location = new Point(StartStopButtons[0].Location.X + tempX, StartStopButtons[0].Location.Y + tempY);

                        // The start/stop state is refreshed the same way as for a new slot, since
                        // the instrument or its flag may have changed since the button was built.
                        string t_InstrumentName = IndicatorCalculator.InstrumentCodes[i];
                        if (string.IsNullOrEmpty(t_InstrumentName))
                        {
                            StartStopButtons[i].Text = "Start->";
                            StartStopButtons[i].BackColor = Color.FromArgb(192, 0, 0);
                        }
                        else
                        {
                            if (IndicatorCalculator.PositionFlags[t_InstrumentName])
                            {
                                StartStopButtons[i].Text = "● Stop";
                                StartStopButtons[i].BackColor = Color.DarkCyan;
                            }
                            else
                            {
                                StartStopButtons[i].Text = "Start->";
                                StartStopButtons[i].BackColor = Color.FromArgb(192, 0, 0);
                            }
                        }

                        ProfitLabels[i].Size = ProfitLabels[0].Size;
                        ProfitLabels[i].Location = new Point(ProfitLabels[0].Location.X + tempX, ProfitLabels[0].Location.Y + tempY);
                        PriceLabels[i].Size = PriceLabels[0].Size;
                        PriceLabels[i].Location = new Point(PriceLabels[0].Location.X + tempX, PriceLabels[0].Location.Y + tempY);

                        PanelPictures[i].Location = new Point(PanelPictures[0].Location.X + tempX, PanelPictures[0].Location.Y + tempY);
                        ClosePanelPictures[i].Location = new Point(ClosePanelPictures[0].Location.X + tempX, ClosePanelPictures[0].Location.Y + tempY);
                        FloatPanelPictures[i].Location = new Point(FloatPanelPictures[0].Location.X + tempX, FloatPanelPictures[0].Location.Y + tempY);
                        PanelLogos[i].Location = new Point(PanelLogos[0].Location.X + tempX, PanelLogos[0].Location.Y + tempY);
                        PanelHeaders[i].Location = new Point(PanelHeaders[0].Location.X + tempX, PanelHeaders[0].Location.Y + tempY);
                        PanelFooters[i].Location = new Point(PanelFooters[0].Location.X + tempX, PanelFooters[0].Location.Y + tempY);
                    }
                }
            }
            // Every active slot, including slot 0, is redrawn only after all controls exist, are
            // placed, and the bar ranges are recomputed. With activeTabIndex 0 nothing is redrawn.
            for (int i = 0; i < activeTabIndex; i++)
            {
                RedrawPanel(i);
            }



        }
    }
}
