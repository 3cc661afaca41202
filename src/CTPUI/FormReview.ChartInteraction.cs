/*
 * Draws the value labels for a review chart's price and indicator areas and handles mouse and zoom
 * input on three chart panels. Most state is kept per instrument id in dictionaries: the bar list,
 * the current (cursor) bar index, the first visible bar index and the selected bar. Bar width, bar
 * spacing and visible bar count are shared by all panels. A mouse press stores its start point.
 * The release then either selects a bar and snaps a cross price, clears the selection, or pans by
 * whole bars and moves the other panels to the same time. Panning and zooming both end in
 * reloadChart, which recomputes value ranges before repainting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormReview : Form
    {
        /// <summary>
        /// Writes four price labels down the left edge of the price area, at its top, one third
        /// down, two thirds down and bottom. The values come from highPrice and lowByInd. Each
        /// value goes through NumberHelper.RoundToMultiple with the instrument's ReserveValues
        /// entry as the step, then is shown with that step's decimal places.
        /// </summary>
        private void DrawPriceAxis( string ins, string panelID, System.Drawing.Graphics dc )
        {
            double prc_center = IndicatorCalculator.ReserveValues[ins];
            SolidBrush sbrush = new SolidBrush(textColor);
            Font arialFont = new Font("Arial", 9);


            int h1 = IndicatorCalculator.PanelTop[panelID];
            // Bottom of the price area. The first indicator row in DrawIndicatorAxis starts one
            // pixel below this, at PanelTop + TopOffsets + bottomMargin.
            int h2 = h1 + TopOffsets[ins] + FormChart.bottomMargin - 1;

            double vhigh = highPrice[ins];
            double vlow = lowByInd[ins];
            // For example, high 3600 and low 3300 give d1 = 99.9, so the inner values are 3500.1
            // and 3399.9 before rounding.
            double d1 = 0.333 * (vhigh - vlow);
            double v1 = vhigh - d1;
            double v2 = vlow + d1;
            string tag1 = NumberHelper.MatchDecimalPlaces( NumberHelper.RoundToMultiple( vhigh, prc_center ), prc_center);
            string tag2 = NumberHelper.MatchDecimalPlaces(NumberHelper.RoundToMultiple( vlow, prc_center ), prc_center);
            string tag3 = NumberHelper.MatchDecimalPlaces( NumberHelper.RoundToMultiple( v1, prc_center ), prc_center);
            string tag4 = NumberHelper.MatchDecimalPlaces(NumberHelper.RoundToMultiple( v2, prc_center ), prc_center);

            // The y offsets of +2, -11 and -4 keep 9-point text inside the area: the top label
            // hangs below the top edge, the bottom label sits above the bottom edge, and the
            // middle labels are roughly centred on their line.
            PointF ppp = new PointF( 2, h1 + 2 );
            dc.DrawString(tag1, arialFont, sbrush, ppp);

            ppp = new PointF(2, h2 - 11);
            dc.DrawString(tag2, arialFont, sbrush, ppp);

            // Integer thirds of the pixel height. With h1 = 0 and h2 = 300, d = 100, so the inner
            // labels are drawn at y = 96 and y = 196.
            int d = (h2 - h1) / 3;
            ppp = new PointF(2, h1 + d - 4);
            dc.DrawString(tag3, arialFont, sbrush, ppp);

            ppp = new PointF(2, h2 - d - 4);
            dc.DrawString(tag4, arialFont, sbrush, ppp);
        }

        /// <summary>
        /// Labels each indicator row stacked under the price area of the panel. The panel's
        /// indicator names come from IndicatorCalculator in order. An indicator is skipped unless
        /// IndicatorFormats, IndicatorScales and indicatorLow all have an entry for it.
        /// </summary>
        private void DrawIndicatorAxis( string ins, string panelID, System.Drawing.Graphics dc )
		{
            int N = IndicatorCalculator.IndicatorCounts[panelID];
            if( N <= 0 )
			{
				return;
			}

			Font arialFont = new  Font( "Arial", 9 );

			for( int i = 0; i < N; i++ )
			{
                // Row i spans h1 to h2, with a height of topMarginInd + RowHeights. For example,
                // PanelTop 0, TopOffsets 300, bottomMargin 10, topMarginInd 5 and RowHeights 80
                // give row 0 = 310..395 and row 1 = 395..480.
                int h1 = IndicatorCalculator.PanelTop[panelID] + TopOffsets[ins] + FormChart.bottomMargin + i * (FormChart.topMarginInd + RowHeights[ins]);
                int h2 = IndicatorCalculator.PanelTop[panelID] + TopOffsets[ins] + FormChart.bottomMargin + (i + 1) * (FormChart.topMarginInd + RowHeights[ins]);
                string key = IndicatorCalculator.IndicatorNames[panelID][i];

			    SolidBrush sbrush = new SolidBrush( textColor );
                Pen spen = new Pen(textColor, 1);

				if( IndicatorFormats[ins].ContainsKey( key ) && IndicatorScales[ins].ContainsKey( key ) && indicatorLow[ins].ContainsKey( key ) )
				{
					double vhigh = IndicatorScales[ins][key];
					double vlow = indicatorLow[ins][key];

                    // Volume gets its high, low and midpoint labels cast to int, so fractions are
                    // dropped.
                    if (key.Equals("vol"))
                    {
                        double val = 0.5 * (vhigh + vlow);
                        PointF ppp = new PointF(2, h1 + 2);
                        dc.DrawString(((int)vhigh).ToString(), arialFont, sbrush, ppp);

                        ppp = new PointF(2, h2 - 11);
                        dc.DrawString(((int)vlow).ToString(), arialFont, sbrush, ppp);

                        ppp = new PointF(2, (h1 + h2) / 2 - 4);
                        dc.DrawString(((int)val).ToString(), arialFont, sbrush, ppp);
                    }
                    else if (key.Equals("kdj"))
                    {
                        // IndicatorToY returns an offset from the row top, so h1 is added. Here
                        // the indicator key, not a panel id, is passed as its second argument.
                        int z1 = h1 + IndicatorToY(ins, key, 100.0);
                        int z2 = h1 + IndicatorToY(ins, key, 80.0);
                        int z3 = h1 + IndicatorToY(ins, key, 20.0);

                        // A level is labelled and drawn only when it falls strictly inside the
                        // row. A level at or past either edge is left out.
                        if (z1 > h1 && z1 < h2)
                        {
                            PointF pnt = new PointF(2, z1 - 4);
                            dc.DrawString("100", arialFont, sbrush, pnt);
                        }
                        if (z2 > h1 && z2 < h2)
                        {
                            PointF pnt = new PointF(2, z2 - 4);
                            dc.DrawString("80", arialFont, sbrush, pnt);
                        }
                        if (z3 > h1 && z3 < h2)
                        {
                            PointF pnt = new PointF(2, z3 - 4);
                            dc.DrawString("20", arialFont, sbrush, pnt);
                        }

                        // Draws each level as a dotted line: a one-pixel step every 4 pixels from
                        // leftMargin up to PlotWidth.
                        for (int j = FormChart.leftMargin; j < PlotWidth; j += 4)
                        {
                            if (z1 > h1 && z1 < h2)
                            {
                                dc.DrawLine(spen, j, z1, j + 1, z1);
                            }

                            if (z2 > h1 && z2 < h2)
                            {
                                dc.DrawLine(spen, j, z2, j + 1, z2);
                            }

                            if (z3 > h1 && z3 < h2)
                            {
                                dc.DrawLine(spen, j, z3, j + 1, z3);
                            }
                        }
                    }
                    else
                    {
                        double val = 0.5 * (vhigh + vlow);

                        int decimalNum;

                        // Picks the number of decimals by indicator name: 0 for the first group, 1
                        // for the second, and 2 for any other name. NumberHelper.FormatChineseUnit
                        // then formats the value with that many decimals.
                        if (key.Equals("wr") || key.Equals("asi") || key.Equals("obv") || key.Equals("arbr") || key.Equals("cr"))
                        {
                            decimalNum = 0;
                        }
                        else if (key.Equals("dma") || key.Equals("rsi") || key.Equals("macd") || key.Equals("atr") || key.Equals("dmi") || key.Equals("dma") || key.Equals("psy"))
                        {
                            decimalNum = 1;
                        }
                        else
                        {
                            decimalNum = 2;
                        }

                        PointF ppp = new PointF(2, h1 + 2);
                        dc.DrawString(NumberHelper.FormatChineseUnit(vhigh, decimalNum), arialFont, sbrush, ppp);

                        ppp = new PointF(2, h2 - 11);
                        dc.DrawString(NumberHelper.FormatChineseUnit(vlow, decimalNum), arialFont, sbrush, ppp);

                        ppp = new PointF(2, (h1 + h2) / 2 - 4);
                        dc.DrawString(NumberHelper.FormatChineseUnit(val, decimalNum), arialFont, sbrush, ppp);
                    }
				}
			}
		}

        /// <summary>
        /// Maps a price to a panel y coordinate. highByInd works as pixels per price unit, measured
        /// down from highPrice at the panel top. PixelToPrice is its inverse.
        /// </summary>
        private int PriceToY( string ins, string panelID, double val )
        {
            return IndicatorCalculator.PanelTop[panelID] + (int)(highByInd[ins] * (highPrice[ins] - val));
        }

        /// <summary>
        /// Offset in pixels from the top of an indicator row. The second argument is used as the
        /// key into IndicatorFormats and IndicatorScales, which DrawIndicatorAxis fills with an
        /// indicator name.
        /// </summary>
        private int IndicatorToY( string ins, string panelID, double val )
		{
			int r = (int)(IndicatorFormats[ins][panelID] * ( IndicatorScales[ins][panelID] - val ));
			return r;
		}

		/// <summary>
		/// Records where a press started on one of the three chart panels. OnChartMouseUp
		/// measures its offsets from this point.
		/// </summary>
		private void OnChartMouseDown(object sender, MouseEventArgs e)
        {
			// Only the three chart panels record a start point. A press from any other sender
			// leaves the previous start unchanged.
			for( int i = 0; i < 3; i++ )
			{
				if( sender == panels[i] )
				{
					dragStartX = e.X;
					dragStartY = e.Y;
					return;
				}
			}
		}

        /// <summary>
        /// Reads a release on a panel in one of three ways, based on the offset from
        /// OnChartMouseDown. A move under 20 px on both axes counts as a click: it selects a bar
        /// and a snapped price. A mostly vertical drag clears a selection if one exists. A mostly
        /// horizontal drag pans by whole bars and moves the other panels to the same time.
        /// </summary>
        private void OnChartMouseUp(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sender == panels[i])
                {
                    string ins = instrumentIds[i];
                    if (string.IsNullOrEmpty(ins))
                    {
                        return;
                    }

                    // The panel becomes the selected instrument as soon as it is released on, even
                    // if nothing else happens afterwards.
                    selectedId = ins;
                    idLabel.Text = selectedId;

                    mouseX = e.X;
                    mouseY = e.Y;

                    if (barsN[ins] <= 0)
                    {
                        break;
                    }

                    int xx = mouseX - dragStartX;
                    int yy = mouseY - dragStartY;

                    int ax = NumberHelper.GetAbsoluteInt(xx);
                    int ay = NumberHelper.GetAbsoluteInt(yy);

                    if (ax < 20 && ay < 20)
                    {
                        double prc_center = IndicatorCalculator.ReserveValues[ins];
                        // A step of zero or less, or NaN, would make the snap below divide by it,
                        // so the click is ignored.
                        if (!(prc_center > 0))
                        {
                            break;
                        }

                        double dk = PixelToPrice(ins, mouseY);
                        // Snaps the price under the cursor to the nearest multiple of the step.
                        // Math.Round here rounds a tie to the even value. For example, step 0.2
                        // and dk 3501.13: 17505.65 rounds to 17506, giving 3501.2.
                        double dkm = prc_center * Math.Round(dk / prc_center);

                        crossPrices[ins] = dkm;

                        // Counts bars back from the right edge of the plot, where the current bar
                        // sits. For example, PlotWidth 800, mouseX 758 and barSpacing 7 give ddd
                        // 42, which is 6 bars before currentIndex. A click right of PlotWidth
                        // selects the current bar itself.
                        int ddd = PlotWidth - mouseX;
                        if (ddd < 0)
                        {
                            ddd = 0;
                        }

                        selectedBarIndex[ins] = currentIndex[ins] - ddd / barSpacing;
                        if (selectedBarIndex[ins] < 0)
                        {
                            selectedBarIndex[ins] = 0;
                        }

                        ShowBarDeals(ins, selectedBarIndex[ins]);

                        RenderPanel(i);

                        ShowInstrumentSummary(ins);

                        if (i == 0) { ShowPrimarySummary(); }

                        break;
                    }
                    else if (ay > ax && selectedBarIndex[ins] >= 0)
                    {
                        selectedBarIndex[ins] = -1;

                        RenderPanel(i);

                        ShowInstrumentSummary(ins);

                        if (i == 0) { ShowPrimarySummary(); }

                        break;
                    }

                    // Ties go here too, so only a drag that is wider than it is tall goes on to
                    // pan.
                    if (ay >= ax )
					{
						break;
					}

					// update the tail index and the cursor index based on offset X;
			        int ddtt = xx / barSpacing;
                    // Dragging right moves back in time. Both the window start and the cursor move
                    // left by ddtt bars, and are clamped so the cursor is never left of the
                    // window. For example, first 100 and current 179 become 96 and 175.
                    if (ddtt > 0)
                    {
                        firstVisibleIndex[ins] -= ddtt;
                        if (firstVisibleIndex[ins] < 0)
                        {
                            firstVisibleIndex[ins] = 0;
                        }
                        currentIndex[ins] -= ddtt;
                        if (currentIndex[ins] < firstVisibleIndex[ins])
                        {
                            currentIndex[ins] = firstVisibleIndex[ins];
                        }
                        // The new cursor time becomes the shared currentDateTime, and the other
                        // panels are aligned to it.
                        currentDateTime = bars[ins][currentIndex[ins]].dateTime;
                        cursorTimeLabel.Text = currentDateTime.date.ToString() + " " + timeString(currentDateTime.time);

                        for (int n = 0; n < 3; n++)
                        {
                            if (n != i)
                            {
                                string ins_other = instrumentIds[n];
                                if (!string.IsNullOrEmpty(ins_other))
                                {
                                    int kk = 0;
                                    // Scans back from the other panel's cursor to the last bar
                                    // where IsAtOrAfter is false, then takes the bar after it,
                                    // kept within the last bar. If no such bar is found, kk stays
                                    // 0.
                                    for (int m = currentIndex[ins_other]; m >= 0; m--)
                                    {
                                        if (!IsAtOrAfter(bars[ins_other][m].dateTime, currentDateTime))
                                        {
                                            kk = m + 1;
                                            if (kk > barsN[ins_other] - 1)
                                            {
                                                kk = barsN[ins_other] - 1;
                                            }
                                            break;
                                        }
                                    }

                                    currentIndex[ins_other] = kk;
                                    // Re-anchors the other panel's window so that its cursor is
                                    // the rightmost visible bar, with no start below 0.
                                    firstVisibleIndex[ins_other] = (currentIndex[ins_other] - visibleBarCount) + 1;
                                    if (firstVisibleIndex[ins_other] < 0)
                                    {
                                        firstVisibleIndex[ins_other] = 0;
                                    }

                                    if (n == 0)
                                    {
                                        // The loading label is shown only for panel 0, and only
                                        // when the free width right of the last drawn bar is at
                                        // least the label width plus 20 px.
                                        if (chartWidth - (currentIndex[instrumentIds[n]] - firstVisibleIndex[instrumentIds[n]] + 1) * barSpacing >= loadingLabel.Width + 20)
                                        {
                                            SetLoadingVisible(true);
                                        }
                                        else
                                        {
                                            SetLoadingVisible(false);
                                        }
                                    }
                                    reloadChart(n);
                                }
                            }
                        }
                    }
                    else if (ddtt < 0)
                    {
                        currentIndex[ins] -= ddtt;
                        if (currentIndex[ins] > barsN[ins] - 1)
                        {
                            currentIndex[ins] = barsN[ins] - 1;
                        }
                        if (currentIndex[ins] - firstVisibleIndex[ins] > visibleBarCount - 1)
                        {
                            firstVisibleIndex[ins] = currentIndex[ins] - visibleBarCount + 1;
                        }

                        currentDateTime = bars[ins][currentIndex[ins]].dateTime;
                        cursorTimeLabel.Text = currentDateTime.date.ToString() + " " + timeString(currentDateTime.time);

                        for (int n = 0; n < 3; n++)
                        {
                            if (n != i)
                            {
                                string ins_other = instrumentIds[n];
                                if (!string.IsNullOrEmpty(ins_other))
                                {
                                    // Takes the first bar from the other panel's cursor onward for
                                    // which IsAtOrAfter holds. If none is found, the default is
                                    // the panel's last bar.
                                    int kk = barsN[ins_other] - 1;
                                    for (int m = currentIndex[ins_other]; m < barsN[ins_other]; m++)
                                    {
                                        if (IsAtOrAfter(bars[ins_other][m].dateTime, currentDateTime))
                                        {
                                            kk = m;
                                            break;
                                        }
                                    }

                                    currentIndex[ins_other] = kk;
                                    firstVisibleIndex[ins_other] = (currentIndex[ins_other] - visibleBarCount) + 1;
                                    if (firstVisibleIndex[ins_other] < 0)
                                    {
                                        firstVisibleIndex[ins_other] = 0;
                                    }

                                    if (n == 0)
                                    {
                                        if (chartWidth - (currentIndex[instrumentIds[n]] - firstVisibleIndex[instrumentIds[n]] + 1) * barSpacing >= loadingLabel.Width + 20)
                                        {
                                            SetLoadingVisible(true);
                                        }
                                        else
                                        {
                                            SetLoadingVisible(false);
                                        }
                                    }
                                    reloadChart(n);
                                }
                            }
                        }
                    }

                    // Works out loading-label visibility again for the dragged panel itself, when
                    // it is panel 0.
                    if (i == 0)
                    {
                        if (chartWidth - (currentIndex[ins] - firstVisibleIndex[ins] + 1) * barSpacing >= loadingLabel.Width + 20)
                        {
                            SetLoadingVisible(true);
                        }
                        else
                        {
                            SetLoadingVisible(false);
                        }
                    }

                    reloadChart(i);

                    ShowInstrumentSummary(ins);

                    // The primary summary is refreshed after any pan, whichever panel was dragged.
                    ShowPrimarySummary();

                    break;
                }
            }
		}

        /// <summary>
        /// Empties the deal list of the selected bar on the clicked panel, then refreshes the deal
        /// text and the panel. The instrument is marked in clearPending and its second clear button
        /// is coloured red even when no bar is selected.
        /// </summary>
        private void OnClearDealsClick(object sender, MouseEventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (sender == panels[i])
                {
                    string ins = instrumentIds[i];
                    if (string.IsNullOrEmpty(ins))
                    {
                        return;
                    }

                    if (selectedBarIndex[ins] >= 0 && selectedBarIndex[ins] < barsN[ins])
                    {
                        bars[ins][selectedBarIndex[ins]].deals.Clear();
                        ShowBarDeals(ins, selectedBarIndex[ins]);
                        RenderPanel(i);
                    }

                    clearPending[ins] = true;
                    clearButtons2[i].ForeColor = Color.Red;

                    break;
                }
            }
        }

		/// <summary>
		/// Inverse of PriceToY for the panel that FileUtil.ResolveAlias gives for the instrument.
		/// For example, highPrice 3500, highByInd 2, PanelTop 10 and y = 30 give 3500 - 20/2 =
		/// 3490.
		/// </summary>
		private double PixelToPrice( string ins, int y )
		{
			string panelID = FileUtil.ResolveAlias(ins);
			double val = highPrice[ins] - ( ( y - IndicatorCalculator.PanelTop[panelID] ) / highByInd[ins] );
			return val;
		}

        /// <summary>
        /// The price range and the range of every indicator in the panel's list are recomputed
        /// before RenderPanel(i) draws the panel. Callers change the panel's indices first and then
        /// call this.
        /// </summary>
        private void reloadChart( int i )
        {
            string ins = instrumentIds[i];
            string panelID = FileUtil.ResolveAlias(ins);
            RecomputePriceRange(ins);
            for (int n = 0; n < IndicatorCalculator.IndicatorCounts[panelID]; n++)
            {
                string key = IndicatorCalculator.IndicatorNames[panelID][n];
                ComputeIndicatorRange(ins, key);
            }
            RenderPanel(i);
        }

		/// <summary>
		/// Changes bar width by a factor. The width always changes by at least one pixel, is kept
		/// within 1..80, and is then followed by the spacing and window recalculation.
		/// </summary>
		private void ZoomBy( double factor )
        {
            if (factor >= 1)
            {
                // Ceiling ensures growth: width 3 with factor 1.2 gives 4, and width 1 gives 2.
                // The +1 branch handles factor 1 exactly, where t equals barWidth.
                int t = (int)Math.Ceiling(factor * barWidth);
                if (t > barWidth)
                {
                    barWidth = t;
                }
                else
                {
                    barWidth = barWidth + 1;
                }

                if (barWidth >= 80)
                {
                    barWidth = 80;
                }
            }
            else
            {
                // Floor ensures shrinking: width 5 with factor 0.9 gives 4. The -1 branch covers a
                // t equal to barWidth. Zero or negative results are caught by the lower clamp.
                int t = (int)Math.Floor(factor * barWidth);
                if (t < barWidth)
                {
                    barWidth = t;
                }
                else
                {
                    barWidth = barWidth - 1;
                }

                if (barWidth <= 1)
                {
                    barWidth = 1;
                }
            }

            UpdateBarSpacing();

            
            for( int i = 0; i < 3; i++ )
            {
                string ins = instrumentIds[i];
                if (!string.IsNullOrEmpty(ins) && barsN[ins] > 0)
                {
                    // Each non-empty panel keeps its cursor bar as the rightmost visible bar at
                    // the new zoom level.
                    firstVisibleIndex[ins] = currentIndex[ins] - visibleBarCount + 1;
                    if (firstVisibleIndex[ins] < 0)
                    {
                        firstVisibleIndex[ins] = 0;
                    }

                    if (i == 0)
                    {
                        if (chartWidth - (currentIndex[ins] - firstVisibleIndex[ins] + 1) * barSpacing >= loadingLabel.Width + 20)
                        {
                            SetLoadingVisible(true);
                        }
                        else
                        {
                            SetLoadingVisible(false);
                        }
                    }
                    reloadChart(i);
                }
            }
		}

        /// <summary>
        /// Sets the spacing to ceil(1.4 × width), or 1 for width 1. The visible bar count is the
        /// number of whole spacings that fit in chartWidth, with a minimum of 2. For example, width
        /// 4 gives spacing ceil(5.6) = 6, and chartWidth 800 gives 798 / 6 = 133 bars.
        /// </summary>
        private void UpdateBarSpacing()
        {
            if (barWidth <= 1)
            {
                barSpacing = 1;
            }
            else
            {
                barSpacing = (int)Math.Ceiling(barWidth * 1.4);
            }

            visibleBarCount = (chartWidth - (chartWidth % barSpacing)) / barSpacing;
            if (visibleBarCount < 2)
            {
                visibleBarCount = 2;
            }
        }

		/// <summary>
		/// Writes the deals of one bar into dealsLabel. An empty result clears the label. index is
		/// used directly, so it must lie within bars[ins]. Each line gives price, side and lots.
		/// Opening deals are type N and closing deals type X, with direction B or S. Closing deals
		/// add net profit. Any other type or direction is skipped.
		/// </summary>
		private void ShowBarDeals( string ins, int index )
		{
		    if (string.IsNullOrEmpty(ins))
		    {
		        return;
		    }

		    string dealSummaryBlock = string.Empty;
		    ReviewBar bar = bars[ins][index];
		    List<Deal> deals = bar.deals;
		    for (int i = 0, N = deals.Count(); i < N; i++)
		    {
		        Deal deal = deals[i];
		        string price = deal.price.ToString();
		        string lots = deal.lot.ToString();
		        string dealDescription = string.Empty;
		        string profitExpression = string.Empty;
		        // An N deal with a direction other than B or S gets no description and is not
		        // written.
		        if (deal.type.Equals("N"))
		        {
		            if (deal.direction.Equals("B"))
		            {
		                dealDescription = "买开";
		            }
		            else if (deal.direction.Equals("S"))
		            {
		                dealDescription = "卖开";
		            }
		        }
		        else if (deal.type.Equals("X"))
		        {
		            if (deal.direction.Equals("B"))
		            {
		                dealDescription = "买平";
		            }
		            else if (deal.direction.Equals("S"))
		            {
		                dealDescription = "卖平";
		            }

		            // Rounds profit to one decimal: 123.456 becomes 1234.56, rounds to 1235, then
		            // gives 123.5.
		            double returns = Math.Round(10 * deal.profit);
		            profitExpression = (0.1 * returns).ToString();
		        }

		        if (!string.IsNullOrEmpty(dealDescription))
		        {
		            dealSummaryBlock += price + " " + dealDescription + lots + "手";
		            if (!string.IsNullOrEmpty(profitExpression))
		            {
		                dealSummaryBlock += " 净利" + profitExpression + "元";
		            }

		            // The line break goes by position in the list, so it depends on i, not on
		            // whether later deals are written.
		            if (i < N - 1)
		            {
		                dealSummaryBlock += "\r\n";
		            }
		        }
		    }

		    if (!string.IsNullOrEmpty(dealSummaryBlock))
		    {
		        // The header of instrument, bar date and time and a dashed rule is added only when
		        // at least one deal was written.
		        dealSummaryBlock = ins + " " + bar.dateTime.date.ToString() + " " + timeString(bar.dateTime.time) + "\r\n---------------------------\r\n" + dealSummaryBlock;
		    }

		    dealsLabel.Text = dealSummaryBlock;
		}
    }
}
