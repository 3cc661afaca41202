/*
 * Keeps each instrument's per-bar KDJ and CR values and the instrument-wide high and low bounds of
 * every configured indicator current, both for a full pass over bars and for live price ticks.
 * UpdateBarExtremes walks the instrument's indicator list for one bar: it compares raw bar series
 * directly and hands every other indicator to its own routine. HasNewExtremes does the same for a
 * tick, using the latest, high, low and previous close prices. The KDJ routines cache each bar's
 * window high, window low and RSV by period, and chain each bar's K and D from the bar before it,
 * repairing that bar when it is missing. CR is layered: GetMidPrice and SumRiseAndFall feed a
 * per-bar CR, ComputeCrMovingAverage averages it over four fixed windows, and ComputeCr reads
 * those averages back from earlier bars, with negative stored values marking results not yet
 * computed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TechnicalIndicators
{
    internal partial class IndicatorCalculator
    {
        /// <summary>
        /// Runs once for each indicator name configured for the instrument, at one bar. The names
        /// vol, obv, asi and profit are plain bar fields, so they are compared here against the
        /// instrument's running maximum and minimum, and only when updateBounds is true. Every
        /// other recognised name goes to its own routine, which receives updateBounds and reports
        /// whether it widened a bound. A name that matches no branch is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBarExtremes(string instrument, int index, bool updateBounds)
        {
            // high and low for indicators and volumes
            for (int j = 0; j < IndicatorCounts[instrument]; j++)
            {
                string indicator = IndicatorNames[instrument][j];
                // Reset for each indicator, so ComputeIndicatorScale later runs only for the
                // indicator whose own bound moved.
                bool updHL = false;

                if (indicator.Equals("vol"))
                {
                    // The bound tracks the value returned by Common.NumberHelper.GetAbsoluteInt,
                    // not the raw Volume field.
                    double vol = Common.NumberHelper.GetAbsoluteInt(BarSeries[instrument][index].Volume);

                    if (updateBounds)
                    {
                        // The maximum and minimum tests are separate ifs, so a single bar can move
                        // both bounds in the same pass.
                        if (vol > MaxIndicatorValues[instrument][indicator])
                        {
                            updHL = true;
                            MaxIndicatorValues[instrument][indicator] = vol;
                        }
                        if (vol < MinIndicatorValues[instrument][indicator])
                        {
                            updHL = true;
                            MinIndicatorValues[instrument][indicator] = vol;
                        }
                    }
                }
                else if (indicator.Equals("obv"))
                {
                    double obv = BarSeries[instrument][index].OnBalanceVolume;

                    if (updateBounds)
                    {
                        if (obv > MaxIndicatorValues[instrument][indicator])
                        {
                            updHL = true;
                            MaxIndicatorValues[instrument][indicator] = obv;
                        }
                        if (obv < MinIndicatorValues[instrument][indicator])
                        {
                            updHL = true;
                            MinIndicatorValues[instrument][indicator] = obv;
                        }
                    }
                }
                else if (indicator.Equals("asi"))
                {
                    double asi = BarSeries[instrument][index].AccumulativeSwingIndex;

                    if (updateBounds)
                    {
                        if (asi > MaxIndicatorValues[instrument][indicator])
                        {
                            updHL = true;
                            MaxIndicatorValues[instrument][indicator] = asi;
                        }
                        if (asi < MinIndicatorValues[instrument][indicator])
                        {
                            updHL = true;
                            MinIndicatorValues[instrument][indicator] = asi;
                        }
                    }
                }
                else if (indicator.Equals("profit"))
                {
                    double profit = BarSeries[instrument][index].profit;

                    if (updateBounds)
                    {
                        if (profit > MaxIndicatorValues[instrument][indicator])
                        {
                            updHL = true;
                            MaxIndicatorValues[instrument][indicator] = profit;
                        }
                        if (profit < MinIndicatorValues[instrument][indicator])
                        {
                            updHL = true;
                            MinIndicatorValues[instrument][indicator] = profit;
                        }
                    }
                }
                else if (indicator.Equals("kdj"))
                {
                    // ComputeKdj and ComputeCr below fill in the bar's own values even when
                    // updateBounds is false; the flag only decides whether the instrument-wide
                    // bounds may widen.
                    updHL = ComputeKdj(instrument, index, updateBounds);
                }
                else if (indicator.Equals("arbr"))
                {
                    updHL = UpdateArbr(instrument, index, updateBounds);
                }
                else if (indicator.Equals("psy"))
                {
                    updHL = UpdatePsy(instrument, index, updateBounds);
                }
                else if (indicator.Equals("macd"))
                {
                    updHL = UpdateMacd(instrument, index, updateBounds);
                }
                else if (indicator.Equals("dma"))
                {
                    updHL = UpdateDma(instrument, index, updateBounds);
                }
                else if (indicator.Equals("wr"))
                {
                    updHL = InitWilliamsR(instrument, index, updateBounds);
                }
                else if (indicator.Equals("vr"))
                {
                    updHL = InitVolumeRatio(instrument, index, updateBounds);
                }
                else if (indicator.Equals("cci"))
                {
                    updHL = UpdateCci(instrument, index, updateBounds);
                }
                else if (indicator.Equals("roc"))
                {
                    updHL = UpdateRoc(instrument, index, updateBounds);
                }
                else if (indicator.Equals("atr"))
                {
                    updHL = InitAtr(instrument, index, updateBounds);
                }
                else if (indicator.Equals("dmi"))
                {
                    updHL = InitDmi(instrument, index, updateBounds);
                }
                else if (indicator.Equals("rsi"))
                {
                    updHL = UpdateRsi(instrument, index, updateBounds);
                }
                else if (indicator.Equals("bias"))
                {
                    updHL = UpdateBias(instrument, index, updateBounds);
                }
                else if (indicator.Equals("cr"))
                {
                    updHL = ComputeCr(instrument, index, updateBounds);
                }

                // Rescaling happens once per indicator, after both of its bounds have been
                // compared, rather than once per changed bound.
                if (updHL)
                {
                    ComputeIndicatorScale(instrument, indicator);
                }
            }
        }



        /// <summary>
        /// Tick-time counterpart of UpdateBarExtremes: it refreshes the bar at index from the
        /// latest prices and returns whether a bound moved. preClose is used by PSY and RSI, and
        /// highPrice and lowPrice by the range-based indicators. Unlike the bar pass, the
        /// raw-series bounds are widened whatever updateBounds says, and updateBounds only controls
        /// whether ComputeIndicatorScale runs. updHL is declared outside the loop: raw-series
        /// branches only ever set it to true, while each delegated branch overwrites it. The result
        /// is therefore the last delegated indicator's answer, or-ed with any raw-series change
        /// listed after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasNewExtremes(string instrument, int index, double preClose, double lastPrice, double highPrice, double lowPrice, bool updateBounds) 
        {
            // high and low for indicators and volumes
            bool updHL = false;

            for (int i = 0; i < IndicatorCounts[instrument]; i++)
            {
                string indicator = IndicatorNames[instrument][i];

                if (indicator.Equals("vol"))
                {
                    double vol = Common.NumberHelper.GetAbsoluteInt(BarSeries[instrument][index].Volume);
                    // There is no updateBounds guard here, so every tick can move
                    // MaxIndicatorValues and MinIndicatorValues for these four series.
                    if (vol > MaxIndicatorValues[instrument][indicator])
                    {
                        updHL = true;
                        MaxIndicatorValues[instrument][indicator] = vol;
                    }
                    if (vol < MinIndicatorValues[instrument][indicator])
                    {
                        updHL = true;
                        MinIndicatorValues[instrument][indicator] = vol;
                    }
                }
                else if (indicator.Equals("obv"))
                {
                    double obv = BarSeries[instrument][index].OnBalanceVolume;
                    if (obv > MaxIndicatorValues[instrument][indicator])
                    {
                        updHL = true;
                        MaxIndicatorValues[instrument][indicator] = obv;
                    }
                    if (obv < MinIndicatorValues[instrument][indicator])
                    {
                        updHL = true;
                        MinIndicatorValues[instrument][indicator] = obv;
                    }
                }
                else if (indicator.Equals("asi"))
                {
                    double asi = BarSeries[instrument][index].AccumulativeSwingIndex;
                    if (asi > MaxIndicatorValues[instrument][indicator])
                    {
                        updHL = true;
                        MaxIndicatorValues[instrument][indicator] = asi;
                    }
                    if (asi < MinIndicatorValues[instrument][indicator])
                    {
                        updHL = true;
                        MinIndicatorValues[instrument][indicator] = asi;
                    }
                }
                else if (indicator.Equals("profit"))
                {
                    double profit = BarSeries[instrument][index].profit;
                    if (profit > MaxIndicatorValues[instrument][indicator])
                    {
                        updHL = true;
                        MaxIndicatorValues[instrument][indicator] = profit;
                    }
                    if (profit < MinIndicatorValues[instrument][indicator])
                    {
                        updHL = true;
                        MinIndicatorValues[instrument][indicator] = profit;
                    }
                }
                else if (indicator.Equals("kdj"))
                {
                    // The tick routines take no updateBounds argument; ComputeKdjLatest, for one,
                    // widens the kdj bound on every call.
                    updHL = ComputeKdjLatest(instrument, index, lastPrice);
                }
                else if (indicator.Equals("arbr"))
                {
                    updHL = UpdateArbrIntraday(instrument, index, lastPrice, highPrice, lowPrice);
                }
                else if (indicator.Equals("psy"))
                {
                    updHL = UpdatePsyIncremental(instrument, index, preClose, lastPrice);
                }
                else if (indicator.Equals("macd"))
                {
                    updHL = UpdateMacdIncremental(instrument, index, lastPrice);
                }
                else if (indicator.Equals("dma"))
                {
                    updHL = UpdateMovingAverage(instrument, index, lastPrice);
                }
                else if (indicator.Equals("wr"))
                {
                    updHL = UpdateWilliamsR(instrument, index, lastPrice);
                }
                else if (indicator.Equals("vr"))
                {
                    updHL = UpdateVolumeRatio(instrument, index, lastPrice);
                }
                else if (indicator.Equals("cci"))
                {
                    updHL = RecalculateLastCci(instrument, index, lastPrice, highPrice, lowPrice);
                }
                else if (indicator.Equals("roc"))
                {
                    updHL = RecalculateLastRoc(instrument, index, lastPrice);
                }
                else if (indicator.Equals("atr"))
                {
                    updHL = UpdateAtr(instrument, index, highPrice, lowPrice);
                }
                else if (indicator.Equals("rsi"))
                {
                    updHL = RecalculateLastRsi(instrument, index, preClose, lastPrice);
                }
                else if (indicator.Equals("bias"))
                {
                    updHL = RecalculateLastBias(instrument, index, lastPrice);
                }
                else if (indicator.Equals("cr"))
                {
                    // ShouldSkipCr always returns false, so CR is not recomputed on a tick, and
                    // this branch also clears any true value carried over from an earlier
                    // indicator.
                    updHL = ShouldSkipCr(instrument);
                }
                else if (indicator.Equals("dmi"))
                {
                    updHL = UpdateDmi(instrument, index, lastPrice, highPrice, lowPrice);
                }

                // When updateBounds is false the bounds may still have moved above, but the scale
                // is left as it is; the caller learns of the change only through the return value.
                if (updateBounds)
                {
                    if (updHL)
                    {
                        ComputeIndicatorScale(instrument, indicator);
                    }
                }
            }

            return updHL;
        }




        /// <summary>
        /// Computes K, D and J for one bar, using the three instrument parameters: n = KdjParams[0]
        /// is the window for the highest high and lowest low, kPeriod = [1] smooths K, and dPeriod
        /// = [2] smooths D. It returns true only when updateBounds is set and this bar widened the
        /// instrument's kdj bound. Nothing is redone while the stored K and D are non-negative and
        /// the bar's saved parameters equal the current ones. The next bar chains from this bar's
        /// values, and a broken chain is rebuilt either by recursion or by a ten-bar warm-up.
        /// Before the first full window (index + 1 &lt; n) no K, D or J is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool ComputeKdj(string instrument, int index, bool updateBounds) 
        {
            bool updHL = false;

            // A negative K or D marks a bar whose KDJ has not been computed; a parameter mismatch
            // means it was computed for other periods and must be redone.
            if (BarSeries[instrument][index].KdjK < 0 || BarSeries[instrument][index].KdjD < 0 || BarSeries[instrument][index].kdjParams[0] != KdjParams[instrument][0] || BarSeries[instrument][index].kdjParams[1] != KdjParams[instrument][1] || BarSeries[instrument][index].kdjParams[2] != KdjParams[instrument][2])
            {
                // The bar's old kdj bounds are dropped first, so a recomputation that fails below
                // leaves nothing stale in IndicatorHighs or IndicatorLows.
                if (BarSeries[instrument][index].IndicatorHighs.ContainsKey("kdj"))
                {
                    BarSeries[instrument][index].IndicatorHighs.Remove("kdj");
                }
                if (BarSeries[instrument][index].IndicatorLows.ContainsKey("kdj"))
                {
                    BarSeries[instrument][index].IndicatorLows.Remove("kdj");
                }

                // 0 and 1000000 are the starting values of the running high and low; the test
                // after the scan uses them to tell whether a window was found at all.
                double highp = 0.0, lowp = 1000000.0;
                int n = KdjParams[instrument][0];

                bool updateCache = true;

                // Hn and Ln are cached on the bar, keyed by period n. When both are present the
                // scan is skipped and updateCache stops the cache from being rewritten.
                if (BarSeries[instrument][index].N_lastH.ContainsKey(n) && BarSeries[instrument][index].N_lastL.ContainsKey(n))
                {
                    highp = BarSeries[instrument][index].N_lastH[n];
                    lowp = BarSeries[instrument][index].N_lastL[n];

                    updateCache = false;
                }
                else if ((index + 1) >= n)
                {
                    // The window is the n bars ending at index; for example, n = 9 and index = 10
                    // scans bars 2 to 10.
                    for (int i = index - n + 1; i <= index; i++)
                    {
                        double h = BarSeries[instrument][i].High;
                        if (h > highp)
                        {
                            highp = h;
                        }

                        double l = BarSeries[instrument][i].Low;
                        if (l < lowp)
                        {
                            lowp = l;
                        }
                    }
                }
                // This holds only when a window was found, from the cache or the scan, with a high
                // above 0 and a low below 1000000.
                if (highp > 0 && lowp < 1000000.0)
                {
                    if (updateCache)
                    {
                        if (!BarSeries[instrument][index].N_lastH.ContainsKey(n))
                        {
                            BarSeries[instrument][index].N_lastH.Add(n, highp);
                        }
                        else
                        {
                            BarSeries[instrument][index].N_lastH[n] = highp;
                        }
                        if (!BarSeries[instrument][index].N_lastL.ContainsKey(n))
                        {
                            BarSeries[instrument][index].N_lastL.Add(n, lowp);
                        }
                        else
                        {
                            BarSeries[instrument][index].N_lastL[n] = lowp;
                        }
                    }

                    updateCache = true;

                    // calculate RSV
                    double rsv;
                    // A cached RSV for period n is reused as it is; it is still written back
                    // below, with the same value.
                    if (BarSeries[instrument][index].RsvByPeriod.ContainsKey(n))
                    {
                        rsv = BarSeries[instrument][index].RsvByPeriod[n];

                        updateCache = false;
                    }
                    else if (highp > lowp)
                    {
                        // Example: Close 12, Ln 10 and Hn 15 give (12 - 10) / (15 - 10) * 100 =
                        // 40.
                        rsv = (BarSeries[instrument][index].Close - lowp) / (highp - lowp) * 100.0;
                    }
                    else
                    {
                        // A flat window, where Hn equals Ln, would divide by zero, so RSV is set
                        // to 100 instead.
                        rsv = 100.0;
                    }
                    if (!BarSeries[instrument][index].RsvByPeriod.ContainsKey(n))
                    {
                        BarSeries[instrument][index].RsvByPeriod.Add(n, rsv);
                    }
                    else
                    {
                        BarSeries[instrument][index].RsvByPeriod[n] = rsv;
                    }

                    // -1 is the "not computed" marker. If neither branch below assigns K and D,
                    // they stay negative and the storing step at the end is skipped.
                    double kValue = -1.0, dValue = -1.0;

                    // calculate k value
                    double jValue;
                    int kPeriod = KdjParams[instrument][1];
                    int dPeriod = KdjParams[instrument][2];
                    bool update_kd = false;
                    // At the first full window (index + 1 == n) there is no earlier K to smooth
                    // from, so K starts at RSV and D starts at K.
                    if (index + 1 == n)
                    {
                        kValue = rsv;
                    }
                    else  if (index + 1 > n)
                    {
                        double k0 = BarSeries[instrument][index - 1].KdjK;
                        // The previous K is used only if it is non-negative and was computed with
                        // the same three parameters; otherwise the chain is broken and update_kd
                        // asks for a repair.
                        if (k0 >= 0 && BarSeries[instrument][index - 1].kdjParams[0] == KdjParams[instrument][0] && BarSeries[instrument][index - 1].kdjParams[1] == KdjParams[instrument][1] && BarSeries[instrument][index - 1].kdjParams[2] == KdjParams[instrument][2])
                        {
                            // Example of the smoothing: kPeriod 3, RSV 40 and previous K 70 give K
                            // = (40 + 2 * 70) / 3 = 60.
                            kValue = (rsv + (kPeriod - 1) * k0) / kPeriod;
                        }
                        else
                        {
                            update_kd = true; //the kdj for the previous entry is not correct
                        }
                    }
                    // calculate d value
                    if (index + 1 == n)
                    {
                        dValue = kValue;
                    }
                    else if (index + 1 > n)
                    {
                        double d0 = BarSeries[instrument][index - 1].KdjD;
                        if (d0 >= 0 && BarSeries[instrument][index - 1].kdjParams[0] == KdjParams[instrument][0] && BarSeries[instrument][index - 1].kdjParams[1] == KdjParams[instrument][1] && BarSeries[instrument][index - 1].kdjParams[2] == KdjParams[instrument][2])
                        {
                            // Example: dPeriod 3, K 60 and previous D 66 give D = (60 + 2 * 66) /
                            // 3 = 64. J is then 3 * 60 - 2 * 64 = 52.
                            dValue = (kValue + (dPeriod - 1) * d0) / dPeriod;
                        }
                        else
                        {
                            update_kd = true; //the d value for the previous entry is not correct
                        }
                    }

                    if (update_kd)
                    {
                        // Near the start of the series (index fewer than 8 bars past n), every bar
                        // from the first full window to index - 1 is recomputed in order, each
                        // recursive call building on the one before. For example, n = 9 and index
                        // = 15 recomputes bars 8 to 14. Further into the series, K and D are
                        // rebuilt from ten RSVs instead.
                        if (index - n < 8)
                        {
                            for (int i = n - 1; i < index; i++)
                            {
                                // update all of the entries between n and index
                                ComputeKdj(instrument, i, updateBounds);
                            }
                            // The recursion has just refreshed bar index - 1, so its K and D are
                            // used directly and replace any K computed above.
                            double k0 = BarSeries[instrument][index - 1].KdjK;
                            kValue = (rsv + (kPeriod - 1) * k0) / kPeriod;
                            double d0 = BarSeries[instrument][index - 1].KdjD;
                            dValue = (kValue + (dPeriod - 1) * d0) / dPeriod;
                        }
                        else
                        {
                            // Ten-bar warm-up over bars index - 9 to index. The earlier K and D
                            // are taken as 0, so the first step gives K = RSV / kPeriod and D = K
                            // / dPeriod, and later steps use the normal smoothing. Because index -
                            // n >= 8 here, index - 9 >= n - 1, so every window scanned below
                            // starts at bar 0 or later.
                            kValue = 0;
                            dValue = 0;
                            for (int i = index - 9; i <= index; i++)
                            {
                                double rsv_;
                                // Any RSV, Hn or Ln missing for a warm-up bar is computed and
                                // cached the same way as for the current bar, so later passes can
                                // reuse it.
                                if (BarSeries[instrument][i].RsvByPeriod.ContainsKey(n))
                                {
                                    rsv_ = BarSeries[instrument][i].RsvByPeriod[n];
                                }
                                else
                                {
                                    // calculate Hn, Ln and RSV
                                    double Hn, Ln;
                                    if (BarSeries[instrument][i].N_lastH.ContainsKey(n) && BarSeries[instrument][i].N_lastL.ContainsKey(n))
                                    {
                                        Hn = BarSeries[instrument][i].N_lastH[n];
                                        Ln = BarSeries[instrument][i].N_lastL[n];
                                    }
                                    else
                                    {
                                        Hn = 0.0;
                                        Ln = 1000000.0;
                                        for (int m = i - n + 1; m <= i; m++)
                                        {
                                            double h = BarSeries[instrument][m].High;
                                            if (h > Hn)
                                            {
                                                Hn = h;
                                            }

                                            double l = BarSeries[instrument][m].Low;
                                            if (l < Ln)
                                            {
                                                Ln = l;
                                            }
                                        }
                                        if (!BarSeries[instrument][i].N_lastH.ContainsKey(n))
                                        {
                                            BarSeries[instrument][i].N_lastH.Add(n, Hn);
                                        }
                                        else
                                        {
                                            BarSeries[instrument][i].N_lastH[n] = Hn;
                                        }
                                        if (!BarSeries[instrument][i].N_lastL.ContainsKey(n))
                                        {
                                            BarSeries[instrument][i].N_lastL.Add(n, Ln);
                                        }
                                        else
                                        {
                                            BarSeries[instrument][i].N_lastL[n] = Ln;
                                        }
                                    }

                                    if (Hn > Ln)
                                    {
                                        rsv_ = (BarSeries[instrument][i].Close - Ln) / (Hn - Ln) * 100.0;
                                    }
                                    else
                                    {
                                        rsv_ = 100.0;
                                    }
                                    if (!BarSeries[instrument][i].RsvByPeriod.ContainsKey(n))
                                    {
                                        BarSeries[instrument][i].RsvByPeriod.Add(n, rsv_);
                                    }
                                    else
                                    {
                                        BarSeries[instrument][i].RsvByPeriod[n] = rsv_;
                                    }
                                }

                                // The first warm-up bar has no predecessor in the loop, which is
                                // why it divides by the periods alone, as if K and D had been 0.
                                if (i == index - 9)
                                {
                                    kValue = rsv_ / kPeriod;
                                    dValue = kValue / dPeriod;
                                }
                                else
                                {
                                    kValue = (rsv_ + (kPeriod - 1) * kValue) / kPeriod;
                                    dValue = (kValue + (dPeriod - 1) * dValue) / dPeriod;
                                }
                            }
                        }
                    }

                    // calculate j value
                    jValue = 3.0 * kValue - 2.0 * dValue;

                    // Only a complete pair is stored; when K or D is still -1, the bar keeps no
                    // KDJ and no kdj bounds.
                    if (kValue >= 0 && dValue >= 0)
                    {
                        // Saving the current parameters lets the check at the top skip this bar
                        // next time, and lets the next bar accept this K and D.
                        BarSeries[instrument][index].kdjParams = KdjParams[instrument];
                        BarSeries[instrument][index].KdjK = kValue;
                        BarSeries[instrument][index].KdjD = dValue;
                        BarSeries[instrument][index].KdjJ = jValue;

                        // calculate the high bound and low bound
                        double fdH = kValue, fdL = kValue;
                        // The bar's kdj bound is the largest and smallest of K, D and J. J can lie
                        // outside both others: K 90 and D 70 give J = 270 - 140 = 130, which
                        // becomes the high bound.
                        if (dValue > fdH)
                        {
                            fdH = dValue;
                        }
                        if (jValue > fdH)
                        {
                            fdH = jValue;
                        }
                        if (dValue < fdL)
                        {
                            fdL = dValue;
                        }
                        if (jValue < fdL)
                        {
                            fdL = jValue;
                        }
                        if (!BarSeries[instrument][index].IndicatorHighs.ContainsKey("kdj"))
                        {
                            BarSeries[instrument][index].IndicatorHighs.Add("kdj", fdH);
                        }
                        else
                        {
                            BarSeries[instrument][index].IndicatorHighs["kdj"] = fdH;
                        }
                        if (!BarSeries[instrument][index].IndicatorLows.ContainsKey("kdj"))
                        {
                            BarSeries[instrument][index].IndicatorLows.Add("kdj", fdL);
                        }
                        else
                        {
                            BarSeries[instrument][index].IndicatorLows["kdj"] = fdL;
                        }
                        // update high and low
                        if (updateBounds)
                        {
                            // The instrument bound only ever widens here; this method never
                            // narrows it.
                            if (fdH > MaxIndicatorValues[instrument]["kdj"])
                            {
                                updHL = true;
                                MaxIndicatorValues[instrument]["kdj"] = fdH;
                            }
                            if (fdL < MinIndicatorValues[instrument]["kdj"])
                            {
                                updHL = true;
                                MinIndicatorValues[instrument]["kdj"] = fdL;
                            }
                        }
                    }
                }
            }
            return updHL;
        }



        /// <summary>
        /// Refreshes the KDJ of a bar that ComputeKdj has already filled, treating lastPrice as the
        /// bar's close and widening the cached Hn and Ln for period n with it. It runs only when K
        /// and D at index are non-negative. The Hn and Ln entries for n must already exist, because
        /// they are read with the indexer. It can widen the instrument's kdj bound on any call and
        /// returns whether it did; the bar's saved parameters are not changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool ComputeKdjLatest(string instrument, int index, double lastPrice) 
        {
            bool updHL = false;
            if (BarSeries[instrument][index].KdjK >= 0 && BarSeries[instrument][index].KdjD >= 0)
            {
                int n = KdjParams[instrument][0];
                double highp = BarSeries[instrument][index].N_lastH[n];
                double lowp = BarSeries[instrument][index].N_lastL[n];

                // update Hn and Ln
                if (lastPrice > highp)
                {
                    // A new extreme replaces the cached value, so later ticks on the same bar keep
                    // widening from it. For example, Hn 15 and a tick at 15.4 make Hn 15.4, and
                    // RSV becomes 100.
                    highp = lastPrice;
                    if (!BarSeries[instrument][index].N_lastH.ContainsKey(n))
                    {
                        BarSeries[instrument][index].N_lastH.Add(n, lastPrice);
                    }
                    else
                    {
                        BarSeries[instrument][index].N_lastH[n] = lastPrice;
                    }
                }
                if (lastPrice < lowp)
                {
                    lowp = lastPrice;
                    if (!BarSeries[instrument][index].N_lastL.ContainsKey(n))
                    {
                        BarSeries[instrument][index].N_lastL.Add(n, lastPrice);
                    }
                    else
                    {
                        BarSeries[instrument][index].N_lastL[n] = lastPrice;
                    }
                }

                // calculate RSV
                double rsv;
                if (highp > lowp)
                {
                    // Example: Ln 10, Hn 15 and lastPrice 11 give RSV 20. The cached RSV is
                    // overwritten, so a later recomputation of this bar by ComputeKdj reuses the
                    // tick's value.
                    rsv = (lastPrice - lowp) / (highp - lowp) * 100.0;
                }
                else
                {
                    rsv = 100.0;
                }
                if (!BarSeries[instrument][index].RsvByPeriod.ContainsKey(n))
                {
                    BarSeries[instrument][index].RsvByPeriod.Add(n, rsv);
                }
                else
                {
                    BarSeries[instrument][index].RsvByPeriod[n] = rsv;
                }

                // calculate k value
                double kValue = -1.0, dValue = -1.0;
                double jValue;
                int kPeriod;
                if (index + 1 == n)
                {
                    kValue = rsv;
                }
                else if (index + 1 > n)
                {
                    kPeriod = KdjParams[instrument][1];

                    // Only the sign of the previous K is checked here, not its parameters. A
                    // missing K is recomputed through ComputeKdj with updateBounds true, which can
                    // itself widen the instrument bound.
                    if (BarSeries[instrument][index - 1].KdjK >= 0)
                    {
                        kValue = (rsv + (kPeriod - 1) * BarSeries[instrument][index - 1].KdjK) / kPeriod;
                    }
                    else
                    {
                        ComputeKdj(instrument, index - 1, true);
                        if (BarSeries[instrument][index - 1].KdjK >= 0)
                        {
                            kValue = (rsv + (kPeriod - 1) * BarSeries[instrument][index - 1].KdjK) / kPeriod;
                        }
                        else
                        {
                            // If the previous bar still has no K, the earlier K is treated as 0,
                            // as in the ten-bar warm-up of ComputeKdj.
                            kValue = rsv / kPeriod;
                        }
                    }
                }

                // calculate d value
                if (index + 1 == n)
                {
                    dValue = kValue;
                }
                else if (index + 1 > n)
                {
                    int dPeriod = KdjParams[instrument][2];

                    if (BarSeries[instrument][index - 1].KdjD >= 0)
                    {
                        dValue = (kValue + (dPeriod - 1) * BarSeries[instrument][index - 1].KdjD) / dPeriod;
                    }
                    else
                    {
                        ComputeKdj(instrument, index - 1, true);
                        if (BarSeries[instrument][index - 1].KdjD >= 0)
                        {
                            dValue = (kValue + (dPeriod - 1) * BarSeries[instrument][index - 1].KdjD) / dPeriod;
                        }
                        else
                        {
                            // As with K, a previous D that stays negative counts as 0, so D = K /
                            // dPeriod.
                            dValue = kValue / dPeriod;
                        }
                    }
                }

                // calculate j value
                jValue = 3.0 * kValue - 2.0 * dValue;

                // kdjParams is left untouched, so ComputeKdj's check at the top keeps treating the
                // bar as done and does not overwrite these tick values.
                BarSeries[instrument][index].KdjK = kValue;
                BarSeries[instrument][index].KdjD = dValue;
                BarSeries[instrument][index].KdjJ = jValue;

                // calculate the high bound and low bound
                double fdH = kValue, fdL = kValue;
                if (dValue > fdH)
                {
                    fdH = dValue;
                }
                if (jValue > fdH)
                {
                    fdH = jValue;
                }
                if (dValue < fdL)
                {
                    fdL = dValue;
                }
                if (jValue < fdL)
                {
                    fdL = jValue;
                }
                // The per-bar kdj bound is refreshed from the tick's K, D and J, in the same way
                // as in ComputeKdj.
                if (!BarSeries[instrument][index].IndicatorHighs.ContainsKey("kdj"))
                {
                    BarSeries[instrument][index].IndicatorHighs.Add("kdj", fdH);
                }
                else
                {
                    BarSeries[instrument][index].IndicatorHighs["kdj"] = fdH;
                }
                if (!BarSeries[instrument][index].IndicatorLows.ContainsKey("kdj"))
                {
                    BarSeries[instrument][index].IndicatorLows.Add("kdj", fdL);
                }
                else
                {
                    BarSeries[instrument][index].IndicatorLows["kdj"] = fdL;
                }

                // update high and low
                if (fdH > MaxIndicatorValues[instrument]["kdj"])
                {
                    updHL = true;
                    MaxIndicatorValues[instrument]["kdj"] = fdH;
                }
                if (fdL < MinIndicatorValues[instrument]["kdj"])
                {
                    updHL = true;
                    MinIndicatorValues[instrument]["kdj"] = fdL;
                }
            }

            return updHL;
        }




        /// <summary>
        /// Returns the reference mid-price that CR compares a bar against: the previous bar's (High
        /// + Low) / 2, or the bar's own for bar 0. The value is cached in that bar's mid field and
        /// reused while it is positive; for example, High 12 and Low 10 give 11. A mid of 0 or
        /// below is not treated as cached and is recomputed on each call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetMidPrice(string instrument, int index)
        {
            double mid;
            if (index <= 0)
            {
                if (BarSeries[instrument][index].mid > 0)
                {
                    mid = BarSeries[instrument][index].mid;
                }
                else
                {
                    mid = 0.5 * (BarSeries[instrument][index].High + BarSeries[instrument][index].Low);

                    BarSeries[instrument][index].mid = mid;
                }
            }
            else
            {
                if (BarSeries[instrument][index - 1].mid > 0)
                {
                    mid = BarSeries[instrument][index - 1].mid;
                }
                else
                {
                    mid = 0.5 * (BarSeries[instrument][index - 1].High + BarSeries[instrument][index - 1].Low);

                    BarSeries[instrument][index - 1].mid = mid;
                }
            }
            return mid;
        }



        /// <summary>
        /// Sums, over bars index to d inclusive (index is the first bar and d the last), how far
        /// each bar's High rose above the reference mid from GetMidPrice, and how far its Low fell
        /// below it. Returns a two-element array: [0] is the rise total and [1] the fall total. A
        /// start after the end gives two zeros. Example for one bar: previous mid 11, High 12.5 and
        /// Low 10.2 add 1.5 to the rise and 0.8 to the fall.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static double[] SumRiseAndFall(string instrument, int index, int d)
        {
            double bm = 0.0, sm = 0.0;
            for (int i = index; i <= d; i++)
            {
                double mid = GetMidPrice(instrument, i);
                // Each difference counts only when positive (Max with 0) before summing.
                double bs = Max(0, BarSeries[instrument][i].High - mid);
                double ss = Max(0, mid - BarSeries[instrument][i].Low);

                bm += bs;
                sm += ss;
            }

            return new double[] { bm, sm };
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        static double ComputeCrMovingAverage(string instrument, int index, int lineIndex)
        {
            double resCr;
            int crparam;
            if (lineIndex == 0)
            {
                resCr = BarSeries[instrument][index].macr0;
                crparam = 10;
            }
            else if (lineIndex == 1)
            {
                resCr = BarSeries[instrument][index].macr1;
                crparam = 20;
            }
            else if (lineIndex == 2)
            {
                resCr = BarSeries[instrument][index].macr2;
                crparam = 40;
            }
            else
            {
                resCr = BarSeries[instrument][index].macr3;
                crparam = 62;
            }

            if (resCr < 0 || BarSeries[instrument][index].CrPeriod != CrossCounts[instrument])
            {
                int startIndex = -1;
                if (index + 1 == CrossCounts[instrument] + crparam - 1)
                {
                    startIndex = index - crparam + 1;
                }
                else if (index + 1 > CrossCounts[instrument] + crparam - 1)
                {
                    double pre_res;
                    if (lineIndex == 0)
                    {
                        pre_res = BarSeries[instrument][index - 1].macr0;
                    }
                    else if (lineIndex == 1)
                    {
                        pre_res = BarSeries[instrument][index - 1].macr1;
                    }
                    else if (lineIndex == 2)
                    {
                        pre_res = BarSeries[instrument][index - 1].macr2;
                    }
                    else
                    {
                        pre_res = BarSeries[instrument][index - 1].macr3;
                    }

                    // The rolling update needs the previous bar's average to be valid for the same
                    // N; otherwise startIndex is set and the whole window is summed.
                    if (pre_res >= 0 && BarSeries[instrument][index - 1].CrPeriod == CrossCounts[instrument])
                    {
                        double cr = BarSeries[instrument][index].CrValue;

                        // CR at index is computed if it is missing or was computed for another N,
                        // and the bar's CrPeriod is stamped with the current N along with the rise
                        // and fall totals.
                        if (cr < 0 || BarSeries[instrument][index].CrPeriod != CrossCounts[instrument])
                        {
                            // calculate CR
                            double[] ps = SumRiseAndFall(instrument, (index - CrossCounts[instrument] + 1), index);
                            double bm = ps[0], sm = ps[1];

                            BarSeries[instrument][index].CrPeriod = CrossCounts[instrument];
                            BarSeries[instrument][index].sumRise = bm;
                            BarSeries[instrument][index].sumFall = sm;

                            if (sm != 0)
                            {
                                // Example: rise total 30 and fall total 20 give CR = 100 * 30 / 20
                                // = 150.
                                cr = 100.0 * bm / sm;
                            }
                            else
                            {
                                // With no fall at all the ratio is undefined, so the previous
                                // bar's CR is carried over; failing that, the close compared with
                                // the day's open picks 100, 0 or 50.
                                if (index > 0 && BarSeries[instrument][index - 1].CrValue >= 0)
                                {
                                    cr = BarSeries[instrument][index - 1].CrValue;
                                }
                                else if (BarSeries[instrument][index].Close > DayOpen[instrument])
                                {
                                    cr = 100.0;
                                }
                                else if (BarSeries[instrument][index].Close < DayOpen[instrument])
                                {
                                    cr = 0.0;
                                }
                                else
                                {
                                    cr = 50.0;
                                }
                            }
                            BarSeries[instrument][index].CrValue = cr;
                        }

                        // The CR that leaves the window sits crparam bars back. Example: crparam
                        // 10, previous average 120, new CR 130 and leaving CR 100 give (1200 + 130
                        // - 100) / 10 = 123.
                        double r_pre = BarSeries[instrument][index - crparam].CrValue;

                        resCr = (crparam * pre_res + cr - r_pre) / crparam;
                    }
                    else
                    {
                        startIndex = index - crparam + 1;
                    }
                }

                if (startIndex >= 0)
                {
                    // Sums exactly crparam values, from startIndex to index, computing each
                    // missing or outdated CR the same way as above.
                    int position = startIndex;
                    double crSum = 0.0;

                    for (; position <= index; position++)
                    {
                        double cr = BarSeries[instrument][position].CrValue;

                        if (cr < 0 || BarSeries[instrument][position].CrPeriod != CrossCounts[instrument])
                        {
                            // calculate CR
                            double[] ps = SumRiseAndFall(instrument, (position - CrossCounts[instrument] + 1), position);
                            double bm = ps[0], sm = ps[1];

                            BarSeries[instrument][position].CrPeriod = CrossCounts[instrument];
                            BarSeries[instrument][position].sumRise = bm;
                            BarSeries[instrument][position].sumFall = sm;

                            if (sm != 0)
                            {
                                cr = 100.0 * bm / sm;
                            }
                            else
                            {
                                if (position > 0 && BarSeries[instrument][position - 1].CrValue >= 0)
                                {
                                    cr = BarSeries[instrument][position - 1].CrValue;
                                }
                                else if (BarSeries[instrument][position].Close > DayOpen[instrument])
                                {
                                    cr = 100.0;
                                }
                                else if (BarSeries[instrument][position].Close < DayOpen[instrument])
                                {
                                    cr = 0.0;
                                }
                                else
                                {
                                    cr = 50.0;
                                }
                            }
                            BarSeries[instrument][position].CrValue = cr;
                        }

                        crSum += cr;
                    }
                    resCr = crSum / crparam;
                }

                // A non-negative result is cached on the bar. A lineIndex outside 0 to 3 is read
                // from macr3 above but is not written back here.
                if (resCr >= 0)
                {
                    if (lineIndex == 0)
                    {
                        BarSeries[instrument][index].macr0 = resCr;
                    }
                    else if (lineIndex == 1)
                    {
                        BarSeries[instrument][index].macr1 = resCr;
                    }
                    else if (lineIndex == 2)
                    {
                        BarSeries[instrument][index].macr2 = resCr;
                    }
                    else if (lineIndex == 3)
                    {
                        BarSeries[instrument][index].macr3 = resCr;
                    }
                }
            }
            return resCr;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool ComputeCr(string instrument, int index, bool updateBounds)
        {
            bool updateHighLow = false;

            // Runs unless all four lines are non-negative and the bar's CrPeriod matches the
            // current N.
            if (BarSeries[instrument][index].CrLine0 < 0 || BarSeries[instrument][index].CrLine1 < 0 || BarSeries[instrument][index].CrLine2 < 0 || BarSeries[instrument][index].CrLine3 < 0 || BarSeries[instrument][index].CrPeriod != CrossCounts[instrument])
            {
                // The bar's old cr bounds are dropped first, so when no line has a value below, no
                // stale bound is left behind.
                if (BarSeries[instrument][index].IndicatorHighs.ContainsKey("cr"))
                {
                    BarSeries[instrument][index].IndicatorHighs.Remove("cr");
                }
                if (BarSeries[instrument][index].IndicatorLows.ContainsKey("cr"))
                {
                    BarSeries[instrument][index].IndicatorLows.Remove("cr");
                }

                // calculate CR
                double cr_h = -1000000.0, cr_l = 1000000.0;
                // hasValue records whether at least one line was found, since cr_h and cr_l hold
                // their starting values of -1000000 and 1000000 until then.
                bool hasValue = false;

                if (index + 1 > 5)
                {
                    double cr = BarSeries[instrument][index - 5].macr0;
                    if (cr < 0 || BarSeries[instrument][index - 5].CrPeriod != CrossCounts[instrument])
                    {
                        // A missing or outdated average at the earlier bar is rebuilt by
                        // ComputeCrMovingAverage, which caches it on that bar for later calls.
                        cr = ComputeCrMovingAverage(instrument, index - 5, 0);
                    }
                    // A negative average is left out of the bounds, and the line keeps whatever
                    // value it already had.
                    if (cr >= 0)
                    {
                        BarSeries[instrument][index].CrLine0 = cr;
                        if (cr > cr_h)
                        {
                            cr_h = cr;
                        }
                        if (cr < cr_l)
                        {
                            cr_l = cr;
                        }
                        hasValue = true;
                    }

                    if (index + 1 > 9)
                    {
                        cr = BarSeries[instrument][index - 9].macr1;
                        if (cr < 0 || BarSeries[instrument][index - 9].CrPeriod != CrossCounts[instrument])
                        {
                            cr = ComputeCrMovingAverage(instrument, index - 9, 1);
                        }
                        if (cr >= 0)
                        {
                            BarSeries[instrument][index].CrLine1 = cr;
                            if (cr > cr_h)
                            {
                                cr_h = cr;
                            }
                            if (cr < cr_l)
                            {
                                cr_l = cr;
                            }
                            hasValue = true;
                        }

                        if (index + 1 > 17)
                        {
                            cr = BarSeries[instrument][index - 17].macr2;
                            if (cr < 0 || BarSeries[instrument][index - 17].CrPeriod != CrossCounts[instrument])
                            {
                                cr = ComputeCrMovingAverage(instrument, index - 17, 2);
                            }
                            if (cr >= 0)
                            {
                                BarSeries[instrument][index].CrLine2 = cr;
                                if (cr > cr_h)
                                {
                                    cr_h = cr;
                                }
                                if (cr < cr_l)
                                {
                                    cr_l = cr;
                                }
                                hasValue = true;
                            }

                            if (index + 1 > 28)
                            {
                                cr = BarSeries[instrument][index - 28].macr3;
                                if (cr < 0 || BarSeries[instrument][index - 28].CrPeriod != CrossCounts[instrument])
                                {
                                    cr = ComputeCrMovingAverage(instrument, index - 28, 3);
                                }
                                if (cr >= 0)
                                {
                                    BarSeries[instrument][index].CrLine3 = cr;
                                    if (cr > cr_h)
                                    {
                                        cr_h = cr;
                                    }
                                    if (cr < cr_l)
                                    {
                                        cr_l = cr;
                                    }
                                    hasValue = true;
                                }
                            }
                        }
                    }
                }

                if (hasValue)
                {
                    if (!BarSeries[instrument][index].IndicatorHighs.ContainsKey("cr"))
                    {
                        BarSeries[instrument][index].IndicatorHighs.Add("cr", cr_h);
                    }
                    else
                    {
                        BarSeries[instrument][index].IndicatorHighs["cr"] = cr_h;
                    }
                    if (!BarSeries[instrument][index].IndicatorLows.ContainsKey("cr"))
                    {
                        BarSeries[instrument][index].IndicatorLows.Add("cr", cr_l);
                    }
                    else
                    {
                        BarSeries[instrument][index].IndicatorLows["cr"] = cr_l;
                    }

                    // update high and low
                    if (updateBounds)
                    {
                        // The instrument-wide cr bound only widens here; a bar whose lines sit
                        // inside it returns false.
                        if (cr_h > MaxIndicatorValues[instrument]["cr"])
                        {
                            updateHighLow = true;
                            MaxIndicatorValues[instrument]["cr"] = cr_h;
                        }
                        if (cr_l < MinIndicatorValues[instrument]["cr"])
                        {
                            updateHighLow = true;
                            MinIndicatorValues[instrument]["cr"] = cr_l;
                        }
                    }
                }
            }

            return updateHighLow;
        }



        /// <summary>
        /// Always returns false, so on a tick HasNewExtremes neither recomputes CR nor rescales it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool ShouldSkipCr(string instrument)
        { // CR does not update high and low
            return false;
        }
    }
}
