/*
 * Handles the chart form's context-menu and button actions, each aimed at whichever of the three
 * chart panels has a Name equal to StatusText. The panel index found this way selects the
 * instrument code from IndicatorCalculator.InstrumentCodes, and all further work goes through
 * per-instrument dictionaries on IndicatorCalculator. Some handlers choose, edit or remove
 * sub-chart indicators, or switch a panel between its two layouts. Others check a typed price
 * against tick size, quotes and price limits, then store conditional buy or sell triggers or
 * submit a limit buy at once. Handlers that change stored order state end with UpdateLotLabels and
 * RefreshSymbol for that panel.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormChart : Form
    {
        /// <summary>
        /// Sets RSI as the sub-chart indicator of the focused panel's instrument. The loop skips
        /// panels whose Name differs from StatusText and stops at the first match, so at most one
        /// panel is changed. An empty instrument code ends the loop silently. Under the alternate
        /// layout it shows a message that the intraday sub-chart holds only volume, and sets
        /// nothing.
        /// </summary>
        private void OnRsiMenuClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                if (IndicatorCalculator.IsAltLayout[instrument])
                {
                    MessageBox.Show("分时图副图只有成交量指标");
                    break;
                }
                SetBarsIndicator(instrument, "rsi");
                break;
            }
        }

        /// <summary>
        /// Same flow as the RSI handler, but passes "vr" to SetBarsIndicator.
        /// </summary>
        private void OnVrMenuClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                if (IndicatorCalculator.IsAltLayout[instrument])
                {
                    MessageBox.Show("分时图副图只有成交量指标");
                    break;
                }
                SetBarsIndicator(instrument, "vr");
                break;
            }
        }

        /// <summary>
        /// Same flow as the RSI handler, but passes "wr" to SetBarsIndicator.
        /// </summary>
        private void OnWrMenuClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                if (IndicatorCalculator.IsAltLayout[instrument])
                {
                    MessageBox.Show("分时图副图只有成交量指标");
                    break;
                }
                SetBarsIndicator(instrument, "wr");
                break;
            }
        }

        /// <summary>
        /// Opens the indicator editor for the focused panel. Under the alternate layout it edits
        /// the intraday-line settings shared by all panels, not a per-instrument indicator.
        /// </summary>
        private void OnEditIndicatorClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                if (IndicatorCalculator.IsAltLayout[instrument])
                {
                    FormDetail.openFormEditInd("所有面板", "分时线", false);
                    break;
                }
                // HitTestBarsIndex picks which sub-chart indicator is meant; a negative result
                // means none, and the handler shows a message and stops.
                int indIndex = HitTestBarsIndex(instrument);
                if (indIndex < 0)
                {
                    MessageBox.Show("当前K线并没有副图指标");
                    break;
                }
                // The hit index is used directly as a position in this instrument's indicator-name
                // list, so the list must be at least that long.
                string indName = IndicatorCalculator.IndicatorNames[instrument][indIndex];
                FormDetail.openFormEditInd(instrument, indName, false);
                break;
            }
        }

        /// <summary>
        /// Removes an indicator from the focused panel. Unlike the edit handler, every refusal here
        /// is silent.
        /// </summary>
        private void OnRemoveIndicatorClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                // Under the alternate layout only the line indicator can be removed, and only
                // while PutFlags is set for the instrument; otherwise nothing happens.
                if (IndicatorCalculator.IsAltLayout[instrument])
                {
                    if (!IndicatorCalculator.PutFlags[instrument])
                    {
                        break;
                    }
                    FormDetail.updateLineInd(instrument, false);
                    break;
                }
                int indIndex = HitTestBarsIndex(instrument);
                if (indIndex < 0)
                {
                    break;
                }
                FormDetail.removeBarsInd(instrument, indIndex);
                break;
            }
        }

        /// <summary>
        /// Opens the K-line editor for all panels; it does not depend on which panel is focused.
        /// </summary>
        private void OnOpenKLineClick(object sender, EventArgs e)
        {
            FormDetail.openFormEditInd("所有面板", "K线", false);
        }

        /// <summary>
        /// Opens the intraday-line editor for all panels; it does not depend on the focused panel.
        /// </summary>
        private void OnOpenTimeLineClick(object sender, EventArgs e)
        {
            FormDetail.openFormEditInd("所有面板", "分时线", false);
        }

        /// <summary>
        /// Calls EnlargeScale for the focused panel's index. Panels in the alternate layout are
        /// skipped.
        /// </summary>
        private void OnSwitchPanelClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                if (IndicatorCalculator.IsAltLayout[instrument])
                {
                    break;
                }
                EnlargeScale(x);
                break;
            }
        }

        /// <summary>
        /// Calls ReduceScale for the focused panel's index, with the same alternate-layout skip as
        /// OnSwitchPanelClick.
        /// </summary>
        private void OnPanelFocusClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                if (IndicatorCalculator.IsAltLayout[instrument])
                {
                    break;
                }
                ReduceScale(x);
                break;
            }
        }

        /// <summary>
        /// Flips the focused panel's instrument between the normal and the alternate layout. It
        /// swaps the panel's button image, then clears and redraws the panel.
        /// </summary>
        private void OnToggleChartTypeClick2(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                if (!IndicatorCalculator.IsAltLayout[instrument])
                {
                    // The flag is written before ClearPanel and RefreshSymbol run, so the redraw
                    // already uses the new layout.
                    IndicatorCalculator.IsAltLayout[instrument] = true;
                    try
                    {
                        // Any error while loading the image is swallowed, so a missing file leaves
                        // the old background but does not stop the layout switch.
                        LinePictures[x].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\bar_0.png");
                    }
                    catch
                    {
                    }
                    IndicatorCalculator.ClearPanel(x);
                    IndicatorCalculator.RefreshSymbol(x);
                }
                else
                {
                    IndicatorCalculator.IsAltLayout[instrument] = false;
                    try
                    {
                        LinePictures[x].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\line_0.png");
                    }
                    catch
                    {
                    }
                    IndicatorCalculator.ClearPanel(x);
                    IndicatorCalculator.RefreshSymbol(x);
                }
                // UpdateModifierHints runs only when the toggled panel is the first one, index 0.
                if (x != 0)
                {
                    break;
                }
                UpdateModifierHints();
                break;
            }
        }

        /// <summary>
        /// Turns the price typed in buyPriceBox into a conditional buy trigger. Nothing is sent to
        /// the market here: the handler stores the trigger tick, close lots, open lots and a
        /// derived protective price, then logs them and refreshes the panel. Each failed check
        /// shows a message and stops before any state is written.
        /// </summary>
        private void OnBuyConditionalOrderClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                // A missing or non-positive tick size would make the tick division below
                // meaningless, so both cases are refused.
                if (!IndicatorCalculator.UnitSize.ContainsKey(instrument))
                {
                    MessageBox.Show("没有最小变动价位，无法下单");
                    break;
                }
                double tickSize = IndicatorCalculator.UnitSize[instrument];
                if (tickSize <= 0.0)
                {
                    MessageBox.Show("最小变动价位不是正数，无法下单");
                    break;
                }
                double price = 0.0;
                int ticks = 0;
                try
                {
                    price = double.Parse(buyPriceBox.Text);
                    // The division runs in decimal so that exact multiples do not pick up binary
                    // rounding error. Ceiling rounds a buy trigger up to the next tick, e.g. tick
                    // 0.2 and input 3501.1 give 17505.5, then 17506 ticks, so price becomes
                    // 3501.2.
                    ticks = (int)Math.Ceiling((decimal)price / (decimal)tickSize);
                    price = NumberHelper.Multiply(tickSize, ticks);
                }
                catch
                {
                }
                // A parse failure leaves ticks at 0 and is reported as an unreasonable price, so
                // bad text, zero and negative prices are all refused here.
                if (ticks <= 0)
                {
                    MessageBox.Show("所填价格不合理，无法下单");
                    break;
                }
                // Chart data must exist for the current layout: intraday segments under the
                // alternate layout, or a positive bar count under the normal one.
                if (IndicatorCalculator.IsAltLayout[instrument] && (!IndicatorCalculator.SegmentHistory.ContainsKey(instrument) || IndicatorCalculator.SegmentHistory[instrument].Count <= 0))
                {
                    MessageBox.Show("没有分时线，无法下单，可切换到K线窗口试试");
                    break;
                }
                if (!IndicatorCalculator.IsAltLayout[instrument] && (!IndicatorCalculator.BarCounts2.ContainsKey(instrument) || IndicatorCalculator.BarCounts2[instrument] <= 0))
                {
                    MessageBox.Show("请在有了K线以后再下单");
                    break;
                }
                double quoteA = IndicatorCalculator.AskPrice[instrument];
                double quoteB = IndicatorCalculator.BidPrice[instrument];
                // A zero quote on one side borrows the other side. A negative quote is then
                // replaced by the last bar's close, when bar history exists.
                if (quoteA == 0.0)
                {
                    quoteA = quoteB;
                }
                else if (quoteB == 0.0)
                {
                    quoteB = quoteA;
                }
                if (IndicatorCalculator.BarSeries.ContainsKey(instrument))
                {
                    double lastPrice = IndicatorCalculator.BarSeries[instrument].Last().Close;
                    if (quoteA < 0.0)
                    {
                        quoteA = lastPrice;
                    }
                    if (quoteB < 0.0)
                    {
                        quoteB = lastPrice;
                    }
                }
                if (quoteA <= 0.0)
                {
                    MessageBox.Show("没有盘口价，也没有历史收盘价，无法下单");
                    break;
                }
                // A buy trigger must sit strictly above the ask; a price equal to the ask is
                // refused too.
                if (!(price > quoteA))
                {
                    MessageBox.Show("买条件单价格必须大于当前价");
                    break;
                }
                int coverLots;
                double basePrice;
                // With AutoQuotaEnabled the close volume and reference price come from
                // CloseBuyVolume and DeltaValues; otherwise from BuyVolume and GammaValues.
                if (IndicatorCalculator.AutoQuotaEnabled[instrument])
                {
                    coverLots = IndicatorCalculator.CloseBuyVolume[instrument];
                    basePrice = IndicatorCalculator.DeltaValues[instrument];
                }
                else
                {
                    coverLots = IndicatorCalculator.BuyVolume[instrument];
                    basePrice = IndicatorCalculator.GammaValues[instrument];
                }
                // The upper limit price is turned into ticks with Convert.ToInt32, which rounds to
                // the nearest integer. A positive result caps the trigger. This cap changes only
                // ticks, not price, so the log and the protective price below use the uncapped
                // price.
                int limitTicks = Convert.ToInt32(IndicatorCalculator.UpperLimitPrice[instrument] / tickSize);
                if (limitTicks > 0 && ticks > limitTicks)
                {
                    ticks = limitTicks;
                }
                IndicatorCalculator.BuyTrigger[instrument] = ticks;
                IndicatorCalculator.CoverLots[instrument] = coverLots;
                // New lots are opened only when there is nothing to close or AllowReopen is set;
                // otherwise the trigger only closes.
                if (coverLots <= 0)
                {
                    IndicatorCalculator.BuyLots[instrument] = IndicatorCalculator.DealSizes[instrument];
                }
                else if (IndicatorCalculator.AllowReopen[instrument])
                {
                    IndicatorCalculator.BuyLots[instrument] = IndicatorCalculator.DealSizes[instrument];
                }
                else
                {
                    IndicatorCalculator.BuyLots[instrument] = 0;
                }
                // A protective price is computed only when lots will be closed and EquityValues is
                // positive. Otherwise CoverPrice keeps whatever value it already had.
                if (IndicatorCalculator.CoverLots[instrument] > 0 && IndicatorCalculator.EquityValues[instrument] > 0.0)
                {
                    double refPrice;
                    refPrice = basePrice;
                    if (price > refPrice)
                    {
                        double distance;
                        distance = price - refPrice;
                        double stopPrice;
                        // The stop lies below the reference price by EquityValues times the gap
                        // between trigger and reference. E.g. reference 3500, trigger 3510.2,
                        // factor 0.5: gap 10.2, stop 3494.9. Ceiling to tick 0.2 then gives
                        // 3495.0.
                        stopPrice = refPrice - IndicatorCalculator.EquityValues[instrument] * distance;
                        if (IndicatorCalculator.LowerLimitPrice[instrument] > 0.0 && stopPrice < IndicatorCalculator.LowerLimitPrice[instrument])
                        {
                            stopPrice = IndicatorCalculator.LowerLimitPrice[instrument];
                        }
                        IndicatorCalculator.CoverPrice[instrument] = NumberHelper.Multiply(tickSize, Math.Ceiling(stopPrice / tickSize));
                    }
                    else
                    {
                        // A trigger at or below the reference price stores 0 instead of a
                        // protective price.
                        IndicatorCalculator.CoverPrice[instrument] = 0.0;
                    }
                }
                IndicatorCalculator.LogOrder(instrument + "人工下买条件单，触发价" + price.ToString() + " -------------------\r\ndynTriMsB[" + instrument + "] = " + IndicatorCalculator.BuyTrigger[instrument]
                    + "\r\ndynCoverLot[" + instrument + "] = " + IndicatorCalculator.CoverLots[instrument] + "\r\ndynBuyLot[" + instrument + "] = " + IndicatorCalculator.BuyLots[instrument]);
                // Labels and the symbol are refreshed only after every value is stored, so the
                // panel shows the new trigger and lots.
                UpdateLotLabels(x);
                IndicatorCalculator.RefreshSymbol(x);
                break;
            }
        }

        /// <summary>
        /// Mirror of the buy conditional handler for sells. The price comes from
        /// noteToolStripTextBox, is rounded down to a tick, and must lie strictly below the bid.
        /// The trigger tick, sell lots, short lots and protective price are stored in
        /// CloseBarIndexes, RoundCounts, ShortLots and CashValues.
        /// </summary>
        private void OnSellConditionalOrderClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                if (string.IsNullOrEmpty(instrument))
                {
                    break;
                }
                if (!IndicatorCalculator.UnitSize.ContainsKey(instrument))
                {
                    MessageBox.Show("没有最小变动价位，无法下单");
                    break;
                }
                double tickSize = IndicatorCalculator.UnitSize[instrument];
                if (tickSize <= 0.0)
                {
                    MessageBox.Show("最小变动价位不是正数，无法下单");
                    break;
                }
                double price = 0.0;
                int ticks = 0;
                try
                {
                    price = double.Parse(noteToolStripTextBox.Text);
                    // Floor rounds a sell trigger down to a tick, e.g. tick 0.2 and input 3501.1
                    // give 17505.5, then 17505 ticks, so price becomes 3501.0.
                    ticks = (int)Math.Floor((decimal)price / (decimal)tickSize);
                    price = NumberHelper.Multiply(tickSize, ticks);
                }
                catch
                {
                }
                if (ticks <= 0)
                {
                    MessageBox.Show("所填价格不合理，无法下单");
                    break;
                }
                if (IndicatorCalculator.IsAltLayout[instrument] && (!IndicatorCalculator.SegmentHistory.ContainsKey(instrument) || IndicatorCalculator.SegmentHistory[instrument].Count <= 0))
                {
                    MessageBox.Show("没有分时线，无法下单，可切换到K线窗口试试");
                    break;
                }
                if (!IndicatorCalculator.IsAltLayout[instrument] && (!IndicatorCalculator.BarCounts2.ContainsKey(instrument) || IndicatorCalculator.BarCounts2[instrument] <= 0))
                {
                    MessageBox.Show("请在有了K线以后再下单");
                    break;
                }
                double quoteA = IndicatorCalculator.AskPrice[instrument];
                double quoteB = IndicatorCalculator.BidPrice[instrument];
                if (quoteA == 0.0)
                {
                    quoteA = quoteB;
                }
                else if (quoteB == 0.0)
                {
                    quoteB = quoteA;
                }
                if (IndicatorCalculator.BarSeries.ContainsKey(instrument))
                {
                    double lastPrice = IndicatorCalculator.BarSeries[instrument].Last().Close;
                    if (quoteA < 0.0)
                    {
                        quoteA = lastPrice;
                    }
                    if (quoteB < 0.0)
                    {
                        quoteB = lastPrice;
                    }
                }
                // The sell side checks the bid, not the ask, after the same zero and negative
                // fallbacks.
                if (quoteB <= 0.0)
                {
                    MessageBox.Show("没有盘口价，也没有历史收盘价，无法下单");
                    break;
                }
                if (!(price < quoteB))
                {
                    MessageBox.Show("卖条件单价格必须小于当前价");
                    break;
                }
                int sellLots;
                double basePrice;
                // With AutoQuotaEnabled the lots and reference price come from CloseSellVolume and
                // PrimaryBidPrice; otherwise from LongPosition and LongCost.
                if (IndicatorCalculator.AutoQuotaEnabled[instrument])
                {
                    sellLots = IndicatorCalculator.CloseSellVolume[instrument];
                    basePrice = IndicatorCalculator.PrimaryBidPrice[instrument];
                }
                else
                {
                    sellLots = IndicatorCalculator.LongPosition[instrument];
                    basePrice = IndicatorCalculator.LongCost[instrument];
                }
                // The lower limit, in ticks, is a floor: a trigger below it is raised to it. As on
                // the buy side, price itself is not changed.
                int limitTicks = Convert.ToInt32(IndicatorCalculator.LowerLimitPrice[instrument] / tickSize);
                if (limitTicks > 0 && ticks < limitTicks)
                {
                    ticks = limitTicks;
                }
                IndicatorCalculator.CloseBarIndexes[instrument] = ticks;
                IndicatorCalculator.RoundCounts[instrument] = sellLots;
                // Short lots follow the same rule as buy lots: DealSizes when there is nothing to
                // close or AllowReopen is set, else 0.
                if (sellLots <= 0)
                {
                    IndicatorCalculator.ShortLots[instrument] = IndicatorCalculator.DealSizes[instrument];
                }
                else if (IndicatorCalculator.AllowReopen[instrument])
                {
                    IndicatorCalculator.ShortLots[instrument] = IndicatorCalculator.DealSizes[instrument];
                }
                else
                {
                    IndicatorCalculator.ShortLots[instrument] = 0;
                }
                if (IndicatorCalculator.RoundCounts[instrument] > 0 && IndicatorCalculator.EquityValues[instrument] > 0.0)
                {
                    double refPrice;
                    refPrice = basePrice;
                    if (price < refPrice)
                    {
                        double distance;
                        distance = refPrice - price;
                        double stopPrice;
                        // The stop lies above the reference price by EquityValues times the gap.
                        // E.g. reference 3500, trigger 3490, factor 0.5: stop 3505. It is capped
                        // at a positive upper limit, then rounded down to a tick.
                        stopPrice = refPrice + IndicatorCalculator.EquityValues[instrument] * distance;
                        if (IndicatorCalculator.UpperLimitPrice[instrument] > 0.0 && stopPrice > IndicatorCalculator.UpperLimitPrice[instrument])
                        {
                            stopPrice = IndicatorCalculator.UpperLimitPrice[instrument];
                        }
                        IndicatorCalculator.CashValues[instrument] = NumberHelper.Multiply(tickSize, Math.Floor(stopPrice / tickSize));
                    }
                    else
                    {
                        // A trigger at or above the reference price stores 0.
                        IndicatorCalculator.CashValues[instrument] = 0.0;
                    }
                }
                IndicatorCalculator.LogOrder(instrument + "人工下卖条件单，触发价" + price.ToString() + " -------------------\r\ndynTriMsS[" + instrument + "] = " + IndicatorCalculator.CloseBarIndexes[instrument]
                    + "\r\ndynSellLot[" + instrument + "] = " + IndicatorCalculator.RoundCounts[instrument] + "\r\ndynShortLot[" + instrument + "] = " + IndicatorCalculator.ShortLots[instrument]);
                UpdateLotLabels(x);
                IndicatorCalculator.RefreshSymbol(x);
                break;
            }
        }

        /// <summary>
        /// Places a limit buy at once at the price typed in limitPriceBox, for the focused panel's
        /// instrument and the account name from ContractNames at the same index. Unlike the
        /// conditional handlers, it does not check quotes or loaded chart data.
        /// </summary>
        private void OnPlaceLimitBuyClick(object sender, EventArgs e)
        {
            for (int x = 0; x < 3; x++)
            {
                if (!StatusText.Equals(panels[x].Name))
                {
                    continue;
                }
                string instrument = IndicatorCalculator.InstrumentCodes[x];
                string account = IndicatorCalculator.ContractNames[x];
                if (string.IsNullOrEmpty(instrument) || string.IsNullOrEmpty(account))
                {
                    break;
                }
                if (!IndicatorCalculator.UnitSize.ContainsKey(instrument))
                {
                    MessageBox.Show("没有最小变动价位，无法下单");
                    break;
                }
                double tickSize = IndicatorCalculator.UnitSize[instrument];
                if (tickSize <= 0.0)
                {
                    MessageBox.Show("最小变动价位不是正数，无法下单");
                    break;
                }
                double price = 0.0;
                int ticks = 0;
                try
                {
                    price = double.Parse(limitPriceBox.Text);
                    // Uses Floor, like the sell side, so a price between ticks goes down to the
                    // tick below.
                    ticks = (int)Math.Floor((decimal)price / (decimal)tickSize);
                    price = NumberHelper.Multiply(tickSize, ticks);
                }
                catch
                {
                }
                if (ticks <= 0)
                {
                    MessageBox.Show("所填价格不合理，无法下单");
                    break;
                }
                int coverLots;
                double basePrice;
                if (IndicatorCalculator.AutoQuotaEnabled[instrument])
                {
                    coverLots = IndicatorCalculator.CloseBuyVolume[instrument];
                    basePrice = IndicatorCalculator.DeltaValues[instrument];
                }
                else
                {
                    coverLots = IndicatorCalculator.BuyVolume[instrument];
                    basePrice = IndicatorCalculator.GammaValues[instrument];
                }
                // A positive BarIndexes entry for the instrument is reset to 0 before the order is
                // placed.
                if (IndicatorCalculator.BarIndexes[instrument] > 0)
                {
                    IndicatorCalculator.BarIndexes[instrument] = 0;
                }
                // Both price limits are applied in ticks, each only when positive: first capped at
                // the upper limit, then raised to the lower limit.
                int limitTicks = Convert.ToInt32(IndicatorCalculator.UpperLimitPrice[instrument] / tickSize);
                if (limitTicks > 0 && ticks > limitTicks)
                {
                    ticks = limitTicks;
                }
                int lowerTicks = Convert.ToInt32(IndicatorCalculator.LowerLimitPrice[instrument] / tickSize);
                if (lowerTicks > 0 && ticks < lowerTicks)
                {
                    ticks = lowerTicks;
                }
                int closeLots = coverLots;
                int openLots;
                if (coverLots <= 0)
                {
                    openLots = IndicatorCalculator.DealSizes[instrument];
                }
                else if (IndicatorCalculator.AllowReopen[instrument])
                {
                    openLots = IndicatorCalculator.DealSizes[instrument];
                }
                else
                {
                    openLots = 0;
                }
                // The log shows the tick-rounded price from the text box, before any limit
                // clamping, along with the close and open lot counts.
                IndicatorCalculator.LogOrder(instrument + "人工挂买于" + price.ToString() + "，平" + closeLots.ToString() + "手，开" + openLots.ToString() + "手 -------------------");
                // Close orders are submitted before open orders, with the same account,
                // instrument, direction argument and tick price. Either call may receive 0 lots:
                // close when nothing is held, open when reopening is not allowed.
                IndicatorCalculator.SubmitCloseOrders(account, instrument, 1, closeLots, ticks);
                IndicatorCalculator.SubmitOpenOrders(account, instrument, 1, openLots, ticks);
                break;
            }
        }
    }
}
