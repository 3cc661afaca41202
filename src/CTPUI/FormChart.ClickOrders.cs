/*
 * Turns a click on one of three chart panels into a trading action for that panel's instrument.
 * Which action runs depends on modifier flags and a checkbox: placing close and open limit orders
 * at the cursor price, arming a conditional buy or sell, storing a pending level, moving a marker,
 * or setting a cursor marker. Per-instrument state lives in the IndicatorCalculator dictionaries.
 * Prices are turned into whole tick counts and clamped to the price limits before they are stored
 * or submitted. Mouse-down handlers on the panels and their labels clear pending orders and
 * markers and switch the selected instrument. Afterwards the chart is redrawn with RefreshSymbol.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Config;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormChart : Form
    {
        /// <summary>
        /// Reads cursorPrice and the modifier flags, and clears whichever flag it acts on. It
        /// checks the flags in a fixed order: Ctrl (with Shift, then Alt, then alone), Shift, the
        /// checkbox, F1, F2, then Alt. Only the first match runs. The early returns skip
        /// ResetModifierKeys, so any flag set at that point is left as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleOrderAction(int panelIndex, String instrument, String account)
        {
            if (string.IsNullOrEmpty(instrument) || string.IsNullOrEmpty(account))
            {
                return;
            }
            if (!IndicatorCalculator.VisibleBarCount.ContainsKey(instrument))
            {
                return;
            }
            if (!IndicatorCalculator.UnitSize.ContainsKey(instrument))
            {
                return;
            }
            // Every price below is divided by tickSize, so a zero or negative tick size would give
            // no usable tick count.
            var tickSize = IndicatorCalculator.UnitSize[instrument];
            if (tickSize <= 0)
            {
                return;
            }
            // The alt layout needs segment history, and the standard layout needs a positive bar
            // count. Without them there is nothing to price against.
            if (IndicatorCalculator.IsAltLayout[instrument])
            {
                if (!IndicatorCalculator.SegmentHistory.ContainsKey(instrument) || IndicatorCalculator.SegmentHistory[instrument].Count <= 0)
                {
                    return;
                }
            }
            if (!IndicatorCalculator.IsAltLayout[instrument])
            {
                if (!IndicatorCalculator.BarCounts2.ContainsKey(instrument) || IndicatorCalculator.BarCounts2[instrument] <= 0)
                {
                    return;
                }
            }
            var askPrice = IndicatorCalculator.AskPrice[instrument];
            var bidPrice = IndicatorCalculator.BidPrice[instrument];
            // If one side of the quote is missing (0), the other side is copied into it. If both
            // are 0 they stay 0, and every branch that needs a price above zero is then skipped.
            if (askPrice == 0)
            {
                askPrice = bidPrice;
            }
            else if (bidPrice == 0)
            {
                bidPrice = askPrice;
            }
            int sellCloseLots;
            double sellBasePrice;
            int buyCloseLots;
            double buyBasePrice;
            // AutoQuotaEnabled picks where the lot counts and base prices come from. The "sell"
            // pair supplies the lots to close with a sell and the base price for the sell-side
            // spread. The "buy" pair does the same for buys.
            if (IndicatorCalculator.AutoQuotaEnabled[instrument])
            {
                sellCloseLots = IndicatorCalculator.CloseSellVolume[instrument];
                sellBasePrice = IndicatorCalculator.PrimaryBidPrice[instrument];
                buyCloseLots = IndicatorCalculator.CloseBuyVolume[instrument];
                buyBasePrice = IndicatorCalculator.DeltaValues[instrument];
            }
            else
            {
                sellCloseLots = IndicatorCalculator.LongPosition[instrument];
                sellBasePrice = IndicatorCalculator.LongCost[instrument];
                buyCloseLots = IndicatorCalculator.BuyVolume[instrument];
                buyBasePrice = IndicatorCalculator.GammaValues[instrument];
            }
            // Ctrl branch. The cursor goes back to default because the mode is used up by this
            // click.
            if (withCtrl)
            {
                withCtrl = false;
                this.Cursor = Cursors.Default;
                if (withShift)
                {
                    withShift = false;
                    // Ctrl+Shift selling needs lots to close and a cursor at or above the ask. The
                    // price is floored to a tick. For example, tickSize 0.5 and cursor 101.3 give
                    // 202.6, which floors to 202 ticks, a price of 101.0.
                    if (sellCloseLots > 0 && askPrice > 0 && cursorPrice >= askPrice)
                    {
                        int ticks;
                        ticks = (int)Math.Floor(cursorPrice / tickSize);
                        // Placing a real sell clears any pending sell level stored in
                        // SegmentIndexes by the checkbox branch.
                        if (IndicatorCalculator.SegmentIndexes[instrument] > 0)
                        {
                            IndicatorCalculator.SegmentIndexes[instrument] = 0;
                        }
                        // upperTicks of 0 means no upper limit is set. Otherwise the tick count is
                        // capped. For example, an upper limit of 105 with tickSize 0.5 caps it at
                        // 210 ticks.
                        var upperTicks = Convert.ToInt32(IndicatorCalculator.UpperLimitPrice[instrument] / tickSize);
                        if (upperTicks > 0 && ticks > upperTicks)
                        {
                            ticks = upperTicks;
                        }
                        // Unlike plain Shift, this path always opens DealSizes lots, whatever
                        // AllowReopen says.
                        var closeLots = sellCloseLots;
                        var openLots = IndicatorCalculator.DealSizes[instrument];
                        IndicatorCalculator.LogOrder(instrument + "人工挂卖于" + NumberHelper.Multiply(tickSize, ticks) + "，平" + closeLots + "手，开" + openLots + "手 -------------------");
                        // Direction -1 is used for the sell side and 1 for the buy side. The close
                        // order is submitted before the open order at the same tick count.
                        IndicatorCalculator.SubmitCloseOrders(account, instrument, -1, closeLots, ticks);
                        IndicatorCalculator.SubmitOpenOrders(account, instrument, -1, openLots, ticks);
                    }
                    else if (buyCloseLots > 0 && bidPrice > 0 && cursorPrice <= bidPrice)
                    {
                        int ticks;
                        ticks = (int)Math.Ceiling(cursorPrice / tickSize);
                        // Placing a real buy clears any pending buy level stored in BarIndexes.
                        if (IndicatorCalculator.BarIndexes[instrument] > 0)
                        {
                            IndicatorCalculator.BarIndexes[instrument] = 0;
                        }
                        // Caps at the lower limit the same way, using the limit as a floor. A
                        // lower limit of 0 means no limit is set.
                        var lowerTicks = Convert.ToInt32(IndicatorCalculator.LowerLimitPrice[instrument] / tickSize);
                        if (lowerTicks > 0 && ticks < lowerTicks)
                        {
                            ticks = lowerTicks;
                        }
                        var closeLots = buyCloseLots;
                        var openLots = IndicatorCalculator.DealSizes[instrument];
                        IndicatorCalculator.LogOrder(instrument + "人工挂买于" + NumberHelper.Multiply(tickSize, ticks) + "，平" + closeLots + "手，开" + openLots + "手 -------------------");
                        IndicatorCalculator.SubmitCloseOrders(account, instrument, 1, closeLots, ticks);
                        IndicatorCalculator.SubmitOpenOrders(account, instrument, 1, openLots, ticks);
                    }
                }
                else if (withAlt)
                {
                    // Ctrl+Alt stores the cursor price directly as the average-cost marker,
                    // without rounding it to a tick.
                    withAlt = false;
                    IndicatorCalculator.AverageCostPrice[instrument] = cursorPrice;
                    IndicatorCalculator.RefreshSymbol(panelIndex);
                }
                else
                {
                    // Plain Ctrl. A negative quote is replaced with the last bar's close so that
                    // the comparisons below still have a price to use. A zero quote is left as it
                    // is.
                    if (IndicatorCalculator.BarSeries.ContainsKey(instrument))
                    {
                        var lastClose = IndicatorCalculator.BarSeries[instrument].Last().Close;
                        if (askPrice < 0)
                        {
                            askPrice = lastClose;
                        }
                        if (bidPrice < 0)
                        {
                            bidPrice = lastClose;
                        }
                    }
                    // A click above the ask arms a conditional buy. The trigger tick count is
                    // rounded up and capped at the upper limit.
                    if (askPrice > 0 && cursorPrice > askPrice)
                    {
                        int ticks;
                        ticks = (int)Math.Ceiling(cursorPrice / tickSize);
                        var upperTicks = Convert.ToInt32(IndicatorCalculator.UpperLimitPrice[instrument] / tickSize);
                        if (upperTicks > 0 && ticks > upperTicks)
                        {
                            ticks = upperTicks;
                        }
                        // The trigger, cover lots and buy lots are written as a set. The buy lots
                        // are DealSizes when there is nothing to cover or AllowReopen is true, and
                        // 0 otherwise.
                        IndicatorCalculator.BuyTrigger[instrument] = ticks;
                        IndicatorCalculator.CoverLots[instrument] = buyCloseLots;
                        if (buyCloseLots <= 0)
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
                        // With lots to cover and a positive EquityValues factor, a cover price is
                        // set below the base, using the trigger's distance above the base times
                        // that factor. For example, trigger 102, base 100 and factor 0.5 give a
                        // gap of 2 and a limit of 99. That is 198 ticks at 0.5, a cover price of
                        // 99.
                        if (IndicatorCalculator.CoverLots[instrument] > 0 && IndicatorCalculator.EquityValues[instrument] > 0)
                        {
                            var triggerPrice = NumberHelper.Multiply(tickSize, ticks);
                            var basePrice = buyBasePrice;
                            if (triggerPrice > basePrice)
                            {
                                var gap = triggerPrice - basePrice;
                                var limitPrice = basePrice - IndicatorCalculator.EquityValues[instrument] * gap;
                                // The cover price is capped at the lower limit when one is set. It
                                // is rounded up to a tick so it never falls below that cap.
                                if (IndicatorCalculator.LowerLimitPrice[instrument] > 0 && limitPrice < IndicatorCalculator.LowerLimitPrice[instrument])
                                {
                                    limitPrice = IndicatorCalculator.LowerLimitPrice[instrument];
                                }
                                IndicatorCalculator.CoverPrice[instrument] = NumberHelper.Multiply(tickSize, Math.Ceiling(limitPrice / tickSize));
                            }
                            else
                            {
                                // A trigger at or under the base leaves no gap to mirror, so a
                                // cover price of 0 is stored.
                                IndicatorCalculator.CoverPrice[instrument] = 0;
                            }
                        }
                        // The log lists each value just stored, so what was armed can be read
                        // back.
                        IndicatorCalculator.LogOrder(instrument + "人工下买条件单，触发价" + NumberHelper.Multiply(tickSize, ticks) + " -------------------\r\ndynTriMsB[" + instrument + "] = " + IndicatorCalculator.BuyTrigger[instrument] + "\r\ndynCoverLot[" + instrument + "] = " + IndicatorCalculator.CoverLots[instrument] + "\r\ndynBuyLot[" + instrument + "] = " + IndicatorCalculator.BuyLots[instrument]);
                        // Refreshes the lot labels before the chart is redrawn, because the lot
                        // values shown there were just changed.
                        UpdateLotLabels(panelIndex);
                        IndicatorCalculator.RefreshSymbol(panelIndex);
                    }
                    else if (bidPrice > 0 && cursorPrice < bidPrice)
                    {
                        int ticks;
                        ticks = (int)Math.Floor(cursorPrice / tickSize);
                        var lowerTicks = Convert.ToInt32(IndicatorCalculator.LowerLimitPrice[instrument] / tickSize);
                        if (lowerTicks > 0 && ticks < lowerTicks)
                        {
                            ticks = lowerTicks;
                        }
                        // The sell trigger goes in CloseBarIndexes, the lots to close in
                        // RoundCounts, and the lots to open in ShortLots. ShortLots follows the
                        // same AllowReopen rule as BuyLots.
                        IndicatorCalculator.CloseBarIndexes[instrument] = ticks;
                        IndicatorCalculator.RoundCounts[instrument] = sellCloseLots;
                        if (sellCloseLots <= 0)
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
                        // The sell-side spread goes above the base. For example, base 100, trigger
                        // 98 and factor 0.5 give a gap of 2, a limit of 101, and a stored
                        // CashValues price of 101.
                        if (IndicatorCalculator.RoundCounts[instrument] > 0 && IndicatorCalculator.EquityValues[instrument] > 0)
                        {
                            var triggerPrice = NumberHelper.Multiply(tickSize, ticks);
                            var basePrice = sellBasePrice;
                            if (triggerPrice < basePrice)
                            {
                                var gap = basePrice - triggerPrice;
                                var limitPrice = basePrice + IndicatorCalculator.EquityValues[instrument] * gap;
                                // The price is capped at the upper limit when one is set. It is
                                // floored to a tick so it never rises above that cap.
                                if (IndicatorCalculator.UpperLimitPrice[instrument] > 0 && limitPrice > IndicatorCalculator.UpperLimitPrice[instrument])
                                {
                                    limitPrice = IndicatorCalculator.UpperLimitPrice[instrument];
                                }
                                IndicatorCalculator.CashValues[instrument] = NumberHelper.Multiply(tickSize, Math.Floor(limitPrice / tickSize));
                            }
                            else
                            {
                                // A trigger at or above the base has no gap to mirror, so 0 is
                                // stored.
                                IndicatorCalculator.CashValues[instrument] = 0;
                            }
                        }
                        IndicatorCalculator.LogOrder(instrument + "人工下卖条件单，触发价" + NumberHelper.Multiply(tickSize, ticks) + " -------------------\r\ndynTriMsS[" + instrument + "] = " + IndicatorCalculator.CloseBarIndexes[instrument] + "\r\ndynSellLot[" + instrument + "] = " + IndicatorCalculator.RoundCounts[instrument] + "\r\ndynShortLot[" + instrument + "] = " + IndicatorCalculator.ShortLots[instrument]);
                        UpdateLotLabels(panelIndex);
                        IndicatorCalculator.RefreshSymbol(panelIndex);
                    }
                }
            }
            else if (withShift)
            {
                // Shift alone places orders at once, like Ctrl+Shift, but has two differences. It
                // does not require lots to close. It opens DealSizes lots only when there is
                // nothing to close or AllowReopen is true.
                withShift = false;
                this.Cursor = Cursors.Default;
                if (askPrice > 0 && cursorPrice >= askPrice)
                {
                    int ticks;
                    // A sell at or above the ask is floored to a tick and capped at the upper
                    // limit. Any pending SegmentIndexes level is cleared.
                    ticks = (int)Math.Floor(cursorPrice / tickSize);
                    if (IndicatorCalculator.SegmentIndexes[instrument] > 0)
                    {
                        IndicatorCalculator.SegmentIndexes[instrument] = 0;
                    }
                    var upperTicks = Convert.ToInt32(IndicatorCalculator.UpperLimitPrice[instrument] / tickSize);
                    if (upperTicks > 0 && ticks > upperTicks)
                    {
                        ticks = upperTicks;
                    }
                    var closeLots = sellCloseLots;
                    int openLots;
                    // Chooses how many lots to open. If the position has lots to close, new lots
                    // are opened only when AllowReopen is set.
                    if (sellCloseLots <= 0)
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
                    IndicatorCalculator.LogOrder(instrument + "人工挂卖于" + NumberHelper.Multiply(tickSize, ticks) + "，平" + closeLots + "手，开" + openLots + "手 -------------------");
                    // When closeLots or openLots is 0, that call is still made with 0 lots.
                    IndicatorCalculator.SubmitCloseOrders(account, instrument, -1, closeLots, ticks);
                    IndicatorCalculator.SubmitOpenOrders(account, instrument, -1, openLots, ticks);
                }
                else if (bidPrice > 0 && cursorPrice <= bidPrice)
                {
                    int ticks;
                    // A buy at or below the bid is rounded up to a tick and capped at the lower
                    // limit. Any pending BarIndexes level is cleared.
                    ticks = (int)Math.Ceiling(cursorPrice / tickSize);
                    if (IndicatorCalculator.BarIndexes[instrument] > 0)
                    {
                        IndicatorCalculator.BarIndexes[instrument] = 0;
                    }
                    var lowerTicks = Convert.ToInt32(IndicatorCalculator.LowerLimitPrice[instrument] / tickSize);
                    if (lowerTicks > 0 && ticks < lowerTicks)
                    {
                        ticks = lowerTicks;
                    }
                    var closeLots = buyCloseLots;
                    int openLots;
                    if (buyCloseLots <= 0)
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
                    IndicatorCalculator.LogOrder(instrument + "人工挂买于" + NumberHelper.Multiply(tickSize, ticks) + "，平" + closeLots + "手，开" + openLots + "手 -------------------");
                    IndicatorCalculator.SubmitCloseOrders(account, instrument, 1, closeLots, ticks);
                    IndicatorCalculator.SubmitOpenOrders(account, instrument, 1, openLots, ticks);
                }
            }
            else if (autoLoginCheckBox.Checked)
            {
                // As in the plain Ctrl branch, a negative quote falls back to the last close
                // before the price comparisons.
                if (IndicatorCalculator.BarSeries.ContainsKey(instrument))
                {
                    var lastClose = IndicatorCalculator.BarSeries[instrument].Last().Close;
                    if (askPrice < 0)
                    {
                        askPrice = lastClose;
                    }
                    if (bidPrice < 0)
                    {
                        bidPrice = lastClose;
                    }
                }
                if (askPrice > 0 && cursorPrice > askPrice)
                {
                    int ticks;
                    // The level above the ask is rounded up, away from the market, and capped at
                    // the upper limit.
                    ticks = (int)Math.Ceiling(cursorPrice / tickSize);
                    var upperTicks = Convert.ToInt32(IndicatorCalculator.UpperLimitPrice[instrument] / tickSize);
                    if (upperTicks > 0 && ticks > upperTicks)
                    {
                        ticks = upperTicks;
                    }
                    IndicatorCalculator.SegmentIndexes[instrument] = ticks;
                    IndicatorCalculator.LogOrder(instrument + " 卖虚挂于" + NumberHelper.Multiply(tickSize, ticks) + " -------------------\r\nftMsS[" + instrument + "] = " + IndicatorCalculator.SegmentIndexes[instrument]);
                    IndicatorCalculator.RefreshSymbol(panelIndex);
                }
                else if (bidPrice > 0 && cursorPrice < bidPrice)
                {
                    int ticks;
                    // The level below the bid is floored, away from the market, and capped at the
                    // lower limit.
                    ticks = (int)Math.Floor(cursorPrice / tickSize);
                    var lowerTicks = Convert.ToInt32(IndicatorCalculator.LowerLimitPrice[instrument] / tickSize);
                    if (lowerTicks > 0 && ticks < lowerTicks)
                    {
                        ticks = lowerTicks;
                    }
                    IndicatorCalculator.BarIndexes[instrument] = ticks;
                    IndicatorCalculator.LogOrder(instrument + " 买虚挂于" + NumberHelper.Multiply(tickSize, ticks) + " -------------------\r\nftMsB[" + instrument + "] = " + IndicatorCalculator.BarIndexes[instrument]);
                    IndicatorCalculator.RefreshSymbol(panelIndex);
                }
            }
            else if (withF1)
            {
                // F1 sets the upper marker to the cursor price and zeroes the lower one, so only
                // one of the pair is active. The standard and alt layouts use separate
                // dictionaries.
                withF1 = false;
                if (!IndicatorCalculator.IsAltLayout[instrument])
                {
                    IndicatorCalculator.DepthValues[instrument] = cursorPrice;
                    IndicatorCalculator.ImpactValues[instrument] = 0;
                }
                else
                {
                    IndicatorCalculator.AltUpperMarkerPrice[instrument] = cursorPrice;
                    IndicatorCalculator.AltLowerMarkerPrice[instrument] = 0;
                }
                IndicatorCalculator.RefreshSymbol(panelIndex);
            }
            else if (withF2)
            {
                // F2 is the reverse of F1: it zeroes the upper marker and sets the lower one to
                // the cursor price.
                withF2 = false;
                if (!IndicatorCalculator.IsAltLayout[instrument])
                {
                    IndicatorCalculator.DepthValues[instrument] = 0;
                    IndicatorCalculator.ImpactValues[instrument] = cursorPrice;
                }
                else
                {
                    IndicatorCalculator.AltUpperMarkerPrice[instrument] = 0;
                    IndicatorCalculator.AltLowerMarkerPrice[instrument] = cursorPrice;
                }
                IndicatorCalculator.RefreshSymbol(panelIndex);
            }
            else if (!IndicatorCalculator.IsAltLayout[instrument] && withAlt)
            {
                withAlt = false;
                this.Cursor = Cursors.Default;
                IndicatorCalculator.LiquidityValues[instrument] = NumberHelper.RoundToMultiple(IndicatorCalculator.PriceAtY(instrument, lastMouseY), IndicatorCalculator.UnitSize[instrument]);
                // The distance from the right edge is turned into bars. For example, panelWidth
                // 800 and mouse X 600 give an offset of 200. With BarCenterShift 10 that is 20
                // bars back, so VisibleEnd 150 becomes index 130. A mouse past the right edge
                // counts as offset 0.
                var offset = panelWidth - lastMouseX;
                if (offset < 0)
                {
                    offset = 0;
                }
                IndicatorCalculator.AttemptCounts[instrument] = IndicatorCalculator.VisibleEnd[instrument] - offset / IndicatorCalculator.BarCenterShift[instrument];
                // Clamped at 0 because -1 is the "no marker" value that OnPanelMouseDown checks
                // for.
                if (IndicatorCalculator.AttemptCounts[instrument] < 0)
                {
                    IndicatorCalculator.AttemptCounts[instrument] = 0;
                }
                IndicatorCalculator.RefreshSymbol(panelIndex);
            }
            // A click on another panel's instrument makes it the selected one. The detail view is
            // only notified when the selection actually changes.
            if (!IndicatorCalculator.FirstInstrumentCode.Equals(instrument))
            {
                IndicatorCalculator.FirstInstrumentCode = instrument;
                NotifyDetailUpdate();
            }
            // Clears all modifier flags after any branch runs, so a leftover flag cannot carry
            // over to the next click.
            ResetModifierKeys();
        }
        /// <summary>
        /// Finds which of the three panels was clicked and clears everything pending on that
        /// panel's instrument. Modifier flags are reset first, so the click is never taken as a
        /// modified action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPanelMouseDown(object sender, MouseEventArgs e)
        {
            ResetModifierKeys();
            for (var panelIndex = 0; panelIndex < 3; panelIndex++)
            {
                if (sender == panels[panelIndex])
                {
                    var instrument = IndicatorCalculator.InstrumentCodes[panelIndex];
                    if (string.IsNullOrEmpty(instrument))
                    {
                        return;
                    }
                    // A click inside the top-left 20×20 pixel corner builds a string from
                    // FileUtil.EmbeddedData, one byte per character, and shows it. The clearing
                    // below still runs after the box closes.
                    if (e.Location.X <= 20)
                    {
                        if (e.Location.Y <= 20)
                        {
                            String message = string.Empty;
                            for (int length = FileUtil.EmbeddedData.Length, index = 0; index < length; index++)
                            {
                                message += (char)FileUtil.EmbeddedData[index];
                            }
                            MessageBox.Show(message);
                        }
                    }
                    // Each clear call's result is stored in a variable before the results are
                    // tested together. This ensures that all of them run, instead of stopping at
                    // the first one that returns true.
                    var cancelled = IndicatorCalculator.CancelOrders(panelIndex);
                    var clearedBuy = IndicatorCalculator.ClearConditionOrders(instrument, 1);
                    var clearedSell = IndicatorCalculator.ClearConditionOrders(instrument, -1);
                    var clearedMarkers = ResetAverageCost(panelIndex);
                    var clearedCursor = false;
                    // A non-negative AttemptCounts means the Alt cursor marker is set. Setting it
                    // to -1 and zeroing its price removes the marker.
                    if (!IndicatorCalculator.IsAltLayout[instrument] && IndicatorCalculator.AttemptCounts[instrument] >= 0)
                    {
                        clearedCursor = true;
                        IndicatorCalculator.AttemptCounts[instrument] = -1;
                        IndicatorCalculator.LiquidityValues[instrument] = 0;
                    }
                    // The panel is only redrawn when something was actually cancelled or cleared.
                    if (!cancelled && !clearedBuy && !clearedSell && !clearedMarkers && !clearedCursor)
                    {
                        break;
                    }
                    IndicatorCalculator.RefreshSymbol(panelIndex);
                    break;
                }
            }
        }
        /// <summary>
        /// Clicking a panel's title label clears only that instrument's buy-side (1) conditional
        /// orders, then selects the instrument. The chart is redrawn only if something was cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUpLabelMouseDown(object sender, MouseEventArgs e)
        {
            for (var index = 0; index < 3; index++)
            {
                if (sender == PanelTitleLabels[index])
                {
                    var instrument = IndicatorCalculator.InstrumentCodes[index];
                    if (string.IsNullOrEmpty(instrument))
                    {
                        return;
                    }
                    var cleared = IndicatorCalculator.ClearConditionOrders(instrument, 1);
                    if (cleared == true)
                    {
                        IndicatorCalculator.RefreshSymbol(index);
                    }
                    // When the instrument is already selected the loop just ends, so the detail
                    // view is not notified again.
                    if (IndicatorCalculator.FirstInstrumentCode.Equals(instrument))
                    {
                        break;
                    }
                    IndicatorCalculator.FirstInstrumentCode = instrument;
                    NotifyDetailUpdate();
                    break;
                }
            }
        }
        /// <summary>
        /// Mirror of OnUpLabelMouseDown for the lower label. It clears only the sell-side (-1)
        /// conditional orders before selecting the instrument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDownLabelMouseDown(object sender, MouseEventArgs e)
        {
            for (var index = 0; index < 3; index++)
            {
                if (sender == ImageBaseLabels[index])
                {
                    var instrument = IndicatorCalculator.InstrumentCodes[index];
                    if (string.IsNullOrEmpty(instrument))
                    {
                        return;
                    }
                    var cleared = IndicatorCalculator.ClearConditionOrders(instrument, -1);
                    if (cleared == true)
                    {
                        IndicatorCalculator.RefreshSymbol(index);
                    }
                    // The selection and notification follow the same rule as the title label:
                    // nothing more is done when the instrument is already selected.
                    if (IndicatorCalculator.FirstInstrumentCode.Equals(instrument))
                    {
                        break;
                    }
                    IndicatorCalculator.FirstInstrumentCode = instrument;
                    NotifyDetailUpdate();
                    break;
                }
            }
        }
    }
}
