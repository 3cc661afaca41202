/*
 * Runs the per-tick trading logic for an instrument keyed by code b. ProcessNewBar either starts a
 * new bar or updates the last one, tracks whether price has broken above or below the range of the
 * last two bars, and may add or update a segment. EvaluateDynamicTrigger and CheckVirtualOrders
 * compare the current bid or ask with trigger levels stored as tick counts, where the price is the
 * count times UnitSize, and submit close and open orders when a level is crossed. Direction is d >
 * 0 for buy and d < 0 for sell. Each fired trigger zeroes its stored count in the shared
 * per-instrument dictionaries, so it fires once until set again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.CodeDom.Compiler;
using App.Config;
using Common;

namespace TechnicalIndicators
{
	internal partial class IndicatorCalculator
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool EvaluateDynamicTrigger(string a, string b, int d)
		{
			if (!CTPUI.FormChart.needLog)
			{
				bool flag = FilterFlags[b];
			}
			// The method returns true if any of the three follow-up actions reports true; a
			// trigger that is not crossed leaves all of them false.
			bool i = false;
			bool j = false;
			bool k = false;
			bool s = false;
			int num = FileUtil.FindExchangeIndex(b);
			int num2;
			double num3;
			if (d > 0)
			{
				num2 = BuyTrigger[b];
				num3 = AskPrice[b];
				// A zero quote means no ask is available, so the limit price stands in and a buy
				// trigger can still be tested.
				if (num3 == 0.0)
				{
					num3 = UpperLimitPrice[b];
				}
			}
			else
			{
				// A direction of zero has no side, so it never fires.
				if (d >= 0)
				{
					return false;
				}
				num2 = CloseBarIndexes[b];
				num3 = BidPrice[b];
				if (num3 == 0.0)
				{
					num3 = LowerLimitPrice[b];
				}
			}
			if (num2 > 0)
			{
				double inTickLot = UnitSize[b];
				// Without a positive tick size the stored count cannot be turned into a price.
				if (inTickLot <= 0.0)
				{
					return i;
				}
				double num4 = NumberHelper.Multiply(inTickLot, num2);
				// The sign of d makes one test cover both sides. For example, with a unit of 0.2
				// and a count of 50 the trigger is 10.0; a buy with ask 10.2 gives 1*(10.2-10.0) =
				// 0.2 >= 0 and fires, and a sell fires only when bid <= 10.0.
				if (d * (num3 - num4) >= 0.0)
				{
					j = ClearVirtualOrders(FileUtil.FindExchangeIndex(b), b);
					k = ExecuteDynamicTrigger(a, b, d);
					if (!ApprovedFlags[b] && AllowReopen[b])
					{
						s = ToggleReverse(num, b);
					}
				}
				if (j || k || s)
				{
					i = true;
				}
			}
			return i;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool ExecuteDynamicTrigger(string a, string b, int d)
		{
			bool result = true;
			int inId;
			int num;
			int num2;
			int num3;
			double num4;
			double num5;
			string text;
			string text2;
			if (d > 0)
			{
				// The limit price is expressed in ticks because the submit methods take a tick
				// count. Convert.ToInt32 rounds to the nearest integer rather than truncating.
				num = Convert.ToInt32(UpperLimitPrice[b] / UnitSize[b]);
				num2 = CoverLots[b];
				num3 = BuyLots[b];
				num4 = AskPrice[b];
				num5 = BidPrice[b];
				text = "买";
				text2 = "涨";
			}
			else
			{
				if (d >= 0)
				{
					return false;
				}
				num = Convert.ToInt32(LowerLimitPrice[b] / UnitSize[b]);
				num2 = RoundCounts[b];
				num3 = ShortLots[b];
				num4 = BidPrice[b];
				num5 = AskPrice[b];
				text = "卖";
				text2 = "跌";
			}
			LogState("sendOffer" + text + "平" + num2 + "手于" + text2 + "停价");
			SubmitCloseOrders(a, b, d, num2, num);
			LogState("回条件单 -------------------");
			// Funds for opening start from one of two sources, chosen by AutoQuotaEnabled, and
			// then gain the margin held by unfilled same-direction orders of type 1. That margin
			// is counted as available once those orders are withdrawn.
			double num6 = AutoQuotaEnabled[b] ? ChartValue : MaxPositionValue;
			List<CTPUI.Order> list = AutoQuotaEnabled[b] ? LongOrdersByContract[a] : FinishedOrders[a];
			foreach (CTPUI.Order item in list)
			{
				if (item.Direction == d && item.OrderType == 1)
				{
					num6 += item.Unfilled * item.Price * ContractMultiplier[b] * MarginRate[b];
				}
			}
			// Margin for one lot uses the near-side quote and falls back to the opposite quote
			// when it is zero. For example, funds 100000 at price 4000 with multiplier 10 and
			// margin rate 0.1 give 4000 per lot, so 25 lots.
			double num7 = (!(num4 > 0.0)) ? (num5 * ContractMultiplier[b] * MarginRate[b]) : (num4 * ContractMultiplier[b] * MarginRate[b]);
			int num8 = 0;
			if (num7 > 0.0)
			{
				num8 = Convert.ToInt32(Math.Floor(num6 / num7));
			}
			LogState("可开手数，在撤相应挂单后为" + num8 + "\r\n拟开手数为" + num3);
			// The open is sent only when the whole planned size is affordable; otherwise only the
			// close goes out and the trigger stays armed.
			if (num8 >= num3)
			{
				LogState("可以立即" + text + "开，sendOffer");
				// With AlertFlags set and a live quote, the open is priced at the current quote in
				// ticks instead of the limit price.
				int v = (!AlertFlags[b] || !(num4 > 0.0)) ? num : Convert.ToInt32(num4 / UnitSize[b]);
				SubmitOpenOrders(a, b, d, num3, v);
				LogState("回条件单 -------------------");
				if (d > 0)
				{
					// Zeroing the count disarms the trigger so the next tick does not resend the
					// orders.
					BuyTrigger[b] = 0;
					LogState("dynTriMsB[" + b + "] = 0");
					if (CoverLots[b] > 0)
					{
						CoverPrice[b] = 0.0;
					}
				}
				else
				{
					CloseBarIndexes[b] = 0;
					LogState("dynTriMsS[" + b + "] = 0");
					if (RoundCounts[b] > 0)
					{
						CashValues[b] = 0.0;
					}
				}
			}
			inId = FileUtil.FindExchangeIndex(b);
			if (IsChartFormActive)
			{
				UiInvoker.Invoke(CTPUI.FormChart.updateTriggerReportCallback, inId);
			}
			// Once d is nonzero the result is always true, whether or not the open was sent.
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CheckVirtualOrders(string a, string b)
		{
			bool result = false;
			double inTickLot = UnitSize[b];
			if (inTickLot <= 0.0)
			{
				return result;
			}
			FileUtil.FindExchangeIndex(b);
			int inSec = BarIndexes[b];
			double num = NumberHelper.Multiply(inTickLot, inSec);
			double num2 = BidPrice[b];
			if (num2 == 0.0)
			{
				num2 = LowerLimitPrice[b];
			}
			// The volumes to close depend on AutoQuotaEnabled. The buy side closes num4 and the
			// sell side closes num3.
			int num3 = AutoQuotaEnabled[b] ? CloseSellVolume[b] : LongPosition[b];
			int num4 = AutoQuotaEnabled[b] ? CloseBuyVolume[b] : BuyVolume[b];
			// A virtual buy fires when the bid, or the lower limit when the bid is zero, drops
			// below the stored level.
			if (num > 0.0 && num2 < num)
			{
				int num5 = num4;
				int num6;
				// A new position is opened at DealSizes when there is nothing to close or
				// AllowReopen is set; otherwise the order only closes.
				if (num4 <= 0)
				{
					num6 = DealSizes[b];
				}
				else if (AllowReopen[b])
				{
					num6 = DealSizes[b];
				}
				else
				{
					num6 = 0;
				}
				BarIndexes[b] = 0;
				result = true;
				LogState(b + "虚挂触发，挂买于" + num + "，平" + num5 + "手，开" + num6 + "手\r\nftMsB[" + b + "] = 0");
				SubmitCloseOrders(a, b, 1, num5, inSec);
				// The orders are priced at the stored tick count, not the current quote.
				SubmitOpenOrders(a, b, 1, num6, inSec);
			}
			int inSec2 = SegmentIndexes[b];
			double value = NumberHelper.Multiply(inTickLot, inSec2);
			double num7 = AskPrice[b];
			if (num7 == 0.0)
			{
				num7 = UpperLimitPrice[b];
			}
			// The sell level is checked independently, so both virtual orders can fire in the same
			// call.
			if (value > 0.0 && num7 > value)
			{
				int num8 = num3;
				int num9;
				if (num3 <= 0)
				{
					num9 = DealSizes[b];
				}
				else if (AllowReopen[b])
				{
					num9 = DealSizes[b];
				}
				else
				{
					num9 = 0;
				}
				SegmentIndexes[b] = 0;
				result = true;
				LogState(b + "虚挂触发，挂卖于" + value + "，平" + num8 + "手，开" + num9 + "手\r\nftMsS[" + b + "] = 0");
				SubmitCloseOrders(a, b, -1, num8, inSec2);
				SubmitOpenOrders(a, b, -1, num9, inSec2);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ProcessNewBar(string a, string b, int d, double i, double j, int k, double s, int exchangeIndex)
		{
			bool result = false;
			// flag selects a new bar versus an update of the last bar, using a different check in
			// backtest than in live mode.
			bool flag = (IsBacktest && SendOrder(exchangeIndex, d, i)) || (!IsBacktest && SendOrderWithSchedule(exchangeIndex, d, i));
			bool flag2 = false;
			if (flag)
			{
				// The range is taken before AppendBar, so it covers the bar just completed and the
				// one before it.
				if (BarCounts2[b] > 1)
				{
					double h = BarSeries[b].Last().High;
					double h2 = BarSeries[b][BarCounts2[b] - 2].High;
					RangeHigh[b] = Max(h, h2);
					double l = BarSeries[b].Last().Low;
					double l2 = BarSeries[b][BarCounts2[b] - 2].Low;
					CommissionValues[b] = NumberHelper.Min(l, l2);
					// A state above the range flips when price falls below the range low and
					// records that price. A state below flips when price rises above the range
					// high and records the price in DrawdownValues.
					if (IsAboveRange[b])
					{
						if (j < CommissionValues[b])
						{
							IsAboveRange[b] = false;
							LastLowBreak[b] = j;
						}
					}
					else if (j > RangeHigh[b])
					{
						IsAboveRange[b] = true;
						DrawdownValues[b] = j;
					}
				}
				AppendBar(b, d, i, j, k, s);
				flag2 = FinalizeBar(a, b, j);
			}
			else
			{
				// Within a bar, the breakout is tested against the range saved when that bar
				// opened.
				if (IsAboveRange[b])
				{
					if (j < CommissionValues[b])
					{
						IsAboveRange[b] = false;
						LastLowBreak[b] = j;
					}
				}
				else if (j > RangeHigh[b])
				{
					IsAboveRange[b] = true;
					DrawdownValues[b] = j;
				}
				int num = BarCounts2[b] - 1;
				// The close is read before UpdateLastBar so ProcessTick receives the previous
				// close.
				double num2 = BarSeries[b][num].Close;
				UpdateLastBar(b, j, k, s);
				flag2 = ProcessTick(b, num, num2, j, BarSeries[b][num].High, BarSeries[b][num].Low, exchangeIndex);
			}
			bool flag3 = false;
			// Backtests update segments on every tick. Live mode does so only when
			// IsSignalConfirmed agrees.
			if (IsBacktest || IsSignalConfirmed(b, d, i))
			{
				flag3 = AddOrUpdateSegment(a, b, d, i, j, k, exchangeIndex);
			}
			if (flag2 || flag3)
			{
				result = true;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsSignalConfirmed(string a, int b, double d)
		{
			// True only when the offset calculation returns exactly 1.
			if (CalcOffsetMinutes(b, d, TradeSizes[a], BarSizes[a], Period[a], BarCounts[a]) == 1)
			{
				return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void AppendBar(string a, int b, double d, double i, int j, double k)
		{
			CTPUI.Bar item = new CTPUI.Bar();
			item.date = b;
			if (!BarPeriods[a].Contains("tick"))
			{
				// Bars for periods that are not tick-based keep only the whole part of the time.
				item.time = Math.Floor(d);
			}
			else
			{
				item.time = d;
			}
			item.Open = i;
			item.High = i;
			item.Low = i;
			item.Close = i;
			// Open was just set to i, so the sign depends on whether i is at or above DayOpen:
			// positive there, negative below it.
			if (i > item.Open || (i == item.Open && i >= DayOpen[a]))
			{
				item.Volume = j;
			}
			else
			{
				item.Volume = -j;
			}
			item.OpenInterest = k;
			BarSeries[a].Add(item);
			// The view follows new bars only if it was already showing the last one. For example,
			// with end 99, 100 bars and a window of 50, end becomes 100 and start 51, clamped at
			// 0.
			if (VisibleEnd[a] == BarCounts2[a] - 1)
			{
				VisibleEnd[a]++;
				if (VisibleBarCount.ContainsKey(a))
				{
					VisibleStart[a] = VisibleEnd[a] - VisibleBarCount[a] + 1;
					if (VisibleStart[a] < 0)
					{
						VisibleStart[a] = 0;
					}
				}
			}
			// The count is raised last because the view check above compares against the count
			// from before the append.
			BarCounts2[a]++;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool FinalizeBar(string a, string b, double d)
		{
			if (IsChartFormActive && b.Equals(InstrumentCodes[0]))
			{
				UiInvoker.Invoke(CTPUI.FormChart.showWarnsCallback);
			}
			if (BarCounts2[b] > 0)
			{
				CTPUI.Bar bar;
				if (BarCounts2[b] > 1)
				{
					// The second-to-last bar is the one just completed. It is written as
					// date,time,O,H,L,C,V,OI to a per-instrument, per-period CSV file.
					bar = BarSeries[b][BarCounts2[b] - 2];
					string str = bar.date.ToString();
					string str2 = bar.time.ToString();
					string text = bar.Open.ToString();
					string text2 = bar.High.ToString();
					string text3 = bar.Low.ToString();
					string text4 = bar.Close.ToString();
					string text5 = bar.Volume.ToString();
					string text6 = bar.OpenInterest.ToString();
					string sItemContent = str + "," + str2 + "," + text + "," + text2 + "," + text3 + "," + text4 + "," + text5 + "," + text6;
					string text7 = CsvDir + a + "_" + BarPeriods[b] + ".csv";
					AppendBarCsv(text7, sItemContent, bar.date, bar.time);
				}
				UpdateLastObv(b, d);
				UpdateLastSwingIndex(b, d);
				UpdateProfit(b);
				// Indicators are recalculated in full only when the newest bar is in view.
				bool flag = VisibleEnd[b] == BarCounts2[b] - 1;
				ComputeIndicatorsAt(b, BarCounts2[b] - 1, flag);
				UpdateBarExtremes(b, BarCounts2[b] - 1, flag);
				if (IsChartFormActive && flag)
				{
					RecalculateIndicators(b);
				}
			}
			// The result tells the caller that the active chart is showing the newest bar.
			if (IsChartFormActive && !IsAltLayout[b] && VisibleEnd[b] == BarCounts2[b] - 1)
			{
				return true;
			}
			return false;
		}
	}
}
