/*
 * Draws one bar's share of technical-indicator lines on a review chart, mostly as short segments
 * that join the value at bar index-1 to the value at bar index, so calls over consecutive indices
 * build continuous lines. DrawOverlayIndicator places overlays on the price area through PriceToY.
 * DrawIndicatorRows splits an indicator's sub-panel into rows and passes each row's top and bottom
 * to DrawIndicatorSeries, which maps values as top plus IndicatorToY. Overlay and series drawing
 * read the symbol's bar list from bars and per-indicator tables on
 * TechnicalIndicators.IndicatorCalculator keyed by the indicator name. A missing key, or a value
 * outside the range each branch accepts, skips that segment and draws nothing in its place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace CTPUI
{
    public partial class FormReview : Form
    {
        /// <summary>
        /// Draws the overlay lines of one indicator between bar index-1 and bar index, with the
        /// branch chosen by the type string IndicatorTypes gives for the indicator name. Every Y
        /// comes from PriceToY(symbol, indicator, value), so overlays are placed on the price scale
        /// rather than inside a sub-panel row. A type string matching none of the branches draws
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawOverlayIndicator(string symbol, string indicator, int index, int x, System.Drawing.Graphics graphics)
        {
            // Every branch below reads list[index - 1], so bar 0 and any negative index have no
            // previous bar and return before anything is read.
            if (index <= 0)
            {
                return;
            }
            // Segments are barSpacing wide and end half a bar width right of x. Example: barWidth
            // 8, barSpacing 10, x 100 gives halfWidth 4, startX 94, endX 104; the call for the bar
            // at x 90 ends at 94, so the two segments meet.
            int halfWidth = barWidth / 2;
            int startX = x - barSpacing + halfWidth;
            int endX = x + halfWidth;
            string indicatorType = TechnicalIndicators.IndicatorCalculator.IndicatorTypes[indicator];
            // index must be a valid position in this list, since list[index] and list[index - 1]
            // are read with no bounds check, and List indexing throws when out of range.
            List<ReviewBar> list = bars[symbol];
            // The comparisons are exact, case-sensitive string.Equals checks, so the type string
            // must match one of these literals exactly to draw anything.
            if (indicatorType.Equals("ma"))
            {
                // Each MaPeriods entry is one line, and the loop position n also picks its colour
                // from HeatColors. A skipped period therefore still uses up its colour slot, and
                // the later lines keep their colours.
                int[] periods = TechnicalIndicators.IndicatorCalculator.MaPeriods[indicator];
                int periodCount = periods.Length;
                for (int n = 0; n < periodCount; n++)
                {
                    int period = periods[n];
                    // A period of zero or less marks an unused slot and is skipped.
                    if (period <= 0)
                    {
                        continue;
                    }
                    // Both values start at 0, so a period missing from either bar's
                    // MovingAverageByPeriod fails the > 0 test below and no segment is drawn. A
                    // stored average of 0 or less is skipped the same way.
                    double previousValue = 0;
                    double currentValue = 0;
                    if (list[index - 1].MovingAverageByPeriod.ContainsKey(period))
                    {
                        previousValue = list[index - 1].MovingAverageByPeriod[period];
                    }
                    if (list[index].MovingAverageByPeriod.ContainsKey(period))
                    {
                        currentValue = list[index].MovingAverageByPeriod[period];
                    }
                    if (previousValue > 0 && currentValue > 0)
                    {
                        // Previous value is drawn at startX and current value at endX, both mapped
                        // with the same symbol and indicator scale.
                        int previousY = PriceToY(symbol, indicator, previousValue);
                        int currentY = PriceToY(symbol, indicator, currentValue);
                        System.Drawing.Pen pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.HeatColors[n]);
                        graphics.DrawLine(pen, startX, previousY, endX, currentY);
                        pen.Dispose();
                    }
                }
            }
            else if (indicatorType.Equals("ema"))
            {
                // Same scheme as the moving-average branch, but the values come from EmaByPeriod
                // and line n is coloured EmaColors[n].
                int[] periods = TechnicalIndicators.IndicatorCalculator.EmaPeriods[indicator];
                int periodCount = periods.Length;
                for (int n = 0; n < periodCount; n++)
                {
                    int period = periods[n];
                    if (period <= 0)
                    {
                        continue;
                    }
                    // A period missing from either bar leaves 0 here, and the > 0 check then drops
                    // that line for this bar only.
                    double previousValue = 0;
                    double currentValue = 0;
                    if (list[index - 1].EmaByPeriod.ContainsKey(period))
                    {
                        previousValue = list[index - 1].EmaByPeriod[period];
                    }
                    if (list[index].EmaByPeriod.ContainsKey(period))
                    {
                        currentValue = list[index].EmaByPeriod[period];
                    }
                    if (previousValue > 0 && currentValue > 0)
                    {
                        int previousY = PriceToY(symbol, indicator, previousValue);
                        int currentY = PriceToY(symbol, indicator, currentValue);
                        System.Drawing.Pen pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.EmaColors[n]);
                        graphics.DrawLine(pen, startX, previousY, endX, currentY);
                    }
                }
            }
            else if (indicatorType.Equals("boll"))
            {
                // The boll arrays are read by position, so each must have at least four elements.
                // Element 0 is the middle line and elements 2 and 3 are the two outer lines;
                // element 1 is not read here.
                double[] previousBoll = list[index - 1].boll;
                double[] currentBoll = list[index].boll;
                double previousMiddle = previousBoll[0];
                double currentMiddle = currentBoll[0];
                // Only the two middle values are tested. Once both are positive, the outer lines
                // are drawn from whatever elements 2 and 3 hold, even zero or negative values.
                if (previousMiddle > 0 && currentMiddle > 0)
                {
                    int previousY = PriceToY(symbol, indicator, previousMiddle);
                    int currentY = PriceToY(symbol, indicator, currentMiddle);
                    // The middle line uses BollColors[0], the element-2 line BollColors[1] and the
                    // element-3 line BollColors[2].
                    System.Drawing.Pen pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BollColors[0]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                    double previousUpper = previousBoll[2];
                    double previousLower = previousBoll[3];
                    double currentUpper = currentBoll[2];
                    double currentLower = currentBoll[3];
                    previousY = PriceToY(symbol, indicator, previousUpper);
                    currentY = PriceToY(symbol, indicator, currentUpper);
                    pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BollColors[1]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                    previousY = PriceToY(symbol, indicator, previousLower);
                    currentY = PriceToY(symbol, indicator, currentLower);
                    pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BollColors[2]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                }
            }
            else if (indicatorType.Equals("bbiboll"))
            {
                // The BbiBollPeriods array is itself the key into each bar's BbiByParams, so the
                // lookup succeeds only when that dictionary's key comparison matches it.
                int[] bbiParams = TechnicalIndicators.IndicatorCalculator.BbiBollPeriods[indicator];
                // A missing key leaves the BBI at 0, which suppresses the whole group through the
                // check below.
                double previousBbi = 0;
                if (list[index - 1].BbiByParams.ContainsKey(bbiParams))
                {
                    previousBbi = list[index - 1].BbiByParams[bbiParams];
                }
                double currentBbi = 0;
                if (list[index].BbiByParams.ContainsKey(bbiParams))
                {
                    currentBbi = list[index].BbiByParams[bbiParams];
                }
                // Band arrays come from each bar's bbiboll field and are read like boll: element 0
                // gates drawing, and elements 2 and 3 supply the outer lines.
                double[] previousBands = list[index - 1].bbiboll;
                double[] currentBands = list[index].bbiboll;
                // All four values must be positive: the BBI at both bars and element 0 of both
                // band arrays. If any fails, neither the BBI line nor the bands are drawn.
                if (previousBbi > 0 && currentBbi > 0 && previousBands[0] > 0 && currentBands[0] > 0)
                {
                    int previousY = PriceToY(symbol, indicator, previousBbi);
                    int currentY = PriceToY(symbol, indicator, currentBbi);
                    // BBI line in BbiBollColors[0], then the element-2 line in BbiBollColors[1]
                    // and the element-3 line in BbiBollColors[2].
                    System.Drawing.Pen pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BbiBollColors[0]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                    double previousUpper = previousBands[2];
                    double previousLower = previousBands[3];
                    double currentUpper = currentBands[2];
                    double currentLower = currentBands[3];
                    previousY = PriceToY(symbol, indicator, previousUpper);
                    currentY = PriceToY(symbol, indicator, currentUpper);
                    pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BbiBollColors[1]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                    previousY = PriceToY(symbol, indicator, previousLower);
                    currentY = PriceToY(symbol, indicator, currentLower);
                    pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BbiBollColors[2]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                }
            }
            else if (indicatorType.Equals("ene"))
            {
                // The envelope centre is the moving average at EnePeriod, read from the same
                // MovingAverageByPeriod cache the "ma" branch uses. BucketRanges supplies the key
                // for the band arrays.
                int enePeriod = TechnicalIndicators.IndicatorCalculator.EnePeriod[indicator];
                int[] eneRanges = TechnicalIndicators.IndicatorCalculator.BucketRanges[indicator];
                double previousAverage = 0;
                if (list[index - 1].MovingAverageByPeriod.ContainsKey(enePeriod))
                {
                    previousAverage = list[index - 1].MovingAverageByPeriod[enePeriod];
                }
                double currentAverage = 0;
                if (list[index].MovingAverageByPeriod.ContainsKey(enePeriod))
                {
                    currentAverage = list[index].MovingAverageByPeriod[enePeriod];
                }
                // Only the centre averages gate drawing; the four band values are drawn without
                // any range check.
                if (previousAverage > 0 && currentAverage > 0)
                {
                    int previousY = PriceToY(symbol, indicator, previousAverage);
                    int currentY = PriceToY(symbol, indicator, currentAverage);
                    System.Drawing.Pen pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.EnvelopeColors[0]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                    // EneBandsByParams is indexed without a ContainsKey check, so both bars must
                    // hold an entry for eneRanges whenever their averages are positive. Each array
                    // also needs at least four elements.
                    double[] previousBands = list[index - 1].EneBandsByParams[eneRanges];
                    double[] currentBands = list[index].EneBandsByParams[eneRanges];
                    double previousBand0 = previousBands[0];
                    double previousBand1 = previousBands[1];
                    double previousBand2 = previousBands[2];
                    double previousBand3 = previousBands[3];
                    double currentBand0 = currentBands[0];
                    double currentBand1 = currentBands[1];
                    double currentBand2 = currentBands[2];
                    double currentBand3 = currentBands[3];
                    // The four band values are drawn in array order with EnvelopeColors[1] to [4],
                    // after the centre line in EnvelopeColors[0].
                    previousY = PriceToY(symbol, indicator, previousBand0);
                    currentY = PriceToY(symbol, indicator, currentBand0);
                    pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.EnvelopeColors[1]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                    previousY = PriceToY(symbol, indicator, previousBand1);
                    currentY = PriceToY(symbol, indicator, currentBand1);
                    pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.EnvelopeColors[2]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                    previousY = PriceToY(symbol, indicator, previousBand2);
                    currentY = PriceToY(symbol, indicator, currentBand2);
                    pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.EnvelopeColors[3]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                    previousY = PriceToY(symbol, indicator, previousBand3);
                    currentY = PriceToY(symbol, indicator, currentBand3);
                    pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.EnvelopeColors[4]);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                }
            }
            else if (indicatorType.Equals("bbi"))
            {
                // Single BBI line with no bands, looked up like the "bbiboll" branch but keyed by
                // the BbiPeriods array and drawn in IndicatorCalculator.BackColor.
                int[] bbiParams = TechnicalIndicators.IndicatorCalculator.BbiPeriods[indicator];
                double previousBbi = 0;
                if (list[index - 1].BbiByParams.ContainsKey(bbiParams))
                {
                    previousBbi = list[index - 1].BbiByParams[bbiParams];
                }
                double currentBbi = 0;
                if (list[index].BbiByParams.ContainsKey(bbiParams))
                {
                    currentBbi = list[index].BbiByParams[bbiParams];
                }
                // A missing key or a value of 0 or less at either bar leaves this bar's segment
                // undrawn.
                if (previousBbi > 0 && currentBbi > 0)
                {
                    int previousY = PriceToY(symbol, indicator, previousBbi);
                    int currentY = PriceToY(symbol, indicator, currentBbi);
                    System.Drawing.Pen pen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BackColor);
                    graphics.DrawLine(pen, startX, previousY, endX, currentY);
                }
            }
        }
        /// <summary>
        /// Draws the sub-panel rows of one indicator for bar index. IndicatorCounts gives the
        /// number of rows, and row r shows the series named IndicatorNames[indicator][r], drawn by
        /// DrawIndicatorSeries inside that row's own vertical band. x is the bar's left position,
        /// and leftX and rightX are the segment ends, worked out the same way as startX and endX in
        /// DrawOverlayIndicator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawIndicatorRows(string symbol, string indicator, int index, int x, System.Drawing.Graphics graphics)
        {
            int rowCount = TechnicalIndicators.IndicatorCalculator.IndicatorCounts[indicator];
            // A count of zero or less means the indicator has no sub-panel rows, so nothing is
            // drawn, not even separators.
            if (rowCount <= 0)
            {
                return;
            }
            int halfWidth = barWidth / 2;
            int leftX = x - barSpacing + halfWidth;
            int rightX = x + halfWidth;
            for (int row = 0; row < rowCount; row++)
            {
                string seriesName = TechnicalIndicators.IndicatorCalculator.IndicatorNames[indicator][row];
                // Each row takes topMarginInd plus RowHeights[symbol] pixels below a base of
                // PanelTop[indicator] + TopOffsets[symbol] + bottomMargin. rowTop skips the row's
                // topMarginInd gap and rowBottom ends the row's slot, so rowBottom - rowTop is
                // always RowHeights[symbol]. Example: base 300, topMarginInd 5, height 60 gives
                // row 0 from 305 to 365 and row 1 from 370 to 430.
                int rowTop = TechnicalIndicators.IndicatorCalculator.PanelTop[indicator] + TopOffsets[symbol] + FormChart.bottomMargin + row * (FormChart.topMarginInd + RowHeights[symbol]) + FormChart.topMarginInd;
                int rowBottom = TechnicalIndicators.IndicatorCalculator.PanelTop[indicator] + TopOffsets[symbol] + FormChart.bottomMargin + (row + 1) * (FormChart.topMarginInd + RowHeights[symbol]);
                // Each series gets its own row bounds, so the IndicatorToY results it uses are
                // offsets from this row's top.
                DrawIndicatorSeries(symbol, indicator, index, seriesName, x, leftX, rightX, rowTop, rowBottom, graphics);
                // The separator depends on index, so it is drawn only on the call for bar
                // firstVisibleIndex[symbol], not on every bar's call. It spans the plot from 0 to
                // PlotWidth at the start of the row's slot, rowTop - topMarginInd, which is 300
                // and 365 in the example above.
                if (index == firstVisibleIndex[symbol])
                {
                    System.Drawing.Pen separatorPen = new System.Drawing.Pen(SeparatorColor, 1);
                    graphics.DrawLine(separatorPen, 0, rowTop - FormChart.topMarginInd, PlotWidth, rowTop - FormChart.topMarginInd);
                }
            }
        }
        /// <summary>
        /// Draws one sub-panel series for bar index between top and bottom, choosing the branch by
        /// the series name. Y values are top plus IndicatorToY(symbol, series, value). "vol" draws
        /// a box for the current bar alone and "profit" also runs at index 0. Every other branch
        /// needs index &gt; 0 and draws from leftX (previous bar) to rightX (current bar).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawIndicatorSeries(string symbol, string indicator, int index, string series, int x, int leftX, int rightX, int top, int bottom, System.Drawing.Graphics graphics)
        {
            // A series is drawn only if the symbol has both a format entry and a scale entry for
            // it. Otherwise the call returns without reading any bar.
            if (!IndicatorFormats[symbol].ContainsKey(series) || !IndicatorScales[symbol].ContainsKey(series))
            {
                return;
            }
            List<ReviewBar> list = bars[symbol];
            if (series.Equals("vol"))
            {
                int volume = list[index].TotalVolume;
                // Box height comes from the GetAbsoluteInt result of TotalVolume, while the raw
                // sign picks the colour: LineColors[0] for zero or more, LineColors[1] for
                // negative.
                int volumeY = top + IndicatorToY(symbol, series, Common.NumberHelper.GetAbsoluteInt(volume));
                System.Drawing.Pen volumePen;
                if (volume >= 0)
                {
                    volumePen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.LineColors[0], 1);
                }
                else
                {
                    volumePen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.LineColors[1], 1);
                }
                // Drawn as left side, top edge, right side: an outline open at the bottom, rising
                // from the row bottom to volumeY and inset one pixel inside the span from x to x +
                // barWidth.
                graphics.DrawLine(volumePen, x + 1, bottom, x + 1, volumeY);
                graphics.DrawLine(volumePen, x + 1, volumeY, x + barWidth - 1, volumeY);
                graphics.DrawLine(volumePen, x + barWidth - 1, bottom, x + barWidth - 1, volumeY);
                volumePen.Dispose();
            }
            else if (series.Equals("profit"))
            {
                double previousProfit;
                // At bar 0 the previous profit is taken as 0, so the first segment starts from the
                // row's zero level rather than being skipped.
                if (index > 0)
                {
                    previousProfit = list[index - 1].profit;
                }
                else
                {
                    previousProfit = 0;
                }
                int previousY = top + IndicatorToY(symbol, series, previousProfit);
                double currentProfit = list[index].profit;
                int currentY = top + IndicatorToY(symbol, series, currentProfit);
                // The profit line uses ErrorColor and is drawn with no range check on either
                // value.
                System.Drawing.Pen profitPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.ErrorColor, 1);
                graphics.DrawLine(profitPen, leftX, previousY, rightX, currentY);
            }
            else if (series.Equals("obv"))
            {
                if (index > 0)
                {
                    // OnBalanceVolume is an int on each bar and is drawn without any range check,
                    // in NoteColor.
                    int previousObv = list[index - 1].OnBalanceVolume;
                    int previousY = top + IndicatorToY(symbol, series, previousObv);
                    int currentObv = list[index].OnBalanceVolume;
                    int currentY = top + IndicatorToY(symbol, series, currentObv);
                    System.Drawing.Pen obvPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.NoteColor, 1);
                    graphics.DrawLine(obvPen, leftX, previousY, rightX, currentY);
                }
            }
            else if (series.Equals("asi"))
            {
                if (index > 0)
                {
                    // AsiValue is drawn for both bars with no range check, in AsiColor.
                    double previousAsi = list[index - 1].AsiValue;
                    int previousY = top + IndicatorToY(symbol, series, previousAsi);
                    double currentAsi = list[index].AsiValue;
                    int currentY = top + IndicatorToY(symbol, series, currentAsi);
                    System.Drawing.Pen asiPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.AsiColor, 1);
                    graphics.DrawLine(asiPen, leftX, previousY, rightX, currentY);
                }
            }
            else if (series.Equals("arbr"))
            {
                if (index > 0)
                {
                    // ArbrPeriod picks which N_arbr entry to use, and both bars must hold it or
                    // nothing is drawn. Each entry has two values: element 0 is drawn in
                    // ArbrColors[0] and element 1 in ArbrColors[1].
                    int arbrPeriod = TechnicalIndicators.IndicatorCalculator.ArbrPeriod[indicator];
                    if (list[index - 1].N_arbr.ContainsKey(arbrPeriod))
                    {
                        double[] arbrValues = list[index - 1].N_arbr[arbrPeriod];
                        double previousAr = arbrValues[0];
                        double previousBr = arbrValues[1];
                        if (list[index].N_arbr.ContainsKey(arbrPeriod))
                        {
                            arbrValues = list[index].N_arbr[arbrPeriod];
                            double currentAr = arbrValues[0];
                            double currentBr = arbrValues[1];
                            int previousY = top + IndicatorToY(symbol, series, previousAr);
                            int currentY = top + IndicatorToY(symbol, series, currentAr);
                            System.Drawing.Pen arbrPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.ArbrColors[0], 1);
                            graphics.DrawLine(arbrPen, leftX, previousY, rightX, currentY);
                            previousY = top + IndicatorToY(symbol, series, previousBr);
                            currentY = top + IndicatorToY(symbol, series, currentBr);
                            arbrPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.ArbrColors[1], 1);
                            graphics.DrawLine(arbrPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("psy"))
            {
                if (index > 0)
                {
                    // Only the first PsyPeriods entry is used. Both bars need that key in
                    // PsyByPeriod and a psyma of zero or more. The psy line uses PsyColors[0] and
                    // the psyma line PsyColors[1].
                    int[] psyPeriods = TechnicalIndicators.IndicatorCalculator.PsyPeriods[indicator];
                    int psyPeriod = psyPeriods[0];
                    double previousPsyMa = list[index - 1].psyma;
                    if (list[index - 1].PsyByPeriod.ContainsKey(psyPeriod) && previousPsyMa >= 0)
                    {
                        double previousPsy = list[index - 1].PsyByPeriod[psyPeriod];
                        double currentPsyMa = list[index].psyma;
                        if (list[index].PsyByPeriod.ContainsKey(psyPeriod) && currentPsyMa >= 0)
                        {
                            double currentPsy = list[index].PsyByPeriod[psyPeriod];
                            int previousY = top + IndicatorToY(symbol, series, previousPsy);
                            int currentY = top + IndicatorToY(symbol, series, currentPsy);
                            System.Drawing.Pen psyPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.PsyColors[0], 1);
                            graphics.DrawLine(psyPen, leftX, previousY, rightX, currentY);
                            previousY = top + IndicatorToY(symbol, series, previousPsyMa);
                            currentY = top + IndicatorToY(symbol, series, currentPsyMa);
                            psyPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.PsyColors[1], 1);
                            graphics.DrawLine(psyPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("kdj"))
            {
                if (index > 0)
                {
                    // All three lines are gated only by K being zero or more at both bars. D and J
                    // are then drawn whatever their values, in BandColors[0] to [2] for K, D and
                    // J.
                    double previousK = list[index - 1].KValue;
                    double previousD = list[index - 1].DValue;
                    double previousJ = list[index - 1].JValue;
                    double currentK = list[index].KValue;
                    double currentD = list[index].DValue;
                    double currentJ = list[index].JValue;
                    if (previousK >= 0 && currentK >= 0)
                    {
                        int previousY = top + IndicatorToY(symbol, series, previousK);
                        int currentY = top + IndicatorToY(symbol, series, currentK);
                        System.Drawing.Pen kdjPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BandColors[0], 1);
                        graphics.DrawLine(kdjPen, leftX, previousY, rightX, currentY);
                        previousY = top + IndicatorToY(symbol, series, previousD);
                        currentY = top + IndicatorToY(symbol, series, currentD);
                        kdjPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BandColors[1], 1);
                        graphics.DrawLine(kdjPen, leftX, previousY, rightX, currentY);
                        previousY = top + IndicatorToY(symbol, series, previousJ);
                        currentY = top + IndicatorToY(symbol, series, currentJ);
                        kdjPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BandColors[2], 1);
                        graphics.DrawLine(kdjPen, leftX, previousY, rightX, currentY);
                    }
                }
            }
            else if (series.Equals("macd"))
            {
                if (index > 0)
                {
                    // Diff, signal and macd of both bars are read up front. Only the macd values
                    // are range-tested below; diff and signal are drawn as they are.
                    double previousDiff = list[index - 1].DiffLine;
                    double previousSignal = list[index - 1].SignalLine;
                    double previousMacd = list[index - 1].macd;
                    double currentDiff = list[index].DiffLine;
                    double currentSignal = list[index].SignalLine;
                    double currentMacd = list[index].macd;
                    // Nothing in this branch is drawn unless both macd values are below 1000000.
                    if (previousMacd < 1000000 && currentMacd < 1000000)
                    {
                        int previousY = top + IndicatorToY(symbol, series, previousDiff);
                        int currentY = top + IndicatorToY(symbol, series, currentDiff);
                        System.Drawing.Pen macdPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.GradeColors[0], 1);
                        graphics.DrawLine(macdPen, leftX, previousY, rightX, currentY);
                        previousY = top + IndicatorToY(symbol, series, previousSignal);
                        currentY = top + IndicatorToY(symbol, series, currentSignal);
                        macdPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.GradeColors[1], 1);
                        graphics.DrawLine(macdPen, leftX, previousY, rightX, currentY);
                        // The current macd value is drawn as a vertical bar at rightX from the
                        // row's zero level to the value, in GradeColors[2] when zero or above and
                        // GradeColors[3] when negative.
                        previousY = top + IndicatorToY(symbol, series, 0);
                        currentY = top + IndicatorToY(symbol, series, currentMacd);
                        if (currentMacd >= 0)
                        {
                            macdPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.GradeColors[2], 1);
                        }
                        else
                        {
                            macdPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.GradeColors[3], 1);
                        }
                        graphics.DrawLine(macdPen, rightX, previousY, rightX, currentY);
                        // The previous bar's macd value is drawn again at leftX, so when
                        // consecutive indices are drawn each value appears at the right end of one
                        // segment and the left end of the next. With bars barSpacing apart these
                        // two X positions coincide, as in the startX/endX example.
                        previousY = top + IndicatorToY(symbol, series, 0);
                        currentY = top + IndicatorToY(symbol, series, previousMacd);
                        if (previousMacd >= 0)
                        {
                            macdPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.GradeColors[2], 1);
                        }
                        else
                        {
                            macdPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.GradeColors[3], 1);
                        }
                        graphics.DrawLine(macdPen, leftX, previousY, leftX, currentY);
                    }
                }
            }
            else if (series.Equals("dma"))
            {
                if (index > 0)
                {
                    // The previous pair is tested first, then the current pair. dmadif and
                    // DmaValue of both bars must all be below 1000000 before either line is drawn:
                    // dmadif in DmaColors[0], DmaValue in DmaColors[1].
                    double previousDmaDiff = list[index - 1].dmadif;
                    double previousDma = list[index - 1].DmaValue;
                    if (previousDmaDiff < 1000000 && previousDma < 1000000)
                    {
                        double currentDmaDiff = list[index].dmadif;
                        double currentDma = list[index].DmaValue;
                        if (currentDmaDiff < 1000000 && currentDma < 1000000)
                        {
                            int previousY = top + IndicatorToY(symbol, series, previousDmaDiff);
                            int currentY = top + IndicatorToY(symbol, series, currentDmaDiff);
                            System.Drawing.Pen dmaPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.DmaColors[0], 1);
                            graphics.DrawLine(dmaPen, leftX, previousY, rightX, currentY);
                            previousY = top + IndicatorToY(symbol, series, previousDma);
                            currentY = top + IndicatorToY(symbol, series, currentDma);
                            dmaPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.DmaColors[1], 1);
                            graphics.DrawLine(dmaPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("rsi"))
            {
                if (index > 0)
                {
                    // One line per RsiPeriods entry, coloured BorderColors[n] by loop position, so
                    // skipped periods still use up a colour. Periods of zero or less are skipped.
                    int[] rsiPeriods = TechnicalIndicators.IndicatorCalculator.RsiPeriods[indicator];
                    int periodCount = rsiPeriods.Length;
                    for (int n = 0; n < periodCount; n++)
                    {
                        int rsiPeriod = rsiPeriods[n];
                        if (rsiPeriod <= 0)
                        {
                            continue;
                        }
                        // Values start at -1, so a period missing from either bar fails the >= 0
                        // check. Element 2 of each RsiByPeriod array is the value drawn, and an
                        // RSI of exactly 0 is still drawn.
                        double previousRsi = -1;
                        double currentRsi = -1;
                        if (list[index - 1].RsiByPeriod.ContainsKey(rsiPeriod))
                        {
                            previousRsi = list[index - 1].RsiByPeriod[rsiPeriod][2];
                        }
                        if (list[index].RsiByPeriod.ContainsKey(rsiPeriod))
                        {
                            currentRsi = list[index].RsiByPeriod[rsiPeriod][2];
                        }
                        if (previousRsi >= 0 && currentRsi >= 0)
                        {
                            int previousY = top + IndicatorToY(symbol, series, previousRsi);
                            int currentY = top + IndicatorToY(symbol, series, currentRsi);
                            System.Drawing.Pen rsiPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BorderColors[n], 1);
                            graphics.DrawLine(rsiPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("wr"))
            {
                if (index > 0)
                {
                    // WrPeriod picks the WilliamsRByPeriod key, and both bars must hold it. The
                    // value is then drawn without a range check, in ForeColor from
                    // IndicatorCalculator.
                    int wrPeriod = TechnicalIndicators.IndicatorCalculator.WrPeriod[indicator];
                    if (list[index - 1].WilliamsRByPeriod.ContainsKey(wrPeriod))
                    {
                        double previousWr = list[index - 1].WilliamsRByPeriod[wrPeriod];
                        if (list[index].WilliamsRByPeriod.ContainsKey(wrPeriod))
                        {
                            double currentWr = list[index].WilliamsRByPeriod[wrPeriod];
                            int previousY = top + IndicatorToY(symbol, series, previousWr);
                            int currentY = top + IndicatorToY(symbol, series, currentWr);
                            System.Drawing.Pen wrPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.ForeColor, 1);
                            graphics.DrawLine(wrPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("vr"))
            {
                if (index > 0)
                {
                    // The VolumeRatioByPeriod key comes from DipCounts for this indicator. Both
                    // bars must hold it, and the line is drawn in SelectionColor with no range
                    // check.
                    int vrPeriod = TechnicalIndicators.IndicatorCalculator.DipCounts[indicator];
                    if (list[index - 1].VolumeRatioByPeriod.ContainsKey(vrPeriod))
                    {
                        double previousVr = list[index - 1].VolumeRatioByPeriod[vrPeriod];
                        if (list[index].VolumeRatioByPeriod.ContainsKey(vrPeriod))
                        {
                            double currentVr = list[index].VolumeRatioByPeriod[vrPeriod];
                            int previousY = top + IndicatorToY(symbol, series, previousVr);
                            int currentY = top + IndicatorToY(symbol, series, currentVr);
                            System.Drawing.Pen vrPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.SelectionColor, 1);
                            graphics.DrawLine(vrPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("cci"))
            {
                if (index > 0)
                {
                    // CciPeriods gives one period per indicator, used as the CciByPeriod key for
                    // both bars. Only the key's presence is checked, not the value.
                    int cciPeriod = TechnicalIndicators.IndicatorCalculator.CciPeriods[indicator];
                    if (list[index - 1].CciByPeriod.ContainsKey(cciPeriod))
                    {
                        double previousCci = list[index - 1].CciByPeriod[cciPeriod];
                        if (list[index].CciByPeriod.ContainsKey(cciPeriod))
                        {
                            double currentCci = list[index].CciByPeriod[cciPeriod];
                            int previousY = top + IndicatorToY(symbol, series, previousCci);
                            int currentY = top + IndicatorToY(symbol, series, currentCci);
                            System.Drawing.Pen cciPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.CciColor, 1);
                            graphics.DrawLine(cciPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("roc"))
            {
                if (index > 0)
                {
                    // Same pattern for RocByPeriod, keyed by RocPeriods for this indicator and
                    // drawn in CursorColor when both bars hold the key.
                    int rocPeriod = TechnicalIndicators.IndicatorCalculator.RocPeriods[indicator];
                    if (list[index - 1].RocByPeriod.ContainsKey(rocPeriod))
                    {
                        double previousRoc = list[index - 1].RocByPeriod[rocPeriod];
                        if (list[index].RocByPeriod.ContainsKey(rocPeriod))
                        {
                            double currentRoc = list[index].RocByPeriod[rocPeriod];
                            int previousY = top + IndicatorToY(symbol, series, previousRoc);
                            int currentY = top + IndicatorToY(symbol, series, currentRoc);
                            System.Drawing.Pen rocPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.CursorColor, 1);
                            graphics.DrawLine(rocPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("atr"))
            {
                if (index > 0)
                {
                    // Same pattern for AtrByPeriod, keyed by AtrPeriod and drawn in AtrColor. The
                    // ATR values themselves are not range-checked.
                    int atrPeriod = TechnicalIndicators.IndicatorCalculator.AtrPeriod[indicator];
                    if (list[index - 1].AtrByPeriod.ContainsKey(atrPeriod))
                    {
                        double previousAtr = list[index - 1].AtrByPeriod[atrPeriod];
                        if (list[index].AtrByPeriod.ContainsKey(atrPeriod))
                        {
                            double currentAtr = list[index].AtrByPeriod[atrPeriod];
                            int previousY = top + IndicatorToY(symbol, series, previousAtr);
                            int currentY = top + IndicatorToY(symbol, series, currentAtr);
                            System.Drawing.Pen atrPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.AtrColor, 1);
                            graphics.DrawLine(atrPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("dmi"))
            {
                if (index > 0)
                {
                    // The DmiPeriods array is the DmiByParams key. Each entry must hold at least
                    // four values, drawn in order as four lines in DmiColors[0] to [3]. Only the
                    // key's presence at both bars is checked, not the values.
                    int[] dmiParams = TechnicalIndicators.IndicatorCalculator.DmiPeriods[indicator];
                    if (list[index - 1].DmiByParams.ContainsKey(dmiParams))
                    {
                        double[] dmiValues = list[index - 1].DmiByParams[dmiParams];
                        double previousValue0 = dmiValues[0];
                        double previousValue1 = dmiValues[1];
                        double previousValue2 = dmiValues[2];
                        double previousValue3 = dmiValues[3];
                        if (list[index].DmiByParams.ContainsKey(dmiParams))
                        {
                            dmiValues = list[index].DmiByParams[dmiParams];
                            double currentValue0 = dmiValues[0];
                            double currentValue1 = dmiValues[1];
                            double currentValue2 = dmiValues[2];
                            double currentValue3 = dmiValues[3];
                            int previousY = top + IndicatorToY(symbol, series, previousValue0);
                            int currentY = top + IndicatorToY(symbol, series, currentValue0);
                            System.Drawing.Pen dmiPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.DmiColors[0], 1);
                            graphics.DrawLine(dmiPen, leftX, previousY, rightX, currentY);
                            previousY = top + IndicatorToY(symbol, series, previousValue1);
                            currentY = top + IndicatorToY(symbol, series, currentValue1);
                            dmiPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.DmiColors[1], 1);
                            graphics.DrawLine(dmiPen, leftX, previousY, rightX, currentY);
                            previousY = top + IndicatorToY(symbol, series, previousValue2);
                            currentY = top + IndicatorToY(symbol, series, currentValue2);
                            dmiPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.DmiColors[2], 1);
                            graphics.DrawLine(dmiPen, leftX, previousY, rightX, currentY);
                            previousY = top + IndicatorToY(symbol, series, previousValue3);
                            currentY = top + IndicatorToY(symbol, series, currentValue3);
                            dmiPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.DmiColors[3], 1);
                            graphics.DrawLine(dmiPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("bias"))
            {
                if (index > 0)
                {
                    // One line per BiasPeriods entry, coloured BiasColors[n] by loop position.
                    // Periods of zero or less are skipped but still use up their colour slot.
                    int[] biasPeriods = TechnicalIndicators.IndicatorCalculator.BiasPeriods[indicator];
                    int periodCount = biasPeriods.Length;
                    for (int n = 0; n < periodCount; n++)
                    {
                        int biasPeriod = biasPeriods[n];
                        if (biasPeriod <= 0)
                        {
                            continue;
                        }
                        // 1000000 is the starting value, so a period missing from either bar's
                        // N_bias fails the < 1000000 test. Stored values at or above 1000000 are
                        // skipped the same way, while negative bias values are drawn.
                        double previousBias = 1000000;
                        double currentBias = 1000000;
                        if (list[index - 1].N_bias.ContainsKey(biasPeriod))
                        {
                            previousBias = list[index - 1].N_bias[biasPeriod];
                        }
                        if (list[index].N_bias.ContainsKey(biasPeriod))
                        {
                            currentBias = list[index].N_bias[biasPeriod];
                        }
                        if (previousBias < 1000000 && currentBias < 1000000)
                        {
                            int previousY = top + IndicatorToY(symbol, series, previousBias);
                            int currentY = top + IndicatorToY(symbol, series, currentBias);
                            System.Drawing.Pen biasPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.BiasColors[n], 1);
                            graphics.DrawLine(biasPen, leftX, previousY, rightX, currentY);
                        }
                    }
                }
            }
            else if (series.Equals("cr"))
            {
                if (index > 0)
                {
                    // Each of the four CR lines is gated on its own: a line is drawn when both
                    // bars' values are zero or more, whatever the other three show, in CrColors[0]
                    // to [3] in order.
                    double previousCr0 = list[index - 1].CrLine0;
                    double currentCr0 = list[index].CrLine0;
                    if (previousCr0 >= 0 && currentCr0 >= 0)
                    {
                        int previousY = top + IndicatorToY(symbol, series, previousCr0);
                        int currentY = top + IndicatorToY(symbol, series, currentCr0);
                        System.Drawing.Pen crPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.CrColors[0], 1);
                        graphics.DrawLine(crPen, leftX, previousY, rightX, currentY);
                    }
                    double previousCr1 = list[index - 1].CrLine1;
                    double currentCr1 = list[index].CrLine1;
                    if (previousCr1 >= 0 && currentCr1 >= 0)
                    {
                        int previousY = top + IndicatorToY(symbol, series, previousCr1);
                        int currentY = top + IndicatorToY(symbol, series, currentCr1);
                        System.Drawing.Pen crPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.CrColors[1], 1);
                        graphics.DrawLine(crPen, leftX, previousY, rightX, currentY);
                    }
                    double previousCr2 = list[index - 1].CrLine2;
                    double currentCr2 = list[index].CrLine2;
                    if (previousCr2 >= 0 && currentCr2 >= 0)
                    {
                        int previousY = top + IndicatorToY(symbol, series, previousCr2);
                        int currentY = top + IndicatorToY(symbol, series, currentCr2);
                        System.Drawing.Pen crPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.CrColors[2], 1);
                        graphics.DrawLine(crPen, leftX, previousY, rightX, currentY);
                    }
                    double previousCr3 = list[index - 1].CrLine3;
                    double currentCr3 = list[index].CrLine3;
                    if (previousCr3 >= 0 && currentCr3 >= 0)
                    {
                        int previousY = top + IndicatorToY(symbol, series, previousCr3);
                        int currentY = top + IndicatorToY(symbol, series, currentCr3);
                        System.Drawing.Pen crPen = new System.Drawing.Pen(TechnicalIndicators.IndicatorCalculator.CrColors[3], 1);
                        graphics.DrawLine(crPen, leftX, previousY, rightX, currentY);
                    }
                }
            }
        }
    }
}
