/*
 * Turns mouse drags on the three chart panels into actions. Mouse-down stores the press point in
 * dragStartX/dragStartY, and mouse-up measures the drag from it. A drag under 20 px on both axes
 * counts as a click and goes to HandleOrderAction. A mostly vertical drag clears per-instrument
 * state, while a mostly horizontal one scrolls the visible bar window, then recomputes ranges and
 * refreshes the panel. All chart state lives in IndicatorCalculator's dictionaries, keyed by
 * instrument code.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Common;

namespace CTPUI
{
	public partial class FormChart : Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateModifierHints()
		{
			string text = TechnicalIndicators.IndicatorCalculator.InstrumentCodes[0];
			// Spare width is diagramWidth minus visible bars times BarCenterShift, judged only for
			// the instrument in slot 0: 800 px with 100 bars at 6 px leaves 200, so hints show
			// while hintLabel.Width + 20 ≤ 200.
			if (!TechnicalIndicators.IndicatorCalculator.IsAltLayout[text] && diagramWidth - (TechnicalIndicators.IndicatorCalculator.VisibleEnd[text] - TechnicalIndicators.IndicatorCalculator.VisibleStart[text] + 1) * TechnicalIndicators.IndicatorCalculator.BarCenterShift[text] >= this.hintLabel.Width + 20)
			{
				this.hintLabel.Visible = true;
				this.ctrlLabel.Text = "Ctrl";
				this.isRandomLoginPending.Text = "Shift";
				this.closeLabel.Text = "Ctrl + Shift";
				this.altLabel.Text = "Alt";
				this.statusLabel.Text = "Ctrl + Alt";
			}
			else
			{
				this.hintLabel.Visible = false;
				this.ctrlLabel.Text = string.Empty;
				this.isRandomLoginPending.Text = string.Empty;
				this.closeLabel.Text = string.Empty;
				this.altLabel.Text = string.Empty;
				this.statusLabel.Text = string.Empty;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string FormatTime(double time)
		{
			StringBuilder stringBuilder = new StringBuilder(255);
			// Fills a 255-capacity builder through FormReview.voidGetTimeString, passing 2 as its
			// second argument.
			FormReview.voidGetTimeString(time, 2, stringBuilder);
			return stringBuilder.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPanelMouseDown2(object sender, MouseEventArgs e)
		{
			// Right-button presses don't record a start point, so the stored start stays from the
			// last left or middle press.
			if (e.Button == MouseButtons.Right)
			{
				return;
			}
			for (int i = 0; i < 3; i++)
			{
				if (sender == FormChart.panels[i])
				{
					// Only a press on one of the three panels records a start point;
					// OnPanelMouseUp reads these values.
					this.dragStartX = e.X;
					this.dragStartY = e.Y;
					return;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPanelMouseUp(object sender, MouseEventArgs e)
		{
			// Stored before the right-button check, so the last position updates even for right
			// clicks.
			this.lastMouseX = e.X;
			this.lastMouseY = e.Y;
			if (e.Button == MouseButtons.Right)
			{
				return;
			}
			for (int i = 0; i < 3; i++)
			{
				if (sender == FormChart.panels[i])
				{
					string text = TechnicalIndicators.IndicatorCalculator.InstrumentCodes[i];
					string text2 = TechnicalIndicators.IndicatorCalculator.ContractNames[i];
					// An empty panel slot ignores the release entirely.
					if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text2))
					{
						return;
					}
					int deltaX = this.lastMouseX - this.dragStartX;
					int deltaY = this.lastMouseY - this.dragStartY;
					int distanceX = NumberHelper.GetAbsoluteInt(deltaX);
					int distanceY = NumberHelper.GetAbsoluteInt(deltaY);
					// Movement under 20 px on both axes is treated as a click, not a drag.
					if (distanceX < 20 && distanceY < 20)
					{
						this.HandleOrderAction(i, text, text2);
						return;
					}
					if (TechnicalIndicators.IndicatorCalculator.IsAltLayout[text] || TechnicalIndicators.IndicatorCalculator.BarCounts2[text] <= 0)
					{
						// Leaving the loop ends the method, skipping the FirstInstrumentCode
						// update below.
						break;
					}
					// Equal distances match neither branch but still reach the FirstInstrumentCode
					// step.
					if (distanceY > distanceX)
					{
						bool flag = false;
						if (TechnicalIndicators.IndicatorCalculator.AttemptCounts[text] >= 0)
						{
							TechnicalIndicators.IndicatorCalculator.AttemptCounts[text] = -1;
							TechnicalIndicators.IndicatorCalculator.LiquidityValues[text] = 0.0;
							flag = true;
						}
						// ResetAverageCost runs whatever the counter state was; the panel is
						// refreshed only if either step reports a change.
						bool flag2 = this.ResetAverageCost(i);
						if (flag || flag2)
						{
							TechnicalIndicators.IndicatorCalculator.RefreshSymbol(i);
						}
					}
					else if (distanceY < distanceX)
					{
						// Integer division truncates toward zero: a 50 px drag with 6 px bars
						// shifts 8 bars, and a drag narrower than one bar shifts none, though
						// ranges are still recomputed.
						int barShift = deltaX / TechnicalIndicators.IndicatorCalculator.BarCenterShift[text];
						if (barShift > 0)
						{
							int previousStart = TechnicalIndicators.IndicatorCalculator.VisibleStart[text];
							// Dragging right reveals earlier bars; the start is clamped at 0 and
							// the end is kept no smaller than the start.
							TechnicalIndicators.IndicatorCalculator.VisibleStart[text] -= barShift;
							if (TechnicalIndicators.IndicatorCalculator.VisibleStart[text] < 0)
							{
								TechnicalIndicators.IndicatorCalculator.VisibleStart[text] = 0;
							}
							TechnicalIndicators.IndicatorCalculator.VisibleEnd[text] -= barShift;
							if (TechnicalIndicators.IndicatorCalculator.VisibleEnd[text] < TechnicalIndicators.IndicatorCalculator.VisibleStart[text])
							{
								TechnicalIndicators.IndicatorCalculator.VisibleEnd[text] = TechnicalIndicators.IndicatorCalculator.VisibleStart[text];
							}
							if (TechnicalIndicators.IndicatorCalculator.VisibleStart[text] < previousStart)
							{
								// Bars newly exposed from the new start up to the old start get
								// their base and named indicators computed.
								for (int j = TechnicalIndicators.IndicatorCalculator.VisibleStart[text]; j < previousStart; j++)
								{
									TechnicalIndicators.IndicatorCalculator.ComputeIndicatorsAt(text, j, false);
									for (int k = 0; k < TechnicalIndicators.IndicatorCalculator.IndicatorCounts[text]; k++)
									{
										TechnicalIndicators.IndicatorCalculator.ComputeIndicatorByName(text, j, TechnicalIndicators.IndicatorCalculator.IndicatorNames[text][k]);
									}
								}
							}
						}
						else if (barShift < 0)
						{
							// barShift is negative here, so subtracting moves the end later; it is
							// clamped to the last bar at BarCounts2 − 1.
							TechnicalIndicators.IndicatorCalculator.VisibleEnd[text] -= barShift;
							if (TechnicalIndicators.IndicatorCalculator.VisibleEnd[text] > TechnicalIndicators.IndicatorCalculator.BarCounts2[text] - 1)
							{
								TechnicalIndicators.IndicatorCalculator.VisibleEnd[text] = TechnicalIndicators.IndicatorCalculator.BarCounts2[text] - 1;
							}
							// Keeps the window at no more than VisibleBarCount bars by pulling the
							// start forward along with the end.
							if (TechnicalIndicators.IndicatorCalculator.VisibleEnd[text] - TechnicalIndicators.IndicatorCalculator.VisibleStart[text] > TechnicalIndicators.IndicatorCalculator.VisibleBarCount[text] - 1)
							{
								TechnicalIndicators.IndicatorCalculator.VisibleStart[text] = TechnicalIndicators.IndicatorCalculator.VisibleEnd[text] - TechnicalIndicators.IndicatorCalculator.VisibleBarCount[text] + 1;
							}
						}
						if (i == 0)
						{
							// The hint labels depend only on the slot-0 instrument, so they are
							// rechecked only when that panel scrolls.
							this.UpdateModifierHints();
						}
						// Price and indicator ranges are recomputed for the new window before the
						// panel is redrawn.
						TechnicalIndicators.IndicatorCalculator.ComputePriceRange(text);
						for (int l = 0; l < TechnicalIndicators.IndicatorCalculator.IndicatorCounts[text]; l++)
						{
							string indicatorName = TechnicalIndicators.IndicatorCalculator.IndicatorNames[text][l];
							TechnicalIndicators.IndicatorCalculator.ComputeIndicatorRange(text, indicatorName);
						}
						TechnicalIndicators.IndicatorCalculator.RefreshSymbol(i);
					}
					// A drag on a different instrument makes it FirstInstrumentCode and triggers
					// NotifyDetailUpdate; clicks return before reaching here.
					if (TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode.Equals(text))
					{
						break;
					}
					TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode = text;
					this.NotifyDetailUpdate();
					return;
				}
			}
		}
	}
}
