/*
 * Keeps per-symbol bar, indicator and minute-segment state current as ticks arrive, along with the
 * cached value ranges that chart scales are computed from. RecalculateIndicators runs once the
 * visible window has slid past a bar. If that departing bar may have held a cached high or low, it
 * rescans the window and rescales only what changed. UpdateLastBar folds a tick into the newest
 * bar, ProcessTick then refreshes that bar's derived values, and ComputeIndicatorsAt rebuilds one
 * bar's overlay values. AddOrUpdateSegment either closes the current minute segment (appending it
 * to a CSV file) and opens a new one, or folds the tick into the open segment. Every method reads
 * and writes the shared static dictionaries keyed by symbol or segment key; ranges only widen on
 * new data and shrink only through these rescans.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.InteropServices.ComTypes;
using App.Config;
using Common;
using CTPUI;
using Cursor = System.Windows.Forms.Cursor;

namespace TechnicalIndicators {
	internal partial class IndicatorCalculator {
		/// <summary>
		/// Refreshes the cached price range (ExposureValues high, LeverageValues low) and the
		/// per-indicator MaxIndicatorValues/MinIndicatorValues after the window of the last
		/// VisibleBarCount bars has moved one bar forward. A full rescan of a series happens only
		/// when the bar that just left the window sat at or beyond the cached extreme, because only
		/// then can the cache be stale. Afterwards ComputePriceScale runs if either price extreme
		/// was rebuilt, and ComputeIndicatorScale runs once per indicator whose range was rebuilt.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void RecalculateIndicators(string symbol) {
			// Symbols with no visible-window size have no cached ranges to maintain.
			if (!VisibleBarCount.ContainsKey(symbol)) {
				return;
			}

			// With 105 bars and 100 visible, the window is indices 5..104 and the bar at index 4
			// has just left it. With 100 bars or fewer, nothing has left the window yet.
			if (BarCounts2[symbol] > VisibleBarCount[symbol]) {
				bool priceRangeChanged = false;
				List<string> changedIndicators = new List<string>();
				// Index BarCounts2 - VisibleBarCount - 1 is the departing bar. The same index is
				// reused for every series below.
				double upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].mainH;
				// The test uses >= rather than >, because a departing bar equal to the cached high
				// may have been the bar that set it. Below that value the cache is still correct
				// and no scan is needed.
				if (upperValue >= ExposureValues[symbol]) {
					priceRangeChanged = true;
					// The scan starts from 0.0, so it assumes the window's mainH values are
					// positive.
					double maxHigh = 0.0;
					for (int index = BarCounts2[symbol] - VisibleBarCount[symbol]; index < BarCounts2[symbol]; index++) {
						double mainH = BarSeries[symbol][index].mainH;
						if (mainH > maxHigh) {
							maxHigh = mainH;
						}
					}

					ExposureValues[symbol] = maxHigh;
				}

				double lowerValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].mainL;
				if (lowerValue <= LeverageValues[symbol]) {
					priceRangeChanged = true;
					// 1000000.0 is the starting ceiling for the low scan. A window whose lows all
					// exceed it leaves LeverageValues at 1000000.0.
					double minLow = 1000000.0;
					for (int index = BarCounts2[symbol] - VisibleBarCount[symbol]; index < BarCounts2[symbol]; index++) {
						double mainL = BarSeries[symbol][index].mainL;
						if (mainL < minLow) {
							minLow = mainL;
						}
					}

					LeverageValues[symbol] = minLow;
				}

				// Each configured indicator follows the same pattern: read the departing bar's
				// value, compare it with the cached max and min, and rescan the window only for
				// the side it could have set. The fixed names use dedicated bar fields, and any
				// other name falls through to the generic IndicatorHighs/IndicatorLows maps.
				for (int indicatorIndex = 0; indicatorIndex < IndicatorCounts[symbol]; indicatorIndex++) {
					string indicator = IndicatorNames[symbol][indicatorIndex];
					// Volume is stored signed by direction, so it is read through
					// NumberHelper.GetAbsoluteInt both here and in the scan. One value serves as
					// both the upper and the lower candidate.
					if (indicator.Equals("vol")) {
						upperValue = NumberHelper.GetAbsoluteInt(BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].Volume);
						lowerValue = upperValue;
						// For these first four series, the indicator is marked changed as soon as
						// a rescan happens, even if the rebuilt value matches the old one.
						if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
							if (!changedIndicators.Contains(indicator)) {
								changedIndicators.Add(indicator);
							}

							// The max scan starts at 0.0 and the min scan below starts at
							// 1000000.0. These starting values match the volume magnitudes the
							// scan reads.
							double maxValue = 0.0;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol]; index < BarCounts2[symbol]; index++) {
								double current = NumberHelper.GetAbsoluteInt(BarSeries[symbol][index].Volume);
								if (current > maxValue) {
									maxValue = current;
								}
							}

							MaxIndicatorValues[symbol][indicator] = maxValue;
						}

						if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
							if (!changedIndicators.Contains(indicator)) {
								changedIndicators.Add(indicator);
							}

							double minValue = 1000000.0;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol]; index < BarCounts2[symbol]; index++) {
								double current = NumberHelper.GetAbsoluteInt(BarSeries[symbol][index].Volume);
								if (current < minValue) {
									minValue = current;
								}
							}

							MinIndicatorValues[symbol][indicator] = minValue;
						}
					}
					else if (indicator.Equals("profit")) {
						upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].profit;
						lowerValue = upperValue;
						if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
							if (!changedIndicators.Contains(indicator)) {
								changedIndicators.Add(indicator);
							}

							double maxValue = double.MinValue;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol]; index < BarCounts2[symbol]; index++) {
								double profit = BarSeries[symbol][index].profit;
								if (profit > maxValue) {
									maxValue = profit;
								}
							}

							MaxIndicatorValues[symbol][indicator] = maxValue;
						}

						if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
							if (!changedIndicators.Contains(indicator)) {
								changedIndicators.Add(indicator);
							}

							double minValue = double.MaxValue;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
								index < BarCounts2[symbol];
								index++) {
								double profit = BarSeries[symbol][index].profit;
								if (profit < minValue) {
									minValue = profit;
								}
							}

							MinIndicatorValues[symbol][indicator] = minValue;
						}
					}
					else if (indicator.Equals("obv")) {
						upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].OnBalanceVolume;
						lowerValue = upperValue;
						if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
							if (!changedIndicators.Contains(indicator)) {
								changedIndicators.Add(indicator);
							}

							double maxValue = double.MinValue;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol]; index < BarCounts2[symbol]; index++) {
								double obv = BarSeries[symbol][index].OnBalanceVolume;
								if (obv > maxValue) {
									maxValue = obv;
								}
							}

							MaxIndicatorValues[symbol][indicator] = maxValue;
						}

						if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
							if (!changedIndicators.Contains(indicator)) {
								changedIndicators.Add(indicator);
							}

							double minValue = double.MaxValue;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
								index < BarCounts2[symbol];
								index++) {
								double obv = BarSeries[symbol][index].OnBalanceVolume;
								if (obv < minValue) {
									minValue = obv;
								}
							}

							MinIndicatorValues[symbol][indicator] = minValue;
						}
					}
					else if (indicator.Equals("asi")) {
						upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].AccumulativeSwingIndex;
						lowerValue = upperValue;
						if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
							if (!changedIndicators.Contains(indicator)) {
								changedIndicators.Add(indicator);
							}

							double maxValue = double.MinValue;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol]; index < BarCounts2[symbol]; index++) {
								double asi = BarSeries[symbol][index].AccumulativeSwingIndex;
								if (asi > maxValue) {
									maxValue = asi;
								}
							}

							MaxIndicatorValues[symbol][indicator] = maxValue;
						}

						if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
							if (!changedIndicators.Contains(indicator)) {
								changedIndicators.Add(indicator);
							}

							double minValue = double.MaxValue;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
								index < BarCounts2[symbol];
								index++) {
								double asi = BarSeries[symbol][index].AccumulativeSwingIndex;
								if (asi < minValue) {
									minValue = asi;
								}
							}

							MinIndicatorValues[symbol][indicator] = minValue;
						}
					}
					else if (indicator.Equals("wr")) {
						// Only a departing bar that holds a value for the period can have been
						// the window's top or bottom.
						if (BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].WrByPeriod.ContainsKey(WrPeriod[symbol])) {
							upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].WrByPeriod[WrPeriod[symbol]];
							lowerValue = upperValue;
							if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
								// A bar contributes only if its WrByPeriod map holds an entry for
								// WrPeriod[symbol]. The scan starts at -1.0, so the cache changes
								// only when some window bar holds a value of 0 or more.
								double maxValue = -1.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].WrByPeriod.ContainsKey(WrPeriod[symbol])) {
										double current = BarSeries[symbol][index].WrByPeriod[WrPeriod[symbol]];
										if (current > maxValue) {
											maxValue = current;
										}
									}
								}

								// If no window bar qualifies, the old maximum is kept and the
								// indicator is not marked changed.
								if (maxValue >= 0.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MaxIndicatorValues[symbol][indicator] = maxValue;
								}
							}

							if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
								// The low scan starts at 1000000.0 and stores a result only if
								// some window bar held a smaller entry for the period.
								double minValue = 1000000.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].WrByPeriod.ContainsKey(WrPeriod[symbol])) {
										double current = BarSeries[symbol][index].WrByPeriod[WrPeriod[symbol]];
										if (current < minValue) {
											minValue = current;
										}
									}
								}

								if (minValue < 1000000.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MinIndicatorValues[symbol][indicator] = minValue;
								}
							}
						}
					}
					else if (indicator.Equals("vr")) {
						// VR values are looked up by the DipCounts[symbol] key. A departing bar
						// without that key is skipped entirely, leaving both cached extremes as
						// they were.
						if (BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].VrByPeriod.ContainsKey(DipCounts[symbol])) {
							upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].VrByPeriod[DipCounts[symbol]];
							lowerValue = upperValue;
							if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
								// Starting values of -1000000.0 and 1000000.0 both serve as "no
								// value found" markers. The checks at 269 and 291 keep the cache
								// unchanged when no window bar holds the key.
								double maxValue = -1000000.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].VrByPeriod.ContainsKey(DipCounts[symbol])) {
										double current = BarSeries[symbol][index].VrByPeriod[DipCounts[symbol]];
										if (current > maxValue) {
											maxValue = current;
										}
									}
								}

								if (maxValue > -1000000.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MaxIndicatorValues[symbol][indicator] = maxValue;
								}
							}

							if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
								double minValue = 1000000.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].VrByPeriod.ContainsKey(DipCounts[symbol])) {
										double current = BarSeries[symbol][index].VrByPeriod[DipCounts[symbol]];
										if (current < minValue) {
											minValue = current;
										}
									}
								}

								if (minValue < 1000000.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MinIndicatorValues[symbol][indicator] = minValue;
								}
							}
						}
					}
					else if (indicator.Equals("cci")) {
						// CCI is handled like VR, keyed by CciPeriods[symbol], and uses the same
						// ±1000000.0 markers.
						if (BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].CciByPeriod.ContainsKey(CciPeriods[symbol])) {
							upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].CciByPeriod[CciPeriods[symbol]];
							lowerValue = upperValue;
							if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
								double maxValue = -1000000.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].CciByPeriod.ContainsKey(CciPeriods[symbol])) {
										double current = BarSeries[symbol][index].CciByPeriod[CciPeriods[symbol]];
										if (current > maxValue) {
											maxValue = current;
										}
									}
								}

								if (maxValue > -1000000.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MaxIndicatorValues[symbol][indicator] = maxValue;
								}
							}

							if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
								double minValue = 1000000.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].CciByPeriod.ContainsKey(CciPeriods[symbol])) {
										double current = BarSeries[symbol][index].CciByPeriod[CciPeriods[symbol]];
										if (current < minValue) {
											minValue = current;
										}
									}
								}

								if (minValue < 1000000.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MinIndicatorValues[symbol][indicator] = minValue;
								}
							}
						}
					}
					else if (indicator.Equals("roc")) {
						// ROC is handled like VR, keyed by RocPeriods[symbol].
						if (BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].RocByPeriod.ContainsKey(RocPeriods[symbol])) {
							upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].RocByPeriod[RocPeriods[symbol]];
							lowerValue = upperValue;
							if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
								double maxValue = -1000000.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].RocByPeriod.ContainsKey(RocPeriods[symbol])) {
										double current = BarSeries[symbol][index].RocByPeriod[RocPeriods[symbol]];
										if (current > maxValue) {
											maxValue = current;
										}
									}
								}

								if (maxValue > -1000000.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MaxIndicatorValues[symbol][indicator] = maxValue;
								}
							}

							if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
								double minValue = 1000000.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].RocByPeriod.ContainsKey(RocPeriods[symbol])) {
										double current = BarSeries[symbol][index].RocByPeriod[RocPeriods[symbol]];
										if (current < minValue) {
											minValue = current;
										}
									}
								}

								if (minValue < 1000000.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MinIndicatorValues[symbol][indicator] = minValue;
								}
							}
						}
					}
					else if (indicator.Equals("atr")) {
						// ATR is handled like VR, keyed by AtrPeriod[symbol].
						if (BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].AtrByPeriod.ContainsKey(AtrPeriod[symbol])) {
							upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].AtrByPeriod[AtrPeriod[symbol]];
							lowerValue = upperValue;
							if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
								double maxValue = -1000000.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].AtrByPeriod.ContainsKey(AtrPeriod[symbol])) {
										double current = BarSeries[symbol][index].AtrByPeriod[AtrPeriod[symbol]];
										if (current > maxValue) {
											maxValue = current;
										}
									}
								}

								if (maxValue > -1000000.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MaxIndicatorValues[symbol][indicator] = maxValue;
								}
							}

							if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
								double minValue = 1000000.0;
								for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
									index < BarCounts2[symbol];
									index++) {
									if (BarSeries[symbol][index].AtrByPeriod.ContainsKey(AtrPeriod[symbol])) {
										double current = BarSeries[symbol][index].AtrByPeriod[AtrPeriod[symbol]];
										if (current < minValue) {
											minValue = current;
										}
									}
								}

								if (minValue < 1000000.0) {
									if (!changedIndicators.Contains(indicator)) {
										changedIndicators.Add(indicator);
									}

									MinIndicatorValues[symbol][indicator] = minValue;
								}
							}
						}
					}
					else if (BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].IndicatorHighs.ContainsKey(indicator) &&
					         BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].IndicatorLows.ContainsKey(indicator)) {
						// Indicators outside the fixed names keep separate per-bar high and low
						// values. The departing bar must hold both before either side is checked,
						// and the high and low sides are scanned from their own maps.
						upperValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].IndicatorHighs[indicator];
						lowerValue = BarSeries[symbol][BarCounts2[symbol] - VisibleBarCount[symbol] - 1].IndicatorLows[indicator];
						if (upperValue >= MaxIndicatorValues[symbol][indicator]) {
							double maxValue = -1000000.0;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
								index < BarCounts2[symbol];
								index++) {
								if (BarSeries[symbol][index].IndicatorHighs.ContainsKey(indicator)) {
									double current = BarSeries[symbol][index].IndicatorHighs[indicator];
									if (current > maxValue) {
										maxValue = current;
									}
								}
							}

							if (maxValue > -1000000.0) {
								if (!changedIndicators.Contains(indicator)) {
									changedIndicators.Add(indicator);
								}

								MaxIndicatorValues[symbol][indicator] = maxValue;
							}
						}

						if (lowerValue <= MinIndicatorValues[symbol][indicator]) {
							double minValue = 1000000.0;
							for (int index = BarCounts2[symbol] - VisibleBarCount[symbol];
								index < BarCounts2[symbol];
								index++) {
								if (BarSeries[symbol][index].IndicatorLows.ContainsKey(indicator)) {
									double current = BarSeries[symbol][index].IndicatorLows[indicator];
									if (current < minValue) {
										minValue = current;
									}
								}
							}

							if (minValue < 1000000.0) {
								if (!changedIndicators.Contains(indicator)) {
									changedIndicators.Add(indicator);
								}

								MinIndicatorValues[symbol][indicator] = minValue;
							}
						}
					}
				}

				// Price scales are recomputed once, after all series have been checked, and only
				// when a price extreme was rebuilt.
				if (priceRangeChanged) {
					ComputePriceScale(symbol);
				}

				// changedIndicators never holds duplicates because of the Contains checks, so each
				// indicator's scale is recomputed at most once per call.
				int changedCount = changedIndicators.Count();
				for (int index = 0; index < changedCount; index++) {
					ComputeIndicatorScale(symbol, changedIndicators[index]);
				}
			}
		}

		/// <summary>
		/// Folds one tick into the newest bar: it widens High/Low and mainH/mainL, sets Close,
		/// accumulates volume with a sign that records the bar's direction, and overwrites
		/// OpenInterest. It does nothing when the symbol has no bars.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void UpdateLastBar(string symbol, double price, int volume, double openInterest) {
			int lastIndex = BarCounts2[symbol] - 1;
			if (lastIndex < 0) {
				return;
			}

			if (price > BarSeries[symbol][lastIndex].High) {
				BarSeries[symbol][lastIndex].High = price;
			}

			if (price < BarSeries[symbol][lastIndex].Low) {
				BarSeries[symbol][lastIndex].Low = price;
			}

			// Unlike High/Low, these use else-if, so a single price moves at most one of mainH or
			// mainL.
			if (price > BarSeries[symbol][lastIndex].mainH) {
				BarSeries[symbol][lastIndex].mainH = price;
			}
			else if (price < BarSeries[symbol][lastIndex].mainL) {
				BarSeries[symbol][lastIndex].mainL = price;
			}

			BarSeries[symbol][lastIndex].Close = price;
			// The stored count is read through NumberHelper.GetAbsoluteInt before this tick's
			// volume is added, so its sign does not reduce the running total.
			int totalVolume = NumberHelper.GetAbsoluteInt(BarSeries[symbol][lastIndex].Volume) + volume;
			// The sign reflects direction. With Open 10 and DayOpen 9.5, a price of 10.2 stores a
			// positive total, a price of 10 stores a positive total (equal to Open and at least
			// DayOpen), and a price of 9.8 stores a negative total.
			if (price > BarSeries[symbol][lastIndex].Open ||
			    price == BarSeries[symbol][lastIndex].Open && price >= DayOpen[symbol]) {
				BarSeries[symbol][lastIndex].Volume = totalVolume;
			}
			else {
				BarSeries[symbol][lastIndex].Volume = - totalVolume;
			}

			BarSeries[symbol][lastIndex].OpenInterest = openInterest;
		}

		/// <summary>
		/// Refreshes the derived values of the bar at barIndex after a tick has been applied. It
		/// returns true only when the chart form is active, the standard layout is in use, and the
		/// view ends on the newest bar.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool ProcessTick(string symbol, int barIndex, double time, double price, double high, double low, int volume) {
			// OBV, swing index and profit are updated before the indicator and extreme passes,
			// which run after them.
			UpdateLastObv(symbol, price);
			UpdateLastSwingIndex(symbol, price);
			UpdateProfit(symbol);
			bool isLastBar = false;
			// isLastBar is true when the chart is open and its visible end is the newest bar. It
			// is passed on so both passes know whether the view is on the newest bar.
			if (IsChartFormActive && VisibleEnd[symbol] == BarCounts2[symbol] - 1) {
				isLastBar = true;
			}

			// UpdateIndicatorAt runs first, and then HasNewExtremes is called with the same tick
			// values.
			UpdateIndicatorAt(symbol, barIndex, time, price, isLastBar);
			HasNewExtremes(symbol, barIndex, time, price, high, low, isLastBar);
			if (IsChartFormActive && !IsAltLayout[symbol] && VisibleEnd[symbol] == BarCounts2[symbol] - 1) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Keeps one ChartSegment per minute for segmentKey. A tick whose hour or minute differs
		/// from the last segment's opens a new segment; otherwise the tick updates the last
		/// segment. Each segment holds its close C, a signed volume V and a running average ind of
		/// all segment closes. BasisValues/ForwardValues track the price range and
		/// MaxPositions/BlockCounts track the volume range. It returns true only when the chart
		/// form is active and the alternate layout is set for segmentKey.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool AddOrUpdateSegment(string symbol, string segmentKey, int date, double time, double price, int volume, int extra) {
			bool isNewSegment = false;
			// The first two parts of the split time are used as hour and minute. Only these two
			// decide whether the tick starts a new segment.
			int[] timeParts = NumberHelper.SplitIntoFourInts(time);
			int currentHour = timeParts[0];
			int currentMinute = timeParts[1];
			int segmentCount = SegmentHistory[segmentKey].Count();
			if (segmentCount > 0) {
				timeParts = NumberHelper.SplitIntoFourInts(SegmentHistory[segmentKey].Last().time);
			}
			else {
				// -1 never matches a real hour or minute, so the first tick for a key always opens
				// a segment.
				timeParts = new int[] { -1, -1 };
			}

			int lastHour = timeParts[0];
			int lastMinute = timeParts[1];
			if (currentMinute != lastMinute || currentHour != lastHour) {
				isNewSegment = true;
			}

			if (isNewSegment) {
				// In backtest mode, the first contract's tick persists the RandomDate and
				// RandomTime values to the virtual account file each time a minute turns over.
				if (IsBacktest && symbol.Equals(ContractNames[0])) {
					FileUtil.WriteIniValue(VirtualAccountFile, "Account", "RandomDate", RandomDateValue.ToString());
					FileUtil.WriteIniValue(VirtualAccountFile, "Account", "RandomTime", RandomTimeValue.ToString());
				}

				// The previous segment is complete at this point, so it is appended to CsvDir +
				// symbol + "_line.csv" as date,time,close,volume before the new one is added.
				if (segmentCount > 0) {
					ChartSegment lastSegment = SegmentHistory[segmentKey].Last();
					string dateText = lastSegment.date.ToString();
					string timeText = lastSegment.time.ToString();
					string closeText = lastSegment.C.ToString();
					string volumeText = lastSegment.V.ToString();
					string csvLine = dateText + "," + timeText + "," + closeText + "," + volumeText;
					string csvPath = CsvDir + symbol + "_line.csv";
					AppendSegmentCsv(csvPath, csvLine, lastSegment.date, lastSegment.time);
				}

				ChartSegment newSegment = new ChartSegment();
				newSegment.C = price;
				bool isUp;
				// The first segment of the session compares against DayOpen, and later ones
				// compare against the previous segment's close.
				if (segmentCount <= 0) {
					isUp = (price > DayOpen[segmentKey]);
				}
				else {
					isUp = (price > SegmentHistory[segmentKey].Last().C);
				}

				if (isUp) {
					newSegment.V = volume;

				}
				else {
					bool isEqual;
					if (segmentCount <= 0) {
						isEqual = (price == DayOpen[segmentKey]);
					}
					else {
						isEqual = (price == SegmentHistory[segmentKey].Last().C);
					}

					// An unchanged price counts as up only when it is at or above DayOpen. For
					// example, with a previous close and DayOpen both at 10, a price of 10 gives
					// positive volume. With a previous close of 9 and DayOpen 9.5, a price of 9
					// gives negative volume.
					if (isEqual && price >= DayOpen[segmentKey]) {
						newSegment.V = volume;
					}
					else {
						newSegment.V = -volume;
					}
				}

				newSegment.date = date;
				// Only the whole part of the time value is kept in the segment.
				newSegment.time = (int)Math.Floor(time);
				SegmentHistory[segmentKey].Add(newSegment);
				segmentCount = SegmentHistory[segmentKey].Count();
				bool rangeChanged = false;
				bool volumeRangeChanged = false;
				// This is an incremental mean of all segment closes. With 3 segments, a previous
				// ind of 10 and a new close of 13, the new ind is (2×10 + 13) / 3 = 11.
				if (segmentCount > 1) {
					SegmentHistory[segmentKey].Last().ind =
						((segmentCount - 1) * SegmentHistory[segmentKey][segmentCount - 2].ind + SegmentHistory[segmentKey].Last().C) / segmentCount;
				}
				else if (segmentCount > 0) {
					SegmentHistory[segmentKey].Last().ind = price;
				}

				double average = SegmentHistory[segmentKey].Last().ind;
				double upper;
				double lower;
				// For the first segment, DayOpen is included so the range spans from the open to
				// the first price.
				if (segmentCount < 2) {
					upper = Max(DayOpen[segmentKey], price);
					lower = NumberHelper.Min(DayOpen[segmentKey], price);
				}
				else {
					upper = price;
					lower = price;
				}

				// The cached range also has to cover the average line, not only the price.
				if (upper > BasisValues[segmentKey] || average > BasisValues[segmentKey]) {
					BasisValues[segmentKey] = Max(upper, average);
					rangeChanged = true;
				}

				if (lower < ForwardValues[segmentKey] || average < ForwardValues[segmentKey]) {
					ForwardValues[segmentKey] = NumberHelper.Min(lower, average);
					rangeChanged = true;
				}

				// The volume range uses this tick's raw volume, before any sign is applied.
				if (volume > MaxPositions[segmentKey]) {
					volumeRangeChanged = true;
					MaxPositions[segmentKey] = volume;
				}

				if (volume < BlockCounts[segmentKey]) {
					volumeRangeChanged = true;
					BlockCounts[segmentKey] = volume;
				}

				// The scale fields above are updated even when no chart form is active, but the
				// scales are recomputed only when one is.
				if (IsChartFormActive) {
					if (rangeChanged) {
						ComputeVolumeScale(segmentKey);
					}

					if (volumeRangeChanged) {
						ComputeSecondaryScale(segmentKey);
					}

					if (IsAltLayout[segmentKey]) {
						return true;
					}

					return false;
				}

				return false;
			}
			else {
				bool rangeChanged = false;
				bool volumeRangeChanged = false;
				// The existing volume magnitude plus this tick's volume. The sign is then set
				// again from this tick's price.
				int totalVolume =
					NumberHelper.GetAbsoluteInt(SegmentHistory[segmentKey].Last().V) + volume;
				bool isUp;
				// Direction is measured against the previous segment's close, found at index
				// segmentCount - 2, or against DayOpen when only one segment exists.
				if (segmentCount <= 1) {
					isUp = (price > DayOpen[segmentKey]);
				}
				else {
					isUp = (price > SegmentHistory[segmentKey][segmentCount - 2].C);
				}

				if (isUp) {
					SegmentHistory[segmentKey].Last().V = totalVolume;
				}
				else {
					bool isEqual;
					if (segmentCount <= 1) {
						isEqual = (price == DayOpen[segmentKey]);
					}
					else {
						isEqual = (price == SegmentHistory[segmentKey][segmentCount - 2].C);
					}

					if (isEqual && price >= DayOpen[segmentKey]) {
						SegmentHistory[segmentKey].Last().V = totalVolume;
					}
					else {
						SegmentHistory[segmentKey].Last().V = -totalVolume;
					}
				}

				// This replaces the last close in the mean without a full recompute. With 4
				// segments, ind 10, C 12 and price 14, ind becomes 10 + 2/4 = 10.5. The update
				// must come before C is overwritten at 762.
				SegmentHistory[segmentKey].Last().ind += (price - SegmentHistory[segmentKey].Last().C) / segmentCount;
				// In this branch the price range is widened only while the chart form is active,
				// unlike in the new-segment branch.
				if (IsChartFormActive) {
					double average = SegmentHistory[segmentKey].Last().ind;
					if (price > BasisValues[segmentKey] || average > BasisValues[segmentKey]) {
						BasisValues[segmentKey] = Max(price, average);
						rangeChanged = true;
					}

					if (price < ForwardValues[segmentKey] || average < ForwardValues[segmentKey]) {
						ForwardValues[segmentKey] = NumberHelper.Min(price, average);
						rangeChanged = true;
					}
				}

				// The volume range here uses the accumulated total, not the single tick's volume.
				if (totalVolume > MaxPositions[segmentKey]) {
					volumeRangeChanged = true;
					MaxPositions[segmentKey] = totalVolume;
				}

				if (totalVolume < BlockCounts[segmentKey]) {
					volumeRangeChanged = true;
					BlockCounts[segmentKey] = totalVolume;
				}

				if (IsChartFormActive) {
					if (rangeChanged) {
						ComputeVolumeScale(segmentKey);
					}

					if (volumeRangeChanged) {
						ComputeSecondaryScale(segmentKey);
					}
				}

				SegmentHistory[segmentKey].Last().C = price;
				if (IsChartFormActive && IsAltLayout[segmentKey]) {
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Recomputes the bar at index: it resets mainH/mainL to the bar's own High/Low and then
		/// runs the one overlay routine selected by IndicatorTypes[symbol]. When updateRange is
		/// set, it widens the cached price range.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ComputeIndicatorsAt(string symbol, int index, bool updateRange) {
			// The reset comes first, so the routine called next starts from the bar's own High and
			// Low.
			BarSeries[symbol][index].mainH = BarSeries[symbol][index].High;
			BarSeries[symbol][index].mainL = BarSeries[symbol][index].Low;
			// An IndicatorTypes value that matches none of these names leaves mainH/mainL equal to
			// High/Low.
			if (IndicatorTypes[symbol].Equals("ma")) {
				UpdateMaSeries(symbol, index);
			}
			else if (IndicatorTypes[symbol].Equals("ema")) {
				UpdateEmaSeries(symbol, index);
			}
			else if (IndicatorTypes[symbol].Equals("boll")) {
				UpdateBollinger(symbol, index);
			}
			else if (IndicatorTypes[symbol].Equals("bbiboll")) {
				UpdateBbibollinger(symbol, index);
			}
			else if (IndicatorTypes[symbol].Equals("ene")) {
				UpdateEnvelope(symbol, index);
			}
			else if (IndicatorTypes[symbol].Equals("bbi")) {
				UpdateBbi(symbol, index);
			}

			// This step only widens ExposureValues/LeverageValues. Narrowing happens in
			// RecalculateIndicators when bars leave the visible window.
			if (updateRange) {
				bool rangeChanged = false;
				if (BarSeries[symbol][index].mainH > ExposureValues[symbol]) {
					ExposureValues[symbol] = BarSeries[symbol][index].mainH;
					rangeChanged = true;
				}

				if (BarSeries[symbol][index].mainL < LeverageValues[symbol]) {
					LeverageValues[symbol] = BarSeries[symbol][index].mainL;
					rangeChanged = true;
				}

				if (rangeChanged) {
					ComputePriceScale(symbol);
				}
			}
		}
	}
}
