/*
 * Paints the text readout for one bar of the review chart: a header with the bar's open, high, low
 * and close and its period, a second line with the values of the main-chart overlay indicator, and
 * one label line for each indicator sub-panel. DrawBarIndicators reads the bar from bars[chartKey]
 * at index. Layout settings such as indicator type, periods and panel tops come from
 * IndicatorCalculator keyed by layoutKey, while the period label and tick size are keyed by
 * chartKey. Each strip is cleared with the first panel's back color before text is laid out left
 * to right. A value that is missing from the bar's dictionaries, or that fails a range check, is
 * left out rather than drawn as a placeholder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Config;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormReview : Form
    {
        /// <summary>
        /// Draws the readout for barList[index] onto g. The header goes at y = 2, the
        /// main-indicator line at y = 16, and each sub-panel label just below that panel's top
        /// edge. Main-chart values are formatted with the chart's tick size. Sub-panel values use
        /// FormatChineseUnit with a fixed number of decimals per indicator. Every multi-part line
        /// uses the same cursor pattern: draw at (x, y), then advance x by the measured text width
        /// plus 5 pixels so the next segment starts just after it.
        /// </summary>
        private void DrawBarIndicators(string chartKey, string layoutKey, int index, Graphics g)
        {
            // The bar list and index must agree: index has to fall within barList, or every
            // barList[index] read below fails.
            List<ReviewBar> barList = bars[chartKey];
            int left = FormChart.leftMargin;
            // PanelTop is the y where the main price panel begins. The area above it holds the two
            // readout lines, and the sub-panel rows below are positioned relative to it.
            int panelTop = IndicatorCalculator.PanelTop[layoutKey];
            // One font is used for drawing and for MeasureString, so the measured widths that
            // advance x match what was actually drawn.
            Font font = new Font("Arial", 9);
            SolidBrush brush = new SolidBrush(panels[0].BackColor);
            // Clears the header area from the left margin to PlotWidth, down to one pixel above
            // panelTop. Without this, text from the previously shown bar would stay visible under
            // the new text.
            g.FillRectangle(brush, left, 0, PlotWidth - left, panelTop - 1);

            brush = new SolidBrush(textColor);
            string text = string.Empty;
            // The header is built as one string with four spaces after each field, so it is drawn
            // in a single call and needs no cursor arithmetic.
            text += "开 : " + barList[index].OpenPrice.ToString() + "    ";
            text += "高 : " + barList[index].HighPrice.ToString() + "    ";
            text += "低 : " + barList[index].LowPrice.ToString() + "    ";
            text += "收 : " + barList[index].ClosePrice.ToString() + "    ";
            // The period label comes from AliasLabels for this chart and is passed through
            // TransformNameText before display.
            text += "周期 : " + FileUtil.TransformNameText(IndicatorCalculator.AliasLabels[chartKey]) + "    ";
            PointF point = new PointF(left, 2);
            g.DrawString(text, font, brush, point);

            int x = left;
            int y = 16;
            // Tick size for this chart. FormatWithAdaptivePrecision uses it so overlay values
            // appear at a precision suited to the instrument's prices.
            double tick = IndicatorCalculator.ReserveValues[chartKey];
            // Selects which overlay's values fill the second line. A type not matched by any
            // branch below leaves that line blank, since the clearing fill above already covered
            // it.
            string mainType = IndicatorCalculator.IndicatorTypes[layoutKey];
            if (mainType.Equals("ma"))
            {
                // Each slot in the period array has a fixed color index. Slots with period 0 or
                // less are skipped, so a disabled slot leaves its color unused instead of shifting
                // later colors down.
                int[] periods = IndicatorCalculator.MaPeriods[layoutKey];
                for (int count = periods.Length, idx = 0; idx < count; idx++)
                {
                    int period = periods[idx];
                    if (period > 0)
                    {
                        // A period may be configured before the bar has a computed average for it.
                        // In that case the segment is skipped and the next one starts at the
                        // current x, closing the gap.
                        if (barList[index].MovingAverageByPeriod.ContainsKey(period))
                        {
                            double value = barList[index].MovingAverageByPeriod[period];
                            text = "MA ( " + period.ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(value, tick);
                            brush = new SolidBrush(IndicatorCalculator.HeatColors[idx]);
                            point = new PointF(x, y);
                            g.DrawString(text, font, brush, point);
                            // Truncating the float width to int can place the next segment up to a
                            // pixel left of the exact edge; the extra 5 pixels keep segments from
                            // touching.
                            x += (int)g.MeasureString(text, font).Width;
                            x += 5;
                        }
                    }
                }
            }
            else if (mainType.Equals("ema"))
            {
                // Same slot-and-color scheme as the MA branch, but it reads EMA values and
                // EmaColors.
                int[] periods = IndicatorCalculator.EmaPeriods[layoutKey];
                for (int count = periods.Length, idx = 0; idx < count; idx++)
                {
                    int period = periods[idx];
                    if (period > 0)
                    {
                        if (barList[index].EmaByPeriod.ContainsKey(period))
                        {
                            double value = barList[index].EmaByPeriod[period];
                            text = "EMA ( " + period.ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(value, tick);
                            brush = new SolidBrush(IndicatorCalculator.EmaColors[idx]);
                            point = new PointF(x, y);
                            g.DrawString(text, font, brush, point);
                            x += (int)g.MeasureString(text, font).Width;
                            x += 5;
                        }
                    }
                }
            }
            else if (mainType.Equals("boll"))
            {
                // Period and width are only used in the labels here; the band values themselves
                // are read precomputed from the bar.
                int period = IndicatorCalculator.BollPeriod[layoutKey];
                double width = IndicatorCalculator.BollWidth[layoutKey];

                // The BOLL array is read at indices 0 (middle), 2 (upper) and 3 (lower); index 1
                // is not used by this readout.
                double[] boll = barList[index].boll;
                double middle = boll[0];
                // A middle value of 0 or less suppresses all three bands, so the line shows either
                // the full set or nothing.
                if (middle > 0)
                {
                    text = "BOLL 中轨 ( " + period.ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(middle, tick);
                    brush = new SolidBrush(IndicatorCalculator.BollColors[0]);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                    x += (int)g.MeasureString(text, font).Width;
                    x += 5;

                    double upper = boll[2];
                    double lower = boll[3];
                    // The upper and lower labels show the band width multiplier, not the period.
                    // For example, width 2 gives the label "上轨 ( 2 )".
                    text = "上轨 ( " + width.ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(upper, tick);
                    brush = new SolidBrush(IndicatorCalculator.BollColors[1]);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                    x += (int)g.MeasureString(text, font).Width;
                    x += 5;

                    text = "下轨 ( " + width.ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(lower, tick);
                    brush = new SolidBrush(IndicatorCalculator.BollColors[2]);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                }
            }
            else if (mainType.Equals("bbiboll"))
            {
                // bbiPeriods is the four-element array from the layout; it is also the key into
                // the bar's BbiByParams dictionary, and its four entries are printed in the
                // middle-band label.
                int[] bbiPeriods = IndicatorCalculator.BbiBollPeriods[layoutKey];
                // The band period and width are separate settings from the BBI periods. They
                // appear together in the upper and lower labels, for example "( 11,3 )".
                int bandPeriod = IndicatorCalculator.BbibollPeriod[layoutKey];
                double bandWidth = IndicatorCalculator.BbibollWidth[layoutKey];

                double middle = 0;
                // middle stays 0 when the bar has no BBI for these periods, which fails the check
                // below and hides the whole line.
                if (barList[index].BbiByParams.ContainsKey(bbiPeriods))
                    middle = barList[index].BbiByParams[bbiPeriods];
                double[] bands = barList[index].bbiboll;
                // Both the BBI middle and the first element of the band array must be positive.
                // The printed middle comes from BbiByParams, while the upper and lower values come
                // from bands[2] and bands[3].
                if (middle > 0 && bands[0] > 0)
                {
                    text = "BBIBOLL 中轨 ( " + bbiPeriods[0].ToString() + "," + bbiPeriods[1].ToString()
                        + "," + bbiPeriods[2].ToString() + "," + bbiPeriods[3].ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(middle, tick);
                    brush = new SolidBrush(IndicatorCalculator.BbiBollColors[0]);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                    x += (int)g.MeasureString(text, font).Width;
                    x += 5;

                    double upper = bands[2];
                    double lower = bands[3];

                    text = "上轨 ( " + bandPeriod + "," + bandWidth + " ) : " + NumberHelper.FormatWithAdaptivePrecision(upper, tick);
                    brush = new SolidBrush(IndicatorCalculator.BbiBollColors[1]);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                    x += (int)g.MeasureString(text, font).Width;
                    x += 5;

                    text = "下轨 ( " + bandPeriod + "," + bandWidth + " ) : " + NumberHelper.FormatWithAdaptivePrecision(lower, tick);
                    brush = new SolidBrush(IndicatorCalculator.BbiBollColors[2]);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                }

            }
            else if (mainType.Equals("ene"))
            {
                // The ENE middle is not a separate series: it is the simple moving average at
                // EnePeriod, taken from the same MovingAverageByPeriod dictionary the MA branch
                // reads.
                int period = IndicatorCalculator.EnePeriod[layoutKey];
                // ranges has two entries. ranges[0] labels the first upper and lower band and
                // ranges[1] the second, matching band array indices 0 and 2 and indices 1 and 3.
                int[] ranges = IndicatorCalculator.BucketRanges[layoutKey];

                double middle = 0;
                if (barList[index].MovingAverageByPeriod.ContainsKey(period))
                    middle = barList[index].MovingAverageByPeriod[period];
                // The band lookup is checked before middle because bands is only assigned inside
                // this block; a bar without bands for these ranges draws nothing.
                if (barList[index].EneBandsByParams.ContainsKey(ranges))
                {
                    double[] bands = barList[index].EneBandsByParams[ranges];
                    if (middle > 0)
                    {
                        text = "ENE 中轨 ( " + period.ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(middle, tick);
                        brush = new SolidBrush(IndicatorCalculator.EnvelopeColors[0]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        // The band array order is upper1, upper2, lower1, lower2. It is drawn in
                        // that order using EnvelopeColors 1 to 4, after color 0 for the middle.
                        double upper1 = bands[0];
                        double upper2 = bands[1];
                        double lower1 = bands[2];
                        double lower2 = bands[3];
                        text = "上轨1 ( " + ranges[0].ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(upper1, tick);
                        brush = new SolidBrush(IndicatorCalculator.EnvelopeColors[1]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "上轨2 ( " + ranges[1].ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(upper2, tick);
                        brush = new SolidBrush(IndicatorCalculator.EnvelopeColors[2]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "下轨1 ( " + ranges[0].ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(lower1, tick);
                        brush = new SolidBrush(IndicatorCalculator.EnvelopeColors[3]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "下轨2 ( " + ranges[1].ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(lower2, tick);
                        brush = new SolidBrush(IndicatorCalculator.EnvelopeColors[4]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
            }
            else if (mainType.Equals("bbi"))
            {
                // BBI is a single value keyed by its four-period array and shown with all four
                // periods in the label; a missing or non-positive value hides it.
                int[] periods = IndicatorCalculator.BbiPeriods[layoutKey];
                double value = 0;
                if (barList[index].BbiByParams.ContainsKey(periods))
                    value = barList[index].BbiByParams[periods];
                if (value > 0)
                {
                    text = "BBI ( " + periods[0].ToString() + "," + periods[1].ToString()
                        + "," + periods[2].ToString() + "," + periods[3].ToString() + " ) : " + NumberHelper.FormatWithAdaptivePrecision(value, tick);
                    // The text color is taken from IndicatorCalculator.BackColor, not from a
                    // BBI-specific palette.
                    brush = new SolidBrush(IndicatorCalculator.BackColor);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                }
            }
            // One label line per configured sub-panel, in the order given by IndicatorNames for
            // this layout. x resets to the left margin at the start of each row.
            for (int row = 0; row < IndicatorCalculator.IndicatorCounts[layoutKey]; row++)
            {
                // Row top = panelTop + the chart's top offset + bottomMargin + row × (topMarginInd
                // + row height) + 2. For example, with panelTop 300, offset 0, bottomMargin 20,
                // topMarginInd 20 and row height 100, row 0 is at y 322 and row 1 at y 442.
                y = panelTop + TopOffsets[chartKey] + FormChart.bottomMargin + row * (FormChart.topMarginInd + RowHeights[chartKey]) + 2;
                x = left;

                string name = IndicatorCalculator.IndicatorNames[layoutKey][row];
                brush = new SolidBrush(panels[0].BackColor);
                // Clears only the label strip, starting one pixel above y and topMarginInd − 2
                // pixels tall, so the plotted sub-panel below it is not painted over. A row whose
                // name matches no branch is left blank after this fill.
                g.FillRectangle(brush, x, y - 1, PlotWidth - x, FormChart.topMarginInd - 2);
                if (name.Equals("vol"))
                {
                    // The volume's sign picks the color, and the text shows its magnitude through
                    // GetAbsoluteInt. For example, −350 is drawn as "350手" in LineColors[1].
                    int volume = barList[index].TotalVolume;
                    text = "成交量 : " + NumberHelper.GetAbsoluteInt(volume) + "手";
                    if (volume >= 0)
                        brush = new SolidBrush(IndicatorCalculator.LineColors[0]);
                    else
                        brush = new SolidBrush(IndicatorCalculator.LineColors[1]);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                }
                else if (name.Equals("profit"))
                {
                    double profit = barList[index].profit;
                    text = "PROFIT : " + NumberHelper.FormatChineseUnit(profit, 2);
                    // Profit color depends on sign: positive uses an orange-red, negative a green,
                    // and exactly zero falls back to the normal text color.
                    if (profit > 0)
                        brush = new SolidBrush(Color.FromArgb(255, 80, 0));
                    else if (profit < 0)
                        brush = new SolidBrush(Color.FromArgb(80, 200, 0));
                    else
                        brush = new SolidBrush(textColor);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                }
                else if (name.Equals("obv"))
                {
                    int obv = barList[index].OnBalanceVolume;
                    // OBV is printed as a raw integer without unit formatting, unlike the other
                    // sub-panel values.
                    text = "OBV : " + obv.ToString();
                    brush = new SolidBrush(IndicatorCalculator.NoteColor);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                }
                else if (name.Equals("asi"))
                {
                    double asi = barList[index].AsiValue;
                    // ASI is formatted with zero decimals.
                    text = "ASI : " + NumberHelper.FormatChineseUnit(asi, 0);
                    brush = new SolidBrush(IndicatorCalculator.AsiColor);
                    point = new PointF(x, y);
                    g.DrawString(text, font, brush, point);
                }
                else if (name.Equals("kdj"))
                {
                    // The three KDJ parameters only appear as the labels for K, D and J; the
                    // values are read precomputed from the bar.
                    int[] periods = IndicatorCalculator.KdjParams[layoutKey];
                    string kText = periods[0].ToString();
                    string dText = periods[1].ToString();
                    string jText = periods[2].ToString();

                    double kValue = barList[index].KValue;
                    // A negative K hides K, D and J together. D and J are not checked separately.
                    if (kValue >= 0)
                    {
                        text = "K ( " + kText + " ) : " + NumberHelper.FormatChineseUnit(kValue, 0);
                        brush = new SolidBrush(IndicatorCalculator.BandColors[0]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        double dValue = barList[index].DValue;
                        double jValue = barList[index].JValue;
                        text = "D ( " + dText + " ) : " + NumberHelper.FormatChineseUnit(dValue, 0);
                        brush = new SolidBrush(IndicatorCalculator.BandColors[1]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "J ( " + jText + " ) : " + NumberHelper.FormatChineseUnit(jValue, 0);
                        brush = new SolidBrush(IndicatorCalculator.BandColors[2]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("arbr"))
                {
                    int period = IndicatorCalculator.ArbrPeriod[layoutKey];
                    // AR and BR are stored as a pair keyed by the single ARBR period: element 0 is
                    // AR and element 1 is BR.
                    if (barList[index].N_arbr.ContainsKey(period))
                    {
                        double[] arbr = barList[index].N_arbr[period];
                        double ar = arbr[0];
                        double br = arbr[1];
                        text = "AR ( " + period.ToString() + " ) : " + NumberHelper.FormatChineseUnit(ar, 0);
                        brush = new SolidBrush(IndicatorCalculator.ArbrColors[0]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "BR ( " + period.ToString() + " ) : " + NumberHelper.FormatChineseUnit(br, 0);
                        brush = new SolidBrush(IndicatorCalculator.ArbrColors[1]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("psy"))
                {
                    // periods[0] is the PSY period, used both as the lookup key and as the label;
                    // periods[1] is only printed as the PSYMA label.
                    int[] periods = IndicatorCalculator.PsyPeriods[layoutKey];
                    string psyText = periods[0].ToString();
                    string maText = periods[1].ToString();
                    double psyma = barList[index].psyma;
                    // Both conditions must hold: the bar needs a PSY value for periods[0], and
                    // psyma must be non-negative. If either fails, neither value is drawn.
                    if (barList[index].PsyByPeriod.ContainsKey(periods[0]) && psyma >= 0)
                    {
                        double psy = barList[index].PsyByPeriod[periods[0]];
                        text = "PSY ( " + psyText + " ) : " + NumberHelper.FormatChineseUnit(psy, 1);
                        brush = new SolidBrush(IndicatorCalculator.PsyColors[0]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "PSYMA ( " + maText + " ) : " + NumberHelper.FormatChineseUnit(psyma, 1);
                        brush = new SolidBrush(IndicatorCalculator.PsyColors[1]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("macd"))
                {
                    // The three MACD settings are printed as labels: the first two are shown on
                    // DIF and the third on DEA.
                    int[] periods = IndicatorCalculator.CycleRanges[layoutKey];
                    string shortText = periods[0].ToString();
                    string longText = periods[1].ToString();
                    string signalText = periods[2].ToString();

                    double dif = barList[index].DiffLine;
                    double dea = barList[index].SignalLine;
                    double macd = barList[index].macd;
                    // A MACD value of 1000000 or more hides DIF, DEA and MACD together.
                    if (macd < 1000000)
                    {
                        text = "DIF ( " + shortText + ", " + longText + " ) : " + NumberHelper.FormatChineseUnit(dif, 1);
                        brush = new SolidBrush(IndicatorCalculator.GradeColors[0]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "DEA ( " + signalText + " ) : " + NumberHelper.FormatChineseUnit(dea, 1);
                        brush = new SolidBrush(IndicatorCalculator.GradeColors[1]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "MACD : " + NumberHelper.FormatChineseUnit(macd, 1);
                        // The MACD histogram value's sign picks between GradeColors 2 and 3; zero
                        // counts as non-negative.
                        if (macd >= 0)
                            brush = new SolidBrush(IndicatorCalculator.GradeColors[2]);
                        else
                            brush = new SolidBrush(IndicatorCalculator.GradeColors[3]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("dma"))
                {
                    // The first two DMA settings label DIF and the third labels DMA.
                    int[] periods = IndicatorCalculator.DmaPeriods[layoutKey];
                    string shortText = periods[0].ToString();
                    string longText = periods[1].ToString();
                    string maText = periods[2].ToString();

                    double dif = barList[index].dmadif;
                    double dma = barList[index].DmaValue;
                    // Both DIF and DMA must be below 1000000, otherwise the whole row stays blank.
                    if (dma < 1000000 && dif < 1000000)
                    {
                        text = "DIF ( " + shortText + "," + longText + " ) : " + NumberHelper.FormatChineseUnit(dif, 1);
                        brush = new SolidBrush(IndicatorCalculator.DmaColors[0]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "DMA ( " + maText + " ) : " + NumberHelper.FormatChineseUnit(dma, 1);
                        brush = new SolidBrush(IndicatorCalculator.DmaColors[1]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("rsi"))
                {
                    // Same slot-and-color scheme as the MA overlay, using BorderColors by slot
                    // index, so a skipped or missing period does not change the colors of later
                    // periods.
                    int[] periods = IndicatorCalculator.RsiPeriods[layoutKey];
                    for (int count = periods.Length, idx = 0; idx < count; idx++)
                    {
                        int period = periods[idx];
                        if (period > 0)
                        {
                            if (barList[index].RsiByPeriod.ContainsKey(period))
                            {
                                // Each RSI entry is an array, and only its element at index 2 is
                                // shown.
                                double value = barList[index].RsiByPeriod[period][2];
                                text = "RSI ( " + period.ToString() + " ) : " + NumberHelper.FormatChineseUnit(value, 1);
                                brush = new SolidBrush(IndicatorCalculator.BorderColors[idx]);
                                point = new PointF(x, y);
                                g.DrawString(text, font, brush, point);
                                x += (int)g.MeasureString(text, font).Width;
                                x += 5;
                            }
                        }
                    }
                }
                else if (name.Equals("wr"))
                {
                    // WR, VR, CCI, ROC and ATR each show a single value for one configured period.
                    // They differ only in settings source, dictionary, decimal count and color.
                    int period = IndicatorCalculator.WrPeriod[layoutKey];
                    string periodText = period.ToString();
                    if (barList[index].WilliamsRByPeriod.ContainsKey(period))
                    {
                        double value = barList[index].WilliamsRByPeriod[period];
                        text = "WR ( " + periodText + " ) : " + NumberHelper.FormatChineseUnit(value, 0);
                        brush = new SolidBrush(IndicatorCalculator.ForeColor);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("vr"))
                {
                    // The VR period comes from DipCounts for this layout, not from a VR-named
                    // setting.
                    int period = IndicatorCalculator.DipCounts[layoutKey];
                    string periodText = period.ToString();
                    if (barList[index].VolumeRatioByPeriod.ContainsKey(period))
                    {
                        double value = barList[index].VolumeRatioByPeriod[period];
                        // VR and ROC are shown with two decimals, CCI and ATR with one, and WR
                        // with none.
                        text = "VR ( " + periodText + " ) : " + NumberHelper.FormatChineseUnit(value, 2);
                        brush = new SolidBrush(IndicatorCalculator.SelectionColor);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("cci"))
                {
                    int period = IndicatorCalculator.CciPeriods[layoutKey];
                    string periodText = period.ToString();
                    if (barList[index].CciByPeriod.ContainsKey(period))
                    {
                        double value = barList[index].CciByPeriod[period];
                        text = "CCI ( " + periodText + " ) : " + NumberHelper.FormatChineseUnit(value, 1);
                        brush = new SolidBrush(IndicatorCalculator.CciColor);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("roc"))
                {
                    int period = IndicatorCalculator.RocPeriods[layoutKey];
                    string periodText = period.ToString();
                    if (barList[index].RocByPeriod.ContainsKey(period))
                    {
                        double value = barList[index].RocByPeriod[period];
                        text = "ROC ( " + periodText + " ) : " + NumberHelper.FormatChineseUnit(value, 2);
                        brush = new SolidBrush(IndicatorCalculator.CursorColor);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("atr"))
                {
                    int period = IndicatorCalculator.AtrPeriod[layoutKey];
                    string periodText = period.ToString();
                    if (barList[index].AtrByPeriod.ContainsKey(period))
                    {
                        double value = barList[index].AtrByPeriod[period];
                        text = "ATR ( " + periodText + " ) : " + NumberHelper.FormatChineseUnit(value, 1);
                        brush = new SolidBrush(IndicatorCalculator.AtrColor);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("dmi"))
                {
                    // periods is both the key into DmiByParams and the label source: periods[0]
                    // labels HDI and LDI, periods[1] labels ADX and ADXR.
                    int[] periods = IndicatorCalculator.DmiPeriods[layoutKey];
                    string diText = periods[0].ToString();
                    string adxText = periods[1].ToString();
                    if (barList[index].DmiByParams.ContainsKey(periods))
                    {
                        // The DMI array order is HDI, LDI, ADX, ADXR, drawn left to right with
                        // DmiColors 0 to 3.
                        double[] dmi = barList[index].DmiByParams[periods];
                        double hdi = dmi[0];
                        double ldi = dmi[1];
                        double adx = dmi[2];
                        double adxr = dmi[3];
                        text = "HDI ( " + diText + " ) : " + NumberHelper.FormatChineseUnit(hdi, 1);
                        brush = new SolidBrush(IndicatorCalculator.DmiColors[0]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "LDI ( " + diText + " ) : " + NumberHelper.FormatChineseUnit(ldi, 1);
                        brush = new SolidBrush(IndicatorCalculator.DmiColors[1]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "ADX ( " + adxText + " ) : " + NumberHelper.FormatChineseUnit(adx, 1);
                        brush = new SolidBrush(IndicatorCalculator.DmiColors[2]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;

                        text = "ADXR ( " + adxText + " ) : " + NumberHelper.FormatChineseUnit(adxr, 1);
                        brush = new SolidBrush(IndicatorCalculator.DmiColors[3]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("bias"))
                {
                    // BIAS uses the same slot loop as RSI, reading N_bias by period and coloring
                    // by slot index from BiasColors.
                    int[] periods = IndicatorCalculator.BiasPeriods[layoutKey];
                    for (int count = periods.Length, idx = 0; idx < count; idx++)
                    {
                        int period = periods[idx];
                        if (period > 0)
                        {
                            if (barList[index].N_bias.ContainsKey(period))
                            {
                                double value = barList[index].N_bias[period];
                                text = "BIAS ( " + period.ToString() + " ) : " + NumberHelper.FormatChineseUnit(value, 2);
                                brush = new SolidBrush(IndicatorCalculator.BiasColors[idx]);
                                point = new PointF(x, y);
                                g.DrawString(text, font, brush, point);
                                x += (int)g.MeasureString(text, font).Width;
                                x += 5;
                            }
                        }
                    }
                }
                else if (name.Equals("cr"))
                {
                    // One period labels all four CR lines.
                    int period = IndicatorCalculator.CrossCounts[layoutKey];
                    string periodText = period.ToString();
                    double cr0 = barList[index].CrLine0;
                    double cr1 = barList[index].CrLine1;
                    double cr2 = barList[index].CrLine2;
                    double cr3 = barList[index].CrLine3;
                    // Unlike the other multi-value rows, each CR line has its own check, so any
                    // line with a negative value is dropped alone. For example, if only CR1 is
                    // negative, CR2 is drawn right after CR0.
                    if (cr0 >= 0)
                    {
                        text = "CR0 ( " + periodText + " ) : " + NumberHelper.FormatChineseUnit(cr0, 0);
                        brush = new SolidBrush(IndicatorCalculator.CrColors[0]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;
                    }
                    if (cr1 >= 0)
                    {
                        text = "CR1 ( " + periodText + " ) : " + NumberHelper.FormatChineseUnit(cr1, 0);
                        brush = new SolidBrush(IndicatorCalculator.CrColors[1]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;
                    }
                    if (cr2 >= 0)
                    {
                        text = "CR2 ( " + periodText + " ) : " + NumberHelper.FormatChineseUnit(cr2, 0);
                        brush = new SolidBrush(IndicatorCalculator.CrColors[2]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                        x += (int)g.MeasureString(text, font).Width;
                        x += 5;
                    }
                    if (cr3 >= 0)
                    {
                        text = "CR3 ( " + periodText + " ) : " + NumberHelper.FormatChineseUnit(cr3, 0);
                        brush = new SolidBrush(IndicatorCalculator.CrColors[3]);
                        point = new PointF(x, y);
                        g.DrawString(text, font, brush, point);
                    }
                }
            }
        }
    }
}
