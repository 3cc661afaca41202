/*
 * Click handlers for a chart form that act on whichever of the three panels has a Name equal to
 * StatusText. They use that panel's index to read the instrument code and contract name from
 * IndicatorCalculator's shared arrays, then read per-instrument dictionaries keyed by the code.
 * Each loop walks panels 0 to 2, skips panels that do not match and stops at the first match; most
 * handlers also stop if the code (or the name) is empty. The sell handler turns the typed price
 * into a whole number of ticks, holds it between the limit prices, chooses close and open volumes,
 * logs them and submits close orders before open orders. The other handlers pass the index or code
 * to IndicatorCalculator, and RefreshSymbol runs only when the clear or cancel call returns true.
 */
using System;
using System.Windows.Forms;
using TechnicalIndicators;
using App.Config;
using Common;

namespace CTPUI
{
    public partial class FormChart : Form
    {
        /// <summary>
        /// Places a manual sell at the price typed in priceTextBox. Orders are sent as a count of
        /// price ticks, not as a raw price.
        /// </summary>
        private void OnManualSellClick(object a, EventArgs b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (!StatusText.Equals(panels[i].Name))
                {
                    continue;
                }

                string item = IndicatorCalculator.InstrumentCodes[i];
                string item2 = IndicatorCalculator.ContractNames[i];
                // An empty code or name ends the handler without any message or order.
                if (string.IsNullOrEmpty(item) || string.IsNullOrEmpty(item2))
                {
                    break;
                }

                double num = 0.0;
                if (!IndicatorCalculator.UnitSize.ContainsKey(item))
                {
                    MessageBox.Show("没有最小变动价位，无法下单");
                    return;
                }

                num = IndicatorCalculator.UnitSize[item];
                if (num <= 0.0)
                {
                    MessageBox.Show("最小变动价位不是正数，无法下单");
                    return;
                }

                double num2 = 0.0;
                int num3 = 0;
                try
                {
                    num2 = double.Parse(priceTextBox.Text);
                    // Rounds up to whole ticks, for example price 3501.1 with tick 0.2 gives
                    // 17505.5 and then 17506, so the price becomes 3501.2. The decimal conversion
                    // happens before the division.
                    num3 = (int)Math.Ceiling((decimal)num2 / (decimal)num);
                    num2 = NumberHelper.Multiply(num, num3);
                }
                catch
                {
                }

                if (num3 <= 0)
                {
                    MessageBox.Show("所填价格不合理，无法下单");
                    return;
                }

                int num8;
                // With AutoQuotaEnabled on, the close volume comes from CloseSellVolume; otherwise
                // it is the long position.
                if (IndicatorCalculator.AutoQuotaEnabled[item])
                {
                    num8 = IndicatorCalculator.CloseSellVolume[item];
                    _ = IndicatorCalculator.PrimaryBidPrice[item];
                }
                else
                {
                    num8 = IndicatorCalculator.LongPosition[item];
                    _ = IndicatorCalculator.LongCost[item];
                }

                // Any positive segment index is reset to 0 before the order is placed.
                if (IndicatorCalculator.SegmentIndexes[item] > 0)
                {
                    IndicatorCalculator.SegmentIndexes[item] = 0;
                }

                // Upper limit in ticks. Convert.ToInt32 rounds to nearest, so limit 3600 with tick
                // 0.2 gives 18000, and a request of 18100 ticks is lowered to 18000. A limit that
                // yields 0 ticks leaves num3 unclamped.
                int num5 = Convert.ToInt32((double)IndicatorCalculator.UpperLimitPrice[item] / num);
                if (num5 > 0 && num3 > num5)
                {
                    num3 = num5;
                }

                // Same clamp against the lower limit. It runs after the upper clamp, so if the two
                // ever conflict the lower limit wins.
                int num6 = Convert.ToInt32((double)IndicatorCalculator.LowerLimitPrice[item] / num);
                if (num6 > 0 && num3 < num6)
                {
                    num3 = num6;
                }

                int num7;
                // With nothing to close, the full DealSizes volume is opened. With a position to
                // close, opening happens only if AllowReopen is set; otherwise 0 is passed.
                if (num8 <= 0)
                {
                    num7 = IndicatorCalculator.DealSizes[item];
                }
                else
                {
                    num7 = IndicatorCalculator.AllowReopen[item] ? IndicatorCalculator.DealSizes[item] : 0;
                }

                IndicatorCalculator.LogOrder(item + "人工挂卖于" + num2.ToString() + "，平" + num8 + "手，开" + num7 + "手 -------------------");
                // Both calls use direction -1 and the clamped tick count. Close orders are
                // submitted before open orders.
                IndicatorCalculator.SubmitCloseOrders(item2, item, -1, num8, num3);
                IndicatorCalculator.SubmitOpenOrders(item2, item, -1, num7, num3);

                break;
            }
        }

