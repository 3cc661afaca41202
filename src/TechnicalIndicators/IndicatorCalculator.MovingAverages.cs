/*
 * Computes price overlays for one bar of a series keyed by sId: simple and position-weighted
 * moving averages, Bollinger bands, the BBI mean of four weighted averages, bands around the BBI,
 * and envelope bands. Each value is cached on the bar and stretched into the bar's mainH and
 * mainL, so that range covers every overlay. The Update methods fill a bar from its stored Close
 * and reuse cached values. The Calculate helpers roll the previous bar's cached value forward by
 * one bar when it exists and otherwise sum the whole window, so filling bars in ascending order
 * keeps most steps constant time. The Recalculate methods rework an already filled bar when its
 * close changes to curC, and they touch only values that are already cached. UpdateIndicatorAt
 * drives such a change: it picks at most one Recalculate method by the series' indicator type,
 * then folds the bar range into the series-wide ExposureValues and LeverageValues.
 */
using System;
using System.Runtime.CompilerServices;

namespace TechnicalIndicators {
    internal partial class IndicatorCalculator {
        /// <summary>
        /// Public path for re-evaluating one bar after its close changes from prevC to curC. It
        /// routes to the Recalculate method that matches the series' indicator type; an unmatched
        /// type skips that step. With needMinMax set, it then folds the bar's mainH and mainL into
        /// ExposureValues and LeverageValues, which only grow outward here. It returns true when
        /// either of them moved and the scale was recomputed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateIndicatorAt(string sId, int sPos, double prevC, double curC, bool needMinMax) {
            bool b = false;
            // The type string is compared with ordinal, case-sensitive Equals, and the chain stops
            // at the first match.
            if (IndicatorTypes[sId].Equals("ma")) RecalculateMa(sId, sPos, curC);
            else if (IndicatorTypes[sId].Equals("ema")) RecalculateEma(sId, sPos, curC);
            else if (IndicatorTypes[sId].Equals("boll")) RecalculateBollinger(sId, sPos, prevC, curC);
            else if (IndicatorTypes[sId].Equals("bbiboll")) RecalculateBbibollinger(sId, sPos, prevC, curC);
            else if (IndicatorTypes[sId].Equals("ene")) RecalculateEnvelope(sId, sPos, curC);
            else if (IndicatorTypes[sId].Equals("bbi")) RecalculateBbi(sId, sPos, curC);
            // This runs after the recalculation, so the bar's mainH and mainL already include the
            // new overlay values. Example: a series extreme of 50 and a bar mainH of 52 make
            // ExposureValues 52 and set b to true.
            if (needMinMax) {
                if (BarSeries[sId][sPos].mainH > ExposureValues[sId]) {
                    ExposureValues[sId] = BarSeries[sId][sPos].mainH;
                    b = true;
                }
                if (BarSeries[sId][sPos].mainL < LeverageValues[sId]) {
                    LeverageValues[sId] = BarSeries[sId][sPos].mainL;
                    b = true;
                }
                // ComputePriceScale runs at most once per call, even when both extremes moved.
                if (b) ComputePriceScale(sId);
            }
            return b;
        }

