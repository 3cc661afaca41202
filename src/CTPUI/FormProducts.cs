/*
 * Edits the settings of up to three monitored products, one column of controls per slot, and keeps
 * them in two places: IndicatorCalculator's shared per-product dictionaries, and the INI file at
 * IndicatorCalculator.ProductInfoFile under sections "0", "1" and "2". The constructor builds slot
 * 0 from the designer layout and clones it into slots 1 and 2. It then fills every slot from the
 * INI file and remembers each stored product ID in the static old array. modify_Click rebuilds
 * IndicatorCalculator.PlannedCodes from the text boxes, writes each accepted slot's lot, period,
 * flags and trading-session ID to both the dictionaries and the file, then closes the form, which
 * clears IndicatorCalculator.ProductsForm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Config;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
    /// <summary>
    /// The three slots are parallel: index k in every control array and INI section k.ToString()
    /// describe the same product, and both the constructor and modify_Click walk them in slot order
    /// 0, 1, 2.
    /// </summary>
    public class FormProducts : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox autoMainCheck;
        private System.Windows.Forms.ComboBox tradeTimesList;
        private System.Windows.Forms.Label tradeTimesLabel;
        private System.Windows.Forms.ComboBox timeIntvUnitList;
        private System.Windows.Forms.NumericUpDown timeIntvValueAdjust;
        private System.Windows.Forms.Label timeIntvLabel;
        private System.Windows.Forms.Button modify;
        private System.Windows.Forms.Label IDLabel;
        private System.Windows.Forms.TextBox inputID;
        private System.Windows.Forms.NumericUpDown lotAdjust;
        private System.Windows.Forms.Label lotLabel;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox followWebCheck;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;

        /// <summary>
        /// Index 0 of each array gets the designer control in the constructor, and indexes 1 and 2
        /// get runtime clones, so loops over k from 0 to 2 treat all slots alike. The length 3 must
        /// match those loops and the static old array.
        /// </summary>
        private System.Windows.Forms.Label[] label = new System.Windows.Forms.Label[3];
        private System.Windows.Forms.TextBox[] id = new System.Windows.Forms.TextBox[3];
        private System.Windows.Forms.Label[] label0 = new System.Windows.Forms.Label[3];
        private System.Windows.Forms.NumericUpDown[] lot = new System.Windows.Forms.NumericUpDown[3];
        private System.Windows.Forms.CheckBox[] followWeb = new System.Windows.Forms.CheckBox[3];
        private System.Windows.Forms.CheckBox[] autoMain = new System.Windows.Forms.CheckBox[3];
        private System.Windows.Forms.Label[] timeIntvLabels = new System.Windows.Forms.Label[3];
        private System.Windows.Forms.NumericUpDown[] timeIntv = new System.Windows.Forms.NumericUpDown[3];
        private System.Windows.Forms.ComboBox[] timeIntvUnit = new System.Windows.Forms.ComboBox[3];
        private System.Windows.Forms.Label[] tradeTimesLabels = new System.Windows.Forms.Label[3];
        private System.Windows.Forms.ComboBox[] tradeTimes = new System.Windows.Forms.ComboBox[3];
        /// <summary>
        /// Product ID read from the INI file for each slot when a form is constructed. It is
        /// static, so every instance shares it, and the static constructor allocates it once.
        /// modify_Click compares the edited ID against it to decide whether to rewrite ProductID
        /// and clear the main-instrument entries.
        /// </summary>
        private static string[] old;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FormProducts()
        {

            // InitializeComponent must run first, because it creates the slot 0 controls whose
            // size, location, range and text the clones below copy.
            InitializeComponent();
            // The form's right edge sits at IndicatorCalculator.ScreenWidth, because X is that value
            // minus the form width.
            this.Location = new Point(IndicatorCalculator.ScreenWidth - this.Width, IndicatorCalculator.ScreenHeight - 620);

            // Slot 0 reuses the designer controls, so a layout change made in the designer carries
            // over to the other two slots through the copying loop.
            label[0] = this.IDLabel;
            id[0] = this.inputID;
            label0[0] = this.lotLabel;
            lot[0] = this.lotAdjust;
            followWeb[0] = this.followWebCheck;
            autoMain[0] = this.autoMainCheck;
            timeIntvLabels[0] = this.timeIntvLabel;
            timeIntv[0] = this.timeIntvValueAdjust;
            timeIntvUnit[0] = this.timeIntvUnitList;
            tradeTimesLabels[0] = this.tradeTimesLabel;
            tradeTimes[0] = this.tradeTimesList;

            // Horizontal step between slot columns is 82 * 2 + 130 = 294 pixels, so slot 1 sits
            // 294 and slot 2 sits 588 to the right of slot 0. For example, the slot 2
            // trading-session box starts at 77 + 588 = 665 and, being 192 wide, ends at 857,
            // inside the 880-pixel client width.
            int space = 82 * 2 + 130;
            for (int k = 1; k < 3; k++)
            {
                // y stays 0, so all slots share the rows of slot 0. The default branch is never
                // taken, because k runs only over 1 and 2.
                int x = 0, y = 0;
                switch (k)
                {
                    case 1:
                        x = space;
                        break;
                    case 2:
                        x = 2 * space;
                        break;
                    default:
                        break;
                }
                label[k] = new System.Windows.Forms.Label();
                label[k].AutoSize = true;
                label[k].Text = label[0].Text;
                label[k].Size = label[0].Size;
                label[k].Location = new System.Drawing.Point(label[0].Location.X + x, label[0].Location.Y + y);
                this.Controls.Add(label[k]);

                id[k] = new System.Windows.Forms.TextBox();
                id[k].Size = id[0].Size;
                id[k].Location = new System.Drawing.Point(id[0].Location.X + x, id[0].Location.Y + y);
                this.Controls.Add(id[k]);

                label0[k] = new System.Windows.Forms.Label();
                label0[k].AutoSize = true;
                label0[k].Text = label0[0].Text;
                label0[k].Size = label0[0].Size;
                label0[k].Location = new System.Drawing.Point(label0[0].Location.X + x, label0[0].Location.Y + y);
                this.Controls.Add(label0[k]);

                // The clone copies Maximum and Minimum from slot 0 and starts at 1; the second
                // loop below replaces that value with the stored lot.
                lot[k] = new System.Windows.Forms.NumericUpDown();
                ((System.ComponentModel.ISupportInitialize)(this.lot[k])).BeginInit();
                lot[k].Size = lot[0].Size;
                lot[k].Location = new System.Drawing.Point(lot[0].Location.X + x, lot[0].Location.Y + y);
                lot[k].Maximum = lot[0].Maximum;
                lot[k].Minimum = lot[0].Minimum;
                lot[k].TextAlign = lot[0].TextAlign;
                lot[k].Value = 1;
                this.Controls.Add(lot[k]);
                ((System.ComponentModel.ISupportInitialize)(this.lot[k])).EndInit();

                followWeb[k] = new System.Windows.Forms.CheckBox();
                followWeb[k].AutoSize = followWeb[0].AutoSize;
                followWeb[k].Checked = followWeb[0].Checked;
                followWeb[k].CheckState = followWeb[0].CheckState;
                followWeb[k].Location = new System.Drawing.Point(followWeb[0].Location.X + x, followWeb[0].Location.Y + y);
                followWeb[k].Size = followWeb[0].Size;
                followWeb[k].Text = followWeb[0].Text;
                followWeb[k].UseVisualStyleBackColor = followWeb[0].UseVisualStyleBackColor;
                this.Controls.Add(followWeb[k]);

                autoMain[k] = new System.Windows.Forms.CheckBox();
                autoMain[k].AutoSize = autoMain[0].AutoSize;
                autoMain[k].Checked = autoMain[0].Checked;
                autoMain[k].CheckState = autoMain[0].CheckState;
                autoMain[k].Location = new System.Drawing.Point(autoMain[0].Location.X + x, autoMain[0].Location.Y + y);
                autoMain[k].Size = autoMain[0].Size;
                autoMain[k].Text = autoMain[0].Text;
                autoMain[k].UseVisualStyleBackColor = autoMain[0].UseVisualStyleBackColor;
                this.Controls.Add(autoMain[k]);

                timeIntvLabels[k] = new System.Windows.Forms.Label();
                timeIntvLabels[k].AutoSize = true;
                timeIntvLabels[k].Text = timeIntvLabels[0].Text;
                timeIntvLabels[k].Size = timeIntvLabels[0].Size;
                timeIntvLabels[k].Location = new System.Drawing.Point(timeIntvLabels[0].Location.X + x, timeIntvLabels[0].Location.Y + y);
                this.Controls.Add(timeIntvLabels[k]);

                // The period clone copies slot 0's range of 1 to 1000 and starts at 1 until the
                // stored period is loaded.
                timeIntv[k] = new System.Windows.Forms.NumericUpDown();
                ((System.ComponentModel.ISupportInitialize)(this.timeIntv[k])).BeginInit();
                timeIntv[k].Size = timeIntv[0].Size;
                timeIntv[k].Location = new System.Drawing.Point(timeIntv[0].Location.X + x, timeIntv[0].Location.Y + y);
                timeIntv[k].Minimum = timeIntv[0].Minimum;
                timeIntv[k].Maximum = timeIntv[0].Maximum;
                timeIntv[k].TextAlign = timeIntv[0].TextAlign;
                timeIntv[k].Value = 1;
                this.Controls.Add(timeIntv[k]);
                ((System.ComponentModel.ISupportInitialize)(this.timeIntv[k])).EndInit();

                timeIntvUnit[k] = new System.Windows.Forms.ComboBox();
                timeIntvUnit[k].BackColor = timeIntvUnit[0].BackColor;
                timeIntvUnit[k].ForeColor = timeIntvUnit[0].ForeColor;
                timeIntvUnit[k].FormattingEnabled = true;
                // Each clone gets its own item list with the same units as the designer list.
                // modify_Click treats any unit text containing tick specially and passes the
                // others to FileUtil.TransformText, so both lists must be edited together.
                timeIntvUnit[k].Items.AddRange(new object[] {
            "tick",
            "秒",
            "分钟",
            "小时",
            "日",
            "周",
            "月",
            "年"});
                timeIntvUnit[k].Location = new System.Drawing.Point(timeIntvUnit[0].Location.X + x, timeIntvUnit[0].Location.Y + y);
                timeIntvUnit[k].Size = timeIntvUnit[0].Size;
                timeIntvUnit[k].Text = "分钟";
                this.Controls.Add(timeIntvUnit[k]);

                tradeTimesLabels[k] = new System.Windows.Forms.Label();
                tradeTimesLabels[k].AutoSize = true;
                tradeTimesLabels[k].Text = tradeTimesLabels[0].Text;
                tradeTimesLabels[k].Size = tradeTimesLabels[0].Size;
                tradeTimesLabels[k].Location = new System.Drawing.Point(tradeTimesLabels[0].Location.X + x, tradeTimesLabels[0].Location.Y + y);
                this.Controls.Add(tradeTimesLabels[k]);

                tradeTimes[k] = new System.Windows.Forms.ComboBox();
                tradeTimes[k].BackColor = tradeTimes[0].BackColor;
                tradeTimes[k].ForeColor = tradeTimes[0].ForeColor;
                tradeTimes[k].FormattingEnabled = true;
                // Each entry starts with its session ID before the first colon. modify_Click
                // parses that ID back, and the constructor's switch maps it to text, so adding an
                // entry means updating this list, the designer list and that switch together.
                tradeTimes[k].Items.AddRange(new object[] {
            "0:股票",
            "10:商品日盘",
            "11:商品日盘及夜盘21:00-2:30",
            "12:商品日盘及夜盘21:00-23:30",
            "13:商品日盘及夜盘21:00-23:00",
            "14:商品日盘及夜盘21:00-1:00",
            "20:中金所9:30-15:00",
            "21:中金所9:15-15:15"});
                tradeTimes[k].Location = new System.Drawing.Point(tradeTimes[0].Location.X + x, tradeTimes[0].Location.Y + y);
                tradeTimes[k].Size = tradeTimes[0].Size;
                tradeTimes[k].Text = "10:商品日盘";
                this.Controls.Add(tradeTimes[k]);
            }

            //用于初始化控件
            for (int k = 0; k < 3; k++)
            {
                // Defaults used when the INI file gives nothing usable are 1 lot, both flags on, a
                // period of 1 in the 分钟 unit and session 10.
                decimal lot = new decimal(1);
                bool fw = true;
                bool am = true;
                decimal ti = new decimal(1);
                string tu = "分钟";
                int tt = 10;

                // The raw stored ID is kept so that modify_Click can tell whether the user changed
                // this slot's ID.
                old[k] = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "ProductID");

                try
                {
                    // A value that cannot be converted throws, and the empty catch keeps the
                    // default of 1.
                    lot = Convert.ToDecimal(FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "Lot"));
                }
                catch { }

                string str = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "FollowWeb");
                // Only the exact, case-sensitive text False turns the option off. An empty value,
                // false in lower case, or any other text leaves it on. modify_Click writes only
                // True or False, so its values round-trip.
                if (!string.IsNullOrEmpty(str) && str.Equals("False"))
                {
                    fw = false;
                }
                else
                {
                    fw = true;
                }

                str = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "AutoMain");
                // This uses the same rule as FollowWeb: only the exact text False unchecks the
                // box.
                if (!string.IsNullOrEmpty(str) && str.Equals("False"))
                {
                    am = false;
                }
                else
                {
                    am = true;
                }

                // The stored period string is passed to two FileUtil helpers, which supply the
                // number for the period box and the unit text for the unit list.
                str = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "TimeIntv");
                {
                    ti = FileUtil.MeasureText(str);
                    tu = FileUtil.TransformUnitText(str);
                }

                str = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "TradeTimesID");
                try
                {
                    // A missing or non-numeric value makes Parse throw, which leaves tt at 10.
                    tt = Int32.Parse(str);
                }
                catch { }

                this.id[k].Text = old[k];
                this.lot[k].Value = lot;
                this.followWeb[k].Checked = fw;
                // Only the label changes when the data server is paused. The checkbox keeps its
                // stored state, and modify_Click still saves and applies it.
                if (IndicatorCalculator.IsDataServerPaused)
                {
                    this.followWeb[k].Text = "补数据服务器暂停服务，此选项目前无效";
                }
                this.autoMain[k].Checked = am;
                this.timeIntv[k].Text = ti.ToString();
                this.timeIntvUnit[k].Text = tu;

                // Maps the stored ID back to its list entry. Any ID not listed, and 10 itself,
                // falls to the default and shows session 10. For example, a stored 14 selects the
                // 21:00-1:00 entry, while a stored 15 shows 10:商品日盘.
                switch (tt)
                {
                    case 0:
                        this.tradeTimes[k].Text = "0:股票";
                        break;
                    case 11:
                        this.tradeTimes[k].Text = "11:商品日盘及夜盘21:00-2:30";
                        break;
                    case 12:
                        this.tradeTimes[k].Text = "12:商品日盘及夜盘21:00-23:30";
                        break;
                    case 13:
                        this.tradeTimes[k].Text = "13:商品日盘及夜盘21:00-23:00";
                        break;
                    case 14:
                        this.tradeTimes[k].Text = "14:商品日盘及夜盘21:00-1:00";
                        break;
                    case 20:
                        this.tradeTimes[k].Text = "20:中金所9:30-15:00";
                        break;
                    case 21:
                        this.tradeTimes[k].Text = "21:中金所9:15-15:15";
                        break;
                    default:
                        this.tradeTimes[k].Text = "10:商品日盘";
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the edited slots in order 0, 1, 2. PlannedCodes is cleared first and refilled
        /// here, so afterwards it holds the distinct non-empty IDs accepted on this click, unless
        /// the follow-server check empties it. For each accepted ID the runtime dictionaries are
        /// updated and the same values are written to the slot's INI section. The form closes only
        /// after all three slots are handled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void modify_Click(object sender, EventArgs e)
        {
            //检查重复
            IndicatorCalculator.LogState("重新设置品种 -------------------");
            IndicatorCalculator.PlannedCodes.Clear();
            for (int k = 0; k < 3; k++)
            {
                string productID = this.id[k].Text;
                if (!string.IsNullOrEmpty(productID))
                {
                    IndicatorCalculator.LogState("setPath[" + k + "] 品种" + productID + " -------------------");
                    // A repeated ID is dropped rather than rejected. With slots rb, rb and m, slot
                    // 1 becomes empty and none of its settings are applied. Because empty then
                    // differs from a non-empty old[1], its INI ProductID is cleared below.
                    if (IndicatorCalculator.PlannedCodes.Contains(productID))
                    {
                        productID = string.Empty;
                        IndicatorCalculator.LogState("因重名，改为String.Empty");
                    }
                    else
                    {
                        IndicatorCalculator.PlannedCodes.Add(productID);
                        TreatVars.initializeVars(productID);
                        TreatVars.assignVars(productID, k, false);
                        IndicatorCalculator.LogState("【根据现有设置赋值】");

                        // Convert.ToInt32 rounds the decimal box value, and the same integer goes
                        // to DealSizes and to the INI Lot key.
                        int value = Convert.ToInt32(this.lot[k].Value);
                        string sValue = value.ToString();
                        IndicatorCalculator.DealSizes[productID] = value;
                        FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "Lot", sValue);

                        if (this.autoMain[k].Checked)
                        {
                            IndicatorCalculator.LongFlags[productID] = true;
                            FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "AutoMain", "True");
                        }
                        else
                        {
                            IndicatorCalculator.LongFlags[productID] = false;
                            FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "AutoMain", "False");
                        }

                        // The period string is the code that FileUtil.TransformText returns for
                        // the unit, followed by the number, so a unit with 3 gives that code plus
                        // 3. A unit containing tick ignores the number and is stored as tick. The
                        // same string goes to BarPeriods and to the INI TimeIntv key, which the
                        // constructor reads back.
                        int value2 = Convert.ToInt32(this.timeIntv[k].Value);
                        string str = this.timeIntvUnit[k].Text;//这名为Intv的是NumericUpDown
                        string timeInterval;
                        if (str .Contains("tick"))
                        {
                            timeInterval = "tick";
                        }
                        else
                        {
                            timeInterval = FileUtil.TransformText(str) + value2.ToString();
                        }
                        IndicatorCalculator.BarPeriods[productID] = timeInterval;
                        FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "TimeIntv", timeInterval);

                        if (this.followWeb[k].Checked)
                        {
                            // The test runs on the whole lowercased period string, so tick, or any
                            // period string that contains s, blocks the save. It clears
                            // PlannedCodes and returns without closing the form. Slots handled
                            // earlier in this click have already written their values, and
                            // UpdateAccountProfit is not reached for this slot.
                            if (IndicatorCalculator.BarPeriods[productID].ToLower().Contains("tick") || IndicatorCalculator.BarPeriods[productID].ToLower().Contains("s"))
                            {
                                IndicatorCalculator.PlannedCodes.Clear();
                                System.Windows.Forms.MessageBox.Show(productID + "的周期是" + IndicatorCalculator.BarPeriods[productID] + "，服务器暂不支持tick或秒周期自动补数据，请取消其“跟随服务器”选项");
                                return;
                            }
                            IndicatorCalculator.FollowWebFlags[productID] = true;
                            FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "FollowWeb", "True");
                        }
                        else
                        {
                            IndicatorCalculator.FollowWebFlags[productID] = false;
                            FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "FollowWeb", "False");
                        }

                        // Falls back to session 10 when the text has no colon, or when the part
                        // before the first colon is not a number. For 11:商品日盘及夜盘21:00-2:30, Split
                        // gives 11.
                        int tradeTimesID = 10;
                        if (this.tradeTimes[k].Text.Contains(":"))
                        {
                            try
                            {
                                tradeTimesID = int.Parse(this.tradeTimes[k].Text.Split(':')[0]);
                            }
                            catch { }
                        }
                        FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "TradeTimesID", tradeTimesID.ToString());
                        // The four TradeTimes fields are copied into four dictionaries. The log
                        // labels dayBegin, dayEnd, tdBegin and tdEnd name the fields, not the
                        // dictionaries, so BarSizes and BarCounts hold tdBegin and tdEnd.
                        TradeTimes tradeTimes = Const.getTradeTimes(tradeTimesID);
                        IndicatorCalculator.TradeSessions[productID] = tradeTimes;

                        IndicatorCalculator.ContractYear[productID] = tradeTimes.begin;
                        IndicatorCalculator.LogState("dayBegin[" + productID + "] = " + tradeTimes.begin.ToString());
                        IndicatorCalculator.BatchCounts[productID] = tradeTimes.end;
                        IndicatorCalculator.LogState("dayEnd[" + productID + "] = " + tradeTimes.end.ToString());

                        IndicatorCalculator.BarSizes[productID] = tradeTimes.tdBegin;
                        IndicatorCalculator.LogState("tdBegin[" + productID + "] = " + tradeTimes.tdBegin.ToString());
                        IndicatorCalculator.BarCounts[productID] = tradeTimes.tdEnd;
                        IndicatorCalculator.LogState("tdEnd[" + productID + "] = " + tradeTimes.tdEnd.ToString());

                        // Derived by passing BarCounts (tdEnd) with -10 to
                        // NumberHelper.AddSeconds, so this line must come after BarCounts is set.
                        IndicatorCalculator.TurnoverValues[productID] = NumberHelper.AddSeconds(IndicatorCalculator.BarCounts[productID], -10);

                        // Reads the BarSizes and BarCounts values just stored, together with the
                        // shared RetryCount and PageIndex, so it depends on the order of the lines
                        // above.
                        IndicatorCalculator.TradeSizes[productID] = IndicatorCalculator.CalcSessionSlots(IndicatorCalculator.RetryCount, IndicatorCalculator.PageIndex, IndicatorCalculator.BarSizes[productID], IndicatorCalculator.BarCounts[productID]);
                        IndicatorCalculator.LogState("tdBeginDate[" + productID + "] = " + IndicatorCalculator.TradeSizes[productID].ToString());

                        // When tdEnd is smaller than tdBegin, Period takes the result of
                        // FormLogin.F053 applied to TradeSizes. Otherwise Period equals
                        // TradeSizes.
                        if (IndicatorCalculator.BarCounts[productID] < IndicatorCalculator.BarSizes[productID])//这种情况自己人为修正比较方便
                        {
                            IndicatorCalculator.Period[productID] = FormLogin.F053(IndicatorCalculator.TradeSizes[productID]);
                        }
                        else
                        {
                            IndicatorCalculator.Period[productID] = IndicatorCalculator.TradeSizes[productID];
                        }
                        IndicatorCalculator.LogState("tdEndDate[" + productID + "] = " + IndicatorCalculator.Period[productID].ToString());
                    }
                }

                // Runs for every slot, including empty and dropped ones, so clearing a slot's text
                // box erases its stored ProductID. old[k] is not updated here, so it keeps the
                // values read when the form was built.
                if (!productID.Equals(old[k]))
                {
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "ProductID", productID);
                    // The main-instrument entries are cleared only when the alias-resolved IDs
                    // differ. A change that FileUtil.ResolveAlias maps to the same value keeps
                    // them.
                    if (!FileUtil.ResolveAlias(productID).Equals(FileUtil.ResolveAlias(old[k])))
                    {
                        FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "MainInstrumentID", string.Empty);
                        FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, k.ToString(), "MainInstrumentPreOpenInt", string.Empty);
                    }
                }

                // Called once per slot inside the loop, so a click that reaches Close runs it
                // three times.
                IndicatorCalculator.UpdateAccountProfit();
            }
            Close();
        }

        /// <summary>
        /// Runs on every close, including the one at the end of modify_Click, and sets the shared
        /// IndicatorCalculator.ProductsForm reference to null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FormProducts_FormClosing(object sender, FormClosingEventArgs e)
        {
            IndicatorCalculator.ProductsForm = null;
        }

        /// <summary>
        /// Disposes the designer components container only on an explicit dispose, then lets Form
        /// release the controls it holds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out slot 0 and the fixed help labels, and wires modify_Click and
        /// FormProducts_FormClosing. StartPosition is Manual, so the Location set in the
        /// constructor is used as given.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.autoMainCheck = new System.Windows.Forms.CheckBox();
            this.tradeTimesList = new System.Windows.Forms.ComboBox();
            this.tradeTimesLabel = new System.Windows.Forms.Label();
            this.timeIntvUnitList = new System.Windows.Forms.ComboBox();
            this.timeIntvValueAdjust = new System.Windows.Forms.NumericUpDown();
            this.timeIntvLabel = new System.Windows.Forms.Label();
            this.modify = new System.Windows.Forms.Button();
            this.IDLabel = new System.Windows.Forms.Label();
            this.inputID = new System.Windows.Forms.TextBox();
            this.lotAdjust = new System.Windows.Forms.NumericUpDown();
            this.lotLabel = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.followWebCheck = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.timeIntvValueAdjust)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lotAdjust)).BeginInit();
            this.SuspendLayout();
            // 
            // autoMainCheck
            // 
            this.autoMainCheck.AutoSize = true;
            this.autoMainCheck.Checked = true;
            this.autoMainCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.autoMainCheck.Location = new System.Drawing.Point(190, 222);
            this.autoMainCheck.Name = "autoMainCheck";
            this.autoMainCheck.Size = new System.Drawing.Size(84, 16);
            this.autoMainCheck.TabIndex = 700;
            this.autoMainCheck.Text = "自动选主力";
            this.autoMainCheck.UseVisualStyleBackColor = true;
            // 
            // tradeTimesList
            // 
            this.tradeTimesList.BackColor = System.Drawing.Color.White;
            this.tradeTimesList.ForeColor = System.Drawing.Color.Black;
            this.tradeTimesList.FormattingEnabled = true;
            this.tradeTimesList.Items.AddRange(new object[] {
            "0:股票",
            "10:商品日盘",
            "11:商品日盘及夜盘21:00-2:30",
            "12:商品日盘及夜盘21:00-23:30",
            "13:商品日盘及夜盘21:00-23:00",
            "14:商品日盘及夜盘21:00-1:00",
            "20:中金所9:30-15:00",
            "21:中金所9:15-15:15"});
            this.tradeTimesList.Location = new System.Drawing.Point(77, 278);
            this.tradeTimesList.Name = "tradeTimesList";
            this.tradeTimesList.Size = new System.Drawing.Size(192, 20);
            this.tradeTimesList.TabIndex = 699;
            this.tradeTimesList.Text = "10:商品日盘";
            // 
            // tradeTimesLabel
            // 
            this.tradeTimesLabel.AutoSize = true;
            this.tradeTimesLabel.Location = new System.Drawing.Point(10, 281);
            this.tradeTimesLabel.Name = "tradeTimesLabel";
            this.tradeTimesLabel.Size = new System.Drawing.Size(65, 12);
            this.tradeTimesLabel.TabIndex = 698;
            this.tradeTimesLabel.Text = "交易时间：";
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
            this.timeIntvUnitList.Location = new System.Drawing.Point(122, 220);
            this.timeIntvUnitList.Name = "timeIntvUnitList";
            this.timeIntvUnitList.Size = new System.Drawing.Size(49, 20);
            this.timeIntvUnitList.TabIndex = 697;
            this.timeIntvUnitList.Text = "分钟";
            // 
            // timeIntvValueAdjust
            // 
            this.timeIntvValueAdjust.Location = new System.Drawing.Point(77, 219);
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
            this.timeIntvValueAdjust.TabIndex = 696;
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
            this.timeIntvLabel.Location = new System.Drawing.Point(10, 223);
            this.timeIntvLabel.Name = "timeIntvLabel";
            this.timeIntvLabel.Size = new System.Drawing.Size(65, 12);
            this.timeIntvLabel.TabIndex = 695;
            this.timeIntvLabel.Text = "K线 周期：";
            // 
            // modify
            // 
            this.modify.Location = new System.Drawing.Point(12, 12);
            this.modify.Name = "modify";
            this.modify.Size = new System.Drawing.Size(74, 26);
            this.modify.TabIndex = 694;
            this.modify.Text = "修 改";
            this.modify.UseVisualStyleBackColor = true;
            this.modify.Click += new System.EventHandler(this.modify_Click);
            // 
            // IDLabel
            // 
            this.IDLabel.AutoSize = true;
            this.IDLabel.Location = new System.Drawing.Point(10, 194);
            this.IDLabel.Name = "IDLabel";
            this.IDLabel.Size = new System.Drawing.Size(65, 12);
            this.IDLabel.TabIndex = 693;
            this.IDLabel.Text = "品种代码：";
            // 
            // inputID
            // 
            this.inputID.Location = new System.Drawing.Point(77, 189);
            this.inputID.Name = "inputID";
            this.inputID.Size = new System.Drawing.Size(56, 21);
            this.inputID.TabIndex = 684;
            // 
            // lotAdjust
            // 
            this.lotAdjust.Location = new System.Drawing.Point(213, 190);
            this.lotAdjust.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.lotAdjust.Name = "lotAdjust";
            this.lotAdjust.Size = new System.Drawing.Size(56, 21);
            this.lotAdjust.TabIndex = 683;
            this.lotAdjust.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.lotAdjust.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lotLabel
            // 
            this.lotLabel.AutoSize = true;
            this.lotLabel.Location = new System.Drawing.Point(146, 194);
            this.lotLabel.Name = "lotLabel";
            this.lotLabel.Size = new System.Drawing.Size(65, 12);
            this.lotLabel.TabIndex = 682;
            this.lotLabel.Text = "默认手数：";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.ForeColor = System.Drawing.Color.DarkRed;
            this.label9.Location = new System.Drawing.Point(12, 68);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(581, 12);
            this.label9.TabIndex = 701;
            this.label9.Text = "● 品种代码，就像m、rb、SR、IF这样，务必按交易所标准来填，不清楚的就看看快期中怎么写，注意大小写";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.DarkRed;
            this.label1.Location = new System.Drawing.Point(12, 84);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(299, 12);
            this.label1.TabIndex = 702;
            this.label1.Text = "● 默认手数，是下单的基本手数，但在盘中随时可更改";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.DarkRed;
            this.label2.Location = new System.Drawing.Point(12, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(203, 12);
            this.label2.TabIndex = 703;
            this.label2.Text = "这个简单的示范，最多可设3个品种。";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.DarkRed;
            this.label3.Location = new System.Drawing.Point(12, 100);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(635, 12);
            this.label3.TabIndex = 704;
            this.label3.Text = "● K线周期，可选择任何周期，哪怕“3分钟”、“2小时”这样的另类周期，实时行情将根据你选择的周期生成相应K线";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.DarkRed;
            this.label4.Location = new System.Drawing.Point(12, 132);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(509, 12);
            this.label4.TabIndex = 705;
            this.label4.Text = "●“自动选主力”有效时，每次启动会自动找主力合约，比较耽误时间，可以隔一段时间勾一次";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.DarkRed;
            this.label5.Location = new System.Drawing.Point(12, 148);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(647, 12);
            this.label5.TabIndex = 706;
            this.label5.Text = "● 交易时间，默认为“商品日盘”（9:00-15:00的时间），但你可选择“商品日盘及夜盘21:00-2:30”等，在下拉列表中";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.DarkRed;
            this.label6.Location = new System.Drawing.Point(12, 164);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(521, 12);
            this.label6.TabIndex = 707;
            this.label6.Text = "● 不想操作某个品种时，把它的品种代码删去，或改成一个不存在的代码（像“SR0”这样）即可";
            // 
            // followWebCheck
            // 
            this.followWebCheck.AutoSize = true;
            this.followWebCheck.Checked = true;
            this.followWebCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.followWebCheck.Location = new System.Drawing.Point(13, 251);
            this.followWebCheck.Name = "followWebCheck";
            this.followWebCheck.Size = new System.Drawing.Size(240, 16);
            this.followWebCheck.TabIndex = 708;
            this.followWebCheck.Text = "跟随服务器（由服务器选主力、补数据）";
            this.followWebCheck.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = System.Drawing.Color.DarkRed;
            this.label7.Location = new System.Drawing.Point(12, 116);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(395, 12);
            this.label7.TabIndex = 709;
            this.label7.Text = "● 勾选“跟随服务器”且成功地从服务器补数据时，“自动选主力”失效";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.DarkRed;
            this.label8.Location = new System.Drawing.Point(165, 322);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(551, 12);
            this.label8.TabIndex = 710;
            this.label8.Text = "● 特别注意：换了品种以后，看看交易时间是不是要跟着换（比如股指的交易时间和白银是不一样的）";
            // 
            // FormProducts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(880, 353);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.followWebCheck);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.autoMainCheck);
            this.Controls.Add(this.tradeTimesList);
            this.Controls.Add(this.tradeTimesLabel);
            this.Controls.Add(this.timeIntvUnitList);
            this.Controls.Add(this.timeIntvValueAdjust);
            this.Controls.Add(this.timeIntvLabel);
            this.Controls.Add(this.modify);
            this.Controls.Add(this.IDLabel);
            this.Controls.Add(this.inputID);
            this.Controls.Add(this.lotAdjust);
            this.Controls.Add(this.lotLabel);
            this.Name = "FormProducts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "设置监控品种";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormProducts_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.timeIntvValueAdjust)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lotAdjust)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Runs once before the first instance is created, so old always has three entries; each
        /// new form's constructor overwrites them with the values read from the INI file.
        /// </summary>
        static FormProducts()
        {
            old = new string[3];
        }
    }
}
