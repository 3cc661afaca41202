/*
 * Computes oscillator-type indicators (CCI, rate of change, on-balance volume, accumulative swing
 * index, RSI and bias) for the bars of a symbol's series, and draws onto chart panels. All state
 * lives in shared static lookups keyed by symbol: BarSeries holds the bars, and each bar caches
 * per-period moving averages and indicator values. Each Update method fills a bar at most once and
 * often rolls a value forward from the previous bar's cache. Each RecalculateLast or UpdateLast
 * method overwrites the newest bar from a live price. Methods returning bool report whether
 * MaxIndicatorValues or MinIndicatorValues was widened, and those lookups must already hold "cci",
 * "roc", "rsi" and "bias" entries for the symbol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using CTPUI;
using Common;

namespace TechnicalIndicators
{
    internal partial class IndicatorCalculator
    {
        /// <summary>
        /// Computes the CCI for the bar at index once for the symbol's CCI period; a bar that
        /// already holds one is left alone and false is returned. The deviation term is the mean of
        /// signed (moving average − close) over the last period bars. It is taken from this bar's
        /// cache, rolled forward from the previous bar, or summed afresh, and any moving averages
        /// computed along the way are cached on their bars. Returns true only when trackRange is
        /// set and the new value widens the symbol's global CCI range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool UpdateCci(string symbol, int index, bool trackRange)
        {
            bool rangeChanged = false;
            // Per-bar "cci" extremes are dropped before the value is computed, and nothing in this
            // method writes them back.
            if (!BarSeries[symbol][index].CciByPeriod.ContainsKey(CciPeriods[symbol]))
            {
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("cci"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("cci");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("cci"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("cci");
                }
                // 1000000 acts as "no deviation yet". It stays in place when there are too few
                // bars, and the check further down then stores no CCI. dt_cal records whether a
                // freshly found deviation must be cached in MdByPeriod.
                double s_md = 1000000;
                bool dt_cal = true;
                if (BarSeries[symbol][index].MdByPeriod.ContainsKey(CciPeriods[symbol]))
                {
                    s_md = BarSeries[symbol][index].MdByPeriod[CciPeriods[symbol]];
                    dt_cal = false;
                }
                else
                {
                    Int32 dt_start = -1;

                    // The first bar with a full deviation window is index 2×period−2. Its oldest
                    // window bar, index−period+1, is then period−1, the first bar whose moving
                    // average spans period bars. With period 14 that is index 26, window 13..26.
                    // Earlier bars leave dt_start at −1.
                    if (index + 1 == (2 * CciPeriods[symbol] - 1))
                    {
                        dt_start = index - CciPeriods[symbol] + 1;
                    }
                    else if (index + 1 > (2 * CciPeriods[symbol] - 1))
                    {
                        // Rolling path: the term for the new bar is added and the term for bar
                        // index−period, which leaves the window, is removed, each divided by
                        // period. For example, with period 3, previous mean 2, leaving term 1 and
                        // new term 4, the result is 2 + (4 − 1)/3 = 3. This path reads the moving
                        // average cached on bar index−period directly, so it must exist.
                        if (BarSeries[symbol][index - 1].MdByPeriod.ContainsKey(CciPeriods[symbol]))
                        {
                            s_md = BarSeries[symbol][index - 1].MdByPeriod[CciPeriods[symbol]];
                            Double diff_out = BarSeries[symbol][index - CciPeriods[symbol]].MovingAverageByPeriod[CciPeriods[symbol]] - BarSeries[symbol][index - CciPeriods[symbol]].Close;

                            double val_ma = 0;

                            if (BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(CciPeriods[symbol]))
                            {
                                val_ma = BarSeries[symbol][index].MovingAverageByPeriod[CciPeriods[symbol]];
                            }
                            else
                            {
                                val_ma = CalculateSma(symbol, index, CciPeriods[symbol], BarSeries[symbol][index].Close);
                                // Caching this bar's moving average here lets the CCI formula
                                // below read it from the bar.
                                BarSeries[symbol][index].MovingAverageByPeriod.Add(CciPeriods[symbol], val_ma);
                            }
                            double diff_in = val_ma - BarSeries[symbol][index].Close;

                            s_md += (diff_in - diff_out) / CciPeriods[symbol];
                        }
                        else
                        {
                            // The previous bar has no cached deviation, so the whole window is
                            // summed from scratch instead.
                            dt_start = index - CciPeriods[symbol] + 1;
                        }
                    }
                    if (dt_start >= 0)
                    {
                        s_md = 0;
                        // Sums the signed (MA − close) term across the window, taking each bar's
                        // MA from its cache or computing and caching it. The total is divided by
                        // period afterwards.
                        for (Int32 barIndex = dt_start; barIndex <= index; barIndex++)
                        {
                            double val_ma2 = 0;
                            bool cal_ma = true;
                            {
                                if (BarSeries[symbol][barIndex].MovingAverageByPeriod.ContainsKey(CciPeriods[symbol]))
                                {
                                    val_ma2 = BarSeries[symbol][barIndex].MovingAverageByPeriod[CciPeriods[symbol]];
                                    cal_ma = false;
                                }
                                else
                                {
                                    val_ma2 = CalculateSma(symbol, barIndex, CciPeriods[symbol], BarSeries[symbol][barIndex].Close);
                                }

                                if (cal_ma)
                                {
                                    if (!BarSeries[symbol][barIndex].MovingAverageByPeriod.ContainsKey(CciPeriods[symbol]))
                                    {
                                        BarSeries[symbol][barIndex].MovingAverageByPeriod.Add(CciPeriods[symbol], val_ma2);
                                    }
                                    else
                                    {
                                        BarSeries[symbol][barIndex].MovingAverageByPeriod[CciPeriods[symbol]] = val_ma2;
                                    }
                                }
                            }

                            s_md += (val_ma2 - BarSeries[symbol][barIndex].Close);
                        }
                        s_md /= CciPeriods[symbol];
                    }
                }

                // This block runs only when a deviation was found or computed. With the sentinel
                // still in place, no CCI is stored and the returned flag stays false.
                if (s_md < 1000000)
                {
                    if (dt_cal)
                    {
                        if (!BarSeries[symbol][index].MdByPeriod.ContainsKey(CciPeriods[symbol]))
                        {
                            BarSeries[symbol][index].MdByPeriod.Add(CciPeriods[symbol], s_md);
                        }
                        else
                        {
                            BarSeries[symbol][index].MdByPeriod[CciPeriods[symbol]] = s_md;
                        }
                    }

                    // The typical price here is high + low − close. Example: high 10, low 8 and
                    // close 9 give 9; with MA 8.7 and deviation 2, CCI = (9 − 8.7)/(2 × 0.015) =
                    // 10.
                    double m_tp = BarSeries[symbol][index].High + BarSeries[symbol][index].Low - BarSeries[symbol][index].Close;
                    double cci;
                    // A zero divisor is avoided. The previous bar's CCI is carried forward if
                    // present. Otherwise the value is 100, 0 or 50, depending on whether the close
                    // is above, below or equal to DayOpen.
                    if (s_md != 0)
                    {
                        //cci
                        cci = (m_tp - BarSeries[symbol][index].MovingAverageByPeriod[CciPeriods[symbol]]) / (s_md * 0.015);
                    }
                    else
                    {
                        if (index > 0 && BarSeries[symbol][index - 1].CciByPeriod.ContainsKey(CciPeriods[symbol]))
                        {
                            cci = BarSeries[symbol][index - 1].CciByPeriod[CciPeriods[symbol]];
                        }
                        else if (BarSeries[symbol][index].Close > DayOpen[symbol])
                        {
                            cci = 100;
                        }
                        else if (BarSeries[symbol][index].Close < DayOpen[symbol])
                        {
                            cci = 0;
                        }
                        else
                        {
                            cci = 50;
                        }
                    }
                    // Add is used rather than assignment because the guard at the top has already
                    // ensured the key is absent.
                    BarSeries[symbol][index].CciByPeriod.Add(CciPeriods[symbol], cci);
                    if (trackRange)
                    {
                        if (cci > MaxIndicatorValues[symbol]["cci"])
                        {
                            rangeChanged = true;
                            MaxIndicatorValues[symbol]["cci"] = cci;
                        }
                        if (cci < MinIndicatorValues[symbol]["cci"])
                        {
                            rangeChanged = true;
                            MinIndicatorValues[symbol]["cci"] = cci;
                        }
                    }
                    //CCI
                }
            }
            return rangeChanged;
        }
        /// <summary>
        /// Recomputes the existing CCI of the bar at index from a live close, high and low; it does
        /// nothing and returns false unless the bar already holds a CCI. The deviation is summed
        /// afresh over the window rather than rolled. The bar's MA, deviation and CCI are all
        /// overwritten, and the global range is always checked, not only when a flag asks for it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool RecalculateLastCci(string symbol, int index, double close, double high, double low)
        {
            bool rangeChanged = false;
            if (BarSeries[symbol][index].CciByPeriod.ContainsKey(CciPeriods[symbol]))
            {
                int pos = index - CciPeriods[symbol] + 1;
                double deviationSum = 0;
                // Earlier window bars contribute their cached MA and stored close; only the last
                // bar uses the live close. Their MAs are read directly, so they must already be
                // cached.
                for (; pos <= index; pos++)
                {
                    double maValue;
                    double closeValue;
                    if (pos < index)
                    {
                        maValue = BarSeries[symbol][pos].MovingAverageByPeriod[CciPeriods[symbol]];
                        closeValue = BarSeries[symbol][pos].Close;
                    }
                    else
                    {
                        // The last bar's MA is rolled from the previous bar's by adding the live
                        // close and dropping the close of bar pos−period, which leaves the window.
                        // Example: period 3, previous MA 10, live close 12 and leaving close 9
                        // give 10 + (12 − 9)/3 = 11.
                        maValue = BarSeries[symbol][pos - 1].MovingAverageByPeriod[CciPeriods[symbol]];
                        double delta = close - BarSeries[symbol][pos - CciPeriods[symbol]].Close;
                        maValue += delta / CciPeriods[symbol];
                        if (!BarSeries[symbol][pos].MovingAverageByPeriod.ContainsKey(CciPeriods[symbol]))
                        {
                            BarSeries[symbol][pos].MovingAverageByPeriod.Add(CciPeriods[symbol], maValue);
                        }
                        else
                        {
                            BarSeries[symbol][pos].MovingAverageByPeriod[CciPeriods[symbol]] = maValue;
                        }
                        closeValue = close;
                    }
                    deviationSum += maValue - closeValue;
                }
                double s_md = deviationSum / CciPeriods[symbol];
                // There is no "not computed" case here, so the deviation is always stored, even
                // when it is zero.
                if (!BarSeries[symbol][index].MdByPeriod.ContainsKey(CciPeriods[symbol]))
                {
                    BarSeries[symbol][index].MdByPeriod.Add(CciPeriods[symbol], s_md);
                }
                else
                {
                    BarSeries[symbol][index].MdByPeriod[CciPeriods[symbol]] = s_md;
                }
                // This uses the same typical-price combination and formula as UpdateCci, but takes
                // the live arguments instead of the bar's stored fields.
                double m_tp = high + low - close;
                double cci;
                if (s_md != 0)
                {
                    //cci
                    cci = (m_tp - BarSeries[symbol][index].MovingAverageByPeriod[CciPeriods[symbol]]) / (s_md * 0.015);
                }
                else
                {
                    // This is the same zero-deviation fallback as in UpdateCci, with the live
                    // close compared against DayOpen.
                    if (index > 0 && BarSeries[symbol][index - 1].CciByPeriod.ContainsKey(CciPeriods[symbol]))
                    {
                        cci = BarSeries[symbol][index - 1].CciByPeriod[CciPeriods[symbol]];
                    }
                    else if (close > DayOpen[symbol])
                    {
                        cci = 100;
                    }
                    else if (close < DayOpen[symbol])
                    {
                        cci = 0;
                    }
                    else
                    {
                        cci = 50;
                    }
                }
                BarSeries[symbol][index].CciByPeriod[CciPeriods[symbol]] = cci;
                if (cci > MaxIndicatorValues[symbol]["cci"])
                {
                    rangeChanged = true;
                    MaxIndicatorValues[symbol]["cci"] = cci;
                }
                if (cci < MinIndicatorValues[symbol]["cci"])
                {
                    rangeChanged = true;
                    MinIndicatorValues[symbol]["cci"] = cci;
                }
                //CCI
            }
            return rangeChanged;
        }
        /// <summary>
        /// Computes the percent rate of change for the bar at index once for the symbol's ROC
        /// period. With fewer than period bars nothing is stored. Returns true only when trackRange
        /// is set and the value widens the global ROC range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool UpdateRoc(string symbol, int index, bool trackRange)
        {
            bool rangeChanged = false;
            if (!BarSeries[symbol][index].RocByPeriod.ContainsKey(RocPeriods[symbol]))
            {
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("roc"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("roc");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("roc"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("roc");
                }
                if (index + 1 >= RocPeriods[symbol])
                {
                    double basePrice;
                    // With more than period bars the base is the close exactly period bars back.
                    // At exactly period bars no such bar exists, so the open of bar 0 stands in.
                    // With period 10, index 9 uses the open of bar 0 and index 10 uses the close
                    // of bar 0.
                    if (index + 1 > RocPeriods[symbol])
                    {
                        basePrice = BarSeries[symbol][index - RocPeriods[symbol]].Close;
                    }
                    else
                    {
                        basePrice = BarSeries[symbol][index - RocPeriods[symbol] + 1].Open;
                    }
                    // Example: base 50 and close 55 give 100 × (55 − 50)/50 = 10.
                    double roc = 100 * (BarSeries[symbol][index].Close - basePrice) / basePrice;
                    BarSeries[symbol][index].RocByPeriod.Add(RocPeriods[symbol], roc);
                    if (trackRange)
                    {
                        if (roc > MaxIndicatorValues[symbol]["roc"])
                        {
                            rangeChanged = true;
                            MaxIndicatorValues[symbol]["roc"] = roc;
                        }
                        if (roc < MinIndicatorValues[symbol]["roc"])
                        {
                            rangeChanged = true;
                            MinIndicatorValues[symbol]["roc"] = roc;
                        }
                    }
                }
            }
            return rangeChanged;
        }
        /// <summary>
        /// Overwrites an existing ROC on the bar at index, using a live price in place of the bar's
        /// close; the base is chosen as in UpdateRoc. It does nothing unless the bar already has a
        /// ROC, and the global range is always checked.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool RecalculateLastRoc(string symbol, int index, double price)
        {
            bool rangeChanged = false;
            if (BarSeries[symbol][index].RocByPeriod.ContainsKey(RocPeriods[symbol]))
            {
                double basePrice;
                if (index + 1 > RocPeriods[symbol])
                {
                    basePrice = BarSeries[symbol][index - RocPeriods[symbol]].Close;
                }
                else
                {
                    basePrice = BarSeries[symbol][index - RocPeriods[symbol] + 1].Open;
                }
                double roc = 100 * (price - basePrice) / basePrice;
                BarSeries[symbol][index].RocByPeriod[RocPeriods[symbol]] = roc;
                if (roc > MaxIndicatorValues[symbol]["roc"])
                {
                    rangeChanged = true;
                    MaxIndicatorValues[symbol]["roc"] = roc;
                }
                if (roc < MinIndicatorValues[symbol]["roc"])
                {
                    rangeChanged = true;
                    MinIndicatorValues[symbol]["roc"] = roc;
                }
            }
            return rangeChanged;
        }
        /// <summary>
        /// Writes the sum of the symbol's HalfLifeValues and AlphaValues entries into the profit
        /// field of the series' last bar; nothing else is read or changed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateProfit(string symbol)
        {
            //Real-time profit
            BarSeries[symbol].Last().profit = HalfLifeValues[symbol] + AlphaValues[symbol];
            //Real-time profit
        }
        /// <summary>
        /// Sets the on-balance volume of the last bar from a live price. The previous bar's OBV
        /// gets the volume added when the price is above that bar's close, subtracted when below,
        /// and left unchanged when equal. BarCounts2[symbol] is used as the bar count, so index
        /// BarCounts2−2 must be the bar before Last(). Example: previous OBV 500, volume 120 and a
        /// price above the previous close give 620.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateLastObv(string symbol, double price)
        {
            //OBV
            Int32 volume = NumberHelper.GetAbsoluteInt(BarSeries[symbol].Last().Volume);
            Int32 obv_l;
            Int32 change = 0;
            if (BarCounts2[symbol] > 1)
            {
                obv_l = BarSeries[symbol][BarCounts2[symbol] - 2].OnBalanceVolume;
                if (price > BarSeries[symbol][BarCounts2[symbol] - 2].Close)
                {
                    change = volume;
                }
                else if (price < BarSeries[symbol][BarCounts2[symbol] - 2].Close)
                {
                    change = -volume;
                }
            }
            else
            {
                // With no earlier bar, the running total starts at 0 and the price is compared
                // with the bar's own open.
                obv_l = 0;
                if (price > BarSeries[symbol].Last().Open)
                {
                    change = volume;
                }
                else if (price < BarSeries[symbol].Last().Open)
                {
                    change = -volume;
                }
            }
            BarSeries[symbol].Last().OnBalanceVolume = obv_l + change;
            //OBV
        }
        /// <summary>
        /// Applies the same on-balance volume rule to the bar at index, using its stored close. It
        /// reads the previous bar's OnBalanceVolume directly, so bars must be handled in ascending
        /// index order for the running total to be right.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void UpdateObv(string symbol, int index)
        {
            //OBV
            double close = BarSeries[symbol][index].Close;
            Int32 volume = NumberHelper.GetAbsoluteInt(BarSeries[symbol][index].Volume);
            Int32 obv_l;
            Int32 change = 0;
            if (index > 0)
            {
                obv_l = BarSeries[symbol][index - 1].OnBalanceVolume;
                if (close > BarSeries[symbol][index - 1].Close)
                {
                    change = volume;
                }
                else if (close < BarSeries[symbol][index - 1].Close)
                {
                    change = -volume;
                }
            }
            else
            {
                obv_l = 0;
                if (close > BarSeries[symbol][index].Open)
                {
                    change = volume;
                }
                else if (close < BarSeries[symbol][index].Open)
                {
                    change = -volume;
                }
            }
            BarSeries[symbol][index].OnBalanceVolume = obv_l + change;
            //OBV
        }
        /// <summary>
        /// Updates the last bar's accumulative swing index from a live price by adding this bar's
        /// swing index to the previous bar's accumulated value. When BarCounts2 shows fewer than
        /// two bars, the value is reset to 0 instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateLastSwingIndex(string symbol, double price)
        {
            //ASI
            if (BarCounts2[symbol] < 2)
            {
                BarSeries[symbol].Last().AccumulativeSwingIndex = 0;
                return;
            }
            double open = BarSeries[symbol].Last().Open;
            double high = BarSeries[symbol].Last().High;
            double low = BarSeries[symbol].Last().Low;
            double prevOpen = BarSeries[symbol][BarCounts2[symbol] - 2].Open;
            double prevClose = BarSeries[symbol][BarCounts2[symbol] - 2].Close;
            double highDiff = NumberHelper.Abs(high - prevClose);
            double lowDiff = NumberHelper.Abs(low - prevClose);
            double range = NumberHelper.Abs(high - low);
            double prevBody = NumberHelper.Abs(prevClose - prevOpen);
            double swingRange;
            // swingRange follows whichever of highDiff, lowDiff and range is strictly largest;
            // ties fall through to the last branch. Example: previous open 10 and close 11, high
            // 13 and low 10.5 give highDiff 2, lowDiff 0.5 and range 2.5. The range branch
            // applies, giving 2.5 + 0.25 × 1 = 2.75.
            if (highDiff > lowDiff && highDiff > range)
            {
                swingRange = highDiff - lowDiff * 0.5 + prevBody * 0.25;
            }
            else if (lowDiff > range && lowDiff > highDiff)
            {
                swingRange = lowDiff - highDiff * 0.5 + prevBody * 0.25;
            }
            else
            {
                swingRange = range + prevBody * 0.25;
            }
            // Continuing the example with open 11 and price 12.5, the numerator is 1.5 + 0.25 × 1
            // + 0.5 × 1.5 = 2.5.
            double numerator = price - prevClose + 0.25 * (prevClose - prevOpen) + 0.5 * (price - open);
            double swingIndex;
            // A zero swingRange contributes 0, so the accumulated value carries over unchanged.
            if (swingRange != 0)
            {
                // This is evaluated left to right as ((50 × numerator) / swingRange) ×
                // Max(highDiff, lowDiff). In the example, 50 × 2.5 / 2.75 ≈ 45.45 before the last
                // factor.
                swingIndex = 50 * numerator / swingRange * Max(highDiff, lowDiff);
            }
            else
            {
                swingIndex = 0;
            }
            BarSeries[symbol].Last().AccumulativeSwingIndex = BarSeries[symbol][BarCounts2[symbol] - 2].AccumulativeSwingIndex + swingIndex;
            //ASI
        }
        /// <summary>
        /// Runs the same swing-index calculation for the bar at index, using its stored close; bar
        /// 0 gets 0. It reads the previous bar's accumulated value, so it must run in ascending
        /// index order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void UpdateSwingIndex(string symbol, int index)
        {
            double close = BarSeries[symbol][index].Close;
            if (index < 1)
            {
                BarSeries[symbol][index].AccumulativeSwingIndex = 0;
                return;
            }
            //ASI
            double open = BarSeries[symbol][index].Open;
            double high = BarSeries[symbol][index].High;
            double low = BarSeries[symbol][index].Low;
            double prevOpen = BarSeries[symbol][index - 1].Open;
            double prevClose = BarSeries[symbol][index - 1].Close;
            double highDiff = NumberHelper.Abs(high - prevClose);
            double lowDiff = NumberHelper.Abs(low - prevClose);
            double range = NumberHelper.Abs(high - low);
            double prevBody = NumberHelper.Abs(prevClose - prevOpen);
            double swingRange;
            if (highDiff > lowDiff && highDiff > range)
            {
                swingRange = highDiff - lowDiff * 0.5 + prevBody * 0.25;
            }
            else if (lowDiff > range && lowDiff > highDiff)
            {
                swingRange = lowDiff - highDiff * 0.5 + prevBody * 0.25;
            }
            else
            {
                swingRange = range + prevBody * 0.25;
            }
            double numerator = close - prevClose + 0.25 * (prevClose - prevOpen) + 0.5 * (close - open);
            double swingIndex;
            if (swingRange != 0)
            {
                swingIndex = 50 * numerator / swingRange * Max(highDiff, lowDiff);
            }
            else
            {
                swingIndex = 0;
            }
            BarSeries[symbol][index].AccumulativeSwingIndex = BarSeries[symbol][index - 1].AccumulativeSwingIndex + swingIndex;
            //ASI
        }
        /// <summary>
        /// For each positive period in RsiPeriods[symbol] not yet on the bar, stores {gain, loss,
        /// rsi}. Gain and loss are plain sums of the up and down close moves over the last period
        /// bars, and rsi = 100 × gain/(gain + loss). The highest and lowest new RSI across periods
        /// become this bar's "rsi" high and low. Returns true only when trackRange is set and they
        /// widen the global RSI range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool UpdateRsi(string symbol, int index, bool trackRange)
        {
            bool rangeChanged = false;
            int periodCount = RsiPeriods[symbol].Length;
            if (periodCount > 0)
            {
                double maxRsi = -1;
                double minRsi = 1000000;
                bool anyComputed = false;
                for (int p = 0; p < periodCount; p++)
                {
                    int period = RsiPeriods[symbol][p];
                    if (period > 0 && !BarSeries[symbol][index].RsiByPeriod.ContainsKey(period))
                    {
                        anyComputed = true;
                        // −1 marks "not available". When index+1 < period nothing replaces these
                        // values, and the check below stores nothing for that period.
                        double gain = -1;
                        double loss = -1;
                        double rsi = -1;
                        Int32 startIndex = -1;
                        // The first full window ends at index period−1 and starts at bar 0, whose
                        // move is measured as close − open.
                        if (index + 1 == period)
                        {
                            startIndex = 0;
                        }
                        else if (index + 1 > period)
                        {
                            // Rolling path: the previous bar's sums are shifted by one bar, adding
                            // this bar's move and removing the move of bar index−period, which
                            // leaves the window.
                            if (BarSeries[symbol][index - 1].RsiByPeriod.ContainsKey(period))
                            {
                                double[] previous = BarSeries[symbol][index - 1].RsiByPeriod[period];
                                if (previous.Length >= 2)
                                {

                                    gain = BarSeries[symbol][index - 1].RsiByPeriod[period][0];
                                    loss = BarSeries[symbol][index - 1].RsiByPeriod[period][1];
                                    double diff = BarSeries[symbol][index].Close - BarSeries[symbol][index - 1].Close;
                                    if (diff > 0)
                                    {
                                        gain += diff;
                                    }
                                    else if (diff < 0)
                                    {
                                        loss += -diff;
                                    }
                                    // The leaving bar's move is measured against its predecessor's
                                    // close, or against its own open when it is bar 0. This is the
                                    // same rule the full sum uses, so rolled and fresh sums agree;
                                    // for example, with period 3 at index 3 the leaving bar is 0
                                    // and its move is close − open.
                                    if (index > period)
                                    {
                                        diff = BarSeries[symbol][index - period].Close - BarSeries[symbol][index - period - 1].Close;
                                    }
                                    else
                                    {
                                        diff = BarSeries[symbol][index - period].Close - BarSeries[symbol][index - period].Open;
                                    }
                                    if (diff > 0)
                                    {
                                        gain -= diff;
                                    }
                                    else if (diff < 0)
                                    {
                                        loss -= -diff;
                                    }
                                    if (gain + loss > 0)
                                    {
                                        // Example: gain 6 and loss 2 give 100 × 6/8 = 75.
                                        rsi = 100 * gain / (gain + loss);
                                    }
                                    else
                                    {
                                        // When the window has no moves at all, the previous bar's
                                        // RSI is carried over.
                                        rsi = BarSeries[symbol][index - 1].RsiByPeriod[period][2];
                                    }
                                }
                                else
                                {
                                    // The previous entry is too short to hold both sums, so the
                                    // window is summed afresh.
                                    startIndex = index - period + 1;
                                }
                            }
                            else
                            {
                                startIndex = index - period + 1;
                            }
                        }
                        if (startIndex >= 0)
                        {
                            gain = 0;
                            loss = 0;
                            for (int pos = startIndex; pos <= index; pos++)
                            {
                                double diff;
                                if (pos > 0)
                                {
                                    diff = BarSeries[symbol][pos].Close - BarSeries[symbol][pos - 1].Close;
                                }
                                else
                                {
                                    diff = BarSeries[symbol][pos].Close - BarSeries[symbol][pos].Open;
                                }
                                if (diff > 0)
                                {
                                    gain += diff;
                                }
                                else if (diff < 0)
                                {
                                    loss += -diff;
                                }
                            }
                            if (gain + loss > 0)
                            {
                                rsi = 100 * gain / (gain + loss);
                            }
                            else
                            {
                                // In a flat, freshly summed window, the previous bar's RSI is used
                                // if there is one. Otherwise the value is 100, 0 or 50 depending
                                // on how the close compares with DayOpen.
                                if (index > 0 && BarSeries[symbol][index - 1].RsiByPeriod.ContainsKey(period))
                                {
                                    rsi = BarSeries[symbol][index - 1].RsiByPeriod[period][2];
                                }
                                else if (BarSeries[symbol][index].Close > DayOpen[symbol])
                                {
                                    rsi = 100;
                                }
                                else if (BarSeries[symbol][index].Close < DayOpen[symbol])
                                {
                                    rsi = 0;
                                }
                                else
                                {
                                    rsi = 50;
                                }
                            }
                        }
                        // A period is stored only when all three values are non-negative, so one
                        // still at its −1 sentinels is skipped. Add is used because the key was
                        // checked to be absent above.
                        if (gain >= 0 && loss >= 0 && rsi >= 0)
                        {
                            BarSeries[symbol][index].RsiByPeriod.Add(period, new double[3] { gain, loss, rsi });

                            if (rsi > maxRsi)
                            {
                                maxRsi = rsi;
                            }
                            if (rsi < minRsi)
                            {
                                minRsi = rsi;
                            }
                        }
                    }
                }
                // The per-bar "rsi" high and low reflect only the periods computed in this call.
                // If periods were attempted but none stored, the entries are removed; if every
                // period was already cached, they are left as they were.
                if (maxRsi >= 0 && minRsi < 1000000)
                {
                    if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("rsi"))
                    {
                        BarSeries[symbol][index].IndicatorHighs.Add("rsi", maxRsi);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorHighs["rsi"] = maxRsi;
                    }
                    if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("rsi"))
                    {
                        BarSeries[symbol][index].IndicatorLows.Add("rsi", minRsi);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorLows["rsi"] = minRsi;
                    }
                    if (trackRange)
                    {
                        if (maxRsi > MaxIndicatorValues[symbol]["rsi"])
                        {
                            rangeChanged = true;
                            MaxIndicatorValues[symbol]["rsi"] = maxRsi;
                        }
                        if (minRsi < MinIndicatorValues[symbol]["rsi"])
                        {
                            rangeChanged = true;
                            MinIndicatorValues[symbol]["rsi"] = minRsi;
                        }
                    }
                }
                else if (anyComputed)
                {
                    if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("rsi"))
                    {
                        BarSeries[symbol][index].IndicatorHighs.Remove("rsi");
                    }
                    if (BarSeries[symbol][index].IndicatorLows.ContainsKey("rsi"))
                    {
                        BarSeries[symbol][index].IndicatorLows.Remove("rsi");
                    }
                }
            }
            return rangeChanged;
        }
        /// <summary>
        /// Adjusts the existing RSI sums of the bar at index for a new live price. The move
        /// recorded for previousPrice is taken out of gain or loss and the move for price is put
        /// in, both measured from the previous bar's close (or from the bar's own open for bar 0).
        /// previousPrice must therefore be the price the stored sums last included. Only periods
        /// already present are touched.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool RecalculateLastRsi(string symbol, int index, double previousPrice, double price)
        {
            bool rangeChanged = false;
            int periodCount = RsiPeriods[symbol].Length;
            if (periodCount > 0)
            {
                double maxRsi = 0;
                double minRsi = 1000000;
                bool anyUpdated = false;
                for (int p = 0; p < periodCount; p++)
                {
                    int period = RsiPeriods[symbol][p];
                    if (period > 0 && BarSeries[symbol][index].RsiByPeriod.ContainsKey(period))
                    {
                        double gain = BarSeries[symbol][index].RsiByPeriod[period][0];
                        double loss = BarSeries[symbol][index].RsiByPeriod[period][1];
                        double diff;
                        if (index < 1)
                        {
                            diff = previousPrice - BarSeries[symbol][index].Open;
                        }
                        else
                        {
                            diff = previousPrice - BarSeries[symbol][index - 1].Close;
                        }
                        // Example: previous close 10, stored gain 6 and loss 2, and previousPrice
                        // 11 give gain 5; a new price of 9.5 then gives loss 2.5, so rsi = 100 ×
                        // 5/7.5 ≈ 66.67.
                        if (diff > 0)
                        {
                            gain -= diff;
                        }
                        else if (diff < 0)
                        {
                            loss -= -diff;
                        }

                        if (index < 1)
                        {
                            diff = price - BarSeries[symbol][index].Open;
                        }
                        else
                        {
                            diff = price - BarSeries[symbol][index - 1].Close;
                        }
                        if (diff > 0)
                        {
                            gain += diff;
                        }
                        else if (diff < 0)
                        {
                            loss += -diff;
                        }
                        double rsi;
                        if (gain + loss > 0)
                        {
                            rsi = 100 * gain / (gain + loss);
                        }
                        else
                        {
                            if (index > 0 && BarSeries[symbol][index - 1].RsiByPeriod.ContainsKey(period))
                            {
                                rsi = BarSeries[symbol][index - 1].RsiByPeriod[period][2];
                            }
                            else if (price > DayOpen[symbol])
                            {
                                rsi = 100;
                            }
                            else if (price < DayOpen[symbol])
                            {
                                rsi = 0;
                            }
                            else
                            {
                                rsi = 50;
                            }
                        }
                        BarSeries[symbol][index].RsiByPeriod[period] = new double[3] { gain, loss, rsi };
                        if (rsi > maxRsi)
                        {
                            maxRsi = rsi;
                        }
                        if (rsi < minRsi)
                        {
                            minRsi = rsi;
                        }
                        anyUpdated = true;
                    }
                }
                // When any period was updated, the bar's "rsi" high and low are replaced with this
                // call's extremes and the global range is checked unconditionally.
                if (anyUpdated)
                {
                    if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("rsi"))
                    {
                        BarSeries[symbol][index].IndicatorHighs.Add("rsi", maxRsi);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorHighs["rsi"] = maxRsi;
                    }
                    if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("rsi"))
                    {
                        BarSeries[symbol][index].IndicatorLows.Add("rsi", minRsi);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorLows["rsi"] = minRsi;
                    }
                    if (maxRsi > MaxIndicatorValues[symbol]["rsi"])
                    {
                        rangeChanged = true;
                        MaxIndicatorValues[symbol]["rsi"] = maxRsi;
                    }
                    if (minRsi < MinIndicatorValues[symbol]["rsi"])
                    {
                        rangeChanged = true;
                        MinIndicatorValues[symbol]["rsi"] = minRsi;
                    }
                }
            }
            return rangeChanged;
        }
        /// <summary>
        /// For each positive period in BiasPeriods[symbol] not yet on the bar, stores the percent
        /// distance of the close from its period moving average. The MA comes from the bar's cache
        /// or is computed and cached. The largest and smallest new values become the bar's "bias"
        /// high and low. Returns true only when trackRange is set and they widen the global bias
        /// range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool UpdateBias(string symbol, int index, bool trackRange)
        {
            bool rangeChanged = false;
            int periodCount = BiasPeriods[symbol].Length;
            if (periodCount > 0)
            {
                double maxBias = -1000000;
                double minBias = 1000000;
                bool anyComputed = false;
                for (int p = 0; p < periodCount; p++)
                {
                    int period = BiasPeriods[symbol][p];
                    if (period > 0 && !BarSeries[symbol][index].N_bias.ContainsKey(period))
                    {
                        anyComputed = true;
                        double maValue = -1;
                        bool needStore = true;
                        if (BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(period))
                        {
                            maValue = BarSeries[symbol][index].MovingAverageByPeriod[period];
                            needStore = false;
                        }
                        else
                        {
                            maValue = CalculateSma(symbol, index, period, BarSeries[symbol][index].Close);
                        }
                        // Only a positive MA is used, which keeps the division below from using a
                        // zero or negative base; such periods store nothing and do not cache their
                        // MA.
                        if (maValue > 0)
                        {
                            if (needStore)
                            {
                                if (!BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(period))
                                {
                                    BarSeries[symbol][index].MovingAverageByPeriod.Add(period, maValue);
                                }
                                else
                                {
                                    BarSeries[symbol][index].MovingAverageByPeriod[period] = maValue;
                                }
                            }
                            // Example: close 105 and MA 100 give 100 × 5/100 = 5.
                            double bias = 100 * (BarSeries[symbol][index].Close - maValue) / maValue;
                            BarSeries[symbol][index].N_bias.Add(period, bias);
                            if (bias > maxBias)
                            {
                                maxBias = bias;
                            }
                            if (bias < minBias)
                            {
                                minBias = bias;
                            }
                        }
                    }
                }
                // ±1000000 are "nothing stored" sentinels. The per-bar entries are removed only
                // when some period was attempted without result.
                if (maxBias > -1000000 && minBias < 1000000)
                {
                    if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("bias"))
                    {
                        BarSeries[symbol][index].IndicatorHighs.Add("bias", maxBias);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorHighs["bias"] = maxBias;
                    }
                    if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("bias"))
                    {
                        BarSeries[symbol][index].IndicatorLows.Add("bias", minBias);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorLows["bias"] = minBias;
                    }
                    if (trackRange)
                    {
                        if (maxBias > MaxIndicatorValues[symbol]["bias"])
                        {
                            rangeChanged = true;
                            MaxIndicatorValues[symbol]["bias"] = maxBias;
                        }
                        if (minBias < MinIndicatorValues[symbol]["bias"])
                        {
                            rangeChanged = true;
                            MinIndicatorValues[symbol]["bias"] = minBias;
                        }
                    }
                }
                else if (anyComputed)
                {
                    if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("bias"))
                    {
                        BarSeries[symbol][index].IndicatorHighs.Remove("bias");
                    }
                    if (BarSeries[symbol][index].IndicatorLows.ContainsKey("bias"))
                    {
                        BarSeries[symbol][index].IndicatorLows.Remove("bias");
                    }
                }
            }
            return rangeChanged;
        }
        /// <summary>
        /// For periods already present on the bar, recomputes the MA with CalculateSma using the
        /// live price for this bar, then overwrites both the cached MA and the bias. When any
        /// period was touched, the bar's "bias" high and low and the global range are updated.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool RecalculateLastBias(string symbol, int index, double price)
        {
            bool rangeChanged = false;
            int periodCount = BiasPeriods[symbol].Length;
            if (periodCount > 0)
            {
                double maxBias = -1000000;
                double minBias = 1000000;
                bool anyUpdated = false;
                for (int p = 0; p < periodCount; p++)
                {
                    int period = BiasPeriods[symbol][p];
                    if (period > 0 && BarSeries[symbol][index].N_bias.ContainsKey(period))
                    {
                        double maValue = CalculateSma(symbol, index, period, price);
                        if (!BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(period))
                        {
                            BarSeries[symbol][index].MovingAverageByPeriod.Add(period, maValue);
                        }
                        else
                        {
                            BarSeries[symbol][index].MovingAverageByPeriod[period] = maValue;
                        }
                        double bias = 100 * (price - maValue) / maValue;
                        BarSeries[symbol][index].N_bias[period] = bias;
                        if (bias > maxBias)
                        {
                            maxBias = bias;
                        }
                        if (bias < minBias)
                        {
                            minBias = bias;
                        }
                        anyUpdated = true;
                    }
                }
                if (anyUpdated)
                {
                    if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("bias"))
                    {
                        BarSeries[symbol][index].IndicatorHighs.Add("bias", maxBias);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorHighs["bias"] = maxBias;
                    }
                    if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("bias"))
                    {
                        BarSeries[symbol][index].IndicatorLows.Add("bias", minBias);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorLows["bias"] = minBias;
                    }
                    if (maxBias > MaxIndicatorValues[symbol]["bias"])
                    {
                        rangeChanged = true;
                        MaxIndicatorValues[symbol]["bias"] = maxBias;
                    }
                    if (minBias < MinIndicatorValues[symbol]["bias"])
                    {
                        rangeChanged = true;
                        MinIndicatorValues[symbol]["bias"] = minBias;
                    }
                }
            }
            return rangeChanged;
        }
        /// <summary>
        /// Redraws the instrument shown in a panel, whose code InstrumentCodes gives for
        /// panelIndex; a null or empty code means there is nothing to draw. IsAltLayout[code]
        /// selects RefreshLine over RefreshBars, so the code must be a key there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RefreshSymbol(int panelIndex)
        {
            string code = InstrumentCodes[panelIndex];
            if (string.IsNullOrEmpty(code))
            {
                return;
            }
            if (!IsAltLayout[code])
            {
                RefreshBars(panelIndex);
            }
            else
            {
                RefreshLine(panelIndex);
            }
        }
        /// <summary>
        /// Fills the whole panel with its own background color through a Graphics obtained from
        /// CreateGraphics. Drawing done this way is not kept by the control, so it lasts only until
        /// the panel is next painted.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ClearPanel(int panelIndex)
        {
            Graphics graphics = FormChart.panels[panelIndex].CreateGraphics();
            graphics.Clear(FormChart.panels[panelIndex].BackColor);
        }
        /// <summary>
        /// Draws str in white 10-point Arial, right-aligned so its measured width ends one pixel
        /// left of x, at vertical position y. Example: x 200 and a measured width of 40.6,
        /// truncated to 40, place the text at 159. The Graphics and the font are disposed after
        /// drawing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DrawWhiteLabel(int panelIndex, string str, int x, int y)
        {
            Graphics graphics = FormChart.panels[panelIndex].CreateGraphics();
            Font font = new Font("Arial", 10F);//定义字体
            //获得文字长度
            int txtleng = (int)graphics.MeasureString(str, font).Width;
            PointF location = new PointF(x - txtleng - 1, y);//坐标
            graphics.DrawString(str, font, Brushes.White, location);
            graphics.Dispose();
            font.Dispose();
        }
        /// <summary>
        /// Does the same as DrawWhiteLabel but in black, with the identical right-alignment rule,
        /// font and disposal.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void DrawBlackLabel(int panelIndex, string str, int x, int y)
        {
            Graphics graphics = FormChart.panels[panelIndex].CreateGraphics();
            Font font = new Font("Arial", 10F);//定义字体
            //获得文字长度
            int txtleng = (int)graphics.MeasureString(str, font).Width;
            PointF location = new PointF(x - txtleng - 1, y);//坐标
            graphics.DrawString(str, font, Brushes.Black, location);
            graphics.Dispose();
            font.Dispose();
        }
    }
}
