/*
 * Draws one symbol's overlay onto a chart panel's Graphics: trigger-price lines with lot labels, a
 * cost marker, reference dotted lines, the alert and chart-price lines with profit figures, one
 * dashed line per order in a list, distance-to-limit text and a yellow span marker.
 * DrawSymbolOverlay does everything in one pass, reading per-symbol values from the partial
 * class's keyed collections and turning prices into Y through YAtPrice. Labels share a
 * left-to-right cursor, labelX, which each block moves past what it drew, so later labels sit to
 * the right of earlier ones. The blocks must run in the order written: buyLabelX, sellLabelX and
 * labelWidth, set early, are read by later blocks.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System;
using Common;

namespace TechnicalIndicators
{
    partial class IndicatorCalculator
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into its callers. All positions come
        /// from the panel sizes on CTPUI.FormChart and the symbol's PanelTop; drawing happens
        /// straight onto graphics, in the order the blocks appear.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void DrawSymbolOverlay(string symbol, string orderKey, Graphics graphics)
        {
            // Empty label means "nothing to draw" for the trigger blocks; each block rebuilds it
            // before use.
            string label = string.Empty;
            // Widest label in the current column, used to advance labelX once per column, not once
            // per label.
            int labelWidth = 0;
            // Shared x cursor for labels. It starts 30 px in and only ever grows during the call.
            int labelX = 30;
            // Reused for every line drawn; each block assigns it before reading it.
            int lineY;
            System.Drawing.Font font = new System.Drawing.Font("Arial", 9);
            // Height of the price area. The alt layout keeps its own height per symbol.
            int areaHeight;
            if
            (
                (IsAltLayout[symbol] == false)
            )

            {
                areaHeight = PriceAreaHeight[symbol];
            }
            else
            {
                areaHeight = AltPriceAreaHeight[symbol];
            }
            // The panel's top edge in pixels. Lines are drawn only strictly between panelTop and
            // panelTop + areaHeight.
            int panelTop = (PanelTop[symbol]);
            int leftMargin = (CTPUI.FormChart.leftMargin);
            int bottomMargin = (CTPUI.FormChart.bottomMargin);
            int panelWidth = (CTPUI.FormChart.panelWidth);
            // Price step. BuyTrigger, CloseBarIndexes and BarIndexes hold counts of this step; for
            // example, 3500 steps times 0.2 gives a price of 700.
            double unitSize = (UnitSize[symbol]);
            int buyTrigger = (BuyTrigger[symbol]);
            int buyLots = (BuyLots[symbol]);
            int coverLots = (CoverLots[symbol]);
            int closeBarIndex = (CloseBarIndexes[symbol]);
            int shortLots = (ShortLots[symbol]);
            int roundCount = (RoundCounts[symbol]);
            // buyLabelX and sellLabelX record where the buy and sell trigger labels end, so the
            // later profit figures can be written just after them.
            int buyLabelX = labelX;
            int sellLabelX = labelX;
            // A trigger of 0 or less means no buy-side trigger, so nothing is drawn and labelX
            // stays at 30.
            if
            (
                (buyTrigger > 0)
            )

            {
                // The price is buyTrigger × unitSize, written with as many decimals as unitSize
                // has.
                label = NumberHelper.MatchDecimalPlaces(NumberHelper.Multiply(unitSize, buyTrigger), unitSize);
                if
                (
                    (buyLots > 0)
                )

                {
                    // Adds the open lot count after the price text.
                    label = label + " 开" + buyLots.ToString();
                }
                if
                (
                    (coverLots > 0)
                )

                {
                    // Adds the close (平) lot count when there is one.
                    label = label + " 平" + coverLots.ToString();
                }
                // The label always holds at least the price text here, so this test passes
                // whenever the outer test did.
                if
                (
                    (!label.Equals(string.Empty))
                )

                {
                    SolidBrush buyBrush = (new SolidBrush(BuyColor));
                    Pen buyPen = (new Pen(BuyColor, 1));
                    // Y of the trigger price on this symbol's scale.
                    lineY = YAtPrice(symbol, unitSize * buyTrigger);
                    // The solid line is drawn only when the price lies inside the visible price
                    // area. The label is still drawn when it does not, pinned to an edge.
                    if
                    (
                        (lineY > panelTop) && (lineY < (panelTop + areaHeight))
                    )

                    {
                        graphics.DrawLine(buyPen, leftMargin, lineY, panelWidth, lineY);
                    }
                    // Pins the label inside the panel. Above the top, it goes 1 px below panelTop.
                    // Near the bottom it stops 17 px above the bottom margin's end. With panelTop
                    // 20, areaHeight 300 and bottomMargin 30, any Y of 334 or more becomes 333.
                    if
                    (
                        (lineY <= panelTop)
                    )

                    {
                        lineY = panelTop + 1;
                    }
                    else if (lineY >= (panelTop + areaHeight + bottomMargin - 16))
                    {
                        lineY = ((panelTop + areaHeight) + bottomMargin) - 17;
                    }
                    // Trigger labels sit 2 px below their line, at the fixed left column, not at
                    // the moving labelX.
                    PointF buyPoint = (new PointF(labelX, lineY + 2));
                    graphics.DrawString(label, font, buyBrush, buyPoint);
                    // Measures the label so the profit figure and the column advance can skip over
                    // it.
                    SizeF buySize = (graphics.MeasureString(label, font));
                    int buyWidth = ((int)buySize.Width);
                    // Example: a 30 px start and an 80 px label give buyLabelX 114.
                    buyLabelX += buyWidth + 4;
                    // The buy label sets the column width first; the sell label can widen it.
                    labelWidth = buyWidth;
                }
            }
            // The sell-side trigger does the same as the buy side, using CloseBarIndexes as its
            // step count with ShortLots and RoundCounts as the lot counts.
            if
            (
                (closeBarIndex > 0)
            )

            {
                // Price = closeBarIndex × unitSize, with unitSize's decimal places.
                label = NumberHelper.MatchDecimalPlaces(NumberHelper.Multiply(unitSize, closeBarIndex), unitSize);
                if
                (
                    (shortLots > 0)
                )

                {
                    label = label + " 开" + shortLots.ToString();
                }
                if
                (
                    (roundCount > 0)
                )

                {
                    label = label + " 平" + roundCount.ToString();
                }
                if
                (
                    (!label.Equals(string.Empty))
                )

                {
                    SolidBrush sellBrush = (new SolidBrush(SellColor));
                    Pen sellPen = (new Pen(SellColor, 1));
                    // Both trigger labels start at x 30, so they share one column even if their Y
                    // values are close.
                    lineY = YAtPrice(symbol, unitSize * closeBarIndex);
                    if
                    (
                        (lineY > panelTop) && (lineY < (panelTop + areaHeight))
                    )

                    {
                        graphics.DrawLine(sellPen, leftMargin, lineY, panelWidth, lineY);
                    }
                    if
                    (
                        (lineY <= panelTop)
                    )

                    {
                        lineY = panelTop + 1;
                    }
                    else if (lineY >= (panelTop + areaHeight + bottomMargin - 16))
                    {
                        lineY = ((panelTop + areaHeight) + bottomMargin) - 17;
                    }
                    PointF sellPoint = (new PointF(labelX, lineY + 2));
                    graphics.DrawString(label, font, sellBrush, sellPoint);
                    SizeF sellSize = (graphics.MeasureString(label, font));
                    int sellWidth = ((int)sellSize.Width);
                    // Gives the end of the sell label for the cash-line profit text further down.
                    sellLabelX += sellWidth + 4;
                    // Keeps the wider of the two trigger labels. For example, buy 80 and sell 95
                    // give 95.
                    if
                    (
                        (sellWidth > labelWidth)
                    )

                    {
                        labelWidth = sellWidth;
                    }
                }
            }
            // Moves the cursor past the trigger column only if a trigger label was drawn: 30 + 95
            // + 4 = 129 in the example above.
            if
            (
                (labelWidth > 0)
            )

            {
                labelX += labelWidth + 4;
            }
            // Resets the width so the alert/chart column measures only its own labels.
            labelWidth = 0;
            // Only this collection is checked with ContainsKey before it is read; the others are
            // indexed by symbol directly.
            if
            (
                (AverageCostPrice.ContainsKey(symbol)) && (AverageCostPrice[symbol] > 0)
            )

            {
                // The average cost is a real price, not a step count, so it goes to YAtPrice
                // unscaled.
                lineY = YAtPrice(symbol, AverageCostPrice[symbol]);
                Pen costPen = (new Pen(Color.Gray, 1));
                // Gray dotted line over the rightmost third of the panel: a 2 px dot every 4 px.
                // With a panelWidth of 900, dots run from x 600 to 896.
                for
                (
                    int dashX = ((2 * panelWidth) / 3);
                    (dashX < panelWidth);
                    dashX += 4
                )
                {
                    graphics.DrawLine(costPen, dashX, lineY, (dashX + 1), lineY);
                }
            }
            // BarIndexes is a step count. It draws a full-width dotted line from x 0 in the buy
            // colour.
            if
            (
                (BarIndexes[symbol] > 0)
            )

            {
                lineY = YAtPrice(symbol, unitSize * BarIndexes[symbol]);
                Pen barPen = (new Pen(BuyColor, 1));
                for
                (
                    int dashX = 0;
                    (dashX < panelWidth);
                    dashX += 4
                )
                {
                    graphics.DrawLine(barPen, dashX, lineY, (dashX + 1), lineY);
                }
            }
            // SegmentIndexes draws the same kind of full-width dotted line, in the sell colour.
            if
            (
                (SegmentIndexes[symbol] > 0)
            )

            {
                lineY = YAtPrice(symbol, unitSize * SegmentIndexes[symbol]);
                Pen segmentPen = (new Pen(SellColor, 1));
                for
                (
                    int dashX = 0;
                    (dashX < panelWidth);
                    dashX += 4
                )
                {
                    graphics.DrawLine(segmentPen, dashX, lineY, (dashX + 1), lineY);
                }
            }
            // alertY stays 0 when no alert line is drawn. The chart-label placement below reads
            // that as "no alert to avoid".
            int alertY = 0;
            double alertPrice;
            double chartPrice;
            // AutoQuotaEnabled picks both prices: the primary bid and DeltaValues when set,
            // otherwise LongCost and GammaValues. The same flag later picks the lot counts and the
            // order list.
            if
            (
                (AutoQuotaEnabled[symbol])
            )

            {
                alertPrice = PrimaryBidPrice[symbol];
                chartPrice = DeltaValues[symbol];
            }
            else
            {
                alertPrice = LongCost[symbol];
                chartPrice = GammaValues[symbol];
            }
            // A price of 0 or less turns off the whole alert block, including its cash-line profit
            // figure.
            if
            (
                (alertPrice > 0)
            )

            {
                SolidBrush alertBrush = (new SolidBrush(AlertColor));
                Pen alertPen = (new Pen(AlertColor, 1));
                alertY = YAtPrice(symbol, alertPrice);
                // Dashed line of 4 px dashes every 8 px, from the left margin to the right edge,
                // drawn only when inside the price area.
                if
                (
                    (alertY > panelTop) && (alertY < (panelTop + areaHeight))
                )

                {
                    for
                    (
                        int dashX = leftMargin;
                        (dashX < panelWidth);
                        dashX += 8
                    )
                    {
                        graphics.DrawLine(alertPen, dashX, alertY, (dashX + 4), alertY);
                    }
                }
                // The lot count follows the same AutoQuotaEnabled choice as the price.
                int alertLots;
                if
                (
                    (AutoQuotaEnabled[symbol])
                )

                {
                    alertLots = CloseSellVolume[symbol];
                }
                else
                {
                    alertLots = LongPosition[symbol];
                }
                // Text is the price rounded to a multiple of unitSize, then "×", the lots and "手".
                label = (((NumberHelper.RoundToMultiple(alertPrice, unitSize) + ("×" + alertLots.ToString())) + "手"));
                // Lots above DealSizes add a warning with the excess. For example, 5 lots against
                // a deal size of 3 adds "超2手!!!".
                int overLots = (alertLots - DealSizes[symbol]);
                if
                (
                    (overLots > 0)
                )

                {
                    label = (label + ("　超" + overLots.ToString() + "手!!!"));
                }
                // The same edge pinning as the trigger labels, so a price off-screen still shows
                // its label at the top or bottom.
                if
                (
                    (alertY <= panelTop)
                )

                {
                    alertY = panelTop + 1;
                }
                else if (alertY >= (panelTop + areaHeight + bottomMargin - 16))
                {
                    alertY = ((panelTop + areaHeight) + bottomMargin) - 17;
                }
                // The alert label sits 2 px above its line, unlike the trigger labels, which sit
                // below theirs.
                SizeF alertSize = graphics.MeasureString(label, font);
                // The label x is labelX, kept between leftMargin and the free width left after the
                // label; the alert, chart-price and order labels all place themselves this way.
                PointF alertPoint = (new PointF(Min(labelX, NumberHelper.Max(leftMargin, panelWidth - (int)alertSize.Width)), alertY - 2));
                graphics.DrawString(label, font, alertBrush, alertPoint);
                SizeF alertDrawnSize = (graphics.MeasureString(label, font));
                // The alert label's width opens the new column that the chart-price label may
                // widen.
                labelWidth = ((int)alertDrawnSize.Width);
                // When a chart price follows, that block moves labelX, so that it can decide
                // whether its label shares this column.
                if
                (
                    (chartPrice <= 0)
                )

                {
                    labelX += labelWidth + 4;
                }
                // CashValues > 0 adds a dark red line and a profit figure, and only when an alert
                // price exists.
                if
                (
                    (CashValues[symbol] > 0)
                )

                {
                    lineY = YAtPrice(symbol, CashValues[symbol]);
                    Pen cashPen = (new Pen(Color.DarkRed, 1));
                    // It spans from x 0 to BarCenterShift pixels short of the right edge.
                    graphics.DrawLine(cashPen, 0, lineY, panelWidth - BarCenterShift[symbol], lineY);
                    // The close price is rebuilt from closeBarIndex, the same price as the sell
                    // trigger line.
                    double closePrice = NumberHelper.Multiply(unitSize, closeBarIndex);
                    lineY = YAtPrice(symbol, closePrice);
                    if
                    (
                        (lineY > panelTop) && (lineY < (panelTop + areaHeight))
                    )

                    {
                        graphics.DrawLine(cashPen, leftMargin, lineY, panelWidth, lineY);
                    }
                    if
                    (
                        (lineY <= panelTop)
                    )

                    {
                        lineY = panelTop + 1;
                    }
                    else if (lineY >= (panelTop + areaHeight + bottomMargin - 16))
                    {
                        lineY = ((panelTop + areaHeight) + bottomMargin) - 17;
                    }
                    // The figure is written just right of the sell trigger label, or at x 30 if
                    // that label was not drawn.
                    PointF closePoint = (new PointF(sellLabelX, lineY + 2));
                    // (close − alert) × contract multiplier × roundCount, rounded half-to-even by
                    // Math.Round. For example, (3510 − 3500) × 10 × 2 prints 200.
                    graphics.DrawString(Math.Round((closePrice - alertPrice) * ContractMultiplier[symbol] * roundCount).ToString(), font, Brushes.White, closePoint);
                }
            }
            // The chart-price block mirrors the alert block in ChartLineColor, with CloseBuyVolume
            // or BuyVolume as the lots.
            if
            (
                (chartPrice > 0)
            )

            {
                SolidBrush chartBrush = (new SolidBrush(ChartLineColor));
                Pen chartPen = (new Pen(ChartLineColor, 1));
                int chartY = YAtPrice(symbol, chartPrice);
                if
                (
                    (chartY > panelTop) && (chartY < (panelTop + areaHeight))
                )

                {
                    for
                    (
                        int dashX = leftMargin;
                        (dashX < panelWidth);
                        dashX += 8
                    )
                    {
                        graphics.DrawLine(chartPen, dashX, chartY, (dashX + 4), chartY);
                    }
                }
                int chartLots;
                if
                (
                    (AutoQuotaEnabled[symbol])
                )

                {
                    chartLots = CloseBuyVolume[symbol];
                }
                else
                {
                    chartLots = BuyVolume[symbol];
                }
                // The label is built like the alert label, with the same over-deal-size warning
                // against DealSizes.
                label = (((NumberHelper.RoundToMultiple(chartPrice, unitSize) + ("×" + chartLots.ToString())) + "手"));
                int overChartLots = (chartLots - DealSizes[symbol]);
                if
                (
                    (overChartLots > 0)
                )

                {
                    label = (label + ("　超" + overChartLots.ToString() + "手!!!"));
                }
                if
                (
                    (chartY <= panelTop)
                )

                {
                    chartY = panelTop + 1;
                }
                else if (chartY >= (panelTop + areaHeight + bottomMargin - 16))
                {
                    chartY = ((panelTop + areaHeight) + bottomMargin) - 17;
                }
                // Both Y values are already pinned. If there is no alert label, or the two are
                // more than 11 px apart, the chart label shares the alert's column. For example,
                // alertY 200 and chartY 215 differ by 15, so the column is shared.
                if
                (
                    (alertY <= 0) || (NumberHelper.GetAbsoluteInt(chartY - alertY) > 11)
                )

                {
                    SizeF chartSize = (graphics.MeasureString(label, font));
                    int chartWidth = ((int)chartSize.Width);
                    // The same x clamp as the alert label, so the two line up in one column.
                    PointF chartPoint = (new PointF(Min(labelX, NumberHelper.Max(leftMargin, panelWidth - chartWidth)), chartY - 2));
                    graphics.DrawString(label, font, chartBrush, chartPoint);
                    if
                    (
                        (chartWidth > labelWidth)
                    )

                    {
                        // The column advances by the wider of the alert and chart labels.
                        labelWidth = chartWidth;
                    }
                    labelX += labelWidth + 4;
                }
                else
                {
                    // Labels 11 px or closer would overlap, so the cursor first skips the alert
                    // label and then places the chart label to its right. With alertY 200 and
                    // chartY 205, the labels end up side by side.
                    labelX += labelWidth + 4;
                    SizeF shiftedSize = (graphics.MeasureString(label, font));
                    int shiftedWidth = ((int)shiftedSize.Width);
                    PointF shiftedPoint = (new PointF(Min(labelX, NumberHelper.Max(leftMargin, panelWidth - shiftedWidth)), chartY - 2));
                    graphics.DrawString(label, font, chartBrush, shiftedPoint);
                    // Then skips the chart label itself.
                    labelX += shiftedWidth + 4;
                }
                // CoverPrice > 0 adds a dark green line and a profit figure, mirroring the cash
                // line and reading only in this block.
                if
                (
                    (CoverPrice[symbol] > 0)
                )

                {
                    lineY = YAtPrice(symbol, CoverPrice[symbol]);
                    Pen coverPen = (new Pen(Color.DarkGreen, 1));
                    graphics.DrawLine(coverPen, 0, lineY, panelWidth - BarCenterShift[symbol], lineY);
                    // The open price is rebuilt from buyTrigger, matching the buy trigger line.
                    double openPrice = NumberHelper.Multiply(unitSize, buyTrigger);
                    lineY = YAtPrice(symbol, openPrice);
                    if
                    (
                        (lineY > panelTop) && (lineY < (panelTop + areaHeight))
                    )

                    {
                        graphics.DrawLine(coverPen, leftMargin, lineY, panelWidth, lineY);
                    }
                    if
                    (
                        (lineY <= panelTop)
                    )

                    {
                        lineY = panelTop + 1;
                    }
                    else if (lineY >= (panelTop + areaHeight + bottomMargin - 16))
                    {
                        lineY = ((panelTop + areaHeight) + bottomMargin) - 17;
                    }
                    // The figure is written just right of the buy trigger label.
                    PointF openPoint = (new PointF(buyLabelX, lineY + 2));
                    // (chart − open) × contract multiplier × coverLots, rounded half-to-even.
                    graphics.DrawString(Math.Round((chartPrice - openPrice) * ContractMultiplier[symbol] * coverLots).ToString(), font, Brushes.White, openPoint);
                }
            }
            // Each order label below is measured alone, so the width restarts at 0.
            labelWidth = 0;
            // Orders are looked up by orderKey, not symbol: the long-order list when
            // AutoQuotaEnabled, otherwise FinishedOrders.
            List<CTPUI.Order> orders;
            if
            (
                (AutoQuotaEnabled[symbol])
            )

            {
                orders = LongOrdersByContract[orderKey];
            }
            else
            {
                orders = FinishedOrders[orderKey];
            }
            int orderCount = (orders.Count());
            // Each order gets its own dashed line and a label placed right of the previous one, so
            // labels march rightward until the clamp holds them at the right edge.
            for
            (
                int index = 0;
                (index < orderCount);
                index++
            )

            {
                // Positive Direction means buy (买) and negative means sell (卖). OrderType 1 reads
                // 开, anything else 平. The quantity shown is Unfilled.
                if
                (
                    orders[index].Direction > 0
                )

                {
                    if
                    (
                        orders[index].OrderType == 1
                    )

                    {
                        label = (((("买开 " + NumberHelper.MatchDecimalPlaces(orders[index].Price, unitSize)) + "×" + orders[index].Unfilled.ToString()) + "手"));
                    }
                    else
                    {
                        label = (((("买平 " + NumberHelper.MatchDecimalPlaces(orders[index].Price, unitSize)) + "×" + orders[index].Unfilled.ToString()) + "手"));
                    }
                }
                else if
                (
                    orders[index].Direction < 0
                )

                {
                    if
                    (
                        orders[index].OrderType == 1
                    )

                    {
                        label = (((("卖开 " + NumberHelper.MatchDecimalPlaces(orders[index].Price, unitSize)) + "×" + orders[index].Unfilled.ToString()) + "手"));
                    }
                    else
                    {
                        label = (((("卖平 " + NumberHelper.MatchDecimalPlaces(orders[index].Price, unitSize)) + "×" + orders[index].Unfilled.ToString()) + "手"));
                    }
                }
                else
                {
                    // Direction 0 gives an empty label, but the line is still drawn and labelX
                    // still moves by the measured width plus 4.
                    label = string.Empty;
                }
                SolidBrush orderBrush = (new SolidBrush(OrderMarkerColor));
                Pen orderPen = (new Pen(OrderMarkerColor, 1));
                // Order prices are real prices, passed unscaled.
                lineY = YAtPrice(symbol, orders[index].Price);
                if
                (
                    (lineY > panelTop) && (lineY < (panelTop + areaHeight))
                )

                {
                    for
                    (
                        int dashX = leftMargin;
                        (dashX < panelWidth);
                        dashX += 8
                    )
                    {
                        graphics.DrawLine(orderPen, dashX, lineY, (dashX + 4), lineY);
                    }
                }
                // Pins the label the same way as the other labels.
                if
                (
                    (lineY <= panelTop)
                )

                {
                    lineY = panelTop + 1;
                }
                else if (lineY >= (panelTop + areaHeight + bottomMargin - 16))
                {
                    lineY = ((panelTop + areaHeight) + bottomMargin) - 17;
                }
                SizeF orderSize = (graphics.MeasureString(label, font));
                labelWidth = ((int)orderSize.Width);
                // Places the label at labelX, clamped between leftMargin and panelWidth minus its
                // width, 2 px above the line.
                PointF orderPoint = (new PointF(Min(labelX, NumberHelper.Max(leftMargin, panelWidth - labelWidth)), lineY - 2));
                graphics.DrawString(label, font, orderBrush, orderPoint);
                labelX += labelWidth + 4;
            }
            // Distance-to-limit text appears only in live, alt-layout charts whose upper limit is
            // known.
            if
            (
                (IsBacktest == false) && (IsAltLayout[symbol]) && (UpperLimitPrice[symbol] > 0)
            )

            {
                double upperLimit = UpperLimitPrice[symbol];
                double lowerLimit = LowerLimitPrice[symbol];
                double askPrice = AskPrice[symbol];
                double askPrice2 = BidPrice[symbol];
                // Needs both limits positive and both quotes non-negative. A zero quote is
                // replaced by a limit so the count still has a value.
                if
                (
                    (upperLimit > 0) && (lowerLimit > 0) && (askPrice >= 0) && (askPrice2 >= 0)
                )

                {
                    // Only one quote is replaced: if AskPrice is 0, BidPrice is left as it is even
                    // if it is also 0.
                    if
                    (
                        (askPrice == 0)
                    )

                    {
                        askPrice = upperLimit;
                    }
                    else if (askPrice2 == 0)
                    {
                        askPrice2 = lowerLimit;
                    }
                    // The upper-limit text goes in the top-left corner of the control.
                    PointF limitPoint = (new PointF(2, 2));
                    // Steps from BidPrice up to the upper limit. Convert.ToInt32 rounds to the
                    // nearest integer, ties to even. For example, (3600 − 3590) / 1 gives 10.
                    int ticks = System.Convert.ToInt32((upperLimit - askPrice2) / unitSize);
                    // More than 10 steps away is shown in silver. 1 to 10 steps is red, and 0 or
                    // less says the limit is reached (已涨停).
                    if
                    (
                        (ticks > 10)
                    )

                    {
                        graphics.DrawString((("差 " + ticks.ToString()) + " 跳涨停"), font, Brushes.Silver, limitPoint);
                    }
                    else if (ticks <= 0)
                    {
                        graphics.DrawString("已涨停", font, Brushes.Red, limitPoint);
                    }
                    else
                    {
                        graphics.DrawString((("差 " + ticks.ToString()) + " 跳涨停"), font, Brushes.Red, limitPoint);
                    }
                    // The lower-limit text sits 45 px above the bottom of the alt price area plus
                    // the bottom margin.
                    limitPoint = (new PointF(2, panelTop + AltPriceAreaHeight[symbol] + CTPUI.FormChart.bottomMargin - 45));
                    // Steps from AskPrice down to the lower limit, with the same 10-step colour
                    // bands in GreenYellow.
                    ticks = System.Convert.ToInt32((askPrice - lowerLimit) / unitSize);
                    if
                    (
                        (ticks > 10)
                    )

                    {
                        graphics.DrawString((("差 " + ticks.ToString()) + " 跳跌停"), font, Brushes.Silver, limitPoint);
                    }
                    else if (ticks <= 0)
                    {
                        graphics.DrawString("已跌停", font, Brushes.GreenYellow, limitPoint);
                    }
                    else
                    {
                        graphics.DrawString((("差 " + ticks.ToString()) + " 跳跌停"), font, Brushes.GreenYellow, limitPoint);
                    }
                }
            }
            // A marker scale of 0 or less turns off the yellow span marker.
            double markerScale = MarkerScale[symbol];
            if
            (
                (markerScale > 0)
            )

            {
                int markerStartY = 0;
                int markerEndY = 0;
                // Set only when one of the three placement cases below picks a start and end Y.
                bool hasMarker = false;
                int markerX;
                if
                (
                    (IsAltLayout[symbol])
                )

                {
                    // In the alt layout the marker sits 20 px right of AltLabelX, or 40 px left of
                    // it when that would come within 5 px of the right edge.
                    markerX = AltLabelX[symbol] + 20;
                    if
                    (
                        (markerX >= panelWidth - 5)
                    )

                    {
                        markerX = AltLabelX[symbol] - 40;
                    }
                    // Length in pixels = AltMarkerOffsetRatio × markerScale, rounded by
                    // Convert.ToInt32.
                    int altLength = System.Convert.ToInt32(AltMarkerOffsetRatio[symbol] * markerScale);
                    // A lower marker price draws the span upward from its Y. Failing that, an
                    // upper marker price draws it downward.
                    if
                    (
                        (AltLowerMarkerPrice[symbol] > 0)
                    )

                    {
                        markerStartY = YAtPrice(symbol, AltLowerMarkerPrice[symbol]);
                        markerEndY = markerStartY - altLength;
                        hasMarker = true;
                    }
                    else if (AltUpperMarkerPrice[symbol] > 0)
                    {
                        markerStartY = YAtPrice(symbol, AltUpperMarkerPrice[symbol]);
                        markerEndY = markerStartY + altLength;
                        hasMarker = true;
                    }
                    else if (altLength < AltPriceAreaHeight[symbol])
                    {
                        int halfArea = System.Convert.ToInt32((0.5d) * AltPriceAreaHeight[symbol]);
                        int halfLength = System.Convert.ToInt32((0.5d) * AltMarkerOffsetRatio[symbol] * markerScale);
                        markerStartY = halfArea + halfLength;
                        markerEndY = markerStartY - altLength;
                        hasMarker = true;
                    }
                }
                else
                {
                    // In the normal layout x = panelWidth − 10 × BarCenterShift, kept at 5 or
                    // more. For example, 800 − 10 × 6 gives 740.
                    markerX = (panelWidth - 10 * BarCenterShift[symbol]);
                    if
                    (
                        (markerX <= 5)
                    )

                    {
                        markerX = 5;
                    }
                    // Same three cases as the alt layout, using HedgeValues for the length and
                    // ImpactValues / DepthValues for the anchor prices.
                    int hedgeLength = System.Convert.ToInt32(HedgeValues[symbol] * markerScale);
                    if
                    (
                        (ImpactValues[symbol] > 0)
                    )

                    {
                        markerStartY = YAtPrice(symbol, ImpactValues[symbol]);
                        markerEndY = markerStartY - hedgeLength;
                        hasMarker = true;
                    }
                    else if (DepthValues[symbol] > 0)
                    {
                        markerStartY = YAtPrice(symbol, DepthValues[symbol]);
                        markerEndY = markerStartY + hedgeLength;
                        hasMarker = true;
                    }
                    else if (hedgeLength < PriceAreaHeight[symbol])
                    {
                        int halfArea = System.Convert.ToInt32((0.5d) * PriceAreaHeight[symbol]);
                        int halfLength = System.Convert.ToInt32((0.5d) * HedgeValues[symbol] * markerScale);
                        markerStartY = halfArea + halfLength;
                        markerEndY = markerStartY - hedgeLength;
                        hasMarker = true;
                    }
                }
                if
                (
                    (hasMarker)
                )

                {
                    // A 2 px vertical span with 1 px ticks, 10 px wide, at both ends.
                    Pen Yellow2 = (new Pen(Color.Yellow, 2));
                    graphics.DrawLine(Yellow2, markerX, markerStartY, markerX, markerEndY);
                    Pen Yellow1 = (new Pen(Color.Yellow, 1));
                    graphics.DrawLine(Yellow1, markerX - 5, markerStartY, markerX + 5, markerStartY);
                    graphics.DrawLine(Yellow1, markerX - 5, markerEndY, markerX + 5, markerEndY);
                    // Text goes below whichever end is higher on screen (the smaller Y), whichever
                    // way the span was drawn.
                    int markerTop = markerStartY;
                    if
                    (
                        (markerEndY < markerTop)
                    )

                    {
                        markerTop = markerEndY;
                    }
                    PointF symbolPoint = (new PointF(markerX + 3, markerTop + 5));
                    graphics.DrawString(symbol, font, Brushes.Yellow, symbolPoint);
                    PointF valuePoint = (new PointF(markerX + 3, markerTop + 20));
                    // The value is markerScale × contract multiplier × DealSizes, rounded to a
                    // whole number. For example, 0.5 × 10 × 4 gives 20.
                    graphics.DrawString((NumberHelper.RoundDouble(markerScale * ContractMultiplier[symbol] * DealSizes[symbol], 0).ToString()), font, Brushes.OrangeRed, valuePoint);
                }
            }
        }
    }
}
