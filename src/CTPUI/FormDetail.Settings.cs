/*
 * Turns changes on the detail form's controls into per-instrument settings and order actions for
 * the instrument in IndicatorCalculator.FirstInstrumentCode. The settings handlers check the
 * control value and store it in an IndicatorCalculator dictionary keyed by the instrument code.
 * They also save it with FileUtil.WriteIniValue to ExpiredInfoPath, under the instrument code and
 * a fixed key name. The order handlers find the exchange index with FileUtil.FindExchangeIndex and
 * the contract code from ContractCodes. They clear or submit orders, then call RefreshSymbol when
 * a call reports a change. OnRowSelected sets TickOffset and TargetLevel for the hovered price
 * row, the manual order and cancel handlers read them, and Down_MouseOut resets them to zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormDetail : Form
    {
        /// <summary>
        /// Saves the "DayStop" option from ClearLocalStopCheck into LockedFlags and the INI file.
        /// It writes only when the stored flag actually differs, so repeated events cause no extra
        /// file writes.
        /// </summary>
        private void OnDayStopChanged(object sender, EventArgs e)
        {
            // With no instrument selected there is no key for the per-instrument dictionaries or
            // the INI entry, so the handler does nothing.
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }

            //与逐笔止盈停互斥
            if (this.ClearLocalStopCheck.Checked)
            {
                if (!IndicatorCalculator.LockedFlags[instID])
                {
                    IndicatorCalculator.LockedFlags[instID] = true;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "DayStop", "True");
                }

                // localStopCheck is only touched when DayStop is switched on, and only if it is
                // set. Unchecking it may raise that control's own change handler.
                if (this.localStopCheck.Checked)
                {
                    this.localStopCheck.Checked = false;
                }
            }
            else
            {
                if (IndicatorCalculator.LockedFlags[instID])
                {
                    IndicatorCalculator.LockedFlags[instID] = false;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "DayStop", "False");
                }
            }
        }

        /// <summary>
        /// Same compare-then-write pattern as OnDayStopChanged. It mirrors dynStopCheck into
        /// ExpiredFlags under the key "DynStop" and affects no other control.
        /// </summary>
        private void OnDynStopChanged(object sender, EventArgs e)
        {
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }

            if (this.dynStopCheck.Checked)
            {
                if (!IndicatorCalculator.ExpiredFlags[instID])
                {
                    IndicatorCalculator.ExpiredFlags[instID] = true;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "DynStop", "True");
                }
            }
            else
            {
                if (IndicatorCalculator.ExpiredFlags[instID])
                {
                    IndicatorCalculator.ExpiredFlags[instID] = false;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "DynStop", "False");
                }
            }
        }

        /// <summary>
        /// Reads gasTextBox as a strictly positive number and stores it in TargetValues and under
        /// "MinStop".
        /// </summary>
        private void OnMinStopChanged(object sender, EventArgs e)
        {
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }

            double stopValue = 0;
            try
            {
                // Double.Parse uses the current culture and throws on empty or non-numeric text;
                // the catch below then decides whether to show a message.
                stopValue = Double.Parse(this.gasTextBox.Text);
                // Zero and negative values are rejected here. For example, "0" shows the
                // positive-number message and leaves TargetValues unchanged.
                if (stopValue > 0)
                {
                    IndicatorCalculator.TargetValues[instID] = stopValue;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "MinStop", stopValue.ToString());
                }
                else
                {
                    MessageBox.Show("必须填写正数！");
                }
            }
            catch
            {
                // Empty text makes Parse throw but shows no message. This lets the user clear the
                // box before retyping without an error popping up.
                if (!string.IsNullOrEmpty(this.gasTextBox.Text))
                {
                    MessageBox.Show("必须填写数字！");
                }
            }
        }

        /// <summary>
        /// Works like OnMinStopChanged but stores quantityTextBox into StopValues under "StopStep",
        /// and it accepts zero. "0" is stored, while "-1" shows the no-negative message.
        /// </summary>
        private void OnStopStepChanged(object sender, EventArgs e)
        {
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }

            double stopValue = 0;
            try
            {
                stopValue = Double.Parse(this.quantityTextBox.Text);
                if (stopValue >= 0)
                {
                    IndicatorCalculator.StopValues[instID] = stopValue;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "StopStep", stopValue.ToString());
                }
                else
                {
                    MessageBox.Show("不能填写负数！");
                }
            }
            catch
            {
                if (!string.IsNullOrEmpty(this.quantityTextBox.Text))
                {
                    MessageBox.Show("必须填写数字！");
                }
            }
        }

        /// <summary>
        /// Mirrors alertCheck into WatchFlags and "FixedWin", writing only when the stored value
        /// differs.
        /// </summary>
        private void OnFixedWinChanged(object sender, EventArgs e)
        {
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }

            if (this.alertCheck.Checked)
            {
                if (!IndicatorCalculator.WatchFlags[instID])
                {
                    IndicatorCalculator.WatchFlags[instID] = true;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "FixedWin", "True");
                }
            }
            else
            {
                if (IndicatorCalculator.WatchFlags[instID])
                {
                    IndicatorCalculator.WatchFlags[instID] = false;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "FixedWin", "False");
                }
            }
        }

        /// <summary>
        /// Stores a strictly positive multiplier from stepTextBox into EquityValues and "WinMlt".
        /// Empty text is silently ignored, as in the other numeric handlers that check for it.
        /// </summary>
        private void OnWinMultiplierChanged(object sender, EventArgs e)
        {
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }

            double Value = 0;
            try
            {
                Value = Double.Parse(this.stepTextBox.Text);
                if (Value > 0)
                {
                    IndicatorCalculator.EquityValues[instID] = Value;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "WinMlt", Value.ToString());
                }
                else
                {
                    MessageBox.Show("必须填写正数！");
                }
            }
            catch
            {
                if (!string.IsNullOrEmpty(this.stepTextBox.Text))
                {
                    MessageBox.Show("必须填写数字！");
                }
            }
        }

        /// <summary>
        /// Unlike the flag handlers above, this one writes ApprovedFlags and the
        /// "SuccessiveBackhand" entry on every change, without first comparing with the stored
        /// value.
        /// </summary>
        private void OnSuccessiveBackhandChanged(object sender, EventArgs e)
        {
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }

            if (this.markersCheck.Checked)
            {
                IndicatorCalculator.ApprovedFlags[instID] = true;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "SuccessiveBackhand", "True");
            }
            else
            {
                IndicatorCalculator.ApprovedFlags[instID] = false;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "SuccessiveBackhand", "False");
            }
        }

        /// <summary>
        /// Same unconditional write, mapping conservativeEntryCheck into AlertFlags and
        /// "ConservativeEntry".
        /// </summary>
        private void OnConservativeEntryChanged(object sender, EventArgs e)
        {
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }

            if (this.conservativeEntryCheck.Checked)
            {
                IndicatorCalculator.AlertFlags[instID] = true;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "ConservativeEntry", "True");
            }
            else
            {
                IndicatorCalculator.AlertFlags[instID] = false;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "ConservativeEntry", "False");
            }
        }

        /// <summary>
        /// Acts only when trailingCheck is clear; if the box is already checked nothing happens.
        /// Otherwise it checks the box, then shows one of two messages chosen from the result of
        /// FormLogin.F054 on TradeCount and RetryCount.
        /// </summary>
        private void OnVirtualWarnChecked(object sender, EventArgs e)
        {
            if (!this.trailingCheck.Checked)
            {
                this.trailingCheck.Checked = true;
                int i = FormLogin.F054(IndicatorCalculator.TradeCount, IndicatorCalculator.RetryCount);
                if (i < 1)
                {
                    // The number shown is one more than the result. For example, a result of 0
                    // displays 1 between virWarn1 and virWarn2.
                    MessageBox.Show(Const.virWarn1 + (i + 1).ToString() + Const.virWarn2);
                }
                else
                {
                    MessageBox.Show(Const.virWarn3);                    
                }
            }
        }

        /// <summary>
        /// Makes the lotLimitNumeric value the instrument's deal size. For each side whose gate
        /// value is positive, it also becomes that side's lot size. Then it refreshes the symbol
        /// and the position split.
        /// </summary>
        private void OnLotValueChanged(object sender, EventArgs e)
        {
            string instID = IndicatorCalculator.FirstInstrumentCode;
            // Like the other handlers, this one returns early when no instrument is selected.
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }
            int insType = Convert.ToInt32(this.lotLimitNumeric.Value);
            IndicatorCalculator.DealSizes[instID] = insType;
            int subID = FileUtil.FindExchangeIndex(instID);

            // Buy lots are replaced only when BuyTrigger is positive and either CoverLots is zero
            // or below or AllowReopen is true. For example, BuyTrigger 1, CoverLots 2 and
            // AllowReopen false leaves BuyLots as it was.
            if (IndicatorCalculator.BuyTrigger[instID] > 0)
            {
                // The condition reduces to CoverLots <= 0 || AllowReopen.
                if ((IndicatorCalculator.CoverLots[instID] > 0 && IndicatorCalculator.AllowReopen[instID]) || IndicatorCalculator.CoverLots[instID] <= 0)
                {
                    IndicatorCalculator.BuyLots[instID] = insType;
                    FormChart.updateTriggerReportCallback(subID);
                }
            }
            // Same rule for the short side, with CloseBarIndexes as the gate and RoundCounts in
            // place of CoverLots.
            if (IndicatorCalculator.CloseBarIndexes[instID] > 0)
            {
                if ((IndicatorCalculator.RoundCounts[instID] > 0 && IndicatorCalculator.AllowReopen[instID]) || IndicatorCalculator.RoundCounts[instID] <= 0)
                {
                    IndicatorCalculator.ShortLots[instID] = insType;
                    // When both sides update, the report callback runs twice.
                    FormChart.updateTriggerReportCallback(subID);
                }
            }
            // Runs even when neither side changed, because DealSizes was always updated above.
            IndicatorCalculator.RefreshSymbol(subID);
            UpdatePositionSplit();
        }

        /// <summary>
        /// Shows the lot limit as "限" plus the count when the instrument has a non-negative ask
        /// price. Counts of 1000 or more leave the label's previous text untouched.
        /// </summary>
        private void RefreshLimitLabel()
        {
            string curInstID = IndicatorCalculator.FirstInstrumentCode;
            // The ContainsKey check skips everything when AskPrice has no entry for the current
            // code.
            if (IndicatorCalculator.AskPrice.ContainsKey(curInstID) && IndicatorCalculator.AskPrice[curInstID] >= 0)
            {
                int LimitCount = IndicatorCalculator.LotCounts[curInstID];
                if (LimitCount < 1000)
                {
                    this.limitLabel.Text = "限" + LimitCount.ToString();
                }
            }
        }

        /// <summary>
        /// Parses offsetTextBox into MarkerScale and "RuleValue", accepting zero. It then refreshes
        /// the symbol so the new value takes effect at once.
        /// </summary>
        private void OnRuleValueChanged(object sender, EventArgs e)
        {
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instID))
            {
                return;
            }

            double ruleValue = 0;
            try
            {
                ruleValue = Double.Parse(this.offsetTextBox.Text);
                if (ruleValue >= 0)
                {
                    IndicatorCalculator.MarkerScale[instID] = ruleValue;                    
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instID, "RuleValue", ruleValue.ToString());
                    IndicatorCalculator.RefreshSymbol(FileUtil.FindExchangeIndex(instID));
                }
                else
                {
                    MessageBox.Show("不能填写负数！");
                }
            }
            catch
            {
                // Unlike the other numeric handlers, empty text also reaches this message, because
                // this catch does not check for it.
                MessageBox.Show("必须填写数字！");
            }
        }

        /// <summary>
        /// Clears virtual orders and calls HoldShortPosition or HoldLongPosition with 0 for each
        /// side whose limit is positive. CancelOpenSideOne differs only in passing 1.
        /// </summary>
        private void CancelOpenSideZero(object sender, EventArgs e)
        {
            bool needCallback = false;
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (!IndicatorCalculator.ContractCodes.ContainsKey(instID)) return;

            string subIDStr = IndicatorCalculator.ContractCodes[instID];
            int TbPageNO = FileUtil.FindExchangeIndex(instID);
            int sellLimit = 0;
            int buyLimit = 0;
            // With AutoQuotaEnabled the limits come from the close volumes, otherwise from
            // LongPosition and BuyVolume. buyLimit gates the short-side hold and sellLimit the
            // long-side hold.
            if (IndicatorCalculator.AutoQuotaEnabled[instID])
            {
                sellLimit = IndicatorCalculator.CloseSellVolume[instID];
                buyLimit = IndicatorCalculator.CloseBuyVolume[instID];
            }
            else
            {
                sellLimit = IndicatorCalculator.LongPosition[instID];
                buyLimit = IndicatorCalculator.BuyVolume[instID];
            }
            if (buyLimit > 0)
            {
                needCallback = IndicatorCalculator.ClearVirtualOrders(TbPageNO, instID);
                IndicatorCalculator.HoldShortPosition(subIDStr, instID, 0);
            }
            // When both limits are positive, ClearVirtualOrders runs twice and needCallback keeps
            // only the second call's result.
            if (sellLimit > 0)
            {
                needCallback = IndicatorCalculator.ClearVirtualOrders(TbPageNO, instID);
                IndicatorCalculator.HoldLongPosition(subIDStr, instID, 0);
            }
            if (needCallback)
            {
                IndicatorCalculator.RefreshSymbol(TbPageNO);
            }
        }

        /// <summary>
        /// Same sequence as CancelOpenSideZero, with 1 passed to the hold calls.
        /// </summary>
        private void CancelOpenSideOne(object sender, EventArgs e)
        {
            bool needCallback = false;
            string instID = IndicatorCalculator.FirstInstrumentCode;
            if (!IndicatorCalculator.ContractCodes.ContainsKey(instID)) return;

            string subIDStr = IndicatorCalculator.ContractCodes[instID];
            int TbPageNO = FileUtil.FindExchangeIndex(instID);            
            int sellLimit = 0;
            int buyLimit = 0;
            if (IndicatorCalculator.AutoQuotaEnabled[instID])
            {
                sellLimit = IndicatorCalculator.CloseSellVolume[instID];
                buyLimit = IndicatorCalculator.CloseBuyVolume[instID];
            }
            else
            {
                sellLimit = IndicatorCalculator.LongPosition[instID];
                buyLimit = IndicatorCalculator.BuyVolume[instID];
            }
            if (buyLimit > 0)
            {
                needCallback = IndicatorCalculator.ClearVirtualOrders(TbPageNO, instID);
                IndicatorCalculator.HoldShortPosition(subIDStr, instID, 1);
            }
            if (sellLimit > 0)
            {
                needCallback = IndicatorCalculator.ClearVirtualOrders(TbPageNO, instID);
                IndicatorCalculator.HoldLongPosition(subIDStr, instID, 1);
            }
            if (needCallback)
            {
                IndicatorCalculator.RefreshSymbol(TbPageNO);
            }            
        }

        /// <summary>
        /// Cancels orders at the current instrument's exchange index and refreshes only if
        /// CancelOrders reports a change.
        /// </summary>
        private void TryRefreshPosition(object sender, EventArgs e)
        {
            int curInstIndex = FileUtil.FindExchangeIndex(IndicatorCalculator.FirstInstrumentCode);
            bool needCallback = IndicatorCalculator.CancelOrders(curInstIndex);
            if(needCallback) IndicatorCalculator.RefreshSymbol(curInstIndex);
        }

        /// <summary>
        /// Calls PlaceOrder with +1 as the second argument; OnShiftDownClicked passes -1. Neither
        /// refreshes the symbol itself.
        /// </summary>
        private void OnShiftUpClicked(object sender, EventArgs e)
        {
            int curInstIndex = FileUtil.FindExchangeIndex(IndicatorCalculator.FirstInstrumentCode);
            IndicatorCalculator.PlaceOrder(curInstIndex, 1, false);
        }

        private void OnShiftDownClicked(object sender, EventArgs e)
        {
            int curInstIndex = FileUtil.FindExchangeIndex(IndicatorCalculator.FirstInstrumentCode);
            IndicatorCalculator.PlaceOrder(curInstIndex, -1, false);
        }

        /// <summary>
        /// The "平" or "反" string selects the action inside ReversePosition; both handlers pass
        /// false as the last argument.
        /// </summary>
        private void OnCloseClicked(object sender, EventArgs e)
        {
            int curInstIndex = FileUtil.FindExchangeIndex(IndicatorCalculator.FirstInstrumentCode);
            IndicatorCalculator.ReversePosition(curInstIndex, "平", false);
        }

        private void OnReverseClicked(object sender, EventArgs e)
        {
            int curInstIndex = FileUtil.FindExchangeIndex(IndicatorCalculator.FirstInstrumentCode);
            IndicatorCalculator.ReversePosition(curInstIndex, "反", false);
        }

        /// <summary>
        /// Both ClearConditionOrders calls, for sides 1 and -1, run before the refresh decision, so
        /// a single refresh covers a change on either side.
        /// </summary>
        private void OnAdjustBothClicked(object sender, EventArgs e)
        {
            string curInstID = IndicatorCalculator.FirstInstrumentCode;
            int curInstIndex = FileUtil.FindExchangeIndex(curInstID);
            bool needCallback = IndicatorCalculator.ClearConditionOrders(curInstID, 1);
            bool needCallback2 = IndicatorCalculator.ClearConditionOrders(curInstID, -1);
            if (needCallback || needCallback2)
            {
                IndicatorCalculator.RefreshSymbol(curInstIndex);
            }
        }

        /// <summary>
        /// Buys at the level chosen in OnRowSelected. It clears virtual orders, then, if the split
        /// has any lots, submits the closing lots before the opening lots, both with direction 1 at
        /// TargetLevel.
        /// </summary>
        private void OnManualOrderClicked(object sender, MouseEventArgs e)
        {
            string curInsID = IndicatorCalculator.FirstInstrumentCode;
            if (!IndicatorCalculator.ContractCodes.ContainsKey(curInsID)) return;

            string subID = IndicatorCalculator.ContractCodes[curInsID];
            int InstNo = FileUtil.FindExchangeIndex(curInsID);
            bool needCallback = IndicatorCalculator.ClearVirtualOrders(InstNo, curInsID);
            // Entries 2 and 3 of PositionSplit are the close and open counts that OnRowSelected
            // also shows on labels 0 and 1.
            int buyPos = PositionSplit[2];
            int sellPos = PositionSplit[3];
            if (buyPos > 0 || sellPos > 0)
            {
                IndicatorCalculator.LogOrder(curInsID + "人工追买，拟平" + buyPos.ToString() + "手，开" + sellPos.ToString() + "手" + " -------------------");
                // Both submit calls run whenever either count is positive, so one of them may
                // receive 0 lots.
                IndicatorCalculator.SubmitCloseOrders(subID, curInsID, 1, buyPos, TargetLevel);
                IndicatorCalculator.SubmitOpenOrders(subID, curInsID, 1, sellPos, TargetLevel);
            }
            if (needCallback)
            {
                IndicatorCalculator.RefreshSymbol(InstNo);
            }            
        }

        /// <summary>
        /// Finds which of the 20 ShortPositionLabels raised the event. For row i it sets TickOffset
        /// to i+1 and TargetLevel to the ask price in ticks plus i, then highlights that row.
        /// </summary>
        private void OnRowSelected(object sender, EventArgs e)
        {
            for (int i = 0; i < 20; i++)
            {
                if (sender == ShortPositionLabels[i])
                {
                    string curInsID = IndicatorCalculator.FirstInstrumentCode;
                    if (string.IsNullOrEmpty(curInsID)) return;

                    double miniPrice = IndicatorCalculator.UnitSize[curInsID];
                    // A zero or negative tick size cannot convert a price to ticks, so the row is
                    // not selected.
                    if (miniPrice <= 0) return;

                    TickOffset = i + 1;
                    // Example: AskPrice 3500.0 and UnitSize 0.5 give 7000 ticks. Row i = 3 sets
                    // TargetLevel to 7003, which is a price of 3501.5 when multiplied back.
                    TargetLevel = Convert.ToInt32(IndicatorCalculator.AskPrice[curInsID] / miniPrice) + i;

                    AskVolumeLabels[i].ForeColor = Color.Red;
                    AskPriceLabels[i].ForeColor = Color.Red;
                    ShortPositionLabels[i].BackColor = Color.DimGray;

                    // Close lots go on label 0 and open lots on label 1. With nothing to close,
                    // label 0 keeps its current text.
                    if (PositionSplit[2] > 0)
                    {
                        ShortPositionLabels[0].Text = "平 " + PositionSplit[2].ToString();
                        if (PositionSplit[3] > 0)
                        {
                            ShortPositionLabels[1].Text = "开 " + PositionSplit[3].ToString();
                        }
                    }
                    else if (PositionSplit[3] > 0)
                    {
                        ShortPositionLabels[1].Text = "开 " + PositionSplit[3].ToString();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Undoes OnRowSelected for the row the mouse left. It zeroes TickOffset and TargetLevel,
        /// restores the colours (row 0 white, the others gray) and clears labels 0 and 1.
        /// </summary>
        private void Down_MouseOut(object sender, EventArgs e)
        {
            for (int i = 0; i < 20; i++)
            {
                if (sender == ShortPositionLabels[i])
                {
                    TickOffset = 0;
                    TargetLevel = 0;

                    if (i == 0)
                    {
                        AskVolumeLabels[i].ForeColor = Color.White;
                        AskPriceLabels[i].ForeColor = Color.White;
                    }
                    else
                    {
                        AskVolumeLabels[i].ForeColor = Color.Gray;
                        AskPriceLabels[i].ForeColor = Color.Gray;
                    }

                    ShortPositionLabels[i].BackColor = Color.Black;
                    // Labels 0 and 1 are cleared whichever row is left, since OnRowSelected writes
                    // the split text only there.
                    ShortPositionLabels[1].Text = string.Empty;
                    ShortPositionLabels[0].Text = string.Empty;
                    return;
                }
            }
        }

        /// <summary>
        /// When ClosedFlags and HasCancelableOrder are both set, it cancels one resting buy order
        /// at the hovered price. Otherwise it places new buy orders there, as OnManualOrderClicked
        /// does.
        /// </summary>
        private void OnManualCancelClicked(object sender, MouseEventArgs e)
        {
            string curInsID = IndicatorCalculator.FirstInstrumentCode;
            if (!IndicatorCalculator.ContractCodes.ContainsKey(curInsID)) return;

            string subID = IndicatorCalculator.ContractCodes[curInsID];
            int InstNo = FileUtil.FindExchangeIndex(curInsID);
            bool needCallback = IndicatorCalculator.ClearVirtualOrders(InstNo, curInsID);
            double miniPrice = IndicatorCalculator.UnitSize[curInsID];
            // Turns the tick level back into a price; for example, TargetLevel 7003 with UnitSize
            // 0.5 gives 3501.5. An order's Price must equal this exactly to match.
            double tempPrice = TargetLevel * miniPrice;
            if (IndicatorCalculator.ClosedFlags[curInsID] && HasCancelableOrder)
            {
                List<Order> orders;
                // The order list is picked by AutoQuotaEnabled, the same switch the cancel-side
                // handlers use for their limits.
                if (IndicatorCalculator.AutoQuotaEnabled[curInsID])
                {
                    orders = IndicatorCalculator.LongOrdersByContract[subID];
                }
                else
                {
                    orders = IndicatorCalculator.FinishedOrders[subID];
                }
                for (int j = orders.Count, i = 0; i < j; i++)
                {
                    // Stops at the first order at that price with a positive Direction, so at most
                    // one order is handled per click.
                    if (orders[i].Price == tempPrice && orders[i].Direction > 0)
                    {
                        string orderID = orders[i].refID.ToString();
                        IndicatorCalculator.LogOrder(curInsID + "人工报撤No." + orderID + " -------------------");
                        // Without AutoQuotaEnabled the match is only logged; OnCancelSucceeded is
                        // called only in this mode.
                        if (IndicatorCalculator.AutoQuotaEnabled[curInsID])
                        {
                            IndicatorCalculator.OnCancelSucceeded(subID, curInsID, orderID);
                        }
                        break;
                    }
                }
            }
            else
            {
                int buyPos = PositionSplit[2];
                int sellPos = PositionSplit[3];
                if (buyPos > 0 || sellPos > 0)
                {
                    // The logged price is TargetLevel times the tick size, the same value as
                    // tempPrice.
                    IndicatorCalculator.LogOrder(curInsID + "人工挂买于" + (TargetLevel * miniPrice).ToString() + "，拟平" + buyPos.ToString() + "手，开" + sellPos.ToString() + "手" + " -------------------");
                    IndicatorCalculator.SubmitCloseOrders(subID, curInsID, 1, buyPos, TargetLevel);
                    IndicatorCalculator.SubmitOpenOrders(subID, curInsID, 1, sellPos, TargetLevel);
                }
            }
            // needCallback comes only from the ClearVirtualOrders call at the start, not from the
            // cancel or submit calls.
            if (needCallback)
            {
                IndicatorCalculator.RefreshSymbol(InstNo);
            }
        }
    }
}
