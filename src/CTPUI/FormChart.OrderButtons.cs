/*
 * Mouse handlers for a panel of three order-button rows on the chart form, each row tied to one
 * slot index 0–2. Each handler finds its slot by comparing `sender` with the matching button
 * array, reads that slot's instrument code from `IndicatorCalculator`, and runs one order action
 * through it. Most handlers then make that instrument the `FirstInstrumentCode`, calling
 * `NotifyDetailUpdate` only when the value actually changes. All state is held in
 * `IndicatorCalculator`'s per-instrument dictionaries, keyed by instrument code. Starting the
 * strategy first replays a reversal rule over the loaded bars to rebuild the simulated position,
 * and only then hands off to `ProcessTrigger`.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;
using TechnicalIndicators;

namespace CTPUI {
	public partial class FormChart : Form {

		#region 点击快捷下单

		/// <summary>
		/// Clears the slot's virtual orders, then calls `HoldShortPosition`/`HoldLongPosition` with
		/// mode 0 for each side whose volume is positive. An empty contract name ends the handler
		/// before anything is touched. `RefreshSymbol` runs only when `ClearVirtualOrders` reported
		/// true.
		/// </summary>
		private void OnCancelOrdersClick(object sender, MouseEventArgs e) {
			for (int i = 0; i < 3; i++) {
				if (sender == PanelButtons[i]) {
					string contractName = IndicatorCalculator.ContractNames[i];
					if (string.IsNullOrEmpty(contractName)) {
						return;
					}
					string instrument = IndicatorCalculator.InstrumentCodes[i];
					bool cleared = IndicatorCalculator.ClearVirtualOrders(i, instrument);
					int longVolume, shortVolume;
					// With auto quota on, the compared volumes come from the close-volume tables;
					// otherwise they come from the position tables. The same selection appears in
					// `OnCancelOpposingOrdersClick` and `LiquidatePositions`.
					if (IndicatorCalculator.AutoQuotaEnabled[instrument]) {
						longVolume = IndicatorCalculator.CloseSellVolume[instrument];
						shortVolume = IndicatorCalculator.CloseBuyVolume[instrument];
					} else {
						longVolume = IndicatorCalculator.LongPosition[instrument];
						shortVolume = IndicatorCalculator.BuyVolume[instrument];
					}
					if (shortVolume > 0) {
						IndicatorCalculator.HoldShortPosition(contractName, instrument, 0);
					}
					if (longVolume > 0) {
						IndicatorCalculator.HoldLongPosition(contractName, instrument, 0);
					}
					// Focus switches to this instrument even when nothing was cleared. The detail
					// view is notified only on an actual change.
					if (!IndicatorCalculator.FirstInstrumentCode.Equals(instrument)) {
						IndicatorCalculator.FirstInstrumentCode = instrument;
						NotifyDetailUpdate();
					}
					// Breaking out of the loop ends the handler without `RefreshSymbol`. The
					// matched button is unique, so no further slots are checked.
					if (!cleared) {
						break;
					}
					IndicatorCalculator.RefreshSymbol(i);
					return;
				}
			}
		}

		/// <summary>
		/// Same flow as `OnCancelOrdersClick`, except the hold calls get mode 1 instead of 0.
		/// </summary>
		private void OnCancelOpposingOrdersClick(object sender, MouseEventArgs e) {
			for (int i = 0; i < 3; i++) {
				if (sender == RefreshButtons[i]) {
					string contractName = IndicatorCalculator.ContractNames[i];
					if (string.IsNullOrEmpty(contractName)) {
						return;
					}
					string instrument = IndicatorCalculator.InstrumentCodes[i];
					bool cleared = IndicatorCalculator.ClearVirtualOrders(i, instrument);
					int longVolume, shortVolume;
					if (IndicatorCalculator.AutoQuotaEnabled[instrument]) {
						longVolume = IndicatorCalculator.CloseSellVolume[instrument];
						shortVolume = IndicatorCalculator.CloseBuyVolume[instrument];
					} else {
						longVolume = IndicatorCalculator.LongPosition[instrument];
						shortVolume = IndicatorCalculator.BuyVolume[instrument];
					}
					if (shortVolume > 0) {
						IndicatorCalculator.HoldShortPosition(contractName, instrument, 1);
					}
					if (longVolume > 0) {
						IndicatorCalculator.HoldLongPosition(contractName, instrument, 1);
					}
					if (!IndicatorCalculator.FirstInstrumentCode.Equals(instrument)) {
						IndicatorCalculator.FirstInstrumentCode = instrument;
						NotifyDetailUpdate();
					}
					if (!cleared) {
						break;
					}
					IndicatorCalculator.RefreshSymbol(i);
					return;
				}
			}
		}

		/// <summary>
		/// Places a direction +1 order for the slot, then moves focus to its instrument. Unlike the
		/// cancel handlers, there is no empty-instrument check before `PlaceOrder`.
		/// </summary>
		private void OnAddLongClick(object sender, MouseEventArgs e) {
			for (int i = 0; i < 3; i++) {
				if (sender == InfoButtons[i]) {
					IndicatorCalculator.PlaceOrder(i, 1, false);
					string instrument = IndicatorCalculator.InstrumentCodes[i];
					if (IndicatorCalculator.FirstInstrumentCode.Equals(instrument)) {
						break;
					}
					IndicatorCalculator.FirstInstrumentCode = instrument;
					NotifyDetailUpdate();
					return;
				}
			}
		}

		/// <summary>
		/// Mirror of `OnAddLongClick` with direction -1.
		/// </summary>
		private void OnAddShortClick(object sender, MouseEventArgs e) {
			for (int i = 0; i < 3; i++) {
				if (sender == AccountButtons[i]) {
					IndicatorCalculator.PlaceOrder(i, -1, false);
					string instrument = IndicatorCalculator.InstrumentCodes[i];
					if (IndicatorCalculator.FirstInstrumentCode.Equals(instrument)) {
						break;
					}
					IndicatorCalculator.FirstInstrumentCode = instrument;
					NotifyDetailUpdate();
					return;
				}
			}
		}

		/// <summary>
		/// `CancelOrders` runs before the empty-instrument check, so cancellation and refresh
		/// happen even for a slot with no code. Only the focus change is skipped in that case.
		/// </summary>
		private void OnSelectSymbolClick(object sender, MouseEventArgs e) {
			for (int i = 0; i < 3; i++) {
				if (sender == ControlButtons[i]) {
					bool cancelled = IndicatorCalculator.CancelOrders(i);
					if (cancelled) {
						IndicatorCalculator.RefreshSymbol(i);
					}
					string instrument = IndicatorCalculator.InstrumentCodes[i];
					if (string.IsNullOrEmpty(instrument)) {
						return;
					}
					if (IndicatorCalculator.FirstInstrumentCode.Equals(instrument)) {
						break;
					}
					IndicatorCalculator.FirstInstrumentCode = instrument;
					NotifyDetailUpdate();
					return;
				}
			}
		}

		/// <summary>
		/// Passes mode string "平" to `ReversePosition` for a non-empty slot, then moves focus to
		/// it.
		/// </summary>
		private void OnCloseClick(object sender, MouseEventArgs e) {
			for (int i = 0; i < 3; i++) {
				if (sender == ScaleButtons[i]) {
					string instrument = IndicatorCalculator.InstrumentCodes[i];
					if (string.IsNullOrEmpty(instrument)) {
						return;
					}
					IndicatorCalculator.ReversePosition(i, "平", false);
					if (IndicatorCalculator.FirstInstrumentCode.Equals(instrument)) {
						break;
					}
					IndicatorCalculator.FirstInstrumentCode = instrument;
					NotifyDetailUpdate();
					return;
				}
			}
		}

		/// <summary>
		/// Same as `OnCloseClick` but with mode string "反".
		/// </summary>
		private void OnReverseClick(object sender, MouseEventArgs e) {
			for (int i = 0; i < 3; i++) {
				if (sender == ZoomButtons[i]) {
					string instrument = IndicatorCalculator.InstrumentCodes[i];
					if (string.IsNullOrEmpty(instrument)) {
						return;
					}
					IndicatorCalculator.ReversePosition(i, "反", false);
					if (IndicatorCalculator.FirstInstrumentCode.Equals(instrument)) {
						break;
					}
					IndicatorCalculator.FirstInstrumentCode = instrument;
					NotifyDetailUpdate();
					return;
				}
			}
		}

		/// <summary>
		/// For every non-empty slot: sets `AttemptCounts` to -1, zeroes `LiquidityValues`, and
		/// calls `ReversePosition` with "平". Empty slots are skipped entirely.
		/// </summary>
		private void ResetStrategyState(object sender, EventArgs e) {
			for (int i = 0; i < 3; i++) {
				string instrument = IndicatorCalculator.InstrumentCodes[i];
				if (!string.IsNullOrEmpty(instrument)) {
					IndicatorCalculator.AttemptCounts[instrument] = -1;
					IndicatorCalculator.LiquidityValues[instrument] = 0;
					IndicatorCalculator.ReversePosition(i, "平", false);
				}
			}
		}

		/// <summary>
		/// Virtual orders are cleared first. Positions are closed only when the tick size is
		/// positive, because limit prices must be converted to whole tick counts.
		/// </summary>
		private void LiquidatePositions(int index) {
			string instrument = IndicatorCalculator.InstrumentCodes[index];
			if (string.IsNullOrEmpty(instrument)) {
				return;
			}
			string contractName = IndicatorCalculator.ContractNames[index];
			bool cleared = IndicatorCalculator.ClearVirtualOrders(index, instrument);
			double tick = IndicatorCalculator.UnitSize[instrument];
			int buyTicks, sellTicks, longVolume, shortVolume;
			if (tick > 0) {
				buyTicks = 0;
				sellTicks = 0;
				if (IndicatorCalculator.AutoQuotaEnabled[instrument]) {
					longVolume = IndicatorCalculator.CloseSellVolume[instrument];
					shortVolume = IndicatorCalculator.CloseBuyVolume[instrument];
				} else {
					longVolume = IndicatorCalculator.LongPosition[instrument];
					shortVolume = IndicatorCalculator.BuyVolume[instrument];
				}
				if (shortVolume > 0) {
					// Shorts are bought back at the upper limit, rounded down to a tick multiple
					// so it stays inside the limit. Example: limit 3521, tick 2 gives
					// `Floor(1760.5) = 1760` ticks, which is 3520.
					buyTicks = Convert.ToInt32(Math.Floor(IndicatorCalculator.UpperLimitPrice[instrument] / tick));
					IndicatorCalculator.LogOrder(instrument + " 清仓" + shortVolume.ToString() + "手空单");
					IndicatorCalculator.SubmitCloseOrders(contractName, instrument, 1, shortVolume, buyTicks);
				}
				if (longVolume > 0) {
					// Longs are sold at the lower limit, rounded up. Example: limit 3179, tick 2
					// gives `Ceiling(1589.5) = 1590` ticks, which is 3180.
					sellTicks = Convert.ToInt32(Math.Ceiling(IndicatorCalculator.LowerLimitPrice[instrument] / tick));
					IndicatorCalculator.LogOrder(instrument + " 清仓" + longVolume.ToString() + "手多单");
					IndicatorCalculator.SubmitCloseOrders(contractName, instrument, -1, longVolume, sellTicks);
				}
			}
			// Condition orders are cleared only on sides whose trigger value is positive. The
			// symbol refreshes if any of the three clears returned true.
			bool buyCleared = false, sellCleared = false;
			if (IndicatorCalculator.BuyTrigger[instrument] > 0) {
				buyCleared = IndicatorCalculator.ClearConditionOrders(instrument, 1);
			}
			if (IndicatorCalculator.CloseBarIndexes[instrument] > 0) {
				sellCleared = IndicatorCalculator.ClearConditionOrders(instrument, -1);
			}
			if (cleared || buyCleared || sellCleared) {
				IndicatorCalculator.RefreshSymbol(index);
			}
		}

		/// <summary>
		/// Toggles the slot's strategy on `PositionFlags`. A running strategy is stopped and its
		/// state reset. A stopped one is validated, replayed across all bars, and then started.
		/// </summary>
		private void OnStrategyToggleClick(object sender, MouseEventArgs e) {
			for (int i = 0; i < 3; i++) {
				if (sender == StartStopButtons[i]) {
					string instrument = IndicatorCalculator.InstrumentCodes[i];
					if (string.IsNullOrEmpty(instrument)) {
						return;
					}
					int k;
					// Stop path: zeroes the simulated position and price tracking, sets
					// `PriceLevels` to 1e6, and wipes the deal marks on every bar. `FailFlags` is
					// set to true, and bars are redrawn only when `IsAltLayout` is false.
					if (IndicatorCalculator.PositionFlags[instrument]) {
						IndicatorCalculator.PositionFlags[instrument] = false;
						IndicatorCalculator.OrderFlags[instrument] = false;
						IndicatorCalculator.PositionValues[instrument] = 0;
						IndicatorCalculator.PriceLevels[instrument] = 1e+006;
						IndicatorCalculator.StrategyPosition[instrument] = 0;
						IndicatorCalculator.MarginValues[instrument] = 0;
						StartStopButtons[i].Text = "Start->";
						StartStopButtons[i].BackColor = Color.FromArgb(192, 0, 0);
						for (k = 0; k < IndicatorCalculator.BarCounts2[instrument]; k++) {
							IndicatorCalculator.BarSeries[instrument][k].strgDeals.Clear();
						}
						IndicatorCalculator.FailFlags[instrument] = true;
						if (IndicatorCalculator.IsAltLayout[instrument]) {
							break;
						}
						IndicatorCalculator.RefreshBars(i);
						return;
					}
					// Each check shows a message and returns before any strategy state is
					// modified, so a failed start leaves the prior state intact.
					int lot = IndicatorCalculator.DealSizes[instrument];
					if (lot <= 0) {
						MessageBox.Show("默认手数不是正数，无法启动程序化策略");
						return;
					}
					double tick = IndicatorCalculator.UnitSize[instrument];
					if (tick <= 0) {
						MessageBox.Show(instrument + "的最小变动价位不是正数，无法启动程序化策略");
						return;
					}
					int multiplier = IndicatorCalculator.ContractMultiplier[instrument];
					if (multiplier <= 0) {
						MessageBox.Show(instrument + "的合约乘数不是正数，无法启动程序化策略");
						return;
					}
					double stopPoints = IndicatorCalculator.TargetValues[instrument];
					if (stopPoints <= 0) {
						MessageBox.Show("最小止损点数不是正数，无法启动程序化策略");
						return;
					}
					if (IndicatorCalculator.BarCounts2[instrument] <= 0) {
						MessageBox.Show("还没有K线，无法启动程序化策略");
						return;
					}
					// Replay state starts flat and is rebuilt bar by bar. `PositionValues` tracks
					// the highest price and `PriceLevels` the lowest, both since the last entry.
					IndicatorCalculator.MarginValues[instrument] = 0;
					IndicatorCalculator.StrategyPosition[instrument] = 0;
					IndicatorCalculator.PositionValues[instrument] = 0;
					IndicatorCalculator.PriceLevels[instrument] = 1e+006;
					for (k = 0; k < IndicatorCalculator.BarCounts2[instrument]; k++) {
						IndicatorCalculator.BarSeries[instrument][k].strgDeals.Clear();
						double open = IndicatorCalculator.BarSeries[instrument][k].Open, high = IndicatorCalculator.BarSeries[instrument][k].High, low = IndicatorCalculator.BarSeries[instrument][k].Low;
						if (k == 0) {
							IndicatorCalculator.PositionValues[instrument] = open;
							IndicatorCalculator.PriceLevels[instrument] = open;
						} else {
							// The extremes are updated from this bar's open and the previous bar's
							// high/low. This bar's own high/low are not folded in before its
							// trigger test, so a bar cannot trigger off a level it set itself.
							double extreme = IndicatorCalculator.Max(open, IndicatorCalculator.BarSeries[instrument][k - 1].High);
							if (extreme > IndicatorCalculator.PositionValues[instrument]) {
								IndicatorCalculator.PositionValues[instrument] = extreme;
							}
							extreme = NumberHelper.Min(open, IndicatorCalculator.BarSeries[instrument][k - 1].Low);
							if (extreme < IndicatorCalculator.PriceLevels[instrument]) {
								IndicatorCalculator.PriceLevels[instrument] = extreme;
							}
						}
						// When flat, a long breakout is tested first; a short is tested only if
						// the long did not fire.
						if (IndicatorCalculator.StrategyPosition[instrument] == 0) {
							// Example: lowest 3500, stop 10, tick 2 gives trigger
							// `CeilingToMultiple(3510, 2) = 3510`. A bar high of 3512 enters long.
							double trigger = NumberHelper.CeilingToMultiple(IndicatorCalculator.PriceLevels[instrument] + stopPoints, tick);
							if (high >= trigger) {
								IndicatorCalculator.StrategyPosition[instrument] = 1;
								// The fill is the trigger or one tick above the open, whichever is
								// higher. Example: open 3515 with trigger 3510 fills at 3517. The
								// highest tracker then restarts at the open.
								IndicatorCalculator.MarginValues[instrument] = IndicatorCalculator.Max(NumberHelper.Add(open, tick), trigger);
								IndicatorCalculator.PositionValues[instrument] = open;
								Deal deal = new Deal();
								deal.type = "N";
								deal.direction = "B";
								deal.lot = lot;
								deal.price = IndicatorCalculator.MarginValues[instrument];
								IndicatorCalculator.BarSeries[instrument][k].strgDeals.Add(deal);
							} else {
								trigger = NumberHelper.FloorToMultiple(IndicatorCalculator.PositionValues[instrument] - stopPoints, tick);
								if (low <= trigger) {
									IndicatorCalculator.StrategyPosition[instrument] = -1;
									IndicatorCalculator.MarginValues[instrument] = NumberHelper.Min(NumberHelper.Subtract(open, tick), trigger);
									IndicatorCalculator.PriceLevels[instrument] = open;
									Deal deal = new Deal();
									deal.type = "N";
									deal.direction = "S";
									deal.lot = lot;
									deal.price = IndicatorCalculator.MarginValues[instrument];
									IndicatorCalculator.BarSeries[instrument][k].strgDeals.Add(deal);
								}
							}
						} else if (IndicatorCalculator.StrategyPosition[instrument] > 0) {
							// While long, the trailing stop sits `stopPoints` below the highest
							// price, rounded down to a tick. A touch closes the long and opens a
							// short in one step, recorded as an "X" deal with profit followed by
							// an "N" deal at the same price.
							double trigger = NumberHelper.FloorToMultiple(IndicatorCalculator.PositionValues[instrument] - stopPoints, tick);
							if (low <= trigger) {
								double dealPrice = NumberHelper.Min(NumberHelper.Subtract(open, tick), trigger);
								// Example: entry 3510, exit 3490, lot 2, multiplier 10 gives (3490
								// - 3510) * 2 * 10 = -400.
								double profit = (dealPrice - IndicatorCalculator.MarginValues[instrument]) * lot * multiplier;
								IndicatorCalculator.StrategyPosition[instrument] = -1;
								IndicatorCalculator.MarginValues[instrument] = dealPrice;
								IndicatorCalculator.PriceLevels[instrument] = open;
								Deal deal = new Deal();
								deal.type = "X";
								deal.direction = "S";
								deal.lot = lot;
								deal.price = IndicatorCalculator.MarginValues[instrument];
								deal.profit = profit;
								IndicatorCalculator.BarSeries[instrument][k].strgDeals.Add(deal);
								deal = new Deal();
								deal.type = "N";
								deal.direction = "S";
								deal.lot = lot;
								deal.price = IndicatorCalculator.MarginValues[instrument];
								IndicatorCalculator.BarSeries[instrument][k].strgDeals.Add(deal);
							}
						} else {
							// While short, the mirror rule applies: the stop sits above the lowest
							// price, and profit is entry minus exit.
							double trigger = NumberHelper.CeilingToMultiple(IndicatorCalculator.PriceLevels[instrument] + stopPoints, tick);
							if (high >= trigger) {
								double dealPrice = IndicatorCalculator.Max(NumberHelper.Add(open, tick), trigger);
								double profit = (IndicatorCalculator.MarginValues[instrument] - dealPrice) * lot * multiplier;
								IndicatorCalculator.StrategyPosition[instrument] = 1;
								IndicatorCalculator.MarginValues[instrument] = dealPrice;
								IndicatorCalculator.PositionValues[instrument] = open;
								Deal deal = new Deal();
								deal.type = "X";
								deal.direction = "B";
								deal.lot = lot;
								deal.price = IndicatorCalculator.MarginValues[instrument];
								deal.profit = profit;
								IndicatorCalculator.BarSeries[instrument][k].strgDeals.Add(deal);
								deal = new Deal();
								deal.type = "N";
								deal.direction = "B";
								deal.lot = lot;
								deal.price = IndicatorCalculator.MarginValues[instrument];
								IndicatorCalculator.BarSeries[instrument][k].strgDeals.Add(deal);
							}
						}
					}
					// The last close extends the extremes so live tracking continues from the end
					// of the series.
					double lastClose = IndicatorCalculator.BarSeries[instrument].Last().Close;
					if (lastClose > IndicatorCalculator.PositionValues[instrument]) {
						IndicatorCalculator.PositionValues[instrument] = lastClose;
					}
					if (lastClose < IndicatorCalculator.PriceLevels[instrument]) {
						IndicatorCalculator.PriceLevels[instrument] = lastClose;
					}
					// The strategy is marked running before the connection and quote checks, so
					// those early returns still leave it started.
					IndicatorCalculator.PositionFlags[instrument] = true;
					StartStopButtons[i].Text = "● Stop";
					StartStopButtons[i].BackColor = Color.DarkCyan;
					IndicatorCalculator.FailFlags[instrument] = false;
					if (!IndicatorCalculator.IsAltLayout[instrument]) {
						IndicatorCalculator.RefreshBars(i);
					}
					// Without a trading login, no order is sent; the message only reports what
					// position the replay implies.
					if (!IndicatorCalculator.IsConnected) {
						if (IndicatorCalculator.StrategyPosition[instrument] > 0) {
							MessageBox.Show("尚未登录交易服务器，程序化策略无法下单，但" + instrument + "现在应该持多" + lot + "手");
							return;
						} else if (IndicatorCalculator.StrategyPosition[instrument] < 0) {
							MessageBox.Show("尚未登录交易服务器，程序化策略无法下单，但" + instrument + "现在应该持空" + lot + "手");
						}
						return;
					}
					// Non-positive limit prices mean no quote has arrived yet, so the handler
					// stops before `ProcessTrigger`.
					if (IndicatorCalculator.UpperLimitPrice[instrument] <= 0 || IndicatorCalculator.LowerLimitPrice[instrument] <= 0) {
						if (IndicatorCalculator.StrategyPosition[instrument] > 0) {
							MessageBox.Show("尚未接收到" + instrument + "的行情，程序化策略无法下单，但它现在应该持多" + lot + "手");
							return;
						} else if (IndicatorCalculator.StrategyPosition[instrument] < 0) {
							MessageBox.Show("尚未接收到" + instrument + "的行情，程序化策略无法下单，但它现在应该持空" + lot + "手");
						}
						return;
					}
					// Reached only when every check passed; it acts on the replayed position for
					// this instrument.
					IndicatorCalculator.ProcessTrigger(instrument, i);
					return;
				}
			}
		}

		/// <summary>
		/// Empty handler; invoking it has no effect.
		/// </summary>
		private void HandleNoOpEvent(object sender, EventArgs e) {
		}

		/// <summary>
		/// Shows the condition-order trigger prices as tick size times the stored tick counts.
		/// Example: tick 0.2 and count 17500 display 3500. A label is blank when its count is zero
		/// or negative, the same test `LiquidatePositions` uses before clearing.
		/// </summary>
		private void UpdateLotLabels(int index) {
			string instrument = IndicatorCalculator.InstrumentCodes[index];
			if (string.IsNullOrEmpty(instrument)) {
				return;
			}
			double tick = IndicatorCalculator.UnitSize[instrument];
			if (IndicatorCalculator.BuyTrigger[instrument] > 0) {
				PanelTitleLabels[index].Text = NumberHelper.Multiply(tick, IndicatorCalculator.BuyTrigger[instrument]).ToString();
			} else {
				PanelTitleLabels[index].Text = string.Empty;
			}
			if (IndicatorCalculator.CloseBarIndexes[instrument] > 0) {
				ImageBaseLabels[index].Text = NumberHelper.Multiply(tick, IndicatorCalculator.CloseBarIndexes[instrument]).ToString();
			} else {
				ImageBaseLabels[index].Text = string.Empty;
			}
		}
		#endregion
	}
}
