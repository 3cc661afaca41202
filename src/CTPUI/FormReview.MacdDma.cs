/*
 * Computes technical indicators bar by bar for the per-ticker bar lists in bars: AR/BR, the
 * psychological line with its average, a MACD from two EMAs and a weighted signal line, DMA from
 * two simple averages, Williams %R, a volume ratio, and an average true range. Each Update method
 * reads its periods from IndicatorCalculator tables by the key TR and caches results on the bar.
 * With doCheckHiLo set, it widens the ticker's IndicatorScales and indicatorLow ranges and returns
 * true when either grew. Values of 10^6 or more, or below zero, mark results not yet computed.
 * Several methods extend the previous bar's result instead of rescanning a window.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormReview : Form
    {
        /// <summary>
        /// Computes AR and BR for bar indBar over a window of ArbrPeriod[TR] bars and caches them
        /// as the pair [AR, BR] in N_arbr under that period. It does nothing and returns false when
        /// the bar already has an entry for the period, or when fewer bars than the period exist up
        /// to indBar. The return value is true only when doCheckHiLo is set and the bar's larger or
        /// smaller value pushed past the ticker's stored range.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdateArbrIndicator(string barTicker, string TR, int indBar, bool doCheckHiLo)
        {
            // Stays false unless a range bound for the ticker is widened below.
            bool retBool = false;

            // An existing N_arbr entry for this period means the bar is done. A different period
            // is a different key, so changing ArbrPeriod[TR] makes bars compute again.
            if (!bars[barTicker][indBar].N_arbr.ContainsKey(IndicatorCalculator.ArbrPeriod[TR]))
            {
                // Stale arbr extremes are dropped first, so a bar whose window is not yet full
                // ends up with no entry rather than an old one.
                if (bars[barTicker][indBar].IndicatorHigh.ContainsKey("arbr"))
                    bars[barTicker][indBar].IndicatorHigh.Remove("arbr");
                if (bars[barTicker][indBar].IndicatorLow.ContainsKey("arbr"))
                    bars[barTicker][indBar].IndicatorLow.Remove("arbr");

                // The -1 and 10^6 starting values mark a window that is not full. The test before
                // the division relies on them to skip bars with too little history.
                double hohoSum = -1;
                double olololSum = -1;
                double hohcSum = (double)Math.Pow(10, 6);
                double clolSum = (double)Math.Pow(10, 6);


                // At least ArbrPeriod[TR] bars must exist up to indBar; for a period of 26, the
                // first bar computed is index 25.
                if (indBar + 1 >= IndicatorCalculator.ArbrPeriod[TR])
                {
                    hohoSum = 0;
                    olololSum = 0;
                    hohcSum = 0;
                    clolSum = 0;
                    // The window covers indBar and the period minus one bars before it, so after
                    // the check above its first index is never below zero.
                    for (int i = indBar - IndicatorCalculator.ArbrPeriod[TR] + 1; i <= indBar; i++)
                    {
                        // AR sums, for each bar, the distance of the high above the open and of
                        // the open above the low.
                        hohoSum += bars[barTicker][i].HighPrice - bars[barTicker][i].OpenPrice;
                        olololSum += bars[barTicker][i].OpenPrice - bars[barTicker][i].LowPrice;

                        // Only index 0 has no previous bar, so its BR terms use the bar's own open
                        // in place of a prior close.
                        if (i <= 0)
                        {
                            hohcSum += bars[barTicker][i].HighPrice - bars[barTicker][i].OpenPrice;
                            clolSum += bars[barTicker][i].OpenPrice - bars[barTicker][i].LowPrice;
                        }
                        else
                        {
                            // BR measures the high above and the low below the previous close. On
                            // a gap either term can be negative, so these sums are not bounded
                            // below by zero.
                            hohcSum += bars[barTicker][i].HighPrice - 
                                bars[barTicker][i - 1].ClosePrice;
                            clolSum += bars[barTicker][i - 1].ClosePrice - 
                                bars[barTicker][i].LowPrice;
                        }
                    }
                }

                // The AR sums stay at -1 and the BR sums at 10^6 when the window was not full, so
                // this test passes only after the loop ran.
                if (hohoSum >= 0 && olololSum >= 0 && hohcSum < (double)Math.Pow(10, 6) && clolSum < (double)Math.Pow(10, 6))
                {
                    double arValue;
                    // Example: highs above open of 2, 1 and 3 sum to 6, and opens above low of 1,
                    // 2 and 1 sum to 4, giving AR = 100 * 6 / 4 = 150.
                    if (olololSum != 0)
                    {
                        arValue = 100 * hohoSum / olololSum;
                    }
                    else if (indBar > 0 && bars[barTicker][indBar-1].N_arbr.ContainsKey(IndicatorCalculator.ArbrPeriod[TR]))
                    {
                        // With zero downside in the window the ratio is undefined. The previous
                        // bar's AR for the same period is carried forward when it exists;
                        // otherwise the bar's own direction picks 100, 0 or 50.
                        arValue = bars[barTicker][indBar-1].N_arbr[IndicatorCalculator.ArbrPeriod[TR]][0];
                    }
                    else if (bars[barTicker][indBar].ClosePrice > bars[barTicker][indBar].OpenPrice)
                    {
                        arValue = 100;
                    }
                    else if (bars[barTicker][indBar].ClosePrice < bars[barTicker][indBar].OpenPrice)
                    {
                        arValue = 0;
                    }
                    else
                    {
                        arValue = 50;
                    }

                    double brValue;
                    if (clolSum != 0)
                    {
                        // BR follows the same scheme: sums of 9 above and 6 below the prior close
                        // give 150. A zero denominator falls back to the previous bar's BR, then
                        // to 100, 0 or 50.
                        brValue = 100 * hohcSum / clolSum;
                    }
                    else if (indBar > 0 && bars[barTicker][indBar - 1].N_arbr.ContainsKey(IndicatorCalculator.ArbrPeriod[TR]))
                    {
                        brValue = bars[barTicker][indBar - 1].N_arbr[IndicatorCalculator.ArbrPeriod[TR]][1];
                    }
                    else if (bars[barTicker][indBar].ClosePrice > bars[barTicker][indBar].OpenPrice)
                    {
                        brValue = 100;
                    }
                    else if (bars[barTicker][indBar].ClosePrice < bars[barTicker][indBar].OpenPrice)
                    {
                        brValue = 0;
                    }
                    else
                    {
                        brValue = 50;
                    }

                    // The pair is stored in the order AR, BR, and the carry-forward branches above
                    // read index 0 and index 1 of the previous bar's pair on that basis.
                    if (!bars[barTicker][indBar].N_arbr.ContainsKey(IndicatorCalculator.ArbrPeriod[TR]))
                    {
                        bars[barTicker][indBar].N_arbr.Add(IndicatorCalculator.ArbrPeriod[TR], new double[] { arValue, brValue });
                    }
                    else
                    {
                        bars[barTicker][indBar].N_arbr[IndicatorCalculator.ArbrPeriod[TR]] = new double[] { arValue, brValue };
                    }

                    // The bar's extremes are the larger and smaller of AR and BR; for AR 150 and
                    // BR 120, upper is 150 and lower is 120.
                    double upper = arValue;
                    double lower = arValue;
                    if (brValue > upper)
                    {
                        upper = brValue;
                    }
                    else if (brValue < lower)
                    {
                        lower = brValue;
                    }

                    if (!bars[barTicker][indBar].IndicatorHigh.ContainsKey("arbr"))
                    {
                        bars[barTicker][indBar].IndicatorHigh.Add("arbr", upper);
                    }
                    else
                    {
                        bars[barTicker][indBar].IndicatorHigh["arbr"] = upper;
                    }

                    if (!bars[barTicker][indBar].IndicatorLow.ContainsKey("arbr"))
                    {
                        bars[barTicker][indBar].IndicatorLow.Add("arbr", lower);
                    }
                    else
                    {
                        bars[barTicker][indBar].IndicatorLow["arbr"] = lower;
                    }

                    // The range maps are read by ticker and the key arbr, so they must already
                    // hold that key when doCheckHiLo is set. Both bounds are checked, so one call
                    // can widen either or both.
                    if (doCheckHiLo)
                    {
                        if (upper > IndicatorScales[barTicker]["arbr"])
                        {
                            retBool = true;
                            IndicatorScales[barTicker]["arbr"] = upper;
                        }

                        if (lower < indicatorLow[barTicker]["arbr"])
                        {
                            retBool = true;
                            indicatorLow[barTicker]["arbr"] = lower;
                        }
                    }
                }
            }

            return retBool;
        }
    
        
        /// <summary>
        /// Computes the psychological line PSY, the percentage of up bars among the last
        /// PsyPeriods[TR][0] bars, and psyma, the simple average of the last PsyPeriods[TR][1] PSY
        /// values. PSY is cached per bar in PsyByPeriod; psyma is stored with the two periods used
        /// to make it in psyParams. The average is slid forward from the previous bar when that bar
        /// holds a psyma made with the same periods, and is otherwise rebuilt over its window.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdatePsyIndicator(string barTicker, string TR, int indBar, bool doCheckHiLo)
        {
            // Stays false unless a range bound for the ticker is widened below.
            bool retBool = false;

            int N_psy;
            int N_psy_s;

            N_psy = IndicatorCalculator.PsyPeriods[TR][0];
            N_psy_s = IndicatorCalculator.PsyPeriods[TR][1];

            // Recomputes when the bar lacks PSY for this period, has no average yet (psyma below
            // zero), or holds an average made with other periods.
            if (!bars[barTicker][indBar].PsyByPeriod.ContainsKey(N_psy) || bars[barTicker][indBar].psyma < 0
                || bars[barTicker][indBar].psyParams[0] != N_psy || bars[barTicker][indBar].psyParams[1] != N_psy_s)
            {
                if (bars[barTicker][indBar].IndicatorHigh.ContainsKey("psy"))
                    bars[barTicker][indBar].IndicatorHigh.Remove("psy");
                if (bars[barTicker][indBar].IndicatorLow.ContainsKey("psy"))
                    bars[barTicker][indBar].IndicatorLow.Remove("psy");

                // A psyma of -1 means not computed, and a startPsyBarInd of -1 means no full
                // rebuild. Both keep these values for bars before the first full window.
                double psyma = -1;
                int startPsyBarInd = -1;

                // PSY first exists at index N_psy - 1, and the average needs N_psy_s of those
                // values, so the first average falls at index N_psy + N_psy_s - 2. With 12 and 6
                // that is index 16, averaging the PSY of indices 11 to 16. At this index the
                // average is built from scratch.
                if (indBar + 1 == N_psy + N_psy_s - 1)
                {
                    startPsyBarInd = indBar - N_psy_s + 1;
                }
                else if (indBar + 1 > N_psy + N_psy_s - 1)
                {
                    // Later bars extend the previous bar's average, but only when that average
                    // exists and was made with the same two periods.
                    if (bars[barTicker][indBar - 1].psyma >= 0
                        && bars[barTicker][indBar - 1].psyParams[0] == N_psy
                        && bars[barTicker][indBar - 1].psyParams[1] == N_psy_s
                        )
                    {
                        psyma = bars[barTicker][indBar - 1].psyma;
                        double newPsy, psyUp;
                        int j;
                        // The current bar's PSY is taken from the cache when present; otherwise it
                        // is counted over its window and cached.
                        if (bars[barTicker][indBar].PsyByPeriod.ContainsKey(N_psy))
                        {
                            newPsy = bars[barTicker][indBar].PsyByPeriod[N_psy];
                        }
                        else
                        {
                            psyUp = 0;
                            // An up bar is one that closes above the previous close. Index 0 has
                            // no previous bar, so it counts as up when it closes above its open.
                            for (j = indBar - N_psy + 1; j <= indBar; j++)
                            {
                                if (j <= 0)
                                {
                                    if (bars[barTicker][j].ClosePrice > bars[barTicker][j].OpenPrice)
                                    {
                                        psyUp++;
                                    }
                                }
                                else if (bars[barTicker][j].ClosePrice > bars[barTicker][j - 1].ClosePrice)
                                {
                                    psyUp++;
                                }
                            }
                            // Example: 7 up bars among N_psy = 12 give PSY = 100 * 7 / 12 ≈ 58.33.
                            newPsy = 100 * psyUp / N_psy;
                            bars[barTicker][indBar].PsyByPeriod.Add(N_psy, newPsy);
                        }
                        // Sliding the average one bar adds the new PSY and drops the one from bar
                        // indBar - N_psy_s. That value must already be in that bar's cache,
                        // because the dictionary indexer throws when the key is missing.
                        double oldPsy = bars[barTicker][indBar - N_psy_s].PsyByPeriod[N_psy];
                        double diffPsy = newPsy - oldPsy;
                        // Example: a previous psyma of 50, a new PSY of 58.33 and a dropped PSY of
                        // 41.67 with N_psy_s = 6 give 50 + 16.66 / 6 ≈ 52.78.
                        psyma += diffPsy / N_psy_s;
                    }
                    else
                    {
                        // Without a usable previous average, the last N_psy_s PSY values are
                        // averaged from scratch.
                        startPsyBarInd = indBar - N_psy_s + 1;
                    }
                }


                // For a full rebuild, each PSY in the last N_psy_s bars is read from its cache or
                // counted and cached, and their mean becomes psyma.
                if (startPsyBarInd >= 0)
                {
                    double tmpPsyma = 0;
                    for (int i = startPsyBarInd; i <= indBar; i++)
                    {
                        double newPsy;
                        if (bars[barTicker][i].PsyByPeriod.ContainsKey(N_psy))
                        {
                            newPsy = bars[barTicker][i].PsyByPeriod[N_psy];
                        }
                        else
                        {
                            double psyUp = 0;
                            for (int j = i - N_psy + 1; j <= i; j++)
                            {
                                if (j <= 0)
                                {
                                    if (bars[barTicker][j].ClosePrice > bars[barTicker][j].OpenPrice)
                                    {
                                        psyUp++;
                                    }
                                }
                                else if (bars[barTicker][j].ClosePrice > bars[barTicker][j - 1].ClosePrice)
                                {
                                    psyUp++;
                                }
                            }
                            newPsy = 100 * psyUp / N_psy;
                            bars[barTicker][i].PsyByPeriod.Add(N_psy, newPsy);
                        }

                        tmpPsyma += newPsy;
                    }

                    psyma = tmpPsyma / N_psy_s;
                }

                // A psyma below zero is still the not-computed marker, so bars before the first
                // full window get no values.
                if (psyma >= 0)
                {
                    // Storing the periods with the average is what lets the next bar's incremental
                    // path, and this method's recompute check, accept it.
                    bars[barTicker][indBar].psyParams[0] = N_psy;
                    bars[barTicker][indBar].psyParams[1] = N_psy_s;
                    bars[barTicker][indBar].psyma = psyma;

                    // The bar's extremes are the larger and smaller of its PSY and psyma; for PSY
                    // 58.33 and psyma 52.78, upper is 58.33 and lower is 52.78.
                    double upper = bars[barTicker][indBar].PsyByPeriod[N_psy];
                    double lower = upper;

                    if (psyma > upper)
                    {
                        upper = psyma;
                    }
                    else if (psyma < lower)
                    {
                        lower = psyma;
                    }

                    if (!bars[barTicker][indBar].IndicatorHigh.ContainsKey("psy"))
                    {
                        bars[barTicker][indBar].IndicatorHigh.Add("psy", upper);
                    } else {
                        bars[barTicker][indBar].IndicatorHigh["psy"] = upper;
                    }

                    if (!bars[barTicker][indBar].IndicatorLow.ContainsKey("psy"))
                    {
                        bars[barTicker][indBar].IndicatorLow.Add("psy", lower);
                    } else {
                        bars[barTicker][indBar].IndicatorLow["psy"] = lower;
                    }

                    // Widens the ticker's psy range when this bar falls outside it, and returns
                    // true so the caller knows the range changed.
                    if (doCheckHiLo)
                    {
                        if (upper > IndicatorScales[barTicker]["psy"])
                        {
                            retBool = true;

                            IndicatorScales[barTicker]["psy"] = upper;
                        }

                        if (lower < indicatorLow[barTicker]["psy"])
                        {
                            retBool = true;

                            indicatorLow[barTicker]["psy"] = lower;
                        }
                    }
                }
            }

            return retBool;
        }
    
        
        /// <summary>
        /// Builds a MACD for bar indBar from CycleRanges[TR]. DIF is the fast EMA (period index 0)
        /// minus the slow EMA (index 1), the signal line DEA is a weighted moving average of DIF
        /// over the index-2 number of bars, and macd is 2 * (DIF - DEA). EMAs are cached in
        /// EmaByPeriod, and DIF, DEA, macd and the period set are stored on the bar. DEA is slid
        /// forward from the previous bar when possible; otherwise it is rebuilt, which may also
        /// refill DIF on earlier bars.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdateMacdIndicator(string barTicker, string TR, int indBar, bool doCheckHiLo)
        {
            // Stays false unless a range bound for the ticker is widened below.
            bool retBool = false;

            // Recomputes when the bar has no macd yet (10^6 or more) or any of its three stored
            // periods differs from the current CycleRanges[TR].
            if (bars[barTicker][indBar].macd >= (double)Math.Pow(10, 6)
                || bars[barTicker][indBar].macdParams[0] != IndicatorCalculator.CycleRanges[TR][0]
                || bars[barTicker][indBar].macdParams[1] != IndicatorCalculator.CycleRanges[TR][1]
                || bars[barTicker][indBar].macdParams[2] != IndicatorCalculator.CycleRanges[TR][2]
                )
            {
                if (bars[barTicker][indBar].IndicatorHigh.ContainsKey("macd"))
                    bars[barTicker][indBar].IndicatorHigh.Remove("macd");
                if (bars[barTicker][indBar].IndicatorLow.ContainsKey("macd"))
                    bars[barTicker][indBar].IndicatorLow.Remove("macd");

                // The fast EMA is reused from the bar's cache when present. Otherwise
                // ComputeExponentialMovingAverage is called with the bar's close.
                double emal;
                int emapks = IndicatorCalculator.CycleRanges[TR][0];
                bool newEmal = true;
                if (bars[barTicker][indBar].EmaByPeriod.ContainsKey(emapks))
                {
                    emal = bars[barTicker][indBar].EmaByPeriod[emapks];
                    newEmal = false;
                }
                else
                {
                    emal = ComputeExponentialMovingAverage(barTicker, indBar, emapks, bars[barTicker][indBar].ClosePrice);
                }
                // Only a positive fast EMA lets the method continue; otherwise nothing is stored
                // and macd keeps its previous value.
                if (emal > 0)
                {
                    if (newEmal)
                    {
                        if (!bars[barTicker][indBar].EmaByPeriod.ContainsKey(emapks))
                        {
                            bars[barTicker][indBar].EmaByPeriod.Add(emapks, emal);
                        }
                        else
                        {
                            bars[barTicker][indBar].EmaByPeriod[emapks] = emal;
                        }
                    }

                    // The slow EMA, period index 1, is looked up the same way and must also be
                    // positive.
                    double emas = 0;
                    int emapkl = IndicatorCalculator.CycleRanges[TR][1];
                    newEmal = true;
                    if (bars[barTicker][indBar].EmaByPeriod.ContainsKey(emapkl))
                    {
                        emas = bars[barTicker][indBar].EmaByPeriod[emapkl];
                        newEmal = false;
                    }
                    else
                    {
                        emas = ComputeExponentialMovingAverage(barTicker, indBar, emapkl, bars[barTicker][indBar].ClosePrice);
                    }
                    if (emas > 0)
                    {
                        if (newEmal)
                        {
                            if (!bars[barTicker][indBar].EmaByPeriod.ContainsKey(emapkl))
                            {
                                bars[barTicker][indBar].EmaByPeriod.Add(emapkl, emas);
                            }
                            else
                            {
                                bars[barTicker][indBar].EmaByPeriod[emapkl] = emas;
                            }
                        }

                        // DIF and the period set are stored even when DEA cannot be formed yet,
                        // because the DEA windows of later bars read DIF and these periods from
                        // each earlier bar.
                        double difV = emal - emas;
                        bars[barTicker][indBar].macdParams = IndicatorCalculator.CycleRanges[TR];
                        bars[barTicker][indBar].DiffLine = difV;


                        // A deaV of 10^6 marks DEA as not computed, and a startDIFInd of -1 means
                        // no rebuild.
                        double deaV = (double)Math.Pow(10, 6);
                        int emapkm = IndicatorCalculator.CycleRanges[TR][2];
                        int startDIFInd = -1;
                        // Weights run from 1 for the oldest DIF to emapkm for the newest, and the
                        // weighted sum is divided by this total from NumberHelper.WeightSum.
                        int difTotalW = NumberHelper.WeightSum(emapkm);

                        // DIF first exists at index emapkl - 1, so the first DEA needs emapkm DIF
                        // values ending at index emapkl + emapkm - 2. With periods 26 and 9 that
                        // is index 33, covering indices 25 to 33.
                        if (indBar + 1 == emapkl + emapkm - 1)
                        {
                            deaV = 0;
                            int j = emapkl - 1;
                            while (j <= indBar)
                            {
                                if (bars[barTicker][j].DiffLine < (double)Math.Pow(10, 6)
                                    && bars[barTicker][j].macdParams[0] == emapks
                                    && bars[barTicker][j].macdParams[1] == emapkl
                                    )
                                {
                                    // The weight j - emapkl + 2 runs from 1 at index emapkl - 1 up
                                    // to emapkm at indBar. With emapkl 26 and emapkm 9, index 25
                                    // gets weight 1 and index 33 gets weight 9.
                                    deaV += (j - emapkl + 2) * bars[barTicker][j].DiffLine / difTotalW;
                                    j++;
                                }
                                else
                                {
                                    // A missing DIF, or one made with other periods, cancels this
                                    // sum and triggers a rebuild starting at that bar.
                                    deaV = (double)Math.Pow(10, 6);
                                    startDIFInd = j;
                                    break;
                                }
                            }
                        }
                        else if (indBar + 1 > emapkl + emapkm - 1)
                        {
                            // Later bars slide the previous DEA forward when it exists and was
                            // made with all three current periods.
                            if (bars[barTicker][indBar - 1].SignalLine < (double)Math.Pow(10, 6)
                                && bars[barTicker][indBar - 1].macdParams[0] == emapks
                                && bars[barTicker][indBar - 1].macdParams[1] == emapkl
                                && bars[barTicker][indBar - 1].macdParams[2] == emapkm
                                )
                            {
                                double tmpDifV = 0;
                                // Sums the emapkm DIF values before indBar, scanning backwards.
                                // The first invalid value found sets the rebuild start.
                                for (int j = indBar - 1; j >= indBar - emapkm; j--)
                                {
                                    if (bars[barTicker][j].DiffLine < (double)Math.Pow(10, 6)
                                        && bars[barTicker][j].macdParams[0] == emapks
                                        && bars[barTicker][j].macdParams[1] == emapkl
                                        )
                                    {
                                        tmpDifV += bars[barTicker][j].DiffLine;
                                    }
                                    else
                                    {
                                        startDIFInd = j;
                                        break;
                                    }
                                }
                                if (startDIFInd < 0)
                                {
                                    // Sliding a weighted average one bar raises every kept weight
                                    // by one and drops the oldest value. The weighted sum
                                    // therefore changes by emapkm times the new DIF minus the
                                    // plain sum of the previous emapkm DIFs. With emapkm 3, 1*D1 +
                                    // 2*D2 + 3*D3 becomes 1*D2 + 2*D3 + 3*D4, a change of 3*D4 -
                                    // (D1 + D2 + D3).
                                    deaV = bars[barTicker][indBar - 1].SignalLine + (emapkm * difV - tmpDifV) / difTotalW;
                                }
                            }
                            else
                            {
                                // Without a usable previous DEA, the last emapkm bars are rebuilt.
                                startDIFInd = indBar - emapkm + 1;
                            }
                        }

                        // The rebuild fills EMAs and DIF for every bar from startDIFInd through
                        // indBar, then computes DEA over the last emapkm bars directly.
                        if (startDIFInd >= 0)
                        {
                            for (int i = startDIFInd; i <= indBar; i++)
                            {
                                double tmpEmal = 0;
                                newEmal = true;
                                if (bars[barTicker][i].EmaByPeriod.ContainsKey(emapks))
                                {
                                    tmpEmal = bars[barTicker][i].EmaByPeriod[emapks];
                                    newEmal = false;
                                }
                                else
                                {
                                    tmpEmal = ComputeExponentialMovingAverage(barTicker, i, emapks, bars[barTicker][i].ClosePrice);
                                }
                                if (newEmal)
                                {
                                    if (!bars[barTicker][i].EmaByPeriod.ContainsKey(emapks))
                                    {
                                        bars[barTicker][i].EmaByPeriod.Add(emapks, tmpEmal);
                                    }
                                    else
                                    {
                                        bars[barTicker][i].EmaByPeriod[emapks] = tmpEmal;
                                    }
                                }

                                double tmpEmas = 0;
                                newEmal = true;
                                if (bars[barTicker][i].EmaByPeriod.ContainsKey(emapkl))
                                {
                                    tmpEmas = bars[barTicker][i].EmaByPeriod[emapkl];
                                    newEmal = false;
                                }
                                else
                                {
                                    tmpEmas = ComputeExponentialMovingAverage(barTicker, i, emapkl, bars[barTicker][i].ClosePrice);
                                }
                                if (newEmal)
                                {
                                    if (!bars[barTicker][i].EmaByPeriod.ContainsKey(emapkl))
                                    {
                                        bars[barTicker][i].EmaByPeriod.Add(emapkl, tmpEmas);
                                    }
                                    else
                                    {
                                        bars[barTicker][i].EmaByPeriod[emapkl] = tmpEmas;
                                    }
                                }

                                double tmpDifV = tmpEmal - tmpEmas;
                                // Each refilled bar gets the current period set, so later validity
                                // checks accept its DIF.
                                bars[barTicker][i].macdParams = IndicatorCalculator.CycleRanges[TR];
                                bars[barTicker][i].DiffLine = tmpDifV;
                            }

                            difTotalW = NumberHelper.WeightSum(emapkm);
                            deaV = 0;
                            for (int j = indBar - emapkm + 1; j <= indBar; j++)
                            {
                                // The weight j - indBar + emapkm is 1 at the oldest bar in the
                                // window and emapkm at indBar, the same weighting as the
                                // first-window sum.
                                deaV += (j - indBar + emapkm) * bars[barTicker][j].DiffLine / difTotalW;
                            }
                        }

                        // A DEA still at 10^6 means the window was not full or a check failed; in
                        // that case neither SignalLine nor macd changes.
                        if (deaV < (double)Math.Pow(10, 6))
                        {
                            bars[barTicker][indBar].SignalLine = deaV;
                            // Example: DIF 0.8 and DEA 0.5 give macd = 2 * 0.3 = 0.6.
                            double macdV = 2 * (difV - deaV);
                            bars[barTicker][indBar].macd = macdV;

                            // The bar's extremes span macd, DIF and DEA; with the example values
                            // upper is 0.8 and lower is 0.5.
                            double upper = macdV;
                            double lower = macdV;

                            if (difV > upper)
                            {
                                upper = difV;
                            }
                            if (deaV > upper)
                            {
                                upper = deaV;
                            }

                            if (difV < lower)
                            {
                                lower = difV;
                            }
                            if (deaV < lower)
                            {
                                lower = deaV;
                            }

                            if (!bars[barTicker][indBar].IndicatorHigh.ContainsKey("macd"))
                            {
                                bars[barTicker][indBar].IndicatorHigh.Add("macd", upper);
                            }
                            else
                            {
                                bars[barTicker][indBar].IndicatorHigh["macd"] = upper;
                            }

                            if (!bars[barTicker][indBar].IndicatorLow.ContainsKey("macd"))
                            {
                                bars[barTicker][indBar].IndicatorLow.Add("macd", lower);
                            }
                            else
                            {
                                bars[barTicker][indBar].IndicatorLow["macd"] = lower;
                            }

                            // Widens the ticker's macd range when this bar falls outside it, and
                            // returns true so the caller knows it changed.
                            if (doCheckHiLo)
                            {
                                if (upper > IndicatorScales[barTicker]["macd"])
                                {
                                    retBool = true;

                                    IndicatorScales[barTicker]["macd"] = upper;
                                }

                                if (lower < indicatorLow[barTicker]["macd"])
                                {
                                    retBool = true;

                                    indicatorLow[barTicker]["macd"] = lower;
                                }
                            }
                        }
                    }
                }
            }

            return retBool;
        }

        /// <summary>
        /// Builds DMA for bar indBar from DmaPeriods[TR]. dmadif is the short simple moving average
        /// (period index 0) minus the long one (index 1), and DmaValue is the plain average of
        /// dmadif over the index-2 number of bars. Averages are cached in MovingAverageByPeriod,
        /// and dmadif, DmaValue and the period set are stored on the bar. DmaValue slides forward
        /// from the previous bar when that bar used the same periods; otherwise it is rebuilt,
        /// refilling dmadif on earlier bars where needed.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdateDmaIndicator(string barTicker, string TR, int indBar, bool doCheckHiLo)
        {
            // Stays false unless a range bound for the ticker is widened below.
            bool retBool = false;

            // Recomputes when dmadif or DmaValue is still at the 10^6 marker, or any stored period
            // differs from DmaPeriods[TR].
            if (bars[barTicker][indBar].dmadif >= (double)Math.Pow(10, 6)
                || bars[barTicker][indBar].DmaValue >= (double)Math.Pow(10, 6)
                || bars[barTicker][indBar].dmaParams[0] != IndicatorCalculator.DmaPeriods[TR][0]
                || bars[barTicker][indBar].dmaParams[1] != IndicatorCalculator.DmaPeriods[TR][1]
                || bars[barTicker][indBar].dmaParams[2] != IndicatorCalculator.DmaPeriods[TR][2]
                )
            {
                if (bars[barTicker][indBar].IndicatorHigh.ContainsKey("dma"))
                    bars[barTicker][indBar].IndicatorHigh.Remove("dma");
                if (bars[barTicker][indBar].IndicatorLow.ContainsKey("dma"))
                    bars[barTicker][indBar].IndicatorLow.Remove("dma");

                // The short average is taken from the cache, or otherwise from
                // ComputeSimpleMovingAverage on the bar's close. Only a positive result is kept
                // and lets the method continue.
                double malpks = -1;
                int maks = IndicatorCalculator.DmaPeriods[TR][0];
                bool newMal = true;
                if (bars[barTicker][indBar].MovingAverageByPeriod.ContainsKey(maks))
                {
                    malpks = bars[barTicker][indBar].MovingAverageByPeriod[maks];
                    newMal = false;
                }
                else
                {
                    malpks = ComputeSimpleMovingAverage(barTicker, indBar, maks, bars[barTicker][indBar].ClosePrice);
                }

                if (malpks > 0)
                {
                    if (newMal)
                    {
                        if (!bars[barTicker][indBar].MovingAverageByPeriod.ContainsKey(maks))
                        {
                            bars[barTicker][indBar].MovingAverageByPeriod.Add(maks, malpks);
                        }
                        else
                        {
                            bars[barTicker][indBar].MovingAverageByPeriod[maks] = malpks;
                        }
                    }

                    double malpkl;
                    int makl = IndicatorCalculator.DmaPeriods[TR][1];
                    newMal = true;
                    if (bars[barTicker][indBar].MovingAverageByPeriod.ContainsKey(makl))
                    {
                        malpkl = bars[barTicker][indBar].MovingAverageByPeriod[makl];
                        newMal = false;
                    }
                    else
                    {
                        malpkl = ComputeSimpleMovingAverage(barTicker, indBar, makl, bars[barTicker][indBar].ClosePrice);
                    }
                    // The long average is looked up the same way; a non-positive result ends the
                    // method with nothing stored for this bar.
                    if (malpkl > 0)
                    {
                        if (newMal)
                        {
                            if (!bars[barTicker][indBar].MovingAverageByPeriod.ContainsKey(makl))
                            {
                                bars[barTicker][indBar].MovingAverageByPeriod.Add(makl, malpkl);
                            }
                            else
                            {
                                bars[barTicker][indBar].MovingAverageByPeriod[makl] = malpkl;
                            }
                        }

                        // dmadif and the period set are stored before DmaValue is known, so later
                        // bars can average over this bar.
                        double difV = malpks - malpkl;
                        bars[barTicker][indBar].dmaParams = IndicatorCalculator.DmaPeriods[TR];
                        bars[barTicker][indBar].dmadif = difV;

                        // A dmav of 10^6 means not computed, and a startDIFInd of -1 means no
                        // rebuild.
                        double dmav = (double)Math.Pow(10, 6);
                        int emapkm = IndicatorCalculator.DmaPeriods[TR][2];
                        int startDIFInd = -1;

                        // dmadif first exists at index makl - 1, so the first DmaValue averages
                        // emapkm values ending at index makl + emapkm - 2. With periods 50 and 10
                        // that is index 58, over indices 49 to 58.
                        if (indBar + 1 == makl + emapkm - 1)
                        {
                            double tmpDmav = 0;
                            int j = makl - 1;
                            while (j <= indBar)
                            {
                                if (bars[barTicker][j].dmadif < (double)Math.Pow(10, 6)
                                    && bars[barTicker][j].dmaParams[0] == maks
                                    && bars[barTicker][j].dmaParams[1] == makl
                                    )
                                {
                                    tmpDmav += bars[barTicker][j].dmadif;
                                    j++;
                                }
                                else
                                {
                                    // A missing or mismatched dmadif sets the sum to -10^6, which
                                    // the test below reads as failure, and starts a rebuild at
                                    // that bar.
                                    tmpDmav = -(double)Math.Pow(10, 6);
                                    startDIFInd = j;
                                    break;
                                }
                            }

                            if (tmpDmav > -(double)Math.Pow(10, 6))
                            {
                                // This is a plain mean; for example, ten dmadif values summing to
                                // 12 give 1.2.
                                dmav = tmpDmav / emapkm;
                            }
                        }
                        else if (indBar + 1 > makl + emapkm - 1)
                        {
                            // Later bars slide the previous DmaValue forward when it exists and
                            // was made with all three current periods.
                            if (bars[barTicker][indBar - 1].DmaValue < (double)Math.Pow(10, 6)
                                && bars[barTicker][indBar - 1].dmaParams[0] == maks
                                && bars[barTicker][indBar - 1].dmaParams[1] == makl
                                && bars[barTicker][indBar - 1].dmaParams[2] == emapkm
                                )
                            {
                                double tmpDmav = bars[barTicker][indBar - 1].DmaValue;
                                double tmpDmadifv = bars[barTicker][indBar - emapkm].dmadif;

                                // Adds the new dmadif and drops the one from bar indBar - emapkm.
                                // A previous average of 2.0, a new value of 3.5 and a dropped
                                // value of 1.5 with emapkm 10 give (20 + 3.5 - 1.5) / 10 = 2.2.
                                dmav = (emapkm * tmpDmav + difV - tmpDmadifv) / emapkm;
                            }
                            else
                            {
                                // Without a usable previous value, the last emapkm bars are
                                // rebuilt.
                                startDIFInd = indBar - emapkm + 1;
                            }
                        }

                        // The rebuild fills both averages and dmadif for every bar from
                        // startDIFInd through indBar, then averages the last emapkm dmadif values
                        // directly.
                        if (startDIFInd >= 0)
                        {
                            double tmpMalpks;
                            double tmpMalpkl;
                            double tmpDifV;
                            for (int i = startDIFInd; i <= indBar; i++)
                            {
                                tmpMalpks = 0;
                                newMal = true;
                                if (bars[barTicker][i].MovingAverageByPeriod.ContainsKey(maks))
                                {
                                    tmpMalpks = bars[barTicker][i].MovingAverageByPeriod[maks];
                                    newMal = false;
                                }
                                else
                                {
                                    tmpMalpks = ComputeSimpleMovingAverage(barTicker, i, maks, bars[barTicker][i].ClosePrice);
                                }
                                if (newMal)
                                {
                                    if (!bars[barTicker][i].MovingAverageByPeriod.ContainsKey(maks))
                                    {
                                        bars[barTicker][i].MovingAverageByPeriod.Add(maks, tmpMalpks);
                                    }
                                    else
                                    {
                                        bars[barTicker][i].MovingAverageByPeriod[maks] = tmpMalpks;
                                    }
                                }

                                tmpMalpkl = 0;
                                newMal = true;
                                if (bars[barTicker][i].MovingAverageByPeriod.ContainsKey(makl))
                                {
                                    tmpMalpkl = bars[barTicker][i].MovingAverageByPeriod[makl];
                                    newMal = false;
                                }
                                else
                                {
                                    tmpMalpkl = ComputeSimpleMovingAverage(barTicker, i, makl, bars[barTicker][i].ClosePrice);
                                }
                                if (newMal)
                                {
                                    if (!bars[barTicker][i].MovingAverageByPeriod.ContainsKey(makl))
                                    {
                                        bars[barTicker][i].MovingAverageByPeriod.Add(makl, tmpMalpkl);
                                    }
                                    else
                                    {
                                        bars[barTicker][i].MovingAverageByPeriod[makl] = tmpMalpkl;
                                    }
                                }

                                tmpDifV = tmpMalpks - tmpMalpkl;
                                // Each refilled bar records the current periods, so later checks
                                // accept its dmadif.
                                bars[barTicker][i].dmaParams = IndicatorCalculator.DmaPeriods[TR];
                                bars[barTicker][i].dmadif = tmpDifV;
                            }


                            double tmpDmav = 0;
                            for (int i = indBar - emapkm + 1; i <= indBar; i++)
                            {
                                tmpDmav += bars[barTicker][i].dmadif;
                            }
                            dmav = tmpDmav / emapkm;
                        }

                        // A dmav still at 10^6 means the window was not full or a check failed; in
                        // that case DmaValue is left as it was.
                        if (dmav < (double)Math.Pow(10, 6))
                        {
                            bars[barTicker][indBar].DmaValue = dmav;

                            // The bar's extremes are the larger and smaller of dmadif and
                            // DmaValue.
                            double upper = difV;
                            double lower = difV;

                            if (dmav > upper)
                            {
                                upper = dmav;
                            }

                            if (dmav < lower)
                            {
                                lower = dmav;
                            }

                            if (!bars[barTicker][indBar].IndicatorHigh.ContainsKey("dma"))
                            {
                                bars[barTicker][indBar].IndicatorHigh.Add("dma", upper);
                            }
                            else
                            {
                                bars[barTicker][indBar].IndicatorHigh["dma"] = upper;
                            }

                            if (!bars[barTicker][indBar].IndicatorLow.ContainsKey("dma"))
                            {
                                bars[barTicker][indBar].IndicatorLow.Add("dma", lower);
                            }
                            else
                            {
                                bars[barTicker][indBar].IndicatorLow["dma"] = lower;
                            }

                            // Widens the ticker's dma range when this bar falls outside it, and
                            // returns true so the caller knows it changed.
                            if (doCheckHiLo)
                            {
                                if (upper > IndicatorScales[barTicker]["dma"])
                                {
                                    retBool = true;

                                    IndicatorScales[barTicker]["dma"] = upper;
                                }

                                if (lower < indicatorLow[barTicker]["dma"])
                                {
                                    retBool = true;

                                    indicatorLow[barTicker]["dma"] = lower;
                                }
                            }
                        }
                    }
                }
            }

            return retBool;
        }
    
        
        /// <summary>
        /// Computes Williams %R for bar indBar over WrPeriod[TR] bars and caches it in
        /// WilliamsRByPeriod. The window's highest high and lowest low are cached in N_lastH and
        /// N_lastL. The value is 0 when the close sits at the lowest low and 100 at the highest
        /// high. Returns true only when doCheckHiLo is set and the value widened the ticker's wr
        /// range.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdateWilliamsRIndicator(string barTicker, string TR, int indBar, bool doCheckHiLo)
        {
            bool retBool = false;

            // An entry for this period means the bar is done.
            if (!bars[barTicker][indBar].WilliamsRByPeriod.ContainsKey(IndicatorCalculator.WrPeriod[TR]))
            {
                // The wr extremes are removed and this method writes none back; its range check
                // below uses the value itself.
                if (bars[barTicker][indBar].IndicatorHigh.ContainsKey("wr"))
                    bars[barTicker][indBar].IndicatorHigh.Remove("wr");
                if (bars[barTicker][indBar].IndicatorLow.ContainsKey("wr"))
                    bars[barTicker][indBar].IndicatorLow.Remove("wr");

                // highestH starts at 0 and lowestL at 10^6. Both keep these values when the window
                // is not full, and the test below then skips the bar.
                double highestH = 0;
                double lowestL = (double)Math.Pow(10, 6);

                bool newBars = true;
                // Cached extremes for this period are reused; otherwise the window is scanned when
                // enough bars exist.
                if (bars[barTicker][indBar].N_lastH.ContainsKey(IndicatorCalculator.WrPeriod[TR])
                    && bars[barTicker][indBar].N_lastL.ContainsKey(IndicatorCalculator.WrPeriod[TR]))
                {
                    highestH = bars[barTicker][indBar].N_lastH[IndicatorCalculator.WrPeriod[TR]];
                    lowestL = bars[barTicker][indBar].N_lastL[IndicatorCalculator.WrPeriod[TR]];
                    newBars = false;
                }
                else if (indBar + 1 >= IndicatorCalculator.WrPeriod[TR])
                {
                    for (int i = indBar - IndicatorCalculator.WrPeriod[TR] + 1; i <= indBar; i++)
                    {
                        double curHTmp = bars[barTicker][i].HighPrice;
                        if (curHTmp > highestH)
                        {
                            highestH = curHTmp;
                        }

                        double curLTmp = bars[barTicker][i].LowPrice;
                        if (curLTmp < lowestL)
                        {
                            lowestL = curLTmp;
                        }
                    }
                }

                if (highestH > 0 && lowestL < (double)Math.Pow(10, 6))
                {
                    // Only freshly scanned extremes are written back to the caches.
                    if (newBars)
                    {
                        if (!bars[barTicker][indBar].N_lastH.ContainsKey(IndicatorCalculator.WrPeriod[TR]))
                        {
                            bars[barTicker][indBar].N_lastH.Add(IndicatorCalculator.WrPeriod[TR], highestH);
                        }
                        else
                        {
                            bars[barTicker][indBar].N_lastH[IndicatorCalculator.WrPeriod[TR]] = highestH;
                        }

                        if (!bars[barTicker][indBar].N_lastL.ContainsKey(IndicatorCalculator.WrPeriod[TR]))
                        {
                            bars[barTicker][indBar].N_lastL.Add(IndicatorCalculator.WrPeriod[TR], lowestL);
                        }
                        else
                        {
                            bars[barTicker][indBar].N_lastL[IndicatorCalculator.WrPeriod[TR]] = lowestL;
                        }
                    }

                    double wrValue;
                    if (highestH != lowestL)
                    {
                        // Example: a highest high of 12, a lowest low of 8 and a close of 11 give
                        // 100 - (12 - 11) / (12 - 8) * 100 = 75.
                        wrValue = 100 - (highestH - bars[barTicker][indBar].ClosePrice) /
                            (highestH - lowestL) * 100;
                    }
                    else if (indBar > 0 && bars[barTicker][indBar - 1].WilliamsRByPeriod.ContainsKey(IndicatorCalculator.WrPeriod[TR]))
                    {
                        // A window with no range carries forward the previous bar's value for the
                        // same period. Failing that, a close above the open gives 100 and any
                        // other bar gives 0.
                        wrValue = bars[barTicker][indBar - 1].WilliamsRByPeriod[IndicatorCalculator.WrPeriod[TR]];
                    }
                    else if (bars[barTicker][indBar].ClosePrice > bars[barTicker][indBar].OpenPrice)
                    {
                        wrValue = 100;
                    }
                    else if (bars[barTicker][indBar].ClosePrice < bars[barTicker][indBar].OpenPrice)
                    {
                        wrValue = 0;
                    }
                    else
                    {
                        wrValue = 0;
                    }
                    // The top-of-method check guarantees the entry was missing, so Add does not
                    // meet a duplicate key.
                    bars[barTicker][indBar].WilliamsRByPeriod.Add(IndicatorCalculator.WrPeriod[TR], wrValue);

                    if (doCheckHiLo)
                    {
                        if (wrValue > IndicatorScales[barTicker]["wr"])
                        {
                            retBool = true;

                            IndicatorScales[barTicker]["wr"] = wrValue;
                        }

                        if (wrValue < indicatorLow[barTicker]["wr"])
                        {
                            retBool = true;

                            indicatorLow[barTicker]["wr"] = wrValue;
                        }
                    }
                }
            }

            return retBool;
        }
    
        
        /// <summary>
        /// Computes a volume ratio over DipCounts[TR] bars and caches it in VolumeRatioByPeriod. It
        /// compares the volume of bars closing up against bars closing down, with the volume of
        /// unchanged bars split evenly between both sides. Returns true only when doCheckHiLo is
        /// set and the value widened the ticker's vr range.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private bool UpdateVolumeRatioIndicator(string barTicker, string TR, int indBar, bool doCheckHiLo)
        {
            bool retBool = false;

            // An entry for this period means the bar is done.
            if (!bars[barTicker][indBar].VolumeRatioByPeriod.ContainsKey(IndicatorCalculator.DipCounts[TR]))
            {
                // As with wr, the vr extremes are removed and not written back by this method.
                if (bars[barTicker][indBar].IndicatorHigh.ContainsKey("vr"))
                    bars[barTicker][indBar].IndicatorHigh.Remove("vr");
                if (bars[barTicker][indBar].IndicatorLow.ContainsKey("vr"))
                    bars[barTicker][indBar].IndicatorLow.Remove("vr");

                // Bars before the first full window get no value.
                if (indBar + 1 >= IndicatorCalculator.DipCounts[TR])
                {
                    int upVol = 0;
                    int downVol = 0;
                    int flatVol = 0;

                    for (int i = indBar - IndicatorCalculator.DipCounts[TR] + 1; i <= indBar; i++)
                    {
                        // Volumes are taken as absolute values through NumberHelper.GetAbsoluteInt
                        // and summed as int.
                        int curVol = NumberHelper.GetAbsoluteInt(bars[barTicker][i].TotalVolume);
                        // Index 0 has no previous close, so its direction is judged against its
                        // own open.
                        if (i <= 0)
                        {
                            if (bars[barTicker][i].ClosePrice > bars[barTicker][i].OpenPrice)
                            {
                                upVol += curVol;
                            }
                            else if (bars[barTicker][i].ClosePrice < bars[barTicker][i].OpenPrice)
                            {
                                downVol += curVol;
                            }
                            else
                            {
                                flatVol += curVol;
                            }
                        }
                        else
                        {
                            // Later bars compare their close with the previous close; an equal
                            // close counts as unchanged.
                            if (bars[barTicker][i].ClosePrice > bars[barTicker][i - 1].ClosePrice)
                            {
                                upVol += curVol;
                            }
                            else if (bars[barTicker][i].ClosePrice < bars[barTicker][i - 1].ClosePrice)
                            {
                                downVol += curVol;
                            }
                            else
                            {
                                flatVol += curVol;
                            }                        
                        }
                    }

                    double vrValue;
                    // The ratio is formed only when the denominator is positive; with all volume
                    // on up bars it would be undefined.
                    if (downVol > 0 || flatVol > 0)
                    {
                        // Example: up volume 3000, down 1000 and unchanged 400 give (3000 + 200) /
                        // (1000 + 200) ≈ 2.67.
                        vrValue = (upVol + 0.5 * flatVol) / (downVol + 0.5 * flatVol);
                    }
                    else if (indBar > 0 && bars[barTicker][indBar-1].VolumeRatioByPeriod.ContainsKey(IndicatorCalculator.DipCounts[TR]))
                    {
                        // With no down or unchanged volume, the previous bar's ratio is carried
                        // forward; failing that, the bar's direction picks 4, 0 or 2.
                        vrValue = bars[barTicker][indBar - 1].VolumeRatioByPeriod[IndicatorCalculator.DipCounts[TR]];
                    }
                    else if (bars[barTicker][indBar].ClosePrice > bars[barTicker][indBar].OpenPrice)
                    {
                        vrValue = 4;
                    }
                    else if (bars[barTicker][indBar].ClosePrice < bars[barTicker][indBar].OpenPrice)
                    {
                        vrValue = 0;
                    }
                    else
                    {
                        vrValue = 2;
                    }
                    // The top-of-method check guarantees the key was missing, so this Add does not
                    // meet a duplicate.
                    bars[barTicker][indBar].VolumeRatioByPeriod.Add(IndicatorCalculator.DipCounts[TR], vrValue);

                    if (doCheckHiLo)
                    {
                        if (vrValue > IndicatorScales[barTicker]["vr"])
                        {
                            retBool = true;

                            IndicatorScales[barTicker]["vr"] = vrValue;
                        }

                        if (vrValue < indicatorLow[barTicker]["vr"])
                        {
                            retBool = true;

                            indicatorLow[barTicker]["vr"] = vrValue;
                        }
                    }
                }
            }

            return retBool;
        }
    
        
        /// <summary>
        /// Averages the true range over the atrN_atrpks bars ending at indBar and returns it, or
        /// returns -1 when the period is not positive or too few bars exist. A bar's true range is
        /// the greatest of its high minus its low and the distances of its high and low from the
        /// previous close. Earlier bars' values are cached in TrueRange, where a negative value
        /// means not yet computed.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private double ComputeAverageTrueRange(string barTicker, string TR, int indBar, int atrN_atrpks, double HOHC, double LOLC)
        {
            double retValue = -1;

            // For a period of 14, the first bar that gets a value is index 13.
            if (atrN_atrpks > 0 && indBar + 1 >= atrN_atrpks)
            {
                double atrV = 0;
                
                for (int i = indBar - atrN_atrpks + 1; i <= indBar; i++)
                {
                    double totalHL;

                    double preC;
                    // Index 0 has no previous close, so its open stands in.
                    if (i <= 0)
                    {
                        preC = bars[barTicker][i].OpenPrice;
                    }
                    else
                    {
                        preC = bars[barTicker][i - 1].ClosePrice;
                    }

                    // Bars before indBar reuse their cached true range, or compute and cache it
                    // when the cache holds a negative value.
                    if (i != indBar)
                    {
                        totalHL = bars[barTicker][i].TrueRange;
                        if (totalHL < 0)
                        {
                            double newH, newL;
                            newH = bars[barTicker][i].HighPrice;
                            newL = bars[barTicker][i].LowPrice;
                            // Example: a previous close of 10, a high of 10.5 and a low of 9.2
                            // give distances of 0.5 and 0.8 and a range of 1.3, so the true range
                            // is 1.3.
                            totalHL = IndicatorCalculator.Max(NumberHelper.Abs(preC - newH), NumberHelper.Abs(preC - newL));
                            totalHL = IndicatorCalculator.Max(totalHL, newH - newL);
                            bars[barTicker][i].TrueRange = totalHL;
                        }
                    }
                    else
                    {
                        // For indBar itself, the HOHC and LOLC arguments take the place of its
                        // stored high and low, and the result overwrites its cached TrueRange on
                        // every call.
                        totalHL = IndicatorCalculator.Max(NumberHelper.Abs(preC - HOHC), NumberHelper.Abs(preC - LOLC));
                        totalHL = IndicatorCalculator.Max(totalHL, HOHC - LOLC);
                        bars[barTicker][i].TrueRange = totalHL;
                    }

                    atrV += totalHL;
                }

                // This is a simple mean; for example, true ranges summing to 18.2 over 14 bars
                // give 1.3.
                retValue = atrV / atrN_atrpks;
            }

            return retValue;
        }
    
    }
}
