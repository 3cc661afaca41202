namespace CTPUI
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using App.Config;
    using TechnicalIndicators;

    partial class FormReview
    {
        /// <summary>
        /// Runs the action chosen in indList on the sub-chart indicator at the position shown in
        /// indexUpDown. Action 0 does nothing, 1 edits, 2 adds and 3 removes. Any later action
        /// replaces the indicator with the Const.indsStrs entry at the same index.
        /// </summary>
        private void HandleApplyClick(object sender, System.EventArgs e)
        {
            // str is the symbol as shown and keys the messages and per-symbol dictionaries. instID
            // is the resolved key used for IndicatorCalculator and the INI section.
            string str = this.selectedId;
            string instID = FileUtil.ResolveAlias(str);
            this.indList.SelectedItem.ToString();
            int selectedIndex = this.indList.SelectedIndex;
            // The up-down counts from 1 and index counts from 0, so showing 2 means position 1.
            int index = ((int) this.indexUpDown.Value) - 1;
            if (selectedIndex == 0)
            {
                return;
            }
            if (selectedIndex == 1)
            {
                if (index < IndicatorCalculator.IndicatorCounts[instID])
                {
                    string tb = IndicatorCalculator.IndicatorNames[instID][index];
                    FormDetail.openFormEditInd(instID, tb, true);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("当前" + str + "的K线副图上并没有第" + (index + 1) + "个指标\r\n请先选择“增加指标”以便产生一个指标");
                }
            }
            else if (selectedIndex == 2)
            {
                // Entries before index 4 are never offered for adding. The first entry not already
                // on the chart is added. When every entry is in use nothing happens and no message
                // is shown.
                for (int i = 4; i < Const.indsStrs.Length; i++)
                {
                    string indNm = Const.indsStrs[i];
                    // The indicator key is the first space-separated word, lowercased, so an entry
                    // "MACD xx" gives "macd".
                    string s = indNm.Split(new char[] { ' ' })[0].ToLower();
                    bool flag = true;
                    for (int j = 0; j < IndicatorCalculator.IndicatorCounts[instID]; j++)
                    {
                        if (s.Equals(IndicatorCalculator.IndicatorNames[instID][j]))
                        {
                            flag = false;
                            break;
                        }
                    }
                    if (flag)
                    {
                        this.AddIndicator(str, instID, s);
                        break;
                    }
                }
            }
            else if (selectedIndex == 3)
            {
                if (index < IndicatorCalculator.IndicatorCounts[instID])
                {
                    this.RemoveIndicator(str, instID, index);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("当前" + str + "的K线副图上并没有第" + (index + 1) + "个指标\r\n请先选择“增加指标”以便产生一个指标");
                }
            }
            else if (index < IndicatorCalculator.IndicatorCounts[instID])
            {
                // The action index also indexes Const.indsStrs, so indList and Const.indsStrs must
                // list entries in the same order from here on.
                this.ReplaceIndicator(str, instID, index, Const.indsStrs[selectedIndex].Split(new char[] { ' ' })[0].ToLower());
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("当前" + str + "的K线副图上并没有第" + (index + 1) + "个指标\r\n请先选择“增加指标”以便产生一个指标");
            }
            this.ActionButton.Focus();
        }

        /// <summary>
        /// Appends an indicator to the instrument's sub-chart, which holds at most three. The name
        /// is saved to the INI, then values are computed for every bar before the panel is drawn.
        /// </summary>
        private void AddIndicator(string symbol, string instID, string indName)
        {
            if (IndicatorCalculator.IndicatorCounts[instID] < 3)
            {
                string fileName;
                IndicatorCalculator.IndicatorNames[instID].Add(indName);
                // Instrument keys containing "ran" are kept in randomProducts.ini, and all others
                // in Products.ini.
                if (instID.Contains("ran"))
                {
                    fileName = IndicatorCalculator.IniDir + "randomProducts.ini";
                }
                else
                {
                    fileName = IndicatorCalculator.IniDir + "Products.ini";
                }
                // The slot number is the count before the increment below, so with two indicators
                // the new one goes to BarsInd2.
                FileUtil.WriteIniValue(fileName, instID, "BarsInd" + IndicatorCalculator.IndicatorCounts[instID].ToString(), indName);
                IndicatorCalculator.IndicatorCounts[instID]++;
                int i = getI(symbol);
                // Layout and pixel scale are refreshed only after the list and count include the
                // new indicator.
                this.divideBarsPanel(i);
                this.UpdatePixelScale(symbol);
                for (int j = 0; j < barsN[symbol]; j++)
                {
                    this.DispatchIndicator(symbol, instID, j, indName);
                }
                // The range is taken only after every bar has its values.
                this.ComputeIndicatorRange(symbol, indName);
                this.RenderPanel(i);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("副图指标最多三个");
            }
        }

        /// <summary>
        /// Removes the indicator at position. A position that is out of range does nothing.
        /// </summary>
        private void RemoveIndicator(string symbol, string instID, int position)
        {
            if ((position >= 0) && (IndicatorCalculator.IndicatorCounts[instID] > position))
            {
                string fileName;
                string item = IndicatorCalculator.IndicatorNames[instID][position];
                // The removed indicator's scale goes back to the sentinels, high -1000000 and low
                // 1000000, so any later widening starts from nothing.
                this.IndicatorScales[symbol][item] = -1000000.0;
                this.indicatorLow[symbol][item] = 1000000.0;
                IndicatorCalculator.IndicatorNames[instID].RemoveAt(position);
                IndicatorCalculator.IndicatorCounts[instID]--;
                if (instID.Contains("ran"))
                {
                    fileName = IndicatorCalculator.IniDir + "randomProducts.ini";
                }
                else
                {
                    fileName = IndicatorCalculator.IniDir + "Products.ini";
                }
                // All three slots are rewritten so the remaining names shift down and freed slots
                // are emptied. Removing position 0 from [a, b, c] writes b, c and an empty string.
                for (int i = 0; i < 3; i++)
                {
                    if (i < IndicatorCalculator.IndicatorCounts[instID])
                    {
                        FileUtil.WriteIniValue(fileName, instID, "BarsInd" + i.ToString(), IndicatorCalculator.IndicatorNames[instID][i]);
                    }
                    else
                    {
                        FileUtil.WriteIniValue(fileName, instID, "BarsInd" + i.ToString(), string.Empty);
                    }
                }
                int num3 = getI(symbol);
                this.divideBarsPanel(num3);
                this.UpdatePixelScale(symbol);
                this.RenderPanel(num3);
            }
        }

        /// <summary>
        /// Puts indName at position in place of the current indicator. A name already anywhere on
        /// the chart is refused with a message, and an empty chart does nothing. position must be
        /// below the count.
        /// </summary>
        private void ReplaceIndicator(string symbol, string instID, int position, string indName)
        {
            bool flag = false;
            if (IndicatorCalculator.IndicatorCounts[instID] > 0)
            {
                for (int j = 0; j < IndicatorCalculator.IndicatorCounts[instID]; j++)
                {
                    if (indName.Equals(IndicatorCalculator.IndicatorNames[instID][j]))
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    string str = IndicatorCalculator.IndicatorNames[instID][position];
                    if (!indName.Equals(str))
                    {
                        string fileName;
                        if (instID.Contains("ran"))
                        {
                            fileName = IndicatorCalculator.IniDir + "randomProducts.ini";
                        }
                        else
                        {
                            fileName = IndicatorCalculator.IniDir + "Products.ini";
                        }
                        FileUtil.WriteIniValue(fileName, instID, "BarsInd" + position.ToString(), indName);
                        // A new list is built and assigned, and the old list object is left
                        // unchanged.
                        List<string> list = new List<string>();
                        for (int k = 0; k < IndicatorCalculator.IndicatorCounts[instID]; k++)
                        {
                            if (k != position)
                            {
                                list.Add(IndicatorCalculator.IndicatorNames[instID][k]);
                            }
                            else
                            {
                                list.Add(indName);
                            }
                        }
                        IndicatorCalculator.IndicatorNames[instID] = list;
                        // Only the outgoing indicator's scale is reset here.
                        this.IndicatorScales[symbol][str] = -1000000.0;
                        this.indicatorLow[symbol][str] = 1000000.0;
                        for (int j = 0; j < barsN[symbol]; j++)
                        {
                            this.DispatchIndicator(symbol, instID, j, indName);
                        }
                        this.ComputeIndicatorRange(symbol, indName);
                        this.RenderPanel(getI(symbol));
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("窗口中已有" + indName.ToUpper() + "指标，不要重复添加");
                }
            }
        }

        private void DrawIndicatorItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
                e.Graphics.DrawString(this.IndicatorComboBox.Items[e.Index].ToString(), e.Font, new SolidBrush(e.ForeColor), (float) e.Bounds.X, (float) (e.Bounds.Y + 3));
            }
        }

        private void DrawActionItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                e.DrawBackground();
                e.DrawFocusRectangle();
                e.Graphics.DrawString(this.indList.Items[e.Index].ToString(), e.Font, new SolidBrush(e.ForeColor), (float) e.Bounds.X, (float) (e.Bounds.Y + 3));
            }
        }

        private void HandleFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Clears the static reference to this form once it is closing.
            IndicatorCalculator.ReviewForm = null;
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (this.components != null) ) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
