/*
 * Handles the login form's buttons, list boxes, labels and closing, mostly by reading and driving
 * static state held in IndicatorCalculator. The order, cancel and close handlers first check
 * IsConnected. They then map an instrument code to a contract code through ContractCodes. Each
 * instrument's AutoQuotaEnabled flag chooses which pair of volume dictionaries or order lists to
 * use, and the result goes to IndicatorCalculator's submit, cancel and clear methods. The cancel
 * and close handlers parse the text of the selected list box row, so they depend on the
 * space-separated layout of those rows.
 */
namespace CTPUI
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using TechnicalIndicators;
    using Common;
    using App.Config;

    public partial class FormLogin : Form
    {
        /// <summary>
        /// Acts on the first instrument only. A buy-side volume triggers HoldShortPosition and a
        /// sell-side volume triggers HoldLongPosition, each called with the fixed argument 1 rather
        /// than the volume itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPlaceOrderClick(object sender, EventArgs e)
        {
            if (!IndicatorCalculator.IsConnected)
            {
                MessageBox.Show("尚未登录，无法下单");
            }
            else
            {
                string key = string.Empty;
                // The empty catch means any failure reading FirstInstrumentCode leaves key empty,
                // which then produces the "no contract selected" message below instead of an
                // exception.
                try
                {
                    key = IndicatorCalculator.FirstInstrumentCode;
                }
                catch
                {
                }
                string str2 = string.Empty;
                if (IndicatorCalculator.ContractCodes.ContainsKey(key))
                {
                    str2 = IndicatorCalculator.ContractCodes[key];
                }
                // Both the instrument code and its mapped contract code must be non-empty to go
                // on; an unmapped code leaves str2 empty and lands here.
                if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(str2))
                {
                    MessageBox.Show("尚未选择合约，或所选合约不存在，或所填合约不在预设范围内（请点击“修改品种”按钮进行预设）");
                }
                else
                {
                    int num;
                    int num2;
                    // AutoQuotaEnabled and the volume dictionaries are indexed without a
                    // ContainsKey check, so key must already be present in each of them.
                    if (IndicatorCalculator.AutoQuotaEnabled[key])
                    {
                        num = IndicatorCalculator.CloseSellVolume[key];
                        num2 = IndicatorCalculator.CloseBuyVolume[key];
                    }
                    else
                    {
                        num = IndicatorCalculator.LongPosition[key];
                        num2 = IndicatorCalculator.BuyVolume[key];
                    }
                    // Only a positive count matters here; zero or negative volume on a side sends
                    // nothing for that side.
                    if (num2 > 0)
                    {
                        IndicatorCalculator.HoldShortPosition(str2, key, 1);
                    }
                    if (num > 0)
                    {
                        IndicatorCalculator.HoldLongPosition(str2, key, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Closes all open volume for up to three configured instruments at limit prices:
        /// buy-to-close at the upper limit and sell-to-close at the lower limit. flag records that
        /// at least one slot had both a code and a name, and flag2 that at least one order went
        /// out. list collects codes without usable limit prices, and list2 collects codes without a
        /// positive UnitSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPlaceLimitOrdersClick(object sender, EventArgs e)
        {
            if (!IndicatorCalculator.IsConnected)
            {
                MessageBox.Show("尚未登录，无法下单");
            }
            else
            {
                bool flag = false;
                bool flag2 = false;
                List<string> list = new List<string>();
                List<string> list2 = new List<string>();
                // Slots 0 to 2 of InstrumentCodes and ContractNames are paired by index; a slot
                // with either entry empty is skipped and does not set flag.
                for (int i = 0; i < 3; i++)
                {
                    string item = IndicatorCalculator.InstrumentCodes[i];
                    string str2 = IndicatorCalculator.ContractNames[i];
                    if (!(string.IsNullOrEmpty(item) || string.IsNullOrEmpty(str2)))
                    {
                        flag = true;
                        // Both limit prices must be present and above zero. Otherwise the code is
                        // treated as having no market data yet and is only reported later.
                        if (!IndicatorCalculator.UpperLimitPrice.ContainsKey(item) || (IndicatorCalculator.UpperLimitPrice[item] <= 0.0) || !IndicatorCalculator.LowerLimitPrice.ContainsKey(item) || (IndicatorCalculator.LowerLimitPrice[item] <= 0.0))
                        {
                            list.Add(item);
                        }
                        else if (!IndicatorCalculator.UnitSize.ContainsKey(item) || (IndicatorCalculator.UnitSize[item] <= 0.0))
                        {
                            list2.Add(item);
                        }
                        else
                        {
                            // Each limit price is passed with UnitSize to
                            // NumberHelper.DivideAndRound with 0 as the last argument, then
                            // converted to int before being sent as the order price. For example,
                            // 3856.0 over 2.0 would give 1928.
                            int num3 = Convert.ToInt32(NumberHelper.DivideAndRound(IndicatorCalculator.UpperLimitPrice[item], IndicatorCalculator.UnitSize[item], 0));
                            int num4 = Convert.ToInt32(NumberHelper.DivideAndRound(IndicatorCalculator.LowerLimitPrice[item], IndicatorCalculator.UnitSize[item], 0));
                            Dictionary<string, int> dictionary = null;
                            Dictionary<string, int> dictionary2 = null;
                            // dictionary feeds the sell close (direction -1, lower limit) and
                            // dictionary2 feeds the buy close (direction 1, upper limit). The pair
                            // is chosen per instrument by AutoQuotaEnabled.
                            if (IndicatorCalculator.AutoQuotaEnabled[item])
                            {
                                dictionary = IndicatorCalculator.CloseSellVolume;
                                dictionary2 = IndicatorCalculator.CloseBuyVolume;
                            }
                            else
                            {
                                dictionary = IndicatorCalculator.LongPosition;
                                dictionary2 = IndicatorCalculator.BuyVolume;
                            }
                            // Unlike OnPlaceOrderClick, the full volume in the dictionary is
                            // submitted, and the log line is written before each submission.
                            if (dictionary2.ContainsKey(item) && (dictionary2[item] > 0))
                            {
                                flag2 = true;
                                IndicatorCalculator.LogOrder(item + ("人工买平" + dictionary2[item].ToString() + "手于涨停价 -------------------"));
                                IndicatorCalculator.SubmitCloseOrders(str2, item, 1, dictionary2[item], num3);
                            }
                            if (dictionary.ContainsKey(item) && (dictionary[item] > 0))
                            {
                                flag2 = true;
                                IndicatorCalculator.LogOrder(item + ("人工卖平" + dictionary[item].ToString() + "手于跌停价 -------------------"));
                                IndicatorCalculator.SubmitCloseOrders(str2, item, -1, dictionary[item], num4);
                            }
                        }
                    }
                }
                // When no order went out, the missing-price and missing-UnitSize lists are never
                // reported. When both lists are non-empty, only the missing-price message is
                // shown, because the return after it skips list2.
                if (!flag)
                {
                    MessageBox.Show("尚未设置品种，或所设品种均不存在（点“修改品种”按钮设置）");
                }
                else if (!flag2)
                {
                    MessageBox.Show("所设品种均无仓可平（点“修改品种”按钮可增减品种）");
                }
                else
                {
                    if (list.Count > 0)
                    {
                        string str3 = string.Empty;
                        int num5 = list.Count;
                        int num6 = 0;
                        // Joins the codes with "、" between entries and none after the last. For
                        // example, ["A", "B"] builds "A、B", then the message is shown once the
                        // index reaches the count.
                        while (true)
                        {
                            if (num6 >= num5)
                            {
                                MessageBox.Show(("尚未接收到" + str3) + "的行情，或不在它们的开盘时间，无法对其下单");
                                break;
                            }
                            str3 = str3 + list[num6];
                            if (num6 < (num5 - 1))
                            {
                                str3 = str3 + "、";
                            }
                            num6++;
                        }
                        return;
                    }
                    if (list2.Count > 0)
                    {
                        string str4 = string.Empty;
                        int num8 = list2.Count;
                        int index = 0;
                        // Same joining as above, applied to the codes that lacked a positive
                        // UnitSize.
                        while (true)
                        {
                            if (index >= num8)
                            {
                                MessageBox.Show(("未能获取" + str4) + "的最小变动价位，无法下单，可尝试重新登录");
                                break;
                            }
                            str4 = str4 + list2[index];
                            if (index < (num8 - 1))
                            {
                                str4 = str4 + "、";
                            }
                            index++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The price box is visible exactly when autoSaveCheckBox is unchecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnManualInputCheckChanged(object sender, EventArgs e)
        {
            if (this.autoSaveCheckBox.Checked)
            {
                this.priceTextBox.Visible = false;
            }
            else
            {
                this.priceTextBox.Visible = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStartStrategyClick(object sender, EventArgs e)
        {
            // The start button only opens the main window; no strategy state is touched here.
            this.EnterMainWindow();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProcessInfoClick(object sender, EventArgs e)
        {
            // Fixed text: this handler and the next two only show static messages and change no
            // state.
            MessageBox.Show("本范例不提供流程信息。\r\n这是一个简单的追涨杀跌策略，以K线图右边的盘口窗口中设置的止损点数为追涨杀跌幅度。\r\n需要在K线窗口中启动此策略。要进入K线窗口，请点左上方“打开K线图”按钮。");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStrategyHelpClick(object sender, EventArgs e)
        {
            MessageBox.Show("这是一个简单的追涨杀跌策略，它的参数（追涨杀跌幅度），就是你设置的止损点数，在K线图右边的盘口窗口中设置。\r\n要看K线图，请点左上方“打开K线图”按钮。");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAddStrategyClick(object sender, EventArgs e)
        {
            MessageBox.Show("本范例不提供增加策略的功能。");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDeleteStrategyClick(object sender, EventArgs e)
        {
            MessageBox.Show("本范例不提供删除策略的功能。");
        }

        /// <summary>
        /// Row 0 of orderList is never examined, so at least two rows must exist. Only the first
        /// selected row from index 1 onward is handled, because the outer loop breaks after it
        /// whether or not a matching order is found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCancelOrderMouseUp(object sender, MouseEventArgs e)
        {
            if (!IndicatorCalculator.IsConnected)
            {
                MessageBox.Show("尚未登录，无法撤单");
            }
            else
            {
                // There is no try here, unlike OnPlaceOrderClick; key must be readable and in
                // ContractCodes for anything to happen.
                string key = IndicatorCalculator.FirstInstrumentCode;
                if (IndicatorCalculator.ContractCodes.ContainsKey(key))
                {
                    string str2 = IndicatorCalculator.ContractCodes[key];
                    if (this.orderList.Items.Count > 1)
                    {
                        List<Order> list;
                        // The order list is taken from LongOrdersByContract when AutoQuotaEnabled
                        // is set and from FinishedOrders otherwise, keyed by contract code, which
                        // must exist in the chosen dictionary.
                        if (IndicatorCalculator.AutoQuotaEnabled[key])
                        {
                            list = IndicatorCalculator.LongOrdersByContract[str2];
                        }
                        else
                        {
                            list = IndicatorCalculator.FinishedOrders[str2];
                        }
                        for (int i = 1; i < this.orderList.Items.Count; i++)
                        {
                            if (this.orderList.GetSelected(i))
                            {
                                string str3 = this.orderList.Items[i].ToString();
                                char[] separator = new char[] { ' ' };
                                // The first space-separated token of the row text is compared as a
                                // string with each order's refID.ToString(), so the row must begin
                                // with the reference number.
                                string[] strArray2 = str3.Split(separator);
                                string str4 = strArray2[0];
                                foreach (Order current in list)
                                {
                                    if (current.refID.ToString().Equals(str4))
                                    {
                                        IndicatorCalculator.LogOrder((key + ("人工报撤No." + str4)) + " -------------------");
                                        // A match is always logged, but OnCancelSucceeded is
                                        // called only when AutoQuotaEnabled is set for the
                                        // instrument.
                                        if (IndicatorCalculator.AutoQuotaEnabled[key])
                                        {
                                            IndicatorCalculator.OnCancelSucceeded(str2, key, str4);
                                        }
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the quantity shown in the selected logListBox row at the opposite limit price. It
        /// then clears pending virtual and condition orders, and calls RefreshSymbol if any clear
        /// reported a change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClosePositionMouseUp(object sender, MouseEventArgs e)
        {
            if (!IndicatorCalculator.IsConnected)
            {
                MessageBox.Show("尚未登录，无法下单");
            }
            else
            {
                string key = IndicatorCalculator.FirstInstrumentCode;
                if (IndicatorCalculator.ContractCodes.ContainsKey(key))
                {
                    // Limit prices must be present and positive before anything is cleared or
                    // sent, matching the check in OnPlaceLimitOrdersClick.
                    if (!IndicatorCalculator.UpperLimitPrice.ContainsKey(key) || (IndicatorCalculator.UpperLimitPrice[key] <= 0.0) || !IndicatorCalculator.LowerLimitPrice.ContainsKey(key) || (IndicatorCalculator.LowerLimitPrice[key] <= 0.0))
                    {
                        MessageBox.Show(("尚未接收到" + key) + "的行情，或不在开盘时间，无法下单");
                    }
                    else
                    {
                        string str = IndicatorCalculator.ContractCodes[key];
                        int num = FileUtil.FindExchangeIndex(key);
                        // The virtual-order clear runs whether or not a row is selected, and its
                        // result alone can still trigger RefreshSymbol at the end.
                        bool cleared = IndicatorCalculator.ClearVirtualOrders(num, key);
                        bool flag2 = false;
                        bool flag3 = false;
                        // UnitSize is indexed without a ContainsKey check; a value of zero or less
                        // skips the row handling and both condition clears.
                        double d = IndicatorCalculator.UnitSize[key];
                        if ((this.logListBox.Items.Count > 1) && (d > 0.0))
                        {
                            for (int i = 1; i < this.logListBox.Items.Count; i++)
                            {
                                if (this.logListBox.GetSelected(i))
                                {
                                    string str2 = this.logListBox.Items[i].ToString();
                                    char[] separator = new char[] { ' ' };
                                    // Rows need at least two space-separated tokens, a direction
                                    // word and then a quantity. int.Parse throws if the second
                                    // token is not an integer.
                                    string[] strArray2 = str2.Split(separator);
                                    int num3 = int.Parse(strArray2[1]);
                                    int num4 = 0;
                                    string str3 = strArray2[0];
                                    // A long row sells to close at the lower limit and a short row
                                    // buys to close at the upper limit. Any other first token
                                    // sends nothing, but the loop still stops at this row.
                                    if (str3.Equals("多"))
                                    {
                                        // Plain division, then Convert.ToInt32, which rounds to
                                        // the nearest integer. For example, 3500.6 over 1.0
                                        // becomes 3501.
                                        num4 = Convert.ToInt32((IndicatorCalculator.LowerLimitPrice[key] / d));
                                        IndicatorCalculator.LogOrder((key + (" 卖平" + num3.ToString())) + "手 -------------------");
                                        IndicatorCalculator.SubmitCloseOrders(str, key, -1, num3, num4);
                                    }
                                    else if (str3.Equals("空"))
                                    {
                                        num4 = Convert.ToInt32((IndicatorCalculator.UpperLimitPrice[key] / d));
                                        IndicatorCalculator.LogOrder((key + (" 买平" + num3.ToString())) + "手 -------------------");
                                        IndicatorCalculator.SubmitCloseOrders(str, key, 1, num3, num4);
                                    }
                                    break;
                                }
                            }
                            // These clears run whenever there are at least two rows and a positive
                            // UnitSize, even if no row is selected. BuyTrigger gates the buy side
                            // (1) and CloseBarIndexes gates the sell side (-1).
                            if (IndicatorCalculator.BuyTrigger[key] > 0)
                            {
                                flag2 = IndicatorCalculator.ClearConditionOrders(key, 1);
                            }
                            if (IndicatorCalculator.CloseBarIndexes[key] > 0)
                            {
                                flag3 = IndicatorCalculator.ClearConditionOrders(key, -1);
                            }
                        }
                        // RefreshSymbol receives the exchange index from
                        // FileUtil.FindExchangeIndex, not the instrument code.
                        if ((cleared || flag2) || flag3)
                        {
                            IndicatorCalculator.RefreshSymbol(num);
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Saving and logging must happen before Kill, because Kill ends the current process at
            // once.
            IndicatorCalculator.PeriodicSave();
            IndicatorCalculator.LogState("退出程序 -------------------");
            Process.GetCurrentProcess().Kill();
            Application.Exit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTrialModeChanged(object sender, EventArgs e)
        {
            // Selecting buyRadioButton is reverted immediately and formalModeRadio is selected
            // instead, so this option can never stay checked.
            if (this.buyRadioButton.Checked)
            {
                this.buyRadioButton.Checked = false;
                this.formalModeRadio.Checked = true;
                int num = F054(IndicatorCalculator.TradeCount, IndicatorCalculator.RetryCount);
                // When F054 returns less than 1, num + 1 is placed between virWarn1 and virWarn2;
                // for example, 0 inserts "1". Any other result shows virWarn3 alone.
                if (num < 1)
                {
                    MessageBox.Show((Const.virWarn1 + (num + 1).ToString()) + Const.virWarn2);
                }
                else
                {
                    MessageBox.Show(Const.virWarn3);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnQuoteLabelMouseEnter(object sender, EventArgs e)
        {
            // The sender is matched by reference against the nine lessonLabels. A label whose
            // lessonUrls entry is empty gets no hover effect, and a sender not in the array
            // changes nothing.
            for (int index = 0; index < 9; index++)
            {
                if (ReferenceEquals(sender, this.lessonLabels[index]))
                {
                    if (string.IsNullOrEmpty(this.lessonUrls[index]))
                    {
                        return;
                    }
                    this.lessonLabels[index].ForeColor = Color.OrangeRed;
                    this.Cursor = Cursors.Hand;
                    return;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnQuoteLabelMouseLeave(object sender, EventArgs e)
        {
            // Undoes the hover effect from OnQuoteLabelMouseEnter, with the same empty-URL rule,
            // so inactive labels keep their colour.
            for (int index = 0; index < 9; index++)
            {
                if (ReferenceEquals(sender, this.lessonLabels[index]))
                {
                    if (string.IsNullOrEmpty(this.lessonUrls[index]))
                    {
                        return;
                    }
                    this.lessonLabels[index].ForeColor = Color.Blue;
                    this.Cursor = Cursors.Default;
                    return;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnQuoteLabelMouseDown(object sender, MouseEventArgs e)
        {
            // Shows a pressed colour only. The URL is opened on mouse up, not here.
            for (int index = 0; index < 9; index++)
            {
                if (ReferenceEquals(sender, this.lessonLabels[index]))
                {
                    if (string.IsNullOrEmpty(this.lessonUrls[index]))
                    {
                        return;
                    }
                    this.lessonLabels[index].ForeColor = Color.HotPink;
                    return;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnQuoteLabelMouseUp(object sender, MouseEventArgs e)
        {
            // The URL is opened on release. Launch failures are swallowed by the empty catch, so
            // the user sees only the colour change.
            for (int index = 0; index < 9; index++)
            {
                if (ReferenceEquals(sender, this.lessonLabels[index]))
                {
                    if (string.IsNullOrEmpty(this.lessonUrls[index]))
                    {
                        return;
                    }
                    this.lessonLabels[index].ForeColor = Color.DeepPink;
                    try
                    {
                        Process.Start(this.lessonUrls[index]);
                    }
                    catch
                    {
                    }
                    return;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLinkMouseEnter(object sender, EventArgs e)
        {
            // AccountFilter is used as the link target. When it is empty or null, this handler and
            // the next two do nothing.
            if (!string.IsNullOrEmpty(IndicatorCalculator.AccountFilter))
            {
                this.Cursor = Cursors.Hand;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLinkMouseLeave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(IndicatorCalculator.AccountFilter))
            {
                this.Cursor = Cursors.Default;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLinkMouseClick(object sender, MouseEventArgs e)
        {
            if (!string.IsNullOrEmpty(IndicatorCalculator.AccountFilter))
            {
                try
                {
                    // Launch failures are ignored by the empty catch.
                    Process.Start(IndicatorCalculator.AccountFilter);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Releases the designer's component container only when disposing is true, then lets the
        /// base form release the rest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
