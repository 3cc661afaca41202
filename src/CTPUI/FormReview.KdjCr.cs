/*
 * Computes technical indicator values for each bar in the review form and caches them on the bar
 * objects in bars[code][index]. Envelope and BBI overlay values widen the bar's mainH/mainL. The
 * other indicators store their per-bar high and low in IndicatorHigh/IndicatorLow.
 * DispatchIndicator only fills those caches, while CheckIndicatorExtremes also pushes each bar's
 * values into the per-code IndicatorScales (maximum) and indicatorLow (minimum) and calls
 * UpdateIndicatorScale when either widens. KDJ is built recursively from the previous bar's K and
 * D, and CR from moving averages of CR values read from bars shifted back in time. Cached values
 * are reused only when they are non-negative and were made with the current parameters from
 * IndicatorCalculator, so a parameter change forces recomputation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
  public partial class FormReview : Form
  {

    /// <summary>
    /// Computes envelope bands around a simple moving average of the close and widens the bar's
    /// mainH/mainL to cover them. The period comes from EnePeriod, and the two band widths come
    /// from BucketRanges in units of 0.1%. Cached bands are reused only when both the moving
    /// average for the period and the bands for this parameter array are present on the bar.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateEnvelope(string code, string kLineCode, int index)
		{
			//在函数外部定义缓冲变量,提高效率
			double upper = 0f;
			// The values 0 and 1000000 act as "no band found" markers, and the range update at the
			// end checks for both of them.
			double lower = 1000000.0;
			int maPeriod = IndicatorCalculator.EnePeriod[kLineCode];
			int n = IndicatorCalculator.BucketRanges[kLineCode][0];
			int n2 = IndicatorCalculator.BucketRanges[kLineCode][1];
			if (bars[code][index].MovingAverageByPeriod.ContainsKey(maPeriod) && bars[code][index].EneBandsByParams.ContainsKey(IndicatorCalculator.BucketRanges[kLineCode]))
			{
				//先从缓存里干活儿
				double upperOuter = bars[code][index].EneBandsByParams[IndicatorCalculator.BucketRanges[kLineCode]][0]; //上压力线
				double upperInner = bars[code][index].EneBandsByParams[IndicatorCalculator.BucketRanges[kLineCode]][1]; //上支撑线
				double lowerInner = bars[code][index].EneBandsByParams[IndicatorCalculator.BucketRanges[kLineCode]][2]; //下支撑线
				double lowerOuter = bars[code][index].EneBandsByParams[IndicatorCalculator.BucketRanges[kLineCode]][3]; //下压力线
				upper = IndicatorCalculator.Max(upperOuter, upperInner);
				lower = NumberHelper.Min(lowerInner, lowerOuter);
			}
			else
			{
				// A non-positive average counts as no value, so nothing is cached and mainH/mainL
				// are left as they were.
				double ma = ComputeSimpleMovingAverage(code, index, maPeriod, bars[code][index].ClosePrice);
				if (ma > 0f)
				{
					if (!bars[code][index].MovingAverageByPeriod.ContainsKey(maPeriod))
					{
						bars[code][index].MovingAverageByPeriod.Add(maPeriod, ma);
					}
					else
					{
						bars[code][index].MovingAverageByPeriod[maPeriod] = ma;
					}
					// With n = 10, n2 = 30 and ma = 2000, the bands are 2020, 2060, 1980 and 1940.
					// They are stored in the same order that the cache branch reads them back.
					double upperOuter = (1f + 0.001 * n) * ma; //上压力线
					double upperInner = (1f + 0.001 * n2) * ma; //上支撑线
					double lowerInner = (1f - 0.001 * n) * ma; //下支撑线
					double lowerOuter = (1f - 0.001 * n2) * ma; //下压力线
					if (!bars[code][index].EneBandsByParams.ContainsKey(IndicatorCalculator.BucketRanges[kLineCode]))
					{
						bars[code][index].EneBandsByParams.Add(IndicatorCalculator.BucketRanges[kLineCode], new double[] { upperOuter, upperInner, lowerInner, lowerOuter });
					}
					else
					{
						bars[code][index].EneBandsByParams[IndicatorCalculator.BucketRanges[kLineCode]] = new double[] { upperOuter, upperInner, lowerInner, lowerOuter };
					}
					// Upper is taken from the two upper bands and lower from the two lower ones.
					// Only these two values reach mainH/mainL.
					upper = IndicatorCalculator.Max(upperOuter, upperInner); //上压力线
					lower = NumberHelper.Min(lowerInner, lowerOuter); //下压力线
				}
			}
			// This only widens the range and never narrows it, so mainH/mainL must be reset
			// elsewhere before a fresh scan.
			if (upper > 0f && lower < 1000000.0f)
			{
				if (upper > bars[code][index].mainH)
				{
					bars[code][index].mainH = upper;
				}
				if (lower < bars[code][index].mainL)
				{
					bars[code][index].mainL = lower;
				}
			}
		}

    /// <summary>
    /// Averages the EMAs for four periods and caches each EMA on the bar by period. It returns 0
    /// when there are not exactly four periods, when any period is not positive, or when fewer bars
    /// exist than the longest of the periods. For 3, 6, 12, 24 that is 24, so index must be at
    /// least 23.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private double AverageEma(string code, int index, int[] periods, double price)
		{
			//算EMA各参数的平均值
			double average = 0f;
			if (periods.Length != 4)
			{
				return average;
			}
			int n = periods[0];
			int n2 = periods[1];
			int n3 = periods[2];
			int n4 = periods[3];
			if (n <= 0 || n2 <= 0 || n3 <= 0 || n4 <= 0)
			{
				return average;
			}
			int longest = NumberHelper.Max(n, n2);
			longest = NumberHelper.Max(longest, n3);
			longest = NumberHelper.Max(longest, n4);
			// The guard also makes the loop-free EMA calls below safe for the longest period.
			if (index + 1 < longest)
			{
				return average;
			}
			double ema1;
			// If two periods are equal, the second lookup finds the value the first one just
			// added, so Add never meets a duplicate key.
			if (bars[code][index].EmaByPeriod.ContainsKey(n))
			{
				ema1 = bars[code][index].EmaByPeriod[n];
			}
			else
			{
				ema1 = ComputeExponentialMovingAverage(code, index, n, price);
				bars[code][index].EmaByPeriod.Add(n, ema1);
			}
			double ema2;
			if (bars[code][index].EmaByPeriod.ContainsKey(n2))
			{
				ema2 = bars[code][index].EmaByPeriod[n2];
			}
			else
			{
				ema2 = ComputeExponentialMovingAverage(code, index, n2, price);
				bars[code][index].EmaByPeriod.Add(n2, ema2);
			}
			double ema3;
			if (bars[code][index].EmaByPeriod.ContainsKey(n3))
			{
				ema3 = bars[code][index].EmaByPeriod[n3];
			}
			else
			{
				ema3 = ComputeExponentialMovingAverage(code, index, n3, price);
				bars[code][index].EmaByPeriod.Add(n3, ema3);
			}
			double ema4;
			if (bars[code][index].EmaByPeriod.ContainsKey(n4))
			{
				ema4 = bars[code][index].EmaByPeriod[n4];
			}
			else
			{
				ema4 = ComputeExponentialMovingAverage(code, index, n4, price);
				bars[code][index].EmaByPeriod.Add(n4, ema4);
			}
			// For EMAs of 10, 11, 12 and 13 the average is 46 / 4 = 11.5.
			average = (ema1 + ema2 + ema3 + ema4) / 4f;
			return average;
		}

    /// <summary>
    /// Gets the bull-bear index for the bar, either from BbiByParams keyed by the period set for
    /// this K-line code or by averaging four EMAs of the close through AverageEma. It then widens
    /// the bar's mainH/mainL to include the result.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateBullBearIndex(string code, string kLineCode, int index)
		{
			//在函数外部定义缓冲变量,提高效率
			double bbi = 0f;
			//计算BBI
			if (bars[code][index].BbiByParams.ContainsKey(IndicatorCalculator.BbiPeriods[kLineCode]))
			{
				//先取缓存
				bbi = bars[code][index].BbiByParams[IndicatorCalculator.BbiPeriods[kLineCode]];
			}
			else
			{
				bbi = AverageEma(code, index, IndicatorCalculator.BbiPeriods[kLineCode], bars[code][index].ClosePrice);
				// A zero result (wrong period count, bad period or too few bars) is not cached, so
				// a later call with more data tries again.
				if (bbi > 0f)
				{
					if (!bars[code][index].BbiByParams.ContainsKey(IndicatorCalculator.BbiPeriods[kLineCode]))
					{
						bars[code][index].BbiByParams.Add(IndicatorCalculator.BbiPeriods[kLineCode], bbi);
					}
					else
					{
						bars[code][index].BbiByParams.Add(IndicatorCalculator.BbiPeriods[kLineCode], bbi);
					}
				}
			}
			// A non-positive value leaves mainH/mainL untouched.
			if (bbi > 0f)
			{
				if (bbi > bars[code][index].mainH)
				{
					bars[code][index].mainH = bbi;
				}
				if (bbi < bars[code][index].mainL)
				{
					bars[code][index].mainL = bbi;
				}
			} 
		}

    /// <summary>
    /// Sends an indicator name to its update method with checkScale false, so values are computed
    /// and cached on the bar without touching the per-code scales. The comparisons are ordinal and
    /// case-sensitive. "vol", "obv", "asi", "profit" and unknown names do nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DispatchIndicator(string code, string kLineCode, int index, string indicator)
		{
			if (indicator.Equals("kdj"))
			{
				UpdateKdj(code, kLineCode, index, false);
			}
			else if (indicator.Equals("arbr"))
			{
				UpdateArbrIndicator(code, kLineCode, index, false);
			}
			else if (indicator.Equals("psy"))
			{
				UpdatePsyIndicator(code, kLineCode, index, false);
			}
			else if (indicator.Equals("macd"))
			{
				UpdateMacdIndicator(code, kLineCode, index, false);
			}
			else if (indicator.Equals("dma"))
			{
				UpdateDmaIndicator(code, kLineCode, index, false);
			}
			else if (indicator.Equals("wr"))
			{
				UpdateWilliamsRIndicator(code, kLineCode, index, false);
			}
			else if (indicator.Equals("vr"))
			{
				UpdateVolumeRatioIndicator(code, kLineCode, index, false);
			}
			else if (indicator.Equals("cci"))
			{
				UpdateCci(code, kLineCode, index, false);
			}
			else if (indicator.Equals("roc"))
			{
				UpdateRoc(code, kLineCode, index, false);
			}
			else if (indicator.Equals("atr"))
			{
				UpdateAtr(code, kLineCode, index, false);
			}
			else if (indicator.Equals("rsi"))
			{
				UpdateRsi(code, kLineCode, index, false);
			}
			else if (indicator.Equals("bias"))
			{
				UpdateBias(code, kLineCode, index, false);
			}
			else if (indicator.Equals("cr"))
			{
				UpdateCr(code, kLineCode, index, false);
			}
			else if (indicator.Equals("dmi"))
			{
				UpdateDmi(code, kLineCode, index, false);
			}
		}

    /// <summary>
    /// Walks the indicators configured for the K-line code and widens the per-code
    /// IndicatorScales/indicatorLow with this bar's values, calling UpdateIndicatorScale once for
    /// each indicator whose range grew. Volume, OBV, ASI and profit are read straight from the bar.
    /// The others go through their update methods with checkScale true, which compute the value if
    /// needed and report whether the range grew.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CheckIndicatorExtremes(string code, string kLineCode, int index)
		{
			// The bound IndicatorCounts - 1 with <= visits the same entries as i <
			// IndicatorCounts, so IndicatorNames must hold at least that many names for the code.
			for (int i = 0; i <= IndicatorCalculator.IndicatorCounts[kLineCode] - 1; i++)
			{
				string ind = IndicatorCalculator.IndicatorNames[kLineCode][i];
				bool scaleChanged = false;
				if (ind.Equals("vol"))
				{
					// Both the maximum and the minimum are checked, so a single bar can set both
					// on an empty range.
					double value = NumberHelper.GetAbsoluteInt(bars[code][index].TotalVolume);
					if (value > IndicatorScales[code][ind])
					{
						scaleChanged = true;
						IndicatorScales[code][ind] = value;
					}
					if (value < indicatorLow[code][ind])
					{
						scaleChanged = true;
						indicatorLow[code][ind] = value;
					}
				}
				else if (ind.Equals("obv"))
				{
					double value = bars[code][index].OnBalanceVolume;
					if (value > IndicatorScales[code][ind])
					{
						scaleChanged = true;
						IndicatorScales[code][ind] = value;
					}
					if (value < indicatorLow[code][ind])
					{
						scaleChanged = true;
						indicatorLow[code][ind] = value;
					}
				}
				else if (ind.Equals("asi"))
				{
					double value = bars[code][index].AsiValue;
					if (value > IndicatorScales[code][ind])
					{
						scaleChanged = true;
						IndicatorScales[code][ind] = value;
					}
					if (value < indicatorLow[code][ind])
					{
						scaleChanged = true;
						indicatorLow[code][ind] = value;
					}
				}
				else if (ind.Equals("profit"))
				{
					double value = bars[code][index].profit;
					if (value > IndicatorScales[code][ind])
					{
						scaleChanged = true;
						IndicatorScales[code][ind] = value;
					}
					if (value < indicatorLow[code][ind])
					{
						scaleChanged = true;
						indicatorLow[code][ind] = value;
					}
				}
				else if (ind.Equals("kdj"))
				{
					scaleChanged = UpdateKdj(code, kLineCode, index, true);
				}
				else if (ind.Equals("arbr"))
				{
					scaleChanged = UpdateArbrIndicator(code, kLineCode, index, true);
				}
				else if (ind.Equals("psy"))
				{
					scaleChanged = UpdatePsyIndicator(code, kLineCode, index, true);
				}
				else if (ind.Equals("macd"))
				{
					scaleChanged = UpdateMacdIndicator(code, kLineCode, index, true);
				}
				else if (ind.Equals("dma"))
				{
					scaleChanged = UpdateDmaIndicator(code, kLineCode, index, true);
				}
				else if (ind.Equals("wr"))
				{
					scaleChanged = UpdateWilliamsRIndicator(code, kLineCode, index, true);
				}
				else if (ind.Equals("vr"))
				{
					scaleChanged = UpdateVolumeRatioIndicator(code, kLineCode, index, true);
				}
				else if (ind.Equals("cci"))
				{
					scaleChanged = UpdateCci(code, kLineCode, index, true);
				}
				else if (ind.Equals("roc"))
				{
					scaleChanged = UpdateRoc(code, kLineCode, index, true);
				}
				else if (ind.Equals("atr"))
				{
					scaleChanged = UpdateAtr(code, kLineCode, index, true);
				}
				else if (ind.Equals("dmi"))
				{
					scaleChanged = UpdateDmi(code, kLineCode, index, true);
				}
				else if (ind.Equals("rsi"))
				{
					scaleChanged = UpdateRsi(code, kLineCode, index, true);
				}
				else if (ind.Equals("bias"))
				{
					scaleChanged = UpdateBias(code, kLineCode, index, true);
				}
				else if (ind.Equals("cr"))
				{
					scaleChanged = UpdateCr(code, kLineCode, index, true);
				}
				// The scale is refreshed only when this bar moved a bound. Bars inside the current
				// range cost no redraw work.
				if (scaleChanged)
				{
					UpdateIndicatorScale(code, ind);
				}
			}
		}

    /// <summary>
    /// Computes K, D and J for the bar when they are missing (negative) or were made with other KDJ
    /// parameters; otherwise it returns false at once. RSV is the close's position in the high-low
    /// range of the last N bars. K = (RSV + (kSmooth-1)*prevK)/kSmooth, D = (K +
    /// (dSmooth-1)*prevD)/dSmooth and J = 3K - 2D. The return value is true only when checkScale is
    /// set and the per-code kdj maximum or minimum widened.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool UpdateKdj(string code, string kLineCode, int index, bool checkScale)
		{
			//在函数外部定义缓冲变量,提高效率
			double highest = 0f;
			double lowest = 1000000.0;
			bool storeHighLow = true;
			bool scaleChanged = false;
			// The parameter arrays are compared element by element, so an equal but separate array
			// still counts as a match.
			if (bars[code][index].KValue < 0f || bars[code][index].DValue < 0f || bars[code][index].kdjParams[0] != IndicatorCalculator.KdjParams[kLineCode][0] || bars[code][index].kdjParams[1] != IndicatorCalculator.KdjParams[kLineCode][1] || bars[code][index].kdjParams[2] != IndicatorCalculator.KdjParams[kLineCode][2])
			{
				// Old extremes are dropped first so that a computation which stops early leaves no
				// stale kdj range on the bar.
				if (bars[code][index].IndicatorHigh.ContainsKey("kdj"))
				{
					bars[code][index].IndicatorHigh.Remove("kdj");
				}
				if (bars[code][index].IndicatorLow.ContainsKey("kdj"))
				{
					bars[code][index].IndicatorLow.Remove("kdj");
				}
				//在函数外计算MAX/MIN,用来优化计算效率
				int period = IndicatorCalculator.KdjParams[kLineCode][0];
				// A cached window high/low for this period skips the scan. The flag keeps the
				// cached values from being written back.
				if (bars[code][index].N_lastH.ContainsKey(period) && bars[code][index].N_lastL.ContainsKey(period))
				{
					highest = bars[code][index].N_lastH[period];
					lowest = bars[code][index].N_lastL[period];
					storeHighLow = false;
				}
				else if (index + 1 >= period)
				{
					// With period 9 and index 10 the window covers bars 2 to 10. With fewer than
					// period bars, highest stays 0 and the method ends without values.
					for (int i = index - period + 1; i <= index; i++)
					{
						double high = bars[code][i].HighPrice;
						if (high > highest)
						{
							highest = high;
						}
						double low = bars[code][i].LowPrice;
						if (low < lowest)
						{
							lowest = low;
						}
					}
				}
				if (highest > 0f && lowest < 1000000.0f)
				{
					if (storeHighLow)
					{
						if (!bars[code][index].N_lastH.ContainsKey(period))
						{
							bars[code][index].N_lastH.Add(period, highest);
						}
						else
						{
							bars[code][index].N_lastH[period] = highest;
						}
						if (!bars[code][index].N_lastL.ContainsKey(period))
						{
							bars[code][index].N_lastL.Add(period, lowest);
						}
						else
						{
							bars[code][index].N_lastL[period] = lowest;
						}
					}
					storeHighLow = true;
					//产生RSV序列
					double rsv;
					if (bars[code][index].RsvByPeriod.ContainsKey(period))
					{
						rsv = bars[code][index].RsvByPeriod[period];
						storeHighLow = false;
					}
					else if (highest > lowest)
					{
						// With close 105, low 100 and high 110, RSV is (105-100)/(110-100)*100 =
						// 50. A flat window (high equal to low) gives 100.
						rsv = (bars[code][index].ClosePrice - lowest) / (highest - lowest) * 100f;
					}
					else
					{
						rsv = 100f;
					}
					if (!bars[code][index].RsvByPeriod.ContainsKey(period))
					{
						bars[code][index].RsvByPeriod.Add(period, rsv);
					}
					else
					{
						bars[code][index].RsvByPeriod[period] = rsv;
					}
					//产生kdj序列
					double kValue = -1.0;
					double dValue = -1.0;
					double jValue;
					int kSmooth = IndicatorCalculator.KdjParams[kLineCode][1];
					int dSmooth = IndicatorCalculator.KdjParams[kLineCode][2];
					bool missing = false;
					// The first bar with a full window seeds K and D with its own RSV, so no
					// earlier bar is needed.
					if (index + 1 == period)
					{
						kValue = rsv;
					}
					else if (index + 1 > period)
					{
						double prevK = bars[code][index - 1].KValue;
						// The previous K is trusted only if it is non-negative and was made with
						// the same three parameters. Otherwise the value counts as missing.
						if (prevK >= 0f && bars[code][index - 1].kdjParams[0] == IndicatorCalculator.KdjParams[kLineCode][0] && bars[code][index - 1].kdjParams[1] == IndicatorCalculator.KdjParams[kLineCode][1] && bars[code][index - 1].kdjParams[2] == IndicatorCalculator.KdjParams[kLineCode][2])
						{
							kValue = (rsv + (kSmooth - 1) * prevK) / kSmooth;
						}
						else
						{
							missing = true;
						}
					}
					if (index + 1 == period)
					{
						dValue = kValue;
					}
					else if (index + 1 > period)
					{
						double prevD = bars[code][index - 1].DValue;
						if (prevD >= 0f && bars[code][index - 1].kdjParams[0] == IndicatorCalculator.KdjParams[kLineCode][0] && bars[code][index - 1].kdjParams[1] == IndicatorCalculator.KdjParams[kLineCode][1] && bars[code][index - 1].kdjParams[2] == IndicatorCalculator.KdjParams[kLineCode][2])
						{
							dValue = (kValue + (dSmooth - 1) * prevD) / dSmooth;
						}
						else
						{
							missing = true;
						}
					}
					//如果值有缺失,则考虑少量数据补充计算（补全前述9个周期值）
					if (missing)
					{
						// When the gap from the first full bar is short, the earlier bars are
						// recomputed in ascending order so each call finds its predecessor done.
						// Then this bar continues from bar index-1. With period 9 and index 15,
						// 15-9 = 6 < 8, so bars 8 to 14 are redone. Those calls also widen scales
						// when checkScale is set, but their return values are not used here.
						if (index - period < 8)
						{
							for (int i = period - 1; i < index; i++)
							{
								UpdateKdj(code, kLineCode, i, checkScale);
							}
							double prevK = bars[code][index - 1].KValue;
							kValue = (rsv + (kSmooth - 1) * prevK) / kSmooth;
							double prevD = bars[code][index - 1].DValue;
							dValue = (kValue + (dSmooth - 1) * prevD) / dSmooth;
						}
						else
						{
							//首先,求K
							kValue = 0f;
							dValue = 0f;
							// With index 30 this covers bars 21 to 30, filling any missing window
							// highs/lows and RSVs on those bars as it goes.
							for (int j = index - 9; j <= index; j++)
							{
								if (bars[code][j].RsvByPeriod.ContainsKey(period))
								{
									rsv = bars[code][j].RsvByPeriod[period];
								}
								else
								{
									if (!bars[code][j].N_lastH.ContainsKey(period) || !bars[code][j].N_lastL.ContainsKey(period))
									{
										highest = 0f;
										lowest = 1000000.0;
										for (int k = j - period + 1; k <= j; k++)
										{
											double high = bars[code][k].HighPrice;
											if (high > highest)
											{
												highest = high;
											}
											double low = bars[code][k].LowPrice;
											if (low < lowest)
											{
												lowest = low;
											}
										}
										if (!bars[code][j].N_lastH.ContainsKey(period))
										{
											bars[code][j].N_lastH.Add(period, highest);
										}
										else
										{
											bars[code][j].N_lastH[period] = highest;
										}
										if (!bars[code][j].N_lastL.ContainsKey(period))
										{
											bars[code][j].N_lastL.Add(period, lowest);
										}
										else
										{
											bars[code][j].N_lastL[period] = lowest;
										}
									}
									else
									{
										highest = bars[code][j].N_lastH[period];
										lowest = bars[code][j].N_lastL[period];
									}
									double barRsv;
									if (highest > lowest)
									{
										barRsv = (bars[code][j].ClosePrice - lowest) / (highest - lowest) * 100f;
									}
									else
									{
										barRsv = 100f;
									}
									if (!bars[code][j].RsvByPeriod.ContainsKey(period))
									{
										bars[code][j].RsvByPeriod.Add(period, barRsv);
									}
									else
									{
										bars[code][j].RsvByPeriod[period] = barRsv;
									}
									rsv = barRsv;
								}
								if (j == index - 9)
								{
									// On the first of the ten bars the earlier K and D count as 0,
									// so K is RSV/kSmooth and D is K/dSmooth.
									kValue = rsv / kSmooth;
									dValue = kValue / dSmooth;
								}
								else
								{
									kValue = (rsv + (kSmooth - 1) * kValue) / kSmooth;
									dValue = (kValue + (dSmooth - 1) * dValue) / dSmooth;
								}
							}
						}
					}
					// With K 60 and D 50, J = 180 - 100 = 80. J can leave the 0 to 100 range,
					// which is why the extremes below include it.
					jValue = 3f * kValue - 2f * dValue;
					// The results are stored only when both K and D are valid. The bar then holds
					// the calculator's parameter array itself, and later equality checks compare
					// its elements.
					if (kValue >= 0f && dValue >= 0f)
					{
						bars[code][index].kdjParams = IndicatorCalculator.KdjParams[kLineCode];
						bars[code][index].KValue = kValue;
						bars[code][index].DValue = dValue;
						bars[code][index].JValue = jValue;
						double maxValue = kValue;
						double minValue = kValue;
						if (dValue > maxValue)
						{
							maxValue = dValue;
						}
						if (jValue > maxValue)
						{
							maxValue = jValue;
						}
						if (dValue < minValue)
						{
							minValue = dValue;
						}
						if (jValue < minValue)
						{
							minValue = jValue;
						}
						if (!bars[code][index].IndicatorHigh.ContainsKey("kdj"))
						{
							bars[code][index].IndicatorHigh.Add("kdj", maxValue);
						}
						else
						{
							bars[code][index].IndicatorHigh["kdj"] = maxValue;
						}
						if (!bars[code][index].IndicatorLow.ContainsKey("kdj"))
						{
							bars[code][index].IndicatorLow.Add("kdj", minValue);
						}
						else
						{
							bars[code][index].IndicatorLow["kdj"] = minValue;
						}
						// The per-code range only widens. The true return tells the caller to
						// refresh the kdj scale.
						if (checkScale)
						{
							if (maxValue > IndicatorScales[code]["kdj"])
							{
								scaleChanged = true;
								IndicatorScales[code]["kdj"] = maxValue;
							}
							if (minValue < indicatorLow[code]["kdj"])
							{
								scaleChanged = true;
								indicatorLow[code]["kdj"] = minValue;
							}
						}
					}
				}
			}
			return scaleChanged;
		}

    /// <summary>
    /// Returns the midpoint (high+low)/2 of the previous bar, or of the bar itself at index 0, and
    /// caches it in that bar's mid field. With high 110 and low 100 the result is 105. A stored mid
    /// of 0 or less counts as not cached.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private double GetMidPrice(string code, int index)
    {
      double mid;
      if (index <= 0)
      {
        if (bars[code][index].mid > 0.0)
        {
          mid = bars[code][index].mid;
        }
        else
        {
          mid = 0.5 * (bars[code][index].HighPrice + bars[code][index].LowPrice);
          bars[code][index].mid = mid;
        }
      }
      else if (bars[code][index - 1].mid > 0.0)
      {
        mid = bars[code][index - 1].mid;
      }
      else
      {
        mid = 0.5 * (bars[code][index - 1].HighPrice + bars[code][index - 1].LowPrice);
        bars[code][index - 1].mid = mid;
      }
      return mid;
    }

    /// <summary>
    /// Sums, over bars start to end inclusive, each bar's high minus the previous midpoint and the
    /// previous midpoint minus its low, each combined with 0 through IndicatorCalculator.Max. The
    /// result is [rise, fall]. If start is greater than end, both sums are 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private double[] SumRiseFall(string code, int start, int end)
		{
			double sumRise = 0f;
			double sumFall = 0f;
			for (int i = start; i <= end; i++)
			{
				double mid = GetMidPrice(code, i);
				double rise = IndicatorCalculator.Max(0f, bars[code][i].HighPrice - mid);
				double fall = IndicatorCalculator.Max(0f, mid - bars[code][i].LowPrice);
				sumRise += rise;
				sumFall += fall;
			}
			double[] result = new double[]
			{
				sumRise,
				sumFall
			};
			return result;
		}

    /// <summary>
    /// Returns the moving average of CR values ending at bar i for slot j. Slots 0 to 3 use spans
    /// 10, 20, 40 and 62, and any other j reads slot 3 but writes nothing. A non-negative cached
    /// value made with the current CR period is returned as is. Otherwise the average is rolled
    /// forward from bar i-1, or summed from scratch when i is the first bar with span CR values or
    /// when the previous average is unusable.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private double ComputeCrMa(string code, string kLineCode, int i, int j)
		{
			double ma;
			int span;
			if (j == 0)
			{
				ma = bars[code][i].macr0;
				span = 10;
			}
			else if (j == 1)
			{
				ma = bars[code][i].macr1;
				span = 20;
			}
			else if (j == 2)
			{
				ma = bars[code][i].macr2;
				span = 40;
			}
			else
			{
				ma = bars[code][i].macr3;
				span = 62;
			}
			if (ma < 0f || bars[code][i].CrPeriod != IndicatorCalculator.CrossCounts[kLineCode])
			{
				int start = -1;
				// CR first exists at index N-1, so span values first exist at i = N+span-2. With N
				// 26 and span 10 that is i = 34, summing bars 25 to 34. Earlier bars keep start at
				// -1 and return the cached value unchanged.
				if (i + 1 == IndicatorCalculator.CrossCounts[kLineCode] + span - 1)
				{
					start = i - span + 1;
				}
				else if (i + 1 > IndicatorCalculator.CrossCounts[kLineCode] + span - 1)
				{
					double prevMa;
					if (j == 0)
					{
						prevMa = bars[code][i - 1].macr0;
					}
					else if (j == 1)
					{
						prevMa = bars[code][i - 1].macr1;
					}
					else if (j == 2)
					{
						prevMa = bars[code][i - 1].macr2;
					}
					else
					{
						prevMa = bars[code][i - 1].macr3;
					}
					// Rolling step: add this bar's CR and drop the one span bars back. With span
					// 10, previous average 100, new CR 120 and old CR 90, the result is
					// (1000+120-90)/10 = 103.
					if (prevMa >= 0f && bars[code][i - 1].CrPeriod == IndicatorCalculator.CrossCounts[kLineCode])
					{
						double crValue = bars[code][i].CrValue;
						if (crValue < 0f || bars[code][i].CrPeriod != IndicatorCalculator.CrossCounts[kLineCode])
						{
							double[] sums = SumRiseFall(code, i - IndicatorCalculator.CrossCounts[kLineCode] + 1, i);
							double sumRise = sums[0];
							double sumFall = sums[1];
							bars[code][i].CrPeriod = IndicatorCalculator.CrossCounts[kLineCode];
							bars[code][i].sumRise = sumRise;
							bars[code][i].sumFall = sumFall;
							// CR is 100*rise/fall, so rise 30 and fall 20 give 150. With no fall
							// it takes the previous bar's CR, else 100, 0 or 50 depending on
							// whether the close is above, below or equal to the open.
							if (sumFall != 0f)
							{
								crValue = 100f * sumRise / sumFall;
							}
							else if (i > 0 && bars[code][i - 1].CrValue >= 0f)
							{
								crValue = bars[code][i - 1].CrValue;
							}
							else if (bars[code][i].ClosePrice > bars[code][i].OpenPrice)
							{
								crValue = 100f;
							}
							else if (bars[code][i].ClosePrice < bars[code][i].OpenPrice)
							{
								crValue = 0f;
							}
							else
							{
								crValue = 50f;
							}
							bars[code][i].CrValue = crValue;
						}
						double oldCr = bars[code][i - span].CrValue;
						ma = (span * prevMa + crValue - oldCr) / span;
					}
					else
					{
						start = i - span + 1;
					}
				}
				// The from-scratch sum computes and caches any missing or outdated CR values in
				// the window, using the same fallbacks as above.
				if (start >= 0)
				{
					int k = start;
					double sum = 0f;
					while (k <= i)
					{
						double value = bars[code][k].CrValue;
						if (value < 0f || bars[code][k].CrPeriod != IndicatorCalculator.CrossCounts[kLineCode])
						{
							double[] sums = SumRiseFall(code, k - IndicatorCalculator.CrossCounts[kLineCode] + 1, k);
							double sumRise = sums[0];
							double sumFall = sums[1];
							bars[code][k].CrPeriod = IndicatorCalculator.CrossCounts[kLineCode];
							bars[code][k].sumRise = sumRise;
							bars[code][k].sumFall = sumFall;
							if (sumFall != 0f)
							{
								value = 100f * sumRise / sumFall;
							}
							else if (k > 0 && bars[code][k - 1].CrValue >= 0f)
							{
								value = bars[code][k - 1].CrValue;
							}
							else if (bars[code][k].ClosePrice > bars[code][k].OpenPrice)
							{
								value = 100f;
							}
							else if (bars[code][k].ClosePrice < bars[code][k].OpenPrice)
							{
								value = 0f;
							}
							else
							{
								value = 50f;
							}
							bars[code][k].CrValue = value;
						}
						sum += value;
						k++;
					}
					ma = sum / span;
				}
				// A negative average is not cached, so the next call tries again.
				if (ma >= 0f)
				{
					if (j == 0)
					{
						bars[code][i].macr0 = ma;
					}
					else if (j == 1)
					{
						bars[code][i].macr1 = ma;
					}
					else if (j == 2)
					{
						bars[code][i].macr2 = ma;
					}
					else if (j == 3)
					{
						bars[code][i].macr3 = ma;
					}
				}
			}
			return ma;
		}

    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool UpdateCr(string code, string kLineCode, int index, bool checkScale)
		{
			bool scaleChanged = false;
			// The bar's own CrPeriod is set only when its CR value is computed, which happens in
			// ComputeCrMa and not in this method.
			if (bars[code][index].CrLine0 < 0f || bars[code][index].CrLine1 < 0f || bars[code][index].CrLine2 < 0f || bars[code][index].CrLine3 < 0f || bars[code][index].CrPeriod != IndicatorCalculator.CrossCounts[kLineCode])
			{
				if (bars[code][index].IndicatorHigh.ContainsKey("cr"))
				{
					bars[code][index].IndicatorHigh.Remove("cr");
				}
				if (bars[code][index].IndicatorLow.ContainsKey("cr"))
				{
					bars[code][index].IndicatorLow.Remove("cr");
				}
				// CR lines can be 0, so the markers start outside any real value and the found
				// flag decides whether any line was computed.
				double highest = -1000000.0;
				double lowest = 1000000.0;
				bool found = false;
				if (index + 1 > 5)
				{
					double ma = bars[code][index - 5].macr0;
					// The shifted bar's cached average is reused only when it is valid for the
					// current CR period. Otherwise ComputeCrMa fills it in.
					if (ma < 0f || bars[code][index - 5].CrPeriod != IndicatorCalculator.CrossCounts[kLineCode])
					{
						ma = ComputeCrMa(code, kLineCode, index - 5, 0);
					}
					if (ma >= 0f)
					{
						bars[code][index].CrLine0 = ma;
						if (ma > highest)
						{
							highest = ma;
						}
						if (ma < lowest)
						{
							lowest = ma;
						}
						found = true;
					}
					if (index + 1 > 9)
					{
						ma = bars[code][index - 9].macr1;
						if (ma < 0f || bars[code][index - 9].CrPeriod != IndicatorCalculator.CrossCounts[kLineCode])
						{
							ma = ComputeCrMa(code, kLineCode, index - 9, 1);
						}
						if (ma >= 0f)
						{
							bars[code][index].CrLine1 = ma;
							if (ma > highest)
							{
								highest = ma;
							}
							if (ma < lowest)
							{
								lowest = ma;
							}
							found = true;
						}
						if (index + 1 > 17)
						{
							ma = bars[code][index - 17].macr2;
							if (ma < 0f || bars[code][index - 17].CrPeriod != IndicatorCalculator.CrossCounts[kLineCode])
							{
								ma = ComputeCrMa(code, kLineCode, index - 17, 2);
							}
							if (ma >= 0f)
							{
								bars[code][index].CrLine2 = ma;
								if (ma > highest)
								{
									highest = ma;
								}
								if (ma < lowest)
								{
									lowest = ma;
								}
								found = true;
							}
							if (index + 1 > 28)
							{
								ma = bars[code][index - 28].macr3;
								if (ma < 0f || bars[code][index - 28].CrPeriod != IndicatorCalculator.CrossCounts[kLineCode])
								{
									ma = ComputeCrMa(code, kLineCode, index - 28, 3);
								}
								if (ma >= 0f)
								{
									bars[code][index].CrLine3 = ma;
									if (ma > highest)
									{
										highest = ma;
									}
									if (ma < lowest)
									{
										lowest = ma;
									}
									found = true;
								}
							}
						}
					}
				}
				// With no line computed, the bar keeps no cr extremes and the per-code range is
				// left as it was.
				if (found)
				{
					if (!bars[code][index].IndicatorHigh.ContainsKey("cr"))
					{
						bars[code][index].IndicatorHigh.Add("cr", highest);
					}
					else
					{
						bars[code][index].IndicatorHigh["cr"] = highest;
					}
					if (!bars[code][index].IndicatorLow.ContainsKey("cr"))
					{
						bars[code][index].IndicatorLow.Add("cr", lowest);
					}
					else
					{
						bars[code][index].IndicatorLow["cr"] = lowest;
					}
					if (checkScale)
					{
						if (highest > IndicatorScales[code]["cr"])
						{
							scaleChanged = true;
							IndicatorScales[code]["cr"] = highest;
						}
						if (lowest < indicatorLow[code]["cr"])
						{
							scaleChanged = true;
							indicatorLow[code]["cr"] = lowest;
						}
					}
				}
			}
			return scaleChanged;
		}
  }
}
