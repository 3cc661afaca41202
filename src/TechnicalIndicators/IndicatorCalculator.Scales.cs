/*
 * Draws the axis labels and cursor readout of a chart onto a Graphics surface, and maintains the
 * per-chart value ranges and pixel scales those drawings depend on. Every chart-keyed dictionary
 * is indexed by the chart key rt. ComputePriceRange scans the visible bars and stores a max and
 * min, then calls ComputePriceScale to turn them into pixels per price unit. PriceAtY, YAtPrice
 * and DrawPriceAxis read that scale, so the range must be computed before drawing or converting
 * coordinates. ComputeIndicatorRange and ComputeIndicatorScale do the same for each indicator
 * panel, feeding DrawIndicatorAxis and IndicatorYAtLevel. The rest loads and persists account
 * funds in INI files, checks for positions, sizes the maximum lot count, and registers instrument
 * metadata into in-memory lists and local files.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;
using System.Timers;
using App.Config;
using Common;
using CTPUI;
using System.Drawing.Drawing2D;

namespace TechnicalIndicators
{
    internal partial class IndicatorCalculator
    {

        /// <summary>
        /// 显示光标的K线信息
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="i"></param>
        /// <param name="g"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DrawSegmentInfo(string rt, int i, Graphics g)
        {
            // i is one-based here: the bar shown is segs[i - 1], so i must be between 1 and
            // segs.Count.
            List<ChartSegment> segs = SegmentHistory[rt];
            SolidBrush foreBrush = new SolidBrush(FormChart.panels[0].BackColor);
            // Clears the header strip with the panel's background colour before drawing, so a
            // previous cursor readout does not show through the new text.
            g.FillRectangle(foreBrush, FormChart.leftMargin+60, 1, FormChart.panelWidth, PanelTop[rt] - 2);
            foreBrush = new SolidBrush(MutedColor);
            Font font = new Font("Arial", 9);
            string str = String.Empty;
            // Builds one line from the bar's C value, its ind value formatted against the chart's
            // UnitSize tick, and the absolute volume, each separated by two spaces.
            str += "价:" + segs[i - 1].C.ToString() + "  ";
            str += "均:" + NumberHelper.FormatWithAdaptivePrecision(segs[i - 1].ind, UnitSize[rt]) + "  ";
            str += "量:" + NumberHelper.GetAbsoluteInt(segs[i - 1].V).ToString() + "  ";
            PointF p = new PointF(FormChart.leftMargin + 60, 2);
            g.DrawString(str, font, foreBrush, p);
        }

        /// <summary>
        /// 显示主图价格刻度
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="g"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DrawPriceAxis(string rt, Graphics g)
        {
            // UnitSize[rt] serves as the tick size: each label is rounded to a multiple of it and
            // shown with the same number of decimals.
            double scalePrice = UnitSize[rt];
            SolidBrush foreBrush = new SolidBrush(MutedColor);
            Font font = new Font("Arial", 9);

            int p1 = PanelTop[rt];
            // p2 is the bottom pixel of the price area plus its bottom margin. Example: PanelTop
            // 20, PriceAreaHeight 300, bottomMargin 10 gives p1 = 20 and p2 = 329.
            int p2 = p1 + PriceAreaHeight[rt] + FormChart.bottomMargin - 1;
            double hi = ExposureValues[rt];
            double lo = LeverageValues[rt];
            // Two inner labels sit one third of the range in from each extreme. Example: hi 110,
            // lo 80 gives av 9.99, hi2 100.01 and lo2 89.99, before rounding to the tick.
            double av = 0.333 * (hi - lo);
            double hi2 = hi - av;
            double lo2 = lo + av;
            string strH = NumberHelper.MatchDecimalPlaces(NumberHelper.RoundToMultiple(hi, scalePrice), scalePrice);
            string strL = NumberHelper.MatchDecimalPlaces(NumberHelper.RoundToMultiple(lo, scalePrice), scalePrice);
            string strH2 = NumberHelper.MatchDecimalPlaces(NumberHelper.RoundToMultiple(hi2, scalePrice), scalePrice);
            string strL2 = NumberHelper.MatchDecimalPlaces(NumberHelper.RoundToMultiple(lo2, scalePrice), scalePrice);

            g.DrawString(strH, font, foreBrush, new PointF(2, p1 + 2));
            g.DrawString(strL, font, foreBrush, new PointF(2, p2 - 11));
            // Places the inner labels a third of the pixel height from the top and bottom. With p1
            // 20 and p2 329, cnt is 103, so the four labels land at y 22, 318, 119 and 222. The -4
            // and -11 offsets lift the text so it sits on, or above, its line.
            int cnt = (p2 - p1) / 3;
            g.DrawString(strH2, font, foreBrush, new PointF(2, p1 + cnt - 4));
            g.DrawString(strL2, font, foreBrush, new PointF(2, p2 - cnt - 4));
        }

        /// <summary>
        /// 标尺
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="g"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DrawIndicatorAxis(string rt, Graphics g)
        {
            // Draws one label column per indicator panel, stacked below the price area. Nothing is
            // drawn when no indicators are configured.
            int indCount = IndicatorCounts[rt];   //变量数目
            if (indCount <= 0)
            {
                return;
            }
            Font font = new Font("Arial", 9);
            for (int i = 0; i < indCount; i++)
            {
                // Each indicator panel is topMarginInd + MomentumCounts pixels tall. Example: with
                // the price-area numbers above, topMarginInd 15 and MomentumCounts 80, panel 0
                // spans 330..425 and panel 1 spans 425..520.
                int p1 = PanelTop[rt] + PriceAreaHeight[rt] + FormChart.bottomMargin + i * (FormChart.topMarginInd + MomentumCounts[rt]);
                int p2 = PanelTop[rt] + PriceAreaHeight[rt] + FormChart.bottomMargin + (i + 1) * (FormChart.topMarginInd + MomentumCounts[rt]);
                string indKey = IndicatorNames[rt][i];
                SolidBrush foreBrush = new SolidBrush(MutedColor);
                Pen foregroundPen = new Pen(MutedColor,1f);
                // A panel is skipped until ComputeIndicatorRange and ComputeIndicatorScale have
                // stored its max, min and scale. Without this check, the dictionary lookups below
                // would throw.
                if (!IndustryWeights[rt].ContainsKey(indKey) || !MaxIndicatorValues[rt].ContainsKey(indKey) || !MinIndicatorValues[rt].ContainsKey(indKey))
                {
                    continue;
                }
                double hi = MaxIndicatorValues[rt][indKey];
                double lo = MinIndicatorValues[rt][indKey];

                // Volume labels are the top, bottom and midpoint values truncated to integers.
                // Example: hi 1520.7 and lo 300 give "1520", "300" and "910".
                if (indKey.Equals("vol"))
                {
                    double av = 0.5 * (hi + lo);
                    string strH = ((int)hi).ToString();
                    string strL = ((int)lo).ToString();
                    string strAv = ((int)av).ToString();
                    PointF p;
                    p = new PointF(2, p1 + 2);
                    g.DrawString(strH, font, foreBrush, p);
                    p = new PointF(2, p2 - 11);
                    g.DrawString(strL, font, foreBrush, p);
                    p = new PointF(2, (p1 + p2) / 2 - 4);
                    g.DrawString(strAv, font, foreBrush, p);
                }
                else if (indKey.Equals("kdj"))
                {
                    // IndicatorYAtLevel returns an offset from the panel top. Example: scale 0.8
                    // and max 100 put level 80 at p1 + 16. A reference level is drawn only when it
                    // falls strictly inside the panel, so levels outside the visible range are
                    // left out.
                    int p100 = p1 + IndicatorYAtLevel(rt, indKey, 100);
                    int p80 = p1 + IndicatorYAtLevel(rt, indKey, 80);
                    int p20 = p1 + IndicatorYAtLevel(rt, indKey, 20);
                    PointF p;
                    if (p100 > p1 && p100 < p2)
                    {
                        p = new PointF(2, p100 - 4);
                        g.DrawString("100", font, foreBrush, p);
                    }
                    if (p80 > p1 && p80 < p2)
                    {
                        p = new PointF(2, p80 - 4);
                        g.DrawString("80", font, foreBrush, p);
                    }
                    if (p20 > p1 && p20 < p2)
                    {
                        p = new PointF(2, p20 - 4);
                        g.DrawString("20", font, foreBrush, p);
                    }
                    // Draws each in-range reference level as a dotted line: a two-pixel segment
                    // every four pixels, from the left margin to the panel width.
                    for (int j = FormChart.leftMargin; j < FormChart.panelWidth; j += 4)
                    {
                        if (p100 > p1 && p100 < p2)
                        {
                            g.DrawLine(foregroundPen, j, p100, j + 1, p100);
                        }
                        if (p80 > p1 && p80 < p2)
                        {
                            g.DrawLine(foregroundPen, j, p80, j + 1, p80);
                        }
                        if (p20 > p1 && p20 < p2)
                        {
                            g.DrawLine(foregroundPen, j, p20, j + 1, p20);
                        }
                    }
                }
                else
                {
                    double av = 0.5 * (hi + lo);

                    int type;
                    // The indicator key decides which formatting type FormatChineseUnit receives:
                    // 0 or 1 for the keys listed, and 2 for any other key.
                    if (indKey.Equals("wr") || indKey.Equals("asi") || indKey.Equals("obv") || indKey.Equals("arbr") || indKey.Equals("cr"))
                    {
                        type = 0;
                    }
                    else if (indKey.Equals("dma") || indKey.Equals("rsi") || indKey.Equals("macd") || indKey.Equals("atr") || indKey.Equals("dmi") || indKey.Equals("dma") || indKey.Equals("psy"))
                    {
                        type = 1;
                    }
                    else
                    {
                        type = 2;
                    }

                    // The other indicators get the same three labels as volume (max at top, min at
                    // bottom, midpoint in the centre), but formatted by type instead of truncated.
                    string strH = NumberHelper.FormatChineseUnit(hi, type);
                    string strL = NumberHelper.FormatChineseUnit(lo, type);
                    string strAv = NumberHelper.FormatChineseUnit(av, type);

                    PointF p;
                    p = new PointF(2, p1 + 2);
                    g.DrawString(strH, font, foreBrush, p);
                    p = new PointF(2, p2 - 11);
                    g.DrawString(strL, font, foreBrush, p);
                    p = new PointF(2, (p1 + p2) / 2 - 4);
                    g.DrawString(strAv, font, foreBrush, p);
                }
            }
        }

        /// <summary>
        /// 更新图表主面板极值
        /// </summary>
        /// <param name="rt"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ComputePriceRange(string rt)
        {
            // No bars means no range to compute, so the existing extremes and scale are left
            // unchanged.
            if (BarCounts2[rt] <= 0)
            {
                return;
            }
            // The visible bar window VisibleStart..VisibleEnd must be a valid, non-empty,
            // ordered range. Otherwise the previous extremes are kept.
            if (VisibleStart[rt] < 0 || VisibleEnd[rt] < 0 || VisibleStart[rt] > VisibleEnd[rt])
            {
                return;
            }
            // The starting values are sentinels that any real bar replaces. BarSeries is indexed
            // directly, so VisibleEnd must lie inside the series.
            double max = 0;
            double min = 1000000;

            // Example: bars with highs 10.5 and 11.2 and lows 9.8 and 10.1 give max 11.2 and min
            // 9.8.
            for (int i = VisibleStart[rt]; i <= VisibleEnd[rt]; i++)
            {
                double ha = BarSeries[rt][i].mainH;
                if (ha > max)
                {
                    max = ha;
                }
                double la = BarSeries[rt][i].mainL;
                if (la < min)
                {
                    min = la;
                }
            }

            // The new extremes are stored before the scale is recomputed, because
            // ComputePriceScale reads them back from these dictionaries.
            ExposureValues[rt] = max;
            LeverageValues[rt] = min;
            IndicatorCalculator.ComputePriceScale(rt);
        }

        /// <summary>
        /// 更新图表主面板比例
        /// </summary>
        /// <param name="rt"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ComputePriceScale(string rt)
        {
            // The scale is pixels per price unit. Example: PriceAreaHeight 300 with max 110 and
            // min 80 gives 10 pixels per unit.
            double space = ExposureValues[rt] - LeverageValues[rt];
            if (space >= 0)
            {
                if (space == 0)
                {
                    // A flat range, where max equals min, is treated as one unit, which avoids
                    // dividing by zero.
                    space = 1;
                }
                HedgeValues[rt] = PriceAreaHeight[rt] / space;

            }
            else
            {
                // An inverted range, where max is below min, falls back to the whole area height
                // per unit.
                HedgeValues[rt] = PriceAreaHeight[rt];
            }
        }

        /// <summary>
        /// 更新图表指标面板极值
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="indKey"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ComputeIndicatorRange(string rt, string indKey)
        {
            if (BarCounts2[rt] <= 0)
            {
                return;
            }
            // Uses the same empty-series and visible-window guards as ComputePriceRange, leaving
            // the stored range untouched when they fail.
            if (VisibleStart[rt] < 0 || VisibleEnd[rt] < 0 || VisibleStart[rt] > VisibleEnd[rt])
            {
                return;
            }
            // valid records whether any visible bar supplied a value. If none did, nothing is
            // stored and the scale is not recomputed.
            bool valid = false;
            double max = -1000000;
            double min = 1000000;

            for (int i = VisibleStart[rt]; i <= VisibleEnd[rt]; i++)
            {
                // Volume, profit, obv and asi have one value per bar, so the same number feeds
                // both the max and the min.
                if (indKey.Equals("vol"))
                {
                    valid = true;
                    double t1 = NumberHelper.GetAbsoluteInt(BarSeries[rt][i].Volume);
                    double t2 = t1;
                    if (t1 > max)
                    {
                        max = t1;
                    }
                    if (t2 < min)
                    {
                        min = t2;
                    }
                }
                else if (indKey.Equals("profit"))
                {
                    valid = true;
                    double t1 = BarSeries[rt][i].profit;
                    double t2 = t1;
                    if (t1 > max)
                    {
                        max = t1;
                    }
                    if (t2 < min)
                    {
                        min = t2;
                    }
                }
                else if (indKey.Equals("obv"))
                {
                    valid = true;
                    double t1 = BarSeries[rt][i].OnBalanceVolume;
                    double t2 = t1;
                    if (t1 > max)
                    {
                        max = t1;
                    }
                    if (t2 < min)
                    {
                        min = t2;
                    }
                }
                else if (indKey.Equals("asi"))
                {
                    valid = true;
                    double t1 = BarSeries[rt][i].AccumulativeSwingIndex;
                    double t2 = t1;
                    if (t1 > max)
                    {
                        max = t1;
                    }
                    if (t2 < min)
                    {
                        min = t2;
                    }
                }
                else if (indKey.Equals("wr"))
                {
                    // Period-based indicators (wr, vr, cci, roc, atr) read the value stored under
                    // the chart's configured period key. Bars without that key are skipped rather
                    // than counted as zero.
                    if (BarSeries[rt][i].WrByPeriod.ContainsKey(WrPeriod[rt]))
                    {
                        valid = true;
                        double t1 = BarSeries[rt][i].WrByPeriod[WrPeriod[rt]];                      
                        double t2 = t1;
                        if (t1 > max)
                        {
                            max = t1;
                        }
                        if (t2 < min)
                        {
                            min = t2;
                        }
                    }
                }
                else if (indKey.Equals("vr"))
                {
                    if (BarSeries[rt][i].VrByPeriod.ContainsKey(DipCounts[rt]))
                    {
                        valid = true;
                        double t1 = BarSeries[rt][i].VrByPeriod[DipCounts[rt]];
                        double t2 = t1;
                        if (t1 > max)
                        {
                            max = t1;
                        }
                        if (t2 < min)
                        {
                            min = t2;
                        }
                    }
                }
                else if (indKey.Equals("cci"))
                {
                    if (BarSeries[rt][i].CciByPeriod.ContainsKey(CciPeriods[rt]))
                    {
                        valid = true;
                        double t1 = BarSeries[rt][i].CciByPeriod[CciPeriods[rt]];
                        double t2 = t1;
                        if (t1 > max)
                        {
                            max = t1;
                        }
                        if (t2 < min)
                        {
                            min = t2;
                        }
                    }
                }
                else if (indKey.Equals("roc"))
                {
                    if (BarSeries[rt][i].RocByPeriod.ContainsKey(RocPeriods[rt]))
                    {
                        valid = true;
                        double t1 = BarSeries[rt][i].RocByPeriod[RocPeriods[rt]];
                        double t2 = t1;
                        if (t1 > max)
                        {
                            max = t1;
                        }
                        if (t2 < min)
                        {
                            min = t2;
                        }
                    }
                }
                else if (indKey.Equals("atr"))
                {
                    if (BarSeries[rt][i].AtrByPeriod.ContainsKey(AtrPeriod[rt]))
                    {
                        valid = true;
                        double t1 = BarSeries[rt][i].AtrByPeriod[AtrPeriod[rt]];
                        double t2 = t1;
                        if (t1 > max)
                        {
                            max = t1;
                        }
                        if (t2 < min)
                        {
                            min = t2;
                        }
                    }
                }
                else if (BarSeries[rt][i].IndicatorHighs.ContainsKey(indKey) && BarSeries[rt][i].IndicatorLows.ContainsKey(indKey))
                {
                    // Any other key uses separate per-bar high and low values, so the range covers
                    // each bar's full extent. A bar is used only when both are present.
                    valid = true;
                    double t1 = BarSeries[rt][i].IndicatorHighs[indKey];
                    double t2 = BarSeries[rt][i].IndicatorLows[indKey];

                    if (t1 > max)
                    {
                        max = t1;
                    }

                    if (t2 < min)
                    {
                        min = t2;
                    }
                }
            }

            // The stored max and min are what DrawIndicatorAxis and IndicatorYAtLevel read, and
            // they are refreshed together with the scale.
            if (valid)
            {
                if (!MaxIndicatorValues.ContainsKey(rt))
                {
                    MaxIndicatorValues[rt].Add(indKey, max);
                }
                else
                {
                    MaxIndicatorValues[rt][indKey] = max;
                }

                if (!MinIndicatorValues.ContainsKey(rt))
                {
                    MinIndicatorValues[rt].Add(indKey, min);
                }
                else
                {
                    MinIndicatorValues[rt][indKey] = min;
                }
                IndicatorCalculator.ComputeIndicatorScale(rt, indKey);
            }
        }

        /// <summary>
        /// 更新图表指标面板比例
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="indKey"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ComputeIndicatorScale(string rt, string indKey)
        {
            // The scale is pixels per indicator unit over a panel MomentumCounts pixels tall.
            // Example: height 80 with max 100 and min 0 gives 0.8. A flat range counts as one
            // unit.
            double space = MaxIndicatorValues[rt][indKey] - MinIndicatorValues[rt][indKey];
            if (space >= 0)
            {
                if (space == 0)
                {
                    space = 1;
                }

                // Adds the key on first use and overwrites it afterwards, so each indicator keeps
                // one scale per chart.
                if (!IndustryWeights[rt].ContainsKey(indKey))
                {
                    IndustryWeights[rt].Add(indKey, MomentumCounts[rt] / space);
                }
                else
                {
                    IndustryWeights[rt][indKey] = MomentumCounts[rt] / space;
                }
            }
            else
            {
                if (!IndustryWeights[rt].ContainsKey(indKey))
                {
                    IndustryWeights[rt].Add(indKey, MomentumCounts[rt]);
                }
                else
                {
                    IndustryWeights[rt][indKey] = MomentumCounts[rt];
                }
            }
        }

        /// <summary>
        /// 更新图表成交量面板比例
        /// </summary>
        /// <param name="rt"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ComputeVolumeScale(string rt)
        {
            // Works like ComputePriceScale, but over BasisValues and ForwardValues with
            // AltPriceAreaHeight. PriceAtY and YAtPrice use the result when IsAltLayout is set.
            double space = BasisValues[rt] - ForwardValues[rt];
            if (space >= 0)
            {
                if (space == 0)
                {
                    space = 1;
                }
                AltMarkerOffsetRatio[rt] = AltPriceAreaHeight[rt] / space;
            }
            else
            {
                AltMarkerOffsetRatio[rt] = AltPriceAreaHeight[rt];
            }
        }

        /// <summary>
        /// 更新图表副面板比例
        /// </summary>
        /// <param name="rt"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ComputeSecondaryScale(string rt)
        {
            // Works the same way for the secondary panel: the SmoothCounts height divided by the
            // MaxPositions minus BlockCounts span, with a flat span treated as one and an inverted
            // span falling back to the full height.
            double space = MaxPositions[rt] - BlockCounts[rt];
            if (space >= 0)
            {
                if (space == 0)
                {
                    space = 1;
                }
                NoiseValues[rt] = SmoothCounts[rt] / space;
            }
            else
            {
                NoiseValues[rt] = SmoothCounts[rt];
            }
        }

        /// <summary>
        /// 将y坐标像素转换为主图标价格
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double PriceAtY(string rt, int p)
        {
            double maxPrice;
            double marketScale;
            // The alternative layout uses the top value and scale pair from ComputeVolumeScale,
            // and the normal layout uses the pair from ComputePriceRange.
            if (!IsAltLayout[rt])
            {
                maxPrice = ExposureValues[rt];
                marketScale = HedgeValues[rt];
            }
            else
            {
                maxPrice = BasisValues[rt];
                marketScale = AltMarkerOffsetRatio[rt];
            }
            // This is the inverse of YAtPrice. Example: PanelTop 20, scale 10 and top value 110
            // map y 120 back to 110 - 100 / 10 = 100.
            double ret = maxPrice - (p - PanelTop[rt]) / marketScale;
            return ret;
        }

        /// <summary>
        /// 将主图标价格转换为y坐标像素
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static int YAtPrice(string rt, double v)
        {
            // The same layout choice as PriceAtY, so the two conversions stay inverses of each
            // other.
            double maxPrice;
            double marketScale;
            if (!IsAltLayout[rt])
            {
                maxPrice = ExposureValues[rt];
                marketScale = HedgeValues[rt];
            }
            else
            {
                maxPrice = BasisValues[rt];
                marketScale = AltMarkerOffsetRatio[rt];
            }
            // Higher values sit closer to PanelTop. Example: value 100 gives 20 + 10 × 10 = 120.
            // The cast truncates toward zero, so a round trip can lose a fraction of a unit.
            int y = PanelTop[rt] + (int)(marketScale * (maxPrice - v));
            return y;
        }

        /// <summary>
        /// 将指标值转换为指标面板内的y坐标像素
        /// </summary>
        /// <param name="rt"></param>
        /// <param name="indKey"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static int IndicatorYAtLevel(string rt, string indKey, double v)
        {
            // The result is relative to the panel top, and callers add the panel's p1. It needs
            // the indicator's scale and max to exist already, or the lookups throw.
            int y = (int)(IndustryWeights[rt][indKey] * (MaxIndicatorValues[rt][indKey] - v));
            return y;
        }

        /// <summary>
        /// 从配置文件读取资金与盈亏
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadProfitFromConfig()
        {
            // Each of the three values follows the same pattern. An empty entry is seeded from the
            // current in-memory value and written back. Otherwise the stored text is parsed and
            // rounded to two decimals.
            string s5_available = FileUtil.ReadIniValue(AccountFile, "Profit", "Available");
            if (string.IsNullOrEmpty(s5_available))
            {
                s5_available = MaxPositionValue.ToString();
                FileUtil.WriteIniValue(AccountFile, "Profit", "Available", s5_available);
            }
            else
            {
                // A value that fails to parse is ignored: the in-memory value stays as it was, and
                // the file is not rewritten.
                try
                {
                    MaxPositionValue = NumberHelper.RoundDouble(double.Parse(s5_available), 2);
                }
                catch
                {

                }
                s5_available = MaxPositionValue.ToString();
            }
            string s5_closeProfit = FileUtil.ReadIniValue(AccountFile, "Profit", "CloseProfit");
            if (string.IsNullOrEmpty(s5_closeProfit))
            {
                s5_closeProfit = ClosedProfit.ToString();
                FileUtil.WriteIniValue(AccountFile, "Profit", "CloseProfit", s5_closeProfit);
            }
            else
            {
                try
                {
                    ClosedProfit = NumberHelper.RoundDouble(double.Parse(s5_closeProfit), 2);
                }
                catch
                {

                }
                s5_closeProfit = ClosedProfit.ToString();
            }
            string s5_equity = FileUtil.ReadIniValue(AccountFile, "Profit", "Equity");
            if (string.IsNullOrEmpty(s5_equity))
            {
                s5_equity = Equity.ToString();
                FileUtil.WriteIniValue(AccountFile, "Profit", "Equity", s5_equity);
            }
            else
            {
                try
                {
                    Equity = NumberHelper.RoundDouble(double.Parse(s5_equity), 2);
                }
                catch
                {

                }
                s5_equity = Equity.ToString();
            }

        }

        /// <summary>
        /// 从配置文件读取虚拟资金与盈亏
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadVirtualProfitFromConfig()
        {
            // Mirrors LoadProfitFromConfig for the virtual account file. The three entries map
            // onto ChartValue, FeeRate and MaxLossLimit.
            string s5_available = FileUtil.ReadIniValue(VirtualAccountFile, "Profit", "Available");
            if (string.IsNullOrEmpty(s5_available))
            {
                s5_available = ChartValue.ToString();
                FileUtil.WriteIniValue(VirtualAccountFile, "Profit", "Available", s5_available);
            }
            else
            {
                try
                {
                    ChartValue = NumberHelper.RoundDouble(double.Parse(s5_available), 2);
                }
                catch
                {

                }
                s5_available = ChartValue.ToString();
            }
            string s5_closeProfit = FileUtil.ReadIniValue(VirtualAccountFile, "Profit", "CloseProfit");
            if (string.IsNullOrEmpty(s5_closeProfit))
            {
                s5_closeProfit = FeeRate.ToString();
                FileUtil.WriteIniValue(VirtualAccountFile, "Profit", "CloseProfit", s5_closeProfit);
            }
            else
            {
                try
                {
                    FeeRate = NumberHelper.RoundDouble(double.Parse(s5_closeProfit), 2);
                }
                catch
                {

                }
                s5_closeProfit = FeeRate.ToString();
            }
            string s5_equity = FileUtil.ReadIniValue(VirtualAccountFile, "Profit", "Equity");
            if (string.IsNullOrEmpty(s5_equity))
            {
                s5_equity = MaxLossLimit.ToString();
                FileUtil.WriteIniValue(VirtualAccountFile, "Profit", "Equity", s5_equity);
            }
            else
            {
                try
                {
                    MaxLossLimit = NumberHelper.RoundDouble(double.Parse(s5_equity), 2);
                }
                catch
                {

                }
                s5_equity = MaxLossLimit.ToString();
            }

        }

        /// <summary>
        /// 检测持仓
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool[] HasPositions()
        {
            // Returns a two-element array. Element 0 is set when any slot has finished orders, a
            // long position or buy volume. Element 1 is set when any slot has long orders or close
            // volume.
            bool exists = false;
            bool contracted = false;

            // Scans the three instrument slots and skips any slot whose contract name is empty.
            // Finished and long orders are keyed by the contract name, while volumes and positions
            // are keyed by the instrument code.
            for (int i = 0; i < 3; i++)
            {
                string en = ContractNames[i];
                string id = InstrumentCodes[i];
                if (string.IsNullOrEmpty(en))
                {
                    continue;
                }
                if (!exists)
                {
                    if ((FinishedOrders.ContainsKey(en) && FinishedOrders[en].Count > 0) || (LongPosition.ContainsKey(id) && LongPosition[id] > 0) || (BuyVolume.ContainsKey(id) && BuyVolume[id] > 0))
                    {
                        exists = true;
                    }
                }
                if (!contracted)
                {
                    if ((LongOrdersByContract[en].Count > 0) || (CloseSellVolume[id] > 0) || (CloseBuyVolume[id] > 0))
                    {
                        contracted = true;
                    }
                }
                // Once both flags are true, the remaining slots cannot change the result, so the
                // scan stops early.
                if (exists && contracted)
                {
                    break;
                }
            }
            return new bool[2] { exists, contracted };

        }

        /// <summary>
        /// 重新计算资金
        /// </summary>
        /// <param name="c"></param>
        /// <param name="v"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAvailableFunds(double c, int v)
        {
            // Adds price × volume, rounded to two decimals. A negative volume subtracts. Example:
            // c 3500.5 and v -2 lower Available by 7001.
            double total = NumberHelper.RoundDouble(c * v, 2);
            MaxPositionValue = NumberHelper.Add(MaxPositionValue, total);
            // The new total is written to the account file on every call, so the file stays in
            // step with memory.
            FileUtil.WriteIniValue(AccountFile, "Profit", "Available", MaxPositionValue.ToString());
            LogState("available = " + MaxPositionValue.ToString());
        }

        /// <summary>
        /// 重新计算虚拟资金
        /// </summary>
        /// <param name="c"></param>
        /// <param name="v"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddVirtualAvailableFunds(double c, int v)
        {
            double total = NumberHelper.RoundDouble(c * v, 2);
            // The same update as AddAvailableFunds, applied to the virtual funds and the virtual
            // account file.
            ChartValue = NumberHelper.Add(ChartValue, total);
            FileUtil.WriteIniValue(VirtualAccountFile, "Profit", "Available", ChartValue.ToString());
            LogState("virAvailable = " + ChartValue.ToString());
        }

        /// <summary>
        /// 下单界面最大可下手数计算
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateAvailableLots()
        {
            for (int i = 0; i < 3; i++)
            {
                string id = InstrumentCodes[i];
                if (string.IsNullOrEmpty(id))
                {
                    continue;
                }
                bool log = FormChart.needLog || FilterFlags[id];
                // The larger of the ask and bid prices is used for the margin. When both are zero
                // (no quote yet), the lot count for that instrument is left unchanged.
                double pivot = Math.Max(AskPrice[id], BidPrice[id]);
                if (pivot > 0)
                {
                    // Margin per lot is price × contract multiplier × margin rate. Example: 3500 ×
                    // 10 × 0.1 = 3500. With 20000 available, Floor(5.71) gives 5 lots.
                    double margin = pivot * ContractMultiplier[id] * MarginRate[id];
                    if (log)
                    {
                        LogState("margin=" + margin.ToString());
                    }
                    double avlb;
                    // Instruments with AutoQuotaEnabled are sized from the virtual funds in
                    // ChartValue, and the others from MaxPositionValue.
                    if (AutoQuotaEnabled[id])
                    {
                        avlb = ChartValue;
                    }
                    else
                    {
                        avlb = MaxPositionValue;
                    }
                    // Negative funds would give a negative count, so the result is clamped to
                    // zero.
                    LotCounts[id] = Convert.ToInt32(Math.Floor(avlb / margin));
                    if (LotCounts[id] < 0)
                    {
                        LotCounts[id] = 0;
                    }
                    if (log)
                    {
                        LogState("avlbLot[" + id + "]=" + LotCounts[id].ToString());
                    }
                }

                // The detail form is refreshed only for the first instrument while it is visible,
                // through the UI invoker, and this runs even when no quote was available.
                if (id.Equals(FirstInstrumentCode) && DetailVisible)
                {
                    UiInvoker.Invoke(FormDetail.updateLotLimitCallback);
                }
            }
        }

        /// <summary>
        /// 登记合约信息并同步到本地文件
        /// </summary>
        /// <param name="inv"></param>
        /// <param name="instr"></param>
        /// <param name="exchange"></param>
        /// <param name="i"></param>
        /// <param name="m"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterInstrument(string inv, string instr, string exchange,double i,int m)
        {
            if (!IsLocked)
            {
                IsLocked = true;
            }
            // RecordCount counts every registration call, including repeats for the same
            // instrument.
            RecordCount++;

            // While the login form is active, the progress bar climbs by one per record and wraps
            // back to zero. Example: with DealStage 100, a value of 99 becomes 100, and 100
            // becomes 0.
            if (IsLoginFormActive)
            {
                if (BarCount < DealStage)
                {
                    BarCount++;
                }
                else
                {
                    BarCount = 0;
                }
                UiInvoker.Invoke(FormLogin.setProgressBarCallback, BarCount);
            }

            // The in-memory lists are de-duplicated, so calling this again for the same instrument
            // adds nothing to them.
            if (!AccountNames.Contains(inv))
            {
                AccountNames.Add(inv);
            }
            if (!ProductCodes.Contains(instr))
            {
                ProductCodes.Add(instr);
            }
            // LegalProductIds guards the file append, so each product is written to
            // LegalProductsFile at most once per run. Planned products are initialised only on
            // that first sight.
            if (!LegalProductIds.Contains(instr))
            {
                LegalProductIds.Add(instr);
                FileUtil.AppendLine(LegalProductsFile, instr);
                if (PlannedCodes.Contains(instr)) //初始化合约变量
                {
                    // Looks for the product in slots 0 to 2 of ProductInfoFile. Its variables are
                    // initialised and assigned with the matching slot index only when a slot is
                    // found.
                    int index = -1;
                    for (int j = 0; j < 3; j++)
                    {
                        string localID = FileUtil.ReadIniValue(ProductInfoFile, j.ToString(), "ProductID");
                        if (localID.Equals(instr))
                        {
                            index = j;
                            break;
                        }
                    }

                    if (index >= 0)
                    {
                        TreatVars.initializeVars(instr);
                        TreatVars.assignVars(instr, index, true);
                    }
                }
            }
            // Each inv is appended to LegalInstrumentsFile only once per run, guarded by
            // ActiveMainContracts.
            if (!ActiveMainContracts.Contains(inv))
            {
                ActiveMainContracts.Add(inv);
                FileUtil.AppendLine(LegalInstrumentsFile, inv);
            }

            // The inv-to-instr mapping is written to InsPrdIniFile only when it is new or has
            // changed, which avoids redundant INI writes.
            if (!InstrumentNames.ContainsKey(inv))
            {
                InstrumentNames.Add(inv, instr);
                FileUtil.WriteIniValue(InsPrdIniFile, "Instruments", inv, instr);
            }
            else if (!InstrumentNames[inv].Equals(instr))
            {
                InstrumentNames[inv] = instr;
                FileUtil.WriteIniValue(InsPrdIniFile, "Instruments", inv, instr);
            }

            string str;

            // The stored exchange is rewritten only when it is missing or differs from the one
            // just received.
            str = FileUtil.ReadIniValue(ExpiredInfoPath, instr, "ExchangeID");
            if (string.IsNullOrEmpty(str) || !exchange.Equals(str))
            {
                FileUtil.WriteIniValue(ExpiredInfoPath, instr, "ExchangeID", exchange);
            }

            // A missing or unparsable MinMove leaves scaleLocal at 0, which forces the received
            // value to be written.
            double scaleLocal = 0;
            try
            {
                scaleLocal = double.Parse(FileUtil.ReadIniValue(ExpiredInfoPath, instr, "MinMove"));
            }
            catch
            {

            }
            if (scaleLocal <= 0 || i != scaleLocal)
            {
                FileUtil.WriteIniValue(ExpiredInfoPath, instr, "MinMove", i.ToString());
            }

            // Multiple follows the same rule: unparsable or non-positive stored values, and any
            // mismatch, are overwritten with m.
            int mulLocal = 0;
            try
            {
                mulLocal = int.Parse(FileUtil.ReadIniValue(ExpiredInfoPath, instr, "Multiple"));
            }
            catch
            {

            }
            if (mulLocal <= 0 || m != mulLocal)
            {
                FileUtil.WriteIniValue(ExpiredInfoPath, instr, "Multiple", m.ToString());
            }

            // The insertion below runs only the first time a planned product becomes active, so
            // ActiveProductIds never holds duplicates.
            if (PlannedCodes.Contains(instr))
            {
                if (!ActiveProductIds.Contains(instr))
                {
                    //寻找插入位置
                    string pr = string.Empty;
                    string nx = string.Empty;
                    int c = PlannedCodes.Count;
                    // Finds the planned codes just before (pr) and just after (nx) instr, so
                    // ActiveProductIds keeps the same relative order as PlannedCodes. pr or nx
                    // stays empty when instr is first or last.
                    for (int j = 0; j < c; j++)
                    {
                        if (PlannedCodes[j].Equals(instr))
                        {
                            if (j > 0)
                            {
                                pr = PlannedCodes[j - 1];
                            }
                            if (j < c - 1)
                            {
                                nx = PlannedCodes[j + 1];
                            }
                        }
                    }
                    int target = -1;
                    int cNum = ActiveProductIds.Count;
                    // Whichever neighbour is found first wins: directly after pr, or directly
                    // before nx. Example: with ActiveProductIds {c} and instr b whose nx is c, b
                    // is inserted at index 0.
                    for (int k = 0; k < cNum; k++)
                    {
                        if (ActiveProductIds[k].Equals(pr))
                        {
                            if (k >= cNum - 1)
                            {
                                break;
                            }
                            target = k + 1;
                            break;
                        }
                        else if (ActiveProductIds[k].Equals(nx))
                        {
                            target = k;
                            break;
                        }
                    }

                    // Neither neighbour present yet (or pr is last): append. Example: PlannedCodes
                    // {a,b,c}, ActiveProductIds {a,c}, instr b → pr=a found at k=0, so b goes in
                    // at index 1.
                    if (target >= 0)
                    {
                        ActiveProductIds.Insert(target, instr);
                    }
                    else
                    {
                        ActiveProductIds.Add(instr);
                    }
                }

                // The exchange, tick size and multiplier are refreshed on every call for planned
                // products. UnitSize feeds the axis labels and ContractMultiplier feeds
                // UpdateAvailableLots.
                ProductLabels[instr] = exchange;
                UnitSize[instr] = i;
                ContractMultiplier[instr] = m;
            }
        }




    }
}