        /// <summary>
        /// Passes the panel index to ReversePosition with the marker string used for reversing.
        /// </summary>
        private void OnReverseClick(object a, EventArgs b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (!StatusText.Equals(panels[i].Name))
                {
                    continue;
                }

                string item = IndicatorCalculator.InstrumentCodes[i];
                if (string.IsNullOrEmpty(item))
                {
                    break;
                }

                IndicatorCalculator.ReversePosition(i, "反", false);
                break;
            }
        }

        /// <summary>
        /// Same call as the reverse handler but with the other marker string.
        /// </summary>
        private void OnFlatClick(object a, EventArgs b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (!StatusText.Equals(panels[i].Name))
                {
                    continue;
                }

                string item = IndicatorCalculator.InstrumentCodes[i];
                if (string.IsNullOrEmpty(item))
                {
                    break;
                }

                IndicatorCalculator.ReversePosition(i, "平", false);
                break;
            }
        }

        /// <summary>
        /// Clears virtual orders, then calls the hold methods with 0 for each side that has volume.
        /// Volumes come from the quota dictionaries or the position dictionaries, chosen by
        /// AutoQuotaEnabled.
        /// </summary>
        private void OnCancelBuyOrdersClick(object a, EventArgs b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (!StatusText.Equals(panels[i].Name))
                {
                    continue;
                }

                string item = IndicatorCalculator.InstrumentCodes[i];
                string item2 = IndicatorCalculator.ContractNames[i];
                if (string.IsNullOrEmpty(item) || string.IsNullOrEmpty(item2))
                {
                    break;
                }

                // The result is kept so the chart is refreshed only if something was cleared.
                int num = IndicatorCalculator.ClearVirtualOrders(i, item) ? 1 : 0;
                int item3;
                int item4;
                if (IndicatorCalculator.AutoQuotaEnabled[item])
                {
                    item3 = IndicatorCalculator.CloseSellVolume[item];
                    item4 = IndicatorCalculator.CloseBuyVolume[item];
                }
                else
                {
                    item3 = IndicatorCalculator.LongPosition[item];
                    item4 = IndicatorCalculator.BuyVolume[item];
                }

                if (item4 > 0)
                {
                    IndicatorCalculator.HoldShortPosition(item2, item, 0);
                }

                if (item3 > 0)
                {
                    IndicatorCalculator.HoldLongPosition(item2, item, 0);
                }

                if (num != 0)
                {
                    IndicatorCalculator.RefreshSymbol(i);
                }

                break;
            }
        }

        /// <summary>
        /// Identical to the buy-side cancel handler except that the hold methods receive 1 instead
        /// of 0.
        /// </summary>
        private void OnCancelSellOrdersClick(object a, EventArgs b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (!StatusText.Equals(panels[i].Name))
                {
                    continue;
                }

                string item = IndicatorCalculator.InstrumentCodes[i];
                string item2 = IndicatorCalculator.ContractNames[i];
                if (string.IsNullOrEmpty(item) || string.IsNullOrEmpty(item2))
                {
                    break;
                }

                int num = IndicatorCalculator.ClearVirtualOrders(i, item) ? 1 : 0;
                int item3;
                int item4;
                if (IndicatorCalculator.AutoQuotaEnabled[item])
                {
                    item3 = IndicatorCalculator.CloseSellVolume[item];
                    item4 = IndicatorCalculator.CloseBuyVolume[item];
                }
                else
                {
                    item3 = IndicatorCalculator.LongPosition[item];
                    item4 = IndicatorCalculator.BuyVolume[item];
                }

                if (item4 > 0)
                {
                    IndicatorCalculator.HoldShortPosition(item2, item, 1);
                }

                if (item3 > 0)
                {
                    IndicatorCalculator.HoldLongPosition(item2, item, 1);
                }

                if (num != 0)
                {
                    IndicatorCalculator.RefreshSymbol(i);
                }

                break;
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one does not check for an empty instrument code. It
        /// passes the index straight to CancelOrders and refreshes when that returns true.
        /// </summary>
        private void OnMoveToNextPanelClick(object a, EventArgs b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    int num = IndicatorCalculator.CancelOrders(i) ? 1 : 0;
                    if (num != 0)
                    {
                        IndicatorCalculator.RefreshSymbol(i);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Clears condition orders for direction 1 and direction -1.
        /// </summary>
        private void OnSwitchPanelClick2(object a, EventArgs b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (!StatusText.Equals(panels[i].Name))
                {
                    continue;
                }

                string item = IndicatorCalculator.InstrumentCodes[i];
                if (string.IsNullOrEmpty(item))
                {
                    break;
                }

                // Both results are stored before they are combined, so the second clear runs even
                // when the first returns true.
                int num = IndicatorCalculator.ClearConditionOrders(item, 1) ? 1 : 0;
                int num2 = IndicatorCalculator.ClearConditionOrders(item, -1) ? 1 : 0;
                if ((num | num2) != 0)
                {
                    IndicatorCalculator.RefreshSymbol(i);
                }

                break;
            }
        }

        /// <summary>
        /// Rejected up front when IsBacktest is set, before any panel is looked at.
        /// </summary>
        private void OnChangeInstrumentClick(object a, EventArgs b)
        {
            if (IndicatorCalculator.IsBacktest)
            {
                MessageBox.Show("随机品种不支持换合约");
                return;
            }

            for (int i = 0; i < 3; i++)
            {
                if (!StatusText.Equals(panels[i].Name))
                {
                    continue;
                }

                string item = IndicatorCalculator.InstrumentCodes[i];
                string item2 = IndicatorCalculator.ContractNames[i];
                if (string.IsNullOrEmpty(item) || string.IsNullOrEmpty(item2))
                {
                    break;
                }

                // Orders and positions are each saved for both true and false flag values before
                // the instrument name is written to the ini file.
                IndicatorCalculator.SaveOrders(item2, true);
                IndicatorCalculator.SaveOrders(item2, false);
                IndicatorCalculator.SavePositions(item2, true);
                IndicatorCalculator.SavePositions(item2, false);
                FileUtil.WriteIniValue(IndicatorCalculator.PendingNoteD, "JustSet", "Name", item);
                // A shared form reference is used, so a second click while the form is referenced
                // shows no new window.
                if (IndicatorCalculator.ChangeInstrumentForm == null)
                {
                    IndicatorCalculator.ChangeInstrumentForm = new FormChangeInstrument();
                    IndicatorCalculator.ChangeInstrumentForm.Show();
                }

                break;
            }
        }

        private void OnMarginFeeClick(object a, EventArgs b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (!StatusText.Equals(panels[i].Name))
                {
                    continue;
                }

                string item = IndicatorCalculator.InstrumentCodes[i];
                if (string.IsNullOrEmpty(item))
                {
                    break;
                }

                // Same single-instance check as the change-instrument form. The form receives the
                // panel index rather than the code.
                if (IndicatorCalculator.MarginFeeForm == null)
                {
                    IndicatorCalculator.MarginFeeForm = new FormMarginFee(i);
                    IndicatorCalculator.MarginFeeForm.Show();
                }

                break;
            }
        }

        /// <summary>
        /// Disposes the designer components container only on explicit disposal, then lets the base
        /// Form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
