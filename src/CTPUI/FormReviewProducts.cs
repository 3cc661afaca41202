using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
    /// <summary>
    /// Dialog for choosing up to three contracts to review, each with a K-line period and a
    /// virtual/live flag. Settings are kept in ReviewSetIniFile under sections "0", "1" and "2".
    /// </summary>
    public class FormReviewProducts : Form
    {
        /// <summary>
        /// Static, so it is shared by every instance. It holds the IDs loaded from the ini, and
        /// Modify compares against it so InstrumentID is written only when a box changed.
        /// </summary>
        private static string[] idArray = new string[3];
        //true说明初始化无误
        private bool isInitialized = false;

        #region 属性声明
        System.ComponentModel.IContainer components;
        private Label label6;
        private Label label3;
        private Label label2;
        private Label label9;
        private ComboBox timeIntvUnitList;
        private NumericUpDown timeIntvValueAdjust;
        private Label timeIntvLabel;
        private Button modify;
        private Label IDLabel;
        private TextBox inputID;
        private Button next;
        private CheckBox virtualCheck;
        private Label label1;
        #region 将label、textbox、checkbox等控件确定为类成员
        //共6个数组，分别存放每组的对应控件
        private Label[] IDid = new Label[3];//依次是label、textbox、label、numeric up down、combo box、check box
        private TextBox[] IDValue = new TextBox[3];
        private Label[] timeIntvid = new Label[3];
        private NumericUpDown[] timeIntv = new NumericUpDown[3];
        private ComboBox[] timeIntvUnit = new ComboBox[3];
        private CheckBox[] @virtual = new CheckBox[3];
        #endregion
        #endregion

        #region 窗口代码
        public FormReviewProducts()//构造函数中，新窗口内容的赋值
        {
            InitializeComponent();//程序自动生成的代码，不能删
            // Right edge of the form sits on the screen's right edge; top is 500 pixels above the
            // bottom.
            this.Location = new Point(IndicatorCalculator.ScreenWidth - this.Width, IndicatorCalculator.ScreenHeight - 500);

            #region 将label、textbox、checkbox等控件确定为类成员
            IDid[0] = IDLabel;
            IDValue[0] = inputID;
            timeIntvid[0] = timeIntvLabel;
            timeIntv[0] = timeIntvValueAdjust;
            timeIntvUnit[0] = timeIntvUnitList;
            @virtual[0] = virtualCheck;
            #endregion

            #region 为新窗口添加控件，并赋值
            // Horizontal step between groups. For example inputID at x=77 is copied to x=271 and
            // x=465, which still fits in the 586-wide client area.
            int diff = 194;
            for (int i = 1; i < 3; i++)//第0组已存在，因此i从1开始
            {
                int xDiff = 0;//x坐标的差别
                int yDiff = 0;//y坐标的差别
                switch (i)
                {
                    case 1:
                        xDiff = diff;
                        yDiff = 0;
                        break;
                    case 2:
                        xDiff = 2 * diff;
                        yDiff = 0;
                        break;
                }

                #region 添加id的label
                IDid[i] = new Label();
                IDid[i].AutoSize = true;
                IDid[i].Text = IDid[0].Text;
                IDid[i].Size = IDid[0].Size;
                IDid[i].Location = new Point(IDid[0].Location.X + xDiff, IDid[0].Location.Y + yDiff);
                this.Controls.Add(IDid[i]);
                #endregion
                #region 添加id的textbox
                IDValue[i] = new TextBox();
                IDValue[i].Size = IDValue[0].Size;
                IDValue[i].Location = new Point(IDValue[0].Location.X + xDiff, IDValue[0].Location.Y + yDiff);
                this.Controls.Add(IDValue[i]);
                #endregion
                #region 添加timeIntv的label
                timeIntvid[i] = new Label();
                timeIntvid[i].AutoSize = true;
                timeIntvid[i].Text = timeIntvid[0].Text;
                timeIntvid[i].Size = timeIntvid[0].Size;
                timeIntvid[i].Location = new Point(timeIntvid[0].Location.X + xDiff, timeIntvid[0].Location.Y + yDiff);
                this.Controls.Add(timeIntvid[i]);
                #endregion
                #region 添加timeIntv的numeric up down
                timeIntv[i] = new NumericUpDown();
                ((System.ComponentModel.ISupportInitialize)(timeIntv[i])).BeginInit();
                timeIntv[i].Size = timeIntv[0].Size;
                timeIntv[i].Location = new Point(timeIntv[0].Location.X + xDiff, timeIntv[0].Location.Y + yDiff);
                timeIntv[i].Minimum = timeIntv[0].Minimum;
                timeIntv[i].Maximum = timeIntv[0].Maximum;
                timeIntv[i].TextAlign = timeIntv[0].TextAlign;
                timeIntv[i].Value = 1;
                this.Controls.Add(timeIntv[i]);
                ((System.ComponentModel.ISupportInitialize)(timeIntv[i])).EndInit();
                #endregion
                #region 添加timeIntv后的combo box
                timeIntvUnit[i] = new ComboBox();
                timeIntvUnit[i].BackColor = timeIntvUnit[0].BackColor;
                timeIntvUnit[i].ForeColor = timeIntvUnit[0].ForeColor;
                timeIntvUnit[i].FormattingEnabled = true;
                // Must keep the same entries as the designer list of group 0; Modify turns the
                // selected text into a file-name part.
                timeIntvUnit[i].Items.AddRange(new object[]{"tick","秒","分钟","小时","日","周","月","年"});
                timeIntvUnit[i].Location = new Point(timeIntvUnit[0].Location.X + xDiff, timeIntvUnit[0].Location.Y + yDiff);
                timeIntvUnit[i].Size = timeIntvUnit[0].Size;
                timeIntvUnit[i].Text = "分钟";
                this.Controls.Add(timeIntvUnit[i]);
                #endregion
                #region 添加virtual的check box
                @virtual[i] = new CheckBox();
                //长宽和颜色
                @virtual[i].Size = @virtual[0].Size;
                @virtual[i].Location = new Point(@virtual[0].Location.X + xDiff, @virtual[0].Location.Y + yDiff);
                @virtual[i].AutoSize = true;
                // New groups start checked, matching virtualCheck, and the ini read below unchecks
                // them only on "False".
                @virtual[i].Checked = true; @virtual[i].CheckState = CheckState.Checked;
                @virtual[i].ForeColor = @virtual[0].ForeColor;
                //文字
                @virtual[i].Text = @virtual[0].Text;
                @virtual[i].UseVisualStyleBackColor = true;
                this.Controls.Add(@virtual[i]);
                #endregion
            }
            #endregion

            #region 读取ini中的合约代码、K线周期、是否仿真
            decimal timeValue = 1;
            string timeUnit = "分钟";

            for (int i = 0; i < 3; i++)
            {
                idArray[i] = FileUtil.ReadIniValue(IndicatorCalculator.ReviewSetIniFile, i.ToString(), "InstrumentID");

                string bb = FileUtil.ReadIniValue(IndicatorCalculator.ReviewSetIniFile, i.ToString(), "TimeIntv");
                // TimeIntv holds the same string Modify writes (bc), split here into a number and
                // a unit text.
                timeValue = (decimal)FileUtil.MeasureText(bb);
                timeUnit = FileUtil.TransformUnitText(bb);

                IDValue[i].Text = idArray[i];
                timeIntv[i].Text = timeValue.ToString();
                timeIntvUnit[i].Text = timeUnit;

                bb = FileUtil.ReadIniValue(IndicatorCalculator.ReviewSetIniFile, i.ToString(), "Virtual");
                // Only the exact text "False" unchecks. A missing or any other value leaves the
                // box checked.
                if (!string.IsNullOrEmpty(bb) && bb.Equals("False"))
                {
                    @virtual[i].Checked = false;
                }
            }
            #endregion
        }
        /// <summary>
        /// Checks each filled group and fills the shared IndicatorCalculator tables. On the first
        /// failure it clears ExcludedCodes, sets isInitialized false, shows a message and returns.
        /// Ini writes and table entries already made for earlier groups stay.
        /// </summary>
        void Modify()//ini文件中，记录合约代码、K线周期、是否仿真
        {
            // Rebuilt on every call because it is the duplicate list for this pass only.
            IndicatorCalculator.ExcludedCodes.Clear();
            bool boot = false;
            for (int i = 0; i < 3; i++)
            {
                string ID = IDValue[i].Text;
                string shortID = FileUtil.ResolveAlias(ID);//合约代码的品种缩写部分
                // A group counts only when both the ID and its alias are non-empty. Skipped groups
                // still reach the InstrumentID write at the end of the loop.
                if (!string.IsNullOrEmpty(ID) && !string.IsNullOrEmpty(shortID))//不填写的话，就不将其存入
                {
                    boot = true;
                    // Any ID containing "ran" uses the random paths: virtualRandom,
                    // randomProducts.ini and csvRandom.
                    bool r = ID.Contains("ran");
                    #region 确定合约文件是否存在,若不存在，退出
                    string file;
                    // Virtual: IniDir\virtual\ or IniDir\virtualRandom\. Live:
                    // IniDir\BrokerId_UserId\. The file is ID + "_Deal.txt".
                    if (@virtual[i].Checked)
                    {
                        if (r) file = IndicatorCalculator.IniDir + "virtualRandom\\" + ID + "_Deal.txt";
                        else file = IndicatorCalculator.IniDir + "virtual\\" + ID + "_Deal.txt";
                    }
                    else file = IndicatorCalculator.IniDir + IndicatorCalculator.BrokerId + "_" + IndicatorCalculator.UserId + "\\" + ID + "_Deal.txt";
                    if (!File.Exists(file))
                    {
                        IndicatorCalculator.ExcludedCodes.Clear();
                        isInitialized = false;
                        string vir;
                        if (@virtual[i].Checked) vir = "仿真";
                        else vir = "实盘账户“" + IndicatorCalculator.BrokerId + "_" + IndicatorCalculator.UserId + "”的";
                        MessageBox.Show("错误：" + ID + "没有" + vir + "交易记录，无法复盘\r\n也许您没有填写完整的合约代码，比如白糖的某一合约应该填SR701，而不是SR\r\n也许确实是没有这个交易记录\r\n把这个代码删去，就可以跳过它了");
                        return;
                    }
                    #endregion
                    #region 为ExcludedCodes增加值，避免合约重复
                    // Runs after the deal-file check, so a repeated ID whose file is missing
                    // reports the missing file first.
                    if (IndicatorCalculator.ExcludedCodes.Contains(ID))//如果重复，清除先前已经增加的值
                    {
                        IndicatorCalculator.ExcludedCodes.Clear();
                        isInitialized = false;
                        MessageBox.Show("错误：" + ID + "被重复填写");
                        return;
                    }
                    else//如果不重复，增加该值
                    {
                        IndicatorCalculator.ExcludedCodes.Add(ID);
                    }
                    #endregion
                    #region 填写该合约对应的minMove与contractMultiple（Multiple）信息到ReserveValues与ReserveCounts
                    string fileName;
                    if (r) fileName = IndicatorCalculator.IniDir + "randomProducts.ini";
                    else fileName = IndicatorCalculator.IniDir + "Products.ini";
                    // A UnitSize entry for the short code wins over the ini. The value is stored
                    // per full ID.
                    if (IndicatorCalculator.UnitSize.ContainsKey(shortID))
                    {
                        if (!IndicatorCalculator.ReserveValues.ContainsKey(ID)) IndicatorCalculator.ReserveValues.Add(ID, IndicatorCalculator.UnitSize[shortID]);
                        else IndicatorCalculator.ReserveValues[ID] = IndicatorCalculator.UnitSize[shortID];
                    }
                    else
                    {
                        double m = 0;
                        // A parse failure leaves m at 0. Only a positive value is accepted.
                        try { m = double.Parse(FileUtil.ReadIniValue(fileName, shortID, "MinMove")); }
                        catch { }//否则说明这个合约没有交易过，minMove不可知
                        if (m > 0)
                        {
                            if (!IndicatorCalculator.ReserveValues.ContainsKey(ID)) IndicatorCalculator.ReserveValues.Add(ID, m);
                            else IndicatorCalculator.ReserveValues[ID] = m;
                        }
                        else
                        {
                            IndicatorCalculator.ExcludedCodes.Clear();
                            isInitialized = false;
                            MessageBox.Show("错误：本机未记录" + shortID + "的每跳点数（最小变动价位），请在交易该品种后再来对它复盘");
                            return;
                        }
                    }

                    if (IndicatorCalculator.ContractMultiplier.ContainsKey(shortID))
                    {
                        if (!IndicatorCalculator.ReserveCounts.ContainsKey(ID)) IndicatorCalculator.ReserveCounts.Add(ID, IndicatorCalculator.ContractMultiplier[shortID]);
                        else IndicatorCalculator.ReserveCounts[ID] = IndicatorCalculator.ContractMultiplier[shortID];
                    }
                    else
                    {
                        int temp = 0;
                        try { temp = int.Parse(FileUtil.ReadIniValue(fileName, shortID, "Multiple")); }
                        catch { }//否则说明这个合约没有交易过，multiple不可知
                        if (temp > 0)
                        {
                            if (!IndicatorCalculator.ReserveCounts.ContainsKey(ID)) IndicatorCalculator.ReserveCounts.Add(ID, temp);
                            else IndicatorCalculator.ReserveCounts[ID] = temp;
                        }
                        else
                        {
                            IndicatorCalculator.ExcludedCodes.Clear();
                            isInitialized = false;
                            MessageBox.Show("错误：本机未记录" + shortID + "的每点价值（合约乘数），请在交易该品种后再来对它复盘");
                            return;
                        }
                    }
                    #endregion
                    #region 确定K线周期对应的K线文件是否存在，存在的话，填写地址表。格式为：目录+合约代码+_+K线周期+.csv
                    // Value is kept within 1..1000. For "tick" the number is ignored: SR701 gives
                    // csv\SR701_tick.csv.
                    int aa = Convert.ToInt32(timeIntv[i].Value);
                    string bb = timeIntvUnit[i].Text;
                    string bc;
                    if (bb.Contains("tick")) bc = "tick";
                    else bc = FileUtil.TransformText(bb) + aa;
                    string dir;
                    if (r) dir = IndicatorCalculator.BaseDir + "csvRandom\\";
                    else dir = IndicatorCalculator.BaseDir + "csv\\";
                    string filetoGo = dir + ID + "_" + bc + ".csv";
                    if (!File.Exists(filetoGo))
                    {
                        IndicatorCalculator.ExcludedCodes.Clear();
                        isInitialized = false;
                        MessageBox.Show("错误：本机未记录" + ID + "的" + FileUtil.TransformNameText(bc) + "K线，或已被删除，无法复盘\r\n也许您没有填写完整的合约代码，比如白糖的某一合约应该填SR701，而不是SR");
                        return;
                    }

                    //填写K线文件，格式:合约代码，“分钟15”
                    if (!IndicatorCalculator.AliasLabels.ContainsKey(ID)) IndicatorCalculator.AliasLabels.Add(ID, bc);//如果没有元素就添加元素
                    else IndicatorCalculator.AliasLabels[ID] = bc;//如果有元素就修改元素
                    #endregion
                    #region 将修改信息写入ini
                    // TimeIntv and Virtual are written only for groups that passed every check so
                    // far.
                    FileUtil.WriteIniValue(IndicatorCalculator.ReviewSetIniFile, i.ToString(), "TimeIntv", bc);
                    if (!IndicatorCalculator.EnabledFlags.ContainsKey(ID)) IndicatorCalculator.EnabledFlags.Add(ID, @virtual[i].Checked);
                    else IndicatorCalculator.EnabledFlags[ID] = @virtual[i].Checked;
                    // The ini holds "True"/"False", which the constructor reads back.
                    if (IndicatorCalculator.EnabledFlags[ID])
                    {
                        FileUtil.WriteIniValue(IndicatorCalculator.ReviewSetIniFile, i.ToString(), "Virtual", "True");
                    }
                    else
                    {
                        FileUtil.WriteIniValue(IndicatorCalculator.ReviewSetIniFile, i.ToString(), "Virtual", "False");
                    }
                    #endregion
                }
                // Also runs for blank groups, so clearing a box erases its saved ID. idArray is
                // not updated here, so later calls still compare against the values loaded at
                // start.
                if (ID != idArray[i]) FileUtil.WriteIniValue(IndicatorCalculator.ReviewSetIniFile, i.ToString(), "InstrumentID", ID);//合约代码有变化时，记入文件
            }
            // No group had both an ID and an alias.
            if (!boot)
            {
                IndicatorCalculator.ExcludedCodes.Clear();
                isInitialized = false;
                MessageBox.Show("您没有填任何合约，或者是乱填的");
                return;
            }
            // Reached only when every filled group passed.
            isInitialized = true;
        }
        #endregion
        #region 事件执行区
        private void modify_Click(object sender, EventArgs e)
        {
            Modify();
            if (isInitialized) MessageBox.Show("修改完毕");
        }
        private void next_Click(object sender, EventArgs e)
        {
            // A previous successful Modify is reused. Edits made since then are not checked again.
            if (!isInitialized) Modify();
            if (isInitialized)
            {
                // If a review window already exists, nothing happens and this form stays open.
                if (IndicatorCalculator.ReviewForm == null)
                {
                    IndicatorCalculator.ReviewForm = new FormReview();
                    IndicatorCalculator.ReviewForm.Show();
                    this.Close();
                }
            }
        }
        /// <summary>
        /// Wired to FormClosing. Clearing the static reference lets a new instance be created
        /// later.
        /// </summary>
        private void FormReviewProducts_FormClosed(object sender, FormClosingEventArgs e)//关闭窗口时
        {
            IndicatorCalculator.ReviewProductsForm = null;
        }

        #region 资源释放
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #endregion


        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.timeIntvUnitList = new System.Windows.Forms.ComboBox();
            this.timeIntvValueAdjust = new System.Windows.Forms.NumericUpDown();
            this.timeIntvLabel = new System.Windows.Forms.Label();
            this.modify = new System.Windows.Forms.Button();
            this.IDLabel = new System.Windows.Forms.Label();
            this.inputID = new System.Windows.Forms.TextBox();
            this.next = new System.Windows.Forms.Button();
            this.virtualCheck = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.timeIntvValueAdjust)).BeginInit();
            this.SuspendLayout();
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.DarkRed;
            this.label6.Location = new System.Drawing.Point(12, 120);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(287, 12);
            this.label6.TabIndex = 725;
            this.label6.Text = "● 不想对某个合约复盘时，把它的合约代码删去即可";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.DarkRed;
            this.label3.Location = new System.Drawing.Point(12, 103);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(383, 12);
            this.label3.TabIndex = 722;
            this.label3.Text = "● K线周期，可选择任何周期，但需要在本机有此周期的K线，才能复盘";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.DarkRed;
            this.label2.Location = new System.Drawing.Point(12, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(443, 12);
            this.label2.TabIndex = 721;
            this.label2.Text = "这个简单的范例，可设置3个合约，注意，与交易品种设置不同，这里设置的是合约";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.Color.DarkRed;
            this.label9.Location = new System.Drawing.Point(12, 69);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(347, 12);
            this.label9.TabIndex = 719;
            this.label9.Text = "● 如果是随机品种复盘，合约代码只能在ranA、ranB、ranC中选";
            // 
            // timeIntvUnitList
            // 
            this.timeIntvUnitList.BackColor = System.Drawing.Color.White;
            this.timeIntvUnitList.ForeColor = System.Drawing.Color.Black;
            this.timeIntvUnitList.FormattingEnabled = true;
            this.timeIntvUnitList.Items.AddRange(new object[] {
            "tick",
            "秒",
            "分钟",
            "小时",
            "日",
            "周",
            "月",
            "年"});
            this.timeIntvUnitList.Location = new System.Drawing.Point(122, 176);
            this.timeIntvUnitList.Name = "timeIntvUnitList";
            this.timeIntvUnitList.Size = new System.Drawing.Size(49, 20);
            this.timeIntvUnitList.TabIndex = 715;
            this.timeIntvUnitList.Text = "分钟";
            // 
            // timeIntvValueAdjust
            // 
            this.timeIntvValueAdjust.Location = new System.Drawing.Point(77, 175);
            this.timeIntvValueAdjust.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.timeIntvValueAdjust.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.timeIntvValueAdjust.Name = "timeIntvValueAdjust";
            this.timeIntvValueAdjust.Size = new System.Drawing.Size(39, 21);
            this.timeIntvValueAdjust.TabIndex = 714;
            this.timeIntvValueAdjust.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.timeIntvValueAdjust.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // timeIntvLabel
            // 
            this.timeIntvLabel.AutoSize = true;
            this.timeIntvLabel.Location = new System.Drawing.Point(10, 179);
            this.timeIntvLabel.Name = "timeIntvLabel";
            this.timeIntvLabel.Size = new System.Drawing.Size(65, 12);
            this.timeIntvLabel.TabIndex = 713;
            this.timeIntvLabel.Text = "K线 周期：";
            // 
            // modify
            // 
            this.modify.Location = new System.Drawing.Point(12, 12);
            this.modify.Name = "modify";
            this.modify.Size = new System.Drawing.Size(74, 26);
            this.modify.TabIndex = 712;
            this.modify.Text = "修 改";
            this.modify.UseVisualStyleBackColor = true;
            this.modify.Click += new System.EventHandler(this.modify_Click);
            // 
            // IDLabel
            // 
            this.IDLabel.AutoSize = true;
            this.IDLabel.Location = new System.Drawing.Point(10, 150);
            this.IDLabel.Name = "IDLabel";
            this.IDLabel.Size = new System.Drawing.Size(65, 12);
            this.IDLabel.TabIndex = 711;
            this.IDLabel.Text = "合约代码：";
            // 
            // inputID
            // 
            this.inputID.Location = new System.Drawing.Point(77, 145);
            this.inputID.Name = "inputID";
            this.inputID.Size = new System.Drawing.Size(94, 21);
            this.inputID.TabIndex = 710;
            // 
            // next
            // 
            this.next.Location = new System.Drawing.Point(97, 12);
            this.next.Name = "next";
            this.next.Size = new System.Drawing.Size(105, 26);
            this.next.TabIndex = 726;
            this.next.Text = "进入复盘窗口";
            this.next.UseVisualStyleBackColor = true;
            this.next.Click += new System.EventHandler(this.next_Click);
            // 
            // virtualCheck
            // 
            this.virtualCheck.AutoSize = true;
            this.virtualCheck.Checked = true;
            this.virtualCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.virtualCheck.ForeColor = System.Drawing.Color.Black;
            this.virtualCheck.Location = new System.Drawing.Point(14, 208);
            this.virtualCheck.Name = "virtualCheck";
            this.virtualCheck.Size = new System.Drawing.Size(168, 16);
            this.virtualCheck.TabIndex = 727;
            this.virtualCheck.Text = "仿真复盘（包括随机品种）";
            this.virtualCheck.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.DarkRed;
            this.label1.Location = new System.Drawing.Point(12, 86);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(515, 12);
            this.label1.TabIndex = 728;
            this.label1.Text = "● 否则合约代码按交易所标准来填，像m1701、rb1610、SR701、IF1608这样，参阅快期中的写法";
            // 
            // FormReviewProducts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(586, 243);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.virtualCheck);
            this.Controls.Add(this.next);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.timeIntvUnitList);
            this.Controls.Add(this.timeIntvValueAdjust);
            this.Controls.Add(this.timeIntvLabel);
            this.Controls.Add(this.modify);
            this.Controls.Add(this.IDLabel);
            this.Controls.Add(this.inputID);
            this.Name = "FormReviewProducts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "设置复盘合约";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormReviewProducts_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.timeIntvValueAdjust)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
