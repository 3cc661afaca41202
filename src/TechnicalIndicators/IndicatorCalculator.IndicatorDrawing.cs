/*
 * Draws one indicator segment per call, joining bar barIndex-1 to bar barIndex, so a full line
 * appears only when the caller paints the bars in turn. DrawIndicatorLines overlays lines on the
 * price area, choosing what to draw from the chart's IndicatorTypes string and mapping values with
 * YAtPrice. DrawChartRows stacks rows below the price area, works out each row's vertical band and
 * passes it to DrawRowIndicator. DrawRowIndicator draws the named row indicator with
 * IndicatorYAtLevel offsets added to the row top. All three methods read shared static per-chart
 * dictionaries keyed by chartKey: bar lists, bar geometry, periods and colour arrays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using CTPUI;
using Common;

namespace TechnicalIndicators
{
    internal partial class IndicatorCalculator
    {
        /// <summary>
        /// Draws the price-area overlay for one bar as a segment from the previous bar's value to
        /// this bar's value. Values come from fields already stored on each Bar, and nothing is
        /// computed here. A value of zero or below, or a missing dictionary entry, means "no
        /// value", and that segment is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DrawIndicatorLines(string chartKey, int barIndex, int x, Graphics g)
        {
            // Every branch reads barList[barIndex - 1], so bar 0 has nothing to connect to and the
            // method returns at once.
            if (barIndex <= 0)
            {
                return;
            }
            // Segment end points: rightX is the horizontal middle of this bar and leftX lies
            // BarCenterShift pixels to its left. For example, with BarWidth 8, BarCenterShift 10
            // and x 100, halfWidth is 4, so leftX is 94 and rightX is 104.
            int halfWidth = BarWidth[chartKey] / 2;
            int leftX = x - BarCenterShift[chartKey] + halfWidth;
            int rightX = x + halfWidth;
            // The type string is matched exactly, case included. A type that matches none of the
            // branches below draws nothing.
            string indicatorType = IndicatorTypes[chartKey];
            List<Bar> barList = BarSeries[chartKey];
            // One line per configured period. The position i in MaPeriods also picks the colour
            // HeatColors[i], so that colour array must be at least as long as the period array.
            if (indicatorType.Equals("ma"))
            {
                int[] periods = MaPeriods[chartKey];
                int length = periods.Length;
                for (int i = 0; i < length; i++)
                {
                    int key = periods[i];
                    // A period of zero or below marks an unused slot. It is skipped, but it still
                    // uses up its colour index.
                    if (key > 0)
                    {
                        // Zero is the "no value" marker. If either bar has no stored average for
                        // this period, the value stays 0 and the test below skips the segment.
                        double previous = 0d;
                        double current = 0d;
                        if (barList[barIndex - 1].MovingAverageByPeriod.ContainsKey(key))
                        {
                            previous = barList[barIndex - 1].MovingAverageByPeriod[key];
                        }
                        if (barList[barIndex].MovingAverageByPeriod.ContainsKey(key))
                        {
                            current = barList[barIndex].MovingAverageByPeriod[key];
                        }
                        // Both ends must be positive. Otherwise the line would drop to the price
                        // level of zero at a bar where the average has not started yet.
                        if (previous > 0d && current > 0d)
                        {
                            int y = YAtPrice(chartKey, previous);
                            int y2 = YAtPrice(chartKey, current);
                            Pen pen = new Pen(HeatColors[i]);
                            g.DrawLine(pen, leftX, y, rightX, y2);
                        }
                    }
                }
                // Returns straight after the loop, so no other overlay type is also drawn for this
                // chart.
                return;
            }
            // The same scheme as the moving average branch, but using the exponential averages
            // stored per period and colours from EmaColors by the same index.
            if (indicatorType.Equals("ema"))
            {
                int[] periods2 = EmaPeriods[chartKey];
                int length2 = periods2.Length;
                for (int i = 0; i < length2; i++)
                {
                    int key2 = periods2[i];
                    if (key2 > 0)
                    {
                        double previous = 0d;
                        double current = 0d;
                        if (barList[barIndex - 1].ExponentialMovingAverageByPeriod.ContainsKey(key2))
                        {
                            previous = barList[barIndex - 1].ExponentialMovingAverageByPeriod[key2];
                        }
                        if (barList[barIndex].ExponentialMovingAverageByPeriod.ContainsKey(key2))
                        {
                            current = barList[barIndex].ExponentialMovingAverageByPeriod[key2];
                        }
                        if (previous > 0d && current > 0d)
                        {
                            int y3 = YAtPrice(chartKey, previous);
                            int y4 = YAtPrice(chartKey, current);
                            Pen pen2 = new Pen(EmaColors[i]);
                            g.DrawLine(pen2, leftX, y3, rightX, y4);
                        }
                    }
                }
                return;
            }
            // Reads the boll array of both bars. Index 0 is the middle line, and indexes 2 and 3
            // are the two other drawn lines. Index 1 is not read here.
            if (indicatorType.Equals("boll"))
            {
                double[] bollArray = barList[barIndex - 1].boll;
                double[] bollArray2 = barList[barIndex].boll;
                double previousMid = bollArray[0];
                double currentMid = bollArray2[0];
                // Only the middle values are tested. When both are positive, the lines from
                // indexes 2 and 3 are drawn as well, without their own check.
                if (previousMid > 0d && currentMid > 0d)
                {
                    int y5 = YAtPrice(chartKey, previousMid);
                    int y6 = YAtPrice(chartKey, currentMid);
                    Pen pen3 = new Pen(BollColors[0]);
                    g.DrawLine(pen3, leftX, y5, rightX, y6);
                    // Each side line joins the same index on both bars: index 2 uses BollColors[1]
                    // and index 3 uses BollColors[2].
                    double y7 = bollArray[2];
                    double y8 = bollArray[3];
                    double y9 = bollArray2[2];
                    double y10 = bollArray2[3];
                    y5 = YAtPrice(chartKey, y7);
                    y6 = YAtPrice(chartKey, y9);
                    pen3 = new Pen(BollColors[1]);
                    g.DrawLine(pen3, leftX, y5, rightX, y6);
                    y5 = YAtPrice(chartKey, y8);
                    y6 = YAtPrice(chartKey, y10);
                    pen3 = new Pen(BollColors[2]);
                    g.DrawLine(pen3, leftX, y5, rightX, y6);
                    return;
                }
            }
            else if (indicatorType.Equals("bbiboll"))
            {
                // The BBI value is looked up with the BbiBollPeriods array as its dictionary key.
                // A missing entry leaves the value at 0, which stops all three lines.
                int[] key3 = BbiBollPeriods[chartKey];
                double previousBbi = 0d;
                if (barList[barIndex - 1].BbiValuesByParams.ContainsKey(key3))
                {
                    previousBbi = barList[barIndex - 1].BbiValuesByParams[key3];
                }
                double currentBbi = 0d;
                if (barList[barIndex].BbiValuesByParams.ContainsKey(key3))
                {
                    currentBbi = barList[barIndex].BbiValuesByParams[key3];
                }
                double[] bbibollArray = barList[barIndex - 1].bbiboll;
                double[] bbibollArray2 = barList[barIndex].bbiboll;
                // Needs a positive BBI on both bars and a positive bbiboll[0] on both bars, even
                // though bbiboll[0] is not drawn. The lines come from the BBI value and from
                // bbiboll indexes 2 and 3.
                if (previousBbi > 0d && currentBbi > 0d && bbibollArray[0] > 0d && bbibollArray2[0] > 0d)
                {
                    int y11 = YAtPrice(chartKey, previousBbi);
                    int y12 = YAtPrice(chartKey, currentBbi);
                    Pen pen4 = new Pen(BbiBollColors[0]);
                    g.DrawLine(pen4, leftX, y11, rightX, y12);
                    double y13 = bbibollArray[2];
                    double y14 = bbibollArray[3];
                    double y15 = bbibollArray2[2];
                    double y16 = bbibollArray2[3];
                    y11 = YAtPrice(chartKey, y13);
                    y12 = YAtPrice(chartKey, y15);
                    pen4 = new Pen(BbiBollColors[1]);
                    g.DrawLine(pen4, leftX, y11, rightX, y12);
                    y11 = YAtPrice(chartKey, y14);
                    y12 = YAtPrice(chartKey, y16);
                    pen4 = new Pen(BbiBollColors[2]);
                    g.DrawLine(pen4, leftX, y11, rightX, y12);
                    return;
                }
            }
            else if (indicatorType.Equals("ene"))
            {
                // The envelope uses two settings: EnePeriod picks the moving average drawn as the
                // centre, and the BucketRanges array is the key into each bar's EneValuesByParams.
                int key4 = EnePeriod[chartKey];
                int[] key5 = BucketRanges[chartKey];
                double previousMa = 0d;
                if (barList[barIndex - 1].MovingAverageByPeriod.ContainsKey(key4))
                {
                    previousMa = barList[barIndex - 1].MovingAverageByPeriod[key4];
                }
                double currentMa = 0d;
                if (barList[barIndex].MovingAverageByPeriod.ContainsKey(key4))
                {
                    currentMa = barList[barIndex].MovingAverageByPeriod[key4];
                }
                // The four envelope lines are read only after the centre average is positive on
                // both bars. The envelope arrays are then looked up directly by key on both bars.
                if (previousMa > 0d && currentMa > 0d)
                {
                    int y17 = YAtPrice(chartKey, previousMa);
                    int y18 = YAtPrice(chartKey, currentMa);
                    Pen pen5 = new Pen(EnvelopeColors[0]);
                    g.DrawLine(pen5, leftX, y17, rightX, y18);
                    double[] eneArray = barList[barIndex - 1].EneValuesByParams[key5];
                    double[] eneArray2 = barList[barIndex].EneValuesByParams[key5];
                    // Indexes 0 to 3 of each bar's envelope array are drawn in that order with
                    // EnvelopeColors[1] to EnvelopeColors[4]. EnvelopeColors[0] belongs to the
                    // centre line, so the colour array needs five entries.
                    double y19 = eneArray[0];
                    double y20 = eneArray[1];
                    double y21 = eneArray[2];
                    double y22 = eneArray[3];
                    double y23 = eneArray2[0];
                    double y24 = eneArray2[1];
                    double y25 = eneArray2[2];
                    double y26 = eneArray2[3];
                    y17 = YAtPrice(chartKey, y19);
                    y18 = YAtPrice(chartKey, y23);
                    pen5 = new Pen(EnvelopeColors[1]);
                    g.DrawLine(pen5, leftX, y17, rightX, y18);
                    y17 = YAtPrice(chartKey, y20);
                    y18 = YAtPrice(chartKey, y24);
                    pen5 = new Pen(EnvelopeColors[2]);
                    g.DrawLine(pen5, leftX, y17, rightX, y18);
                    y17 = YAtPrice(chartKey, y21);
                    y18 = YAtPrice(chartKey, y25);
                    pen5 = new Pen(EnvelopeColors[3]);
                    g.DrawLine(pen5, leftX, y17, rightX, y18);
                    y17 = YAtPrice(chartKey, y22);
                    y18 = YAtPrice(chartKey, y26);
                    pen5 = new Pen(EnvelopeColors[4]);
                    g.DrawLine(pen5, leftX, y17, rightX, y18);
                    return;
                }
            }
            else if (indicatorType.Equals("bbi"))
            {
                // A single BBI line keyed by the BbiPeriods array and drawn in BackColor. As in
                // the other branches, a value of zero on either bar skips it.
                int[] key6 = BbiPeriods[chartKey];
                double previousBbi = 0d;
                if (barList[barIndex - 1].BbiValuesByParams.ContainsKey(key6))
                {
                    previousBbi = barList[barIndex - 1].BbiValuesByParams[key6];
                }
                double currentBbi = 0d;
                if (barList[barIndex].BbiValuesByParams.ContainsKey(key6))
                {
                    currentBbi = barList[barIndex].BbiValuesByParams[key6];
                }
                if (previousBbi > 0d && currentBbi > 0d)
                {
                    int y27 = YAtPrice(chartKey, previousBbi);
                    int y28 = YAtPrice(chartKey, currentBbi);
                    Pen pen6 = new Pen(BackColor);
                    g.DrawLine(pen6, leftX, y27, rightX, y28);
                }
            }
        }

        /// <summary>
        /// Draws every indicator row below the price area for one bar, then draws the grid lines
        /// between rows once the last visible bar is reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DrawChartRows(string chartKey, int barIndex, int x, Graphics g)
        {
            // A chart with no rows draws nothing, not even the separator lines.
            int rowCount = IndicatorCounts[chartKey];
            if (rowCount > 0)
            {
                // The same segment end points as in DrawIndicatorLines, so row lines line up
                // horizontally with the price overlays.
                int halfWidth = BarWidth[chartKey] / 2;
                int leftX = x - BarCenterShift[chartKey] + halfWidth;
                int rightX = x + halfWidth;
                for (int row = 0; row < rowCount; row++)
                {
                    string key = IndicatorNames[chartKey][row];
                    // Each row takes a gap of topMarginInd plus a plot of MomentumCounts pixels.
                    // For example, with a base (PanelTop + PriceAreaHeight + bottomMargin) of 400,
                    // a gap of 20 and a height of 80, row 0 plots from 420 to 500 and row 1 from
                    // 520 to 600.
                    int top = PanelTop[chartKey] + PriceAreaHeight[chartKey] + FormChart.bottomMargin + row * (FormChart.topMarginInd + MomentumCounts[chartKey]) + FormChart.topMarginInd;
                    int bottom = PanelTop[chartKey] + PriceAreaHeight[chartKey] + FormChart.bottomMargin + (row + 1) * (FormChart.topMarginInd + MomentumCounts[chartKey]);
                    // IndicatorNames gives the name for each row position, so the order in that
                    // list sets the stacking order from top to bottom.
                    DrawRowIndicator(chartKey, barIndex, key, x, leftX, rightX, top, bottom, g);
                    // Done only at bar VisibleEnd, so each separator is drawn once per paint and
                    // not once per bar. It runs across the whole panel width at the start of the
                    // row's gap.
                    if (barIndex == VisibleEnd[chartKey])
                    {
                        Pen pen = new Pen(GridColor, 1f);
                        g.DrawLine(pen, 0, top - FormChart.topMarginInd, FormChart.panelWidth, top - FormChart.topMarginInd);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one bar's part of a single row indicator between top and bottom. Each line's y is
        /// top plus IndicatorYAtLevel for that value. Most branches need barIndex above 0 and a
        /// stored value on both bars; when a check fails, the method draws nothing for that bar.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DrawRowIndicator(string chartKey, int barIndex, string indicatorName, int x, int leftX, int rightX, int top, int bottom, Graphics g)
        {
            // An indicator needs entries in both IndustryWeights and MaxIndicatorValues for this
            // chart. Otherwise it is skipped entirely, presumably because IndicatorYAtLevel relies
            // on them for scaling.
            if (IndustryWeights[chartKey].ContainsKey(indicatorName) && MaxIndicatorValues[chartKey].ContainsKey(indicatorName))
            {
                List<Bar> barList = BarSeries[chartKey];
                int y;
                int y2;
                // Volume is drawn as a bar and not as a line, so it does not need a previous bar
                // and also draws at barIndex 0.
                if (indicatorName.Equals("vol"))
                {
                    int volume = barList[barIndex].Volume;
                    // The height comes from the absolute volume, so a negative volume still rises
                    // from the bottom. Its sign is shown only by the colour.
                    int y3 = top + IndicatorYAtLevel(chartKey, indicatorName, NumberHelper.GetAbsoluteInt(volume));
                    Pen pen;
                    // LineColors[0] is used for zero or positive volume, and LineColors[1] for
                    // negative volume.
                    if (volume >= 0)
                    {
                        pen = new Pen(LineColors[0], 1f);
                    }
                    else
                    {
                        pen = new Pen(LineColors[1], 1f);
                    }
                    // Draws the left side, the top and the right side of an open box, inset by one
                    // pixel from each bar edge. The bottom side is the row's bottom edge.
                    g.DrawLine(pen, x + 1, bottom, x + 1, y3);
                    g.DrawLine(pen, x + 1, y3, x + BarWidth[chartKey] - 1, y3);
                    g.DrawLine(pen, x + BarWidth[chartKey] - 1, bottom, x + BarWidth[chartKey] - 1, y3);
                    return;
                }
                // Profit also draws at bar 0. In that case the previous value is taken as 0, so
                // the first segment starts at the level of zero.
                if (indicatorName.Equals("profit"))
                {
                    double profit;
                    if (barIndex > 0)
                    {
                        profit = barList[barIndex - 1].profit;
                    }
                    else
                    {
                        profit = 0d;
                    }
                    y = top + IndicatorYAtLevel(chartKey, indicatorName, profit);
                    double profit2 = barList[barIndex].profit;
                    y2 = top + IndicatorYAtLevel(chartKey, indicatorName, profit2);
                    Pen pen2 = new Pen(ErrorColor, 1f);
                    g.DrawLine(pen2, leftX, y, rightX, y2);
                    return;
                }
                // When barIndex is 0, this test fails and the remaining name checks below do not
                // match "obv" either, so nothing is drawn.
                if (indicatorName.Equals("obv") && barIndex > 0)
                {
                    int obv = barList[barIndex - 1].OnBalanceVolume;
                    y = top + IndicatorYAtLevel(chartKey, indicatorName, obv);
                    int obv2 = barList[barIndex].OnBalanceVolume;
                    y2 = top + IndicatorYAtLevel(chartKey, indicatorName, obv2);
                    Pen pen3 = new Pen(NoteColor, 1f);
                    g.DrawLine(pen3, leftX, y, rightX, y2);
                    return;
                }
                // The stored accumulative swing index of both bars is drawn as a single line, with
                // no check on its value.
                if (indicatorName.Equals("asi") && barIndex > 0)
                {
                    double asi = barList[barIndex - 1].AccumulativeSwingIndex;
                    y = top + IndicatorYAtLevel(chartKey, indicatorName, asi);
                    double asi2 = barList[barIndex].AccumulativeSwingIndex;
                    y2 = top + IndicatorYAtLevel(chartKey, indicatorName, asi2);
                    Pen pen4 = new Pen(AsiColor, 1f);
                    g.DrawLine(pen4, leftX, y, rightX, y2);
                    return;
                }
                // The AR and BR pair are looked up by ArbrPeriod on both bars, with index 0 drawn
                // in ArbrColors[0] and index 1 in ArbrColors[1]. If either bar lacks the entry,
                // neither line is drawn.
                if (indicatorName.Equals("arbr") && barIndex > 0)
                {
                    int key = ArbrPeriod[chartKey];
                    if (barList[barIndex - 1].N_arbr.ContainsKey(key))
                    {
                        double[] array = barList[barIndex - 1].N_arbr[key];
                        double previousAr = array[0];
                        double previousBr = array[1];
                        if (barList[barIndex].N_arbr.ContainsKey(key))
                        {
                            array = barList[barIndex].N_arbr[key];
                            double currentAr = array[0];
                            double currentBr = array[1];
                            y = top + IndicatorYAtLevel(chartKey, indicatorName, previousAr);
                            y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentAr);
                            Pen pen5 = new Pen(ArbrColors[0], 1f);
                            g.DrawLine(pen5, leftX, y, rightX, y2);
                            y = top + IndicatorYAtLevel(chartKey, indicatorName, previousBr);
                            y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentBr);
                            pen5 = new Pen(ArbrColors[1], 1f);
                            g.DrawLine(pen5, leftX, y, rightX, y2);
                            return;
                        }
                    }
                }
                else if (indicatorName.Equals("psy") && barIndex > 0)
                {
                    // Only the first entry of PsyPeriods is used as the key.
                    int[] array2 = PsyPeriods[chartKey];
                    int psyPeriod = array2[0];
                    double psyma = barList[barIndex - 1].psyma;
                    // Both bars need a PSY value for the period and a psyma of zero or more. A
                    // negative psyma counts as "not ready", and then neither the PSY line nor its
                    // average line is drawn.
                    if (barList[barIndex - 1].PsyByPeriod.ContainsKey(psyPeriod) && psyma >= 0d)
                    {
                        double previousPsy = barList[barIndex - 1].PsyByPeriod[psyPeriod];
                        double psyma2 = barList[barIndex].psyma;
                        if (barList[barIndex].PsyByPeriod.ContainsKey(psyPeriod) && psyma2 >= 0d)
                        {
                            double currentPsy = barList[barIndex].PsyByPeriod[psyPeriod];
                            y = top + IndicatorYAtLevel(chartKey, indicatorName, previousPsy);
                            y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentPsy);
                            Pen pen6 = new Pen(PsyColors[0], 1f);
                            g.DrawLine(pen6, leftX, y, rightX, y2);
                            y = top + IndicatorYAtLevel(chartKey, indicatorName, psyma);
                            y2 = top + IndicatorYAtLevel(chartKey, indicatorName, psyma2);
                            pen6 = new Pen(PsyColors[1], 1f);
                            g.DrawLine(pen6, leftX, y, rightX, y2);
                            return;
                        }
                    }
                }
                else if (indicatorName.Equals("kdj") && barIndex > 0)
                {
                    // K, D and J are all read for both bars, but only K is checked below. When K
                    // is valid on both bars, D and J are drawn without their own check.
                    double k = barList[barIndex - 1].KdjK;
                    double d = barList[barIndex - 1].KdjD;
                    double j = barList[barIndex - 1].KdjJ;
                    double k2 = barList[barIndex].KdjK;
                    double d2 = barList[barIndex].KdjD;
                    double j2 = barList[barIndex].KdjJ;
                    if (k >= 0d && k2 >= 0d)
                    {
                        y = top + IndicatorYAtLevel(chartKey, indicatorName, k);
                        y2 = top + IndicatorYAtLevel(chartKey, indicatorName, k2);
                        Pen pen7 = new Pen(BandColors[0], 1f);
                        g.DrawLine(pen7, leftX, y, rightX, y2);
                        y = top + IndicatorYAtLevel(chartKey, indicatorName, d);
                        y2 = top + IndicatorYAtLevel(chartKey, indicatorName, d2);
                        pen7 = new Pen(BandColors[1], 1f);
                        g.DrawLine(pen7, leftX, y, rightX, y2);
                        y = top + IndicatorYAtLevel(chartKey, indicatorName, j);
                        y2 = top + IndicatorYAtLevel(chartKey, indicatorName, j2);
                        pen7 = new Pen(BandColors[2], 1f);
                        g.DrawLine(pen7, leftX, y, rightX, y2);
                        return;
                    }
                }
                else if (indicatorName.Equals("macd") && barIndex > 0)
                {
                    // MACD draws DIF and DEA as lines plus a histogram. A macd value of 1000000 or
                    // more on either bar counts as "no value" and skips everything.
                    double dif = barList[barIndex - 1].MacdDif;
                    double dea = barList[barIndex - 1].MacdDea;
                    double macd = barList[barIndex - 1].macd;
                    double dif2 = barList[barIndex].MacdDif;
                    double dea2 = barList[barIndex].MacdDea;
                    double macd2 = barList[barIndex].macd;
                    if (macd < 1000000.0 && macd2 < 1000000.0)
                    {
                        y = top + IndicatorYAtLevel(chartKey, indicatorName, dif);
                        y2 = top + IndicatorYAtLevel(chartKey, indicatorName, dif2);
                        Pen pen8 = new Pen(GradeColors[0], 1f);
                        g.DrawLine(pen8, leftX, y, rightX, y2);
                        y = top + IndicatorYAtLevel(chartKey, indicatorName, dea);
                        y2 = top + IndicatorYAtLevel(chartKey, indicatorName, dea2);
                        pen8 = new Pen(GradeColors[1], 1f);
                        g.DrawLine(pen8, leftX, y, rightX, y2);
                        // The histogram is a vertical line from the level of zero to the macd
                        // value. It uses GradeColors[2] for zero or above and GradeColors[3] for
                        // below zero.
                        y = top + IndicatorYAtLevel(chartKey, indicatorName, 0d);
                        y2 = top + IndicatorYAtLevel(chartKey, indicatorName, macd2);
                        if (macd2 >= 0d)
                        {
                            pen8 = new Pen(GradeColors[2], 1f);
                        }
                        else
                        {
                            pen8 = new Pen(GradeColors[3], 1f);
                        }
                        // The current bar's bar is drawn at rightX and the previous bar's at
                        // leftX, each coloured by its own sign.
                        g.DrawLine(pen8, rightX, y, rightX, y2);
                        y = top + IndicatorYAtLevel(chartKey, indicatorName, 0d);
                        y2 = top + IndicatorYAtLevel(chartKey, indicatorName, macd);
                        if (macd >= 0d)
                        {
                            pen8 = new Pen(GradeColors[2], 1f);
                        }
                        else
                        {
                            pen8 = new Pen(GradeColors[3], 1f);
                        }
                        g.DrawLine(pen8, leftX, y, leftX, y2);
                        return;
                    }
                }
                else if (indicatorName.Equals("dma") && barIndex > 0)
                {
                    // Both DMA values must be below 1000000 on both bars before either line is
                    // drawn. The previous bar is checked first, and the current bar's values are
                    // only read after it passes.
                    double dmadif = barList[barIndex - 1].dmadif;
                    double dma = barList[barIndex - 1].DmaValue;
                    if (dmadif < 1000000.0 && dma < 1000000.0)
                    {
                        double dmadif2 = barList[barIndex].dmadif;
                        double dma2 = barList[barIndex].DmaValue;
                        if (dmadif2 < 1000000.0 && dma2 < 1000000.0)
                        {
                            y = top + IndicatorYAtLevel(chartKey, indicatorName, dmadif);
                            y2 = top + IndicatorYAtLevel(chartKey, indicatorName, dmadif2);
                            Pen pen9 = new Pen(DmaColors[0], 1f);
                            g.DrawLine(pen9, leftX, y, rightX, y2);
                            y = top + IndicatorYAtLevel(chartKey, indicatorName, dma);
                            y2 = top + IndicatorYAtLevel(chartKey, indicatorName, dma2);
                            pen9 = new Pen(DmaColors[1], 1f);
                            g.DrawLine(pen9, leftX, y, rightX, y2);
                            return;
                        }
                    }
                }
                else
                {
                    // One line per RSI period, coloured BorderColors[i] by position in RsiPeriods.
                    // Slots with a period of zero or below are skipped.
                    if (indicatorName.Equals("rsi") && barIndex > 0)
                    {
                        int[] array3 = RsiPeriods[chartKey];
                        int length = array3.Length;
                        for (int i = 0; i < length; i++)
                        {
                            int period = array3[i];
                            if (period > 0)
                            {
                                // -1 is the "no value" default, so a missing entry on either bar
                                // fails the test of zero or more below.
                                double previousRsi = -1.0;
                                double currentRsi = -1.0;
                                if (barList[barIndex - 1].RsiByPeriod.ContainsKey(period))
                                {
                                    // Each stored RSI entry is an array, and only its element at
                                    // index 2 is plotted.
                                    previousRsi = barList[barIndex - 1].RsiByPeriod[period][2];
                                }
                                if (barList[barIndex].RsiByPeriod.ContainsKey(period))
                                {
                                    currentRsi = barList[barIndex].RsiByPeriod[period][2];
                                }
                                if (previousRsi >= 0d && currentRsi >= 0d)
                                {
                                    y = top + IndicatorYAtLevel(chartKey, indicatorName, previousRsi);
                                    y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentRsi);
                                    Pen pen10 = new Pen(BorderColors[i], 1f);
                                    g.DrawLine(pen10, leftX, y, rightX, y2);
                                }
                            }
                        }
                        return;
                    }
                    // A single WR line keyed by WrPeriod. It is drawn only if both bars hold a
                    // value for that key.
                    if (indicatorName.Equals("wr") && barIndex > 0)
                    {
                        int key2 = WrPeriod[chartKey];
                        if (barList[barIndex - 1].WrByPeriod.ContainsKey(key2))
                        {
                            double previousWr = barList[barIndex - 1].WrByPeriod[key2];
                            if (barList[barIndex].WrByPeriod.ContainsKey(key2))
                            {
                                double currentWr = barList[barIndex].WrByPeriod[key2];
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, previousWr);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentWr);
                                Pen pen11 = new Pen(ForeColor, 1f);
                                g.DrawLine(pen11, leftX, y, rightX, y2);
                                return;
                            }
                        }
                    }
                    else if (indicatorName.Equals("vr") && barIndex > 0)
                    {
                        // The VR dictionary key comes from DipCounts, not from a field named for
                        // VR, so changing DipCounts changes which VR series is drawn.
                        int key3 = DipCounts[chartKey];
                        if (barList[barIndex - 1].VrByPeriod.ContainsKey(key3))
                        {
                            double previousVr = barList[barIndex - 1].VrByPeriod[key3];
                            if (barList[barIndex].VrByPeriod.ContainsKey(key3))
                            {
                                double currentVr = barList[barIndex].VrByPeriod[key3];
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, previousVr);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentVr);
                                Pen pen12 = new Pen(SelectionColor, 1f);
                                g.DrawLine(pen12, leftX, y, rightX, y2);
                                return;
                            }
                        }
                    }
                    else if (indicatorName.Equals("cci") && barIndex > 0)
                    {
                        // CCI, ROC and ATR below follow the WR pattern: one period key from a
                        // per-chart dictionary, a value on both bars, and one line in a fixed
                        // colour.
                        int key4 = CciPeriods[chartKey];
                        if (barList[barIndex - 1].CciByPeriod.ContainsKey(key4))
                        {
                            double previousCci = barList[barIndex - 1].CciByPeriod[key4];
                            if (barList[barIndex].CciByPeriod.ContainsKey(key4))
                            {
                                double currentCci = barList[barIndex].CciByPeriod[key4];
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, previousCci);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentCci);
                                Pen pen13 = new Pen(CciColor, 1f);
                                g.DrawLine(pen13, leftX, y, rightX, y2);
                                return;
                            }
                        }
                    }
                    else if (indicatorName.Equals("roc") && barIndex > 0)
                    {
                        // The ROC line keyed by RocPeriods, drawn in CursorColor.
                        int key5 = RocPeriods[chartKey];
                        if (barList[barIndex - 1].RocByPeriod.ContainsKey(key5))
                        {
                            double previousRoc = barList[barIndex - 1].RocByPeriod[key5];
                            if (barList[barIndex].RocByPeriod.ContainsKey(key5))
                            {
                                double currentRoc = barList[barIndex].RocByPeriod[key5];
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, previousRoc);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentRoc);
                                Pen pen14 = new Pen(CursorColor, 1f);
                                g.DrawLine(pen14, leftX, y, rightX, y2);
                                return;
                            }
                        }
                    }
                    else if (indicatorName.Equals("atr") && barIndex > 0)
                    {
                        // The ATR line keyed by AtrPeriod, drawn in AtrColor.
                        int key6 = AtrPeriod[chartKey];
                        if (barList[barIndex - 1].AtrByPeriod.ContainsKey(key6))
                        {
                            double previousAtr = barList[barIndex - 1].AtrByPeriod[key6];
                            if (barList[barIndex].AtrByPeriod.ContainsKey(key6))
                            {
                                double currentAtr = barList[barIndex].AtrByPeriod[key6];
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, previousAtr);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentAtr);
                                Pen pen15 = new Pen(AtrColor, 1f);
                                g.DrawLine(pen15, leftX, y, rightX, y2);
                                return;
                            }
                        }
                    }
                    else if (indicatorName.Equals("dmi") && barIndex > 0)
                    {
                        // DMI is keyed by the DmiPeriods array. Each stored entry holds four
                        // values, drawn as four lines with DmiColors[0] to DmiColors[3] by index.
                        int[] array4 = DmiPeriods[chartKey];
                        if (barList[barIndex - 1].DmiByParams.ContainsKey(array4))
                        {
                            double[] array5 = barList[barIndex - 1].DmiByParams[array4];
                            double previous0 = array5[0];
                            double previous1 = array5[1];
                            double previous2 = array5[2];
                            double previous3 = array5[3];
                            if (barList[barIndex].DmiByParams.ContainsKey(array4))
                            {
                                array5 = barList[barIndex].DmiByParams[array4];
                                double current0 = array5[0];
                                double current1 = array5[1];
                                double current2 = array5[2];
                                double current3 = array5[3];
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, previous0);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, current0);
                                Pen pen16 = new Pen(DmiColors[0], 1f);
                                g.DrawLine(pen16, leftX, y, rightX, y2);
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, previous1);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, current1);
                                pen16 = new Pen(DmiColors[1], 1f);
                                g.DrawLine(pen16, leftX, y, rightX, y2);
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, previous2);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, current2);
                                pen16 = new Pen(DmiColors[2], 1f);
                                g.DrawLine(pen16, leftX, y, rightX, y2);
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, previous3);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, current3);
                                pen16 = new Pen(DmiColors[3], 1f);
                                g.DrawLine(pen16, leftX, y, rightX, y2);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // One BIAS line per period, coloured BiasColors[i] by position. Slots with
                        // a period of zero or below are skipped.
                        if (indicatorName.Equals("bias") && barIndex > 0)
                        {
                            int[] array6 = BiasPeriods[chartKey];
                            int length2 = array6.Length;
                            for (int i = 0; i < length2; i++)
                            {
                                int period = array6[i];
                                if (period > 0)
                                {
                                    // 1000000 is the "no value" default, so a bar without an entry
                                    // fails the test of being below 1000000, and that line is
                                    // skipped.
                                    double previousBias = 1000000d;
                                    double currentBias = 1000000d;
                                    if (barList[barIndex - 1].N_bias.ContainsKey(period))
                                    {
                                        previousBias = barList[barIndex - 1].N_bias[period];
                                    }
                                    if (barList[barIndex].N_bias.ContainsKey(period))
                                    {
                                        currentBias = barList[barIndex].N_bias[period];
                                    }
                                    if (previousBias < 1000000.0 && currentBias < 1000000.0)
                                    {
                                        y = top + IndicatorYAtLevel(chartKey, indicatorName, previousBias);
                                        y2 = top + IndicatorYAtLevel(chartKey, indicatorName, currentBias);
                                        Pen pen17 = new Pen(BiasColors[i], 1f);
                                        g.DrawLine(pen17, leftX, y, rightX, y2);
                                    }
                                }
                            }
                            return;
                        }
                        // CR has four independent lines, CrLine0 to CrLine3. Each line is drawn
                        // only where both bars are zero or above, so some lines can appear while
                        // others are still negative and not ready.
                        if (indicatorName.Equals("cr") && barIndex > 0)
                        {
                            double cr = barList[barIndex - 1].CrLine0;
                            double cr2 = barList[barIndex].CrLine0;
                            Pen pen18;
                            if (cr >= 0d && cr2 >= 0d)
                            {
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, cr);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, cr2);
                                pen18 = new Pen(CrColors[0], 1f);
                                g.DrawLine(pen18, leftX, y, rightX, y2);
                            }
                            double cr3 = barList[barIndex - 1].CrLine1;
                            double cr4 = barList[barIndex].CrLine1;
                            Pen pen19;
                            if (cr3 >= 0d && cr4 >= 0d)
                            {
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, cr3);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, cr4);
                                pen19 = new Pen(CrColors[1], 1f);
                                g.DrawLine(pen19, leftX, y, rightX, y2);
                            }
                            double cr5 = barList[barIndex - 1].CrLine2;
                            double cr6 = barList[barIndex].CrLine2;
                            Pen pen20;
                            if (cr5 >= 0d && cr6 >= 0d)
                            {
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, cr5);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, cr6);
                                pen20 = new Pen(CrColors[2], 1f);
                                g.DrawLine(pen20, leftX, y, rightX, y2);
                            }
                            // The last line falls through to the end of the method, so this branch
                            // needs no return.
                            double cr7 = barList[barIndex - 1].CrLine3;
                            double cr8 = barList[barIndex].CrLine3;
                            if (cr7 >= 0d && cr8 >= 0d)
                            {
                                y = top + IndicatorYAtLevel(chartKey, indicatorName, cr7);
                                y2 = top + IndicatorYAtLevel(chartKey, indicatorName, cr8);
                                Pen pen21 = new Pen(CrColors[3], 1f);
                                g.DrawLine(pen21, leftX, y, rightX, y2);
                            }
                        }
                    }
                }
            }
        }
    }
}
