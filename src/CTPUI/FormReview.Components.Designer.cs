using System.Collections.Generic;
using System.Windows.Forms;

namespace CTPUI
{
    public partial class FormReview : Form
    {
        public static string[] instrumentIds = new string[3];

        /// <summary>
        /// bar databases
        /// </summary>
        public static Dictionary<string, List<ReviewBar>> bars = new Dictionary<string, List<ReviewBar>>();

        /// <summary>
        /// store loaded data count
        /// </summary>
        public static Dictionary<string, int> barsN = new Dictionary<string, int>();

        //drawing panels
        public static PictureBox[] panels = new PictureBox[3];

        //labels for instrument names and dates and times and costs
        public static Label[] showInss = new Label[3];
        public static Label[] showDates = new Label[3];
        public static Label[] showTimes = new Label[3];
        public static Label[] showCosts = new Label[3];
        public static Label[] showVols = new Label[3];
        public static Label[] showFloats = new Label[3];

        public delegate void del_RefreshPanel(int index);

        public delegate void del_SupplyIndData(string insID, string prdID, int index, string ind);

        public delegate void del_SupplyMainIndData(string insID, int index, bool updateMainHLPP);

        public delegate void del_UpdateBarsIndHLPP(string insID, string ind);

        public delegate void del_UpdateBarsMainHLPP(string insID);

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormReview));
            this.cursorTimeLabel = new System.Windows.Forms.Label();
            this.ActionButton = new System.Windows.Forms.Button();
            this.showLatestBox = new System.Windows.Forms.CheckBox();
            this.showBarsCheckBox = new System.Windows.Forms.CheckBox();
            this.instrumentSummaryLabel = new System.Windows.Forms.Label();
            this.portfolioSummaryLabel = new System.Windows.Forms.Label();
            this.headerLabel = new System.Windows.Forms.Label();
            this.valueLabel = new System.Windows.Forms.Label();
            this.firstPanel = new System.Windows.Forms.PictureBox();
            this.insNameLabel = new System.Windows.Forms.Label();
            this.dateLabel = new System.Windows.Forms.Label();
            this.timeLabel = new System.Windows.Forms.Label();
            this.costLabel = new System.Windows.Forms.Label();
            this.volumeLabel = new System.Windows.Forms.Label();
            this.floatLabel = new System.Windows.Forms.Label();
            this.errorLabel = new System.Windows.Forms.Label();
            this.dealsLabel = new System.Windows.Forms.Label();
            this.refreshButton = new System.Windows.Forms.Button();
            this.editButton = new System.Windows.Forms.Button();
            this.moveDownButton = new System.Windows.Forms.Button();
            this.moveUpButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.clearButton = new System.Windows.Forms.Button();
            this.setButton = new System.Windows.Forms.Button();
            this.summaryLabel = new System.Windows.Forms.Label();
            this.indexUpDown = new System.Windows.Forms.NumericUpDown();
            this.mainIndLabel = new System.Windows.Forms.Label();
            this.indList = new System.Windows.Forms.ComboBox();
            this.indLabel = new System.Windows.Forms.Label();
            this.IndicatorComboBox = new System.Windows.Forms.ComboBox();
            this.idLabel = new System.Windows.Forms.Label();
            this.loadingLabel = new System.Windows.Forms.Label();
            this.thresholdLabel = new System.Windows.Forms.Label();
            this.thresholdUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.firstPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.indexUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.thresholdUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // cursorTimeLabel
            // 
            this.cursorTimeLabel.AutoSize = true;
            this.cursorTimeLabel.Font = new System.Drawing.Font("宋体", 12F);
            this.cursorTimeLabel.ForeColor = System.Drawing.Color.Coral;
            this.cursorTimeLabel.Location = new System.Drawing.Point(584, 107);
            this.cursorTimeLabel.Name = "showDateTime";
            this.cursorTimeLabel.Size = new System.Drawing.Size(0, 16);
            this.cursorTimeLabel.TabIndex = 439;
            // 
            // ActionButton
            // 
            this.ActionButton.Location = new System.Drawing.Point(65, 14);
            this.ActionButton.Name = "dealErrorBtn";
            this.ActionButton.Size = new System.Drawing.Size(68, 23);
            this.ActionButton.TabIndex = 0;
            this.ActionButton.Text = "交易无错";
            this.ActionButton.UseVisualStyleBackColor = true;
            // 
            // showLatestBox
            // 
            this.showLatestBox.AutoSize = true;
            this.showLatestBox.ForeColor = System.Drawing.Color.Gold;
            this.showLatestBox.Location = new System.Drawing.Point(8, 76);
            this.showLatestBox.Name = "singleInfoCheck";
            this.showLatestBox.Size = new System.Drawing.Size(48, 16);
            this.showLatestBox.TabIndex = 658;
            this.showLatestBox.Text = "全程";
            this.showLatestBox.UseVisualStyleBackColor = true;
            this.showLatestBox.CheckedChanged += new System.EventHandler(this.OnSummaryClick);
            // 
            // showBarsCheckBox
            // 
            this.showBarsCheckBox.AutoSize = true;
            this.showBarsCheckBox.ForeColor = System.Drawing.Color.White;
            this.showBarsCheckBox.Location = new System.Drawing.Point(8, 50);
            this.showBarsCheckBox.Name = "combInfoCheck";
            this.showBarsCheckBox.Size = new System.Drawing.Size(48, 16);
            this.showBarsCheckBox.TabIndex = 657;
            this.showBarsCheckBox.Text = "全程";
            this.showBarsCheckBox.UseVisualStyleBackColor = true;
            this.showBarsCheckBox.CheckedChanged += new System.EventHandler(this.OnPrimaryChanged);
            // 
            // instrumentSummaryLabel
            // 
            this.instrumentSummaryLabel.AutoSize = true;
            this.instrumentSummaryLabel.Font = new System.Drawing.Font("宋体", 11F);
            this.instrumentSummaryLabel.ForeColor = System.Drawing.Color.Gold;
            this.instrumentSummaryLabel.Location = new System.Drawing.Point(56, 76);
            this.instrumentSummaryLabel.Name = "showSingleInfo";
            this.instrumentSummaryLabel.Size = new System.Drawing.Size(0, 15);
            this.instrumentSummaryLabel.TabIndex = 656;
            // 
            // portfolioSummaryLabel
            // 
            this.portfolioSummaryLabel.AutoSize = true;
            this.portfolioSummaryLabel.Font = new System.Drawing.Font("宋体", 11F);
            this.portfolioSummaryLabel.ForeColor = System.Drawing.Color.White;
            this.portfolioSummaryLabel.Location = new System.Drawing.Point(56, 49);
            this.portfolioSummaryLabel.Name = "showInfo";
            this.portfolioSummaryLabel.Size = new System.Drawing.Size(0, 15);
            this.portfolioSummaryLabel.TabIndex = 655;
            // 
            // headerLabel
            // 
            this.headerLabel.BackColor = System.Drawing.Color.Silver;
            this.headerLabel.ForeColor = System.Drawing.Color.Gray;
            this.headerLabel.Location = new System.Drawing.Point(0, 137);
            this.headerLabel.Name = "label1";
            this.headerLabel.Size = new System.Drawing.Size(940, 1);
            this.headerLabel.TabIndex = 649;
            // 
            // valueLabel
            // 
            this.valueLabel.BackColor = System.Drawing.Color.Silver;
            this.valueLabel.ForeColor = System.Drawing.Color.Gray;
            this.valueLabel.Location = new System.Drawing.Point(0, 176);
            this.valueLabel.Name = "line1";
            this.valueLabel.Size = new System.Drawing.Size(462, 1);
            this.valueLabel.TabIndex = 641;
            // 
            // firstPanel
            // 
            this.firstPanel.Location = new System.Drawing.Point(0, 177);
            this.firstPanel.Name = "panel";
            this.firstPanel.Size = new System.Drawing.Size(463, 270);
            this.firstPanel.TabIndex = 642;
            this.firstPanel.TabStop = false;
            this.firstPanel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnClearDealsClick);
            this.firstPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnChartMouseDown);
            this.firstPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnChartMouseUp);
            // 
            // insNameLabel
            // 
            this.insNameLabel.AutoSize = true;
            this.insNameLabel.Font = new System.Drawing.Font("Arial Black", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.insNameLabel.ForeColor = System.Drawing.Color.Orange;
            this.insNameLabel.Location = new System.Drawing.Point(468, 153);
            this.insNameLabel.Name = "showIns";
            this.insNameLabel.Size = new System.Drawing.Size(0, 14);
            this.insNameLabel.TabIndex = 660;
            // 
            // dateLabel
            // 
            this.dateLabel.AutoSize = true;
            this.dateLabel.ForeColor = System.Drawing.Color.White;
            this.dateLabel.Location = new System.Drawing.Point(538, 154);
            this.dateLabel.Name = "showDate";
            this.dateLabel.Size = new System.Drawing.Size(0, 12);
            this.dateLabel.TabIndex = 661;
            // 
            // timeLabel
            // 
            this.timeLabel.AutoSize = true;
            this.timeLabel.ForeColor = System.Drawing.Color.White;
            this.timeLabel.Location = new System.Drawing.Point(606, 154);
            this.timeLabel.Name = "showTime";
            this.timeLabel.Size = new System.Drawing.Size(0, 12);
            this.timeLabel.TabIndex = 662;
            // 
            // costLabel
            // 
            this.costLabel.AutoSize = true;
            this.costLabel.ForeColor = System.Drawing.Color.Gray;
            this.costLabel.Location = new System.Drawing.Point(674, 154);
            this.costLabel.Name = "showCost";
            this.costLabel.Size = new System.Drawing.Size(0, 12);
            this.costLabel.TabIndex = 663;
            // 
            // volumeLabel
            // 
            this.volumeLabel.AutoSize = true;
            this.volumeLabel.ForeColor = System.Drawing.Color.Gray;
            this.volumeLabel.Location = new System.Drawing.Point(742, 154);
            this.volumeLabel.Name = "showVol";
            this.volumeLabel.Size = new System.Drawing.Size(0, 12);
            this.volumeLabel.TabIndex = 664;
            // 
            // floatLabel
            // 
            this.floatLabel.AutoSize = true;
            this.floatLabel.ForeColor = System.Drawing.Color.Gray;
            this.floatLabel.Location = new System.Drawing.Point(810, 154);
            this.floatLabel.Name = "showFloatProfit";
            this.floatLabel.Size = new System.Drawing.Size(0, 12);
            this.floatLabel.TabIndex = 665;
            // 
            // errorLabel
            // 
            this.errorLabel.AutoSize = true;
            this.errorLabel.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.errorLabel.ForeColor = System.Drawing.Color.Coral;
            this.errorLabel.Location = new System.Drawing.Point(140, 18);
            this.errorLabel.Name = "showError";
            this.errorLabel.Size = new System.Drawing.Size(0, 15);
            this.errorLabel.TabIndex = 666;
            // 
            // dealsLabel
            // 
            this.dealsLabel.AutoSize = true;
            this.dealsLabel.Font = new System.Drawing.Font("宋体", 11F);
            this.dealsLabel.ForeColor = System.Drawing.Color.Gold;
            this.dealsLabel.Location = new System.Drawing.Point(779, 16);
            this.dealsLabel.Name = "showDeals";
            this.dealsLabel.Size = new System.Drawing.Size(0, 15);
            this.dealsLabel.TabIndex = 667;
            // 
            // refreshButton
            // 
            this.refreshButton.Location = new System.Drawing.Point(7, 14);
            this.refreshButton.Name = "refreshAll";
            this.refreshButton.Size = new System.Drawing.Size(54, 23);
            this.refreshButton.TabIndex = 668;
            this.refreshButton.Text = "全更新";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.HandleRefreshTick);
            // 
            // editButton
            // 
            this.editButton.ForeColor = System.Drawing.Color.Black;
            this.editButton.Location = new System.Drawing.Point(414, 147);
            this.editButton.Name = "refreshProfit";
            this.editButton.Size = new System.Drawing.Size(43, 23);
            this.editButton.TabIndex = 671;
            this.editButton.Text = "更新";
            this.editButton.UseVisualStyleBackColor = true;
            this.editButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HandleFinishClick);
            // 
            // moveDownButton
            // 
            this.moveDownButton.ForeColor = System.Drawing.Color.Black;
            this.moveDownButton.Location = new System.Drawing.Point(385, 147);
            this.moveDownButton.Name = "clear";
            this.moveDownButton.Size = new System.Drawing.Size(27, 23);
            this.moveDownButton.TabIndex = 670;
            this.moveDownButton.Text = "清";
            this.moveDownButton.UseVisualStyleBackColor = true;
            this.moveDownButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HandleResetClick);
            // 
            // moveUpButton
            // 
            this.moveUpButton.ForeColor = System.Drawing.Color.Black;
            this.moveUpButton.Location = new System.Drawing.Point(356, 147);
            this.moveUpButton.Name = "delete";
            this.moveUpButton.Size = new System.Drawing.Size(27, 23);
            this.moveUpButton.TabIndex = 669;
            this.moveUpButton.Text = "删";
            this.moveUpButton.UseVisualStyleBackColor = true;
            this.moveUpButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HandleClearClick);
            // 
            // removeButton
            // 
            this.removeButton.ForeColor = System.Drawing.Color.DarkCyan;
            this.removeButton.Location = new System.Drawing.Point(314, 147);
            this.removeButton.Name = "entryS";
            this.removeButton.Size = new System.Drawing.Size(42, 23);
            this.removeButton.TabIndex = 675;
            this.removeButton.Text = "卖开";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HandleShortClick);
            // 
            // addButton
            // 
            this.addButton.ForeColor = System.Drawing.Color.Red;
            this.addButton.Location = new System.Drawing.Point(230, 147);
            this.addButton.Name = "entryB";
            this.addButton.Size = new System.Drawing.Size(42, 23);
            this.addButton.TabIndex = 674;
            this.addButton.Text = "买开";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HandleBuyClick);
            // 
            // clearButton
            // 
            this.clearButton.BackColor = System.Drawing.Color.MediumSlateBlue;
            this.clearButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.clearButton.ForeColor = System.Drawing.Color.White;
            this.clearButton.Location = new System.Drawing.Point(272, 147);
            this.clearButton.Name = "exitS";
            this.clearButton.Size = new System.Drawing.Size(42, 23);
            this.clearButton.TabIndex = 673;
            this.clearButton.Text = "卖平";
            this.clearButton.UseVisualStyleBackColor = false;
            this.clearButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HandleSellClick);
            // 
            // setButton
            // 
            this.setButton.BackColor = System.Drawing.Color.DarkOrange;
            this.setButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.setButton.Location = new System.Drawing.Point(188, 147);
            this.setButton.Name = "exitB";
            this.setButton.Size = new System.Drawing.Size(42, 23);
            this.setButton.TabIndex = 672;
            this.setButton.Text = "买平";
            this.setButton.UseVisualStyleBackColor = false;
            this.setButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HandleCoverClick);
            // 
            // summaryLabel
            // 
            this.summaryLabel.AutoSize = true;
            this.summaryLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.summaryLabel.Location = new System.Drawing.Point(93, 146);
            this.summaryLabel.Name = "word";
            this.summaryLabel.Size = new System.Drawing.Size(89, 24);
            this.summaryLabel.TabIndex = 676;
            this.summaryLabel.Text = "仅修改成交记录\r\n不会真正下单：";
            // 
            // indexUpDown
            // 
            this.indexUpDown.BackColor = System.Drawing.SystemColors.Window;
            this.indexUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.indexUpDown.ForeColor = System.Drawing.SystemColors.WindowText;
            this.indexUpDown.Location = new System.Drawing.Point(331, 104);
            this.indexUpDown.Maximum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.indexUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.indexUpDown.Name = "indIndexAdjust";
            this.indexUpDown.Size = new System.Drawing.Size(40, 21);
            this.indexUpDown.TabIndex = 684;
            this.indexUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.indexUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // mainIndLabel
            // 
            this.mainIndLabel.AutoSize = true;
            this.mainIndLabel.Font = new System.Drawing.Font("Arial Black", 9F);
            this.mainIndLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.mainIndLabel.Location = new System.Drawing.Point(258, 106);
            this.mainIndLabel.Name = "label6";
            this.mainIndLabel.Size = new System.Drawing.Size(164, 17);
            this.mainIndLabel.TabIndex = 683;
            this.mainIndLabel.Text = "副图上起第　　　　　个指标";
            // 
            // indList
            // 
            this.indList.BackColor = System.Drawing.Color.DimGray;
            this.indList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.indList.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.indList.ForeColor = System.Drawing.Color.White;
            this.indList.FormattingEnabled = true;
            this.indList.Location = new System.Drawing.Point(427, 104);
            this.indList.Name = "indList";
            this.indList.Size = new System.Drawing.Size(144, 22);
            this.indList.TabIndex = 682;
            this.indList.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DrawActionItem);
            this.indList.SelectedIndexChanged += new System.EventHandler(this.HandleApplyClick);
            // 
            // indLabel
            // 
            this.indLabel.AutoSize = true;
            this.indLabel.Font = new System.Drawing.Font("Arial Black", 9F);
            this.indLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.indLabel.Location = new System.Drawing.Point(70, 106);
            this.indLabel.Name = "label5";
            this.indLabel.Size = new System.Drawing.Size(32, 17);
            this.indLabel.TabIndex = 681;
            this.indLabel.Text = "主图";
            // 
            // IndicatorComboBox
            // 
            this.IndicatorComboBox.BackColor = System.Drawing.Color.DimGray;
            this.IndicatorComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.IndicatorComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.IndicatorComboBox.ForeColor = System.Drawing.Color.White;
            this.IndicatorComboBox.FormattingEnabled = true;
            this.IndicatorComboBox.Location = new System.Drawing.Point(107, 104);
            this.IndicatorComboBox.Name = "mainIndList";
            this.IndicatorComboBox.Size = new System.Drawing.Size(132, 22);
            this.IndicatorComboBox.TabIndex = 679;
            this.IndicatorComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DrawIndicatorItem);
            this.IndicatorComboBox.SelectedIndexChanged += new System.EventHandler(this.OnIndicatorSelectionChanged);
            // 
            // idLabel
            // 
            this.idLabel.AutoSize = true;
            this.idLabel.Font = new System.Drawing.Font("Arial Black", 10F);
            this.idLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.idLabel.Location = new System.Drawing.Point(5, 105);
            this.idLabel.Name = "showActiveIns";
            this.idLabel.Size = new System.Drawing.Size(0, 19);
            this.idLabel.TabIndex = 686;
            // 
            // loadingLabel
            // 
            this.loadingLabel.AutoSize = true;
            this.loadingLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.loadingLabel.ForeColor = System.Drawing.Color.Yellow;
            this.loadingLabel.Location = new System.Drawing.Point(56, 221);
            this.loadingLabel.Name = "warn";
            this.loadingLabel.Size = new System.Drawing.Size(461, 180);
            this.loadingLabel.TabIndex = 720;
            this.loadingLabel.Text = resources.GetString("warn.Text");
            // 
            // thresholdLabel
            // 
            this.thresholdLabel.AutoSize = true;
            this.thresholdLabel.Font = new System.Drawing.Font("宋体", 9F);
            this.thresholdLabel.ForeColor = System.Drawing.Color.DarkGray;
            this.thresholdLabel.Location = new System.Drawing.Point(4, 152);
            this.thresholdLabel.Name = "lotLabel";
            this.thresholdLabel.Size = new System.Drawing.Size(29, 12);
            this.thresholdLabel.TabIndex = 722;
            this.thresholdLabel.Text = "手数";
            // 
            // thresholdUpDown
            // 
            this.thresholdUpDown.BackColor = System.Drawing.SystemColors.Window;
            this.thresholdUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.thresholdUpDown.ForeColor = System.Drawing.SystemColors.WindowText;
            this.thresholdUpDown.Location = new System.Drawing.Point(34, 148);
            this.thresholdUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.thresholdUpDown.Name = "lotAdjust";
            this.thresholdUpDown.Size = new System.Drawing.Size(54, 21);
            this.thresholdUpDown.TabIndex = 721;
            this.thresholdUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.thresholdUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // FormReview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1184, 1032);
            this.Controls.Add(this.thresholdLabel);
            this.Controls.Add(this.thresholdUpDown);
            this.Controls.Add(this.loadingLabel);
            this.Controls.Add(this.idLabel);
            this.Controls.Add(this.indexUpDown);
            this.Controls.Add(this.mainIndLabel);
            this.Controls.Add(this.indList);
            this.Controls.Add(this.indLabel);
            this.Controls.Add(this.IndicatorComboBox);
            this.Controls.Add(this.summaryLabel);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.clearButton);
            this.Controls.Add(this.setButton);
            this.Controls.Add(this.editButton);
            this.Controls.Add(this.moveDownButton);
            this.Controls.Add(this.moveUpButton);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.dealsLabel);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.floatLabel);
            this.Controls.Add(this.volumeLabel);
            this.Controls.Add(this.costLabel);
            this.Controls.Add(this.timeLabel);
            this.Controls.Add(this.dateLabel);
            this.Controls.Add(this.insNameLabel);
            this.Controls.Add(this.showLatestBox);
            this.Controls.Add(this.showBarsCheckBox);
            this.Controls.Add(this.instrumentSummaryLabel);
            this.Controls.Add(this.portfolioSummaryLabel);
            this.Controls.Add(this.headerLabel);
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.firstPanel);
            this.Controls.Add(this.ActionButton);
            this.Controls.Add(this.cursorTimeLabel);
            this.KeyPreview = true;
            this.Name = "FormReview";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "复盘窗口";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HandleFormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnFormKeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnNavigationKeyUp);
            ((System.ComponentModel.ISupportInitialize)(this.firstPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.indexUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.thresholdUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
