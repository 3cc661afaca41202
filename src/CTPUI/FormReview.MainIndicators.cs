/*
 * Drives the per-panel review controls and the price-scale arithmetic for up to three instruments
 * shown side by side. Each button handler finds which of the three panels raised the click by
 * comparing the sender with one of its button arrays. It then reads that panel's instrument id and
 * either sends an order through PlaceOrder or clears recorded deals and flags the instrument in
 * clearPending. The refresh timer later recalculates flagged instruments and rebuilds the
 * portfolio view. ApplyMainIndicator recomputes a bar's configured overlay (MA, weighted average,
 * Bollinger, BBI-Bollinger and others) and widens the bar's mainH/mainL, which RecomputePriceRange
 * and UpdatePixelScale turn into a vertical pixel scale; ComputeIndicatorRange and
 * UpdateIndicatorScale do the same for sub-chart indicators, with per-instrument state kept in
 * dictionaries keyed by instrument id.
 */
using System;
using System.Windows.Forms;
using App.Config;
using TechnicalIndicators;
using System.Drawing;
using System.Runtime;
using Common;

namespace CTPUI
{
    public partial class FormReview : Form
    {
        /// <summary>
        /// Finds the panel whose cover button raised the click and sends a "cover" order for that
        /// panel's instrument, with the quantity box value truncated to int. An empty instrument
        /// slot stops the search without ordering, and the loop breaks on the first match, so one
        /// click places at most one order.
        /// </summary>
        void HandleCoverClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sender == coverButtons[i])
                {
                    string insID = FormReview.instrumentIds[i];
                    if (string.IsNullOrEmpty(insID)) { break; }

                    PlaceOrder(insID, (int)quantityInputs[i].Value, "cover", true);
                    break;
                }
            }
        }

        /// <summary>
        /// Same lookup as HandleCoverClick, matching the sender against addButtons and sending a
        /// "buy" order.
        /// </summary>
        void HandleBuyClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sender == addButtons[i])
                {
                    string insID = FormReview.instrumentIds[i];
                    if (string.IsNullOrEmpty(insID)) { break; }

                    PlaceOrder(insID, (int)quantityInputs[i].Value, "buy", true);
                    break;
                }
            }
        }

        /// <summary>
        /// Matches the sender against clearButtons and sends a "sell" order the same way as the
        /// other order handlers.
        /// </summary>
        void HandleSellClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sender == clearButtons[i])
                {
                    string insID = FormReview.instrumentIds[i];
                    if (string.IsNullOrEmpty(insID)) { break; }

                    PlaceOrder(insID, (int)quantityInputs[i].Value, "sell", true);
                    break;
                }
            }
        }

        /// <summary>
        /// Matches the sender against removeButtons and sends a "short" order for that panel's
        /// instrument and quantity.
        /// </summary>
        void HandleShortClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sender == removeButtons[i])
                {
                    string insID = FormReview.instrumentIds[i];
                    if (string.IsNullOrEmpty(insID)) { break; }

                    PlaceOrder(insID, (int)quantityInputs[i].Value, "short", true);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the recorded deals of the selected bar in the clicked panel and marks the
        /// instrument for recalculation. The recalculation itself is deferred to HandleRefreshTick
        /// or HandleFinishClick, both of which act on instruments found in clearPending.
        /// </summary>
        void HandleClearClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sender == clearButtons3[i])
                {
                    string insID = FormReview.instrumentIds[i];
                    if (string.IsNullOrEmpty(insID)) { break; }

                    // The flag is set and the same panel's finish button turns red even when no
                    // bar is selected, so the next refresh tick still recalculates the instrument.
                    clearPending[insID] = true;
                    clearButtons2[i].ForeColor = Color.Red;

                    // The bounds check keeps a negative or past-the-end selection from indexing
                    // bars; the deal list is redisplayed before the panel is redrawn.
                    if (selectedBarIndex[insID] >= 0 && selectedBarIndex[insID] < barsN[insID])
                    {
                        bars[insID][selectedBarIndex[insID]].deals.Clear();

                        ShowBarDeals(insID, selectedBarIndex[insID]);

                        RenderPanel(i);
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Routes a moveDownButtons click to ResetInstrument for that panel, ignoring empty slots.
        /// </summary>
        void HandleResetClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sender == moveDownButtons[i])
                {
                    string insID = FormReview.instrumentIds[i];
                    if (string.IsNullOrEmpty(insID)) { break; }

                    ResetInstrument(insID, i);
                    break;
                }
            }
        }
        /// <summary>
        /// Recalculates the clicked instrument at once instead of waiting for the timer, then
        /// rebuilds the portfolio bars and the summary in the same order HandleRefreshTick uses.
        /// </summary>
        void HandleFinishClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sender == clearButtons2[i])
                {
                    string insID = FormReview.instrumentIds[i];
                    if (string.IsNullOrEmpty(insID)) { break; }

                    RecalculateInstrument(insID, i);
                    BuildPortfolioBars();
                    ShowPrimarySummary();
                    break;
                }
            }
        }
        /// <summary>
        /// Like HandleClearClick, but empties the deals of every bar from 0 to barsN - 1 rather
        /// than only the selected one, then flags the instrument and redraws panelIdx. The selected
        /// bar's deal list is refreshed only when the selection is in range.
        /// </summary>
        void ResetInstrument(string insID, int panelIdx)
        {
            clearPending[insID] = true;
            clearButtons2[panelIdx].ForeColor = Color.Red;

            for (int t = 0; t < barsN[insID]; t++)
            {
                bars[insID][t].deals.Clear();
            }
            if (selectedBarIndex[insID] >= 0 && selectedBarIndex[insID] < barsN[insID])
            {
                ShowBarDeals(insID, selectedBarIndex[insID]);
            }

            RenderPanel(panelIdx);
        }
        /// <summary>
        /// Timer callback that recalculates only instruments flagged in clearPending, skipping
        /// empty slots, and then rebuilds the portfolio bars and summary on every tick, even when
        /// nothing was flagged.
        /// </summary>
        private void HandleRefreshTick(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                string insID = FormReview.instrumentIds[i];
                if (string.IsNullOrEmpty(insID)) { continue; }

                if (clearPending[insID])
                {
                    RecalculateInstrument(insID, i);
                }
            }
            BuildPortfolioBars();
            ShowPrimarySummary();
        }
        /// <summary>
        /// 取得复盘合约索引。
        /// </summary>
        public static int getI(string insID)
        {
            // Returns the slot 0..2 whose id equals insID, or -1 when none does; if an id sits in
            // two slots, the first one wins.
            int i = -1;
            for (int k = 0; k < 3; k++)
            {
                if (FormReview.instrumentIds[k].Equals(insID))
                {
                    i = k;
                    break;
                }
            }
            return i;
        }
        /// <summary>
        /// 开始加载动画。
        /// </summary>
        void SetLoadingVisible(bool b)
        {
            // The label's visibility follows b directly.
            if (b)
            {
                loadingLabel.Visible = true;
            }
            else
            {
                loadingLabel.Visible = false;
            }
        }
        /// <summary>
        /// 重算主图界限。
        /// </summary>
        void RecomputePriceRange(string insID)
        {
            // Scans the visible window firstVisibleIndex..currentIndex inclusive for the highest
            // mainH and lowest mainL, which already include overlay values from
            // ApplyMainIndicator. Starting from 0 and 1000000 means an empty window leaves the low
            // above the high, a case UpdatePixelScale handles in its negative-range branch.
            double max = 0;
            double min = 1000000;
            for (int i = firstVisibleIndex[insID]; i <= currentIndex[insID]; i++)
            {
                double h = bars[insID][i].mainH;
                double l = bars[insID][i].mainL;
                if (h > max)
                {
                    max = h;
                }
                if (l < min)
                {
                    min = l;
                }
            }

            // Example: mainH values 105 and 110 with mainL values 98 and 100 store highPrice 110
            // and lowByInd 98.
            highPrice[insID] = max;
            lowByInd[insID] = min;

            UpdatePixelScale(insID);
        }
        /// <summary>
        /// 重算主图柱线高度。
        /// </summary>
        void UpdatePixelScale(string insID)
        {
            // Converts the price span into pixels per price unit. For example, TopOffsets 300 over
            // a range of 110 - 98 = 12 gives 25. A flat range is treated as 1 so the division is
            // never by zero, and a negative range, as after an empty scan, falls back to
            // TopOffsets itself.
            double mainY0 = highPrice[insID] - lowByInd[insID];
            if (mainY0 >= 0)
            {
                if (mainY0 == 0)
                {
                    mainY0 = 1;
                }
                highByInd[insID] = TopOffsets[insID] / mainY0;
            }
            else
            {
                highByInd[insID] = TopOffsets[insID];
            }
        }
        /// <summary>
        /// 重算指标图界限。
        /// </summary>
        void ComputeIndicatorRange(string insID, string key)
        {
            // The alias resolved from insID selects the configured period for the period-keyed
            // indicators, so instruments that resolve to the same alias read the same periods.
            string iName = FileUtil.ResolveAlias(insID);
            // isSet records whether any visible bar contributed a value; without one, the stored
            // range and scale for key are left unchanged.
            bool isSet = false;
            double max = -1000000;
            double min = 1000000;

            for (int i = firstVisibleIndex[insID]; i <= currentIndex[insID]; i++)
            {
                // The key is tested per bar inside the loop and each key takes exactly one branch.
                // vol, profit, obv and asi read a plain field on every bar, so any non-empty
                // window sets a range for them.
                if (key.Equals("vol"))
                {
                    isSet = true;
                    // Volume passes through NumberHelper.GetAbsoluteInt before it is compared.
                    double v = NumberHelper.GetAbsoluteInt(bars[insID][i].TotalVolume);
                    if (v > max)
                    {
                        max = v;
                    }
                    if (v < min)
                    {
                        min = v;
                    }
                }
                else if (key.Equals("profit"))
                {
                    isSet = true;
                    double profit = bars[insID][i].profit;
                    if (profit > max)
                    {
                        max = profit;
                    }
                    if (profit < min)
                    {
                        min = profit;
                    }
                }
                else if (key.Equals("obv"))
                {
                    isSet = true;
                    double obv = bars[insID][i].OnBalanceVolume;
                    if (obv > max)
                    {
                        max = obv;
                    }
                    if (obv < min)
                    {
                        min = obv;
                    }
                }
                else if (key.Equals("asi"))
                {
                    isSet = true;
                    double asi = bars[insID][i].AsiValue;
                    if (asi > max)
                    {
                        max = asi;
                    }
                    if (asi < min)
                    {
                        min = asi;
                    }
                }
                else if (key.Equals("wr"))
                {
                    // wr, vr, cci, roc and atr read per-period dictionaries and skip bars with no
                    // entry for the configured period, so a window in which no bar has one leaves
                    // isSet false.
                    if (bars[insID][i].WilliamsRByPeriod.ContainsKey(IndicatorCalculator.WrPeriod[iName]))
                    {
                        isSet = true;
                        double wr = bars[insID][i].WilliamsRByPeriod[IndicatorCalculator.WrPeriod[iName]];
                        if (wr > max)
                        {
                            max = wr;
                        }
                        if (wr < min)
                        {
                            min = wr;
                        }
                    }
                }
                else if (key.Equals("vr"))
                {
                    // vr is looked up with IndicatorCalculator.DipCounts as its period key.
                    if (bars[insID][i].VolumeRatioByPeriod.ContainsKey(IndicatorCalculator.DipCounts[iName]))
                    {
                        isSet = true;
                        double vr = bars[insID][i].VolumeRatioByPeriod[IndicatorCalculator.DipCounts[iName]];
                        if (vr > max)
                        {
                            max = vr;
                        }
                        if (vr < min)
                        {
                            min = vr;
                        }
                    }
                }
                else if (key.Equals("cci"))
                {
                    if (bars[insID][i].CciByPeriod.ContainsKey(IndicatorCalculator.CciPeriods[iName]))
                    {
                        isSet = true;
                        double cci = bars[insID][i].CciByPeriod[IndicatorCalculator.CciPeriods[iName]];
                        if (cci > max)
                        {
                            max = cci;
                        }
                        if (cci < min)
                        {
                            min = cci;
                        }
                    }
                }
                else if (key.Equals("roc"))
                {
                    if (bars[insID][i].RocByPeriod.ContainsKey(IndicatorCalculator.RocPeriods[iName]))
                    {
                        isSet = true;
                        double roc = bars[insID][i].RocByPeriod[IndicatorCalculator.RocPeriods[iName]];
                        if (roc > max)
                        {
                            max = roc;
                        }
                        if (roc < min)
                        {
                            min = roc;
                        }
                    }
                }
                else if (key.Equals("atr"))
                {
                    if (bars[insID][i].AtrByPeriod.ContainsKey(IndicatorCalculator.AtrPeriod[iName]))
                    {
                        isSet = true;
                        double atr = bars[insID][i].AtrByPeriod[IndicatorCalculator.AtrPeriod[iName]];
                        if (atr > max)
                        {
                            max = atr;
                        }
                        if (atr < min)
                        {
                            min = atr;
                        }
                    }
                }
                else if (bars[insID][i].IndicatorHigh.ContainsKey(key) && bars[insID][i].IndicatorLow.ContainsKey(key))
                {
                    isSet = true;
                    double h = bars[insID][i].IndicatorHigh[key];
                    double l = bars[insID][i].IndicatorLow[key];
                    if (h > max)
                    {
                        max = h;
                    }
                    if (l < min)
                    {
                        min = l;
                    }
                }
            }
            // The starting bounds are -1000000 and 1000000, so the max and min mean something only
            // when isSet is true, which is why the write-back is gated on it.
            if (isSet)
            {
                // This branch Adds into the inner dictionary exactly when the key is missing
                // there.
                if (!IndicatorScales[insID].ContainsKey(key))
                {
                    IndicatorScales[insID].Add(key, max);
                }
                else
                {
                    IndicatorScales[insID][key] = max;
                }
                // The low bound goes to indicatorLow, a dictionary separate from IndicatorScales;
                // both must hold key before UpdateIndicatorScale reads them.
                if (!indicatorLow[insID].ContainsKey(key))
                {
                    indicatorLow[insID].Add(key, min);
                }
                else
                {
                    indicatorLow[insID][key] = min;
                }

                UpdateIndicatorScale(insID, key);
            }
        }
        /// <summary>
        /// 重算指标图柱线高度。
        /// </summary>
        void UpdateIndicatorScale(string insID, string key)
        {
            // Same span-to-pixels conversion as UpdatePixelScale, but it uses RowHeights as the
            // sub-chart height and stores the ratio per key in IndicatorFormats. For example,
            // RowHeights 80 with max 70 and min 30 stores 80 / 40 = 2. It needs IndicatorScales
            // and indicatorLow to already hold key, which ComputeIndicatorRange ensures before
            // calling.
            double mainY0 = IndicatorScales[insID][key] - indicatorLow[insID][key];
            if (mainY0 >= 0)
            {
                if (mainY0 == 0)
                {
                    mainY0 = 1;
                }
                if (!IndicatorFormats[insID].ContainsKey(key))
                {
                    IndicatorFormats[insID].Add(key, RowHeights[insID] / mainY0);
                }
                else
                {
                    IndicatorFormats[insID][key] = RowHeights[insID] / mainY0;
                }
            }
            else
            {
                if (!IndicatorFormats[insID].ContainsKey(key))
                {
                    IndicatorFormats[insID].Add(key, RowHeights[insID]);
                }
                else
                {
                    IndicatorFormats[insID][key] = RowHeights[insID];
                }
            }
        }
        /// <summary>
        /// 复算K线数据。
        /// </summary>
        void ApplyMainIndicator(string insID, int barIdx, bool needCalMinMax = false)
        {
            // Resets mainH and mainL to the bar's own high and low so that overlays from earlier
            // calls do not accumulate; the overlay type configured for the alias can then only
            // widen them. Types other than the six listed keep the plain high and low.
            string interval = FileUtil.ResolveAlias(insID);

            bars[insID][barIdx].mainH = bars[insID][barIdx].HighPrice;
            bars[insID][barIdx].mainL = bars[insID][barIdx].LowPrice;
            if (IndicatorCalculator.IndicatorTypes[interval].Equals("ma"))
            {
                ApplyMaOverlays(insID, interval, barIdx);
            }
            else if (IndicatorCalculator.IndicatorTypes[interval].Equals("ema"))
            {
                ApplyEmaOverlays(insID, interval, barIdx);
            }
            else if (IndicatorCalculator.IndicatorTypes[interval].Equals("boll"))
            {
                ApplyBollingerBands(insID, interval, barIdx);
            }
            else if (IndicatorCalculator.IndicatorTypes[interval].Equals("bbiboll"))
            {
                ApplyBbiBollingerBands(insID, interval, barIdx);
            }
            else if (IndicatorCalculator.IndicatorTypes[interval].Equals("ene"))
            {
                UpdateEnvelope(insID, interval, barIdx);
            }
            else if (IndicatorCalculator.IndicatorTypes[interval].Equals("bbi"))
            {
                UpdateBullBearIndex(insID, interval, barIdx);
            }
            // needCalMinMax only pushes highPrice up or lowByInd down and never narrows them, so
            // RecomputePriceRange is the path that can shrink the range. The pixel scale is
            // recomputed only when one of the bounds actually moved.
            if (needCalMinMax)
            {
                bool needHrefresh = false;
                if (bars[insID][barIdx].mainH > highPrice[insID])
                {
                    highPrice[insID] = bars[insID][barIdx].mainH;
                    needHrefresh = true;
                }
                if (bars[insID][barIdx].mainL < lowByInd[insID])
                {
                    lowByInd[insID] = bars[insID][barIdx].mainL;
                    needHrefresh = true;
                }
                if (needHrefresh)
                {
                    UpdatePixelScale(insID);
                }
            }
        }
        /// <summary>
        /// 计算一段时间的平均值。
        /// </summary>
        double ComputeSimpleMovingAverage(string insID, int barIdx, int period, double lastC)
        {
            // Returns the simple average of the last period closes ending at barIdx, with lastC in
            // place of barIdx's own close. It returns 0 when period is not positive or fewer than
            // period bars exist, and callers treat that as no value.
            double val = 0.0;
            if (period > 0)
            {
                int calCBegin = -1;
                if (barIdx + 1 == period)
                {
                    calCBegin = 0;
                }
                else if (barIdx + 1 > period)
                {
                    // When the previous bar has a cached average, it is rolled forward by adding
                    // the new close and dropping the one leaving the window. Example with period
                    // 3: closes 10, 11 and 12 average 11, and a new close of 14 gives 11 + (14 -
                    // 10) / 3 = 12.333, equal to (11 + 12 + 14) / 3.
                    if (bars[insID][barIdx - 1].MovingAverageByPeriod.ContainsKey(period))
                    {
                        val = bars[insID][barIdx - 1].MovingAverageByPeriod[period];

                        double c = lastC - bars[insID][barIdx - period].ClosePrice;
                        val += c / period;
                    }
                    else
                    {
                        // Without a cached value on the previous bar, the whole window is summed
                        // again.
                        calCBegin = barIdx - period + 1;
                    }
                }

                if (calCBegin >= 0)
                {
                    double sum = 0.0;
                    for (int i = calCBegin; i <= barIdx; i++)
                    {
                        double c;
                        // Only the last element of the window uses lastC; earlier elements read
                        // the stored closes.
                        if (i < barIdx)
                        {
                            c = bars[insID][i].ClosePrice;
                        }
                        else
                        {
                            c = lastC;
                        }
                        sum += c;
                    }
                    val = sum / period;
                }
            }
            return val;
        }
        /// <summary>
        /// 计算主图MA指标。
        /// </summary>
        void ApplyMaOverlays(string insID, string interval, int barIdx)
        {
            // For each configured positive MA period, reuses the value cached on the bar or
            // computes one from the bar's own close. Only positive results are cached, so a bar
            // with too few predecessors recomputes on every call and never widens the range.
            int[] periods = IndicatorCalculator.MaPeriods[interval];
            int pL = periods.Length;
            for (int t = 0; t < pL; t++)
            {
                int period = periods[t];

                if (period > 0)
                {
                    double val = 0.0;

                    if (!bars[insID][barIdx].MovingAverageByPeriod.ContainsKey(period))
                    {
                        val = ComputeSimpleMovingAverage(insID, barIdx, period, bars[insID][barIdx].ClosePrice);
                        if (val > 0.0)
                        {
                            bars[insID][barIdx].MovingAverageByPeriod.Add(period, val);
                        }
                    }
                    else
                    {
                        val = bars[insID][barIdx].MovingAverageByPeriod[period];
                    }
                    if (val > 0.0)
                    {
                        // A value above mainH raises it; otherwise, a value below mainL lowers it.
                        if (val > bars[insID][barIdx].mainH)
                        {
                            bars[insID][barIdx].mainH = val;
                        }
                        else if (val < bars[insID][barIdx].mainL)
                        {
                            bars[insID][barIdx].mainL = val;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 计算EMA。
        /// </summary>
        double ComputeExponentialMovingAverage(string insID, int barIdx, int period, double lastC)
        {
            // Returns 0 for a non-positive period or too few bars, and otherwise the weighted
            // average of the last period closes, using lastC for barIdx. ApplyEmaOverlays stores
            // the result under EmaByPeriod.
            double result = 0.0;
            if (period > 0)
            {
                // The weight divisor comes from NumberHelper.WeightSum(period); the window weights
                // are 1..period with the newest bar weighted highest.
                int tw0 = NumberHelper.WeightSum(period);
                int calCBegin = -1;
                if (barIdx + 1 == period)
                {
                    calCBegin = 0;
                }
                else if (barIdx + 1 > period)
                {
                    // Rolling step: the weighted sum gains period times the new close and loses
                    // the plain sum of the period closes before barIdx, because each remaining
                    // close moves down one weight and the oldest drops from 1 to 0. Example with
                    // period 3: closes 10, 11 and 12 give a numerator of 10 + 22 + 36 = 68, and a
                    // new close of 14 adds 3 * 14 - 33 = 9, giving 77 = 11 + 24 + 42, all over
                    // tw0.
                    if (bars[insID][barIdx - 1].EmaByPeriod.ContainsKey(period))
                    {
                        double tmpSum = 0.0;
                        for (int i = barIdx - 1; i >= barIdx - period; i--)
                        {
                            tmpSum += bars[insID][i].ClosePrice;
                        }
                        result = bars[insID][barIdx - 1].EmaByPeriod[period];
                        result += (period * lastC - tmpSum) / tw0;
                    }
                    else
                    {
                        calCBegin = barIdx - period + 1;
                    }
                }

                if (calCBegin >= 0)
                {
                    for (int i = calCBegin; i <= barIdx; i++)
                    {
                        double c;
                        if (i < barIdx)
                        {
                            c = bars[insID][i].ClosePrice;
                        }
                        else
                        {
                            c = lastC;
                        }

                        // i - barIdx + period is the weight: 1 at the oldest bar of a full window
                        // and period at barIdx.
                        result += (i - barIdx + period) * c / tw0;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 计算主图EMA指标。
        /// </summary>
        void ApplyEmaOverlays(string insID, string interval, int barIdx)
        {
            // Mirrors ApplyMaOverlays over EmaPeriods and EmaByPeriod: it caches only positive
            // values and widens mainH or mainL with each one.
            int[] periods = IndicatorCalculator.EmaPeriods[interval];
            int pL = periods.Length;
            for (int t = 0; t < pL; t++)
            {
                int period = periods[t];

                if (period > 0)
                {
                    double val = 0.0;

                    if (!bars[insID][barIdx].EmaByPeriod.ContainsKey(period))
                    {
                        val = ComputeExponentialMovingAverage(insID, barIdx, period, bars[insID][barIdx].ClosePrice);
                        if (val > 0.0)
                        {
                            bars[insID][barIdx].EmaByPeriod.Add(period, val);
                        }
                    }
                    else
                    {
                        val = bars[insID][barIdx].EmaByPeriod[period];
                    }
                    if (val > 0.0)
                    {
                        if (val > bars[insID][barIdx].mainH)
                        {
                            bars[insID][barIdx].mainH = val;
                        }
                        else if (val < bars[insID][barIdx].mainL)
                        {
                            bars[insID][barIdx].mainL = val;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 计算主图BOLL指标。
        /// </summary>
        void ApplyBollingerBands(string insID, string interval, int barIdx)
        {
            // boll holds the middle line, the variance, the upper band and the lower band in slots
            // 0 to 3, and bollN and bollQ record the period and width they were built with. The
            // cached bands are reused only when slot 0 is positive and both parameters still match
            // the configuration, so changed settings force a rebuild. up and down start at
            // sentinels so that a bar yielding no bands leaves mainH and mainL alone.
            double up = 0.0;
            double down = 1000000.0;
            if (bars[insID][barIdx].boll[0] <= 0 || bars[insID][barIdx].bollN != IndicatorCalculator.BollPeriod[interval]
                    || bars[insID][barIdx].bollQ != IndicatorCalculator.BollWidth[interval])
            {
                double ma = 0.0;
                double md2 = -1.0;
                // A cached simple average for the same period supplies the middle line directly,
                // without rescanning closes.
                if (bars[insID][barIdx].MovingAverageByPeriod.ContainsKey(IndicatorCalculator.BollPeriod[interval]))
                {
                    ma = bars[insID][barIdx].MovingAverageByPeriod[IndicatorCalculator.BollPeriod[interval]];
                }
                else
                {
                    int calCBegin = -1;
                    if (barIdx + 1 == IndicatorCalculator.BollPeriod[interval])
                    {
                        calCBegin = 0;
                    }
                    else if (barIdx + 1 > IndicatorCalculator.BollPeriod[interval])
                    {
                        // In the rolling branch, the previous bar's slot 0 is its middle line and
                        // slot 1 is its variance, so lastSum is period times the previous
                        // variance.
                        double lastMD2 = bars[insID][barIdx - 1].boll[0];
                        double lastSum = IndicatorCalculator.BollPeriod[interval] * bars[insID][barIdx - 1].boll[1];
                        if (lastMD2 > 0 && bars[insID][barIdx - 1].bollN == IndicatorCalculator.BollPeriod[interval] && bars[insID][barIdx - 1].bollQ == IndicatorCalculator.BollWidth[interval])
                        {
                            double ol1c = bars[insID][barIdx - IndicatorCalculator.BollPeriod[interval]].ClosePrice;
                            double ccd = bars[insID][barIdx].ClosePrice;
                            ma = lastMD2 + (ccd - ol1c) / IndicatorCalculator.BollPeriod[interval];
                            // Updates the variance without a rescan: period times the variance
                            // gains the new close squared minus the dropped close squared, plus
                            // period times (old mean squared minus new mean squared). Example with
                            // period 3: closes 10, 11 and 12 give mean 11 and variance 0.667; a
                            // new close of 14 gives mean 12.333 and (2 + 24 * 4 + 3 * 23.333 *
                            // -1.333) / 3 = 1.556, matching the variance of 11, 12 and 14.
                            md2 = (lastSum + (ccd + ol1c) * (ccd - ol1c) + IndicatorCalculator.BollPeriod[interval] * (lastMD2 + ma) * (lastMD2 - ma)) / IndicatorCalculator.BollPeriod[interval];
                        }
                        else
                        {
                            calCBegin = barIdx - IndicatorCalculator.BollPeriod[interval] + 1;
                        }
                    }

                    // Full scan computing the population variance as the mean of squares minus the
                    // squared mean. Before period bars exist, calCBegin stays -1 and ma stays 0,
                    // so nothing is stored.
                    if (calCBegin >= 0)
                    {
                        md2 = 0.0;
                        double sum = 0.0;
                        for (int i = calCBegin; i <= barIdx; i++)
                        {
                            double c = bars[insID][i].ClosePrice;
                            sum += c;
                            md2 += Math.Pow(c, 2);
                        }
                        ma = sum / IndicatorCalculator.BollPeriod[interval];
                        md2 -= IndicatorCalculator.BollPeriod[interval] * Math.Pow(ma, 2);
                        md2 /= IndicatorCalculator.BollPeriod[interval];
                    }
                }
                if (ma > 0.0)
                {
                    // Clamping md2 at zero keeps Math.Sqrt from returning NaN.
                    if (md2 < 0.0)
                    {
                        md2 = 0.0;
                    }
                    // The bands sit BollWidth standard deviations either side of the middle; for
                    // example, width 2 with variance 1.556 gives about 12.333 plus or minus 2.495.
                    double tmpMD = IndicatorCalculator.BollWidth[interval] * Math.Sqrt(md2);
                    up = ma + tmpMD;
                    down = ma - tmpMD;

                    bars[insID][barIdx].bollN = IndicatorCalculator.BollPeriod[interval];
                    bars[insID][barIdx].bollQ = IndicatorCalculator.BollWidth[interval];
                    bars[insID][barIdx].boll[0] = ma;
                    bars[insID][barIdx].boll[1] = md2;
                    bars[insID][barIdx].boll[2] = up;
                    bars[insID][barIdx].boll[3] = down;
                }
            }
            else
            {
                up = bars[insID][barIdx].boll[2];
                down = bars[insID][barIdx].boll[3];
            }
            // Both bands are applied only when they were computed or cached; unlike the MA
            // overlays, both bounds can move in one call.
            if (up > 0.0 && down < 1000000.0)
            {
                if (up > bars[insID][barIdx].mainH)
                {
                    bars[insID][barIdx].mainH = up;
                }
                if (down < bars[insID][barIdx].mainL)
                {
                    bars[insID][barIdx].mainL = down;
                }
            }
        }
        /// <summary>
        /// 计算主图BBIBoll指标。
        /// </summary>
        void ApplyBbiBollingerBands(string insID, string interval, int barIdx)
        {
            double up = 0.0;
            double down = 1000000.0;

            // Builds bands around the bar's BBI value: the spread is BbibollWidth standard
            // deviations of the BBI values over the last BbibollPeriod bars. bbiboll stores the
            // window mean, the variance, the upper band and the lower band, and bbibollM and
            // bbibollQ record the period and width. A missing BBI entry, an unset slot 0 or a
            // parameter mismatch forces recomputation.
            if (!bars[insID][barIdx].BbiByParams.ContainsKey(IndicatorCalculator.BbiBollPeriods[interval])
                || bars[insID][barIdx].bbiboll[0] <= 0 || bars[insID][barIdx].bbibollM != IndicatorCalculator.BbibollPeriod[interval]
                    || bars[insID][barIdx].bbibollQ != IndicatorCalculator.BbibollWidth[interval])
            {
                double bbi;
                if (bars[insID][barIdx].BbiByParams.ContainsKey(IndicatorCalculator.BbiBollPeriods[interval]))
                {
                    bbi = bars[insID][barIdx].BbiByParams[IndicatorCalculator.BbiBollPeriods[interval]];
                }
                else
                {
                    // AverageEma supplies the BBI from the configured period set when the bar has
                    // none cached.
                    bbi = AverageEma(insID, barIdx, IndicatorCalculator.BbiBollPeriods[interval], bars[insID][barIdx].ClosePrice);
                }
                if (bbi > 0.0)
                {
                    if (!bars[insID][barIdx].BbiByParams.ContainsKey(IndicatorCalculator.BbiBollPeriods[interval]))
                    {
                        bars[insID][barIdx].BbiByParams.Add(IndicatorCalculator.BbiBollPeriods[interval], bbi);
                    }
                    else
                    {
                        bars[insID][barIdx].BbiByParams[IndicatorCalculator.BbiBollPeriods[interval]] = bbi;
                    }
                    int nM1 = IndicatorCalculator.BbiBollPeriods[interval][0];
                    int nM2 = IndicatorCalculator.BbiBollPeriods[interval][1];
                    int nM3 = IndicatorCalculator.BbiBollPeriods[interval][2];
                    int nM4 = IndicatorCalculator.BbiBollPeriods[interval][3];
                    // The warm-up threshold uses the longest of the four BBI periods; the window must
                    // also hold BbibollPeriod bars.
                    int cal = NumberHelper.Max(nM1, nM2);
                    cal = NumberHelper.Max(cal, nM3);
                    cal = NumberHelper.Max(cal, nM4);

                    double ma = 0.0;
                    double md2 = 0.0;

                    // The window is used only once barIdx + 1 reaches cal + BbibollPeriod - 1;
                    // with cal 24 and BbibollPeriod 10, the first qualifying bar is barIdx 32.
                    if ((barIdx + 1) >= cal + IndicatorCalculator.BbibollPeriod[interval] - 1)
                    {
                        double sum = 0.0;
                        for (int j = barIdx - IndicatorCalculator.BbibollPeriod[interval] + 1; j <= barIdx; j++)
                        {
                            double rbbi;
                            if (bars[insID][j].BbiByParams.ContainsKey(IndicatorCalculator.BbiBollPeriods[interval]))
                            {
                                rbbi = bars[insID][j].BbiByParams[IndicatorCalculator.BbiBollPeriods[interval]];
                            }
                            else
                            {
                                // A bar in the window without a cached BBI gets one computed and
                                // stored here, whatever its value, so later windows reuse it.
                                rbbi = AverageEma(insID, j, IndicatorCalculator.BbiBollPeriods[interval], bars[insID][j].ClosePrice);
                            }
                            if (!bars[insID][j].BbiByParams.ContainsKey(IndicatorCalculator.BbiBollPeriods[interval]))
                            {
                                bars[insID][j].BbiByParams.Add(IndicatorCalculator.BbiBollPeriods[interval], rbbi);
                            }
                            else
                            {
                                bars[insID][j].BbiByParams[IndicatorCalculator.BbiBollPeriods[interval]] = rbbi;
                            }

                            sum += rbbi;
                            md2 += Math.Pow(rbbi, 2);
                        }
                        // Population variance of the window's BBI values, clamped at zero before
                        // the square root.
                        ma = sum / IndicatorCalculator.BbibollPeriod[interval];
                        md2 -= IndicatorCalculator.BbibollPeriod[interval] * Math.Pow(ma, 2);
                        md2 /= IndicatorCalculator.BbibollPeriod[interval];
                        if (md2 < 0)
                        {
                            md2 = 0;
                        }
                    }

                    // ma stays 0 before the window qualifies, so nothing is written to bbiboll and
                    // the sentinels leave the range unchanged, even though the current bar's BBI
                    // was already cached above.
                    if (ma > 0.0)
                    {
                        bars[insID][barIdx].bbibollM = IndicatorCalculator.BbibollPeriod[interval];
                        bars[insID][barIdx].bbibollQ = IndicatorCalculator.BbibollWidth[interval];

                        double tm = IndicatorCalculator.BbibollWidth[interval] * Math.Sqrt(md2);
                        // The band centre is the current bbi, not the window mean stored in slot
                        // 0.
                        up = bbi + tm;
                        down = bbi - tm;

                        bars[insID][barIdx].bbiboll[0] = ma;
                        bars[insID][barIdx].bbiboll[1] = md2;
                        bars[insID][barIdx].bbiboll[2] = up;
                        bars[insID][barIdx].bbiboll[3] = down;
                    }
                }
            }
            else
            {
                up = bars[insID][barIdx].bbiboll[2];
                down = bars[insID][barIdx].bbiboll[3];
            }

            if (up > 0.0 && down < 1000000.0)
            {
                if (up > bars[insID][barIdx].mainH)
                {
                    bars[insID][barIdx].mainH = up;
                }
                if (down < bars[insID][barIdx].mainL)
                {
                    bars[insID][barIdx].mainL = down;
                }
            }

        }
    }
}
