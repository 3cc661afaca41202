/*
 * Computes per-symbol, per-bar indicator values and stores them in dictionaries on each bar of
 * BarSeries, keyed by the configured period or period set. The values are a smoothed
 * short-minus-long moving-average line, Williams %R, an up/down volume ratio, average true range,
 * and directional movement (+DI, −DI, ADX, ADXR). The Init methods fill a bar's entry only when it
 * is absent; the Update methods recompute the current bar from live price, high or low values and
 * overwrite it. Each Update method, and each Init method called with updateExtremes set, folds the
 * new value into MaxIndicatorValues/MinIndicatorValues and returns true when either bound widened.
 * ComputeAverageTrueRange and ComputeDmiComponents cache true ranges, ATR values and DMI arrays on
 * bars, so later calls on nearby bars read those caches instead of rescanning.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;

namespace TechnicalIndicators
{
    internal partial class IndicatorCalculator
    {
        /// <summary>
        /// Recomputes short and long moving averages through CalculateSma with the given price and
        /// stores both in MovingAverageByPeriod. It then moves DmaValue by the change in their
        /// difference divided by the smoothing count: dma += (difference − dmadif) / smoothing.
        /// Example: dma 2.0, stored dmadif 0.4, new difference 1.0, smoothing 3 gives delta 0.6 and
        /// dma 2.2. The method returns true only when the bar's high or low of difference and dma
        /// widens the symbol's "dma" bounds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateMovingAverage(string symbol, int index, double price)
        {
            bool changed = false;
            double dma = BarSeries[symbol][index].DmaValue;
            // When the stored DmaValue is 1000000.0 or more, nothing is computed or written and
            // the method returns false.
            if (dma < 1000000.0)
            {
                // DmaPeriods[symbol] must hold at least three entries: the short period, the long
                // period, and the smoothing divisor at index 2.
                int shortPeriod = DmaPeriods[symbol][0];
                int longPeriod = DmaPeriods[symbol][1];
                double shortMa = CalculateSma(symbol, index, shortPeriod, price);
                double longMa = CalculateSma(symbol, index, longPeriod, price);
                // Add-or-overwrite keeps exactly one entry per period, so repeated updates of the
                // same bar replace the earlier averages instead of throwing on a duplicate key.
                if (!BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(shortPeriod))
                {
                    BarSeries[symbol][index].MovingAverageByPeriod.Add(shortPeriod, shortMa);
                }
                else
                {
                    BarSeries[symbol][index].MovingAverageByPeriod[shortPeriod] = shortMa;
                }
                if (!BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(longPeriod))
                {
                    BarSeries[symbol][index].MovingAverageByPeriod.Add(longPeriod, longMa);
                }
                else
                {
                    BarSeries[symbol][index].MovingAverageByPeriod[longPeriod] = longMa;
                }
                double difference = shortMa - longMa;
                // dmadif on this same bar holds the difference from the previous call, so repeated
                // updates of one bar add only the change since the last update, not the whole
                // difference again.
                double delta = difference - BarSeries[symbol][index].dmadif;
                int smoothing = DmaPeriods[symbol][2];
                // The division happens in double arithmetic. A smoothing of 0 therefore gives an
                // infinite or NaN DmaValue rather than an exception.
                dma += delta / smoothing;
                BarSeries[symbol][index].dmadif = difference;
                BarSeries[symbol][index].DmaValue = dma;
                // The bar's "dma" high and low span the two values difference and dma. Example:
                // difference 1.0 and dma 2.2 give a high of 2.2 and a low of 1.0.
                double highest = difference;
                double lowest = difference;
                if (dma > highest)
                {
                    highest = dma;
                }
                if (dma < lowest)
                {
                    lowest = dma;
                }
                if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("dma"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Add("dma", highest);
                }
                else
                {
                    BarSeries[symbol][index].IndicatorHighs["dma"] = highest;
                }
                if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("dma"))
                {
                    BarSeries[symbol][index].IndicatorLows.Add("dma", lowest);
                }
                else
                {
                    BarSeries[symbol][index].IndicatorLows["dma"] = lowest;
                }
                // Reading MaxIndicatorValues[symbol]["dma"] requires that key to exist already;
                // the dictionary indexer throws KeyNotFoundException otherwise. The same holds for
                // every bound lookup in this file.
                if (highest > MaxIndicatorValues[symbol]["dma"])
                {
                    changed = true;
                    MaxIndicatorValues[symbol]["dma"] = highest;
                }
                if (lowest < MinIndicatorValues[symbol]["dma"])
                {
                    changed = true;
                    MinIndicatorValues[symbol]["dma"] = lowest;
                }
            }
            return changed;
        }

        /// <summary>
        /// Computes Williams %R for the bar once, when WrByPeriod has no entry for
        /// WrPeriod[symbol]. The window high and low come from the N_lastH/N_lastL cache when both
        /// are present; otherwise the method scans the last WrPeriod bars and caches the result.
        /// The value is 100 − (highest − close) / (highest − lowest) × 100. Example: high 12, low
        /// 8, close 11 gives 100 − 1/4 × 100 = 75.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InitWilliamsR(string symbol, int index, bool updateExtremes)
        {
            bool changed = false;
            if (!BarSeries[symbol][index].WrByPeriod.ContainsKey(WrPeriod[symbol]))
            {
                // The bar's "wr" high and low entries are removed here, and this method does not
                // write them back.
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("wr"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("wr");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("wr"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("wr");
                }
                // These starting values are replaced by any real window high or low. The later
                // check passes only if both values moved off these starts.
                double highest = 0.0;
                double lowest = 1000000.0;
                bool doset = true;
                // Both caches must hold the period. The cached values are then used as they are,
                // and doset stays false so they are not written again.
                if (BarSeries[symbol][index].N_lastH.ContainsKey(WrPeriod[symbol]) && BarSeries[symbol][index].N_lastL.ContainsKey(WrPeriod[symbol]))
                {
                    highest = BarSeries[symbol][index].N_lastH[WrPeriod[symbol]];
                    lowest = BarSeries[symbol][index].N_lastL[WrPeriod[symbol]];
                    doset = false;
                }
                else
                {
                    // When there are fewer than WrPeriod bars up to index, no scan runs, the check
                    // below fails, and the bar gets no %R value.
                    if (index + 1 >= WrPeriod[symbol])
                    {
                        for (int i = index - WrPeriod[symbol] + 1; i <= index; i++)
                        {
                            double high = BarSeries[symbol][i].High;
                            if (high > highest)
                            {
                                highest = high;
                            }
                            double low = BarSeries[symbol][i].Low;
                            if (low < lowest)
                            {
                                lowest = low;
                            }
                        }
                    }
                }
                // Besides short windows, this also rejects windows whose highs are all 0 or below,
                // or whose lows are all 1000000.0 or above. In those cases nothing is stored.
                if (highest > 0.0 && lowest < 1000000.0)
                {
                    if (doset)
                    {
                        if (!BarSeries[symbol][index].N_lastH.ContainsKey(WrPeriod[symbol]))
                        {
                            BarSeries[symbol][index].N_lastH.Add(WrPeriod[symbol], highest);
                        }
                        else
                        {
                            BarSeries[symbol][index].N_lastH[WrPeriod[symbol]] = highest;
                        }
                        if (!BarSeries[symbol][index].N_lastL.ContainsKey(WrPeriod[symbol]))
                        {
                            BarSeries[symbol][index].N_lastL.Add(WrPeriod[symbol], lowest);
                        }
                        else
                        {
                            BarSeries[symbol][index].N_lastL[WrPeriod[symbol]] = lowest;
                        }
                    }
                    double williamsR;
                    // A flat window would divide by zero. In that case the previous bar's %R is
                    // reused, or, without one, a close above DayOpen gives 100 and any other close
                    // gives 0.
                    if (highest != lowest)
                    {
                        williamsR = 100.0 - (highest - BarSeries[symbol][index].Close) / (highest - lowest) * 100.0;
                    }
                    else
                    {
                        if (index > 0 && BarSeries[symbol][index - 1].WrByPeriod.ContainsKey(WrPeriod[symbol]))
                        {
                            williamsR = BarSeries[symbol][index - 1].WrByPeriod[WrPeriod[symbol]];
                        }
                        else
                        {
                            if (BarSeries[symbol][index].Close > DayOpen[symbol])
                            {
                                williamsR = 100.0;
                            }
                            else
                            {
                                if (BarSeries[symbol][index].Close < DayOpen[symbol])
                                {
                                    williamsR = 0.0;
                                }
                                else
                                {
                                    williamsR = 0.0;
                                }
                            }
                        }
                    }
                    // Add cannot collide here, because the outer check confirmed the key is absent
                    // and nothing in between writes WrByPeriod.
                    BarSeries[symbol][index].WrByPeriod.Add(WrPeriod[symbol], williamsR);
                    // With updateExtremes false, the value is stored but the symbol bounds are
                    // untouched and the method returns false.
                    if (updateExtremes)
                    {
                        if (williamsR > MaxIndicatorValues[symbol]["wr"])
                        {
                            changed = true;
                            MaxIndicatorValues[symbol]["wr"] = williamsR;
                        }
                        if (williamsR < MinIndicatorValues[symbol]["wr"])
                        {
                            changed = true;
                            MinIndicatorValues[symbol]["wr"] = williamsR;
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Recomputes the current bar's %R from a live price, and only after InitWilliamsR has
        /// stored one. A price outside the cached window high or low widens it and is written back,
        /// so the extremes carry over to the next tick. Example: cached high 12, low 8, price 13
        /// gives high 13 and %R 100 − 0/5 × 100 = 100. The symbol bounds are always checked; this
        /// method has no updateExtremes flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateWilliamsR(string symbol, int index, double price)
        {
            bool changed = false;
            // InitWilliamsR adds the %R entry only after both N_lastH and N_lastL hold the period,
            // so the two reads below find their keys for any entry that Init created.
            if (BarSeries[symbol][index].WrByPeriod.ContainsKey(WrPeriod[symbol]))
            {
                double highest = BarSeries[symbol][index].N_lastH[WrPeriod[symbol]];
                double lowest = BarSeries[symbol][index].N_lastL[WrPeriod[symbol]];
                if (price > highest)
                {
                    highest = price;
                    if (!BarSeries[symbol][index].N_lastH.ContainsKey(WrPeriod[symbol]))
                    {
                        BarSeries[symbol][index].N_lastH.Add(WrPeriod[symbol], price);
                    }
                    else
                    {
                        BarSeries[symbol][index].N_lastH[WrPeriod[symbol]] = price;
                    }
                }
                if (price < lowest)
                {
                    lowest = price;
                    if (!BarSeries[symbol][index].N_lastL.ContainsKey(WrPeriod[symbol]))
                    {
                        BarSeries[symbol][index].N_lastL.Add(WrPeriod[symbol], price);
                    }
                    else
                    {
                        BarSeries[symbol][index].N_lastL[WrPeriod[symbol]] = price;
                    }
                }
                double williamsR;
                // This uses the same flat-window fallback as InitWilliamsR, but compares the live
                // price, not the stored close, with DayOpen.
                if (highest != lowest)
                {
                    williamsR = 100.0 - (highest - price) / (highest - lowest) * 100.0;
                }
                else
                {
                    if (index > 0 && BarSeries[symbol][index - 1].WrByPeriod.ContainsKey(WrPeriod[symbol]))
                    {
                        williamsR = BarSeries[symbol][index - 1].WrByPeriod[WrPeriod[symbol]];
                    }
                    else
                    {
                        if (price > DayOpen[symbol])
                        {
                            williamsR = 100.0;
                        }
                        else
                        {
                            if (price < DayOpen[symbol])
                            {
                                williamsR = 0.0;
                            }
                            else
                            {
                                williamsR = 0.0;
                            }
                        }
                    }
                }
                // The indexer overwrites the value that Init or an earlier update stored for this
                // bar.
                BarSeries[symbol][index].WrByPeriod[WrPeriod[symbol]] = williamsR;
                if (williamsR > MaxIndicatorValues[symbol]["wr"])
                {
                    changed = true;
                    MaxIndicatorValues[symbol]["wr"] = williamsR;
                }
                if (williamsR < MinIndicatorValues[symbol]["wr"])
                {
                    changed = true;
                    MinIndicatorValues[symbol]["wr"] = williamsR;
                }
            }
            return changed;
        }

        /// <summary>
        /// Computes the volume ratio over the last DipCounts[symbol] bars, once per bar. Each bar's
        /// volume goes to the up, down or flat total by comparing its close with the previous bar's
        /// close; bar 0 compares its close with its own open. The ratio is (up + flat/2) / (down +
        /// flat/2). Example: up 300, down 100, flat 200 gives (300 + 100) / (100 + 100) = 2.0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InitVolumeRatio(string symbol, int index, bool updateExtremes)
        {
            bool changed = false;
            if (!BarSeries[symbol][index].VrByPeriod.ContainsKey(DipCounts[symbol]))
            {
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("vr"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("vr");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("vr"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("vr");
                }
                // With fewer bars than DipCounts up to index, nothing is stored and the method
                // returns false.
                if (index + 1 >= DipCounts[symbol])
                {
                    int upVolume = 0;
                    int downVolume = 0;
                    int flatVolume = 0;
                    // The bucket totals are ints, so the volumes pass through
                    // NumberHelper.GetAbsoluteInt before being added.
                    for (int i = index - DipCounts[symbol] + 1; i <= index; i++)
                    {
                        int volume = NumberHelper.GetAbsoluteInt(BarSeries[symbol][i].Volume);
                        // Given the guard above and a DipCounts of at least 1, i is never
                        // negative, so this branch handles only bar 0, which has no previous
                        // close.
                        if (i <= 0)
                        {
                            if (BarSeries[symbol][i].Close > BarSeries[symbol][i].Open)
                            {
                                upVolume += volume;
                            }
                            else
                            {
                                if (BarSeries[symbol][i].Close < BarSeries[symbol][i].Open)
                                {
                                    downVolume += volume;
                                }
                                else
                                {
                                    flatVolume += volume;
                                }
                            }
                        }
                        else
                        {
                            if (BarSeries[symbol][i].Close > BarSeries[symbol][i - 1].Close)
                            {
                                upVolume += volume;
                            }
                            else
                            {
                                if (BarSeries[symbol][i].Close < BarSeries[symbol][i - 1].Close)
                                {
                                    downVolume += volume;
                                }
                                else
                                {
                                    flatVolume += volume;
                                }
                            }
                        }
                    }
                    double ratio;
                    // The denominator is zero only when both the down and flat totals are zero.
                    // Example: up 500 with down and flat both 0 uses the fallback below.
                    if (downVolume > 0 || flatVolume > 0)
                    {
                        ratio = (upVolume + 0.5 * flatVolume) / (downVolume + 0.5 * flatVolume);
                    }
                    else
                    {
                        // The fallback reuses the previous bar's ratio when it has one. Otherwise
                        // the bar's close against DayOpen picks 4.0 when above, 0.0 when below,
                        // and 2.0 when equal.
                        if (index > 0 && BarSeries[symbol][index - 1].VrByPeriod.ContainsKey(DipCounts[symbol]))
                        {
                            ratio = BarSeries[symbol][index - 1].VrByPeriod[DipCounts[symbol]];
                        }
                        else
                        {
                            if (BarSeries[symbol][index].Close > DayOpen[symbol])
                            {
                                ratio = 4.0;
                            }
                            else
                            {
                                if (BarSeries[symbol][index].Close < DayOpen[symbol])
                                {
                                    ratio = 0.0;
                                }
                                else
                                {
                                    ratio = 2.0;
                                }
                            }
                        }
                    }
                    // Add cannot collide, because the outer check confirmed the key is absent.
                    BarSeries[symbol][index].VrByPeriod.Add(DipCounts[symbol], ratio);
                    if (updateExtremes)
                    {
                        if (ratio > MaxIndicatorValues[symbol]["vr"])
                        {
                            changed = true;
                            MaxIndicatorValues[symbol]["vr"] = ratio;
                        }
                        if (ratio < MinIndicatorValues[symbol]["vr"])
                        {
                            changed = true;
                            MinIndicatorValues[symbol]["vr"] = ratio;
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Recomputes the volume ratio for the current bar with the live price standing in for its
        /// close. Unlike InitVolumeRatio, it runs whenever there are enough bars, whether or not an
        /// entry exists, and it adds or overwrites the entry. The symbol bounds are always checked.
        /// Earlier bars in the window still use their stored closes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateVolumeRatio(string symbol, int index, double price)
        {
            bool changed = false;
            if (index + 1 >= DipCounts[symbol])
            {
                int upVolume = 0;
                int downVolume = 0;
                int flatVolume = 0;
                for (int i = index - DipCounts[symbol] + 1; i <= index; i++)
                {
                    int volume = NumberHelper.GetAbsoluteInt(BarSeries[symbol][i].Volume);
                    double close;
                    // Only the current bar's close is replaced by the live price; every other bar
                    // keeps its stored close.
                    if (i == index)
                    {
                        close = price;
                    }
                    else
                    {
                        close = BarSeries[symbol][i].Close;
                    }
                    // Bar 0 has no previous close, so its close is compared with its own open.
                    // This matches InitVolumeRatio's i <= 0 branch for non-negative i.
                    if (i == 0)
                    {
                        if (close > BarSeries[symbol][i].Open)
                        {
                            upVolume += volume;
                        }
                        else
                        {
                            if (close < BarSeries[symbol][i].Open)
                            {
                                downVolume += volume;
                            }
                            else
                            {
                                flatVolume += volume;
                            }
                        }
                    }
                    else
                    {
                        // For the current bar, the live price is compared with the previous bar's
                        // stored close. Example: previous close 10.0 and price 10.2 count the
                        // current bar's volume as up.
                        if (close > BarSeries[symbol][i - 1].Close)
                        {
                            upVolume += volume;
                        }
                        else
                        {
                            if (close < BarSeries[symbol][i - 1].Close)
                            {
                                downVolume += volume;
                            }
                            else
                            {
                                flatVolume += volume;
                            }
                        }
                    }
                }
                double ratio;
                if (downVolume > 0 || flatVolume > 0)
                {
                    ratio = (upVolume + 0.5 * flatVolume) / (downVolume + 0.5 * flatVolume);
                }
                else
                {
                    if (index > 0 && BarSeries[symbol][index - 1].VrByPeriod.ContainsKey(DipCounts[symbol]))
                    {
                        ratio = BarSeries[symbol][index - 1].VrByPeriod[DipCounts[symbol]];
                    }
                    else
                    {
                        // With no previous ratio, the fallback compares the live price with
                        // DayOpen, giving 4.0, 0.0 or 2.0 as in InitVolumeRatio.
                        if (price > DayOpen[symbol])
                        {
                            ratio = 4.0;
                        }
                        else
                        {
                            if (price < DayOpen[symbol])
                            {
                                ratio = 0.0;
                            }
                            else
                            {
                                ratio = 2.0;
                            }
                        }
                    }
                }
                if (!BarSeries[symbol][index].VrByPeriod.ContainsKey(DipCounts[symbol]))
                {
                    BarSeries[symbol][index].VrByPeriod.Add(DipCounts[symbol], ratio);
                }
                else
                {
                    BarSeries[symbol][index].VrByPeriod[DipCounts[symbol]] = ratio;
                }
                if (ratio > MaxIndicatorValues[symbol]["vr"])
                {
                    changed = true;
                    MaxIndicatorValues[symbol]["vr"] = ratio;
                }
                if (ratio < MinIndicatorValues[symbol]["vr"])
                {
                    changed = true;
                    MinIndicatorValues[symbol]["vr"] = ratio;
                }
            }
            return changed;
        }

        /// <summary>
        /// Returns the simple average of true range over the period bars ending at index, or −1.0
        /// when period is 0 or less or there are too few bars. True range is the largest of
        /// |prevClose − high|, |prevClose − low| and high − low. Example: previous close 10, high
        /// 12, low 9 gives max(2, 1, 3) = 3. The computed true ranges are written to each bar's
        /// TrueRange as a side effect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double ComputeAverageTrueRange(string symbol, int index, int period, double high, double low)
        {
            double result = -1.0;
            if (period > 0 && index + 1 >= period)
            {
                double sum = 0.0;
                for (int k = index - period + 1; k <= index; k++)
                {
                    double previousClose;
                    // Given the guard, k is never negative, so this branch is bar 0, where the
                    // bar's own open stands in for a previous close.
                    if (k <= 0)
                    {
                        previousClose = BarSeries[symbol][k].Open;
                    }
                    else
                    {
                        previousClose = BarSeries[symbol][k - 1].Close;
                    }
                    double trueRange;
                    if (k != index)
                    {
                        trueRange = BarSeries[symbol][k].TrueRange;
                        // A negative stored TrueRange means it was not computed yet. It is
                        // computed once from the stored high and low and then reused by later
                        // calls.
                        if (trueRange < 0.0)
                        {
                            double barHigh = BarSeries[symbol][k].High;
                            double barLow = BarSeries[symbol][k].Low;
                            trueRange = IndicatorCalculator.Max(NumberHelper.Abs(previousClose - barHigh), NumberHelper.Abs(previousClose - barLow));
                            trueRange = IndicatorCalculator.Max(trueRange, barHigh - barLow);
                            BarSeries[symbol][k].TrueRange = trueRange;
                        }
                    }
                    else
                    {
                        // The bar at index always uses the passed high and low and overwrites its
                        // TrueRange, so live updates refresh it even when a value was cached.
                        trueRange = IndicatorCalculator.Max(NumberHelper.Abs(previousClose - high), NumberHelper.Abs(previousClose - low));
                        trueRange = IndicatorCalculator.Max(trueRange, high - low);
                        BarSeries[symbol][k].TrueRange = trueRange;
                    }
                    sum += trueRange;
                }
                // Example: true ranges 3, 2 and 4 with period 3 give 3.0. The period > 0 check
                // above keeps this division from being by zero.
                result = sum / period;
            }
            return result;
        }

        /// <summary>
        /// Stores ATR for AtrPeriod[symbol] once, when the bar has no entry, using the bar's stored
        /// high and low. A −1.0 result from too few bars stores nothing and returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InitAtr(string symbol, int index, bool updateExtremes)
        {
            bool changed = false;
            if (!BarSeries[symbol][index].AtrByPeriod.ContainsKey(AtrPeriod[symbol]))
            {
                // The bar's "atr" high and low entries are removed here, and this method does not
                // write them back.
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("atr"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("atr");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("atr"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("atr");
                }
                double atr = IndicatorCalculator.ComputeAverageTrueRange(symbol, index, AtrPeriod[symbol], BarSeries[symbol][index].High, BarSeries[symbol][index].Low);
                if (atr >= 0.0)
                {
                    if (!BarSeries[symbol][index].AtrByPeriod.ContainsKey(AtrPeriod[symbol]))
                    {
                        BarSeries[symbol][index].AtrByPeriod.Add(AtrPeriod[symbol], atr);
                    }
                    else
                    {
                        BarSeries[symbol][index].AtrByPeriod[AtrPeriod[symbol]] = atr;
                    }
                    // With updateExtremes false, the ATR is stored but the symbol bounds are
                    // untouched.
                    if (updateExtremes)
                    {
                        if (atr > MaxIndicatorValues[symbol]["atr"])
                        {
                            changed = true;
                            MaxIndicatorValues[symbol]["atr"] = atr;
                        }
                        if (atr < MinIndicatorValues[symbol]["atr"])
                        {
                            changed = true;
                            MinIndicatorValues[symbol]["atr"] = atr;
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Recomputes the current bar's ATR from live high and low values, only when InitAtr has
        /// already stored one, and always checks the symbol bounds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateAtr(string symbol, int index, double high, double low)
        {
            bool changed = false;
            if (BarSeries[symbol][index].AtrByPeriod.ContainsKey(AtrPeriod[symbol]))
            {
                // ComputeAverageTrueRange also overwrites this bar's TrueRange with the live
                // range, so later ATR calls that include this bar see the same value.
                double atr = IndicatorCalculator.ComputeAverageTrueRange(symbol, index, AtrPeriod[symbol], high, low);
                BarSeries[symbol][index].AtrByPeriod[AtrPeriod[symbol]] = atr;
                if (atr > MaxIndicatorValues[symbol]["atr"])
                {
                    changed = true;
                    MaxIndicatorValues[symbol]["atr"] = atr;
                }
                if (atr < MinIndicatorValues[symbol]["atr"])
                {
                    changed = true;
                    MinIndicatorValues[symbol]["atr"] = atr;
                }
            }
            return changed;
        }

        /// <summary>
        /// Returns the array [+DI, −DI, ADX] for the bar. Each entry is −1.0 when periods does not
        /// hold exactly two values or there are too few bars. For each of the last adxPeriod bars,
        /// +DI and −DI come from the bar's cached DmiByParams entry, or are computed from
        /// directional moves averaged over diPeriod and divided by the bar's ATR(diPeriod). DX is
        /// 100 × |+DI − −DI| / (+DI + −DI), and ADX is the plain mean of the DX values. Cache
        /// entries are looked up under DmiPeriods[symbol], which is what both callers in this file
        /// pass as periods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double[] ComputeDmiComponents(string symbol, int index, int[] periods)
        {
            double plusDi = -1.0;
            double minusDi = -1.0;
            double adx = -1.0;
            if (periods.Length == 2)
            {
                int diPeriod = periods[0];
                int adxPeriod = periods[1];
                // The earliest inner window starts at index − adxPeriod − diPeriod + 2, which must
                // not be negative. Example: diPeriod 14 and adxPeriod 6 require index ≥ 18. This
                // also keeps every i at or above diPeriod − 1, so the ATR calls below never return
                // −1.0.
                if (index + 1 >= diPeriod + adxPeriod - 1)
                {
                    double dxSum = 0.0;
                    for (int i = index - adxPeriod + 1; i <= index; i++)
                    {
                        double barPlusDi;
                        double barMinusDi;
                        if (BarSeries[symbol][i].DmiByParams.ContainsKey(DmiPeriods[symbol]))
                        {
                            barPlusDi = BarSeries[symbol][i].DmiByParams[DmiPeriods[symbol]][0];
                            barMinusDi = BarSeries[symbol][i].DmiByParams[DmiPeriods[symbol]][1];
                        }
                        else
                        {
                            double upSum = 0.0;
                            double downSum = 0.0;
                            for (int j = i - diPeriod + 1; j <= i; j++)
                            {
                                double upMove;
                                double downMove;
                                // Bar 0 has no previous bar, so both of its moves count as zero.
                                if (j > 0)
                                {
                                    upMove = BarSeries[symbol][j].High - BarSeries[symbol][j - 1].High;
                                    downMove = BarSeries[symbol][j - 1].Low - BarSeries[symbol][j].Low;
                                }
                                else
                                {
                                    upMove = 0.0;
                                    downMove = 0.0;
                                }
                                // Only the larger positive move counts, and a tie zeroes both.
                                // Example: up 2 and down 1 keep up 2 and set down to 0; up 1.5 and
                                // down 1.5 become 0 and 0.
                                if (upMove <= 0.0 || upMove <= downMove)
                                {
                                    upMove = 0.0;
                                }
                                if (downMove <= 0.0 || downMove <= upMove)
                                {
                                    downMove = 0.0;
                                }
                                upSum += upMove;
                                downSum += downMove;
                            }
                            double averageUp = upSum / diPeriod;
                            double averageDown = downSum / diPeriod;
                            double atr;
                            // ATR for diPeriod is cached per bar under diPeriod, separate from
                            // AtrPeriod, so the next bar's DMI reuses it without another scan.
                            if (BarSeries[symbol][i].AtrByPeriod.ContainsKey(diPeriod))
                            {
                                atr = BarSeries[symbol][i].AtrByPeriod[diPeriod];
                            }
                            else
                            {
                                atr = IndicatorCalculator.ComputeAverageTrueRange(symbol, i, diPeriod, BarSeries[symbol][i].High, BarSeries[symbol][i].Low);
                                if (!BarSeries[symbol][i].AtrByPeriod.ContainsKey(diPeriod))
                                {
                                    BarSeries[symbol][i].AtrByPeriod.Add(diPeriod, atr);
                                }
                                else
                                {
                                    BarSeries[symbol][i].AtrByPeriod[diPeriod] = atr;
                                }
                            }
                            // Example: an average up move of 0.6 and an ATR of 2.0 give +DI 100 ×
                            // 0.6 / 2.0 = 30.
                            if (atr != 0.0)
                            {
                                barPlusDi = 100.0 * averageUp / atr;
                                barMinusDi = 100.0 * averageDown / atr;
                            }
                            else
                            {
                                // With a zero ATR, the previous bar's cached DI pair is reused.
                                // Otherwise the close against DayOpen gives 100/0, 0/100 or 50/50.
                                if (i > 0 && BarSeries[symbol][i - 1].DmiByParams.ContainsKey(DmiPeriods[symbol]))
                                {
                                    barPlusDi = BarSeries[symbol][i - 1].DmiByParams[DmiPeriods[symbol]][0];
                                    barMinusDi = BarSeries[symbol][i - 1].DmiByParams[DmiPeriods[symbol]][1];
                                }
                                else
                                {
                                    if (BarSeries[symbol][i].Close > DayOpen[symbol])
                                    {
                                        barPlusDi = 100.0;
                                        barMinusDi = 0.0;
                                    }
                                    else
                                    {
                                        if (BarSeries[symbol][i].Close < DayOpen[symbol])
                                        {
                                            barPlusDi = 0.0;
                                            barMinusDi = 100.0;
                                        }
                                        else
                                        {
                                            barPlusDi = 50.0;
                                            barMinusDi = 50.0;
                                        }
                                    }
                                }
                            }
                        }
                        // Only the last bar's DI pair is returned; the earlier bars' DI values
                        // feed only the DX average.
                        if (i == index)
                        {
                            plusDi = barPlusDi;
                            minusDi = barMinusDi;
                        }
                        double dx;
                        // This is a DX-style step using NumberHelper.Abs of the DI
                        // difference. A zero sum would divide by zero, so the close against the
                        // reference price chooses 100, 0 or 50.
                        if (barPlusDi + barMinusDi != 0.0)
                        {
                            double directionalIndex = 100.0 * NumberHelper.Abs(barPlusDi - barMinusDi) / (barPlusDi + barMinusDi);
                            dx = directionalIndex;
                        }
                        else
                        {
                            if (BarSeries[symbol][i].Close > DayOpen[symbol])
                            {
                                dx = 100.0;
                            }
                            else
                            {
                                if (BarSeries[symbol][i].Close < DayOpen[symbol])
                                {
                                    dx = 0.0;
                                }
                                else
                                {
                                    dx = 50.0;
                                }
                            }
                        }
                        dxSum += dx;
                    }
                    // Example: DX values 20, 30 and 40 with an adxPeriod of 3 give an ADX of 30.
                    adx = dxSum / adxPeriod;
                }
            }
            return new double[]
            {
                plusDi,
                minusDi,
                adx
            };
        }

        /// <summary>
        /// Stores [+DI, −DI, ADX, ADXR] once per bar for DmiPeriods[symbol]. ADXR is the mean of
        /// this bar's ADX and the previous bar's ADX; bar 0 uses its own ADX for both. The bar's
        /// "dmi" high and low span all four values. Nothing is stored when any component is −1.0 or
        /// the previous ADX is unavailable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool InitDmi(string symbol, int index, bool updateExtremes)
        {
            bool changed = false;
            if (!BarSeries[symbol][index].DmiByParams.ContainsKey(DmiPeriods[symbol]))
            {
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("dmi"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("dmi");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("dmi"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("dmi");
                }
                double[] components = IndicatorCalculator.ComputeDmiComponents(symbol, index, DmiPeriods[symbol]);
                double plusDi = components[0];
                double minusDi = components[1];
                double adx = components[2];
                if (plusDi >= 0.0 && minusDi >= 0.0 && adx >= 0.0)
                {
                    double previousAdx;
                    if (index <= 0)
                    {
                        previousAdx = adx;
                    }
                    else
                    {
                        if (BarSeries[symbol][index - 1].DmiByParams.ContainsKey(DmiPeriods[symbol]))
                        {
                            previousAdx = BarSeries[symbol][index - 1].DmiByParams[DmiPeriods[symbol]][2];
                        }
                        else
                        {
                            // The previous bar's components are recomputed here but not cached on
                            // that bar, so the next call for the same bar computes them again.
                            previousAdx = IndicatorCalculator.ComputeDmiComponents(symbol, index - 1, DmiPeriods[symbol])[2];
                        }
                    }
                    // The previous bar needs its own full window. Example: diPeriod 14 and
                    // adxPeriod 6 give a −1.0 previous ADX at index 18, so the first stored DMI
                    // lands at index 19.
                    if (previousAdx >= 0.0)
                    {
                        // Example: ADX 30 and a previous ADX of 26 give an ADXR of 28.
                        double adxr = 0.5 * (adx + previousAdx);
                        BarSeries[symbol][index].DmiByParams.Add(DmiPeriods[symbol], new double[]
                        {
                            plusDi,
                            minusDi,
                            adx,
                            adxr
                        });
                        // Example: +DI 30, −DI 10, ADX 25 and ADXR 28 give a "dmi" high of 30 and
                        // a low of 10.
                        double highest = plusDi;
                        double lowest = plusDi;
                        if (minusDi > highest)
                        {
                            highest = minusDi;
                        }
                        if (adx > highest)
                        {
                            highest = adx;
                        }
                        if (adxr > highest)
                        {
                            highest = adxr;
                        }
                        if (minusDi < lowest)
                        {
                            lowest = minusDi;
                        }
                        if (adx < lowest)
                        {
                            lowest = adx;
                        }
                        if (adxr < lowest)
                        {
                            lowest = adxr;
                        }
                        if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("dmi"))
                        {
                            BarSeries[symbol][index].IndicatorHighs.Add("dmi", highest);
                        }
                        else
                        {
                            BarSeries[symbol][index].IndicatorHighs["dmi"] = highest;
                        }
                        if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("dmi"))
                        {
                            BarSeries[symbol][index].IndicatorLows.Add("dmi", lowest);
                        }
                        else
                        {
                            BarSeries[symbol][index].IndicatorLows["dmi"] = lowest;
                        }
                        if (updateExtremes)
                        {
                            if (highest > MaxIndicatorValues[symbol]["dmi"])
                            {
                                changed = true;
                                MaxIndicatorValues[symbol]["dmi"] = highest;
                            }
                            if (lowest < MinIndicatorValues[symbol]["dmi"])
                            {
                                changed = true;
                                MinIndicatorValues[symbol]["dmi"] = lowest;
                            }
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Recomputes the current bar's DMI from live price, high and low values, only when InitDmi
        /// has already stored an entry. Earlier bars in the ADX window reuse their cached DI pairs
        /// and ATRs. The current bar is always recomputed, and its ATR(diPeriod) is rewritten with
        /// the live range. No bar-count check is repeated; in this file only InitDmi adds the
        /// entry, and it does so only after its own count check passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateDmi(string symbol, int index, double price, double high, double low)
        {
            bool changed = false;
            if (BarSeries[symbol][index].DmiByParams.ContainsKey(DmiPeriods[symbol]))
            {
                int diPeriod = DmiPeriods[symbol][0];
                int adxPeriod = DmiPeriods[symbol][1];
                double plusDi = 0.0;
                double minusDi = 0.0;
                double dxSum = 0.0;
                for (int k = index - adxPeriod + 1; k <= index; k++)
                {
                    double barPlusDi;
                    double barMinusDi;
                    // The k < index condition makes the current bar skip its own cached DI pair,
                    // so live high and low changes always reach +DI and −DI.
                    if (k < index && BarSeries[symbol][k].DmiByParams.ContainsKey(DmiPeriods[symbol]))
                    {
                        barPlusDi = BarSeries[symbol][k].DmiByParams[DmiPeriods[symbol]][0];
                        barMinusDi = BarSeries[symbol][k].DmiByParams[DmiPeriods[symbol]][1];
                    }
                    else
                    {
                        double upSum = 0.0;
                        double downSum = 0.0;
                        for (int l = k - diPeriod + 1; l <= k; l++)
                        {
                            double upMove;
                            double downMove;
                            if (l > 0)
                            {
                                // Only the current bar's moves use the live high and low, each
                                // measured against the previous bar's stored values. Example:
                                // previous high 20, live high 21, previous low 18, live low 18.5
                                // give an up move of 1 and a down move of −0.5, which is then
                                // zeroed.
                                if (l == index)
                                {
                                    upMove = high - BarSeries[symbol][l - 1].High;
                                    downMove = BarSeries[symbol][l - 1].Low - low;
                                }
                                else
                                {
                                    upMove = BarSeries[symbol][l].High - BarSeries[symbol][l - 1].High;
                                    downMove = BarSeries[symbol][l - 1].Low - BarSeries[symbol][l].Low;
                                }
                            }
                            else
                            {
                                upMove = 0.0;
                                downMove = 0.0;
                            }
                            if (upMove <= 0.0 || upMove <= downMove)
                            {
                                upMove = 0.0;
                            }
                            if (downMove <= 0.0 || downMove <= upMove)
                            {
                                downMove = 0.0;
                            }
                            upSum += upMove;
                            downSum += downMove;
                        }
                        double averageUp = upSum / diPeriod;
                        double averageDown = downSum / diPeriod;
                        double atr;
                        // The current bar never reads its cached ATR, because its true range
                        // depends on the live high and low passed in.
                        if (k < index && BarSeries[symbol][k].AtrByPeriod.ContainsKey(diPeriod))
                        {
                            atr = BarSeries[symbol][k].AtrByPeriod[diPeriod];
                        }
                        else
                        {
                            if (k == index)
                            {
                                atr = IndicatorCalculator.ComputeAverageTrueRange(symbol, k, diPeriod, high, low);
                            }
                            else
                            {
                                atr = IndicatorCalculator.ComputeAverageTrueRange(symbol, k, diPeriod, BarSeries[symbol][k].High, BarSeries[symbol][k].Low);
                            }
                            if (!BarSeries[symbol][k].AtrByPeriod.ContainsKey(diPeriod))
                            {
                                BarSeries[symbol][k].AtrByPeriod.Add(diPeriod, atr);
                            }
                            else
                            {
                                BarSeries[symbol][k].AtrByPeriod[diPeriod] = atr;
                            }
                        }
                        if (atr != 0.0)
                        {
                            barPlusDi = 100.0 * averageUp / atr;
                            barMinusDi = 100.0 * averageDown / atr;
                        }
                        else
                        {
                            if (k > 0 && BarSeries[symbol][k - 1].DmiByParams.ContainsKey(DmiPeriods[symbol]))
                            {
                                barPlusDi = BarSeries[symbol][k - 1].DmiByParams[DmiPeriods[symbol]][0];
                                barMinusDi = BarSeries[symbol][k - 1].DmiByParams[DmiPeriods[symbol]][1];
                            }
                            else
                            {
                                // The zero-ATR fallback compares the live price, not the stored
                                // close, with DayOpen for the current bar.
                                double close;
                                if (k == index)
                                {
                                    close = price;
                                }
                                else
                                {
                                    close = BarSeries[symbol][k].Close;
                                }
                                if (close > DayOpen[symbol])
                                {
                                    barPlusDi = 100.0;
                                    barMinusDi = 0.0;
                                }
                                else
                                {
                                    if (close < DayOpen[symbol])
                                    {
                                        barPlusDi = 0.0;
                                        barMinusDi = 100.0;
                                    }
                                    else
                                    {
                                        barPlusDi = 50.0;
                                        barMinusDi = 50.0;
                                    }
                                }
                            }
                        }
                    }
                    // As in ComputeDmiComponents, only the current bar's DI pair is kept for the
                    // stored result.
                    if (k == index)
                    {
                        plusDi = barPlusDi;
                        minusDi = barMinusDi;
                    }
                    double dx;
                    if (barPlusDi + barMinusDi != 0.0)
                    {
                        double directionalIndex = 100.0 * NumberHelper.Abs(barPlusDi - barMinusDi) / (barPlusDi + barMinusDi);
                        dx = directionalIndex;
                    }
                    else
                    {
                        double close;
                        if (k == index)
                        {
                            close = price;
                        }
                        else
                        {
                            close = BarSeries[symbol][k].Close;
                        }
                        if (close > DayOpen[symbol])
                        {
                            dx = 100.0;
                        }
                        else
                        {
                            if (close < DayOpen[symbol])
                            {
                                dx = 0.0;
                            }
                            else
                            {
                                dx = 50.0;
                            }
                        }
                    }
                    dxSum += dx;
                }
                // adxPeriod is not checked again here, so the average relies on the same
                // DmiPeriods values that InitDmi validated.
                double adx = dxSum / adxPeriod;
                double previousAdx;
                if (index <= 0)
                {
                    previousAdx = adx;
                }
                else
                {
                    if (BarSeries[symbol][index - 1].DmiByParams.ContainsKey(DmiPeriods[symbol]))
                    {
                        previousAdx = BarSeries[symbol][index - 1].DmiByParams[DmiPeriods[symbol]][2];
                    }
                    else
                    {
                        // As in InitDmi, a missing previous entry is recomputed without being
                        // cached.
                        previousAdx = IndicatorCalculator.ComputeDmiComponents(symbol, index - 1, DmiPeriods[symbol])[2];
                    }
                }
                if (previousAdx >= 0.0)
                {
                    double adxr = 0.5 * (adx + previousAdx);
                    // A new array replaces the stored one instead of changing the old array in
                    // place.
                    BarSeries[symbol][index].DmiByParams[DmiPeriods[symbol]] = new double[]
                    {
                        plusDi,
                        minusDi,
                        adx,
                        adxr
                    };
                    double highest = plusDi;
                    double lowest = plusDi;
                    if (minusDi > highest)
                    {
                        highest = minusDi;
                    }
                    if (adx > highest)
                    {
                        highest = adx;
                    }
                    if (adxr > highest)
                    {
                        highest = adxr;
                    }
                    if (minusDi < lowest)
                    {
                        lowest = minusDi;
                    }
                    if (adx < lowest)
                    {
                        lowest = adx;
                    }
                    if (adxr < lowest)
                    {
                        lowest = adxr;
                    }
                    if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("dmi"))
                    {
                        BarSeries[symbol][index].IndicatorHighs.Add("dmi", highest);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorHighs["dmi"] = highest;
                    }
                    if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("dmi"))
                    {
                        BarSeries[symbol][index].IndicatorLows.Add("dmi", lowest);
                    }
                    else
                    {
                        BarSeries[symbol][index].IndicatorLows["dmi"] = lowest;
                    }
                    // Unlike InitDmi, the symbol bounds are always checked here.
                    if (highest > MaxIndicatorValues[symbol]["dmi"])
                    {
                        changed = true;
                        MaxIndicatorValues[symbol]["dmi"] = highest;
                    }
                    if (lowest < MinIndicatorValues[symbol]["dmi"])
                    {
                        changed = true;
                        MinIndicatorValues[symbol]["dmi"] = lowest;
                    }
                }
            }
            return changed;
        }
    }
}
