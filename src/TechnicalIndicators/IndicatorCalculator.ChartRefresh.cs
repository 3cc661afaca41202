/*
 * Renders one chart panel into an offscreen bitmap. RefreshBars draws the visible bar window as
 * candles, or as a polyline for tick periods, and adds trade markers, overlay indicator lines,
 * lower indicator rows and axis text. RefreshLine draws the intraday segment line with an optional
 * indicator line and signed vertical bars, or a placeholder message when there are no segments
 * yet. Both look up per-instrument state in shared dictionaries keyed by the code at slot a, and
 * map prices to pixels through YAtPrice. Both finish by passing the bitmap to ShowOnPanel, which
 * swaps it into the panel and disposes the previous image.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TechnicalIndicators // Source File Name:   FormChart.cs, FormChart.Refresh.cs;FormChart.Active.cs
{

    partial class IndicatorCalculator
    {
		/// <summary>
		/// Bars are right-aligned: bar i2 starts at panelWidth - (endIndex - i2 + 1) * step. With
		/// panelWidth 800, step 8 and endIndex 100, bar 100 starts at x 792 and bar 99 at x 784.
		/// Bars are visited left to right because the h1 highlight flag carries state from one bar
		/// to the next. The guard checks and the slot lookups run outside the try, so errors there
		/// reach the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RefreshBars(int a)
		{
			// K线图界面刷新

			string mark = ContractNames[a];
			string query = InstrumentCodes[a];
			// Only VisibleBarCount is checked for the key; the other per-instrument dictionaries
			// are then indexed directly and must hold it too.
			if (!VisibleBarCount.ContainsKey(query))
			{
				return;
			}
			// The window must be non-negative with start not after end. Otherwise nothing is drawn
			// and the panel keeps its old image.
			if (VisibleStart[query] < 0 || VisibleEnd[query] < 0 || VisibleStart[query] > VisibleEnd[query])
			{
				return;
			}
			if (DoneFlags[query])
			{
				return;
			}
			if (UnitSize[query] <= 0.0)
			{
				return;
			}

			try
			{
				
				List<CTPUI.Bar> bars = BarSeries[query];
				// This is the horizontal step per bar. The candle body width comes separately from
				// BarWidth inside DrawPriceBar.
				int barWidth = BarCenterShift[query];
				int startIndex = VisibleStart[query];
				int endIndex = VisibleEnd[query];

				int panelWidth = CTPUI.FormChart.panelWidth;
				int panelHeight = CTPUI.FormChart.panelHeight;

				Bitmap bmp = new Bitmap(panelWidth, panelHeight);
				Graphics g = Graphics.FromImage(bmp);
				
				Pen pen = new Pen(Color.White, 1f);
				// This is a substring test, so any period name containing "tick" takes the
				// polyline path.
				if (BarPeriods[query].Contains("tick"))	// 当前为分笔级别
				{
					// Despite its name, x_prev carries a y coordinate. It starts at the first
					// visible bar's open, so the first segment runs from that open to that bar's
					// close.
					int x_prev = YAtPrice(query, bars[startIndex].Open);			// 最新点的开盘价
					for (int i2 = startIndex; i2 <= endIndex; i2++)
					{
						int x_start = panelWidth - (endIndex - i2 + 1) * barWidth;
						int y_prev = x_prev;
						int y_next = YAtPrice(query, bars[i2].Close);				// 收盘价决定刷新区域宽度范围右侧
						// Each close becomes the start of the next segment, which keeps the
						// polyline continuous across bars.
						x_prev = y_next;
						g.DrawLine(pen, x_start, y_prev, x_start + barWidth, y_next);	// 刷新柱状图，书面做法是分笔用折线

						// 刷新交易信号
						DrawDealMarkers(query, i2, x_start, g);

						// 刷新均线
						DrawIndicatorLines2(query, i2, x_start, g);

						// 刷新底部指标图
						DrawSubIndicators(query, i2, x_start, g);
					}
				}
				else	// 当前为分钟级别及以上
				{
					for (int i2 = startIndex; i2 <= endIndex; i2++)
					{
						int x_start = panelWidth - (endIndex - i2 + 1) * barWidth;
						CTPUI.Bar bar = bars[i2];
						int y_open = YAtPrice(query, bar.Open);					// 开盘价
						int y_high = YAtPrice(query, bar.High);					// 最高价
						int y_low = YAtPrice(query, bar.Low);					// 最低价
						int y_close = YAtPrice(query, bar.Close);				// 收盘价

						// 对于可能有新增的1小时柱状图的情况，需要判断哪些点为新增的1小时点
						if (BarPeriods[query].Equals("h1") || IndicatorCalculator.IsFuzzyMatch(BarPeriods[query], "h1"))
						{
							if (i2 <= 0)
							{
								OpenFlags[query] = true;
							}
							else
							{
								// CloseFlags keeps the previous bar's flag before it is
								// overwritten.
								CloseFlags[query] = OpenFlags[query];

								CTPUI.Bar lastBar = bars[i2 - 1];

								// The flag marks the bar where time reaches BarSizes. On the same
								// date it is true only when the last bar was below the threshold
								// and this bar is at or above it. On a new date it is false only
								// when this bar is below the threshold and the last bar was at or
								// above it. With threshold 900: same date, times 800 then 930 give
								// true, and 930 then 1000 give false. New date, times 1400 then
								// 930 give true.
								if (bar.date > lastBar.date)
								{
									if (bar.time >= BarSizes[query])
									{
										OpenFlags[query] = true;
									}
									else
									{
										if (lastBar.time >= BarSizes[query])
										{
											OpenFlags[query] = false;
										}
										else
										{
											OpenFlags[query] = true;
										}
									}
								}
								else
								{
									if (bar.time >= BarSizes[query])
									{
										if (lastBar.time < BarSizes[query])
										{
											OpenFlags[query] = true;
										}
										else
										{
											OpenFlags[query] = false;
										}
									}
									else
									{
										OpenFlags[query] = false;
									}
								}
							}
						}

						// OpenFlags is passed as showColorYellow, so a flagged bar is painted
						// yellow whatever its direction.
						DrawPriceBar(query, x_start, y_open, y_high, y_low, y_close, OpenFlags[query], g);

						// 刷新交易信号
						DrawDealMarkers(query, i2, x_start, g);

						// 刷新均线
						DrawIndicatorLines(query, i2, x_start, g);

						// 刷新底部指标图
						DrawChartRows(query, i2, x_start, g);
					}
				}
				
				// 刷新停靠点
				DrawSymbolOverlay(query, mark, g);

				// These overlays run after the bar loop so that they paint over the bars and
				// indicator lines.
				DrawChartOverlay(query, g);

				// 刷新坐标轴文字
				DrawPriceAxis(query, g);

				DrawIndicatorAxis(query, g);

				// The inner try logs a failed panel swap but still lets g be disposed below.
				try
				{
					ShowOnPanel(a, bmp);
				}
				catch (Exception ex)
				{
                    LogOrder(a.ToString() + "号refreshBars异常：" + ex.ToString());
				}

				g.Dispose();
			}
			catch (Exception ex)
			{
				LogOrder(a.ToString() + "号refreshBars异常：" + ex.ToString());
			}
		}

		/// <summary>
		/// Draws the day as one segment per entry of SegmentHistory, placed on a fixed grid of
		/// DayBarCounts slots across diagramWidth. Each segment runs from the previous close to its
		/// own close; the first one starts at DayOpen. Unlike RefreshBars, this method does not
		/// check the visible window, and its guard checks sit inside the try.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RefreshLine(int a)
		{
			try
			{
				string mark = ContractNames[a];
				string query = InstrumentCodes[a];
				if (DoneFlags[query])
				{
					return;
				}
				if (UnitSize[query] <= 0.0)
				{
					return;
				}
				if (!SegmentHistory.ContainsKey(query))
				{
					return;
				}

				List<CTPUI.ChartSegment> segs = SegmentHistory[query];
				
				int panelWidth = CTPUI.FormChart.panelWidth;
				int panelHeight = CTPUI.FormChart.panelHeight;

				Bitmap bmp = new Bitmap(panelWidth, panelHeight);
				Graphics g = Graphics.FromImage(bmp);

				int count = Enumerable.Count(segs);
				if (count > 0)
				{
					int xMin = 0;
					// This gives pixels per slot. For example, a diagramWidth of 720 with 240
					// slots gives 3.0, so slot 10 spans x from leftMargin+30 to leftMargin+33.
					double xRate = CTPUI.FormChart.diagramWidth / ((double)(DayBarCounts[query]));		// x方向比率

					int xEnd_prev = 0, x_prev = 0, yC_prev = 0;
					
					for (int j = 0; j < count; j++)
					{
						// Slot indices are forced to be strictly increasing, starting above 0.
						// Returned indices 0, 5, 5, 3 become 1, 5, 6, 7, so no segment overlaps or
						// goes backwards.
						int idx = CTPUI.FormChart.F066(a, segs[j].time, BarSizes[query], ContractYear[query], BatchCounts[query]);
						if (idx <= xMin)
						{
							idx = xMin + 1;						// 当前莫名其妙showIdx变成了比xMin小的值，导致出现中间一段线没画上，下述代码修正
						}
						xMin = idx;

						int x = CTPUI.FormChart.leftMargin + (int)Math.Ceiling(idx * xRate);
						// Because of Ceiling, consecutive slots share an endpoint: slot 10 ends
						// where slot 11 starts. A connector is therefore drawn only when slots are
						// skipped.
						int xEnd = CTPUI.FormChart.leftMargin + (int)Math.Ceiling((idx + 1) * xRate);

						int yT = 0;
						if(j == 0)
                        {
							yT = YAtPrice(query, DayOpen[query]);
						}
						else
                        {
							yT = YAtPrice(query, segs[j - 1].C);					// 上一个时间点的收盘价
						}
						int yC = YAtPrice(query, segs[j].C);						// 当前时间点的收盘价

						// This pen serves only the optional indicator line; the price line gets
						// its own pen below.
						Pen myPen = new Pen(LineMainIndColor, 1f);

						// 如果在生成他的指标的话，那么插入对应的指标线
						if (CallFlags[query])
						{
							int yP = 0;					// 指标昨日指
							if (j == 0)
							{
								yP = yT;
							}
							else
							{
								yP = YAtPrice(query, segs[j - 1].ind);
							}
							int yInd = YAtPrice(query, segs[j].ind);		// 指标今日指
							g.DrawLine(myPen, x, yP, xEnd, yInd);

							// 如果在生成他的指标的话，并且是中间对应的连接线，则插入对应的两个值
							if (j > 0 && x > xEnd_prev)
							{
								g.DrawLine(myPen, xEnd_prev, yC_prev, x, yP);
							}

							yC_prev = yInd;
						}

						// 按照涨跌情况进行着色处理
						if(FailFlags[query])
                        {
							myPen = new Pen(HeaderTextColor);
                        }
						else
                        {
							myPen = new Pen(AxisColor);
                        }
						g.DrawLine(myPen, x, yT, xEnd, yC);

						// 插入连接线
						if (j > 0 && x > xEnd_prev)
						{
							g.DrawLine(myPen, xEnd_prev, x_prev, x, yT);
						}

						// 更新为最近两个点
						xEnd_prev = xEnd;
						// Despite its name, x_prev holds the y of the current close, so that the
						// next connector starts there.
						x_prev = yC;

						if (PutFlags[query])
						{
							// This is the baseline from which bar tops are measured. Larger
							// magnitudes of V give a smaller y2, which means a taller bar reaching
							// up from the panel bottom.
							int g_height = PanelTop[query] + AltPriceAreaHeight[query] + CTPUI.FormChart.bottomMargin + CTPUI.FormChart.topMarginInd;		// 图形区域高度，从上方margin到下方margin
							int yIndTop = CTPUI.FormChart.panelHeight;

							// 处理指标点
							int indV = segs[j].V;
							// For example, with g_height 400, NoiseValues 0.5, MaxPositions 200
							// and V -80, y2 = 400 + 0.5 * 120 = 460, and the line drawn at xEnd
							// runs from panelHeight up to 460.
							int y2 = g_height + (int)(NoiseValues[query] * (MaxPositions[query] - Common.NumberHelper.GetAbsoluteInt(indV)));

							// 绘制指标线
							if(indV >= 0)
                            {
								myPen = new Pen(TrendColors[0], 1f);		// 成交量为正
							}
							else
                            {
								myPen = new Pen(TrendColors[1], 1f);		// 成交量为负
                            }
							g.DrawLine(myPen, xEnd, yIndTop, xEnd, y2);

							// 最后一个点时绘制指标区域的分隔线
							if (j == count - 1)
							{
								myPen = new Pen(GridColor);
								g.DrawLine(myPen, 0, g_height - CTPUI.FormChart.topMarginInd, CTPUI.FormChart.panelWidth, g_height - CTPUI.FormChart.topMarginInd);
							}
						}
				}
					

					// 把最新的图形生成出来
					// 插入停靠点
					DrawSymbolOverlay(query, mark, g);

					// 描述行情相关数据 最高点 最低点
					DrawSegmentInfo(query, count, g);

					// 坐标y轴文字
					Font font = new Font("Arial", 9f);
					SolidBrush brush = new SolidBrush(MutedColor);
					PointF location;

					// The four percentage labels mark the top, the bottom and the two thirds of
					// the main area. Integer division sets the thirds, and the small offsets keep
					// the 9pt text inside the area.
					int g_top = PanelTop[query];																// 主图形区域顶部
					int g_bottom = PanelTop[query] + AltPriceAreaHeight[query] + CTPUI.FormChart.bottomMargin;		// 主图形区域底部
					
					// Bounds are expressed as percent moves from DayOpen. For example, with
					// DayOpen 100, BasisValues 103 and ForwardValues 97, the bounds are 3 and -3.
					// Then vDelta is 1.998, which puts the inner labels at about 1.0 and -1.0
					// before formatting.
					double vUpPercent = 100 * (BasisValues[query] - DayOpen[query]) / DayOpen[query];		// 涨幅上边界
					double vDownPercent = 100 * (ForwardValues[query] - DayOpen[query]) / DayOpen[query];	// 跌幅下边界
					double vDelta = 0.333 * (vUpPercent - vDownPercent);
					double vUpMidPercent = vUpPercent - vDelta;													// 涨幅上中边界
					double vDownMidPercent = vDownPercent + vDelta;												// 跌幅下中边界

					location = new PointF(2, g_top + 2);
					g.DrawString(Common.NumberHelper.RoundDecimalString(vUpPercent, 1) + "%", font, brush, location);

					location = new PointF(2, g_bottom - 11);
					g.DrawString(Common.NumberHelper.RoundDecimalString(vDownPercent, 1) + "%", font, brush, location);

					int delta_y = (g_bottom - g_top) / 3;
					location = new PointF(2, g_top + delta_y - 4);
					g.DrawString(Common.NumberHelper.RoundDecimalString(vUpMidPercent, 1) + "%", font, brush, location);

					location = new PointF(2, g_bottom - delta_y - 4);
					g.DrawString(Common.NumberHelper.RoundDecimalString(vDownMidPercent, 1) + "%", font, brush, location);

					// 指标图形区域
					if (PutFlags[query])
					{
						// The indicator area gets three integer labels: MaxPositions at the top,
						// BlockCounts at the bottom and their truncated mean in the middle. For
						// example, 200 and 0 give a middle label of 100.
						int g_top2 = PanelTop[query] + AltPriceAreaHeight[query] + CTPUI.FormChart.bottomMargin;		// 指标图形区域顶部
						int g_bottom2 = PanelTop[query] + PriceAreaHeight[query] + CTPUI.FormChart.bottomMargin + CTPUI.FormChart.topMarginInd + SmoothCounts[query];	// 指标图形区域底部

						// 坐标y轴文字
						double vUp = MaxPositions[query];					// 成交量上边界
						double vDown = BlockCounts[query];				// 成交量下边界
						double vMid = 0.5 * (vUp + vDown);				// 成交量中间值

						location = new PointF(2, g_top2 + 2);
						g.DrawString(((int)vUp).ToString(), font, brush, location);

						location = new PointF(2, g_bottom2 - 11);
						g.DrawString(((int)vDown).ToString(), font, brush, location);

						location = new PointF(2, (g_top2 + g_bottom2) / 2 - 4);
						g.DrawString(((int)vMid).ToString(), font, brush, location);
					}

					// 把主图形和指标图形合并到一起

					try
					{
						ShowOnPanel(a, bmp);
					}
					catch (Exception ex)
					{
                        LogOrder(a.ToString() + "号refreshLine异常：" + ex.ToString());
					}
				}
				else
				{
					// 当前分组无分时线信息
					string s1 = "本交易日 " + TradeSizes[query].ToString() + " " + CTPUI.FormReview.timeString(BarSizes[query]) + " ～ " + Period[query].ToString() + " " + CTPUI.FormReview.timeString(BarCounts[query]);
					// With no segments, the bitmap shows only a three-line message. The message
					// block is right-aligned with a 60px margin and clamped to x 10 on narrow
					// panels.
					string s2 = "尚无分时线，请等待开盘后接收行情";
					string s3 = "如需查看历史行情，请切换到K线图";
					Font font = new Font("宋体", 10f);
					SolidBrush brush = new SolidBrush(Color.White);
					int width1 = (int)(g.MeasureString(s1, font).Width);
					int width2 = (int)(g.MeasureString(s2, font).Width);
					int width3 = (int)(g.MeasureString(s3, font).Width);
					int maxWidth = width1;
					if(width2 > maxWidth)
                    {
						maxWidth = width2;
                    }
					if(width3 > maxWidth)
                    {
						maxWidth = width3;
                    }
					// The block is placed by its widest line. For example, with panelWidth 800 and
					// a widest line of 300, x_start is 440.
					int x_start = panelWidth - 60 - maxWidth;
					if(x_start < 10)
                    {
						x_start = 10;
                    }

					int height = (int)(g.MeasureString(s1, font).Height);
					// The block is five line-heights tall (text, gap, text, gap, text) and is
					// centred vertically.
					int y_start = (panelHeight - 5 * height) / 2;

					PointF location = new PointF(x_start, y_start);
					g.DrawString(s1, font, brush, location);

					location = new PointF(x_start, y_start + 2 * height);
					g.DrawString(s2, font, brush, location);

					location = new PointF(x_start, y_start + 4 * height);
					g.DrawString(s3, font, brush, location);

					try
					{
						ShowOnPanel(a, bmp);
					}
					catch (Exception ex)
					{
                        LogOrder(a.ToString() + "号refreshLine异常：" + ex.ToString());
					}
				}

				// Disposing g leaves bmp usable; the panel now holds it.
				g.Dispose();
			}
			catch (Exception ex)
			{
                LogOrder(a.ToString() + "号refreshLine异常：" + ex.ToString());
			}
		}

		/// <summary>
		/// An empty or null first argument counts as a match, and an empty or null second argument
		/// (with a non-empty first) does not. Otherwise a terminator character is appended to both
		/// strings, and the result is true only when CompareText returns exactly 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsFuzzyMatch(string a, string b)
		{
			if (string.IsNullOrEmpty(a))
			{
				return true;
			}
			if (string.IsNullOrEmpty(b))
			{
				return false;
			}
			if (CompareText((a + "\0").ToCharArray(), (b + "\0").ToCharArray()) == 1)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Picks colour index 0 when y_close is less than y_open, 1 when it is greater and 2 when
		/// they are equal. FailFlags selects WarningColors over MutedColors, and the yellow flag
		/// overrides both. The wicks are drawn at the horizontal centre barX + barWidth/2. For
		/// example, y_open 120 and y_close 100 give index 0 and a body rectangle at y 100 with
		/// height 20. Equal values draw a horizontal line instead of a body.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void DrawPriceBar(string paramString, int barX, int y_open, int y_high, int y_low, int y_close, bool showColorYellow, Graphics g)
		{
			// 获得开收价格
			Color color;		// color 选用红，绿，灰色
			bool isDojiLine = false;	// 当前柱状线是否收开盘平线

			if (y_close < y_open)
			{
				if (!showColorYellow)
				{
					if(FailFlags[paramString])
                    {
						color = WarningColors[0];
                    }
					else
                    {
						color = MutedColors[0];
					}
				}
				else
				{
					color = Color.Yellow;
				}
			}
			else if (y_close > y_open)
			{
				if (!showColorYellow)
				{
					if (FailFlags[paramString])
					{
						color = WarningColors[1];
					}
					else
					{
						color = MutedColors[1];
					}
				}
				else
				{
					color = Color.Yellow;
				}
			}
			else
			{
				if (!showColorYellow)
				{
					if (FailFlags[paramString])
					{
						color = WarningColors[2];
					}
					else
					{
						color = MutedColors[2];
					}
				}
				else
				{
					color = Color.Yellow;
				}
				isDojiLine = true;
			}

			int tempValue1 = Min(y_open, y_close);		// 开盘价和收盘价之间最小的那个绘图价格
			int tempValue2 = Common.NumberHelper.Max(y_open, y_close);		// 开盘价和收盘价之间最大的那个绘图价格
			
			Pen pen = new Pen(color, 1f);
			// The body width comes from BarWidth, separate from the step between bars, so gaps
			// between candles are possible.
			int barWidth = BarWidth[paramString];
			g.DrawLine(pen, barX + barWidth / 2, y_high, barX + barWidth / 2, tempValue1);	// 绘制柱形图上方线
			if (isDojiLine)
			{
				g.DrawLine(pen, barX, y_close, barX + barWidth, y_close);
			}
			else
			{
				SolidBrush solidBrush = new SolidBrush(color);
				g.FillRectangle(solidBrush, barX, tempValue1, barWidth, tempValue2 - tempValue1);
			}
			g.DrawLine(pen, barX + barWidth / 2, tempValue2, barX + barWidth / 2, y_low);	// 绘制柱形图下方线
		}

		/// <summary>
		/// Iterates the deals stored on one bar. Type N marks are filled triangles at a quarter of
		/// the bar width. Type X marks are yellow triangles at three quarters, with the rounded
		/// profit written in brackets. Direction B puts the apex at the price with the base below;
		/// S puts the base above. Any other type or direction draws nothing. For example, with barX
		/// 100 and width 8, x1 is 102, x2 is 106 and the profit text starts at x 86.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void DrawDealMarkers(string paramString, int index, int barX, Graphics g)
		{
			List<CTPUI.Deal> list = BarSeries[paramString][index].strgDeals;
			
			int barWidth = BarWidth[paramString];
			int count = list.Count;
			for (int j = 0; j < count; j++)
			{
				CTPUI.Deal deal = list[j];

				int y_sign = YAtPrice(paramString, deal.price);

				int y_delta = 6;
				int x1 = barX + barWidth / 4;
				int x2 = barX + 3 * barWidth / 4;
				int edge = 4;

				if (deal.type.Equals("N"))
				{
					if (deal.direction.Equals("B"))		// 买入
					{
						SolidBrush solidBrush = new SolidBrush(Color.FromArgb(255, 80, 0));
						Point[] corners = new Point[3];
						corners[0] = new Point(x1, y_sign);
						corners[1] = new Point(x1 + edge, y_sign + y_delta);
						corners[2] = new Point(x1 - edge, y_sign + y_delta);
						g.FillPolygon(solidBrush, corners);
					}
					else if (deal.direction.Equals("S"))		// 卖出
					{
						SolidBrush solidBrush = new SolidBrush(Color.FromArgb(80, 200, 0));
						Point[] corners = new Point[3];
						corners[0] = new Point(x1, y_sign);
						corners[1] = new Point(x1 + edge, y_sign - y_delta);
						corners[2] = new Point(x1 - edge, y_sign - y_delta);
						g.FillPolygon(solidBrush, corners);
					}

				}
				else if (deal.type.Equals("X"))		// 平仓点
				{
					Font font = new Font("Arial", 12f);
					SolidBrush solidBrush;
					if (deal.direction.Equals("B"))
					{
						solidBrush = new SolidBrush(Color.FromArgb(255, 255, 0));
						Point[] corners = new Point[3];
						corners[0] = new Point(x2, y_sign);
						corners[1] = new Point(x2 + edge, y_sign + y_delta);
						corners[2] = new Point(x2 - edge, y_sign + y_delta);
						g.FillPolygon(solidBrush, corners);

						// Any profit of zero or more is written in OrangeRed; only a negative
						// profit is written in white.
						if (deal.profit < 0.0)
						{
							solidBrush = new SolidBrush(Color.White);
						}
						else
						{
							solidBrush = new SolidBrush(Color.OrangeRed);
						}
						// The buy label sits below the marker but is clamped to 16px above
						// PriceAreaHeight.
						Point point = new Point(x2 - 5 * edge, Min(PriceAreaHeight[paramString] - 16, y_sign + y_delta + 2));
						g.DrawString("【" + Math.Round(deal.profit).ToString() + "】", font, solidBrush, point);
					}
					else if (deal.direction.Equals("S"))
					{
						solidBrush = new SolidBrush(Color.FromArgb(255, 255, 0));
						Point[] corners = new Point[3];
						corners[0] = new Point(x2, y_sign);
						corners[1] = new Point(x2 + edge, y_sign - y_delta);
						corners[2] = new Point(x2 - edge, y_sign - y_delta);
						g.FillPolygon(solidBrush, corners);

						if (deal.profit < 0.0)
						{
							solidBrush = new SolidBrush(Color.White);
						}
						else
						{
							solidBrush = new SolidBrush(Color.OrangeRed);
						}
						// The sell label sits above the marker and is clamped so that it never
						// starts above y 2.
						Point point = new Point(x2 - 5 * edge, Common.NumberHelper.Max(2, y_sign - y_delta - 16));
						g.DrawString("【" + Math.Round(deal.profit).ToString() + "】", font, solidBrush, point);
					}
				}
			}
		}

		/// <summary>
		/// Used on the tick path. Each indicator line for bar index runs from the previous bar's
		/// value at barX to this bar's value one step to the right, so index 0 is skipped. The
		/// indicator is chosen by an exact match on IndicatorTypes, and an unknown type draws
		/// nothing. A value that is missing or not positive suppresses its segment.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void DrawIndicatorLines2(string paramString, int index, int barX, Graphics g)
		{
			if (index > 0)	// 均线绘制
			{
				int startX = barX;
				int stopX = barX + BarCenterShift[paramString];

				List<CTPUI.Bar> list2 = BarSeries[paramString];

				if (IndicatorTypes[paramString].Equals("ma"))			// 绘制移动均线MA
				{
					int[] numArr = MaPeriods[paramString];
					int length2 = numArr.Length;
					for (int m = 0; m < length2; m++)
					{
						int num = numArr[m];			// 第m天的均线
						if (num > 0)
						{
							double preY = 0.0;
							double currY = 0.0;
							if (list2[index - 1].MovingAverageByPeriod.ContainsKey(num))
							{
								preY = list2[index - 1].MovingAverageByPeriod[num];
							}
							if (list2[index].MovingAverageByPeriod.ContainsKey(num))
							{
								currY = list2[index].MovingAverageByPeriod[num];
							}

							if (preY > 0.0 && currY > 0.0)
							{
								int prevY = YAtPrice(paramString, preY);
								int nextY = YAtPrice(paramString, currY);
								Pen pen = new Pen(HeatColors[m], 1f);
								g.DrawLine(pen, startX, prevY, stopX, nextY);
							}
						}
					}
				}
				else if (IndicatorTypes[paramString].Equals("ema"))		// 绘制指数移动均线EMA
				{
					int[] numArr = EmaPeriods[paramString];
					int length2 = numArr.Length;
					for (int m = 0; m < length2; m++)
					{
						int num = numArr[m];			// 第m天的均线
						if (num > 0)
						{
							double preY = 0.0;
							double currY = 0.0;
							if (list2[index - 1].ExponentialMovingAverageByPeriod.ContainsKey(num))
							{
								preY = list2[index - 1].ExponentialMovingAverageByPeriod[num];
							}
							if (list2[index].ExponentialMovingAverageByPeriod.ContainsKey(num))
							{
								currY = list2[index].ExponentialMovingAverageByPeriod[num];
							}

							if (preY > 0.0 && currY > 0.0)
							{
								int prevY = YAtPrice(paramString, preY);
								int nextY = YAtPrice(paramString, currY);
								Pen pen = new Pen(EmaColors[m], 1f);
								g.DrawLine(pen, startX, prevY, stopX, nextY);
							}
						}
					}
				}
				else if (IndicatorTypes[paramString].Equals("boll"))	// 绘制BOLL线
				{
					// Only element 0 of each band array is tested before elements 2 and 3 are
					// drawn; element 1 is not drawn.
					double[] preBoll = list2[index - 1].boll;
					double[] currBoll = list2[index].boll;

					double preBollTop = preBoll[0];
					double currBollTop = currBoll[0];
					if (preBollTop > 0.0 && currBollTop > 0.0)
					{
						int prevY = YAtPrice(paramString, preBollTop);
						int nextY = YAtPrice(paramString, currBollTop);
						Pen pen = new Pen(BollColors[0], 1f);
						g.DrawLine(pen, startX, prevY, stopX, nextY);

						double preBollBand = preBoll[2];
						double preBollBottom = preBoll[3];
						double currBollBand = currBoll[2];
						double currBollBottom = currBoll[3];

						// 绘制BOLL下轨
						prevY = YAtPrice(paramString, preBollBand);
						nextY = YAtPrice(paramString, currBollBand);
						pen = new Pen(BollColors[1], 1f);
						g.DrawLine(pen, startX, prevY, stopX, nextY);

						// 绘制BOLL上轨
						prevY = YAtPrice(paramString, preBollBottom);
						nextY = YAtPrice(paramString, currBollBottom);
						pen = new Pen(BollColors[2], 1f);
						g.DrawLine(pen, startX, prevY, stopX, nextY);
					}
				}
				else if (IndicatorTypes[paramString].Equals("bbiboll"))		// 绘制BBI线
				{
					int[] m1_m2_m3_m4 = BbiBollPeriods[paramString];
					double num2 = 0.0;
					if (list2[index - 1].BbiValuesByParams.ContainsKey(m1_m2_m3_m4))
					{
						num2 = list2[index - 1].BbiValuesByParams[m1_m2_m3_m4];
					}
					double num3 = 0.0;
					if (list2[index].BbiValuesByParams.ContainsKey(m1_m2_m3_m4))
					{
						num3 = list2[index].BbiValuesByParams[m1_m2_m3_m4];
					}

					double[] numArr2 = list2[index - 1].bbiboll;
					double[] numArr3 = list2[index].bbiboll;
					// Both the BBI value and element 0 of each band array must be positive before
					// anything in this group is drawn.
					if (num2 > 0.0 && num3 > 0.0 && numArr2[0] > 0.0 && numArr3[0] > 0.0)
					{
						int prevY = YAtPrice(paramString, num2);
						int nextY = YAtPrice(paramString, num3);
						Pen pen = new Pen(BbiBollColors[0], 1f);
						g.DrawLine(pen, startX, prevY, stopX, nextY);

						double preBollBand = numArr2[2];
						double preBollBottom = numArr2[3];
						double currBollBand = numArr3[2];
						double currBollBottom = numArr3[3];

						// 绘制BOLL下轨
						prevY = YAtPrice(paramString, preBollBand);
						nextY = YAtPrice(paramString, currBollBand);
						pen = new Pen(BbiBollColors[1], 1f);
						g.DrawLine(pen, startX, prevY, stopX, nextY);

						// 绘制BOLL上轨
						prevY = YAtPrice(paramString, preBollBottom);
						nextY = YAtPrice(paramString, currBollBottom);
						pen = new Pen(BbiBollColors[2], 1f);
						g.DrawLine(pen, startX, prevY, stopX, nextY);
					}
				}
				else if (IndicatorTypes[paramString].Equals("ene"))		// 绘制ENE线
				{
					int m = EnePeriod[paramString];
					int[] m1_m2 = BucketRanges[paramString];
					double num2 = 0.0;
					if (list2[index - 1].MovingAverageByPeriod.ContainsKey(m))
					{
						num2 = list2[index - 1].MovingAverageByPeriod[m];
					}
					double num3 = 0.0;
					if (list2[index].MovingAverageByPeriod.ContainsKey(m))
					{
						num3 = list2[index].MovingAverageByPeriod[m];
					}
					if (num2 > 0.0 && num3 > 0.0)
					{
						int nextY2 = YAtPrice(paramString, num2);
						int nextY3 = YAtPrice(paramString, num3);

						Pen pen = new Pen(EnvelopeColors[0], 1f);
						g.DrawLine(pen, startX, nextY2, stopX, nextY3);

						// The band arrays are read without a ContainsKey check. If the key is
						// absent, the exception ends the whole refresh and is logged by
						// RefreshBars.
						double[] numArr2 = list2[index - 1].EneValuesByParams[m1_m2];		// 附加上下轨
						double[] numArr3 = list2[index].EneValuesByParams[m1_m2];
						double arrnext1_0 = numArr2[0];
						double arrnext1_1 = numArr2[1];
						double arrnext1_2 = numArr2[2];
						double arrnext1_3 = numArr2[3];
						double arrnext1_4 = numArr3[0];
						double arrnext1_5 = numArr3[1];
						double arrnext1_6 = numArr3[2];
						double arrnext1_7 = numArr3[3];

						nextY2 = YAtPrice(paramString, arrnext1_0);
						nextY3 = YAtPrice(paramString, arrnext1_4);

						pen = new Pen(EnvelopeColors[1], 1f);
						g.DrawLine(pen, startX, nextY2, stopX, nextY3);

						nextY2 = YAtPrice(paramString, arrnext1_1);
						nextY3 = YAtPrice(paramString, arrnext1_5);

						pen = new Pen(EnvelopeColors[2], 1f);
						g.DrawLine(pen, startX, nextY2, stopX, nextY3);

						nextY2 = YAtPrice(paramString, arrnext1_2);
						nextY3 = YAtPrice(paramString, arrnext1_6);

						pen = new Pen(EnvelopeColors[3], 1f);
						g.DrawLine(pen, startX, nextY2, stopX, nextY3);

						nextY2 = YAtPrice(paramString, arrnext1_3);
						nextY3 = YAtPrice(paramString, arrnext1_7);

						pen = new Pen(EnvelopeColors[4], 1f);
						g.DrawLine(pen, startX, nextY2, stopX, nextY3);
					}
				}
				else if(IndicatorTypes[paramString].Equals("bbi"))			// 绘制BBI线
				{
					int[] m1_m2_m3_m4 = BbiPeriods[paramString];
					double preNum = 0.0;
					if (list2[index - 1].BbiValuesByParams.ContainsKey(m1_m2_m3_m4))
					{
						preNum = list2[index - 1].BbiValuesByParams[m1_m2_m3_m4];
					}
					double nextNum = 0.0;
					if (list2[index].BbiValuesByParams.ContainsKey(m1_m2_m3_m4))
					{
						nextNum = list2[index].BbiValuesByParams[m1_m2_m3_m4];
					}
					if (preNum > 0.0 && nextNum > 0.0)
					{
						int nextY2 = YAtPrice(paramString, preNum);
						int nextY3 = YAtPrice(paramString, nextNum);
						// The single BBI line is drawn with BackColor.
						Pen pen = new Pen(BackColor, 1f);
						g.DrawLine(pen, startX, nextY2, stopX, nextY3);
					}
				}
			}
		}

		/// <summary>
		/// Lays out the lower indicator rows one under another below the price area. Each row is a
		/// topMarginInd gap followed by a plot MomentumCounts pixels high. For example, with
		/// PanelTop 10, PriceAreaHeight 300, bottomMargin 20, topMarginInd 15 and MomentumCounts
		/// 60, row 0 plots from y 345 to 405 and row 1 from 420 to 480.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private static void DrawSubIndicators(string param, int index, int barX, Graphics g)
		{
			int indCount = IndicatorCounts[param];
			if (indCount > 0)
			{
				int x_prev = barX;
				int x_next = barX + BarCenterShift[param];
				for (int j = 0; j < indCount; j++)
				{
					string text = IndicatorNames[param][j];		// 指标文本

					int y_prev = PanelTop[param] + PriceAreaHeight[param] + CTPUI.FormChart.bottomMargin + j * (CTPUI.FormChart.topMarginInd + MomentumCounts[param]) + CTPUI.FormChart.topMarginInd;
					int y_next = PanelTop[param] + PriceAreaHeight[param] + CTPUI.FormChart.bottomMargin + (j + 1) * (CTPUI.FormChart.topMarginInd + MomentumCounts[param]);

					DrawRowIndicator(param, index, text, barX, x_prev, x_next, y_prev, y_next, g);

					// Separators are drawn only once per refresh, on the rightmost visible bar.
					// Each one sits at the top of a row's gap: y 330 and 405 in the example above.
					if (index == VisibleEnd[param])		// 绘制底部停靠线，可视区域最右侧的位置
					{
						Pen pen = new Pen(GridColor, 1f);
						g.DrawLine(pen, 0, y_prev - CTPUI.FormChart.topMarginInd, CTPUI.FormChart.panelWidth, y_prev - CTPUI.FormChart.topMarginInd);
					}
				}
			}
		}

		/// <summary>
		/// Hands a finished bitmap to panel a and disposes the one it replaces.
		/// </summary>
		private static void ShowOnPanel(int a, Image bmp)
		{
			// The old image is captured before the swap so that it can still be released
			// afterwards.
			Image oldImage = CTPUI.FormChart.panels[a].Image;
			CTPUI.FormChart.panels[a].Image = bmp;
			// The identity check keeps a bitmap that is assigned again from being disposed while
			// the panel is using it.
			if (oldImage != null && oldImage != bmp)
			{
				oldImage.Dispose();
			}
		}
	}
}
