/*
 * Computes per-bar technical indicators for a review chart (ATR, DMI with ADX and ADXR, CCI, ROC,
 * OBV, ASI, RSI and bias) and caches each result on the bar in dictionaries keyed by the product's
 * configured period. Most Update methods share one pattern. They skip a bar that already holds a
 * value for the current period, drop that bar's stored high/low for the indicator, compute and
 * store the value, and, when updateScale is set, widen the instrument's
 * IndicatorScales/indicatorLow range, returning true if it moved. Incremental shortcuts only apply
 * when bar index-1 already has its cached value; otherwise a full window is summed, so handling
 * bars in ascending order lets each reuse its predecessor. The combo-box handler switches the
 * product's main indicator, writes it to an ini file, reprocesses every bar and redraws.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Config;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
	public partial class FormReview : Form
	{
		/// <summary>
		/// Computes ATR only when the bar has no cached value for the product's AtrPeriod. A
		/// negative result from ComputeAverageTrueRange means no value: nothing is stored and the
		/// scale is untouched. Returns true only if updateScale is set and the new ATR lies outside
		/// the instrument's current atr range.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool UpdateAtr(string instrument, string productKey, int index, bool updateScale)
		{
			bool changed = false;
			if (!bars[instrument][index].AtrByPeriod.ContainsKey(IndicatorCalculator.AtrPeriod[productKey]))
			{
				// Drops the bar's previous atr extremes before recomputing, so values tied to
				// another period cannot linger.
				if (bars[instrument][index].IndicatorHigh.ContainsKey("atr"))
				{
					bars[instrument][index].IndicatorHigh.Remove("atr");
				}
				if (bars[instrument][index].IndicatorLow.ContainsKey("atr"))
				{
					bars[instrument][index].IndicatorLow.Remove("atr");
				}
				double atr = ComputeAverageTrueRange(instrument, productKey, index, IndicatorCalculator.AtrPeriod[productKey], bars[instrument][index].HighPrice, bars[instrument][index].LowPrice);
				if (atr >= 0.0)
				{
					// Re-checks the key before Add, because Add throws ArgumentException on a
					// duplicate key.
					if (!bars[instrument][index].AtrByPeriod.ContainsKey(IndicatorCalculator.AtrPeriod[productKey]))
					{
						bars[instrument][index].AtrByPeriod.Add(IndicatorCalculator.AtrPeriod[productKey], atr);
					}
					else
					{
						bars[instrument][index].AtrByPeriod[IndicatorCalculator.AtrPeriod[productKey]] = atr;
					}
					if (updateScale)
					{
						if (atr > IndicatorScales[instrument]["atr"])
						{
							changed = true;
							IndicatorScales[instrument]["atr"] = atr;
						}
						if (atr < indicatorLow[instrument]["atr"])
						{
							changed = true;
							indicatorLow[instrument]["atr"] = atr;
						}
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Returns {+DI, -DI, ADX}, each left at -1 when periods does not have exactly two entries
		/// {diPeriod, adxPeriod} or history is too short. ADX here is the plain mean of DX over the
		/// last adxPeriod bars. For each of those bars, +DI/-DI come from the bar's cache or from
		/// averaged directional moves over diPeriod divided by ATR.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private double[] ComputeDmiComponents(string instrument, string productKey, int index, int[] periods)
		{
			double plusDi = -1.0;
			double minusDi = -1.0;
			double adx = -1.0;
			if (periods.Length == 2)
			{
				int diPeriod = periods[0];
				int adxPeriod = periods[1];
				// Needs diPeriod + adxPeriod - 1 bars. With periods {14, 6}, index 17 gives 18 >=
				// 19, which is false, so -1s are returned; index 18 is the first that computes.
				// This bound also keeps the inner k loop at k >= 0.
				if (index + 1 >= diPeriod + adxPeriod - 1)
				{
					double dxSum = 0.0;
					for (int i = index - adxPeriod + 1; i <= index; i++)
					{
						double plus;
						double minus;
						// The cache key is the IndicatorCalculator.DmiPeriods[productKey] instance
						// that UpdateDmi stores under, not the periods argument.
						if (bars[instrument][i].DmiByParams.ContainsKey(IndicatorCalculator.DmiPeriods[productKey]))
						{
							plus = bars[instrument][i].DmiByParams[IndicatorCalculator.DmiPeriods[productKey]][0];
							minus = bars[instrument][i].DmiByParams[IndicatorCalculator.DmiPeriods[productKey]][1];
						}
						else
						{
							double upSum = 0.0;
							double downSum = 0.0;
							for (int k = i - diPeriod + 1; k <= i; k++)
							{
								double upMove;
								double downMove;
								// Bar 0 has no predecessor, so its directional moves count as
								// zero.
								if (k > 0)
								{
									upMove = bars[instrument][k].HighPrice - bars[instrument][k - 1].HighPrice;
									downMove = bars[instrument][k - 1].LowPrice - bars[instrument][k].LowPrice;
								}
								else
								{
									upMove = 0.0;
									downMove = 0.0;
								}
								// Only the larger positive move survives. Up 2 and down 1 gives up
								// 2, down 0. Equal moves zero both.
								if (upMove <= 0.0 || upMove <= downMove)
								{
									upMove = 0.0;
								}
								if (downMove <= 0.0 || downMove <= upMove)
								{
									downMove = 0.0;
								}
								upSum += upMove;
								downSum += downMove;
							}
							double avgUp = upSum / diPeriod;
							double avgDown = downSum / diPeriod;
							double atr;
							// ATR is cached in the same AtrByPeriod dictionary UpdateAtr uses,
							// keyed by diPeriod. A value computed here is kept for later calls.
							if (bars[instrument][i].AtrByPeriod.ContainsKey(diPeriod))
							{
								atr = bars[instrument][i].AtrByPeriod[diPeriod];
							}
							else
							{
								atr = ComputeAverageTrueRange(instrument, productKey, i, diPeriod, bars[instrument][i].HighPrice, bars[instrument][i].LowPrice);
								if (!bars[instrument][i].AtrByPeriod.ContainsKey(diPeriod))
								{
									bars[instrument][i].AtrByPeriod.Add(diPeriod, atr);
								}
								else
								{
									bars[instrument][i].AtrByPeriod[diPeriod] = atr;
								}
							}
							// With zero ATR the ratio is undefined. The code falls back to the
							// previous bar's cached DI, then to candle direction: a rising bar
							// gives 100/0, a falling bar 0/100, a flat bar 50/50.
							if (atr != 0.0)
							{
								plus = 100.0 * avgUp / atr;
								minus = 100.0 * avgDown / atr;
							}
							else if (i > 0 && bars[instrument][i - 1].DmiByParams.ContainsKey(IndicatorCalculator.DmiPeriods[productKey]))
							{
								plus = bars[instrument][i - 1].DmiByParams[IndicatorCalculator.DmiPeriods[productKey]][0];
								minus = bars[instrument][i - 1].DmiByParams[IndicatorCalculator.DmiPeriods[productKey]][1];
							}
							else if (bars[instrument][i].ClosePrice > bars[instrument][i].OpenPrice)
							{
								plus = 100.0;
								minus = 0.0;
							}
							else if (bars[instrument][i].ClosePrice < bars[instrument][i].OpenPrice)
							{
								plus = 0.0;
								minus = 100.0;
							}
							else
							{
								plus = 50.0;
								minus = 50.0;
							}
						}
						// Only the last bar of the window supplies the returned +DI/-DI; earlier
						// bars only feed the DX sum.
						if (i == index)
						{
							plusDi = plus;
							minusDi = minus;
						}
						double dx;
						// DX = 100·|+DI − −DI| / (+DI + −DI). For example, +DI 30 and −DI 10 give
						// 100·20/40 = 50. When both are zero, candle direction picks 100, 0 or 50.
						if (plus + minus != 0.0)
						{
							dx = 100.0 * NumberHelper.Abs(plus - minus) / (plus + minus);
						}
						else if (bars[instrument][i].ClosePrice > bars[instrument][i].OpenPrice)
						{
							dx = 100.0;
						}
						else if (bars[instrument][i].ClosePrice < bars[instrument][i].OpenPrice)
						{
							dx = 0.0;
						}
						else
						{
							dx = 50.0;
						}
						dxSum += dx;
					}
					adx = dxSum / adxPeriod;
				}
			}
			return new double[]
			{
				plusDi,
				minusDi,
				adx
			};
		}

		/// <summary>
		/// Stores {+DI, -DI, ADX, ADXR} on the bar when the product's DmiPeriods entry is absent.
		/// ADXR is the mean of this bar's ADX and the previous bar's. The bar's dmi high/low span
		/// all four values, and the instrument's scale widens when updateScale is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool UpdateDmi(string instrument, string productKey, int index, bool updateScale)
		{
			bool changed = false;
			if (!bars[instrument][index].DmiByParams.ContainsKey(IndicatorCalculator.DmiPeriods[productKey]))
			{
				if (bars[instrument][index].IndicatorHigh.ContainsKey("dmi"))
				{
					bars[instrument][index].IndicatorHigh.Remove("dmi");
				}
				if (bars[instrument][index].IndicatorLow.ContainsKey("dmi"))
				{
					bars[instrument][index].IndicatorLow.Remove("dmi");
				}
				double[] components = ComputeDmiComponents(instrument, productKey, index, IndicatorCalculator.DmiPeriods[productKey]);
				double plusDi = components[0];
				double minusDi = components[1];
				double adx = components[2];
				// ComputeDmiComponents returns -1 for short history, so early bars get no DMI
				// entry and no dmi extremes.
				if (plusDi >= 0.0 && minusDi >= 0.0 && adx >= 0.0)
				{
					double previousAdx;
					// Bar 0 has no predecessor, so its ADXR equals its own ADX.
					if (index <= 0)
					{
						previousAdx = adx;
					}
					else if (bars[instrument][index - 1].DmiByParams.ContainsKey(IndicatorCalculator.DmiPeriods[productKey]))
					{
						previousAdx = bars[instrument][index - 1].DmiByParams[IndicatorCalculator.DmiPeriods[productKey]][2];
					}
					else
					{
						// The previous bar's ADX is recomputed here but not cached. If that bar
						// lacks history it yields -1, and the check below rejects the current bar
						// too. With {14, 6}, index 18 computes, but index 17 yields -1, so the
						// first stored DMI is at index 19.
						previousAdx = ComputeDmiComponents(instrument, productKey, index - 1, IndicatorCalculator.DmiPeriods[productKey])[2];
					}
					if (previousAdx >= 0.0)
					{
						double adxr = 0.5 * (adx + previousAdx);
						// Add is safe from duplicates here because the outer check confirmed the
						// key is absent.
						bars[instrument][index].DmiByParams.Add(IndicatorCalculator.DmiPeriods[productKey], new double[]
						{
							plusDi,
							minusDi,
							adx,
							adxr
						});
						// Takes the max and min over the four stored values; they become the bar's
						// dmi extremes.
						double maxValue = plusDi;
						double minValue = plusDi;
						if (minusDi > maxValue)
						{
							maxValue = minusDi;
						}
						if (adx > maxValue)
						{
							maxValue = adx;
						}
						if (adxr > maxValue)
						{
							maxValue = adxr;
						}
						if (minusDi < minValue)
						{
							minValue = minusDi;
						}
						if (adx < minValue)
						{
							minValue = adx;
						}
						if (adxr < minValue)
						{
							minValue = adxr;
						}
						if (!bars[instrument][index].IndicatorHigh.ContainsKey("dmi"))
						{
							bars[instrument][index].IndicatorHigh.Add("dmi", maxValue);
						}
						else
						{
							bars[instrument][index].IndicatorHigh["dmi"] = maxValue;
						}
						if (!bars[instrument][index].IndicatorLow.ContainsKey("dmi"))
						{
							bars[instrument][index].IndicatorLow.Add("dmi", minValue);
						}
						else
						{
							bars[instrument][index].IndicatorLow["dmi"] = minValue;
						}
						if (updateScale)
						{
							if (maxValue > IndicatorScales[instrument]["dmi"])
							{
								changed = true;
								IndicatorScales[instrument]["dmi"] = maxValue;
							}
							if (minValue < indicatorLow[instrument]["dmi"])
							{
								changed = true;
								indicatorLow[instrument]["dmi"] = minValue;
							}
						}
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Computes CCI for the product's CciPeriods period. 1E+06 in meanDeviation marks "not
		/// computed". Nothing is stored while it keeps that value, which happens when fewer than
		/// 2·period−1 bars exist. With period 14, the first CCI is at index 26, so the oldest bar
		/// in the window can have its own moving average.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool UpdateCci(string instrument, string productKey, int index, bool updateScale)
		{
			bool changed = false;
			if (!bars[instrument][index].CciByPeriod.ContainsKey(IndicatorCalculator.CciPeriods[productKey]))
			{
				if (bars[instrument][index].IndicatorHigh.ContainsKey("cci"))
				{
					bars[instrument][index].IndicatorHigh.Remove("cci");
				}
				if (bars[instrument][index].IndicatorLow.ContainsKey("cci"))
				{
					bars[instrument][index].IndicatorLow.Remove("cci");
				}
				double meanDeviation = 1E+06;
				bool storeDeviation = true;
				// A cached mean deviation is reused; storeDeviation=false avoids rewriting it.
				if (bars[instrument][index].MeanDeviationByPeriod.ContainsKey(IndicatorCalculator.CciPeriods[productKey]))
				{
					meanDeviation = bars[instrument][index].MeanDeviationByPeriod[IndicatorCalculator.CciPeriods[productKey]];
					storeDeviation = false;
				}
				else
				{
					int start = -1;
					// With exactly 2·period−1 bars, the full window is summed. With more, the
					// window slides if the previous bar has a cached deviation. For period 3 at
					// index 6, the previous window 3..5 becomes 4..6: bar 6's deviation is added
					// and bar 3 (index − period) is dropped, each divided by period.
					if (index + 1 == 2 * IndicatorCalculator.CciPeriods[productKey] - 1)
					{
						start = index - IndicatorCalculator.CciPeriods[productKey] + 1;
					}
					else if (index + 1 > 2 * IndicatorCalculator.CciPeriods[productKey] - 1)
					{
						if (bars[instrument][index - 1].MeanDeviationByPeriod.ContainsKey(IndicatorCalculator.CciPeriods[productKey]))
						{
							meanDeviation = bars[instrument][index - 1].MeanDeviationByPeriod[IndicatorCalculator.CciPeriods[productKey]];
							// Reads the dropped bar's moving average through the indexer, which
							// throws if absent. That bar cached it when it was inside an earlier
							// window.
							double droppedDeviation = bars[instrument][index - IndicatorCalculator.CciPeriods[productKey]].MovingAverageByPeriod[IndicatorCalculator.CciPeriods[productKey]] - bars[instrument][index - IndicatorCalculator.CciPeriods[productKey]].ClosePrice;
							double movingAverage;
							if (bars[instrument][index].MovingAverageByPeriod.ContainsKey(IndicatorCalculator.CciPeriods[productKey]))
							{
								movingAverage = bars[instrument][index].MovingAverageByPeriod[IndicatorCalculator.CciPeriods[productKey]];
							}
							else
							{
								movingAverage = ComputeSimpleMovingAverage(instrument, index, IndicatorCalculator.CciPeriods[productKey], bars[instrument][index].ClosePrice);
								bars[instrument][index].MovingAverageByPeriod.Add(IndicatorCalculator.CciPeriods[productKey], movingAverage);
							}
							double newDeviation = movingAverage - bars[instrument][index].ClosePrice;
							meanDeviation += (newDeviation - droppedDeviation) / IndicatorCalculator.CciPeriods[productKey];
						}
						else
						{
							start = index - IndicatorCalculator.CciPeriods[productKey] + 1;
						}
					}
					// start stays -1 when too few bars exist, leaving the sentinel so nothing is
					// stored below.
					if (start >= 0)
					{
						int k = start;
						double deviationSum = 0.0;
						while (k <= index)
						{
							double ma = 0.0;
							bool storeAverage = true;
							if (bars[instrument][k].MovingAverageByPeriod.ContainsKey(IndicatorCalculator.CciPeriods[productKey]))
							{
								ma = bars[instrument][k].MovingAverageByPeriod[IndicatorCalculator.CciPeriods[productKey]];
								storeAverage = false;
							}
							else
							{
								ma = ComputeSimpleMovingAverage(instrument, k, IndicatorCalculator.CciPeriods[productKey], bars[instrument][k].ClosePrice);
							}
							if (storeAverage)
							{
								if (!bars[instrument][k].MovingAverageByPeriod.ContainsKey(IndicatorCalculator.CciPeriods[productKey]))
								{
									bars[instrument][k].MovingAverageByPeriod.Add(IndicatorCalculator.CciPeriods[productKey], ma);
								}
								else
								{
									bars[instrument][k].MovingAverageByPeriod[IndicatorCalculator.CciPeriods[productKey]] = ma;
								}
							}
							// Accumulates the signed difference ma − close, the same quantity the
							// sliding path adds and drops, so both paths agree.
							deviationSum += ma - bars[instrument][k].ClosePrice;
							k++;
						}
						meanDeviation = deviationSum / IndicatorCalculator.CciPeriods[productKey];
					}
				}
				// Any value below the sentinel came from the cache or from one of the two
				// computations above.
				if (meanDeviation < 1E+06)
				{
					if (storeDeviation)
					{
						if (!bars[instrument][index].MeanDeviationByPeriod.ContainsKey(IndicatorCalculator.CciPeriods[productKey]))
						{
							bars[instrument][index].MeanDeviationByPeriod.Add(IndicatorCalculator.CciPeriods[productKey], meanDeviation);
						}
						else
						{
							bars[instrument][index].MeanDeviationByPeriod[IndicatorCalculator.CciPeriods[productKey]] = meanDeviation;
						}
					}
					// Price term used here is high + low − close.
					double typicalPrice = bars[instrument][index].HighPrice + bars[instrument][index].LowPrice - bars[instrument][index].ClosePrice;
					double cci;
					// The bar's moving average is read by indexer. Both computation paths cache it
					// at this index before a deviation is stored. With zero deviation, the
					// previous CCI is kept, else candle direction gives 100, 0 or 50.
					if (meanDeviation != 0.0)
					{
						cci = (typicalPrice - bars[instrument][index].MovingAverageByPeriod[IndicatorCalculator.CciPeriods[productKey]]) / (meanDeviation * 0.015);
					}
					else if (index > 0 && bars[instrument][index - 1].CciByPeriod.ContainsKey(IndicatorCalculator.CciPeriods[productKey]))
					{
						cci = bars[instrument][index - 1].CciByPeriod[IndicatorCalculator.CciPeriods[productKey]];
					}
					else if (bars[instrument][index].ClosePrice > bars[instrument][index].OpenPrice)
					{
						cci = 100.0;
					}
					else if (bars[instrument][index].ClosePrice < bars[instrument][index].OpenPrice)
					{
						cci = 0.0;
					}
					else
					{
						cci = 50.0;
					}
					bars[instrument][index].CciByPeriod.Add(IndicatorCalculator.CciPeriods[productKey], cci);
					if (updateScale)
					{
						if (cci > IndicatorScales[instrument]["cci"])
						{
							changed = true;
							IndicatorScales[instrument]["cci"] = cci;
						}
						if (cci < indicatorLow[instrument]["cci"])
						{
							changed = true;
							indicatorLow[instrument]["cci"] = cci;
						}
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// ROC is the percent change of close from a base price; it needs at least period bars.
		/// With exactly period bars, the base is the first bar's open (period 10, index 9 →
		/// bars[0].OpenPrice). Later, it is the close period bars back (index 12 →
		/// bars[2].ClosePrice). Example: base 50, close 55 gives 10.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool UpdateRoc(string instrument, string productKey, int index, bool updateScale)
		{
			bool changed = false;
			if (!bars[instrument][index].RocByPeriod.ContainsKey(IndicatorCalculator.RocPeriods[productKey]))
			{
				if (bars[instrument][index].IndicatorHigh.ContainsKey("roc"))
				{
					bars[instrument][index].IndicatorHigh.Remove("roc");
				}
				if (bars[instrument][index].IndicatorLow.ContainsKey("roc"))
				{
					bars[instrument][index].IndicatorLow.Remove("roc");
				}
				if (index + 1 >= IndicatorCalculator.RocPeriods[productKey])
				{
					double basePrice;
					if (index + 1 > IndicatorCalculator.RocPeriods[productKey])
					{
						basePrice = bars[instrument][index - IndicatorCalculator.RocPeriods[productKey]].ClosePrice;
					}
					else
					{
						basePrice = bars[instrument][index - IndicatorCalculator.RocPeriods[productKey] + 1].OpenPrice;
					}
					double roc = 100.0 * (bars[instrument][index].ClosePrice - basePrice) / basePrice;
					bars[instrument][index].RocByPeriod.Add(IndicatorCalculator.RocPeriods[productKey], roc);
					if (updateScale)
					{
						if (roc > IndicatorScales[instrument]["roc"])
						{
							changed = true;
							IndicatorScales[instrument]["roc"] = roc;
						}
						if (roc < indicatorLow[instrument]["roc"])
						{
							changed = true;
							indicatorLow[instrument]["roc"] = roc;
						}
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// OBV accumulates absolute volume: added on a close above the previous close, subtracted
		/// on a close below, unchanged on equality. It is not cached and is overwritten each call.
		/// Bar 0 compares close with its own open. Later bars build on bar index-1's
		/// OnBalanceVolume, which must be computed first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateObv(string instrument, int index)
		{
			double close = bars[instrument][index].ClosePrice;
			int volume = NumberHelper.GetAbsoluteInt(bars[instrument][index].TotalVolume);
			int previousObv;
			int obv;
			if (index > 0)
			{
				previousObv = bars[instrument][index - 1].OnBalanceVolume;
				int change = 0;
				if (close > bars[instrument][index - 1].ClosePrice)
				{
					change = volume;
				}
				else if (close < bars[instrument][index - 1].ClosePrice)
				{
					change = -volume;
				}
				obv = previousObv + change;
			}
			else
			{
				previousObv = 0;
				int change = 0;
				if (close > bars[instrument][index].OpenPrice)
				{
					change = volume;
				}
				else if (close < bars[instrument][index].OpenPrice)
				{
					change = -volume;
				}
				obv = previousObv + change;
			}
			bars[instrument][index].OnBalanceVolume = obv;
		}

		/// <summary>
		/// Adds a per-bar swing value to the previous bar's AsiValue; bar 0 starts at 0. The
		/// previous bar's AsiValue must be computed first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateAsi(string instrument, int index)
		{
			double close = bars[instrument][index].ClosePrice;
			if (index >= 1)
			{
				double open = bars[instrument][index].OpenPrice;
				double high = bars[instrument][index].HighPrice;
				double low = bars[instrument][index].LowPrice;
				double prevOpen = bars[instrument][index - 1].OpenPrice;
				double prevClose = bars[instrument][index - 1].ClosePrice;
				double highGap = NumberHelper.Abs(high - prevClose);
				double lowGap = NumberHelper.Abs(low - prevClose);
				double range = NumberHelper.Abs(high - low);
				double prevBody = NumberHelper.Abs(prevClose - prevOpen);
				double r;
				double numerator;
				// The branch depends on which of highGap, lowGap and range is largest; the
				// numerator is identical in all three. For example, highGap 3, lowGap 1, range 2
				// takes the first branch: r = 3 − 0.5 + 0.25·prevBody.
				if (highGap > lowGap && highGap > range)
				{
					r = highGap - lowGap * 0.5 + prevBody * 0.25;
					numerator = close - prevClose + 0.25 * (prevClose - prevOpen) + 0.5 * (close - open);
				}
				else if (lowGap > range && lowGap > highGap)
				{
					r = lowGap - highGap * 0.5 + prevBody * 0.25;
					numerator = close - prevClose + 0.25 * (prevClose - prevOpen) + 0.5 * (close - open);
				}
				else
				{
					r = range + prevBody * 0.25;
					numerator = close - prevClose + 0.25 * (prevClose - prevOpen) + 0.5 * (close - open);
				}
				double swing;
				// Zero r would divide by zero, so the bar adds no swing.
				if (r != 0.0)
				{
					// Evaluates left to right as (50·numerator / r) · max(highGap, lowGap).
					swing = 50.0 * numerator / r * IndicatorCalculator.Max(highGap, lowGap);
				}
				else
				{
					swing = 0.0;
				}
				bars[instrument][index].AsiValue = bars[instrument][index - 1].AsiValue + swing;
				return;
			}
			bars[instrument][index].AsiValue = 0.0;
		}

		/// <summary>
		/// Handles each configured period &gt; 0 not yet cached on the bar, storing {gain sum, loss
		/// sum, rsi}. The sums are window totals, not averages, and RSI = 100·gain/(gain+loss).
		/// Per-bar rsi extremes come only from periods computed in this call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool UpdateRsi(string instrument, string productKey, int index, bool updateScale)
		{
			bool changed = false;
			int count = IndicatorCalculator.RsiPeriods[productKey].Length;
			if (count > 0)
			{
				double maxRsi = -1.0;
				double minRsi = 1000000.0;
				bool computed = false;
				for (int i = 0; i < count; i++)
				{
					int period = IndicatorCalculator.RsiPeriods[productKey][i];
					if (period > 0 && !bars[instrument][index].RsiByPeriod.ContainsKey(period))
					{
						computed = true;
						double gain = -1.0;
						double loss = -1.0;
						double rsi = -1.0;
						int start = -1;
						// The first full window starts at bar 0, whose change is close − open.
						if (index + 1 == period)
						{
							start = 0;
						}
						else if (index + 1 > period)
						{
							// The window slides only when the previous bar holds a three-part
							// entry. Otherwise the code falls back to a full sum from index −
							// period + 1.
							if (bars[instrument][index - 1].RsiByPeriod.ContainsKey(period))
							{
								double[] previous = bars[instrument][index - 1].RsiByPeriod[period];
								if (previous.Length >= 2)
								{
									gain = bars[instrument][index - 1].RsiByPeriod[period][0];
									loss = bars[instrument][index - 1].RsiByPeriod[period][1];
									double change = bars[instrument][index].ClosePrice - bars[instrument][index - 1].ClosePrice;
									if (change > 0.0)
									{
										gain += change;
									}
									else if (change < 0.0)
									{
										loss += -change;
									}
									// Subtracts the change of bar index − period, which leaves the
									// window. For period 5 at index 7, window 2..6 becomes 3..7
									// and bar 2's change (close2 − close1) is removed. When index
									// == period, bar 0 leaves, and its change is close − open,
									// matching how it was added.
									if (index > period)
									{
										change = bars[instrument][index - period].ClosePrice - bars[instrument][index - period - 1].ClosePrice;
									}
									else
									{
										change = bars[instrument][index - period].ClosePrice - bars[instrument][index - period].OpenPrice;
									}
									if (change > 0.0)
									{
										gain -= change;
									}
									else if (change < 0.0)
									{
										loss -= -change;
									}
									if (gain + loss > 0.0)
									{
										rsi = 100.0 * gain / (gain + loss);
									}
									else
									{
										// A window with no net movement keeps the previous RSI.
										rsi = bars[instrument][index - 1].RsiByPeriod[period][2];
									}
								}
								else
								{
									start = index - period + 1;
								}
							}
							else
							{
								start = index - period + 1;
							}
						}
						if (start >= 0)
						{
							gain = 0.0;
							loss = 0.0;
							for (int k = start; k <= index; k++)
							{
								double change;
								if (k > 0)
								{
									change = bars[instrument][k].ClosePrice - bars[instrument][k - 1].ClosePrice;
								}
								else
								{
									change = bars[instrument][k].ClosePrice - bars[instrument][k].OpenPrice;
								}
								if (change > 0.0)
								{
									gain += change;
								}
								else if (change < 0.0)
								{
									loss += -change;
								}
							}
							// Without gain or loss, the previous bar's RSI is reused; otherwise
							// candle direction gives 100, 0 or 50.
							if (gain + loss > 0.0)
							{
								rsi = 100.0 * gain / (gain + loss);
							}
							else if (index > 0 && bars[instrument][index - 1].RsiByPeriod.ContainsKey(period))
							{
								rsi = bars[instrument][index - 1].RsiByPeriod[period][2];
							}
							else if (bars[instrument][index].ClosePrice > bars[instrument][index].OpenPrice)
							{
								rsi = 100.0;
							}
							else if (bars[instrument][index].ClosePrice < bars[instrument][index].OpenPrice)
							{
								rsi = 0.0;
							}
							else
							{
								rsi = 50.0;
							}
						}
						// gain, loss and rsi stay -1 when fewer than period bars exist, so such
						// periods store nothing.
						if (gain >= 0.0 && loss >= 0.0 && rsi >= 0.0)
						{
							bars[instrument][index].RsiByPeriod.Add(period, new double[]
							{
								gain,
								loss,
								rsi
							});
							if (rsi > maxRsi)
							{
								maxRsi = rsi;
							}
							if (rsi < minRsi)
							{
								minRsi = rsi;
							}
						}
					}
				}
				// Sentinels untouched means nothing was stored in this call. If a computation was
				// attempted anyway, the bar's stale rsi extremes are removed.
				if (maxRsi >= 0.0 && minRsi < 1000000.0)
				{
					if (!bars[instrument][index].IndicatorHigh.ContainsKey("rsi"))
					{
						bars[instrument][index].IndicatorHigh.Add("rsi", maxRsi);
					}
					else
					{
						bars[instrument][index].IndicatorHigh["rsi"] = maxRsi;
					}
					if (!bars[instrument][index].IndicatorLow.ContainsKey("rsi"))
					{
						bars[instrument][index].IndicatorLow.Add("rsi", minRsi);
					}
					else
					{
						bars[instrument][index].IndicatorLow["rsi"] = minRsi;
					}
					if (updateScale)
					{
						if (maxRsi > IndicatorScales[instrument]["rsi"])
						{
							changed = true;
							IndicatorScales[instrument]["rsi"] = maxRsi;
						}
						if (minRsi < indicatorLow[instrument]["rsi"])
						{
							changed = true;
							indicatorLow[instrument]["rsi"] = minRsi;
						}
					}
				}
				else if (computed)
				{
					if (bars[instrument][index].IndicatorHigh.ContainsKey("rsi"))
					{
						bars[instrument][index].IndicatorHigh.Remove("rsi");
					}
					if (bars[instrument][index].IndicatorLow.ContainsKey("rsi"))
					{
						bars[instrument][index].IndicatorLow.Remove("rsi");
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Bias is the percent distance of close from its simple moving average, per configured
		/// period, stored in N_bias. Example: close 105, MA 100 gives 5. A moving average of 0 or
		/// less is treated as unavailable and that period is skipped. A newly computed average is
		/// cached for other indicators.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool UpdateBias(string instrument, string productKey, int index, bool updateScale)
		{
			bool changed = false;
			int count = IndicatorCalculator.BiasPeriods[productKey].Length;
			if (count > 0)
			{
				// ±1000000 sentinels detect whether any period produced a bias in this call; only
				// those periods feed the bar's bias extremes.
				double maxBias = -1000000.0;
				double minBias = 1000000.0;
				bool computed = false;
				for (int i = 0; i < count; i++)
				{
					int period = IndicatorCalculator.BiasPeriods[productKey][i];
					if (period > 0 && !bars[instrument][index].N_bias.ContainsKey(period))
					{
						computed = true;
						double movingAverage = -1.0;
						bool storeAverage = true;
						if (bars[instrument][index].MovingAverageByPeriod.ContainsKey(period))
						{
							movingAverage = bars[instrument][index].MovingAverageByPeriod[period];
							storeAverage = false;
						}
						else
						{
							movingAverage = ComputeSimpleMovingAverage(instrument, index, period, bars[instrument][index].ClosePrice);
						}
						if (movingAverage > 0.0)
						{
							if (storeAverage)
							{
								if (!bars[instrument][index].MovingAverageByPeriod.ContainsKey(period))
								{
									bars[instrument][index].MovingAverageByPeriod.Add(period, movingAverage);
								}
								else
								{
									bars[instrument][index].MovingAverageByPeriod[period] = movingAverage;
								}
							}
							double bias = 100.0 * (bars[instrument][index].ClosePrice - movingAverage) / movingAverage;
							bars[instrument][index].N_bias.Add(period, bias);
							if (bias > maxBias)
							{
								maxBias = bias;
							}
							if (bias < minBias)
							{
								minBias = bias;
							}
						}
					}
				}
				if (maxBias > -1000000.0 && minBias < 1000000.0)
				{
					if (!bars[instrument][index].IndicatorHigh.ContainsKey("bias"))
					{
						bars[instrument][index].IndicatorHigh.Add("bias", maxBias);
					}
					else
					{
						bars[instrument][index].IndicatorHigh["bias"] = maxBias;
					}
					if (!bars[instrument][index].IndicatorLow.ContainsKey("bias"))
					{
						bars[instrument][index].IndicatorLow.Add("bias", minBias);
					}
					else
					{
						bars[instrument][index].IndicatorLow["bias"] = minBias;
					}
					if (updateScale)
					{
						if (maxBias > IndicatorScales[instrument]["bias"])
						{
							changed = true;
							IndicatorScales[instrument]["bias"] = maxBias;
						}
						if (minBias < indicatorLow[instrument]["bias"])
						{
							changed = true;
							indicatorLow[instrument]["bias"] = minBias;
						}
					}
				}
				else if (computed)
				{
					if (bars[instrument][index].IndicatorHigh.ContainsKey("bias"))
					{
						bars[instrument][index].IndicatorHigh.Remove("bias");
					}
					if (bars[instrument][index].IndicatorLow.ContainsKey("bias"))
					{
						bars[instrument][index].IndicatorLow.Remove("bias");
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Combo index 0 does nothing. Index 1 opens the editor for the product's current main
		/// indicator, or shows a message when there is none. Index 2 clears an existing indicator,
		/// or picks the first word of Const.mainIndsStrs[3] when none is set. Index 3 and above use
		/// the lowercased first word of the selected item.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnIndicatorSelectionChanged(object sender, EventArgs e)
		{
			string instrument = this.selectedId;
			string productKey = FileUtil.ResolveAlias(instrument);
			string selectedText = this.IndicatorComboBox.SelectedItem.ToString();
			int selectedIndex = this.IndicatorComboBox.SelectedIndex;
			if (selectedIndex >= 2)
			{
				string indicator;
				if (selectedIndex != 2)
				{
					indicator = selectedText.Split(new char[]
					{
						' '
					})[0].ToLower();
				}
				else if (!IndicatorCalculator.IndicatorTypes[productKey].Equals(string.Empty))
				{
					indicator = string.Empty;
				}
				else
				{
					indicator = Const.mainIndsStrs[3].Split(new char[]
					{
						' '
					})[0].ToLower();
				}
				// Choosing the indicator already in use skips the ini write, the reprocessing and
				// the redraw.
				bool unchanged = IndicatorCalculator.IndicatorTypes[productKey].Equals(indicator);
				if (!unchanged)
				{
					// PanelTop is set to 19 or 32, and the panel re-divided, only when switching
					// between having no indicator and having one. Switching between two indicators
					// keeps the layout.
					if (indicator.Equals(string.Empty))
					{
						IndicatorCalculator.PanelTop[productKey] = 19;
						this.divideBarsPanel(getI(instrument));
					}
					else if (IndicatorCalculator.IndicatorTypes[productKey].Equals(string.Empty))
					{
						IndicatorCalculator.PanelTop[productKey] = 32;
						this.divideBarsPanel(getI(instrument));
					}
					string iniPath;
					// Product keys containing "ran" persist to randomProducts.ini, all others to
					// Products.ini, under the BarsMainInd entry.
					if (productKey.Contains("ran"))
					{
						iniPath = IndicatorCalculator.IniDir + "randomProducts.ini";
					}
					else
					{
						iniPath = IndicatorCalculator.IniDir + "Products.ini";
					}
					FileUtil.WriteIniValue(iniPath, productKey, "BarsMainInd", indicator);
					IndicatorCalculator.IndicatorTypes[productKey] = indicator;
					// The range is reset to 0 and 1000000 before every bar is passed through
					// ApplyMainIndicator with false. RecomputePriceRange then runs and the panel
					// is redrawn.
					this.highPrice[instrument] = 0.0;
					this.lowByInd[instrument] = 1000000.0;
					for (int i = 0; i < barsN[instrument]; i++)
					{
						this.ApplyMainIndicator(instrument, i, false);
					}
					this.RecomputePriceRange(instrument);
					this.RenderPanel(getI(instrument));
				}
			}
			else
			{
				if (selectedIndex == 0)
				{
					return;
				}
				string indicatorKey = IndicatorCalculator.IndicatorTypes[productKey];
				if (string.IsNullOrEmpty(indicatorKey))
				{
					// Tells the user the instrument has no main-chart indicator and to use the
					// add/remove option first.
					MessageBox.Show("当前" + instrument + "并没有K线主图指标\r\n请先选择“增删指标”以便产生一个指标");
				}
				else
				{
					FormDetail.openFormEditInd(productKey, indicatorKey, true);
				}
			}
			// Index 0 returns early, so focus moves to ActionButton only after the other choices.
			this.ActionButton.Focus();
		}
	}
}
