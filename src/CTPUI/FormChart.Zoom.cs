/*
 * Handles zooming, pane layout and cursor read-outs for the form's three chart panes. Each pane
 * index from 0 to 2 is mapped through IndicatorCalculator.InstrumentCodes to an instrument key,
 * and all pane state shared with IndicatorCalculator is stored under that key: bar width, visible
 * range, area heights and the layout flag. The zoom buttons change BarWidth.
 * RecalculateVisibleRange then works out the bar count and start index from the drawing width,
 * keeping VisibleEnd fixed. After that the price and indicator ranges are recomputed and
 * RefreshSymbol repaints. RedrawPanel runs the full sequence for one pane: visible range, height
 * split, then every scale.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
    /// <summary>
    /// 描述：显示图形的窗体
    /// </summary>
    public partial class FormChart : Form
    {
        /// <summary>
        /// 重新计算并刷新指定窗格
        /// </summary>
        /// <param name="a"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RedrawPanel(int a)
        {
            // A pane with no contract name is treated as empty, so nothing is recalculated or
            // repainted for it.
            string commodity = IndicatorCalculator.ContractNames[a];
            if (string.IsNullOrEmpty(commodity))
            {
                return;
            }

            // The contract name only gates the work; every per-pane dictionary below is keyed by
            // the instrument code.
            string index = IndicatorCalculator.InstrumentCodes[a];
            // Geometry is settled first, in this order: visible range, then indicator heights,
            // then the layout heights. Only after that do the price, indicator, volume and
            // secondary scales get recomputed.
            RecalculateVisibleRange(index);
            divideBarsPanel(a);
            LayoutPanel(a);
            // Each indicator listed for this instrument gets its own range, in the order of
            // IndicatorNames.
            IndicatorCalculator.ComputePriceRange(index);
            for (int i = 0; i < IndicatorCalculator.IndicatorCounts[index]; ++i)
            {
                string line = IndicatorCalculator.IndicatorNames[index][i];
                IndicatorCalculator.ComputeIndicatorRange(index, line);
            }

            IndicatorCalculator.ComputeVolumeScale(index);
            IndicatorCalculator.ComputeSecondaryScale(index);
            // The detail update is skipped while no instrument has been made current by a zoom
            // button press.
            if (!string.IsNullOrEmpty(IndicatorCalculator.FirstInstrumentCode))
            {
                NotifyDetailUpdate();
            }

            UpdateCloseProfitLabel(a);
            // The float profit is refreshed from the instrument's current ask and bid prices and
            // volumes. The final false is passed through unchanged.
            UpdateFloatProfit(a, IndicatorCalculator.AskPrice[index], IndicatorCalculator.BidPrice[index], IndicatorCalculator.AskVolume[index], IndicatorCalculator.BidVolume[index], false);
            UpdateLotLabels(a);
            LoadCodeImages(a);
            IndicatorCalculator.RefreshSymbol(a);

            // Only pane 0 drives the value hints in the upper-left corner of the main and sub
            // charts.
            if (0 == a)
            {
                //刷新主图副图的左上角显示值
                UpdateModifierHints();
            }
        }
        /// <summary>
        /// 依据K线宽度重设可见K线数量和开始位置索引
        /// </summary>
        /// <param name="a"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RecalculateVisibleRange(string a)
        {
            // Instruments without a VisibleBarCount entry are skipped. The remaining dictionaries
            // are read directly and must already hold the key.
            if (!IndicatorCalculator.VisibleBarCount.ContainsKey(a))
            {
                return;
            }

            //设置每根K线占据的宽度
            IndicatorCalculator.BarCenterShift[a] = (int)Math.Ceiling(IndicatorCalculator.BarWidth[a] * 1.4d);
            //根据柱状图宽度计算可见柱状图数量
            IndicatorCalculator.VisibleBarCount[a] = (diagramWidth - diagramWidth % IndicatorCalculator.BarCenterShift[a]) / IndicatorCalculator.BarCenterShift[a];
            // The slot width is ceil(BarWidth × 1.4) and the count is the whole number of slots
            // that fit in diagramWidth. For example, width 5 gives slot 7, and 800 pixels give
            // (800 − 2) / 7 = 114 bars. At least two bars are always kept.
            if (IndicatorCalculator.VisibleBarCount[a] < 2)
            {
                IndicatorCalculator.VisibleBarCount[a] = 2;
            }
            //按可见柱状图数量设置显示的第一个柱状图的索引
            IndicatorCalculator.VisibleStart[a] = IndicatorCalculator.VisibleEnd[a] - IndicatorCalculator.VisibleBarCount[a] + 1;
            // The window is anchored on VisibleEnd, so zooming grows or shrinks it to the left.
            // For example, end 500 with 114 bars starts at 387. End 50 would give −63, which is
            // clamped to the first bar.
            if (IndicatorCalculator.VisibleStart[a] < 0)
            {
                IndicatorCalculator.VisibleStart[a] = 0;
            }
        }
        /// <summary>
        /// 计算窗格中每个副图指标的高度和主图的高度
        /// </summary>
        /// <param name="index">副表指标所在窗格的索引（指标0、指标1、指标2）</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void divideBarsPanel(int index)
        {
            // The height split is kept per instrument. An empty pane leaves the stored heights
            // unchanged.
            string a = IndicatorCalculator.InstrumentCodes[index];
            if (string.IsNullOrEmpty(a))
            {
                return;
            }

            // With no indicators, the price area takes the whole height below PanelTop and above
            // bottomMargin. The early return skips the topMarginInd deduction.
            if (IndicatorCalculator.IndicatorCounts[a] <= 0)
            {
                IndicatorCalculator.MomentumCounts[a] = 0;
                IndicatorCalculator.PriceAreaHeight[a] = panelHeight - IndicatorCalculator.PanelTop[a] - bottomMargin;
                return;
            }
            else if (IndicatorCalculator.IndicatorCounts[a] == 1)
            {
                // A single indicator gets one third of panelHeight, using integer division. For
                // example, 600 gives 200, and the price area gets the rest.
                IndicatorCalculator.MomentumCounts[a] = panelHeight / 3;
                IndicatorCalculator.PriceAreaHeight[a] =
                    panelHeight - IndicatorCalculator.PanelTop[a] - bottomMargin -
                    IndicatorCalculator.MomentumCounts[a];
            }
            else
            {
                // Two or more indicators share half of panelHeight equally. For example, 600 with
                // 3 indicators gives 100 each, so 300 is taken from the price area. With 2
                // indicators each gets 150.
                IndicatorCalculator.MomentumCounts[a] = panelHeight / (2 * IndicatorCalculator.IndicatorCounts[a]);
                IndicatorCalculator.PriceAreaHeight[a] =
                    panelHeight - IndicatorCalculator.PanelTop[a] - bottomMargin -
                    IndicatorCalculator.IndicatorCounts[a] * IndicatorCalculator.MomentumCounts[a];
            }

            // The top margin comes out of each indicator's height after the price area has been
            // computed, so the price area does not shrink by it.
            IndicatorCalculator.MomentumCounts[a] = IndicatorCalculator.MomentumCounts[a] - topMarginInd;

        }
        /// <summary>
        /// 设置K线面板的高度值
        /// </summary>
        /// <param name="a"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LayoutPanel(int a)
        {
            // PutFlags decides whether a single lower area is reserved in the second set of
            // heights. This mirrors the one-indicator case of divideBarsPanel.
            string index = IndicatorCalculator.InstrumentCodes[a];
            if (string.IsNullOrEmpty(index))
            {
                return;
            }

            // When set, the lower area is panelHeight / 3. The price area gets what remains under
            // PanelTop and above bottomMargin, and topMarginInd is then taken out of the lower
            // area only.
            if (IndicatorCalculator.PutFlags[index])
            {
                IndicatorCalculator.SmoothCounts[index] = panelHeight / 3;
                IndicatorCalculator.AltPriceAreaHeight[index] = panelHeight - IndicatorCalculator.PanelTop[index] - bottomMargin - IndicatorCalculator.SmoothCounts[index];
                IndicatorCalculator.SmoothCounts[index] = IndicatorCalculator.SmoothCounts[index] - topMarginInd;
            }
            else
            {
                IndicatorCalculator.SmoothCounts[index] = 0;
                IndicatorCalculator.AltPriceAreaHeight[index] = panelHeight - IndicatorCalculator.PanelTop[index] - bottomMargin;
            }
        }
        /// <summary>
        /// 在K线图和分时图之间切换并刷新页面
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnToggleChartTypeClick(object a, EventArgs b)
        {
            // The button label names the mode a click switches to. "K线" clears IsAltLayout on the
            // loaded panes and then relabels the button "分时"; the other branch does the reverse.
            if (cancelButton.Text.Equals("K线"))
            {
                for (int i = 0; i < 3; ++i)
                {
                    string comm = IndicatorCalculator.ContractNames[i];
                    string index = IndicatorCalculator.InstrumentCodes[i];
                    // Only loaded panes still in the other mode are changed, so panes already in
                    // the target mode are not cleared or repainted again.
                    if (!string.IsNullOrEmpty(comm) && IndicatorCalculator.IsAltLayout[index])
                    {
                        IndicatorCalculator.IsAltLayout[index] = false;
                        IndicatorCalculator.ClearPanel(i);
                        IndicatorCalculator.RefreshSymbol(i);

                        // A missing or unreadable icon is ignored, and the pane keeps its previous
                        // line icon.
                        try
                        {
                            LinePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\line_0.png");
                        }
                        catch
                        {
                        }
                    }
                }

                cancelButton.Text = "分时";
            }
            else
            {
                for (int i = 0; i < 3; ++i)
                {
                    string comm = IndicatorCalculator.ContractNames[i];
                    string index = IndicatorCalculator.InstrumentCodes[i];
                    if (!string.IsNullOrEmpty(comm) && !IndicatorCalculator.IsAltLayout[index])
                    {
                        IndicatorCalculator.IsAltLayout[index] = true;
                        IndicatorCalculator.ClearPanel(i);
                        IndicatorCalculator.RefreshSymbol(i);

                        try
                        {
                            LinePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\bar_0.png");
                        }
                        catch
                        {
                        }
                    }
                }

                cancelButton.Text = "K线";
            }

            UpdateModifierHints();
        }
        /// <summary>
        /// 显示鼠标所指位置的价格和时间
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPanelMouseMove(object a, MouseEventArgs b)
        {
            // The sender is matched by reference against the three panes. Events from any other
            // control do nothing.
            for (int i = 0; i < 3; ++i)
            {
                if (a == panels[i])
                {
                    string index = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(index))
                    {
                        return;
                    }

                    // The read-out needs data for the active layout: segment history in the
                    // alternate layout, or a positive bar count in the normal one.
                    if (IndicatorCalculator.IsAltLayout[index])
                    {
                        if (!IndicatorCalculator.SegmentHistory.ContainsKey(index) || IndicatorCalculator.SegmentHistory[index].Count <= 0)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (!IndicatorCalculator.BarCounts2.ContainsKey(index) || IndicatorCalculator.BarCounts2[index] <= 0)
                        {
                            return;
                        }
                    }

                    // The cursor price is stored for both layouts. The label itself is drawn only
                    // in the alternate layout.
                    cursorPrice = IndicatorCalculator.PriceAtY(index, b.Y);
                    if (!IndicatorCalculator.IsAltLayout[index])
                    {
                        return;
                    }
                    if (!IndicatorCalculator.UnitSize.ContainsKey(index))
                    {
                        return;
                    }
                    // UnitSize serves as the rounding step for the displayed price. A missing or
                    // non-positive step stops the method before anything is drawn.
                    double interest = IndicatorCalculator.UnitSize[index];
                    if (interest <= 0)
                    {
                        return;
                    }
                    string time = string.Empty;
                    List<ChartSegment> bars = IndicatorCalculator.SegmentHistory[index];
                    int count = bars.Count();
                    if (count > 0)
                    {
                        int closestTime = 0;
                        // ratio is pixels per slot of the day. For example, a 600-pixel width over
                        // 240 slots gives 2.5, so slot 10 ends at leftMargin + 25.
                        double ratio = diagramWidth / (double)IndicatorCalculator.DayBarCounts[index];
                        int x = 0;
                        for (int j = 0; j < count; ++j)
                        {
                            // Each segment's slot comes from F066 with this pane's bar size,
                            // contract year and batch count.
                            int n = F066(i, bars[j].time, IndicatorCalculator.BarSizes[index], IndicatorCalculator.ContractYear[index], IndicatorCalculator.BatchCounts[index]);
                            // Slots are forced to increase strictly. A repeated or earlier slot is
                            // bumped to one past the previous one, so every segment gets a
                            // distinct, growing boundary.
                            if (n <= closestTime)
                            {
                                n = closestTime + 1;
                            }

                            closestTime = n;
                            // The span between the previous boundary x and this boundary xx is
                            // tested. The first span starts at 0, not leftMargin, so points left
                            // of the first boundary also fall into it.
                            int xx = leftMargin + (int)Math.Ceiling(n * ratio);
                            Point pt = b.Location;
                            if (pt.X >= x)
                            {
                                if (b.Location.X < xx)
                                {
                                    // A hit in the span ending at segment j reports the time of
                                    // segment j − 1, clamped to 0 for the first span. If the
                                    // cursor lies past the last boundary, the time stays empty and
                                    // only the price is shown.
                                    time = FormatTime(bars[NumberHelper.Max(0, j - 1)].time);
                                    break;
                                }
                            }

                            x = xx;
                        }
                    }

                    // The previous text is drawn again at its old point with the black label
                    // before the new white label is placed.
                    if (!string.IsNullOrEmpty(lastPtText))
                    {
                        IndicatorCalculator.DrawBlackLabel(i, lastPtText, lastPt.X, lastPt.Y);
                    }

                    if (string.IsNullOrEmpty(time))
                    {
                        // The price is rounded to a multiple of UnitSize and given the same number
                        // of decimals. When a time was found, it is prefixed with two spaces in
                        // between.
                        lastPtText = NumberHelper.MatchDecimalPlaces(NumberHelper.RoundToMultiple(cursorPrice, interest), interest);
                    }
                    else
                    {
                        lastPtText = time + "  " + NumberHelper.MatchDecimalPlaces(NumberHelper.RoundToMultiple(cursorPrice, interest), interest);
                    }

                    IndicatorCalculator.DrawWhiteLabel(i, lastPtText, b.X, b.Y);
                    lastPt = b.Location;
                    return;
                }
            }
        }
        /// <summary>
        /// 当鼠标离开窗格图像，鼠标位置时显示的文字清零
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPanelMouseLeave(object a, EventArgs b)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (a == panels[i])
                {
                    // Clearing the stored text stops the next mouse move from redrawing a stale
                    // label at the old point.
                    lastPtText = string.Empty;
                    IndicatorCalculator.RefreshSymbol(i);
                    return;
                }
            }
        }
        /// <summary>
        /// 缩小（鼠标指针进入缩小按钮时切换按钮背景图）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnReduceButtonMouseEnter(object a, EventArgs b)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (a == ReducePictures[i])
                {
                    // The hover icon swaps between reduce_1 (entered or pressed) and reduce_0
                    // (left or released). Load failures leave the current image in place.
                    try
                    {
                        ReducePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\reduce_1.png");
                    }
                    catch
                    {
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// 缩小（鼠标指针离开缩小按钮还原按钮背景图）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnReduceButtonMouseLeave(object a, EventArgs b)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (a == ReducePictures[i])
                {
                    try
                    {
                        ReducePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\reduce_0.png");
                    }
                    catch
                    {
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// 缩小（松开鼠标时还原按钮背景图）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnReduceButtonMouseUp(object a, MouseEventArgs b)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (a == ReducePictures[i])
                {
                    try
                    {
                        ReducePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\reduce_0.png");
                    }
                    catch
                    {
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// 缩小（按下缩小按钮时缩小K线宽度并刷新界面）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnReduceButtonMouseDown(object a, MouseEventArgs b)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (a == ReducePictures[i])
                {
                    try
                    {
                        ReducePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\reduce_1.png");
                    }
                    catch
                    {
                    }

                    string index = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(index))
                    {
                        return;
                    }

                    // Zooming applies only in the normal layout. In the alternate layout a press
                    // still makes this pane's instrument current.
                    if (!IndicatorCalculator.IsAltLayout[index])
                    {
                        ReduceScale(i);
                    }

                    // Pressing on a pane whose instrument is already current skips the detail
                    // update. Otherwise the instrument becomes current and the details are
                    // refreshed.
                    if (IndicatorCalculator.FirstInstrumentCode.Equals(index))
                    {
                        break;
                    }

                    IndicatorCalculator.FirstInstrumentCode = index;
                    NotifyDetailUpdate();
                    break;
                }
            }
        }
        /// <summary>
        /// Narrows the bars of one pane, shows more of them ending at the same VisibleEnd, fills in
        /// indicator values for bars that newly enter on the left, and recomputes the scales.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReduceScale(int a)
        {
            string index = IndicatorCalculator.InstrumentCodes[a];
            if (string.IsNullOrEmpty(index))
            {
                return;
            }

            if (!IndicatorCalculator.BarCounts2.ContainsKey(index) || IndicatorCalculator.BarCounts2[index] <= 0)
            {
                return;
            }

            if (!IndicatorCalculator.VisibleBarCount.ContainsKey(index))
            {
                return;
            }

            // The width drops by about a sixth, rounded down, with a floor of 1. For example, 10
            // gives 8, 3 gives 2, and 1 gives 0, which is clamped back to 1. The decrement branch
            // is reached only if flooring does not lower the value.
            int width = Convert.ToInt32(Math.Floor(IndicatorCalculator.BarWidth[index] * 0.833d));
            if (width < IndicatorCalculator.BarWidth[index])
            {
                IndicatorCalculator.BarWidth[index] = width;
            }
            else
            {
                IndicatorCalculator.BarWidth[index] = IndicatorCalculator.BarWidth[index] - 1;
            }
            if (IndicatorCalculator.BarWidth[index] <= 1)
            {
                IndicatorCalculator.BarWidth[index] = 1;
            }

            // t is the start index before the range is recalculated. Bars from the new start
            // up to t get their indicator values computed below.
            int t = IndicatorCalculator.VisibleStart[index];
            // This recalculation sets VisibleStart. The next lines compute the same start from the
            // updated count.
            RecalculateVisibleRange(index);
            
            int n = 0;
            IndicatorCalculator.VisibleStart[index] = IndicatorCalculator.VisibleEnd[index] - IndicatorCalculator.VisibleBarCount[index] + 1;
            if (IndicatorCalculator.VisibleStart[index] < 0)
            {
                IndicatorCalculator.VisibleStart[index] = 0;
            }

            // A start further left than t means new bars came into view. For example, moving from
            // 100 bars starting at 400 to 120 bars gives start 380, so bars 380 to 399 are
            // computed.
            if (IndicatorCalculator.VisibleStart[index] < t)
            {
                // Each newly visible bar gets its base values from ComputeIndicatorsAt and then
                // every named indicator, before the ranges below read them.
                for (n = IndicatorCalculator.VisibleStart[index]; n < t; ++n)
                {
                    IndicatorCalculator.ComputeIndicatorsAt(index, n, false);
                    for (int i = 0; i < IndicatorCalculator.IndicatorCounts[index]; ++i)
                    {
                        IndicatorCalculator.ComputeIndicatorByName(index, n, IndicatorCalculator.IndicatorNames[index][i]);
                    }
                }
            }

            // Ranges are recomputed over the new window for price and for each indicator in
            // IndicatorNames order.
            IndicatorCalculator.ComputePriceRange(index);
            for (n = 0; n < IndicatorCalculator.IndicatorCounts[index]; ++n)
            {
                string line = IndicatorCalculator.IndicatorNames[index][n];
                IndicatorCalculator.ComputeIndicatorRange(index, line);
            }

            if (!IndicatorCalculator.IsAltLayout[index])
            {
                IndicatorCalculator.RefreshSymbol(a);
            }

            if (a == 0)
            {
                //刷新主图副图的左上角显示值
                UpdateModifierHints();
            }
        }
        /// <summary>
        /// 放大（鼠标指针进入放大按钮时切换按钮背景图片）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnEnlargeButtonMouseEnter(object a, EventArgs b)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (a == EnlargePictures[i])
                {
                    try
                    {
                        EnlargePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\enlarge_1.png");
                    }
                    catch
                    {
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// 放大（鼠标指针离开放大按钮还原按钮背景图片）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnEnlargeButtonMouseLeave(object a, EventArgs b)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (a == EnlargePictures[i])
                {
                    try
                    {
                        EnlargePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\enlarge_0.png");
                    }
                    catch
                    {
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// 放大（松开鼠标时还原按钮背景图片）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnEnlargeButtonMouseUp(object a, MouseEventArgs b)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (a == EnlargePictures[i])
                {
                    try
                    {
                        EnlargePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\enlarge_0.png");
                    }
                    catch
                    {
                    }

                    break;
                }
            }
        }
        /// <summary>
        /// 放大（按下放大按钮时放大K线宽度并刷新界面）
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnEnlargeButtonMouseDown(object a, MouseEventArgs b)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (a == EnlargePictures[i])
                {
                    try
                    {
                        EnlargePictures[i].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\enlarge_1.png");
                    }
                    catch
                    {
                    }

                    string index = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(index))
                    {
                        return;
                    }

                    if (!IndicatorCalculator.IsAltLayout[index])
                    {
                        EnlargeScale(i);
                    }

                    if (IndicatorCalculator.FirstInstrumentCode.Equals(index))
                    {
                        break;
                    }

                    IndicatorCalculator.FirstInstrumentCode = index;
                    NotifyDetailUpdate();
                    break;
                }
            }
        }
        /// <summary>
        /// Widens the bars of one pane, shows fewer of them ending at the same VisibleEnd, and
        /// recomputes the price and indicator ranges.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EnlargeScale(int a)
        {
            string index = IndicatorCalculator.InstrumentCodes[a];
            if (string.IsNullOrEmpty(index))
            {
                return;
            }

            if (!IndicatorCalculator.BarCounts2.ContainsKey(index) || IndicatorCalculator.BarCounts2[index] <= 0)
            {
                return;
            }
            
            // The width grows by a fifth, rounded up, with a ceiling of 40. For example, 5 gives
            // 6, 1 gives 2, and 40 gives 48, which is clamped to 40.
            int width = Convert.ToInt32(Math.Ceiling(IndicatorCalculator.BarWidth[index] * 1.2d));
            if (width > IndicatorCalculator.BarWidth[index])
            {
                IndicatorCalculator.BarWidth[index] = width;
            }
            else
            {
                IndicatorCalculator.BarWidth[index] = IndicatorCalculator.BarWidth[index] + 1;
            }
            if (IndicatorCalculator.BarWidth[index] >= 40)
            {
                IndicatorCalculator.BarWidth[index] = 40;
            }
            RecalculateVisibleRange(index);
            // Fewer bars fit, so with VisibleEnd fixed the start moves right. Unlike ReduceScale,
            // there is no pass that computes values for newly exposed bars.
            IndicatorCalculator.VisibleStart[index] = IndicatorCalculator.VisibleEnd[index] - IndicatorCalculator.VisibleBarCount[index] + 1;
            if (IndicatorCalculator.VisibleStart[index] < 0)
            {
                IndicatorCalculator.VisibleStart[index] = 0;
            }

            IndicatorCalculator.ComputePriceRange(index);
            for (int i = 0; i < IndicatorCalculator.IndicatorCounts[index]; ++i)
            {
                string line = IndicatorCalculator.IndicatorNames[index][i];
                IndicatorCalculator.ComputeIndicatorRange(index, line);
            }

            if (!IndicatorCalculator.IsAltLayout[index])
            {
                IndicatorCalculator.RefreshSymbol(a);
            }

            if (a == 0)
            {
                //刷新主图副图的左上角显示值
                UpdateModifierHints();
            }
        }
        /// <summary>
        /// 将窗格对应合约的平均持仓成本清零，返回是否有改动
        /// </summary>
        /// <param name="a">窗格的索引</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ResetAverageCost(int a)
        {
            bool gdar = false;
            string index = IndicatorCalculator.InstrumentCodes[a];
            if (string.IsNullOrEmpty(index))
            {
                return gdar;
            }
            // Only a positive cost is reset and reported as a change. A cost of zero or below is
            // left alone, and false is returned, as it is for an empty pane.
            if (IndicatorCalculator.AverageCostPrice[index] > 0)
            {
                IndicatorCalculator.AverageCostPrice[index] = 0;
                gdar = true;
            }

            return gdar;
        }

    }
}
