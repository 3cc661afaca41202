/*
 * Builds and refreshes a WinForms detail panel for the instrument named by
 * IndicatorCalculator.FirstInstrumentCode. The constructor sizes the form and places it at the
 * screen's right edge. It adds six hint labels in code, groups the designer's numbered row cells
 * into six label arrays and wires mouse handlers onto rows 1 to 19. It then publishes its refresh
 * methods through static delegate fields so other code can reach this instance. Check box and text
 * box states come from per-instrument collections on IndicatorCalculator, read once in the
 * constructor and again by RefreshInformation, which RefreshAll calls first among its refresh
 * steps.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace CTPUI
{
    public partial class FormDetail : System.Windows.Forms.Form
    {
        /// <summary>
        /// The constructor leaves these four at their defaults of 0, 0, false and false.
        /// </summary>
        private int TickOffset;
        private int TargetLevel;
        private bool IsBuySide;
        private bool HasCancelableOrder;
        public static System.Windows.Forms.Label invoker;
        /// <summary>
        /// Each constructor run replaces these static delegates with ones bound to the new form, so
        /// they always target the most recently constructed FormDetail. Once a second form is
        /// built, the first no longer receives updates through them.
        /// </summary>
        public static FormDetail.del_UpdateInformation updateInformationCallback;
        public static FormDetail.del_UpdatePriceList updatePriceListCallback;
        public static FormDetail.del_UpdateOrderList updateOrderListCallback;
        public static FormDetail.del_UpdatePositionList updatePositionListCallback;
        public static FormDetail.del_UpdatePrepareLots updatePrepareLotsCallback;
        public static FormDetail.del_UpdateBackhand updateBackhandCallback;
        public static FormDetail.del_UpdateLotLimit updateLotLimitCallback;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label headerLabel;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.Label balanceLabel;
        /// <summary>
        /// Cells numbered 0 to 19 make up the rows of six columns. The constructor copies them into
        /// the label arrays further down, and the array a cell lands in, not the cell's own field
        /// name, decides which mouse handlers it gets.
        /// </summary>
        private System.Windows.Forms.Label orderCell0;
        private System.Windows.Forms.Label orderCell1;
        private System.Windows.Forms.Label orderCell2;
        private System.Windows.Forms.Label orderCell3;
        private System.Windows.Forms.Label orderCell4;
        private System.Windows.Forms.Label orderCell5;
        private System.Windows.Forms.Label orderCell6;
        private System.Windows.Forms.Label orderCell7;
        private System.Windows.Forms.Label orderCell8;
        private System.Windows.Forms.Label orderCell9;
        private System.Windows.Forms.Label positionCell0;
        private System.Windows.Forms.Label positionCell1;
        private System.Windows.Forms.Label positionCell2;
        private System.Windows.Forms.Label positionCell3;
        private System.Windows.Forms.Label positionCell4;
        private System.Windows.Forms.Label positionCell5;
        private System.Windows.Forms.Label positionCell6;
        private System.Windows.Forms.Label positionCell7;
        private System.Windows.Forms.Label positionCell8;
        private System.Windows.Forms.Label positionCell9;
        private System.Windows.Forms.Label nameCell9;
        private System.Windows.Forms.Label nameCell8;
        private System.Windows.Forms.Label nameCell7;
        private System.Windows.Forms.Label nameCell6;
        private System.Windows.Forms.Label nameCell5;
        private System.Windows.Forms.Label nameCell4;
        private System.Windows.Forms.Label nameCell3;
        private System.Windows.Forms.Label nameCell2;
        private System.Windows.Forms.Label nameCell1;
        private System.Windows.Forms.Label priceCell9;
        private System.Windows.Forms.Label priceCell8;
        private System.Windows.Forms.Label priceCell7;
        private System.Windows.Forms.Label priceCell6;
        private System.Windows.Forms.Label priceCell5;
        private System.Windows.Forms.Label priceCell4;
        private System.Windows.Forms.Label priceCell3;
        private System.Windows.Forms.Label priceCell2;
        private System.Windows.Forms.Label priceCell1;
        private System.Windows.Forms.Label volumeCell9;
        private System.Windows.Forms.Label volumeCell8;
        private System.Windows.Forms.Label volumeCell7;
        private System.Windows.Forms.Label volumeCell6;
        private System.Windows.Forms.Label volumeCell5;
        private System.Windows.Forms.Label volumeCell4;
        private System.Windows.Forms.Label volumeCell3;
        private System.Windows.Forms.Label volumeCell2;
        private System.Windows.Forms.Label volumeCell1;
        private System.Windows.Forms.Label profitCell9;
        private System.Windows.Forms.Label profitCell8;
        private System.Windows.Forms.Label profitCell7;
        private System.Windows.Forms.Label profitCell6;
        private System.Windows.Forms.Label profitCell5;
        private System.Windows.Forms.Label profitCell4;
        private System.Windows.Forms.Label profitCell3;
        private System.Windows.Forms.Label profitCell2;
        private System.Windows.Forms.Label profitCell1;
        private System.Windows.Forms.Label volumeCell0;
        private System.Windows.Forms.Label profitCell0;
        private System.Windows.Forms.Label nameCell0;
        private System.Windows.Forms.Label priceCell0;
        private System.Windows.Forms.Label detailTitleLabel;
        private System.Windows.Forms.ListBox PositionList;
        private System.Windows.Forms.ListBox OrderList;
        private System.Windows.Forms.Label sideLabel;
        private System.Windows.Forms.Label positionCell10;
        private System.Windows.Forms.Label nameCell10;
        private System.Windows.Forms.Label priceCell10;
        private System.Windows.Forms.Label positionCell11;
        private System.Windows.Forms.Label nameCell11;
        private System.Windows.Forms.Label priceCell11;
        private System.Windows.Forms.Label positionCell12;
        private System.Windows.Forms.Label nameCell12;
        private System.Windows.Forms.Label priceCell12;
        private System.Windows.Forms.Label positionCell13;
        private System.Windows.Forms.Label nameCell13;
        private System.Windows.Forms.Label priceCell13;
        private System.Windows.Forms.Label positionCell14;
        private System.Windows.Forms.Label nameCell14;
        private System.Windows.Forms.Label priceCell14;
        private System.Windows.Forms.Label positionCell15;
        private System.Windows.Forms.Label nameCell15;
        private System.Windows.Forms.Label priceCell15;
        private System.Windows.Forms.Label positionCell16;
        private System.Windows.Forms.Label nameCell16;
        private System.Windows.Forms.Label priceCell16;
        private System.Windows.Forms.Label positionCell17;
        private System.Windows.Forms.Label nameCell17;
        private System.Windows.Forms.Label priceCell17;
        private System.Windows.Forms.Label positionCell18;
        private System.Windows.Forms.Label nameCell18;
        private System.Windows.Forms.Label priceCell18;
        private System.Windows.Forms.Label positionCell19;
        private System.Windows.Forms.Label nameCell19;
        private System.Windows.Forms.Label priceCell19;
        private System.Windows.Forms.Label orderCell10;
        private System.Windows.Forms.Label volumeCell10;
        private System.Windows.Forms.Label profitCell10;
        private System.Windows.Forms.Label orderCell11;
        private System.Windows.Forms.Label volumeCell11;
        private System.Windows.Forms.Label profitCell11;
        private System.Windows.Forms.Label orderCell12;
        private System.Windows.Forms.Label volumeCell12;
        private System.Windows.Forms.Label profitCell12;
        private System.Windows.Forms.Label orderCell13;
        private System.Windows.Forms.Label volumeCell13;
        private System.Windows.Forms.Label profitCell13;
        private System.Windows.Forms.Label orderCell14;
        private System.Windows.Forms.Label volumeCell14;
        private System.Windows.Forms.Label profitCell14;
        private System.Windows.Forms.Label orderCell15;
        private System.Windows.Forms.Label volumeCell15;
        private System.Windows.Forms.Label profitCell15;
        private System.Windows.Forms.Label orderCell16;
        private System.Windows.Forms.Label volumeCell16;
        private System.Windows.Forms.Label profitCell16;
        private System.Windows.Forms.Label orderCell17;
        private System.Windows.Forms.Label volumeCell17;
        private System.Windows.Forms.Label profitCell17;
        private System.Windows.Forms.Label orderCell18;
        private System.Windows.Forms.Label volumeCell18;
        private System.Windows.Forms.Label profitCell18;
        private System.Windows.Forms.Label orderCell19;
        private System.Windows.Forms.Label volumeCell19;
        private System.Windows.Forms.Label profitCell19;
        /// <summary>
        /// The check boxes from here on mirror per-instrument flags. RefreshInformation shows which
        /// collection drives which box.
        /// </summary>
        private System.Windows.Forms.CheckBox markersCheck;
        private System.Windows.Forms.Label noteLabel;
        private System.Windows.Forms.TextBox gasTextBox;
        private System.Windows.Forms.CheckBox AutoStopCheck;
        private System.Windows.Forms.CheckBox conservativeEntryCheck;
        private System.Windows.Forms.NumericUpDown lotLimitNumeric;
        private System.Windows.Forms.Label limitLabel;
        private System.Windows.Forms.Button buyButton;
        private System.Windows.Forms.Button sellButton;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Button reverseButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button backhandButton;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button clearButton;
        private System.Windows.Forms.CheckBox AutoOrderCheck;
        private System.Windows.Forms.Label marginCaptionLabel;
        private System.Windows.Forms.CheckBox alertCheck;
        private System.Windows.Forms.Label lotsLabel;
        private System.Windows.Forms.TextBox stepTextBox;
        private System.Windows.Forms.Label limitLabel2;
        private System.Windows.Forms.TextBox offsetTextBox;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.CheckBox trailingCheck;
        private System.Windows.Forms.ComboBox MainIndicatorCombo;
        private System.Windows.Forms.ComboBox SubIndicatorCombo;
        private System.Windows.Forms.Label stepLabel;
        private System.Windows.Forms.NumericUpDown IndicatorNumberBox;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.NumericUpDown quantityUpDown;
        private System.Windows.Forms.Button loadButton;
        private System.Windows.Forms.TextBox priceTextBox;
        private System.Windows.Forms.Label priceLabel;
        private System.Windows.Forms.Label spreadLabel;
        private System.Windows.Forms.Label fillLabel;
        private System.Windows.Forms.Label hintLabel1;
        private System.Windows.Forms.Label hintLabel2;
        private System.Windows.Forms.CheckBox dynStopCheck;
        private System.Windows.Forms.CheckBox localStopCheck;
        private System.Windows.Forms.CheckBox ClearLocalStopCheck;
        private System.Windows.Forms.Label backhandLabel;
        private System.Windows.Forms.TextBox quantityTextBox;
        private System.Windows.Forms.Label stopLabel;
        private System.Windows.Forms.Label separatorLabel;
        private System.Windows.Forms.CheckBox AutoCancelCheck;

        /// <summary>
        /// Six 20-slot arrays collect the row cells by column so that rows can be addressed by
        /// index. AskVolumeLabels holds nameCell0-19, AskPriceLabels holds priceCell,
        /// BidVolumeLabels holds volumeCell, BidPriceLabels holds profitCell, ShortPositionLabels
        /// holds positionCell and LongPositionLabels holds orderCell. Slot i always holds the cell
        /// numbered i.
        /// </summary>
        private System.Windows.Forms.Label[] AskVolumeLabels = new System.Windows.Forms.Label[20] ;
        private System.Windows.Forms.Label[] AskPriceLabels = new System.Windows.Forms.Label[20] ;
        private System.Windows.Forms.Label[] BidVolumeLabels = new System.Windows.Forms.Label[20] ;
        private System.Windows.Forms.Label[] BidPriceLabels = new System.Windows.Forms.Label[20] ;
        private System.Windows.Forms.Label[] ShortPositionLabels = new System.Windows.Forms.Label[20] ;
        private System.Windows.Forms.Label[] LongPositionLabels = new System.Windows.Forms.Label[20] ;
        /// <summary>
        /// Hint labels created at run time, because their vertical positions are computed from the
        /// form height chosen in the constructor.
        /// </summary>
        private System.Windows.Forms.Label[] helpLines = new System.Windows.Forms.Label[6];

        /// <summary>
        /// Four counters, all 0 after construction. UpdatePositionSplit is registered as the
        /// prepare-lots callback and is also called from RefreshAll.
        /// </summary>
        private int[] PositionSplit = new int[4];
        /// <summary>
        /// Order matters here. Controls must exist (InitializeComponents) before sizes and
        /// locations are read. Height must be set before the hint labels and dropdown heights. The
        /// label arrays must be filled before the handler loop, which would throw
        /// NullReferenceException on an empty slot.
        /// </summary>
        public FormDetail()
        {
            InitializeComponents();
            // The width comes from a static value on FormChart, so both forms agree on the panel's
            // width.
            this.Width = FormChart.formDetailWidth ;
            // The height is 1034, or the screen height when that is smaller. The help line and
            // dropdown positions below depend on it, so it must be set before them.
            this.Height = TechnicalIndicators.IndicatorCalculator.Min(1034, TechnicalIndicators.IndicatorCalculator.ScreenHeight); 

            // Puts the right edge of the form at ScreenWidth, with the top at 0.
            this.Location = new System.Drawing.Point(TechnicalIndicators.IndicatorCalculator.ScreenWidth - this.Width, 0);

            for (int i = 0; i < 6; i++)
            {
                helpLines[i] = new System.Windows.Forms.Label();
                helpLines[i].AutoSize = true;
                helpLines[i].Font = new System.Drawing.Font("Arial Black", 9F);
                helpLines[i].Size = new System.Drawing.Size(223, 17);
                helpLines[i].Visible = true;

                int top = this.Height - 202 + i * 22;
                if (top < 299)
                    top = 299;

                helpLines[i].Location = new System.Drawing.Point(200, top);

                if (i == 1)
                    helpLines[i].ForeColor = System.Drawing.Color.Gold;
                else
                    helpLines[i].ForeColor = System.Drawing.Color.White;

                // The texts are fixed usage hints: a recommended screen resolution, then the mouse
                // and key combinations for order actions on the ladder and the chart.
                if (i == 0)
                    helpLines[i].Text = "最佳屏幕分辨率约：1400 × 1050";
                else if (i == 1)
                    helpLines[i].Text = "单击盘口可直接下单";
                else if (i == 2)
                    helpLines[i].Text = "走势图上，Ctrl + 单击，下条件单";
                else if (i == 3)
                    helpLines[i].Text = "Shift + 单击，挂单";
                else if (i == 4)
                    helpLines[i].Text = "Ctrl + Shift + 单击，反手";
                else
                    helpLines[i].Text = "双击，删条件单，撤挂单";
                // Adding to Controls makes the labels render, and they are disposed along with the
                // form.
                this.Controls.Add(helpLines[i]);
            }
            // Each dropdown list gets the room between its combo and 100 pixels above the form's
            // bottom. A combo at Y = 600 on a 1034-high form gets 334 pixels. On a short screen
            // the result can fall below one, which ComboBox rejects with an exception.
            MainIndicatorCombo.DropDownHeight = this.Height - MainIndicatorCombo.Location.Y - 100;
            SubIndicatorCombo.DropDownHeight = this.Height - SubIndicatorCombo.Location.Y - 100;

            // Slot 0 of each array is filled here too, but the wiring loop below starts at 1, so
            // the row-0 cells get no mouse handlers.
            AskVolumeLabels[0] = nameCell0 ;
            AskVolumeLabels[1] = nameCell1 ;
            AskVolumeLabels[2] = nameCell2 ;
            AskVolumeLabels[3] = nameCell3 ;
            AskVolumeLabels[4] = nameCell4 ;
            AskVolumeLabels[5] = nameCell5 ;
            AskVolumeLabels[6] = nameCell6 ;
            AskVolumeLabels[7] = nameCell7 ;
            AskVolumeLabels[8] = nameCell8 ;
            AskVolumeLabels[9] = nameCell9 ;
            AskVolumeLabels[10] = nameCell10 ;
            AskVolumeLabels[11] = nameCell11 ;
            AskVolumeLabels[12] = nameCell12 ;
            AskVolumeLabels[13] = nameCell13 ;
            AskVolumeLabels[14] = nameCell14 ;
            AskVolumeLabels[15] = nameCell15 ;
            AskVolumeLabels[16] = nameCell16 ;
            AskVolumeLabels[17] = nameCell17 ;
            AskVolumeLabels[18] = nameCell18 ;
            AskVolumeLabels[19] = nameCell19 ;

            AskPriceLabels[0] = priceCell0;
            AskPriceLabels[1] = priceCell1;
            AskPriceLabels[2] = priceCell2 ;
            AskPriceLabels[3] = priceCell3 ;
            AskPriceLabels[4] = priceCell4 ;
            AskPriceLabels[5] = priceCell5 ;
            AskPriceLabels[6] = priceCell6 ;
            AskPriceLabels[7] = priceCell7 ;
            AskPriceLabels[8] = priceCell8 ;
            AskPriceLabels[9] = priceCell9 ;
            AskPriceLabels[10] = priceCell10 ;
            AskPriceLabels[11] = priceCell11;
            AskPriceLabels[12] = priceCell12;
            AskPriceLabels[13] = priceCell13 ;
            AskPriceLabels[14] = priceCell14 ;
            AskPriceLabels[15] = priceCell15 ;
            AskPriceLabels[16] = priceCell16 ;
            AskPriceLabels[17] = priceCell17 ;
            AskPriceLabels[18] = priceCell18 ;
            AskPriceLabels[19] = priceCell19 ;

            BidVolumeLabels[0] = volumeCell0;
            BidVolumeLabels[1] = volumeCell1;
            BidVolumeLabels[2] = volumeCell2;
            BidVolumeLabels[3] = volumeCell3;
            BidVolumeLabels[4] = volumeCell4 ;
            BidVolumeLabels[5] = volumeCell5 ;
            BidVolumeLabels[6] = volumeCell6;
            BidVolumeLabels[7] = volumeCell7 ;
            BidVolumeLabels[8] = volumeCell8 ;
            BidVolumeLabels[9] = volumeCell9;
            BidVolumeLabels[10] = volumeCell10 ;
            BidVolumeLabels[11] = volumeCell11 ;
            BidVolumeLabels[12] = volumeCell12 ;
            BidVolumeLabels[13] = volumeCell13 ;
            BidVolumeLabels[14] = volumeCell14 ;
            BidVolumeLabels[15] = volumeCell15 ;
            BidVolumeLabels[16] = volumeCell16 ;
            BidVolumeLabels[17] = volumeCell17 ;
            BidVolumeLabels[18] = volumeCell18 ;
            BidVolumeLabels[19] = volumeCell19 ;

            BidPriceLabels[0] = profitCell0 ;
            BidPriceLabels[1] = profitCell1 ;
            BidPriceLabels[2] = profitCell2 ;
            BidPriceLabels[3] = profitCell3 ;
            BidPriceLabels[4] = profitCell4 ;
            BidPriceLabels[5] = profitCell5 ;
            BidPriceLabels[6] = profitCell6 ;
            BidPriceLabels[7] = profitCell7;
            BidPriceLabels[8] = profitCell8;
            BidPriceLabels[9] = profitCell9 ;
            BidPriceLabels[10] = profitCell10 ;
            BidPriceLabels[11] = profitCell11 ;
            BidPriceLabels[12] = profitCell12 ;
            BidPriceLabels[13] = profitCell13 ;
            BidPriceLabels[14] = profitCell14 ;
            BidPriceLabels[15] = profitCell15 ;
            BidPriceLabels[16] = profitCell16 ;
            BidPriceLabels[17] = profitCell17 ;
            BidPriceLabels[18] = profitCell18 ;
            BidPriceLabels[19] = profitCell19;

            ShortPositionLabels[0] = positionCell0;
            ShortPositionLabels[1] = positionCell1;
            ShortPositionLabels[2] = positionCell2;
            ShortPositionLabels[3] = positionCell3;
            ShortPositionLabels[4] = positionCell4;
            ShortPositionLabels[5] = positionCell5;
            ShortPositionLabels[6] = positionCell6;
            ShortPositionLabels[7] = positionCell7;
            ShortPositionLabels[8] = positionCell8;
            ShortPositionLabels[9] = positionCell9;
            ShortPositionLabels[10] = positionCell10;
            ShortPositionLabels[11] = positionCell11;
            ShortPositionLabels[12] = positionCell12;
            ShortPositionLabels[13] = positionCell13;
            ShortPositionLabels[14] = positionCell14;
            ShortPositionLabels[15] = positionCell15;
            ShortPositionLabels[16] = positionCell16;
            ShortPositionLabels[17] = positionCell17;
            ShortPositionLabels[18] = positionCell18;
            ShortPositionLabels[19] = positionCell19;

            LongPositionLabels[0] = orderCell0;
            LongPositionLabels[1] = orderCell1;
            LongPositionLabels[2] = orderCell2;
            LongPositionLabels[3] = orderCell3;
            LongPositionLabels[4] = orderCell4;
            LongPositionLabels[5] = orderCell5;
            LongPositionLabels[6] = orderCell6;
            LongPositionLabels[7] = orderCell7;
            LongPositionLabels[8] = orderCell8;
            LongPositionLabels[9] = orderCell9;
            LongPositionLabels[10] = orderCell10;
            LongPositionLabels[11] = orderCell11;
            LongPositionLabels[12] = orderCell12;
            LongPositionLabels[13] = orderCell13;
            LongPositionLabels[14] = orderCell14;
            LongPositionLabels[15] = orderCell15;
            LongPositionLabels[16] = orderCell16;
            LongPositionLabels[17] = orderCell17;
            LongPositionLabels[18] = orderCell18;
            LongPositionLabels[19] = orderCell19;

            // For rows 1 to 19, every column array gets a click handler plus a matching
            // enter/leave pair. The price columns (AskPriceLabels and BidPriceLabels) get no
            // handlers at all.
            for (int i = 1; i < 20; i++)
            {
                // Clicks on nameCell rows go to SubmitManualBuyOrder, and clicks on orderCell rows
                // further down go to SubmitManualSellOrder. Each enter handler has its own leave
                // handler, so any hover highlighting is undone per column.
                AskVolumeLabels[i].MouseClick += new System.Windows.Forms.MouseEventHandler(this.SubmitManualBuyOrder);
                AskVolumeLabels[i].MouseEnter += new System.EventHandler(this.OnUpperLabelClick);
                AskVolumeLabels[i].MouseLeave += new System.EventHandler(this.ResetUpperLabel);

                // Clicks on positionCell rows go to OnManualOrderClicked, and clicks on volumeCell
                // rows go to OnManualCancelClicked.
                ShortPositionLabels[i].MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnManualOrderClicked);
                ShortPositionLabels[i].MouseEnter += new System.EventHandler(this.OnRowSelected);
                ShortPositionLabels[i].MouseLeave += new System.EventHandler(this.Down_MouseOut);

                BidVolumeLabels[i].MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnManualCancelClicked);
                BidVolumeLabels[i].MouseEnter += new System.EventHandler(this.OnBidLabelClick);
                BidVolumeLabels[i].MouseLeave += new System.EventHandler(this.ResetBidLabel);

                LongPositionLabels[i].MouseClick += new System.Windows.Forms.MouseEventHandler(this.SubmitManualSellOrder);
                LongPositionLabels[i].MouseEnter += new System.EventHandler(this.OnAskLabelClick);
                LongPositionLabels[i].MouseLeave += new System.EventHandler(this.ResetAskLabel);
            }
            // All four split counts start from zero, so UpdatePositionSplit begins from a known
            // state.
            PositionSplit[0] = 0;
            PositionSplit[1] = 0;
            PositionSplit[2] = 0;
            PositionSplit[3] = 0;

            // Binds each static callback to this instance's method. Three delegate types map to
            // methods with different names: del_UpdatePrepareLots calls UpdatePositionSplit,
            // del_UpdateBackhand calls SyncAutoOrderCheck and del_UpdateLotLimit calls
            // RefreshLimitLabel.
            updateInformationCallback = new del_UpdateInformation(this.RefreshInformation);
            updatePriceListCallback = new del_UpdatePriceList(this.RefreshPriceLadder);
            updateOrderListCallback = new del_UpdateOrderList(this.RefreshOrderList);
            updatePositionListCallback = new del_UpdatePositionList(this.RefreshPositionList);
            updatePrepareLotsCallback = new del_UpdatePrepareLots(this.UpdatePositionSplit);
            updateBackhandCallback = new del_UpdateBackhand(this.SyncAutoOrderCheck);
            updateLotLimitCallback = new del_UpdateLotLimit(this.RefreshLimitLabel);

            // Fills both indicator lists and shows the first entry of each. Const.mainIndsStrs and
            // Const.indsStrs must each hold at least one element, or the [0] index throws
            // IndexOutOfRangeException.
            this.MainIndicatorCombo.Items.AddRange(Const.mainIndsStrs);
            this.MainIndicatorCombo.Text = Const.mainIndsStrs[0];

            this.SubIndicatorCombo.Items.AddRange(Const.indsStrs);
            this.SubIndicatorCombo.Text = Const.indsStrs[0];

            // With a null or empty instrument code, the check boxes and text boxes keep their
            // designer states until RefreshInformation runs with a valid code.
            string code = TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode;
            if (!(string.IsNullOrEmpty(code)))
            {
                // Each test here moves a box in one direction only. For example, AutoCancelCheck
                // is cleared when ClosedFlags[code] is false but is never set when it is true, so
                // the designer's initial state covers the other case. Every collection is indexed
                // by code without checking that the code is present.
                if (!TechnicalIndicators.IndicatorCalculator.ClosedFlags[code])
                    this.AutoCancelCheck.Checked = false;
                if (!TechnicalIndicators.IndicatorCalculator.ActiveFlags[code])
                    this.AutoStopCheck.Checked = false;
                if (TechnicalIndicators.IndicatorCalculator.PausedFlags[code])
                    this.localStopCheck.Checked = true;
                if (TechnicalIndicators.IndicatorCalculator.LockedFlags[code])
                    this.ClearLocalStopCheck.Checked = true;
                if (!TechnicalIndicators.IndicatorCalculator.ExpiredFlags[code])
                    this.dynStopCheck.Checked = false;
                if (!TechnicalIndicators.IndicatorCalculator.WatchFlags[code])
                    this.alertCheck.Checked = false;
                if (TechnicalIndicators.IndicatorCalculator.ApprovedFlags[code])
                    this.markersCheck.Checked = true;
                if (TechnicalIndicators.IndicatorCalculator.AlertFlags[code])
                    this.conservativeEntryCheck.Checked = true;
                if (!TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[code])
                    this.trailingCheck.Checked = false;
                // The four numeric settings land in boxes whose names differ from their sources:
                // TargetValues goes to gasTextBox, StopValues to quantityTextBox, EquityValues to
                // stepTextBox and MarkerScale to offsetTextBox. Each uses the value's default
                // ToString.
                this.gasTextBox.Text = TechnicalIndicators.IndicatorCalculator.TargetValues[code].ToString();
                this.quantityTextBox.Text = TechnicalIndicators.IndicatorCalculator.StopValues[code].ToString();
                this.stepTextBox.Text = TechnicalIndicators.IndicatorCalculator.EquityValues[code].ToString();
                this.offsetTextBox.Text = TechnicalIndicators.IndicatorCalculator.MarkerScale[code].ToString();
            }

            // Logs creation and marks the detail view as visible in shared IndicatorCalculator
            // state. This runs only after all setup above succeeds, so an exception earlier in the
            // constructor leaves DetailVisible unchanged.
            TechnicalIndicators.IndicatorCalculator.LogOrder("已创建formDetail -------------------");
            TechnicalIndicators.IndicatorCalculator.DetailVisible = true;
        }

        /// <summary>
        /// The EventHandler signature lets this run from any control or timer event. It does
        /// nothing until an instrument code exists, then refreshes every section in a fixed order.
        /// </summary>
        private void RefreshAll(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode))
            {
                RefreshInformation();
                RefreshPriceLadder();
                RefreshLimitLabel();
                // Both list refreshes receive the AutoQuotaEnabled flag for the current code, the
                // same flag RefreshInformation copies into trailingCheck.
                RefreshOrderList(TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode]);
                RefreshPositionList(TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode]);
                // UpdatePositionSplit runs last, after the position list has been refreshed.
                UpdatePositionSplit();
            }
        }

        /// <summary>
        /// Copies every per-instrument setting for the current code into the controls. It runs on
        /// its own through the static information callback, or first within RefreshAll.
        /// </summary>
        private void RefreshInformation()
        {
            string code = TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode;
            // A code with no contract entry leaves every control untouched. Once the code passes
            // this test, all other collections below are assumed to hold it too, and none of them
            // is checked.
            if (!TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(code))
                return;
            string contractCode = TechnicalIndicators.IndicatorCalculator.ContractCodes[code];

            this.detailTitleLabel.Text = contractCode;
            // The deal size is converted to decimal for the spinner. A value outside the control's
            // Minimum to Maximum range makes NumericUpDown throw. When the value changes, setting
            // it raises ValueChanged.
            this.lotLimitNumeric.Value = System.Convert.ToDecimal(TechnicalIndicators.IndicatorCalculator.DealSizes[code]);
            // Within RefreshAll, RefreshLimitLabel runs twice: once here and again right after
            // this method returns.
            RefreshLimitLabel();
            SyncAutoOrderCheck();

            // Each if/else copies one flag into a box in both directions. ClosedFlags drives
            // AutoCancelCheck, ActiveFlags drives AutoStopCheck, PausedFlags drives
            // localStopCheck, LockedFlags drives ClearLocalStopCheck, ExpiredFlags drives
            // dynStopCheck, WatchFlags drives alertCheck, ApprovedFlags drives markersCheck,
            // AlertFlags drives conservativeEntryCheck and AutoQuotaEnabled drives trailingCheck.
            // Setting Checked raises CheckedChanged only when the state actually changes.
            if (!TechnicalIndicators.IndicatorCalculator.ClosedFlags[code])
            {
                AutoCancelCheck.Checked = false;
            }
            else
            {
                AutoCancelCheck.Checked = true;
            }
            if (!TechnicalIndicators.IndicatorCalculator.ActiveFlags[code])
            {
                AutoStopCheck.Checked = false;
            }
            else
            {
                AutoStopCheck.Checked = true;
            }
            if (!TechnicalIndicators.IndicatorCalculator.PausedFlags[code])
            {
                localStopCheck.Checked = false;
            }
            else
            {
                localStopCheck.Checked = true;
            }
            if (!TechnicalIndicators.IndicatorCalculator.LockedFlags[code])
            {
                ClearLocalStopCheck.Checked = false;
            }
            else
            {
                ClearLocalStopCheck.Checked = true;
            }
            if (!TechnicalIndicators.IndicatorCalculator.ExpiredFlags[code])
            {
                dynStopCheck.Checked = false;
            }
            else
            {
                dynStopCheck.Checked = true;
            }
            if (!TechnicalIndicators.IndicatorCalculator.WatchFlags[code])
            {
                alertCheck.Checked = false;
            }
            else
            {
                alertCheck.Checked = true;
            }
            // The last three tests are written the other way round from the first six, but the
            // effect is the same: Checked ends up equal to the flag.
            if (TechnicalIndicators.IndicatorCalculator.ApprovedFlags[code])
            {
                markersCheck.Checked = true;
            }
            else
            {
                markersCheck.Checked = false;
            }
            if (TechnicalIndicators.IndicatorCalculator.AlertFlags[code])
            {
                conservativeEntryCheck.Checked = true;
            }
            else
            {
                conservativeEntryCheck.Checked = false;
            }
            if (TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[code])
            {
                trailingCheck.Checked = true;
            }
            else
            {
                trailingCheck.Checked = false;
            }
            // These are the same four values the constructor writes. Any text typed into these
            // boxes is overwritten every time this method runs.
            this.gasTextBox.Text = TechnicalIndicators.IndicatorCalculator.TargetValues[code].ToString();
            this.quantityTextBox.Text = TechnicalIndicators.IndicatorCalculator.StopValues[code].ToString();
            this.stepTextBox.Text = TechnicalIndicators.IndicatorCalculator.EquityValues[code].ToString();
            this.offsetTextBox.Text = TechnicalIndicators.IndicatorCalculator.MarkerScale[code].ToString();
        }
    }
}
