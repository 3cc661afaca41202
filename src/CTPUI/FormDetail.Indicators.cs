/*
 * Handles the main and sub indicator combo boxes of the detail form, always for the instrument in
 * IndicatorCalculator.FirstInstrumentCode. Both change handlers branch first on IsAltLayout for
 * that instrument and then on the selected index. Low indexes open the indicator editor through
 * openFormEditInd. Higher indexes toggle a per-instrument flag, replace the stored main indicator
 * name, or add, change or remove a sub-chart indicator. Changes made directly here update an
 * IndicatorCalculator dictionary, write the matching INI key under ExpiredInfoPath in the section
 * named by the instrument code, and finish with RefreshSymbol at the index from
 * FileUtil.FindExchangeIndex. The two DrawItem handlers owner-draw the entries of both combos.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormDetail : Form
    {
        #region 控件的事件响应
        
        /// <summary>
        /// In the alternate layout, index 0 does nothing, index 1 opens the editor and index 2
        /// toggles CallFlags; any higher index only shows a message. In the normal layout, index 0
        /// does nothing, index 1 opens the editor, and index 2 or higher picks the main indicator
        /// name.
        /// </summary>
        private void OnMainIndicatorChanged(object sender, EventArgs e)
        {
            string prdID = IndicatorCalculator.FirstInstrumentCode;
            // selectedText is only read in the normal layout for indexes above 2, where its first
            // word becomes the indicator name.
            string selectedText = this.MainIndicatorCombo.SelectedItem.ToString();
            int index = this.MainIndicatorCombo.SelectedIndex;
            string text;
            if (IndicatorCalculator.IsAltLayout[prdID])
            {
                if (index >= 2)
                {
                    if (index != 2)
                    {
                        MessageBox.Show("分时图主图只有均价线指标");
                    }
                    else
                    {
                        // The flag is flipped and the INI key "LineWithMainInd" is written with
                        // the matching "True" or "False" text, so the stored value follows the
                        // in-memory flag. RefreshSymbol then runs in both cases.
                        if (IndicatorCalculator.CallFlags[prdID])
                        {
                            IndicatorCalculator.CallFlags[prdID] = false;
                            FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, prdID, "LineWithMainInd", "False");
                        }
                        else
                        {
                            IndicatorCalculator.CallFlags[prdID] = true;
                            FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, prdID, "LineWithMainInd", "True");
                        }
                        IndicatorCalculator.RefreshSymbol(FileUtil.FindExchangeIndex(prdID));
                    }
                }
                else
                {
                    // Index 0 skips every branch and the method simply ends; index 1 opens the
                    // editor with fixed panel and type strings, not with the current instrument.
                    if (index != 0)
                    {
                        if (index == 1)
                        {
                            FormDetail.openFormEditInd("所有面板", "分时线", false);
                        }
                        return;
                    }
                }
            }
            else
            {
                if (index >= 2)
                {
                    string text2;
                    // Index 2 works as a toggle. If a main indicator is set, text2 becomes empty
                    // and clears it. If none is set, text2 takes the lower-cased first word of
                    // Const.mainIndsStrs[3].
                    if (index == 2)
                    {
                        if (!IndicatorCalculator.IndicatorTypes[prdID].Equals(string.Empty))
                        {
                            text2 = string.Empty;
                        }
                        else
                        {
                            text2 = Const.mainIndsStrs[3].Split(new char[]
                            {
                                ' '
                            })[0].ToLower();
                        }
                    }
                    else
                    {
                        // For indexes above 2 the name is the lower-cased first word of the
                        // selected item, so an item "Abc more text" yields "abc".
                        text2 = selectedText.Split(new char[]
                        {
                            ' '
                        })[0].ToLower();
                    }
                    // Reselecting the indicator that is already stored does nothing: no INI write,
                    // no recomputation and no refresh.
                    if (!IndicatorCalculator.IndicatorTypes[prdID].Equals(text2))
                    {
                        // PanelTop and divideBarsPanelCallback are touched only when the name
                        // switches between empty and non-empty. Clearing it sets 19 and setting it
                        // from empty sets 32. Switching from one non-empty name to another leaves
                        // PanelTop unchanged.
                        if (text2.Equals(string.Empty))
                        {
                            IndicatorCalculator.PanelTop[prdID] = 19;
                            FormChart.divideBarsPanelCallback(FileUtil.FindExchangeIndex(prdID));
                        }
                        else
                        {
                            if (IndicatorCalculator.IndicatorTypes[prdID].Equals(string.Empty))
                            {
                                IndicatorCalculator.PanelTop[prdID] = 32;
                                FormChart.divideBarsPanelCallback(FileUtil.FindExchangeIndex(prdID));
                            }
                        }
                        // The INI key "BarsMainInd" and IndicatorTypes are both set to text2, so
                        // an empty text2 stores an empty value.
                        FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, prdID, "BarsMainInd", text2);
                        IndicatorCalculator.IndicatorTypes[prdID] = text2;
                        // After a main-indicator change, ExposureValues is reset to 0 and
                        // LeverageValues to 1000000 before the loop, then every bar from
                        // VisibleStart up to BarCounts2 is recomputed. With no bars, only the
                        // price range and the refresh run.
                        if (IndicatorCalculator.BarCounts2[prdID] > 0)
                        {
                            IndicatorCalculator.ExposureValues[prdID] = 0.0;
                            IndicatorCalculator.LeverageValues[prdID] = 1000000.0;
                            // The loop starts at VisibleStart rather than 0; with VisibleStart 10
                            // and BarCounts2 250, bars 10 through 249 are recomputed.
                            int i = IndicatorCalculator.VisibleStart[prdID];
                            while (i < IndicatorCalculator.BarCounts2[prdID])
                            {
                                // Bars are recomputed one at a time in ascending order, and each
                                // call passes false as its last argument.
                                IndicatorCalculator.ComputeIndicatorsAt(prdID, i, false);
                                i++;
                            }
                        }
                        IndicatorCalculator.ComputePriceRange(prdID);
                        IndicatorCalculator.RefreshSymbol(FileUtil.FindExchangeIndex(prdID));
                    }
                }
                else
                {
                    // Index 1 opens the editor for the current main indicator, or for the fixed
                    // K-line entry when none is stored. Index 0 only returns.
                    if (index != 0)
                    {
                        text = IndicatorCalculator.IndicatorTypes[prdID];
                        if (string.IsNullOrEmpty(text))
                        {
                            FormDetail.openFormEditInd("所有面板", "K线", false);
                        }
                        else
                        {
                            FormDetail.openFormEditInd(prdID, text, false);
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// The combo is owner-drawn, so each entry's background, focus rectangle and text are
        /// painted here. A negative e.Index means there is no item to paint, and the handler
        /// returns before touching Items.
        /// </summary>
        private void DrawSubIndicatorItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            e.DrawBackground();
            e.DrawFocusRectangle();
            // The text is drawn 3 pixels below the top of the item bounds, using the colour and
            // font supplied by the event.
            e.Graphics.DrawString(this.SubIndicatorCombo.Items[e.Index].ToString(), e.Font, new SolidBrush(e.ForeColor), new PointF(e.Bounds.X, e.Bounds.Y + 3));
        }
        
        /// <summary>
        /// This is the same drawing routine as above, but it reads its items from
        /// MainIndicatorCombo.
        /// </summary>
        private void DrawMainIndicatorItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            e.DrawBackground();
            e.DrawFocusRectangle();
            e.Graphics.DrawString(this.MainIndicatorCombo.Items[e.Index].ToString(), e.Font, new SolidBrush(e.ForeColor), new PointF(e.Bounds.X, e.Bounds.Y + 3));
        }
        
        /// <summary>
        /// In the alternate layout, only indexes 1 to 3 can change anything, and the other non-zero
        /// indexes show messages. In the normal layout, the numeric box picks which sub-chart
        /// indicator slot indexes 1, 3 and 4 and above act on, while index 2 ignores it.
        /// </summary>
        private void OnSubIndicatorChanged(object sender, EventArgs e)
        {
            string prdID = IndicatorCalculator.FirstInstrumentCode;
            string selectedText = this.SubIndicatorCombo.SelectedItem.ToString();
            int index = this.SubIndicatorCombo.SelectedIndex;
            // Index 2 turns PutFlags on only when it is off, and index 3 turns it off only when it
            // is on. In both cases the other state shows a message instead. Index 5 gets its own
            // distinct message.
            if (IndicatorCalculator.IsAltLayout[prdID])
            {
                if (index != 0)
                {
                    if (index != 1)
                    {
                        if (index != 2)
                        {
                            if (index != 3)
                            {
                                if (index != 5)
                                {
                                    MessageBox.Show("分时图副图只有成交量指标");
                                }
                                else
                                {
                                    MessageBox.Show("此指标已经在分时图副图中");
                                }
                            }
                            else
                            {
                                if (IndicatorCalculator.PutFlags[prdID])
                                {
                                    FormDetail.updateLineInd(prdID, false);
                                }
                                else
                                {
                                    MessageBox.Show("分时图副图只有成交量指标");
                                }
                            }
                        }
                        else
                        {
                            if (!IndicatorCalculator.PutFlags[prdID])
                            {
                                FormDetail.updateLineInd(prdID, true);
                            }
                            else
                            {
                                MessageBox.Show("分时图副图只有成交量指标");
                            }
                        }
                    }
                    else
                    {
                        FormDetail.openFormEditInd("所有面板", "分时线", false);
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                // IndicatorNumberBox is 1-based and num is the zero-based slot. A box value of 2
                // gives slot 1, which exists only when IndicatorCounts is at least 2.
                int num = (int)this.IndicatorNumberBox.Value - 1;
                if (index != 0)
                {
                    if (index != 1)
                    {
                        if (index != 2)
                        {
                            if (index != 3)
                            {
                                // Indexes 4 and above replace slot num with the lower-cased first
                                // word of Const.indsStrs at the same index, not of the selected
                                // item text.
                                if (num < IndicatorCalculator.IndicatorCounts[prdID])
                                {
                                    changeBarsInd(prdID, num, Const.indsStrs[index].Split(new char[]
                                    {
                                        ' '
                                    })[0].ToLower());
                                }
                                else
                                {
                                    // The message shows num + 1, so the user sees the same 1-based
                                    // number as the box.
                                    MessageBox.Show(string.Concat(new object[]
                                    {
                                        "当前",
                                        prdID,
                                        "的K线副图上并没有第",
                                        num + 1,
                                        "个指标\r\n请先选择“增加指标”以便产生一个指标"
                                    }));
                                }
                            }
                            else
                            {
                                // Index 3 removes the indicator in slot num, provided the slot
                                // exists.
                                if (num < IndicatorCalculator.IndicatorCounts[prdID])
                                {
                                    removeBarsInd(prdID, num);
                                }
                                else
                                {
                                    MessageBox.Show(string.Concat(new object[]
                                    {
                                        "当前",
                                        prdID,
                                        "的K线副图上并没有第",
                                        num + 1,
                                        "个指标\r\n请先选择“增加指标”以便产生一个指标"
                                    }));
                                }
                            }
                        }
                        else
                        {
                            // Index 2 adds one indicator: it walks Const.indsStrs from entry 4
                            // onward and adds the first name not already in IndicatorNames, then
                            // returns. If entries 4 and 5 are already shown, entry 6 is added. If
                            // every name is present, nothing is added and no message appears.
                            int i = 4;
                            int num2 = Const.indsStrs.Length;
                            while (i < num2)
                            {
                                string text = Const.indsStrs[i].Split(new char[]
                                {
                                    ' '
                                })[0].ToLower();
                                bool flag = true;
                                // Only the first IndicatorCounts names are compared, so any
                                // further entries in IndicatorNames are not consulted.
                                for (int j = 0; j < IndicatorCalculator.IndicatorCounts[prdID]; j++)
                                {
                                    if (text.Equals(IndicatorCalculator.IndicatorNames[prdID][j]))
                                    {
                                        flag = false;
                                        break;
                                    }
                                }
                                if (flag)
                                {
                                    addBarsInd(prdID, text);
                                    return;
                                }
                                i++;
                            }
                        }
                    }
                    else
                    {
                        // Index 1 opens the editor for the indicator name stored in slot num.
                        if (num < IndicatorCalculator.IndicatorCounts[prdID])
                        {
                            string text2 = IndicatorCalculator.IndicatorNames[prdID][num];
                            FormDetail.openFormEditInd(prdID, text2, false);
                        }
                        else
                        {
                            MessageBox.Show(string.Concat(new object[]
                            {
                                "当前",
                                prdID,
                                "的K线副图上并没有第",
                                num + 1,
                                "个指标\r\n请先选择“增加指标”以便产生一个指标"
                            }));
                        }
                    }
                }
                else
                {
                    return;
                }
            }
        }
        
        #endregion
        
        /// <summary>
        /// Sets PutFlags for the instrument to add and persists it as "LineWithInd". It then
        /// re-divides the line panel, recomputes the volume and secondary scales, and refreshes.
        /// The sub-indicator handler calls it in the alternate layout.
        /// </summary>
        public static void updateLineInd(string prdID, bool add)
        {
            if (add)
            {
                IndicatorCalculator.PutFlags[prdID] = true;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, prdID, "LineWithInd", "True");
            }
            else
            {
                IndicatorCalculator.PutFlags[prdID] = false;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, prdID, "LineWithInd", "False");
            }
            // The exchange index is looked up once and is used for both the panel callback and the
            // final refresh.
            int num = FileUtil.FindExchangeIndex(prdID);
            FormChart.divideLinePanelCallback(num);
            IndicatorCalculator.ComputeVolumeScale(prdID);
            IndicatorCalculator.ComputeSecondaryScale(prdID);
            IndicatorCalculator.RefreshSymbol(num);
        }
    }
}
