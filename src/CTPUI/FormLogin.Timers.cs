/*
 * Runs the form's timed work: a simulated quote generator, a market-data watchdog, timer switches
 * and helpers for the order list view. OnCalcTick moves a simulated clock forward by 0.5 through
 * NumberHelper.AddSeconds. When that clock wraps, it rolls the simulated day over, resetting
 * record files and daily state. It then builds a quote for each of the first three instrument
 * slots and passes it to MarketDataHandler.ProcessPriceUpdate. OnStatusTick compares
 * IndicatorCalculator.DealCount with the count seen on its previous tick to tell whether data is
 * flowing; if data stalls during trading time, it unsubscribes and reconnects, and it stops
 * retrying once 30 attempts are counted. Nearly all state is held in static IndicatorCalculator
 * members, and SetHeartbeat(true) zeroes the heartbeat counter.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using App.Config;
using Common;
using CtpMarketData;
using TechnicalIndicators;

namespace CTPUI
{
	public partial class FormLogin : Form
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCalcTick(object sender, EventArgs e)
		{
			// Set when the simulated clock wraps; every per-instrument step below then takes its
			// "new day" path.
			bool flag = false;
			double num = NumberHelper.AddSeconds(IndicatorCalculator.RandomTimeValue, 0.5);
			// A new time smaller than the old one means the clock passed the end of the day, so
			// this branch treats the tick as a day rollover.
			if (num < IndicatorCalculator.RandomTimeValue)
			{
				// Stops blinkTimer while files and daily state are reset; the final block of this
				// method starts it again.
				SetCalcTimer(false);
				flag = true;
				// The date moves forward one day and is copied into the other day fields, so they
				// all agree for the new day.
				IndicatorCalculator.RandomDateValue = NumberHelper.AddDays(IndicatorCalculator.RandomDateValue, 1);
				IndicatorCalculator.ErrorCount = IndicatorCalculator.RandomDateValue;
				IndicatorCalculator.MaxTimeOfDay = (int)num;
				IndicatorCalculator.CurrentDay = IndicatorCalculator.RandomDateValue;
				FileUtil.WriteIniValue(IndicatorCalculator.VirtualAccountFile, "Order", "Ref", "3");
				FileUtil.WriteIniValue(IndicatorCalculator.VirtualAccountFile, "Profit", "CloseProfit", "0");
				// Resets the fee and net profit in every trade record file, then empties the price
				// .ini and line .csv files. File names are matched with Contains, so a name only
				// needs to include the pattern.
				string[] files = System.IO.Directory.GetFiles(IndicatorCalculator.LongRecordDirectory);
				foreach (string text in files)
				{
					if (text.Contains("_Trade.ini"))
					{
						FileUtil.WriteIniValue(text, "Profit", "Fee", "0");
						FileUtil.WriteIniValue(text, "Profit", "NetProfit", "0");
					}
				}
				files = System.IO.Directory.GetFiles(IndicatorCalculator.IniDirectory);
				foreach (string text2 in files)
				{
					if (text2.Contains("_prices.ini"))
					{
						FileUtil.ClearTextFile(text2);
					}
				}
				files = System.IO.Directory.GetFiles(IndicatorCalculator.CsvDir);
				foreach (string text3 in files)
				{
					if (text3.Contains("_line.csv"))
					{
						FileUtil.ClearTextFile(text3);
					}
				}
			}
			IndicatorCalculator.RandomTimeValue = num;
			// Only the first three slots are simulated, and j is passed on as the slot index; an
			// empty code skips its slot.
			for (int j = 0; j < 3; j++)
			{
				string text4 = IndicatorCalculator.InstrumentCodes[j];
				string text5 = IndicatorCalculator.ContractNames[j];
				if (string.IsNullOrEmpty(text4))
				{
					continue;
				}
				if (flag)
				{
					IndicatorCalculator.TradeSizes[text4] = IndicatorCalculator.RandomDateValue;
					IndicatorCalculator.Period[text4] = IndicatorCalculator.RandomDateValue;
					// On rollover, each pending long order for the contract is reported to
					// OnCancelSucceeded by its ref ID, so no orders carry into the new day.
					if (IndicatorCalculator.LongOrdersByContract.ContainsKey(text5) && IndicatorCalculator.LongOrdersByContract[text5].Count > 0)
					{
						List<string> list = new List<string>();
						List<string> list2 = new List<string>();
						List<int> list3 = new List<int>();
						List<int> list4 = new List<int>();
						foreach (Order order in IndicatorCalculator.LongOrdersByContract[text5])
						{
							list.Add(order.refID.ToString());
							list2.Add(order.sysID);
							list3.Add(order.frontID);
							list4.Add(order.sessionID);
						}
						int count = list.Count;
						if (count > 0)
						{
							for (int k = 0; k < count; k++)
							{
								IndicatorCalculator.OnCancelSucceeded(text5, text4, list[k]);
							}
						}
					}
				}
				double num2;
				// The reference price is the last bar's close if bars exist, otherwise the stored
				// ReturnValues entry.
				if (IndicatorCalculator.BarCounts2[text4] > 0)
				{
					num2 = IndicatorCalculator.BarSeries[text4].Last().Close;
				}
				else
				{
					num2 = IndicatorCalculator.ReturnValues[text4];
				}
				double num3 = IndicatorCalculator.AskPrice[text4];
				double num4 = IndicatorCalculator.BidPrice[text4];
				int num5 = IndicatorCalculator.AskVolume[text4];
				int num6 = IndicatorCalculator.BidVolume[text4];
				// num7 picks the side of the book: 0 means this tick trades at the bid, 1 means at
				// the ask.
				int num7 = NumberHelper.RandomBetween(0, 1);
				// A negative ask means no book exists yet, so one is built one unit wide around
				// the reference price. For example, with price 100 and unit 1, num7=1 gives ask
				// 101 and bid 100, and num7=0 gives ask 100 and bid 99. Both volumes are scaled
				// from StreakCounts and kept at least 1.
				if (num3 < 0.0)
				{
					num3 = NumberHelper.Add(num2, NumberHelper.Multiply(num7, IndicatorCalculator.UnitSize[text4]));
					num4 = NumberHelper.Subtract(num3, IndicatorCalculator.UnitSize[text4]);
					num5 = (int)((1.0 + 0.1 * NumberHelper.SumRandomSteps()) * IndicatorCalculator.StreakCounts[text4]);
					if (num5 < 1)
					{
						num5 = 1;
					}
					num6 = (int)((1.0 + 0.1 * NumberHelper.SumRandomSteps()) * IndicatorCalculator.StreakCounts[text4]);
					if (num6 < 1)
					{
						num6 = 1;
					}
				}
				// num8 is this tick's traded volume. On rollover it starts DayVolume afresh;
				// otherwise it is added to the running total.
				int num8 = (int)(0.1 * (1 + NumberHelper.GetRandomOffset()) * IndicatorCalculator.StreakCounts[text4]);
				if (flag)
				{
					IndicatorCalculator.DayVolume[text4] = num8;
				}
				else
				{
					IndicatorCalculator.DayVolume[text4] += num8;
				}
				// A trade at the bid takes num8 from the bid volume and lets the ask volume drift;
				// a trade at the ask does the reverse. The last price becomes the side that was
				// hit.
				if (num7 == 0)
				{
					num5 += (int)(0.05 * NumberHelper.SumRandomSteps() * IndicatorCalculator.StreakCounts[text4]);
					if (num5 < 1)
					{
						num5 = 1;
					}
					num6 -= num8;
					num2 = num4;
				}
				else
				{
					num5 -= num8;
					num6 += (int)(0.05 * NumberHelper.SumRandomSteps() * IndicatorCalculator.StreakCounts[text4]);
					if (num6 < 1)
					{
						num6 = 1;
					}
					num2 = num3;
				}
				// When the bid volume is used up, both quotes drop one unit. If the bid would fall
				// below LowerLimitPrice, it is pinned there with a fresh bid volume; otherwise the
				// old ask volume is rebuilt from the negative remainder and the bid is refilled
				// near StreakCounts. Because this is an else-if, only one side can be exhausted
				// per tick.
				if (num6 < 1)
				{
					num3 = NumberHelper.Subtract(num3, IndicatorCalculator.UnitSize[text4]);
					num4 = NumberHelper.Subtract(num4, IndicatorCalculator.UnitSize[text4]);
					if (num4 < (double)IndicatorCalculator.LowerLimitPrice[text4])
					{
						num4 = IndicatorCalculator.LowerLimitPrice[text4];
						num3 = NumberHelper.Add(num4, IndicatorCalculator.UnitSize[text4]);
						num6 = (int)(0.05 * (1 + NumberHelper.GetRandomOffset()) * IndicatorCalculator.StreakCounts[text4]);
					}
					else
					{
						num5 = -num6 + 1 + (int)(0.05 * NumberHelper.GetRandomOffset() * IndicatorCalculator.StreakCounts[text4]);
						num6 = IndicatorCalculator.StreakCounts[text4] + (int)(0.1 * NumberHelper.SumRandomSteps() * IndicatorCalculator.StreakCounts[text4]);
						if (num6 < 1)
						{
							num6 = 1;
						}
					}
					num2 = num4;
				}
				else if (num5 < 1)
				{
					num3 = NumberHelper.Add(num3, IndicatorCalculator.UnitSize[text4]);
					num4 = NumberHelper.Add(num4, IndicatorCalculator.UnitSize[text4]);
					if (num3 > (double)IndicatorCalculator.UpperLimitPrice[text4])
					{
						num3 = IndicatorCalculator.UpperLimitPrice[text4];
						num4 = NumberHelper.Subtract(num3, IndicatorCalculator.UnitSize[text4]);
						num5 = (int)(0.05 * (1 + NumberHelper.GetRandomOffset()) * IndicatorCalculator.StreakCounts[text4]);
					}
					else
					{
						num6 = -num5 + 1 + (int)(0.05 * NumberHelper.GetRandomOffset() * IndicatorCalculator.StreakCounts[text4]);
						num5 = IndicatorCalculator.StreakCounts[text4] + (int)(0.1 * NumberHelper.SumRandomSteps() * IndicatorCalculator.StreakCounts[text4]);
						if (num5 < 1)
						{
							num5 = 1;
						}
					}
					num2 = num3;
				}
				// The day open, high and low are set only while the open is unset (<= 0) or on
				// rollover; on rollover high and low are forced to the current price.
				if (IndicatorCalculator.DayOpen[text4] <= 0.0 || flag)
				{
					IndicatorCalculator.DayOpen[text4] = num2;
					if (flag || num2 > IndicatorCalculator.DayHigh[text4])
					{
						IndicatorCalculator.DayHigh[text4] = num2;
					}
					if (flag || num2 < IndicatorCalculator.DayLow[text4])
					{
						IndicatorCalculator.DayLow[text4] = num2;
					}
					if (flag)
					{
						// BasisValues is reset to 0 and ForwardValues to 1000000, so the next
						// comparison below always replaces them. They act as a running maximum and
						// minimum.
						IndicatorCalculator.SegmentHistory[text4].Clear();
						IndicatorCalculator.BasisValues[text4] = 0.0;
						IndicatorCalculator.ForwardValues[text4] = 1000000.0;
						IndicatorCalculator.MaxPositions[text4] = 0;
						IndicatorCalculator.BlockCounts[text4] = 1000000;
					}
					else if (IndicatorCalculator.IsChartFormActive)
					{
						// When the chart form is active and a new maximum or minimum is recorded,
						// ComputeVolumeScale is called for that instrument.
						bool flag2 = false;
						if (num2 > IndicatorCalculator.BasisValues[text4])
						{
							flag2 = true;
							IndicatorCalculator.BasisValues[text4] = num2;
						}
						if (num2 < IndicatorCalculator.ForwardValues[text4])
						{
							flag2 = true;
							IndicatorCalculator.ForwardValues[text4] = num2;
						}
						if (flag2)
						{
							IndicatorCalculator.ComputeVolumeScale(text4);
						}
					}
				}
				// The variance takes a small random step, truncated to a whole number, and is kept
				// within [1000, 100000]. For example, 50000 with SumRandomSteps() = 3 becomes
				// 50000 + 150 = 50150.
				double num9 = IndicatorCalculator.VarianceValues[text4] + (int)(0.001 * NumberHelper.SumRandomSteps() * IndicatorCalculator.VarianceValues[text4]);
				if (num9 < 1000.0)
				{
					num9 = 1000.0;
				}
				else if (num9 > 100000.0)
				{
					num9 = 100000.0;
				}
				IndicatorCalculator.VarianceValues[text4] = num9;
				MarketDataHandler.ProcessPriceUpdate(text5, text4, num3, num4, num5, num6, num2, num8, num9, IndicatorCalculator.UpperLimitPrice[text4], IndicatorCalculator.LowerLimitPrice[text4], IndicatorCalculator.RandomDateValue, IndicatorCalculator.RandomTimeValue, j);
			}
			// Restarts blinkTimer, which was stopped at the start of the rollover branch.
			if (flag)
			{
				blinkTimer.Start();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool isTradeTimeAny()
		{
			int instrumentNum = IndicatorCalculator.InstrumentCodes.Length;
			if (instrumentNum <= 0)
			{
				return false;
			}
			int[] array = new int[instrumentNum];
			int[] array2 = new int[instrumentNum];
			for (int i = 0; i < instrumentNum; i++)
			{
				string suid = IndicatorCalculator.InstrumentCodes[i];
				if (string.IsNullOrEmpty(suid))
				{
					array[i] = 0;
					array2[i] = 0;
				}
				else
				{
					array[i] = IndicatorCalculator.ContractYear[suid];
					array2[i] = IndicatorCalculator.BatchCounts[suid];
				}
			}
			if (F061(array, array2, instrumentNum) == 1)
			{
				return true;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStatusTick(object sender, EventArgs e)
		{
			// heartbeatTick counts ticks since SetHeartbeat(true) zeroed it. Tick 1 and tick 2
			// each trigger one-time work below.
			heartbeatTick++;
			// Deals grew since the last tick, so data is flowing.
			if (IndicatorCalculator.DealCount > lastQuoteCount)
			{
				if (heartbeatTick == 1)
				{
					string text;
					// ScrollOffset counts reconnect attempts: 0 shows one status message, 1 shows
					// another, and higher values show nothing. The message goes to the chart form
					// if it is active, otherwise to the login form's label.
					switch (IndicatorCalculator.ScrollOffset)
					{
					default:
						text = string.Empty;
						break;
					case 0:
						text = "交易与行情均已登录";
						break;
					case 1:
						text = "接收数据成功";
						break;
					}
					string rs = text;
					if (!string.IsNullOrEmpty(rs))
					{
						if (IndicatorCalculator.IsChartFormActive)
						{
							invoker.Invoke(FormChart.reportCallback, rs);
						}
						else if (IndicatorCalculator.IsLoginFormActive)
						{
							SetStatusText(rs);
						}
					}
					if (IndicatorCalculator.IsLoginFormActive && !clearButton.Enabled)
					{
						SetConnectButtonEnabled(true);
					}
					string text2 = IndicatorCalculator.InstrumentCodes[0];
					// The first time the first instrument slot's code is present in ContractCodes,
					// it is stored in FirstInstrumentCode. Then either the login form loads that
					// instrument's state and lists, or the chart form is notified.
					if (string.IsNullOrEmpty(IndicatorCalculator.FirstInstrumentCode) && !string.IsNullOrEmpty(text2) && IndicatorCalculator.ContractCodes.ContainsKey(text2))
					{
						IndicatorCalculator.FirstInstrumentCode = text2;
						if (IndicatorCalculator.IsLoginFormActive)
						{
							LoadInstrumentState();
							bool isFtrt = IndicatorCalculator.AutoQuotaEnabled[IndicatorCalculator.FirstInstrumentCode];
							FillOrderList(isFtrt);
							FillPositionList(isFtrt);
						}
						else if (IndicatorCalculator.IsChartFormActive)
						{
							invoker.Invoke(FormChart.activeCallback);
						}
					}
				}
				else if (heartbeatTick == 2)
				{
					// After the second tick with data, the heartbeat interval switches to
					// TimeoutMs.
					heartbeatTimer.Interval = IndicatorCalculator.TimeoutMs;
				}
				lastQuoteCount = IndicatorCalculator.DealCount;
			}
			else
			{
				// A stall outside trading time, as judged by isTradeTimeAny, is ignored.
				if (!isTradeTimeAny())
				{
					return;
				}
				// Stops the heartbeat and turns off auto-save before recovery.
				SetHeartbeat(false);
				IndicatorCalculator.IsAutoSave = false;
				// After 30 counted attempts, the code logs the failure, re-enables the login
				// controls on whichever form is active and returns, leaving the heartbeat stopped.
				if (IndicatorCalculator.ScrollOffset >= 30)
				{
					IndicatorCalculator.LogOrder("重连行情" + IndicatorCalculator.ScrollOffset + "次都收不到连续的数据");
					if (IndicatorCalculator.IsChartFormActive)
					{
						invoker.Invoke(FormChart.reportCallback, "行情数据卡断，可尝试重新登录");
						invoker.Invoke(FormChart.enableLoginBtnCallback, true);
						invoker.Invoke(FormChart.enablePrdBtnCallback, true);
						return;
					}
					if (IndicatorCalculator.IsLoginFormActive)
					{
						invoker.Invoke(reportCallback, "行情数据卡断，可尝试重新登录");
						SetLoginButtonEnabled(true);
						SetProductButtonEnabled(true);
						SetConnectButtonEnabled(true);
						return;
					}
				}
				else
				{
					IndicatorCalculator.LogOrder("第" + (IndicatorCalculator.ScrollOffset + 1) + "次行情中断，或行情并未真正登录");
					// Both counters are zeroed so that the next tick's comparison detects any deal
					// that arrives after reconnecting.
					IndicatorCalculator.DealCount = 0;
					lastQuoteCount = 0;
					// LogLines is copied before it is cleared, so every code in it can still be
					// unsubscribed afterwards.
					List<string> list = new List<string>();
					foreach (string item in IndicatorCalculator.LogLines)
					{
						list.Add(item);
					}
					IndicatorCalculator.LogLines.Clear();
					foreach (string item2 in list)
					{
						CtpBridge.CtpApi.UnsubscribeQuotes(item2);
					}
					IndicatorCalculator.LogState("请求连接行情服务器 -------------------");
					string text3;
					// The waiting message is shown only before the first reconnect attempt.
					if (IndicatorCalculator.ScrollOffset < 1)
					{
						text3 = "正在接收数据，请稍候……";
					}
					else
					{
						text3 = string.Empty;
					}
					string rs2 = text3;
					if (!string.IsNullOrEmpty(rs2))
					{
						if (IndicatorCalculator.IsChartFormActive)
						{
							invoker.Invoke(FormChart.reportCallback, rs2);
						}
						else if (IndicatorCalculator.IsLoginFormActive)
						{
							invoker.Invoke(reportCallback, rs2);
						}
					}
					IndicatorCalculator.ScrollOffset++;
					CtpBridge.CtpApi.ConnectMarket();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRefreshTimer(bool step)
		{
			if (step)
			{
				clockTimer.Start();
			}
			else
			{
				clockTimer.Stop();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCalcTimer(bool step)
		{
			// Zeroes DealCount before starting blinkTimer, so deal counting begins from zero.
			if (step)
			{
				IndicatorCalculator.DealCount = 0;
				blinkTimer.Start();
			}
			else
			{
				blinkTimer.Stop();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetHeartbeat(bool step)
		{
			// Zeroing heartbeatTick makes the next OnStatusTick take its tick-1 path again.
			if (step)
			{
				heartbeatTick = 0;
				heartbeatTimer.Start();
			}
			else
			{
				heartbeatTimer.Stop();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HideCloseButton()
		{
			helpButton.Visible = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetLoginButtonEnabled(bool judge)
		{
			loginBtn.Enabled = judge;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetProductButtonEnabled(bool judge)
		{
			connectButton.Enabled = judge;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetConnectButtonEnabled(bool judge)
		{
			clearButton.Enabled = judge;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetStatusText(string s)
		{
			accountLabel.Text = s;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetProgress(int i)
		{
			loadProgressBar.Value = i;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string dateToString(int date, string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return date.ToString();
			}
			StringBuilder stringBuilder = new StringBuilder(255);
			F027(date, s.ToCharArray()[0], stringBuilder);
			return stringBuilder.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddOrderRow(string suid, double sellPrice, double buyPrice, double lastPrice, int buyVolume, int sellVolume, double value6, double value7, double value8, int syncVolume, double valumeWeighted)
		{
			ListViewItem listViewItem = new ListViewItem(suid);
			listViewItem.SubItems.Add(sellPrice.ToString());
			listViewItem.SubItems.Add(buyPrice.ToString());
			listViewItem.SubItems.Add(lastPrice.ToString());
			listViewItem.SubItems.Add(buyVolume.ToString());
			listViewItem.SubItems.Add(sellVolume.ToString());
			listViewItem.SubItems.Add(value6.ToString());
			listViewItem.SubItems.Add(value7.ToString());
			listViewItem.SubItems.Add(value8.ToString());
			listViewItem.SubItems.Add(syncVolume.ToString());
			listViewItem.SubItems.Add(valumeWeighted.ToString());
			accountListView.Items.Add(listViewItem);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemoveOrderRow(string suid)
		{
			int num = FindOrderIndex(suid);
			if (num >= 0)
			{
				accountListView.Items.RemoveAt(num);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateOrderRow(string suid, double sellPrice, double buyPrice, double lastPrice, int buyVolume, int sellVolume, int valumeSync, double volumeWeighted)
		{
			int num = FindOrderIndex(suid);
			if (num >= 0)
			{
				if (!accountListView.Items[num].SubItems[1].Text.Equals(sellPrice.ToString()))
				{
					accountListView.Items[num].SubItems[1].Text = sellPrice.ToString();
				}
				if (!accountListView.Items[num].SubItems[2].Text.Equals(buyPrice.ToString()))
				{
					accountListView.Items[num].SubItems[2].Text = buyPrice.ToString();
				}
				if (!accountListView.Items[num].SubItems[3].Text.Equals(lastPrice.ToString()))
				{
					accountListView.Items[num].SubItems[3].Text = lastPrice.ToString();
				}
				if (!accountListView.Items[num].SubItems[4].Text.Equals(buyVolume.ToString()))
				{
					accountListView.Items[num].SubItems[4].Text = buyVolume.ToString();
				}
				if (!accountListView.Items[num].SubItems[5].Text.Equals(sellVolume.ToString()))
				{
					accountListView.Items[num].SubItems[5].Text = sellVolume.ToString();
				}
				if (!accountListView.Items[num].SubItems[9].Text.Equals(valumeSync.ToString()))
				{
					accountListView.Items[num].SubItems[9].Text = valumeSync.ToString();
				}
				if (!accountListView.Items[num].SubItems[10].Text.Equals(volumeWeighted.ToString()))
				{
					accountListView.Items[num].SubItems[10].Text = volumeWeighted.ToString();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private int FindOrderIndex(string suid)
		{
			int result = -1;
			int count = accountListView.Items.Count;
			for (int i = 0; i < count; i++)
			{
				if (accountListView.Items[i].SubItems[0].Text.Equals(suid))
				{
					result = i;
					break;
				}
			}
			return result;
		}
	}
}
