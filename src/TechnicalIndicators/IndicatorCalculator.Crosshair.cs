/*
 * Draws the crosshair overlay and the value legends for one chart, using a chart key to look up
 * per-chart dictionaries such as BarSeries, PanelTop, VisibleEnd and the indicator parameter
 * tables. When AttemptCounts holds a non-negative bar index for the chart, it draws dashed guide
 * lines through that bar and a price level, and boxed labels for that price and the bar's date and
 * time. Otherwise it uses the last visible bar. It then repaints the header strip with the bar's
 * open, high, low, close and period and a row of main-indicator values chosen by IndicatorTypes.
 * Last, it repaints one legend row for each sub-indicator named in IndicatorNames. Every value it
 * shows is read from fields already stored on the chosen bar, and dictionary-held values are
 * skipped when their key is absent.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TechnicalIndicators
{
    partial class IndicatorCalculator
    {
        /// <summary>
        /// Paints onto the Graphics it is given and returns nothing. The cursor bar comes from
        /// AttemptCounts, the price level from LiquidityValues, and layout sizes from static fields
        /// of CTPUI.FormChart. The only state it writes outside the Graphics is IsSoundOn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DrawChartOverlay(string chartKey, Graphics graphics)
        {
            // barIndex indexes this series directly. The only check below is that barIndex is not
            // negative, so the cursor index and VisibleEnd are expected to fall inside the series.
            var bars = BarSeries[chartKey];
            int panelWidth = CTPUI.FormChart.panelWidth;
            int panelHeight = CTPUI.FormChart.panelHeight;
            int leftMargin = CTPUI.FormChart.leftMargin;
            // panelTop marks where the price panel begins. The strip from y 0 to panelTop - 1
            // holds the legend text and is cleared further down.
            int panelTop = PanelTop[chartKey];
            int barIndex;
            // A non-negative AttemptCounts entry is the bar under the cursor. A negative entry
            // means no cursor, and only the legends are drawn, for the last visible bar.
            if (AttemptCounts[chartKey] >= 0)
            {
                // Switches IsSoundOn to true the first time a cursor is drawn. Nothing in this
                // method sets it back to false.
                if (!IsSoundOn)
                {
                    IsSoundOn = true;
                }

                barIndex = AttemptCounts[chartKey];

                // This maps a bar index to the x of its centre, counted back from the right edge.
                // For example, with panelWidth 800, VisibleEnd 99, barIndex 97, BarCenterShift 8
                // and BarWidth 6, the result is 800 - 3*8 + 3 = 779. The last bar always sits one
                // shift in from the right edge.
                int cursorX = panelWidth - (VisibleEnd[chartKey] - barIndex + 1) * BarCenterShift[chartKey] + BarWidth[chartKey] / 2;
                // YAtPrice turns the LiquidityValues price for this chart into a y pixel. The
                // guide line and the price label are placed at that height.
                int cursorY = YAtPrice(chartKey, LiquidityValues[chartKey]);

                // Both guide lines use a GridColor pen that is 1 pixel wide.
                Pen dashPen = new Pen(GridColor, 1);
                // Makes the horizontal line dashed by drawing a 4-pixel segment every 8 pixels.
                // For example, with leftMargin 50, the segments cover 50–54, 58–62 and so on until
                // x reaches panelWidth.
                for (int x = leftMargin; x < panelWidth; x += 8)
                {
                    graphics.DrawLine(dashPen, x, cursorY, x + 4, cursorY);
                }
                // Makes the vertical line dashed in the same way, from the top of the price panel
                // down to panelHeight, through the centre of the cursor bar.
                for (int y = panelTop; y < panelHeight; y += 8)
                {
                    graphics.DrawLine(dashPen, cursorX, y, cursorX, y + 4);
                }
                // The clamp comes after the lines are drawn, so the lines keep the true y and only
                // the labels are held inside the panel. The bottom 16 pixels are kept clear. For
                // example, with panelTop 40 and panelHeight 400, a y of 395 becomes 383 and a y of
                // 30 becomes 41.
                if (cursorY <= panelTop)
                {
                    cursorY = panelTop + 1;
                }
                else if (cursorY >= (panelHeight - 16))
                {
                    cursorY = (panelHeight - 16) - 1;
                }
                // The price label uses the plain ToString of the value, with no adaptive precision
                // applied.
                string label = LiquidityValues[chartKey].ToString();
                Font labelFont = new Font("Arial", 12);
                // Measuring the text gives a box sized to fit it. The price label's width also
                // sets where the hint text starts.
                int labelWidth = (int)graphics.MeasureString(label, labelFont).Width;
                int labelHeight = (int)graphics.MeasureString(label, labelFont).Height;
                Brush labelBrush = new SolidBrush(System.Drawing.Color.Black);
                // Draws a black box that ends at panelWidth - 58, with 2 pixels of padding on each
                // side. For example, with panelWidth 800 and labelWidth 40, the box spans x 698 to
                // 742 and the text starts at 700, just below the horizontal line.
                graphics.FillRectangle(labelBrush, panelWidth - 60 - labelWidth - 2, cursorY + 1, labelWidth + 4, labelHeight + 3);
                labelBrush = new SolidBrush(System.Drawing.Color.White);
                PointF labelPoint = new PointF(panelWidth - 60 - labelWidth, cursorY + 2);
                graphics.DrawString(label, labelFont, labelBrush, labelPoint);
                // The hint text is drawn only while ActiveLegCount is below 10. It sits 40 pixels
                // to the left of the price label box, in MutedColor.
                if (ActiveLegCount < 10)
                {
                    label = "上下滑鼠标可删除此线";
                    labelFont = new Font("Arial", 9);
                    labelBrush = new SolidBrush(MutedColor);
                    int hintWidth = (int)graphics.MeasureString(label, labelFont).Width;
                    // Right-aligns the hint so that it ends 40 pixels before the price label. For
                    // example, with panelWidth 800, labelWidth 40 and hintWidth 120, it starts at
                    // x 540.
                    labelPoint = new PointF(panelWidth - 60 - labelWidth - 40 - hintWidth, cursorY + 3);
                    graphics.DrawString(label, labelFont, labelBrush, labelPoint);
                }

                // Builds the date-time label from the bar's date and its time formatted by
                // CTPUI.FormReview.timeString. This label sits above the line, while the price
                // label sits below it.
                label = bars[barIndex].date.ToString() + "  " + CTPUI.FormReview.timeString(bars[barIndex].time);
                labelFont = new Font("Arial", 10);
                labelWidth = (int)graphics.MeasureString(label, labelFont).Width;
                labelHeight = (int)graphics.MeasureString(label, labelFont).Height;
                labelBrush = new SolidBrush(System.Drawing.Color.Black);
                // The box top is cursorY - labelHeight - 6 and its height is labelHeight + 4, so
                // its bottom edge lands 2 pixels above the guide line. Its right edge is at
                // panelWidth - 48, which is 10 pixels further right than the price box.
                graphics.FillRectangle(labelBrush, panelWidth - 50 - labelWidth - 2, cursorY - labelHeight - 6, labelWidth + 4,
                    labelHeight + 4);
                labelBrush = new SolidBrush(System.Drawing.Color.White);
                labelPoint = new PointF(panelWidth - 50 - labelWidth, cursorY - labelHeight - 4);
                graphics.DrawString(label, labelFont, labelBrush, labelPoint);
            }
            else
            {
                // Without a cursor, the legends describe the last visible bar.
                barIndex = VisibleEnd[chartKey];
            }

            // A negative index here means VisibleEnd is negative too. Nothing else is drawn, and
            // the header strip is not cleared.
            if (barIndex < 0)
            {
                return;
            }

            // All legend text below shares this 9-point font.
            Font font = new Font("Arial", 9);
            Brush brush = new SolidBrush(CTPUI.FormChart.panels[0].BackColor);
            // Repaints the header strip with the first panel's background colour, from leftMargin
            // to the right edge and down to panelTop - 1. This wipes the legends of the previously
            // shown bar before new text is drawn.
            graphics.FillRectangle(brush, leftMargin, 0, panelWidth - leftMargin, panelTop - 1);


            brush = new SolidBrush(MutedColor);
            // The OHLC row and the period name are built into one string, with four spaces after
            // each entry, and drawn at y 2.
            string text = string.Empty;
            text += "开 : " + bars[barIndex].Open.ToString() + "    ";
            text += "高 : " + bars[barIndex].High.ToString() + "    ";
            text += "低 : " + bars[barIndex].Low.ToString() + "    ";
            text += "收 : " + bars[barIndex].Close.ToString() + "    ";
            // The stored period value goes through FileUtil.TransformNameText before it is shown.
            text += "周期 : " + App.Config.FileUtil.TransformNameText(BarPeriods[chartKey]) + "    ";
            PointF point = new PointF(leftMargin, 2);
            graphics.DrawString(text, font, brush, point);

            // Each indicator branch fills minPeriod with that indicator's warm-up length and
            // paramText with its parameters followed by commas. In this method the two values are
            // only written.
            int minPeriod = 0;
            string paramText = string.Empty;
            // textX moves right by the measured width of each entry plus 5 pixels. y 16 places the
            // main-indicator row under the OHLC row.
            int textX = leftMargin;
            int textY = 16;
            // unitSize is passed to every FormatWithAdaptivePrecision call in the main row, so
            // price-based values are formatted at the chart's precision.
            double unitSize = UnitSize[chartKey];
            string mainType = IndicatorTypes[chartKey];
            // The main indicator is picked by exact, case-sensitive string match. A type that
            // matches none of the branches leaves the main row empty.
            if (mainType.Equals("ma"))
            {
                int[] maPeriods = MaPeriods[chartKey];
                int count = maPeriods.Length;
                // Slots with a period of zero or less are skipped. The colour index follows the
                // slot position i, not the count of entries drawn, so a skipped slot leaves its
                // colour unused.
                for (int i = 0; i < count; i++)
                {
                    int period = maPeriods[i];
                    if (period > 0)
                    {
                        paramText += period.ToString() + ", ";
                        // Tracks the smallest positive period. For example, periods {5, 0, 10, 3}
                        // give minPeriod 5, then stay 5, then become 3, and paramText becomes "5,
                        // 10, 3, ".
                        if (minPeriod == 0)
                        {
                            minPeriod = period;
                        }
                        else if (period < minPeriod)
                        {
                            minPeriod = period;
                        }

                        // If the bar holds no average for this period, the entry is left out and
                        // textX does not move, so later entries shift left to fill the gap.
                        if (bars[barIndex].MovingAverageByPeriod.ContainsKey(period))
                        {
                            double value = bars[barIndex].MovingAverageByPeriod[period];
                            text = "MA ( " + period.ToString() + " ) : " + Common.NumberHelper.FormatWithAdaptivePrecision(
                                             value, unitSize);
                            brush = new SolidBrush(HeatColors[i]);
                            point = new PointF(textX, textY);
                            graphics.DrawString(text, font, brush, point);
                            textX += (int)graphics.MeasureString(text, font).Width;
                            textX += 5;
                        }
                    }
                }
            }
            else if (mainType.Equals("ema"))
            {
                // Follows the same steps as the MA branch, but reads the exponential averages and
                // uses EmaColors.
                int[] emaPeriods = EmaPeriods[chartKey];
                int count = emaPeriods.Length;
                for (int i = 0; i < count; i++)
                {
                    int period = emaPeriods[i];
                    if (period > 0)
                    {
                        paramText += period.ToString() + ", ";
                        if (minPeriod == 0)
                        {
                            minPeriod = period;
                        }
                        else if (period < minPeriod)
                        {
                            minPeriod = period;
                        }

                        if (bars[barIndex].ExponentialMovingAverageByPeriod.ContainsKey(period))
                        {
                            double value = bars[barIndex].ExponentialMovingAverageByPeriod[period];
                            text = "EMA ( " + period.ToString() + " ) : " + Common.NumberHelper.FormatWithAdaptivePrecision(
                                             value, unitSize);
                            brush = new SolidBrush(EmaColors[i]);
                            point = new PointF(textX, textY);
                            graphics.DrawString(text, font,
                                brush, point);
                            textX += (int)graphics.MeasureString(text, font).Width;
                            textX += 5;
                        }
                    }
                }
            }
            else if (mainType.Equals("boll"))
            {
                int period = BollPeriod[chartKey];
                double width = BollWidth[chartKey];
                // For BOLL, paramText is assigned rather than appended, and minPeriod is simply
                // the BOLL period.
                paramText = period.ToString() + ", " + width.ToString() + ", ";
                minPeriod = period;
                // The bar's boll array is read as middle at index 0, upper at index 2 and lower at
                // index 3. Index 1 is not used here. A middle value that is not positive hides all
                // three entries.
                double[] boll = bars[barIndex].boll;
                double mid = boll[0];
                if (mid > 0)
                {
                    text = "BOLL 中轨 ( " + period.ToString() + " ) : " + Common.NumberHelper.FormatWithAdaptivePrecision(
                                     mid, unitSize);
                    brush = new SolidBrush(BollColors[0]);
                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font, brush, point);
                    textX += (int)graphics.MeasureString(text, font).Width;
                    textX += 5;
                    double upper = boll[2];
                    double lower = boll[3];
                    // Both outer bands are labelled with the band width parameter, not the period.
                    text = "上轨 ( " + width.ToString() + " ) : " + Common.NumberHelper.FormatWithAdaptivePrecision(
                                     upper, unitSize);
                    brush = new SolidBrush(BollColors[1]);
                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font, brush, point);
                    textX += (int)graphics.MeasureString(text, font).Width;
                    textX += 5;
                    text = "下轨 ( " + width.ToString() + " ) : " + Common.NumberHelper.FormatWithAdaptivePrecision(
                                     lower, unitSize);
                    brush = new SolidBrush(BollColors[2]);
                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font,
                        brush, point);
                }
            }
            else if (mainType.Equals("bbiboll"))
            {
                int[] bbiPeriods = BbiBollPeriods[chartKey];
                int bollPeriod = BbibollPeriod[chartKey];
                double bollWidth = BbibollWidth[chartKey];
                // Exactly four BBI periods are read. minPeriod starts at 0 and ends as the largest
                // of them.
                for (int i = 0; i < 4; i++)
                {
                    int period = bbiPeriods[i];
                    paramText += period.ToString() + ", ";
                    if (period > minPeriod)
                    {
                        minPeriod = period;
                    }
                }

                paramText += bollPeriod.ToString() + ", " + bollWidth.ToString() + ", ";
                // Adds the BOLL length minus one to the largest BBI period. For example, BBI
                // periods 3, 6, 12, 24 and a BOLL period of 10 give 24 + 10 - 1 = 33.
                minPeriod += bollPeriod - 1;
                double bbi = 0;
                if (bars[barIndex].BbiValuesByParams.ContainsKey(bbiPeriods))
                {
                    bbi = bars[barIndex].BbiValuesByParams[bbiPeriods];
                }

                double[] bbiboll = bars[barIndex].bbiboll;
                // The BBI value must be positive, and so must the first element of the bar's
                // bbiboll array, or the whole BBIBOLL row is skipped.
                if (bbi > 0 && bbiboll[0] > 0)
                {
                    // The middle entry shows the BBI value looked up for these periods. The outer
                    // bands come from bbiboll indexes 2 and 3.
                    text = "BBIBOLL 中轨 ( " + bbiPeriods[0].ToString() + "," + bbiPeriods[1].ToString() + "," +
                                bbiPeriods[2].ToString() + "," + bbiPeriods[3].ToString() + " ) : " +
                                Common.NumberHelper.FormatWithAdaptivePrecision(
                                    bbi, unitSize);
                    brush = new SolidBrush(BbiBollColors[0]);
                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font, brush, point);
                    textX += (int)graphics.MeasureString(text, font).Width;
                    textX += 5;
                    double upper = bbiboll[2];
                    double lower = bbiboll[3];
                    text = "上轨 ( " + bollPeriod.ToString() + "," + bollWidth.ToString() + " ) : " +
                                Common.NumberHelper.FormatWithAdaptivePrecision(
                                    upper, unitSize);
                    brush = new SolidBrush(BbiBollColors[1]);
                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font, brush, point);
                    textX += (int)graphics.MeasureString(text, font).Width;
                    textX += 5;
                    text = "下轨 ( " + bollPeriod.ToString() + "," + bollWidth.ToString() + " ) : " +
                                Common.NumberHelper.FormatWithAdaptivePrecision(
                                    lower, unitSize);
                    brush = new SolidBrush(BbiBollColors[2]);
                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font,
                        brush, point);
                }
            }
            else if (mainType.Equals("ene"))
            {
                // ENE uses one period for its middle line and two range values for its two pairs
                // of outer bands.
                int period = EnePeriod[chartKey];
                int[] ranges = BucketRanges[chartKey];
                paramText = period.ToString() + ", " + ranges[0].ToString() + ", " +
                            ranges[1].ToString() + ", ";
                minPeriod = period;
                double mid = 0;
                // The ENE middle line is taken from the bar's moving average for the ENE period,
                // so that average has to have been stored there for the middle line to appear.
                if (bars[barIndex].MovingAverageByPeriod.ContainsKey(period))
                {
                    mid = bars[barIndex].MovingAverageByPeriod[period];
                }

                // The bands array, keyed by the range array, is read in the order upper 1, upper
                // 2, lower 1, lower 2. All five entries also need a positive middle value.
                if (bars[barIndex].EneValuesByParams.ContainsKey(ranges))
                {
                    double[] bands = bars[barIndex].EneValuesByParams[ranges];
                    if (mid > 0)
                    {
                        text = "ENE 中轨 ( " + period.ToString() + " ) : " + Common.NumberHelper.FormatWithAdaptivePrecision(
                                         mid, unitSize);
                        brush = new SolidBrush(EnvelopeColors[0]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        double upper1 = bands[0];
                        double upper2 = bands[1];
                        double lower1 = bands[2];
                        double lower2 = bands[3];
                        text = "上轨1 ( " + ranges[0].ToString() + " ) : " +
                                    Common.NumberHelper.FormatWithAdaptivePrecision(
                                        upper1, unitSize);
                        brush = new SolidBrush(EnvelopeColors[1]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "上轨2 ( " + ranges[1].ToString() + " ) : " +
                                    Common.NumberHelper.FormatWithAdaptivePrecision(
                                        upper2, unitSize);
                        brush = new SolidBrush(EnvelopeColors[2]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "下轨1 ( " + ranges[0].ToString() + " ) : " +
                                    Common.NumberHelper.FormatWithAdaptivePrecision(
                                        lower1, unitSize);
                        brush = new SolidBrush(EnvelopeColors[3]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "下轨2 ( " + ranges[1].ToString() + " ) : " +
                                    Common.NumberHelper.FormatWithAdaptivePrecision(
                                        lower2, unitSize);
                        brush = new SolidBrush(EnvelopeColors[4]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
            }
            else if (mainType.Equals("bbi"))
            {
                // Plain BBI reads exactly four periods, and minPeriod ends as the largest of them.
                int[] bbiPeriods = BbiPeriods[chartKey];
                for (int i = 0; i < 4; i++)
                {
                    int period = bbiPeriods[i];
                    paramText += period.ToString() + ", ";
                    if (period > minPeriod)
                    {
                        minPeriod = period;
                    }
                }

                double bbi = 0;
                if (bars[barIndex].BbiValuesByParams.ContainsKey(bbiPeriods))
                {
                    bbi = bars[barIndex].BbiValuesByParams[bbiPeriods];
                }

                // Shows a single entry, in BackColor, only when the stored BBI is positive.
                if (bbi > 0)
                {
                    text = "BBI ( " + bbiPeriods[0].ToString() + "," + bbiPeriods[1].ToString() + "," +
                                 bbiPeriods[2].ToString() + "," + bbiPeriods[3].ToString() + " ) : " +
                                 Common.NumberHelper.FormatWithAdaptivePrecision(
                                     bbi, unitSize);
                    brush = new SolidBrush(BackColor);
                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font,
                        brush, point);
                }
            }

            // Each of the chart's sub-indicator panels gets one legend row, placed from the values
            // in IndicatorNames for this chart.
            for (int row = 0; row < IndicatorCounts[chartKey]; row++)
            {
                // The rows start below the price area and bottomMargin, and each following row is
                // one panel height plus its title margin lower. For example, with panelTop 40,
                // PriceAreaHeight 300, bottomMargin 20, topMarginInd 20 and MomentumCounts 100,
                // row 1 starts at 40 + 300 + 20 + 120 + 2 = 482.
                textY = panelTop + PriceAreaHeight[chartKey] + CTPUI.FormChart.bottomMargin +
                             row * (CTPUI.FormChart.topMarginInd + MomentumCounts[chartKey]) +
                             2;
                textX = leftMargin;
                string name = IndicatorNames[chartKey][row];
                // Resetting minPeriod for each row lets the RSI and BIAS branches look for the
                // smallest period within their own row only.
                minPeriod = 0;
                brush = new SolidBrush(CTPUI.FormChart.panels[0].BackColor);
                // Clears this row's title strip, topMarginInd - 2 pixels tall, so the previous
                // bar's text does not show through.
                graphics.FillRectangle(brush, textX, textY - 1, panelWidth - textX,
                    CTPUI.FormChart.topMarginInd - 2);
                if (name.Equals("vol"))
                {
                    // The volume is shown as an absolute value with a unit suffix. Its sign only
                    // chooses the colour: LineColors[0] for zero or more, LineColors[1] for less
                    // than zero.
                    int volume = bars[barIndex].Volume;
                    text = "成交量 : " + Common.NumberHelper.GetAbsoluteInt(volume).ToString() + "手";
                    if (volume >= 0)
                    {
                        brush = new SolidBrush(LineColors[0]);
                    }
                    else
                    {
                        brush = new SolidBrush(LineColors[1]);
                    }

                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font, brush, point);
                }
                else if (name.Equals("profit"))
                {
                    // Profit is formatted to 2 decimals, and its colour depends on whether the
                    // value is positive, negative or exactly zero.
                    double profit = bars[barIndex].profit;
                    text = "PROFIT : " +
                                Common.NumberHelper.FormatChineseUnit(profit, 2);
                    if (profit > 0)
                    {
                        brush = new SolidBrush(System.Drawing.Color.FromArgb(255, 80, 0));
                    }
                    else if (profit < 0)
                    {
                        brush = new SolidBrush(System.Drawing.Color.FromArgb(80, 200, 0));
                    }
                    else
                    {
                        brush = new SolidBrush(MutedColor);
                    }

                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font, brush, point);
                }
                else if (name.Equals("obv"))
                {
                    // OBV is shown as a raw integer, with no unit formatting.
                    int obv = bars[barIndex].OnBalanceVolume;
                    text = "OBV : " + obv.ToString();
                    brush = new SolidBrush(NoteColor);
                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font, brush, point);
                }
                else if (name.Equals("asi"))
                {
                    // ASI is formatted with 0 decimals.
                    double asi = bars[barIndex].AccumulativeSwingIndex;
                    text = "ASI : " + Common.NumberHelper.FormatChineseUnit(asi, 0);
                    brush = new SolidBrush(AsiColor);
                    point = new PointF(textX, textY);
                    graphics.DrawString(text, font, brush, point);
                }
                else if (name.Equals("kdj"))
                {
                    // The three KDJ parameters label K, D and J in that order. minPeriod is the
                    // first of them.
                    int[] periods = KdjParams[chartKey];
                    string kText = periods[0].ToString();
                    string dText = periods[1].ToString();
                    string jText = periods[2].ToString();
                    paramText = kText + ", " + dText + ", " + jText + ", ";
                    minPeriod = periods[0];
                    double kValue = bars[barIndex].KdjK;
                    // A negative K hides all three KDJ entries. D and J are not checked on their
                    // own.
                    if (kValue >= 0)
                    {
                        text = "K ( " + kText + " ) : " + Common.NumberHelper.FormatChineseUnit(kValue, 0);
                        brush = new SolidBrush(BandColors[0]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        double dValue = bars[barIndex].KdjD;
                        double jValue = bars[barIndex].KdjJ;
                        text = "D ( " + dText + " ) : " + Common.NumberHelper.FormatChineseUnit(dValue, 0);
                        brush = new SolidBrush(BandColors[1]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "J ( " + jText + " ) : " + Common.NumberHelper.FormatChineseUnit(jValue, 0);
                        brush = new SolidBrush(BandColors[2]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
                else if (name.Equals("arbr"))
                {
                    int period = ArbrPeriod[chartKey];
                    paramText = period.ToString() + ", ";
                    minPeriod = period;
                    // AR and BR are indexes 0 and 1 of the array stored for this period. Both are
                    // hidden when the period has no entry on the bar.
                    if (bars[barIndex].N_arbr.ContainsKey(period))
                    {
                        double[] arbr = bars[barIndex].N_arbr[period];
                        double ar = arbr[0];
                        double br = arbr[1];
                        text = "AR ( " + period.ToString() + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(ar, 0);
                        brush = new SolidBrush(ArbrColors[0]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "BR ( " + period.ToString() + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(br, 0);
                        brush = new SolidBrush(ArbrColors[1]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("psy"))
                {
                    int[] periods = PsyPeriods[chartKey];
                    string psyText = periods[0].ToString();
                    string maText = periods[1].ToString();
                    paramText = psyText + ", " + maText + ", ";
                    // The warm-up is the PSY period plus the average period minus one. For
                    // example, 12 and 6 give 17.
                    minPeriod = periods[0] + periods[1] - 1;
                    double psyma = bars[barIndex].psyma;
                    // Both the PSY value for the first period and a non-negative PSYMA are needed,
                    // or neither entry is drawn.
                    if (bars[barIndex].PsyByPeriod.ContainsKey(periods[0]) && psyma >= 0)
                    {
                        double psy = bars[barIndex].PsyByPeriod[periods[0]];
                        text = "PSY ( " + psyText + " ) : " + Common.NumberHelper.FormatChineseUnit(psy, 1);
                        brush = new SolidBrush(PsyColors[0]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "PSYMA ( " + maText + " ) : " + Common.NumberHelper.FormatChineseUnit(psyma, 1);
                        brush = new SolidBrush(PsyColors[1]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
                else if (name.Equals("macd"))
                {
                    int[] periods = CycleRanges[chartKey];
                    string shortText = periods[0].ToString();
                    string longText = periods[1].ToString();
                    string signalText = periods[2].ToString();
                    paramText = shortText + ", " + longText + ", " + signalText + ", ";
                    // The warm-up is the long period plus the signal period minus one. For
                    // example, 12, 26 and 9 give 26 + 9 - 1 = 34. The short period is not counted.
                    minPeriod = periods[1] + periods[2] - 1;
                    double dif = bars[barIndex].MacdDif;
                    double dea = bars[barIndex].MacdDea;
                    double macd = bars[barIndex].macd;
                    // A MACD value of 1000000 or more hides the whole row. DIF and DEA are shown
                    // only when this check passes.
                    if (macd < 1000000)
                    {
                        text = "DIF ( " + shortText + ", " + longText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(dif, 1);
                        brush = new SolidBrush(GradeColors[0]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "DEA ( " + signalText + " ) : " + Common.NumberHelper.FormatChineseUnit(dea, 1);
                        brush = new SolidBrush(GradeColors[1]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "MACD : " + Common.NumberHelper.FormatChineseUnit(macd, 1);
                        if (macd >= 0)
                        {
                            brush = new SolidBrush(GradeColors[2]);
                        }
                        else
                        {
                            brush = new SolidBrush(GradeColors[3]);
                        }

                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("dma"))
                {
                    int[] periods = DmaPeriods[chartKey];
                    string shortText = periods[0].ToString();
                    string longText = periods[1].ToString();
                    string maText = periods[2].ToString();
                    paramText = shortText + ", " + longText + ", " + maText + ", ";
                    // The warm-up here uses the longer of the two periods plus the average period
                    // minus one. For example, 10, 50 and 10 give 50 + 10 - 1 = 59.
                    minPeriod = Common.NumberHelper.Max(periods[0], periods[1]) + periods[2] - 1;
                    double dif = bars[barIndex].dmadif;
                    double dma = bars[barIndex].DmaValue;
                    // Both DIF and DMA must be below 1000000 for either entry to appear.
                    if (dma < 1000000 && dif < 1000000)
                    {
                        text = "DIF ( " + shortText + "," + longText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(dif, 1);
                        brush = new SolidBrush(DmaColors[0]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "DMA ( " + maText + " ) : " + Common.NumberHelper.FormatChineseUnit(dma, 1);
                        brush = new SolidBrush(DmaColors[1]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
                else if (name.Equals("rsi"))
                {
                    // Follows the same pattern as the MA branch, with BorderColors chosen by slot.
                    int[] rsiPeriods = RsiPeriods[chartKey];
                    int count = rsiPeriods.Length;
                    for (int i = 0; i < count; i++)
                    {
                        int period = rsiPeriods[i];
                        if (period > 0)
                        {
                            paramText += period.ToString() + ", ";
                            if (minPeriod == 0)
                            {
                                minPeriod = period;
                            }
                            else if (period < minPeriod)
                            {
                                minPeriod = period;
                            }

                            if (bars[barIndex].RsiByPeriod.ContainsKey(period))
                            {
                                // The value shown is element 2 of the array stored for this
                                // period.
                                double value = bars[barIndex].RsiByPeriod[period][2];
                                text = "RSI ( " + period.ToString() + " ) : " +
                                            Common.NumberHelper.FormatChineseUnit(value, 1);
                                brush = new SolidBrush(BorderColors[i]);
                                point = new PointF(textX, textY);
                                graphics.DrawString(text, font, brush, point);
                                textX += (int)graphics.MeasureString(text, font).Width;
                                textX += 5;
                            }
                        }
                    }
                }
                else if (name.Equals("wr"))
                {
                    // WR, VR, CCI, ROC and ATR all take a single period, draw one entry, and skip
                    // it when the bar has no value for that period.
                    int period = WrPeriod[chartKey];
                    string periodText = period.ToString();
                    paramText = periodText + ", ";
                    minPeriod = period;
                    if (bars[barIndex].WrByPeriod.ContainsKey(period))
                    {
                        double value = bars[barIndex].WrByPeriod[period];
                        text = "WR ( " + periodText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(value, 0);
                        brush = new SolidBrush(ForeColor);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                    }
                }
                else if (name.Equals("vr"))
                {
                    // The VR period comes from DipCounts, and VR values are shown with 2 decimals.
                    int period = DipCounts[chartKey];
                    string periodText = period.ToString();
                    paramText = periodText + ", ";
                    minPeriod = period;
                    if (bars[barIndex].VrByPeriod.ContainsKey(period))
                    {
                        double value = bars[barIndex].VrByPeriod[period];
                        text = "VR ( " + periodText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(value, 2);
                        brush = new SolidBrush(SelectionColor);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
                else if (name.Equals("cci"))
                {
                    // CCI is shown with 1 decimal.
                    int period = CciPeriods[chartKey];
                    string periodText = period.ToString();
                    paramText = periodText + ", ";
                    minPeriod = period;
                    if (bars[barIndex].CciByPeriod.ContainsKey(period))
                    {
                        double value = bars[barIndex].CciByPeriod[period];
                        text = "CCI ( " + periodText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(value, 1);
                        brush = new SolidBrush(CciColor);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
                else if (name.Equals("roc"))
                {
                    // ROC is shown with 2 decimals.
                    int period = RocPeriods[chartKey];
                    string periodText = period.ToString();
                    paramText = periodText + ", ";
                    minPeriod = period;
                    if (bars[barIndex].RocByPeriod.ContainsKey(period))
                    {
                        double value = bars[barIndex].RocByPeriod[period];
                        text = "ROC ( " + periodText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(value, 2);
                        brush = new SolidBrush(CursorColor);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
                else if (name.Equals("atr"))
                {
                    // ATR is shown with 1 decimal.
                    int period = AtrPeriod[chartKey];
                    string periodText = period.ToString();
                    paramText = periodText + ", ";
                    minPeriod = period;
                    if (bars[barIndex].AtrByPeriod.ContainsKey(period))
                    {
                        double value = bars[barIndex].AtrByPeriod[period];
                        text = "ATR ( " + periodText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(value, 1);
                        brush = new SolidBrush(AtrColor);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
                else if (name.Equals("dmi"))
                {
                    int[] periods = DmiPeriods[chartKey];
                    string diText = periods[0].ToString();
                    string adxText = periods[1].ToString();
                    paramText = diText + ", " + adxText + ", ";
                    // The warm-up is the DI period plus the ADX period minus one. For example, 14
                    // and 6 give 19.
                    minPeriod = periods[0] + periods[1] - 1;
                    if (bars[barIndex].DmiByParams.ContainsKey(periods))
                    {
                        // The array keyed by the DMI parameters is read as the HDI, LDI, ADX and
                        // ADXR entries, in index order 0 to 3.
                        double[] dmi = bars[barIndex].DmiByParams[periods];
                        double pdi = dmi[0];
                        double mdi = dmi[1];
                        double adx = dmi[2];
                        double adxr = dmi[3];
                        text = "HDI ( " + diText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(pdi, 1);
                        brush = new SolidBrush(DmiColors[0]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "LDI ( " + diText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(mdi, 1);
                        brush = new SolidBrush(DmiColors[1]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "ADX ( " + adxText + " ) : " + Common.NumberHelper.FormatChineseUnit(adx, 1);
                        brush = new SolidBrush(DmiColors[2]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                        text = "ADXR ( " + adxText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(adxr, 1);
                        brush = new SolidBrush(DmiColors[3]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
                else if (name.Equals("bias"))
                {
                    // Follows the same pattern as the MA and RSI branches, reading N_bias and
                    // using BiasColors by slot.
                    int[] biasPeriods = BiasPeriods[chartKey];
                    int count = biasPeriods.Length;
                    for (int i = 0; i < count; i++)
                    {
                        int period = biasPeriods[i];
                        if (period > 0)
                        {
                            paramText += period.ToString() + ", ";
                            if (minPeriod == 0)
                            {
                                minPeriod = period;
                            }
                            else if (period < minPeriod)
                            {
                                minPeriod = period;
                            }

                            if (bars[barIndex].N_bias.ContainsKey(period))
                            {
                                double value = bars[barIndex].N_bias[period];
                                text = "BIAS ( " + period.ToString() + " ) : " +
                                            Common.NumberHelper.FormatChineseUnit(value, 2);
                                brush = new SolidBrush(BiasColors[i]);
                                point = new PointF(textX, textY);
                                graphics.DrawString(text, font, brush, point);
                                textX += (int)graphics.MeasureString(text, font).Width;
                                textX += 5;
                            }
                        }
                    }
                }
                else if (name.Equals("cr"))
                {
                    int period = CrossCounts[chartKey];
                    string periodText = period.ToString();
                    paramText = periodText + ", ";
                    // The warm-up is the CR period plus a fixed 14. For example, a period of 26
                    // gives 40.
                    minPeriod = period + 14;
                    double cr0 = bars[barIndex].CrLine0;
                    double cr1 = bars[barIndex].CrLine1;
                    double cr2 = bars[barIndex].CrLine2;
                    double cr3 = bars[barIndex].CrLine3;
                    // Each CR line is checked on its own and drawn only when it is zero or more. A
                    // missing line does not advance textX, so the lines after it shift left.
                    if (cr0 >= 0)
                    {
                        text = "CR0 ( " + periodText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(cr0, 0);
                        brush = new SolidBrush(CrColors[0]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                    }

                    if (cr1 >= 0)
                    {
                        text = "CR1 ( " + periodText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(cr1, 0);
                        brush = new SolidBrush(CrColors[1]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                    }

                    if (cr2 >= 0)
                    {
                        text = "CR2 ( " + periodText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(cr2, 0);
                        brush = new SolidBrush(CrColors[2]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font, brush, point);
                        textX += (int)graphics.MeasureString(text, font).Width;
                        textX += 5;
                    }

                    if (cr3 >= 0)
                    {
                        text = "CR3 ( " + periodText + " ) : " +
                                    Common.NumberHelper.FormatChineseUnit(cr3, 0);
                        brush = new SolidBrush(CrColors[3]);
                        point = new PointF(textX, textY);
                        graphics.DrawString(text, font,
                            brush, point);
                    }
                }
            }
        }
    }
}
