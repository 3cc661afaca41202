/*
 * Computes the ARBR, PSY, MACD and DMA momentum indicators for one bar of a symbol's series in
 * BarSeries and caches the results on the bar. The full updates return early when the bar already
 * holds a value built with the symbol's current periods. Otherwise they roll forward from the
 * previous bar's value where they can, and fall back to a full window sum when they cannot. The
 * ARBR, PSY and MACD updates each have a live-price companion that adjusts a bar's already-stored
 * values, so the full update has to run on a bar first; the companion does nothing and returns
 * false if it has not. Every update writes the bar's highest and lowest line under an indicator
 * key in IndicatorHighs and IndicatorLows. Each can also widen the symbol-wide MaxIndicatorValues
 * and MinIndicatorValues, returning true exactly when one of those bounds moved.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ServiceModel;
using System.Runtime.CompilerServices;

namespace TechnicalIndicators
{
    partial class IndicatorCalculator
    {
        /// <summary>
        /// Stores AR and BR for the bar at index under the symbol's current ArbrPeriod, and does
        /// nothing when that period's pair is already there. A changed period therefore forces a
        /// recompute, while a repeat call costs one lookup. Both lines are sums over the last
        /// ArbrPeriod bars ending at index, and bars before that window is full get no entry.
        /// Returns true only when refreshRange is set and this bar's AR/BR extremes widen the
        /// recorded "arbr" range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateArbr(string symbol, int index, bool refreshRange)
        {
            bool rangeChanged = false;
            if (!BarSeries[symbol][index].N_arbr.ContainsKey(ArbrPeriod[symbol]))
            {
                // The old per-bar extremes are removed first, so a bar whose window turns out too
                // short ends up with no "arbr" high or low rather than one left from an earlier
                // period.
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("arbr"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("arbr");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("arbr"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("arbr");
                }
                // The -1 and 1000000 sentinels fail the check below, so when index + 1 is below
                // ArbrPeriod (for example index 24 with a period of 26) nothing is stored.
                double arUp = -1, arDown = -1, brUp = 1000000, brDown = 1000000;
                if (index + 1 >= ArbrPeriod[symbol])
                {
                    arUp = 0;
                    arDown = 0;
                    brUp = 0;
                    brDown = 0;
                    // The window holds ArbrPeriod bars; with a period of 3 and index 10 it is bars
                    // 8, 9 and 10. AR compares each bar's high and low with that same bar's open.
                    for (int pos = index - ArbrPeriod[symbol] + 1; pos <= index; pos++)
                    {
                        arUp += BarSeries[symbol][pos].High - BarSeries[symbol][pos].Open;
                        arDown += BarSeries[symbol][pos].Open - BarSeries[symbol][pos].Low;
                        // Bar 0 has no previous close, so its BR terms use its own open, and its
                        // BR contribution equals its AR contribution.
                        if (pos <= 0)
                        {
                            brUp += BarSeries[symbol][pos].High - BarSeries[symbol][pos].Open;
                            brDown += BarSeries[symbol][pos].Open - BarSeries[symbol][pos].Low;
                        }
                        else 
                        {
                            // BR measures each high and low against the prior bar's close. With a
                            // prior close of 10, a high of 12 and a low of 9, the bar adds 2 to
                            // brUp and 1 to brDown. A gap past the prior close makes one of these
                            // terms negative.
                            brUp += BarSeries[symbol][pos].High - BarSeries[symbol][pos - 1].Close;
                            brDown += BarSeries[symbol][pos - 1].Close - BarSeries[symbol][pos].Low;
                        }
                    }
                }
                // Passes once the window loop has replaced the sentinels and the AR sums are
                // non-negative. That holds when every bar's high is at least its open and its open
                // at least its low.
                if (arUp >= 0 && arDown >= 0 && brUp < 1000000 && brDown < 1000000)
                {
                    double arValue;
                    // A zero denominator is not divided by, for example in a window where every
                    // open equals its low. The previous bar's AR for the same period is reused
                    // instead. Without one, the value is set to 100, 0 or 50 depending on whether
                    // this bar's close is above, below or equal to DayOpen.
                    if (arDown != 0)
                    {
                        // With high-minus-open terms 2, 1 and 3 and open-minus-low terms 1, 2 and
                        // 1, AR is 100 * 6 / 4 = 150.
                        arValue = 100 * arUp / arDown;
                    }
                    else if (index > 0 && BarSeries[symbol][index - 1].N_arbr.ContainsKey(ArbrPeriod[symbol]))
                    {
                        arValue = BarSeries[symbol][index - 1].N_arbr[ArbrPeriod[symbol]][0];
                    }
                    else if (BarSeries[symbol][index].Close > DayOpen[symbol])
                    {
                        arValue = 100;
                    }
                    else if (BarSeries[symbol][index].Close < DayOpen[symbol])
                    {
                        arValue = 0;
                    }
                    else
                    {
                        arValue = 50;
                    }
                    double brValue;
                    // BR follows the same fallback chain as AR, but reads slot 1 of the previous
                    // bar's pair.
                    if (brDown != 0)
                    {
                        // With brUp 6 and brDown 3, BR is 100 * 6 / 3 = 200.
                        brValue = 100 * brUp / brDown;
                    }
                    else if (index > 0 && BarSeries[symbol][index - 1].N_arbr.ContainsKey(ArbrPeriod[symbol]))
                    {
                        brValue = BarSeries[symbol][index - 1].N_arbr[ArbrPeriod[symbol]][1];
                    }
                    else if (BarSeries[symbol][index].Close > DayOpen[symbol])
                    {
                        brValue = 100;
                    }
                    else if (BarSeries[symbol][index].Close < DayOpen[symbol])
                    {
                        brValue = 0;
                    }
                    else
                    {
                        brValue = 50;
                    }
                    // The pair keeps AR in slot 0 and BR in slot 1. The fallbacks above and
                    // UpdateArbrIntraday read it back in that order.
                    if (!BarSeries[symbol][index].N_arbr.ContainsKey(ArbrPeriod[symbol]))
                    {
                        BarSeries[symbol][index].N_arbr.Add(ArbrPeriod[symbol], new double[] { arValue, brValue });
                    }
                    else
                    {
                        BarSeries[symbol][index].N_arbr[ArbrPeriod[symbol]] = new double[] { arValue, brValue };
                    }
                    #region Calculate indicator highs and lows.
                    // A single comparison is enough: AR seeds both ends, so BR can only raise the
                    // high or lower the low.
                    double highest = arValue, lowest = arValue;
                    if (brValue > highest)
                    {
                        highest = brValue;
                    }
                    else if (brValue < lowest)
                    {
                        lowest = brValue;
                    }
                    if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("arbr"))
                    {
                        BarSeries[symbol][index].IndicatorHighs.Add("arbr", highest);
                    }
                    else 
                    {
                        BarSeries[symbol][index].IndicatorHighs["arbr"] = highest;
                    }
                    if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("arbr"))
                    {
                        BarSeries[symbol][index].IndicatorLows.Add("arbr", lowest);
                    }
                    else 
                    {
                        BarSeries[symbol][index].IndicatorLows["arbr"] = lowest;
                    }
                    #endregion Calculate indicator highs and lows.
                    #region Refresh recorded indicator highs and lows.
                    // With refreshRange false, the symbol-wide range is left unchanged and the
                    // method returns false even if this bar lies outside it. MaxIndicatorValues
                    // and MinIndicatorValues must already hold an "arbr" entry for the symbol.
                    if (refreshRange)
                    {
                        if (highest > MaxIndicatorValues[symbol]["arbr"])
                        {
                            rangeChanged = true;
                            MaxIndicatorValues[symbol]["arbr"] = highest;
                        }
                        if (lowest < MinIndicatorValues[symbol]["arbr"])
                        {
                            rangeChanged = true;
                            MinIndicatorValues[symbol]["arbr"] = lowest;
                        }
                    }
                    #endregion Refresh recorded indicator highs and lows.
                }
            }
            return rangeChanged;
        }

        /// <summary>
        /// Reworks the AR/BR pair of a bar that already has one for the current ArbrPeriod, taking
        /// the passed high and low in place of that bar's stored ones. Bars without a pair are left
        /// alone and the method returns false. Unlike UpdateArbr there is no refreshRange switch,
        /// so the result is true whenever either recorded "arbr" bound widens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateArbrIntraday(string symbol, int index, double close, double high, double low)
        {
            bool rangeChanged = false;
            // An existing pair normally means UpdateArbr filled the window once. When it did,
            // index + 1 is at least ArbrPeriod, so the loop below never reads a negative position.
            if (BarSeries[symbol][index].N_arbr.ContainsKey(ArbrPeriod[symbol]))
            {
                // The sums start at zero with no sentinels, because the window length was already
                // established when the pair was first stored.
                double arUp = 0, arDown = 0, brUp = 0, brDown = 0;

                int pos;
                // The whole window is summed again rather than patched. Only the bar at index
                // takes the passed high and low; its open and every earlier bar's values come from
                // BarSeries.
                for (pos = index - ArbrPeriod[symbol] + 1; pos <= index; pos++)
                {
                    double barHigh, barLow;
                    if (pos == index)
                    {
                        barHigh = high;
                        barLow = low;
                    }
                    else
                    {
                        barHigh = BarSeries[symbol][pos].High;
                        barLow = BarSeries[symbol][pos].Low;
                    }
                    arUp += barHigh - BarSeries[symbol][pos].Open;
                    arDown += BarSeries[symbol][pos].Open - barLow;
                    // Bar 0 uses its own open as the BR base, exactly as UpdateArbr does, so live
                    // and full results agree for the same prices.
                    if (pos <= 0)
                    {
                        brUp += barHigh - BarSeries[symbol][pos].Open;
                        brDown += BarSeries[symbol][pos].Open - barLow;
                    }
                    else 
                    {
                        brUp += barHigh - BarSeries[symbol][pos - 1].Close;
                        brDown += BarSeries[symbol][pos - 1].Close - barLow;
                    }
                }
                // close appears only in the zero-denominator fallbacks below. The window sums read
                // the current bar's high, low and open and the prior bars' closes, but never the
                // current bar's close.
                double arValue;
                if (arDown != 0)
                {
                    arValue = 100 * arUp / arDown;
                }
                else if (index > 0 && BarSeries[symbol][index - 1].N_arbr.ContainsKey(ArbrPeriod[symbol]))
                {
                    arValue = BarSeries[symbol][index - 1].N_arbr[ArbrPeriod[symbol]][0];
                }
                else if (close > DayOpen[symbol])
                {
                    arValue = 100;
                }
                else if (close < DayOpen[symbol])
                {
                    arValue = 0;
                }
                else 
                {
                    arValue = 50;
                }
                double brValue;
                if (brDown != 0)
                {
                    brValue = 100 * brUp / brDown;
                }
                else if (index > 0 && BarSeries[symbol][index - 1].N_arbr.ContainsKey(ArbrPeriod[symbol]))
                {
                    brValue = BarSeries[symbol][index - 1].N_arbr[ArbrPeriod[symbol]][1];
                }
                else if (close > DayOpen[symbol])
                {
                    brValue = 100;
                }
                else if (close < DayOpen[symbol])
                {
                    brValue = 0;
                }
                else 
                {
                    brValue = 50;
                }
                // The pair is overwritten in place; the check at the top guarantees the key
                // exists.
                BarSeries[symbol][index].N_arbr[ArbrPeriod[symbol]] = new double[] { arValue, brValue };
                #region Calculate indicator highs and lows.
                // The bar's extremes follow every live change in either direction, whereas the
                // symbol-wide range further down can only widen.
                double highest = arValue, lowest = arValue;
                if (brValue > highest)
                {
                    highest = brValue;
                }
                else if (brValue < lowest)
                {
                    lowest = brValue;
                }
                if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("arbr"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Add("arbr", highest);
                }
                else 
                {
                    BarSeries[symbol][index].IndicatorHighs["arbr"] = highest;
                }
                if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("arbr"))
                {
                    BarSeries[symbol][index].IndicatorLows.Add("arbr", lowest);
                }
                else 
                {
                    BarSeries[symbol][index].IndicatorLows["arbr"] = lowest;
                }
                #endregion Calculate indicator highs and lows.
                #region Refresh recorded indicator highs and lows.
                // Every live update is compared with the recorded range. The range never shrinks
                // when a live value later falls back.
                if (highest > MaxIndicatorValues[symbol]["arbr"])
                {
                    rangeChanged = true;
                    MaxIndicatorValues[symbol]["arbr"] = highest;
                }
                if (lowest < MinIndicatorValues[symbol]["arbr"])
                {
                    rangeChanged = true;
                    MinIndicatorValues[symbol]["arbr"] = lowest;
                }
                #endregion Refresh recorded indicator highs and lows.
            }
            return rangeChanged;
        }

        /// <summary>
        /// For the bar at index, computes PSY over PsyPeriods[symbol][0] bars and its simple moving
        /// average over PsyPeriods[symbol][1] PSY values. PSY is cached per period on each bar it
        /// touches, and the average is stored with its two periods in psyma and psyParams. The
        /// average rolls forward from the previous bar when that bar has a valid average built with
        /// the same periods; otherwise it is summed from scratch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdatePsy(string symbol, int index, bool refreshRange)
        {
            bool rangeChanged = false;
            int period = PsyPeriods[symbol][0], maPeriod = PsyPeriods[symbol][1];
            // A negative psyma marks an average that was never formed, so any one of these four
            // conditions forces a recompute.
            if (!BarSeries[symbol][index].PsyByPeriod.ContainsKey(period) || BarSeries[symbol][index].psyma < 0 || BarSeries[symbol][index].psyParams[0] != period || BarSeries[symbol][index].psyParams[1] != maPeriod)
            {
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("psy"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("psy");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("psy"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("psy");
                }
                // Both psyMa and startIndex stay at -1 when the bar is too early for an average.
                // In that case no PSY value or average is written, and only the removed extremes
                // change.
                double psyMa = -1;
                int startIndex = -1;
                // The first average needs maPeriod PSY values, each spanning period bars, so it
                // falls at index period + maPeriod - 2. With period 12 and maPeriod 6 that is
                // index 16, averaging the PSY of bars 11 through 16.
                if (index + 1 == period + maPeriod - 1)
                {
                    startIndex = index - maPeriod + 1;
                }
                else if (index + 1 > period + maPeriod - 1)
                {
                    // The previous average is reused only when it was built with the same two
                    // periods; otherwise a full sum is taken from startIndex.
                    if (BarSeries[symbol][index - 1].psyma >= 0 && BarSeries[symbol][index - 1].psyParams[0] == period && BarSeries[symbol][index - 1].psyParams[1] == maPeriod)
                    {
                        psyMa = BarSeries[symbol][index - 1].psyma;
                        double currentPsy;
                        // This bar may already hold a PSY for this period while its average is
                        // missing or stale; that PSY is reused as is.
                        if (BarSeries[symbol][index].PsyByPeriod.ContainsKey(period))
                        {
                            currentPsy = BarSeries[symbol][index].PsyByPeriod[period];
                        }
                        else 
                        {
                            // PSY counts up bars in the window. A bar is up when its close beats
                            // the previous bar's close; bar 0, which has no previous close, is up
                            // when its close beats its own open.
                            double upCount = 0;
                            for (int pos = index - period + 1; pos <= index; pos++)
                            {
                                if (pos <= 0)
                                {
                                    if (BarSeries[symbol][pos].Close > BarSeries[symbol][pos].Open)
                                    {
                                        upCount++;
                                    }
                                }
                                else if (BarSeries[symbol][pos].Close > BarSeries[symbol][pos - 1].Close)
                                {
                                    upCount++;
                                }
                            }
                            // The count becomes a percentage of the window: 7 up bars out of 12
                            // give 58.33.
                            currentPsy = 100 * upCount / period;
                            BarSeries[symbol][index].PsyByPeriod.Add(period, currentPsy);
                        }
                        // To roll the mean, the newest PSY enters and the one from maPeriod bars
                        // back leaves, so the mean moves by their difference over maPeriod. With
                        // maPeriod 6, PSY 58.33 entering and 50 leaving add 1.39. The bar at index
                        // - maPeriod must already hold a PSY for this period.
                        double droppedPsy = BarSeries[symbol][index - maPeriod].PsyByPeriod[period];
                        double psyDelta = currentPsy - droppedPsy;
                        psyMa += psyDelta / maPeriod;
                    }
                    else 
                    {
                        startIndex = index - maPeriod + 1;
                    }
                }
                // The full sum covers the maPeriod bars ending at index and computes and caches
                // any missing PSY along the way. Since startIndex is at least period - 1, every
                // inner window starts at bar 0 or later.
                if (startIndex >= 0)
                {
                    double psySum = 0;
                    for (int pos = startIndex; pos <= index; pos++)
                    {
                        double barPsy;
                        if (BarSeries[symbol][pos].PsyByPeriod.ContainsKey(period))
                        {
                            barPsy = BarSeries[symbol][pos].PsyByPeriod[period];
                        }
                        else 
                        {
                            double upCount = 0;
                            // This is the same up-bar rule as in the rolling branch, so cached and
                            // freshly counted values agree.
                            for (int inner = pos - period + 1; inner <= pos; inner++)
                            {
                                if (inner <= 0)
                                {
                                    if (BarSeries[symbol][inner].Close > BarSeries[symbol][inner].Open)
                                    {
                                        upCount++;
                                    }
                                }
                                else if (BarSeries[symbol][inner].Close > BarSeries[symbol][inner - 1].Close)
                                {
                                    upCount++;
                                }
                            }
                            barPsy = 100 * upCount / period;
                            BarSeries[symbol][pos].PsyByPeriod.Add(period, barPsy);
                        }
                        psySum += barPsy;
                    }
                    psyMa = psySum / maPeriod;
                }
                // Only a formed average is stored. The PSY for index is present at this point
                // because whichever branch ran cached it.
                if (psyMa >= 0)
                {
                    BarSeries[symbol][index].psyParams[0] = period;
                    BarSeries[symbol][index].psyParams[1] = maPeriod;
                    BarSeries[symbol][index].psyma = psyMa;
                    double psy = BarSeries[symbol][index].PsyByPeriod[period];
                    #region Calculate indicator highs and lows.
                    // PSY and its average share the "psy" key; the average seeds nothing, so one
                    // comparison covers both ends.
                    double highest = psy, lowest = psy;
                    if (psyMa > highest)
                    {
                        highest = psyMa;
                    }
                    else if (psyMa < lowest)
                    {
                        lowest = psyMa;
                    }
                    if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("psy"))
                    {
                        BarSeries[symbol][index].IndicatorHighs.Add("psy", highest);
                    }
                    else 
                    {
                        BarSeries[symbol][index].IndicatorHighs["psy"] = highest;
                    }
                    if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("psy"))
                    {
                        BarSeries[symbol][index].IndicatorLows.Add("psy", lowest);
                    }
                    else 
                    {
                        BarSeries[symbol][index].IndicatorLows["psy"] = lowest;
                    }
                    #endregion Calculate indicator highs and lows.
                    #region Refresh recorded indicator highs and lows.
                    // With refreshRange false the recorded range is untouched. The "psy" entries
                    // must exist in MaxIndicatorValues and MinIndicatorValues for the symbol.
                    if (refreshRange)
                    {
                        if (highest > MaxIndicatorValues[symbol]["psy"])
                        {
                            rangeChanged = true;
                            MaxIndicatorValues[symbol]["psy"] = highest;
                        }
                        if (lowest < MinIndicatorValues[symbol]["psy"])
                        {
                            rangeChanged = true;
                            MinIndicatorValues[symbol]["psy"] = lowest;
                        }
                    }
                    #endregion Refresh recorded indicator highs and lows.
                }
            }
            return rangeChanged;
        }

        /// <summary>
        /// Adjusts the PSY and its average on a bar whose close moves from previousClose to close,
        /// without rescanning the window. The bar must already hold both values for the current
        /// periods with matching psyParams; otherwise nothing happens and the method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdatePsyIncremental(string symbol, int index, double previousClose, double close)
        {
            bool rangeChanged = false;
            int period = PsyPeriods[symbol][0], maPeriod = PsyPeriods[symbol][1];
            if (BarSeries[symbol][index].PsyByPeriod.ContainsKey(period) && BarSeries[symbol][index].psyma >= 0 && BarSeries[symbol][index].psyParams[0] == period && BarSeries[symbol][index].psyParams[1] == maPeriod)
            {
                double psy = BarSeries[symbol][index].PsyByPeriod[period];
                int newUp = 0, oldUp = 0;
                // The bar's up-or-down status is judged against the prior bar's close, or its own
                // open for bar 0, which is the rule UpdatePsy counts with.
                double basePrice;
                if (index <= 0)
                {
                    basePrice = BarSeries[symbol][index].Open;
                }
                else
                {
                    basePrice = BarSeries[symbol][index - 1].Close;
                }
                // Only a change of status matters: the window's up count moves by newUp - oldUp,
                // which is -1, 0 or +1. previousClose must be the close the stored PSY last
                // reflected, or PSY drifts away from a full recount.
                if (close > basePrice)
                {
                    newUp = 1;
                }
                if (previousClose > basePrice)
                {
                    oldUp = 1;
                }
                // With period 12, a close moving from below the prior close to above it adds 100 /
                // 12 = 8.33 to PSY.
                double psyDelta = 100 * (newUp - oldUp) / (double)period;
                psy += psyDelta;
                BarSeries[symbol][index].PsyByPeriod[period] = psy;
                double psyMa = BarSeries[symbol][index].psyma;
                // This bar's PSY is one of the maPeriod terms in the mean, so the mean shifts by
                // the same change divided by maPeriod: 8.33 / 6 adds 1.39.
                psyMa += psyDelta / maPeriod;
                BarSeries[symbol][index].psyma = psyMa;
                #region Calculate indicator highs and lows.
                double highest = psy, lowest = psy;
                if (psyMa > highest)
                {
                    highest = psyMa;
                }
                else if (psyMa < lowest)
                {
                    lowest = psyMa;
                }
                if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("psy"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Add("psy", highest);
                }
                else 
                {
                    BarSeries[symbol][index].IndicatorHighs["psy"] = highest;
                }
                if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("psy"))
                {
                    BarSeries[symbol][index].IndicatorLows.Add("psy", lowest);
                }
                else 
                {
                    BarSeries[symbol][index].IndicatorLows["psy"] = lowest;
                }
                #endregion Calculate indicator highs and lows.
                #region Refresh recorded indicator highs and lows.
                // As with the other live updates, the range is always checked and can only widen.
                if (highest > MaxIndicatorValues[symbol]["psy"])
                {
                    rangeChanged = true;
                    MaxIndicatorValues[symbol]["psy"] = highest;
                }
                if (lowest < MinIndicatorValues[symbol]["psy"])
                {
                    rangeChanged = true;
                    MinIndicatorValues[symbol]["psy"] = lowest;
                }
                #endregion Refresh recorded indicator highs and lows.
            }
            return rangeChanged;
        }

        /// <summary>
        /// Computes DIF, DEA and the MACD bar for the bar at index, using the fast, slow and signal
        /// periods in CycleRanges[symbol]. It reuses cached EMAs per period and caches newly
        /// computed ones. It recomputes when macd still holds the 1000000 sentinel or any of the
        /// bar's macdParams differ from CycleRanges. DEA is a linearly weighted average of the last
        /// signalPeriod DIF values: built at the first eligible bar, rolled from the previous DEA
        /// after that, and rebuilt over its window when an earlier DIF or DEA is missing or stale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateMacd(string symbol, int index, bool refreshRange)
        {
            bool rangeChanged = false;
            if (BarSeries[symbol][index].macd >= 1000000 || BarSeries[symbol][index].macdParams[0] != CycleRanges[symbol][0] || BarSeries[symbol][index].macdParams[1] != CycleRanges[symbol][1] || BarSeries[symbol][index].macdParams[2] != CycleRanges[symbol][2])
            {
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("macd"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("macd");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("macd"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("macd");
                }
                double fastEma;
                int fastPeriod = CycleRanges[symbol][0];
                bool isNew = true;
                // A cached EMA for this period is used as is; only a fresh CalculateEma result is
                // written back to the bar.
                if (BarSeries[symbol][index].ExponentialMovingAverageByPeriod.ContainsKey(fastPeriod))
                {
                    fastEma = BarSeries[symbol][index].ExponentialMovingAverageByPeriod[fastPeriod];
                    isNew = false;
                }
                else 
                {
                    fastEma = CalculateEma(symbol, index, fastPeriod, BarSeries[symbol][index].Close);
                }
                // A non-positive fast or slow EMA stops the update with no DIF, DEA or MACD
                // stored, and the extremes removed above stay removed.
                if (fastEma > 0)
                {
                    if (isNew)
                    {
                        if (!BarSeries[symbol][index].ExponentialMovingAverageByPeriod.ContainsKey(fastPeriod))
                        {
                            BarSeries[symbol][index].ExponentialMovingAverageByPeriod.Add(fastPeriod, fastEma);
                        }
                        else 
                        {
                            BarSeries[symbol][index].ExponentialMovingAverageByPeriod[fastPeriod] = fastEma;
                        }
                    }
                    double slowEma = 0;
                    int slowPeriod = CycleRanges[symbol][1];
                    isNew = true;
                    if (BarSeries[symbol][index].ExponentialMovingAverageByPeriod.ContainsKey(slowPeriod))
                    {
                        slowEma = BarSeries[symbol][index].ExponentialMovingAverageByPeriod[slowPeriod];
                        isNew = false;
                    }
                    else 
                    {
                        slowEma = CalculateEma(symbol, index, slowPeriod, BarSeries[symbol][index].Close);
                    }
                    if (slowEma > 0)
                    {
                        if (isNew)
                        {
                            if (!BarSeries[symbol][index].ExponentialMovingAverageByPeriod.ContainsKey(slowPeriod))
                            {
                                BarSeries[symbol][index].ExponentialMovingAverageByPeriod.Add(slowPeriod, slowEma);
                            }
                            else 
                            {
                                BarSeries[symbol][index].ExponentialMovingAverageByPeriod[slowPeriod] = slowEma;
                            }
                        }
                        double macdDif = fastEma - slowEma;
                        // DIF and its periods are stored before DEA is known, so later bars can
                        // use this DIF in their windows even if no DEA forms here.
                        BarSeries[symbol][index].macdParams = CycleRanges[symbol];
                        BarSeries[symbol][index].MacdDif = macdDif;
                        // 1000000 marks a DEA that is not formed. It stays when index + 1 is below
                        // slowPeriod + signalPeriod - 1, and then nothing more is stored.
                        double deaValue = 1000000;
                        int signalPeriod = CycleRanges[symbol][2];
                        int firstInvalid = -1, weightSum = Common.NumberHelper.WeightSum(signalPeriod);
                        // The first DIF sits at slowPeriod - 1 and DEA needs signalPeriod of them.
                        // With slow 26 and signal 9 the first DEA falls at index 33, weighting
                        // bars 25 through 33.
                        if (index + 1 == slowPeriod + signalPeriod - 1)
                        {
                            deaValue = 0;
                            for (int pos = slowPeriod - 1; pos <= index; pos++)
                            {
                                if (BarSeries[symbol][pos].MacdDif < 1000000 && BarSeries[symbol][pos].macdParams[0] == fastPeriod && BarSeries[symbol][pos].macdParams[1] == slowPeriod)
                                {
                                    // The weight runs from 1 for bar slowPeriod - 1 up to
                                    // signalPeriod for the current bar, so newer DIFs count more.
                                    // The sum is divided by the weight sum
                                    // WeightSum(signalPeriod), the same divisor the rolling update
                                    // at the next branch and the incremental update use.
                                    deaValue += (pos - slowPeriod + 2) * BarSeries[symbol][pos].MacdDif / weightSum;
                                }
                                else
                                {
                                    // A missing DIF, or one built with other fast or slow periods,
                                    // ends the sum and makes the rebuild below start at that bar.
                                    deaValue = 1000000;
                                    firstInvalid = pos;
                                    break;
                                }
                            }
                        }
                        else if (index + 1 > slowPeriod + signalPeriod - 1)
                        {
                            // Rolling needs the previous DEA formed with all three current
                            // periods.
                            if (BarSeries[symbol][index - 1].MacdDea < 1000000 && BarSeries[symbol][index - 1].macdParams[0] == fastPeriod && BarSeries[symbol][index - 1].macdParams[1] == slowPeriod && BarSeries[symbol][index - 1].macdParams[2] == signalPeriod)
                            {
                                double difSum = 0;
                                // Sums the signalPeriod DIFs before this bar, newest first,
                                // stopping at the first one that is missing or built with other
                                // periods.
                                for (int pos = index - 1; pos >= index - signalPeriod; pos--)
                                {
                                    if (BarSeries[symbol][pos].MacdDif < 1000000 && BarSeries[symbol][pos].macdParams[0] == fastPeriod && BarSeries[symbol][pos].macdParams[1] == slowPeriod)
                                    {
                                        difSum += BarSeries[symbol][pos].MacdDif;
                                    }
                                    else
                                    {
                                        firstInvalid = pos;
                                        break;
                                    }
                                }
                                if (firstInvalid < 0)
                                {
                                    // Moving the window one bar lowers each old weight by one,
                                    // which drops the oldest DIF, and adds the new DIF at weight
                                    // signalPeriod. With signalPeriod 3 and DIFs 1, 2, 3, the
                                    // weighted numerator is 1 + 4 + 9 = 14. Adding DIF 4 gives 2 +
                                    // 6 + 12 = 20, and 20 - 14 = 3 * 4 - (1 + 2 + 3). Dividing
                                    // that change by weightSum updates DEA.
                                    deaValue = BarSeries[symbol][index - 1].MacdDea + (signalPeriod * macdDif - difSum) / weightSum;
                                }
                            }
                            else 
                            {
                                // Without a usable previous DEA, the DIFs of the whole signal
                                // window are rebuilt.
                                firstInvalid = index - signalPeriod + 1;
                            }
                        }
                        if (firstInvalid >= 0)
                        {
                            // The rebuild recomputes DIF for every bar from the first bad one
                            // through index, reusing cached EMAs and stamping each bar with the
                            // current periods.
                            for (int pos = firstInvalid; pos <= index; pos++)
                            {
                                double barFastEma = 0;
                                isNew = true;
                                if (BarSeries[symbol][pos].ExponentialMovingAverageByPeriod.ContainsKey(fastPeriod))
                                {
                                    barFastEma = BarSeries[symbol][pos].ExponentialMovingAverageByPeriod[fastPeriod];
                                    isNew = false;
                                }
                                else 
                                {
                                    barFastEma = CalculateEma(symbol, pos, fastPeriod, BarSeries[symbol][pos].Close);
                                }
                                if (isNew)
                                {
                                    if (!BarSeries[symbol][pos].ExponentialMovingAverageByPeriod.ContainsKey(fastPeriod))
                                    {
                                        BarSeries[symbol][pos].ExponentialMovingAverageByPeriod.Add(fastPeriod, barFastEma);
                                    }
                                    else 
                                    {
                                        BarSeries[symbol][pos].ExponentialMovingAverageByPeriod[fastPeriod] = barFastEma;
                                    }
                                }
                                double barSlowEma = 0;
                                isNew = true;
                                if (BarSeries[symbol][pos].ExponentialMovingAverageByPeriod.ContainsKey(slowPeriod))
                                {
                                    barSlowEma = BarSeries[symbol][pos].ExponentialMovingAverageByPeriod[slowPeriod];
                                    isNew = false;
                                }
                                else 
                                {
                                    barSlowEma = CalculateEma(symbol, pos, slowPeriod, BarSeries[symbol][pos].Close);
                                }
                                if (isNew)
                                {
                                    if (!BarSeries[symbol][pos].ExponentialMovingAverageByPeriod.ContainsKey(slowPeriod))
                                    {
                                        BarSeries[symbol][pos].ExponentialMovingAverageByPeriod.Add(slowPeriod, barSlowEma);
                                    }
                                    else 
                                    {
                                        BarSeries[symbol][pos].ExponentialMovingAverageByPeriod[slowPeriod] = barSlowEma;
                                    }
                                }
                                double barDif = barFastEma - barSlowEma;
                                BarSeries[symbol][pos].macdParams = CycleRanges[symbol];
                                BarSeries[symbol][pos].MacdDif = barDif;
                            }
                            weightSum = Common.NumberHelper.WeightSum(signalPeriod);
                            deaValue = 0;
                            // The weight pos - index + signalPeriod runs from 1 at the oldest bar
                            // in the window to signalPeriod at index, matching the first-DEA
                            // weights.
                            for (int pos = index - signalPeriod + 1; pos <= index; pos++)
                            {
                                deaValue += (pos - index + signalPeriod) * BarSeries[symbol][pos].MacdDif / weightSum;
                            }
                        }
                        // MACD is twice the gap between DIF and DEA: DIF 0.8 and DEA 0.5 give 0.6.
                        if (deaValue < 1000000)
                        {
                            BarSeries[symbol][index].MacdDea = deaValue;
                            double macdValue = 2 * (macdDif - deaValue);
                            BarSeries[symbol][index].macd = macdValue;
                            #region Calculate indicator highs and lows.
                            // Three lines share the "macd" key, so each is compared with both ends
                            // separately.
                            double highest = macdValue, lowest = macdValue;
                            if (macdDif > highest)
                            {
                                highest = macdDif;
                            }
                            if (deaValue > highest)
                            {
                                highest = deaValue;
                            }
                            if (macdDif < lowest)
                            {
                                lowest = macdDif;
                            }
                            if (deaValue < lowest)
                            {
                                lowest = deaValue;
                            }
                            if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("macd"))
                            {
                                BarSeries[symbol][index].IndicatorHighs.Add("macd", highest);
                            }
                            else 
                            {
                                BarSeries[symbol][index].IndicatorHighs["macd"] = highest;
                            }
                            if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("macd"))
                            {
                                BarSeries[symbol][index].IndicatorLows.Add("macd", lowest);
                            }
                            else 
                            {
                                BarSeries[symbol][index].IndicatorLows["macd"] = lowest;
                            }
                            #endregion Calculate indicator highs and lows.
                            #region Refresh recorded indicator highs and lows.
                            // With refreshRange false the recorded "macd" range is left unchanged
                            // and the method returns false.
                            if (refreshRange)
                            {
                                if (highest > MaxIndicatorValues[symbol]["macd"])
                                {
                                    rangeChanged = true;
                                    MaxIndicatorValues[symbol]["macd"] = highest;
                                }
                                if (lowest < MinIndicatorValues[symbol]["macd"])
                                {
                                    rangeChanged = true;
                                    MinIndicatorValues[symbol]["macd"] = lowest;
                                }
                            }
                            #endregion Refresh recorded indicator highs and lows.
                        }
                    }
                }
            }
            return rangeChanged;
        }

        /// <summary>
        /// Reprices the bar at index with a new close: both EMAs are recomputed and cached, and
        /// DIF, DEA and MACD shift to match. It needs a formed MACD on the bar, below the 1000000
        /// sentinel, and returns false otherwise. The bar's macdParams are not compared with
        /// CycleRanges here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateMacdIncremental(string symbol, int index, double close)
        {
            bool rangeChanged = false;
            double macdValue = BarSeries[symbol][index].macd;
            if (macdValue < 1000000)
            {
                int fastPeriod = CycleRanges[symbol][0];
                int slowPeriod = CycleRanges[symbol][1];
                // Both EMAs are recomputed from close even when cached, and the results overwrite
                // the cache for this bar.
                double fastEma = CalculateEma(symbol, index, fastPeriod, close);
                double slowEma = CalculateEma(symbol, index, slowPeriod, close);
                if (!BarSeries[symbol][index].ExponentialMovingAverageByPeriod.ContainsKey(fastPeriod))
                {
                    BarSeries[symbol][index].ExponentialMovingAverageByPeriod.Add(fastPeriod, fastEma);
                }
                else 
                {
                    BarSeries[symbol][index].ExponentialMovingAverageByPeriod[fastPeriod] = fastEma;
                }
                if (!BarSeries[symbol][index].ExponentialMovingAverageByPeriod.ContainsKey(slowPeriod))
                {
                    BarSeries[symbol][index].ExponentialMovingAverageByPeriod.Add(slowPeriod, slowEma);
                }
                else 
                {
                    BarSeries[symbol][index].ExponentialMovingAverageByPeriod[slowPeriod] = slowEma;
                }
                double macdDif = fastEma - slowEma;
                // DEA's change follows from DIF's change. The current bar carries the top weight,
                // signalPeriod, so DEA moves by signalPeriod times the DIF change over the weight
                // sum. With signalPeriod 9 and DIF up by 0.05, the weighted numerator grows by
                // 0.45.
                double difDelta = macdDif - BarSeries[symbol][index].MacdDif;
                int signalPeriod = CycleRanges[symbol][2];
                double deaValue = BarSeries[symbol][index].MacdDea;
                deaValue += signalPeriod * difDelta / Common.NumberHelper.WeightSum(signalPeriod);
                macdValue = 2 * (macdDif - deaValue);
                BarSeries[symbol][index].MacdDif = macdDif;
                BarSeries[symbol][index].MacdDea = deaValue;
                BarSeries[symbol][index].macd = macdValue;
                #region Calculate indicator highs and lows.
                double highest = macdValue, lowest = macdValue;
                if (macdDif > highest)
                {
                    highest = macdDif;
                }
                if (deaValue > highest)
                {
                    highest = deaValue;
                }
                if (macdDif < lowest)
                {
                    lowest = macdDif;
                }
                if (deaValue < lowest)
                {
                    lowest = deaValue;
                }
                if (!BarSeries[symbol][index].IndicatorHighs.ContainsKey("macd"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Add("macd", highest);
                }
                else 
                {
                    BarSeries[symbol][index].IndicatorHighs["macd"] = highest;
                }
                if (!BarSeries[symbol][index].IndicatorLows.ContainsKey("macd"))
                {
                    BarSeries[symbol][index].IndicatorLows.Add("macd", lowest);
                }
                else 
                {
                    BarSeries[symbol][index].IndicatorLows["macd"] = lowest;
                }
                #endregion Calculate indicator highs and lows.
                #region Refresh recorded indicator highs and lows.
                // Every live update is compared with the recorded "macd" range, which can only
                // widen.
                if (highest > MaxIndicatorValues[symbol]["macd"])
                {
                    rangeChanged = true;
                    MaxIndicatorValues[symbol]["macd"] = highest;
                }
                if (lowest < MinIndicatorValues[symbol]["macd"])
                {
                    rangeChanged = true;
                    MinIndicatorValues[symbol]["macd"] = lowest;
                }
                #endregion Refresh recorded indicator highs and lows.
            }
            return rangeChanged;
        }

        /// <summary>
        /// Computes the DMA difference line (short SMA minus long SMA) and its simple average over
        /// DmaPeriods[symbol][2] bars for the bar at index, caching SMAs per period on each bar. It
        /// recomputes when dmadif or DmaValue still holds the 1000000 sentinel or any of dmaParams
        /// differs. The average is summed at the first eligible bar, rolled from the previous bar's
        /// value after that, and rebuilt over its window when an earlier DIF or average is missing
        /// or stale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpdateDma(string symbol, int index, bool refreshRange)
        {
            bool rangeChanged = false;
            if (BarSeries[symbol][index].dmadif >= 1000000 || BarSeries[symbol][index].DmaValue >= 1000000 || BarSeries[symbol][index].dmaParams[0] != DmaPeriods[symbol][0] || BarSeries[symbol][index].dmaParams[1] != DmaPeriods[symbol][1] || BarSeries[symbol][index].dmaParams[2] != DmaPeriods[symbol][2])
            {
                if (BarSeries[symbol][index].IndicatorHighs.ContainsKey("dma"))
                {
                    BarSeries[symbol][index].IndicatorHighs.Remove("dma");
                }
                if (BarSeries[symbol][index].IndicatorLows.ContainsKey("dma"))
                {
                    BarSeries[symbol][index].IndicatorLows.Remove("dma");
                }
                double shortMa;
                int shortPeriod = DmaPeriods[symbol][0];
                bool isNew = true;
                // A cached SMA for this period is used as is; only a fresh CalculateSma result is
                // written back.
                if (BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(shortPeriod))
                {
                    shortMa = BarSeries[symbol][index].MovingAverageByPeriod[shortPeriod];
                    isNew = false;
                }
                else 
                {
                    shortMa = CalculateSma(symbol, index, shortPeriod, BarSeries[symbol][index].Close);
                }
                // A non-positive short or long SMA stops the update with no DIF or average stored.
                if (shortMa > 0)
                {
                    if (isNew)
                    {
                        if (!BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(shortPeriod))
                        {
                            BarSeries[symbol][index].MovingAverageByPeriod.Add(shortPeriod, shortMa);
                        }
                        else 
                        {
                            BarSeries[symbol][index].MovingAverageByPeriod[shortPeriod] = shortMa;
                        }
                    }
                    double longMa;
                    int longPeriod = DmaPeriods[symbol][1];
                    isNew = true;
                    if (BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(longPeriod))
                    {
                        longMa = BarSeries[symbol][index].MovingAverageByPeriod[longPeriod];
                        isNew = false;
                    }
                    else 
                    {
                        longMa = CalculateSma(symbol, index, longPeriod, BarSeries[symbol][index].Close);
                    }
                    if (longMa > 0)
                    {
                        if (isNew)
                        {
                            if (!BarSeries[symbol][index].MovingAverageByPeriod.ContainsKey(longPeriod))
                            {
                                BarSeries[symbol][index].MovingAverageByPeriod.Add(longPeriod, longMa);
                            }
                            else 
                            {
                                BarSeries[symbol][index].MovingAverageByPeriod[longPeriod] = longMa;
                            }
                        }
                        double dmaDif = shortMa - longMa;
                        // The DIF and its periods are stored before the average is known, so later
                        // windows can use this DIF even if no average forms here.
                        BarSeries[symbol][index].dmaParams = DmaPeriods[symbol];
                        BarSeries[symbol][index].dmadif = dmaDif;
                        double dmaValue = 1000000;
                        int averagePeriod = DmaPeriods[symbol][2];
                        int firstInvalid = -1;
                        // The first DIF sits at longPeriod - 1 and the average needs averagePeriod
                        // of them. With long 50 and average 10 the first average falls at index
                        // 58, over bars 49 through 58.
                        if (index + 1 == longPeriod + averagePeriod - 1)
                        {
                            double difSum = 0;
                            for (int pos = longPeriod - 1; pos <= index; pos++)
                            {
                                if (BarSeries[symbol][pos].dmadif < 1000000 && BarSeries[symbol][pos].dmaParams[0] == shortPeriod && BarSeries[symbol][pos].dmaParams[1] == longPeriod)
                                {
                                    difSum += BarSeries[symbol][pos].dmadif;
                                }
                                else
                                {
                                    // -1000000 marks a broken sum: it keeps dmaValue at its
                                    // sentinel and makes the rebuild start at this bar.
                                    difSum = -1000000;
                                    firstInvalid = pos;
                                    break;
                                }
                            }
                            if (difSum > -1000000)
                            {
                                dmaValue = difSum / averagePeriod;
                            }
                        }
                        else if (index + 1 > longPeriod + averagePeriod - 1)
                        {
                            // Rolling needs the previous average formed with all three current
                            // periods.
                            if (BarSeries[symbol][index - 1].DmaValue < 1000000 && BarSeries[symbol][index - 1].dmaParams[0] == shortPeriod && BarSeries[symbol][index - 1].dmaParams[1] == longPeriod && BarSeries[symbol][index - 1].dmaParams[2] == averagePeriod)
                            {
                                // averagePeriod times the old average is the old window total; add
                                // the new DIF and drop the one averagePeriod bars back. With
                                // averagePeriod 10, a previous average of 0.5, a new DIF of 0.8
                                // and a dropped DIF of 0.3: (5 + 0.8 - 0.3) / 10 = 0.55.
                                double previousDma = BarSeries[symbol][index - 1].DmaValue;
                                double droppedDif = BarSeries[symbol][index - averagePeriod].dmadif;
                                dmaValue = (averagePeriod * previousDma + dmaDif - droppedDif) / averagePeriod;
                            }
                            else 
                            {
                                // Without a usable previous average, the DIFs of the whole window
                                // are rebuilt.
                                firstInvalid = index - averagePeriod + 1;
                            }
                        }
                        if (firstInvalid >= 0)
                        {
                            int pos;
                            // The rebuild reuses cached SMAs, fills in missing ones and restamps
                            // each bar's DIF and periods. The window ending at index is then
                            // summed afresh.
                            for (pos = firstInvalid; pos <= index; pos++)
                            {
                                double barShortMa = 0;
                                isNew = true;
                                if (BarSeries[symbol][pos].MovingAverageByPeriod.ContainsKey(shortPeriod))
                                {
                                    barShortMa = BarSeries[symbol][pos].MovingAverageByPeriod[shortPeriod];
                                    isNew = false;
                                }
                                else 
                                {
                                    barShortMa = CalculateSma(symbol, pos, shortPeriod, BarSeries[symbol][pos].Close);
                                }
                                if (isNew)
                                {
                                    if (!BarSeries[symbol][pos].MovingAverageByPeriod.ContainsKey(shortPeriod))
                                    {
                                        BarSeries[symbol][pos].MovingAverageByPeriod.Add(shortPeriod, barShortMa);
                                    }
                                    else 
                                    {
                                        BarSeries[symbol][pos].MovingAverageByPeriod[shortPeriod] = barShortMa;
                                    }
                                }
                                double barLongMa = 0;
                                isNew = true;
                                if (BarSeries[symbol][pos].MovingAverageByPeriod.ContainsKey(longPeriod))
                                {
                                    barLongMa = BarSeries[symbol][pos].MovingAverageByPeriod[longPeriod];
                                    isNew = false;
                                }
                                else 
                                {
                                    barLongMa = CalculateSma(symbol, pos, longPeriod, BarSeries[symbol][pos].Close);
                                }
                                if (isNew)
                                {
                                    if (!BarSeries[symbol][pos].MovingAverageByPeriod.ContainsKey(longPeriod))
                                    {
                                        BarSeries[symbol][pos].MovingAverageByPeriod.Add(longPeriod, barLongMa);
                                    }
                                    else 
                                    {
                                        BarSeries[symbol][pos].MovingAverageByPeriod[longPeriod] = barLongMa;
                                    }
                                }
                                double barDif = barShortMa - barLongMa;
                                BarSeries[symbol][pos].dmaParams = DmaPeriods[symbol];
                                BarSeries[symbol][pos].dmadif = barDif;
                            }
                            double difTotal = 0;
                            for (int sumPos = index - averagePeriod + 1; sumPos <= index; sumPos++)
                            {
                                difTotal += BarSeries[symbol][sumPos].dmadif;
                            }
                            dmaValue = difTotal / averagePeriod;
                        }
                        if (dmaValue < 1000000)
                        {
                            // Only a formed average is stored; a bar too early for one keeps its
                            // DIF but gets no "dma" extremes.
                            BarSeries[symbol][index].DmaValue = dmaValue;
                            #region Calculate indicator highs and lows.
                            // The "dma" extremes span the DIF and its average, with two separate
                            // checks because the average may lie on either side.
                            double highest = dmaDif, lowest = dmaDif;
                            if (dmaValue > highest)
                            {
                                highest = dmaValue;
                            }
                            if (dmaValue < lowest)
                            {
                                lowest = dmaValue;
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
                            #endregion Calculate indicator highs and lows.
                            #region Refresh recorded indicator highs and lows.
                            // With refreshRange false the recorded "dma" range is left unchanged
                            // and the method returns false.
                            if (refreshRange)
                            {
                                if (highest > MaxIndicatorValues[symbol]["dma"])
                                {
                                    rangeChanged = true;
                                    MaxIndicatorValues[symbol]["dma"] = highest;
                                }
                                if (lowest < MinIndicatorValues[symbol]["dma"])
                                {
                                    rangeChanged = true;
                                    MinIndicatorValues[symbol]["dma"] = lowest;
                                }
                            }
                            #endregion Refresh recorded indicator highs and lows.
                        }
                    }
                }
            }
            return rangeChanged;
        }
    }
}