        /// <summary>
        /// Simple average of the last day closes ending at sPos, taking the close at sPos from curC
        /// instead of the stored Close so a changing bar can be evaluated. Returns 0 when day is
        /// not positive or when fewer than day bars exist (sPos + 1 &lt; day), and callers treat a
        /// value that is not positive as missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double CalculateSma(string sId, int sPos, int day, double curC) {
            double num = 0.0;
            if (day > 0) {
                int i = -1;
                // The first bar with a full window has no earlier value to roll forward, so it
                // sums from bar 0.
                if (sPos + 1 == day) i = 0;
                else if (sPos + 1 > day) {
                    // Rolling path: when the previous bar cached an average for this period, the
                    // close leaving the window is dropped and curC is added, and i stays -1 so the
                    // full sum is skipped. Example: day 3, previous average 10, Close[sPos - 3] =
                    // 7 and curC 13 give 10 + (13 - 7) / 3 = 12.
                    if (BarSeries[sId][sPos - 1].MovingAverageByPeriod.ContainsKey(day)) {
                        num = (double)BarSeries[sId][sPos - 1].MovingAverageByPeriod[day];
                        num += (curC - BarSeries[sId][sPos - day].Close) / day;
                    } else i = sPos - day + 1;
                }
                // The full sum over bars sPos - day + 1 .. sPos runs only when no rolling value
                // was available. It costs one pass over the window.
                if (i >= 0) {
                    double num2 = 0.0;
                    for (int j = i; j <= sPos; j++) {
                        double num3;
                        if (j < sPos) num3 = BarSeries[sId][j].Close;
                        else num3 = curC;
                        num2 += num3;
                    }
                    num = num2 / day;
                }
            }
            return num;
        }

        /// <summary>
        /// Fills a bar's simple averages for every positive period in MaPeriods[sId] from its
        /// stored Close, then stretches mainH and mainL to include them. Cached values are reused.
        /// A result that is not positive (too few bars) is not cached, so a later call tries again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateMaSeries(string sId, int sPos) {
            int num = MaPeriods[sId].Length;
            for (int i = 0; i < num; i++) {
                int num2 = MaPeriods[sId][i];
                if (num2 > 0) {
                    double num3 = 0.0;
                    // Going through CalculateSma lets this bar reuse the previous bar's cached
                    // value, so filling bars in ascending order keeps each step constant time.
                    if (!BarSeries[sId][sPos].MovingAverageByPeriod.ContainsKey(num2)) {
                        num3 = CalculateSma(sId, sPos, num2, BarSeries[sId][sPos].Close);
                        if (num3 > 0.0) BarSeries[sId][sPos].MovingAverageByPeriod.Add(num2, num3);
                    } else num3 = (double)BarSeries[sId][sPos].MovingAverageByPeriod[num2];
                    // Only positive averages affect the bar's range.
                    if (num3 > 0.0) {
                        if (num3 > BarSeries[sId][sPos].mainH)
                            BarSeries[sId][sPos].mainH = num3;
                        else if (num3 < BarSeries[sId][sPos].mainL)
                            BarSeries[sId][sPos].mainL = num3;
                    }
                }
            }
        }

        /// <summary>
        /// Reworks the simple averages of an already filled bar with curC in place of its close.
        /// Only periods already cached at sPos are touched. mainH and mainL are only ever widened
        /// here, so a range stretched by an earlier close stays stretched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RecalculateMa(string sId, int sPos, double curC) {
            for (int i = MaPeriods[sId].Length, j = 0; j < i; j++) {
                int num = MaPeriods[sId][j];
                if (num > 0 && BarSeries[sId][sPos].MovingAverageByPeriod.ContainsKey(num)) {
                    double num2 = CalculateSma(sId, sPos, num, curC);
                    // The cached value is overwritten; unlike UpdateMaSeries, the result is stored
                    // even when it is 0.
                    BarSeries[sId][sPos].MovingAverageByPeriod[num] = num2;
                    if (num2 > BarSeries[sId][sPos].mainH) {
                        BarSeries[sId][sPos].mainH = num2;
                    }
                    if (num2 < BarSeries[sId][sPos].mainL) {
                        BarSeries[sId][sPos].mainL = num2;
                    }
                }
            }
        }

        /// <summary>
        /// Position-weighted average of the last day closes ending at sPos, with curC in place of
        /// the close at sPos. The close at j gets weight j - sPos + day, so the oldest close in the
        /// window weighs 1 and curC weighs day. The weighted sum is divided by WeightSum(day).
        /// Returns 0 for a day that is not positive or for fewer than day bars.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double CalculateEma(string sId, int sPos, int day, double curC) {
            double num = 0.0;
            if (day > 0) {
                int num2 = Common.NumberHelper.WeightSum(day);
                int num3 = -1;
                if (sPos + 1 == day) num3 = 0;
                else if (sPos + 1 > day) {
                    if (BarSeries[sId][sPos - 1].ExponentialMovingAverageByPeriod.ContainsKey(day)) {
                        double num4 = 0;
                        // Rolling path: the new value is the previous one plus (day times curC
                        // minus the plain sum of closes sPos - day .. sPos - 1) over the same
                        // divisor. Shifting the window lowers every remaining weight by one and
                        // drops the oldest close, which is exactly that difference.
                        for (int i = sPos - 1; i >= sPos - day; i--) num4 += BarSeries[sId][i].Close;
                        num = (double)BarSeries[sId][sPos - 1].ExponentialMovingAverageByPeriod[day];
                        num += (double)(day * curC - num4) / num2;
                    } else num3 = sPos - day + 1;
                }
                // Full sum example: day 3 with closes 10 and 11 before sPos and curC 12 gives 1*10
                // + 2*11 + 3*12 = 68, divided by WeightSum(3).
                if (num3 >= 0) {
                    for (int j = num3; j <= sPos; j++) {
                        double num4;
                        if (j < sPos) num4 = BarSeries[sId][j].Close;
                        else num4 = curC;
                        num += (j - sPos + day) * num4 / num2;
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Same fill pattern as UpdateMaSeries, but over EmaPeriods[sId] and the
        /// ExponentialMovingAverageByPeriod cache, using CalculateEma.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateEmaSeries(string sId, int sPos) {
            int num = EmaPeriods[sId].Length;
            for (int i = 0; i < num; i++) {
                int num2 = EmaPeriods[sId][i];
                if (num2 > 0) {
                    double num3 = 0.0;
                    if (!BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num2)) {
                        num3 = CalculateEma(sId, sPos, num2, BarSeries[sId][sPos].Close);
                        if (num3 > 0.0) BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Add(num2, num3);
                    } else num3 = (double)BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num2];
                    if (num3 > 0.0) {
                        if (num3 > BarSeries[sId][sPos].mainH)
                            BarSeries[sId][sPos].mainH = num3;
                        else if (num3 < BarSeries[sId][sPos].mainL)
                            BarSeries[sId][sPos].mainL = num3;
                    }
                }
            }
        }

        /// <summary>
        /// Same rework pattern as RecalculateMa for the weighted averages: only cached periods are
        /// recalculated with curC and overwritten, and the bar range is only widened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RecalculateEma(string sId, int sPos, double curC) {
            for (int i = EmaPeriods[sId].Length, j = 0; j < i; j++) {
                int num = EmaPeriods[sId][j];
                if (num > 0 && BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num)) {
                    double num2 = CalculateEma(sId, sPos, num, curC);
                    BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num] = num2;
                    if (num2 > BarSeries[sId][sPos].mainH) {
                        BarSeries[sId][sPos].mainH = num2;
                    }
                    if (num2 < BarSeries[sId][sPos].mainL) {
                        BarSeries[sId][sPos].mainL = num2;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the Bollinger bands at sPos from stored closes. boll holds mean, variance, upper
        /// band and lower band, and bollN and bollQ record the period and width they were built
        /// with, so a change to BollPeriod or BollWidth forces a rebuild. num and num2 start at 0
        /// and 1000000 as markers for "no band", which leaves mainH and mainL untouched when
        /// nothing was built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateBollinger(string sId, int sPos) {
            double num = 0.0;
            double num2 = 1000000.0;
            if (BarSeries[sId][sPos].boll[0] <= 0.0 || BarSeries[sId][sPos].bollN != BollPeriod[sId] || BarSeries[sId][sPos].bollQ != BollWidth[sId]) {
                double num3 = 0.0;
                double num4 = -1.0;
                // A cached simple average for the same period is reused as the mean. In that path
                // the variance is summed directly over the window around that mean.
                if (BarSeries[sId][sPos].MovingAverageByPeriod.ContainsKey(BollPeriod[sId])) {
                    num3 = (double)BarSeries[sId][sPos].MovingAverageByPeriod[BollPeriod[sId]];
                    num4 = 0.0;
                    for (int k = sPos - BollPeriod[sId] + 1; k <= sPos; k++) num4 += Math.Pow(BarSeries[sId][k].Close - num3, 2.0);
                    num4 /= BollPeriod[sId];
                } else {
                    int j = -1;
                    if (sPos + 1 == BollPeriod[sId]) j = 0;
                    else if (sPos + 1 > BollPeriod[sId]) {
                        // Rolling from the previous bar's bands is allowed only if they used the
                        // same period and width. The mean moves by (new close minus leaving close)
                        // / n. Because n times the variance is the sum of squares minus n times
                        // the mean squared, the variance becomes (n*oldVar + new² - old² +
                        // n*(oldMean² - newMean²)) / n. Example: n 3, window 2, 4, 6 (mean 4,
                        // variance 8/3), gaining 8 and losing 2, gives mean 6 and variance (8 + 60
                        // - 60) / 3 = 8/3, matching the window 4, 6, 8.
                        double value = BarSeries[sId][sPos - 1].boll[0];
                        double value2 = BollPeriod[sId] * BarSeries[sId][sPos - 1].boll[1];
                        if (value > 0.0 && BarSeries[sId][sPos - 1].bollN == BollPeriod[sId] && BarSeries[sId][sPos - 1].bollQ == BollWidth[sId]) {
                            double num5 = BarSeries[sId][sPos - BollPeriod[sId]].Close;
                            double num6 = BarSeries[sId][sPos].Close;
                            num3 = value + (num6 - num5) / BollPeriod[sId];
                            num4 = (value2 + (num6 + num5) * (num6 - num5) + BollPeriod[sId] * (value + num3) * (value - num3)) / BollPeriod[sId];
                        } else j = sPos - BollPeriod[sId] + 1;
                    }
                    // Full window path: the variance is (sum of squares - n*mean²) / n. Example:
                    // closes 2, 4, 6 give mean 4 and (56 - 48) / 3 = 8/3. With fewer than
                    // BollPeriod bars, j stays -1, the mean stays 0 and no bands are stored.
                    if (j >= 0) {
                        num4 = 0.0;
                        int k = j;
                        double num7 = 0.0;
                        while (k <= sPos) {
                            double c = BarSeries[sId][k].Close;
                            num7 += c;
                            num4 += Math.Pow(c, 2.0);
                            k++;
                        }
                        num3 = num7 / BollPeriod[sId];
                        num4 -= BollPeriod[sId] * Math.Pow(num3, 2.0);
                        num4 /= BollPeriod[sId];
                    }
                }
                if (num3 > 0.0) {
                    // Rounding in the rolling and sum-of-squares forms can make the variance
                    // slightly negative, so it is clamped before the square root.
                    if (num4 < 0.0) num4 = 0.0;
                    // The half width is BollWidth standard deviations. Example: mean 4, variance
                    // 8/3 and width 2 give about 3.27, so the upper band is 7.27 and the lower
                    // band 0.73.
                    double num8 = BollWidth[sId] * Math.Sqrt(num4);
                    num = num3 + num8;
                    num2 = num3 - num8;
                    BarSeries[sId][sPos].bollN = BollPeriod[sId];
                    BarSeries[sId][sPos].bollQ = BollWidth[sId];
                    BarSeries[sId][sPos].boll[0] = num3;
                    BarSeries[sId][sPos].boll[1] = num4;
                    BarSeries[sId][sPos].boll[2] = num;
                    BarSeries[sId][sPos].boll[3] = num2;
                }
            } else {
                // Cached bands built with matching parameters are reused as they are.
                num = BarSeries[sId][sPos].boll[2];
                num2 = BarSeries[sId][sPos].boll[3];
            }
            // Both markers must have changed before the bands can stretch the bar's range.
            if (num > 0.0 && num2 < 1000000.0) {
                if (num > BarSeries[sId][sPos].mainH) {
                    BarSeries[sId][sPos].mainH = num;
                }
                if (num2 < BarSeries[sId][sPos].mainL) {
                    BarSeries[sId][sPos].mainL = num2;
                }
            }
        }

        /// <summary>
        /// Reworks the bands of a bar whose close changed from prevC to curC without rescanning the
        /// window. The stored mean and variance are updated as if prevC left the window and curC
        /// entered it, which holds only if prevC is the close the stored values were built from.
        /// Bars without bands for the current period and width, or with a period or width that is
        /// not positive, are left as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RecalculateBollinger(string sId, int sPos, double prevC, double curC) {
            if (BollPeriod[sId] > 0 && BollWidth[sId] > 0.0) {
                double num = BarSeries[sId][sPos].boll[0];
                if ((double)BarSeries[sId][sPos].bollN == BollPeriod[sId] && BarSeries[sId][sPos].bollQ == BollWidth[sId] && num > 0.0) {
                    double num2 = num + (curC - prevC) / BollPeriod[sId];
                    double num3 = BarSeries[sId][sPos].boll[1];
                    // Example: window 4, 6, 8 (mean 6, variance 8/3) with 8 replaced by 11 gives
                    // mean 6 + 3/3 = 7 and variance (8 + 19*3 + 3*13*(-1)) / 3 = 26/3, matching
                    // the window 4, 6, 11.
                    double num4 = (BollPeriod[sId] * num3 + (curC + prevC) * (curC - prevC) + BollPeriod[sId] * (num + num2) * (num - num2)) / BollPeriod[sId];
                    if (num4 < 0.0) num4 = 0.0;
                    double num5 = BollWidth[sId] * Math.Sqrt(num4);
                    double num6 = num2 + num5;
                    double num7 = num2 - num5;
                    BarSeries[sId][sPos].boll[0] = num2;
                    BarSeries[sId][sPos].boll[1] = num4;
                    BarSeries[sId][sPos].boll[2] = num6;
                    BarSeries[sId][sPos].boll[3] = num7;
                    if (num6 > BarSeries[sId][sPos].mainH) {
                        BarSeries[sId][sPos].mainH = num6;
                    }
                    if (num7 < BarSeries[sId][sPos].mainL) {
                        BarSeries[sId][sPos].mainL = num7;
                    }
                }
            }
        }

        /// <summary>
        /// Bands around the BBI. The mean and variance come from the BBI values over the last
        /// BbibollPeriod bars, but the bands are centred on the BBI of sPos itself, at BbibollWidth
        /// standard deviations. bbiboll holds window mean, variance, upper band and lower band, and
        /// bbibollM and bbibollQ hold the period and width used. A rebuild happens when the BBI or
        /// the bands are missing or those parameters changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateBbibollinger(string sId, int sPos) {
            double num = 0.0;
            double num2 = 1000000.0;
            if (!BarSeries[sId][sPos].BbiValuesByParams.ContainsKey(BbiBollPeriods[sId]) || BarSeries[sId][sPos].bbiboll[0] <= 0.0 || BarSeries[sId][sPos].bbibollM != BbibollPeriod[sId] || BarSeries[sId][sPos].bbibollQ != BbibollWidth[sId]) {
                double num3;
                if (BarSeries[sId][sPos].BbiValuesByParams.ContainsKey(BbiBollPeriods[sId]))
                    num3 = (double)BarSeries[sId][sPos].BbiValuesByParams[BbiBollPeriods[sId]];
                else {
                    num3 = CalculateBbi(sId, sPos, BbiBollPeriods[sId], BarSeries[sId][sPos].Close);
                }
                // Storing the BBI of sPos here lets the window loop below read it back from the
                // cache.
                if (num3 > 0.0) {
                    if (!BarSeries[sId][sPos].BbiValuesByParams.ContainsKey(BbiBollPeriods[sId])) {
                        BarSeries[sId][sPos].BbiValuesByParams.Add(BbiBollPeriods[sId], num3);
                    } else {
                        BarSeries[sId][sPos].BbiValuesByParams[BbiBollPeriods[sId]] = num3;
                    }
                    int num4 = BbiBollPeriods[sId][0];
                    int num5 = BbiBollPeriods[sId][1];
                    int num6 = BbiBollPeriods[sId][2];
                    int num7 = BbiBollPeriods[sId][3];
                    // This is the longest of the four periods; the first bar that can have a BBI
                    // value is at index num8 - 1.
                    int num8 = Common.NumberHelper.Max(num4, num5);
                    num8 = Common.NumberHelper.Max(num8, num6);
                    num8 = Common.NumberHelper.Max(num8, num7);
                    double num9 = 0.0;
                    double num10 = 0.0;
                    // Requires enough bars for the first index value plus BbibollPeriod - 1 more
                    // values. For example, a longest BBI period of 3 and a period of 10 need at least 12
                    // bars.
                    if (sPos + 1 >= num8 + BbibollPeriod[sId] - 1) {
                        double num11 = 0.0;
                        // Each bar in the window takes its BBI from the cache or computes it from
                        // its own Close and caches it, so later calls for neighbouring bars skip
                        // the work.
                        for (int i = sPos - BbibollPeriod[sId] + 1; i <= sPos; i++) {
                            double num12;
                            if (BarSeries[sId][i].BbiValuesByParams.ContainsKey(BbiBollPeriods[sId]))
                                num12 = (double)BarSeries[sId][i].BbiValuesByParams[BbiBollPeriods[sId]];
                            else {
                                num12 = CalculateBbi(sId, i, BbiBollPeriods[sId], BarSeries[sId][i].Close);
                            }
                            if (!BarSeries[sId][i].BbiValuesByParams.ContainsKey(BbiBollPeriods[sId])) {
                                BarSeries[sId][i].BbiValuesByParams.Add(BbiBollPeriods[sId], num12);
                            } else BarSeries[sId][i].BbiValuesByParams[BbiBollPeriods[sId]] = num12;
                            num11 += num12;
                            num10 += Math.Pow(num12, 2.0);
                        }
                        num9 = num11 / BbibollPeriod[sId];
                        // The variance uses the sum of squares minus BbibollPeriod times the mean
                        // squared, and it is clamped at 0 for rounding.
                        num10 -= BbibollPeriod[sId] * Math.Pow(num9, 2.0);
                        num10 /= BbibollPeriod[sId];
                        if (num10 < 0.0) num10 = 0.0;
                    }
                    // With too few bars, num9 stays 0, so no bands are stored and the range is
                    // untouched, although the BBI of sPos was still cached.
                    if (num9 > 0.0) {
                        BarSeries[sId][sPos].bbibollM = BbibollPeriod[sId];
                        BarSeries[sId][sPos].bbibollQ = BbibollWidth[sId];
                        // Example: a current BBI of 20, variance 4 and width 2 give a half width
                        // of 4, so the bands are 24 and 16.
                        double num13 = BbibollWidth[sId] * Math.Sqrt(num10);
                        num = num3 + num13;
                        num2 = num3 - num13;
                        BarSeries[sId][sPos].bbiboll[0] = num9;
                        BarSeries[sId][sPos].bbiboll[1] = num10;
                        BarSeries[sId][sPos].bbiboll[2] = num;
                        BarSeries[sId][sPos].bbiboll[3] = num2;
                    }
                }
            } else {
                num = BarSeries[sId][sPos].bbiboll[2];
                num2 = BarSeries[sId][sPos].bbiboll[3];
            }
            if (num > 0.0 && num2 < 1000000.0) {
                if (num > BarSeries[sId][sPos].mainH) {
                    BarSeries[sId][sPos].mainH = num;
                }
                if (num2 < BarSeries[sId][sPos].mainL) {
                    BarSeries[sId][sPos].mainL = num2;
                }
            }
        }

        /// <summary>
        /// Reworks the bands of a bar whose close became curC. The old BBI of sPos is treated as
        /// leaving the window and the new one as entering it. The stored mean and variance move by
        /// the same identity used for the Bollinger bands, and the bands are re-centred on the new
        /// BBI. This runs only when the BBI and the bands are cached with the current period and
        /// width.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RecalculateBbibollinger(string sId, int sPos, double prevC, double curC) {
            double num = BarSeries[sId][sPos].bbiboll[0];
            if (BarSeries[sId][sPos].BbiValuesByParams.ContainsKey(BbiBollPeriods[sId]) && num > 0.0 && BarSeries[sId][sPos].bbibollM == BbibollPeriod[sId] && BarSeries[sId][sPos].bbibollQ == BbibollWidth[sId]) {
                double num3 = (double)BarSeries[sId][sPos].BbiValuesByParams[BbiBollPeriods[sId]];
                // CalculateBbi reuses any cached per-period average, so the four entries at sPos
                // are removed first. That makes it recompute them from curC and cache the new
                // values instead of returning the ones built from the old close.
                foreach (int p in BbiBollPeriods[sId]) BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Remove(p);
                double num2 = CalculateBbi(sId, sPos, BbiBollPeriods[sId], curC);
                // Example: n 5, mean 10, old BBI 12 and new BBI 17 give a new mean of 10 + 5/5 =
                // 11.
                double num4 = num + (num2 - num3) / BbibollPeriod[sId];
                double num5 = BarSeries[sId][sPos].bbiboll[1];
                double num6 = (BbibollPeriod[sId] * num5 + (num2 + num3) * (num2 - num3) + BbibollPeriod[sId] * (num + num4) * (num - num4)) / BbibollPeriod[sId];
                if (num6 < 0.0) num6 = 0.0;
                double num7 = BbibollWidth[sId] * Math.Sqrt(num6);
                double num8 = num2 + num7;
                double num9 = num2 - num7;
                // The new BBI replaces the old one, so a later recalculation subtracts the right
                // value.
                BarSeries[sId][sPos].BbiValuesByParams[BbiBollPeriods[sId]] = num2;
                BarSeries[sId][sPos].bbiboll[0] = num4;
                BarSeries[sId][sPos].bbiboll[1] = num6;
                BarSeries[sId][sPos].bbiboll[2] = num8;
                BarSeries[sId][sPos].bbiboll[3] = num9;
                if (num8 > BarSeries[sId][sPos].mainH) {
                    BarSeries[sId][sPos].mainH = num8;
                }
                if (num9 < BarSeries[sId][sPos].mainL) {
                    BarSeries[sId][sPos].mainL = num9;
                }
            }
        }

        /// <summary>
        /// Envelope bands for EnePeriod around the simple average. Each of the two BucketRanges
        /// values widens the average by 0.001 per unit on both sides, giving two upper and two
        /// lower bands, stored as upper1, upper2, lower1, lower2. The average is also cached in
        /// MovingAverageByPeriod, where the MA overlay for the same period shares it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateEnvelope(string sId, int sPos) {
            double num = 0.0;
            double num2 = 1000000.0;
            int num3 = EnePeriod[sId];
            int num4 = BucketRanges[sId][0];
            int num5 = BucketRanges[sId][1];
            // A rebuild runs when either the average or the band set is missing. An average that
            // is not positive (too few bars) stores nothing and leaves the markers unchanged.
            if (!BarSeries[sId][sPos].MovingAverageByPeriod.ContainsKey(num3) || !BarSeries[sId][sPos].EneValuesByParams.ContainsKey(BucketRanges[sId])) {
                double num6 = CalculateSma(sId, sPos, num3, BarSeries[sId][sPos].Close);
                if (num6 > 0.0) {
                    if (!BarSeries[sId][sPos].MovingAverageByPeriod.ContainsKey(num3)) {
                        BarSeries[sId][sPos].MovingAverageByPeriod.Add(num3, num6);
                    } else BarSeries[sId][sPos].MovingAverageByPeriod[num3] = num6;
                    // Example: an average of 100 with ranges 25 and 50 gives uppers of 102.5 and
                    // 105 and lowers of 97.5 and 95.
                    double num7 = (1.0 + 0.001 * num4) * num6;
                    double num8 = (1.0 + 0.001 * num5) * num6;
                    double num9 = (1.0 - 0.001 * num4) * num6;
                    double num10 = (1.0 - 0.001 * num5) * num6;
                    if (!BarSeries[sId][sPos].EneValuesByParams.ContainsKey(BucketRanges[sId])) {
                        BarSeries[sId][sPos].EneValuesByParams.Add(BucketRanges[sId], new double[] { num7, num8, num9, num10 });
                    } else BarSeries[sId][sPos].EneValuesByParams[BucketRanges[sId]] = new double[] { num7, num8, num9, num10 };
                    // The upper extent used for the range is the larger of the two upper bands. The lower extent is the smaller of the two lower bands.
                    num = Max(num7, num8);
                    num2 = Common.NumberHelper.Min(num9, num10);
                }
            } else {
                // Cached bands are reused; the stored order puts the uppers at indexes 0 and 1 and
                // the lowers at 2 and 3.
                double value = BarSeries[sId][sPos].EneValuesByParams[BucketRanges[sId]][0];
                double value2 = BarSeries[sId][sPos].EneValuesByParams[BucketRanges[sId]][1];
                double value3 = BarSeries[sId][sPos].EneValuesByParams[BucketRanges[sId]][2];
                double value4 = BarSeries[sId][sPos].EneValuesByParams[BucketRanges[sId]][3];
                num = Max(value, value2);
                num2 = Common.NumberHelper.Min(value3, value4);
            }
            if (num > 0.0 && num2 < 1000000.0) {
                if (num > BarSeries[sId][sPos].mainH) {
                    BarSeries[sId][sPos].mainH = num;
                }
                if (num2 < BarSeries[sId][sPos].mainL) {
                    BarSeries[sId][sPos].mainL = num2;
                }
            }
        }

        /// <summary>
        /// Reworks the average and both band pairs with curC in place of the close, only when both
        /// are already cached at sPos. The result is stored even if it is 0, and the bar range is
        /// only widened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RecalculateEnvelope(string sId, int sPos, double curC) {
            int num = EnePeriod[sId];
            int num2 = BucketRanges[sId][0];
            int num3 = BucketRanges[sId][1];
            if (BarSeries[sId][sPos].MovingAverageByPeriod.ContainsKey(num) && BarSeries[sId][sPos].EneValuesByParams.ContainsKey(BucketRanges[sId])) {
                double num4 = CalculateSma(sId, sPos, num, curC);
                BarSeries[sId][sPos].MovingAverageByPeriod[num] = num4;
                double num5 = (1.0 + 0.001 * num2) * num4;
                double num6 = (1.0 + 0.001 * num3) * num4;
                double num7 = (1.0 - 0.001 * num2) * num4;
                double num8 = (1.0 - 0.001 * num3) * num4;
                BarSeries[sId][sPos].EneValuesByParams[BucketRanges[sId]] = new double[] { num5, num6, num7, num8 };
                double num9 = Max(num5, num6);
                double num10 = Common.NumberHelper.Min(num7, num8);
                if (num9 > BarSeries[sId][sPos].mainH) {
                    BarSeries[sId][sPos].mainH = num9;
                }
                if (num10 < BarSeries[sId][sPos].mainL) {
                    BarSeries[sId][sPos].mainL = num10;
                }
            }
        }

        /// <summary>
        /// BBI of sPos: the mean of the four weighted averages for the periods in daysArr, using
        /// curC for the close at sPos. Returns 0 unless daysArr has exactly four positive periods
        /// and there are at least as many bars as the longest one. Each average missing from the
        /// bar's cache is computed and cached, so a call with a curC different from the stored
        /// Close leaves values built from curC in the cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double CalculateBbi(string sId, int sPos, int[] daysArr, double curC) {
            double num = 0.0;
            if (daysArr.Length == 4) {
                int num2 = daysArr[0];
                int num3 = daysArr[1];
                int num4 = daysArr[2];
                int num5 = daysArr[3];
                if (num2 > 0 && num3 > 0 && num4 > 0 && num5 > 0) {
                    int num6 = Common.NumberHelper.Max(num2, num3);
                    num6 = Common.NumberHelper.Max(num6, num4);
                    num6 = Common.NumberHelper.Max(num6, num5);
                    if (sPos + 1 >= num6) {
                        double num7;
                        // A repeated period finds the cache entry added for its first occurrence,
                        // so the Add calls never meet a duplicate key.
                        if (BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num2))
                            num7 = (double)BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num2];
                        else {
                            num7 = CalculateEma(sId, sPos, num2, curC);
                            BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Add(num2, num7);
                        }
                        double num8;
                        if (BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num3))
                            num8 = (double)BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num3];
                        else {
                            num8 = CalculateEma(sId, sPos, num3, curC);
                            BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Add(num3, num8);
                        }
                        double num9;
                        if (BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num4))
                            num9 = (double)BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num4];
                        else {
                            num9 = CalculateEma(sId, sPos, num4, curC);
                            BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Add(num4, num9);
                        }
                        double num10;
                        if (BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num5))
                            num10 = (double)BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num5];
                        else {
                            num10 = CalculateEma(sId, sPos, num5, curC);
                            BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Add(num5, num10);
                        }
                        // Example: averages of 10, 11, 12 and 13 give a BBI of 11.5.
                        num = (num7 + num8 + num9 + num10) / 4.0;
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Fills the BBI of sPos for BbiPeriods[sId] from the stored close, caching it only when it
        /// is positive, and widens mainH and mainL to include it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateBbi(string sId, int sPos) {
            double num = 0.0;
            if (!BarSeries[sId][sPos].BbiValuesByParams.ContainsKey(BbiPeriods[sId])) {
                num = CalculateBbi(sId, sPos, BbiPeriods[sId], BarSeries[sId][sPos].Close);
                if (num > 0.0) {
                    if (!BarSeries[sId][sPos].BbiValuesByParams.ContainsKey(BbiPeriods[sId])) {
                        BarSeries[sId][sPos].BbiValuesByParams.Add(BbiPeriods[sId], num);
                    } else
                        BarSeries[sId][sPos].BbiValuesByParams.Add(BbiPeriods[sId], num);
                }
            } else num = (double)BarSeries[sId][sPos].BbiValuesByParams[BbiPeriods[sId]];
            if (num > 0.0) {
                if (num > BarSeries[sId][sPos].mainH)
                    BarSeries[sId][sPos].mainH = num;
                if (num < BarSeries[sId][sPos].mainL)
                    BarSeries[sId][sPos].mainL = num;
            }
        }

        /// <summary>
        /// Reworks a cached BBI with curC. The four averages are computed directly by CalculateEma,
        /// bypassing the bar's cache, and then written back so the cache matches the new close;
        /// their mean replaces the BBI. BbiPeriods[sId] is read at four indexes directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RecalculateBbi(string sId, int sPos, double curC) {
            if (BarSeries[sId][sPos].BbiValuesByParams.ContainsKey(BbiPeriods[sId])) {
                int num = BbiPeriods[sId][0];
                int num2 = BbiPeriods[sId][1];
                int num3 = BbiPeriods[sId][2];
                int num4 = BbiPeriods[sId][3];
                double num5 = CalculateEma(sId, sPos, num, curC);
                double num6 = CalculateEma(sId, sPos, num2, curC);
                double num7 = CalculateEma(sId, sPos, num3, curC);
                double num8 = CalculateEma(sId, sPos, num4, curC);
                if (!BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num))
                    BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Add(num, num5);
                else BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num] = num5;
                if (!BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num2))
                    BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Add(num2, num6);
                else BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num2] = num6;
                if (!BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num3))
                    BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Add(num3, num7);
                else BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num3] = num7;
                if (!BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.ContainsKey(num4))
                    BarSeries[sId][sPos].ExponentialMovingAverageByPeriod.Add(num4, num8);
                else
                    BarSeries[sId][sPos].ExponentialMovingAverageByPeriod[num4] = num8;
                double num9 = (num5 + num6 + num7 + num8) / 4.0;
                // Only the BBI changes here; the range, as in the other Recalculate methods, is
                // widened but never narrowed.
                BarSeries[sId][sPos].BbiValuesByParams[BbiPeriods[sId]] = num9;
                if (num9 > BarSeries[sId][sPos].mainH)
                    BarSeries[sId][sPos].mainH = num9;
                if (num9 < BarSeries[sId][sPos].mainL)
                    BarSeries[sId][sPos].mainL = num9;
            }
        }

        /// <summary>
        /// Routes an indicator name to its method for bar sPos, passing false as the last argument.
        /// Names are compared ordinally and case-sensitively, the first match returns, and an
        /// unknown name does nothing. A null indName throws on the first Equals call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ComputeIndicatorByName(string sId, int sPos, string indName) {
            if (indName.Equals("kdj")) {
                ComputeKdj(sId, sPos, false);
                return;
            }
            if (indName.Equals("arbr")) {
                UpdateArbr(sId, sPos, false);
                return;
            }
            if (indName.Equals("psy")) {
                UpdatePsy(sId, sPos, false);
                return;
            }
            if (indName.Equals("macd")) {
                UpdateMacd(sId, sPos, false);
                return;
            }
            if (indName.Equals("dma")) {
                UpdateDma(sId, sPos, false);
                return;
            }
            if (indName.Equals("wr")) {
                InitWilliamsR(sId, sPos, false);
                return;
            }
            if (indName.Equals("vr")) {
                InitVolumeRatio(sId, sPos, false);
                return;
            }
            if (indName.Equals("cci")) {
                UpdateCci(sId, sPos, false);
                return;
            }
            if (indName.Equals("roc")) {
                UpdateRoc(sId, sPos, false);
                return;
            }
            if (indName.Equals("atr")) {
                InitAtr(sId, sPos, false);
                return;
            }
            if (indName.Equals("rsi")) {
                UpdateRsi(sId, sPos, false);
                return;
            }
            if (indName.Equals("bias")) {
                UpdateBias(sId, sPos, false);
                return;
            }
            if (indName.Equals("cr")) {
                ComputeCr(sId, sPos, false);
                return;
            }
            if (indName.Equals("dmi")) {
                InitDmi(sId, sPos, false);
                return;
            }
        }
    }
}
