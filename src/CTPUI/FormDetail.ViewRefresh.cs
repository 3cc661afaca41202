/*
 * Refreshes a trading detail form for the instrument in IndicatorCalculator.FirstInstrumentCode: a
 * 20-level price ladder, an order list, a position list and per-side close/open quantity labels.
 * It also has checkbox handlers that flip per-instrument flags and write them to an INI file.
 * Every method reads shared IndicatorCalculator dictionaries; quote and limit data are keyed by
 * the instrument code, while order and position lists are keyed by the contract key that
 * ContractCodes maps it to. AutoQuotaEnabled chooses which order and position dictionaries are
 * used. UpdatePositionSplit fills PositionSplit, which UpdatePositionLabels reads, so the split
 * must be recomputed before the labels can show current quantities.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Config;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
	public partial class FormDetail : Form
	{
		/// <summary>
		/// Resolves the exchange index of the current instrument and passes it to ToggleReverse;
		/// RefreshSymbol runs only when ToggleReverse returns true, and the index is looked up
		/// again for that call.
		/// </summary>
		private void OnLoadButtonClick(object sender, EventArgs e)
		{
			string currentID = IndicatorCalculator.FirstInstrumentCode;
			if (IndicatorCalculator.ToggleReverse(FileUtil.FindExchangeIndex(currentID), currentID))
			{
				IndicatorCalculator.RefreshSymbol(FileUtil.FindExchangeIndex(currentID));
			}
		}

		/// <summary>
		/// Has two modes. When both ask and bid are non-negative, it builds the ladder from live
		/// prices, resting orders and positions. Otherwise it restores the last saved ladder text
		/// from a per-contract snapshot INI file.
		/// </summary>
		private void RefreshPriceLadder()
		{
			string currentID = IndicatorCalculator.FirstInstrumentCode;
			if (!IndicatorCalculator.ContractCodes.TryGetValue(currentID, out var value))
			{
				return;
			}
			double myPirce = IndicatorCalculator.AskPrice[currentID];
			double mtPrice = IndicatorCalculator.BidPrice[currentID];
			if (myPirce >= 0.0 && mtPrice >= 0.0)
			{
				int cX = IndicatorCalculator.AskVolume[currentID];
				int num = IndicatorCalculator.BidVolume[currentID];
				double num2 = IndicatorCalculator.UnitSize[currentID];
				// Level i shows ask + i ticks and bid - i ticks. For example, with ask 3500, bid
				// 3498 and tick 2, level 3 is 3506 / 3492. A level past the upper or lower limit
				// price is set to 0, so it prints "0".
				for (int i = 0; i < 20; i++)
				{
					// A zero ask or bid means there is no quote on that side, so every level on
					// that side becomes 0.
					double num3 = ((myPirce == 0.0) ? 0.0 : NumberHelper.Add(myPirce, NumberHelper.Multiply(i, num2)));
					if (num3 > IndicatorCalculator.UpperLimitPrice[currentID])
					{
						num3 = 0.0;
					}
					double num4 = ((mtPrice != 0.0) ? NumberHelper.Subtract(mtPrice, NumberHelper.Multiply(i, num2)) : 0.0);
					if (num4 < IndicatorCalculator.LowerLimitPrice[currentID])
					{
						num4 = 0.0;
					}
					// Only level 0 uses live top-of-book volumes. Deeper levels read volumes from
					// the contract's "_prices.ini", keyed by the price's ToString(), so the key
					// depends on how the current culture formats the double.
					if (i == 0)
					{
						AskVolumeLabels[i].Text = cX.ToString();
						BidVolumeLabels[i].Text = num.ToString();
					}
					else
					{
						string text = IndicatorCalculator.IniDirectory + value + "_prices.ini";
						AskVolumeLabels[i].Text = ((num3 > 0.0) ? FileUtil.ReadIniValue(text, "ask", num3.ToString()) : "0");
						BidVolumeLabels[i].Text = ((num4 > 0.0) ? FileUtil.ReadIniValue(text, "bid", num4.ToString()) : "0");
					}
					// These are per-level counts of unfilled volume. num6/num7 are sell orders at
					// the ask level (close/open), and myMultiSell/num5 are buy orders at the bid
					// level (close/open). OrderType 1 counts as open; any other type counts as
					// close.
					int myMultiSell = 0;
					int num5 = 0;
					int num6 = 0;
					int num7 = 0;
					// This is the same order source choice UpdatePositionLabels makes, so both
					// views agree on which orders are resting.
					Dictionary<string, List<Order>> dictionary = (IndicatorCalculator.AutoQuotaEnabled[currentID] ? IndicatorCalculator.LongOrdersByContract : IndicatorCalculator.FinishedOrders);
					if (dictionary.ContainsKey(value) && dictionary[value].Count > 0)
					{
						foreach (Order order in dictionary[value])
						{
							// Matching uses exact double equality with the computed level price,
							// and the else-if means each order counts on at most one side. When a
							// level was zeroed past a limit, only orders priced exactly 0 would
							// match it.
							if (order.Price == num3 && order.Direction < 0)
							{
								if (order.OrderType == 1)
								{
									num7 += order.Unfilled;
								}
								else
								{
									num6 += order.Unfilled;
								}
							}
							else if (order.Price == num4 && order.Direction > 0)
							{
								if (order.OrderType == 1)
								{
									num5 += order.Unfilled;
								}
								else
								{
									myMultiSell += order.Unfilled;
								}
							}
						}
					}
					// When sell orders rest at this ask level, the price text is replaced by their
					// counts in GreenYellow. For example, 2 close and 1 open gives "平2开1" (平 =
					// close, 开 = open). Otherwise it shows the price, white on level 0 and gray
					// deeper.
					if (num6 > 0 || num7 > 0)
					{
						if (num6 > 0 && num7 > 0)
						{
							AskPriceLabels[i].ForeColor = Color.GreenYellow;
							AskPriceLabels[i].Text = "平" + num6 + "开" + num7;
						}
						else if (num6 > 0 && num7 <= 0)
						{
							AskPriceLabels[i].ForeColor = Color.GreenYellow;
							AskPriceLabels[i].Text = "平" + num6;
						}
						else if (num6 <= 0 && num7 > 0)
						{
							AskPriceLabels[i].ForeColor = Color.GreenYellow;
							AskPriceLabels[i].Text = "开" + num7;
						}
					}
					else
					{
						if (i == 0)
						{
							AskPriceLabels[i].ForeColor = Color.White;
						}
						else
						{
							AskPriceLabels[i].ForeColor = Color.Gray;
						}
						// Non-positive prices show "0". Other prices are formatted by
						// NumberHelper.MatchDecimalPlaces with the tick size.
						AskPriceLabels[i].Text = ((!(num3 <= 0.0)) ? NumberHelper.MatchDecimalPlaces(num3, num2) : "0");
					}
					// This mirrors the ask side for buy orders at the bid level, shown in red.
					if (myMultiSell > 0 || num5 > 0)
					{
						if (myMultiSell > 0 && num5 > 0)
						{
							BidPriceLabels[i].ForeColor = Color.Red;
							BidPriceLabels[i].Text = "平" + myMultiSell + "开" + num5;
						}
						else if (myMultiSell > 0 && num5 <= 0)
						{
							BidPriceLabels[i].ForeColor = Color.Red;
							BidPriceLabels[i].Text = "平" + myMultiSell;
						}
						else if (myMultiSell <= 0 && num5 > 0)
						{
							BidPriceLabels[i].ForeColor = Color.Red;
							BidPriceLabels[i].Text = "开" + num5;
						}
					}
					else
					{
						if (i == 0)
						{
							BidPriceLabels[i].ForeColor = Color.White;
						}
						else
						{
							BidPriceLabels[i].ForeColor = Color.Gray;
						}
						BidPriceLabels[i].Text = ((!(num4 <= 0.0)) ? NumberHelper.MatchDecimalPlaces(num4, num2) : "0");
					}
				}
				// The second pass only recolors the volume labels. Level prices are recomputed,
				// but not clipped to the limits. With no ask quote, the levels start one tick past
				// the upper limit; for example, upper 4000 and tick 2 give 4002 at j = 0.
				for (int j = 0; j < 20; j++)
				{
					double num3 = ((myPirce == 0.0) ? NumberHelper.Add(IndicatorCalculator.UpperLimitPrice[currentID], NumberHelper.Multiply(j + 1, num2)) : NumberHelper.Add(myPirce, NumberHelper.Multiply(j, num2)));
					double num4 = ((mtPrice != 0.0) ? NumberHelper.Subtract(mtPrice, NumberHelper.Multiply(j, num2)) : NumberHelper.Subtract(IndicatorCalculator.LowerLimitPrice[currentID], NumberHelper.Multiply(j + 1, num2)));
					int myBuyLot = 0;
					int myBuyOpenLot = 0;
					int myActiveBuyLot = 0;
					int myActiveBuyOpenLot = 0;
					Dictionary<string, List<Position>> dictionary2;
					Dictionary<string, List<Position>> dictionary3;
					// AutoQuotaEnabled swaps both position sources together:
					// LongPositions2/LongYesterdayPositions or LongPositions/PositionsByAccount.
					if (IndicatorCalculator.AutoQuotaEnabled[currentID])
					{
						dictionary2 = IndicatorCalculator.LongPositions2;
						dictionary3 = IndicatorCalculator.LongYesterdayPositions;
					}
					else
					{
						dictionary2 = IndicatorCalculator.LongPositions;
						dictionary3 = IndicatorCalculator.PositionsByAccount;
					}
					if (dictionary2.ContainsKey(value) && dictionary2[value].Count > 0)
					{
						foreach (Position item in dictionary2[value])
						{
							// A position counts toward this level only if its AveragePrice equals
							// the level price exactly. The ask-side match takes precedence over
							// the bid-side match.
							if (item.AveragePrice == num3)
							{
								myBuyLot += item.Volume;
							}
							else if (item.AveragePrice == num4)
							{
								myActiveBuyLot += item.Volume;
							}
						}
					}
					if (dictionary3.ContainsKey(value) && dictionary3[value].Count > 0)
					{
						foreach (Position item2 in dictionary3[value])
						{
							if (item2.AveragePrice == num3)
							{
								myBuyOpenLot += item2.Volume;
							}
							else if (item2.AveragePrice == num4)
							{
								myActiveBuyOpenLot += item2.Volume;
							}
						}
					}
					// The volume turns orange when the first source holds more at this price than
					// the second, and cyan when it holds less. When they are equal, including both
					// zero, it is white on level 0 and gray elsewhere.
					if (myBuyLot > myBuyOpenLot)
					{
						AskVolumeLabels[j].ForeColor = Color.Orange;
					}
					else if (myBuyLot < myBuyOpenLot)
					{
						AskVolumeLabels[j].ForeColor = Color.Cyan;
					}
					else if (myBuyLot == myBuyOpenLot)
					{
						if (j == 0)
						{
							AskVolumeLabels[j].ForeColor = Color.White;
						}
						else
						{
							AskVolumeLabels[j].ForeColor = Color.Gray;
						}
					}
					if (myActiveBuyLot > myActiveBuyOpenLot)
					{
						BidVolumeLabels[j].ForeColor = Color.Orange;
					}
					else if (myActiveBuyLot < myActiveBuyOpenLot)
					{
						BidVolumeLabels[j].ForeColor = Color.Cyan;
					}
					else if (myActiveBuyLot == myActiveBuyOpenLot)
					{
						if (j == 0)
						{
							BidVolumeLabels[j].ForeColor = Color.White;
						}
						else
						{
							BidVolumeLabels[j].ForeColor = Color.Gray;
						}
					}
				}
				// Returning here skips the snapshot restore below, which is reached only when ask
				// or bid is negative.
				return;
			}
			// The snapshot stores 20 levels in the sections askP/bidP/askV/bidV, keyed by level
			// index. If the file is missing, the labels keep their previous text.
			string iniName = IndicatorCalculator.IniDirectory + value + "_lastPrices.ini";
			if (File.Exists(iniName))
			{
				for (int k = 0; k < 20; k++)
				{
					AskPriceLabels[k].Text = FileUtil.ReadIniValue(iniName, "askP", k.ToString());
					BidPriceLabels[k].Text = FileUtil.ReadIniValue(iniName, "bidP", k.ToString());
					AskVolumeLabels[k].Text = FileUtil.ReadIniValue(iniName, "askV", k.ToString());
					BidVolumeLabels[k].Text = FileUtil.ReadIniValue(iniName, "bidV", k.ToString());
				}
			}
		}

		/// <summary>
		/// yes selects LongOrdersByContract, and false selects FinishedOrders. UpdatePositionLabels
		/// runs first, so the labels refresh even when the method later returns early.
		/// </summary>
		private void RefreshOrderList(bool yes)
		{
			UpdatePositionLabels();
			string empty = string.Empty;
			// Any exception while reading the instrument code leaves it empty, and the check below
			// then ends the method without touching the list.
			try
			{
				empty = IndicatorCalculator.FirstInstrumentCode;
			}
			catch
			{
			}
			string key = string.Empty;
			if (IndicatorCalculator.ContractCodes.ContainsKey(empty))
			{
				key = IndicatorCalculator.ContractCodes[empty];
			}
			if (string.IsNullOrEmpty(empty) || string.IsNullOrEmpty(key))
			{
				return;
			}
			// Removes every item except the first one, then rebuilds the list from the chosen
			// order source.
			while (OrderList.Items.Count > 1)
			{
				OrderList.Items.RemoveAt(OrderList.Items.Count - 1);
			}
			if (yes)
			{
				Dictionary<string, List<Order>> dictionary = IndicatorCalculator.LongOrdersByContract;
				if (!dictionary.ContainsKey(key) || dictionary[key].Count <= 0)
				{
					return;
				}
				foreach (Order item in dictionary[key])
				{
					// Each line is "refID side+type unfilled price", for example "12 买开 3 3500".
					// Direction gives 买 (buy) or 卖 (sell), and OrderType 1, 0, -1 and -2 give
					// open, close, close-today and close-yesterday. Orders with Direction 0 or any
					// other type are skipped.
					string text = item.refID.ToString();
					string text2 = string.Empty;
					if (item.Direction > 0)
					{
						text2 = "买";
					}
					else if (item.Direction < 0)
					{
						text2 = "卖";
					}
					string text3 = string.Empty;
					switch (item.OrderType)
					{
					case 1:
						text3 = "开";
						break;
					case 0:
						text3 = "平";
						break;
					case -1:
						text3 = "平今";
						break;
					case -2:
						text3 = "平昨";
						break;
					}
					if (!string.IsNullOrEmpty(text2) && !string.IsNullOrEmpty(text3))
					{
						string text4 = item.Unfilled.ToString();
						string text5 = item.Price.ToString();
						string item2 = text + " " + text2 + text3 + " " + text4 + " " + text5;
						OrderList.Items.Add(item2);
					}
				}
				return;
			}
			// Same formatting as above, applied to FinishedOrders.
			Dictionary<string, List<Order>> dictionary2 = IndicatorCalculator.FinishedOrders;
			if (!dictionary2.ContainsKey(key) || dictionary2[key].Count <= 0)
			{
				return;
			}
			foreach (Order item3 in dictionary2[key])
			{
				string text6 = item3.refID.ToString();
				string text7 = string.Empty;
				if (item3.Direction > 0)
				{
					text7 = "买";
				}
				else if (item3.Direction < 0)
				{
					text7 = "卖";
				}
				string text8 = string.Empty;
				switch (item3.OrderType)
				{
				case 1:
					text8 = "开";
					break;
				case 0:
					text8 = "平";
					break;
				case -1:
					text8 = "平今";
					break;
				case -2:
					text8 = "平昨";
					break;
				}
				if (!string.IsNullOrEmpty(text7) && !string.IsNullOrEmpty(text8))
				{
					string text9 = item3.Unfilled.ToString();
					string text10 = item3.Price.ToString();
					string item4 = text6 + " " + text7 + text8 + " " + text9 + " " + text10;
					OrderList.Items.Add(item4);
				}
			}
		}

		/// <summary>
		/// yes selects the CloseSellVolume/PrimaryBidPrice and CloseBuyVolume/DeltaValues pairs.
		/// Otherwise it uses LongPosition/LongCost and BuyVolume/GammaValues. A line "多 qty price"
		/// (long) or "空 qty price" (short) is added only when its quantity is positive.
		/// </summary>
		private void RefreshPositionList(bool yes)
		{
			string empty = string.Empty;
			try
			{
				empty = IndicatorCalculator.FirstInstrumentCode;
			}
			catch
			{
			}
			string key = string.Empty;
			if (IndicatorCalculator.ContractCodes.ContainsKey(empty))
			{
				key = IndicatorCalculator.ContractCodes[empty];
			}
			if (string.IsNullOrEmpty(empty) || string.IsNullOrEmpty(key))
			{
				return;
			}
			while (PositionList.Items.Count > 1)
			{
				PositionList.Items.RemoveAt(PositionList.Items.Count - 1);
			}
			int num;
			double myPosPrice;
			int num2;
			double yesPosPrice;
			if (yes)
			{
				num = IndicatorCalculator.CloseSellVolume[empty];
				myPosPrice = IndicatorCalculator.PrimaryBidPrice[empty];
				num2 = IndicatorCalculator.CloseBuyVolume[empty];
				yesPosPrice = IndicatorCalculator.DeltaValues[empty];
			}
			else
			{
				num = IndicatorCalculator.LongPosition[empty];
				myPosPrice = IndicatorCalculator.LongCost[empty];
				num2 = IndicatorCalculator.BuyVolume[empty];
				yesPosPrice = IndicatorCalculator.GammaValues[empty];
			}
			if (num > 0)
			{
				string item = "多 " + num + " " + myPosPrice;
				PositionList.Items.Add(item);
			}
			if (num2 > 0)
			{
				string item2 = "空 " + num2 + " " + yesPosPrice;
				PositionList.Items.Add(item2);
			}
		}

		/// <summary>
		/// Splits the deal size into a close part, capped by the closable quantity, and an open
		/// remainder. For example, with DealSize 5: closable 3 gives [3,2], closable 8 gives [5,0],
		/// and closable 0 gives [0,5]. Slots 0/1 use canCloseAmount and slots 2/3 use
		/// canCloseYesterdayAmount; the source volumes follow AutoQuotaEnabled.
		/// </summary>
		private void UpdatePositionSplit()
		{
			string currentID = IndicatorCalculator.FirstInstrumentCode;
			if (!IndicatorCalculator.ContractCodes.ContainsKey(currentID))
			{
				return;
			}
			int canCloseAmount;
			int canCloseYesterdayAmount;
			if (IndicatorCalculator.AutoQuotaEnabled[currentID])
			{
				canCloseAmount = IndicatorCalculator.CloseSellVolume[currentID];
				canCloseYesterdayAmount = IndicatorCalculator.CloseBuyVolume[currentID];
			}
			else
			{
				canCloseAmount = IndicatorCalculator.LongPosition[currentID];
				canCloseYesterdayAmount = IndicatorCalculator.BuyVolume[currentID];
			}
			if (canCloseAmount <= 0)
			{
				PositionSplit[0] = 0;
				PositionSplit[1] = IndicatorCalculator.DealSizes[currentID];
			}
			else if (IndicatorCalculator.DealSizes[currentID] <= canCloseAmount)
			{
				PositionSplit[0] = IndicatorCalculator.DealSizes[currentID];
				PositionSplit[1] = 0;
			}
			else
			{
				PositionSplit[0] = canCloseAmount;
				PositionSplit[1] = IndicatorCalculator.DealSizes[currentID] - canCloseAmount;
			}
			if (canCloseYesterdayAmount <= 0)
			{
				PositionSplit[2] = 0;
				PositionSplit[3] = IndicatorCalculator.DealSizes[currentID];
			}
			else if (IndicatorCalculator.DealSizes[currentID] <= canCloseYesterdayAmount)
			{
				PositionSplit[2] = IndicatorCalculator.DealSizes[currentID];
				PositionSplit[3] = 0;
			}
			else
			{
				PositionSplit[2] = canCloseYesterdayAmount;
				PositionSplit[3] = IndicatorCalculator.DealSizes[currentID] - canCloseYesterdayAmount;
			}
			UpdatePositionLabels();
		}

		/// <summary>
		/// TickOffset 0 leaves the labels untouched. A positive offset counts ticks up from the
		/// ask, with 1 meaning the ask itself; a negative offset counts down from the bid. A zero
		/// or negative tick size also ends the method, which avoids dividing by it.
		/// </summary>
		private void UpdatePositionLabels()
		{
			if (TickOffset == 0)
			{
				return;
			}
			string currentID = IndicatorCalculator.FirstInstrumentCode;
			if (!IndicatorCalculator.ContractCodes.TryGetValue(currentID, out var value))
			{
				return;
			}
			double unitSize = IndicatorCalculator.UnitSize[currentID];
			if (unitSize <= 0.0)
			{
				return;
			}
			Dictionary<string, List<Order>> dictionary = (IndicatorCalculator.AutoQuotaEnabled[currentID] ? IndicatorCalculator.LongOrdersByContract : IndicatorCalculator.FinishedOrders);
			if (TickOffset > 0 && IndicatorCalculator.AskPrice[currentID] >= 0.0)
			{
				// TargetLevel is in tick units. For example, ask 3500, tick 2 and offset 3 give
				// 1750 + 3 - 1 = 1752, which is price 3504, the ladder's level 2. Convert.ToInt32
				// rounds a double to the nearest integer, with halves going to even.
				TargetLevel = Convert.ToInt32(IndicatorCalculator.AskPrice[currentID] / unitSize) + TickOffset - 1;
				// On the buy side, if ClosedFlags is set (see OnAutoCancelChanged) and a sell
				// order already rests at the target price, the label shows 撤单 (cancel) instead of
				// quantities and returns.
				if (IsBuySide)
				{
					HasCancelableOrder = false;
					double targetPrice = NumberHelper.Multiply(TargetLevel, unitSize);
					if (dictionary.ContainsKey(value) && dictionary[value].Count > 0)
					{
						foreach (Order order in dictionary[value])
						{
							if (order.Price == targetPrice && order.Direction < 0)
							{
								HasCancelableOrder = true;
								break;
							}
						}
					}
					if (IndicatorCalculator.ClosedFlags[currentID] && HasCancelableOrder)
					{
						LongPositionLabels[0].Text = "撤单";
						LongPositionLabels[1].Text = string.Empty;
						return;
					}
					LongPositionLabels[0].Text = string.Empty;
					if (PositionSplit[0] > 0)
					{
						LongPositionLabels[0].Text = "平 " + PositionSplit[0];
						if (PositionSplit[1] > 0)
						{
							LongPositionLabels[1].Text = "开 " + PositionSplit[1];
						}
					}
					else if (PositionSplit[1] > 0)
					{
						LongPositionLabels[1].Text = "开 " + PositionSplit[1];
					}
				}
				else if (PositionSplit[2] > 0)
				{
					ShortPositionLabels[0].Text = "平 " + PositionSplit[2];
					ShortPositionLabels[1].Text = ((PositionSplit[3] > 0) ? ("开 " + PositionSplit[3]) : string.Empty);
				}
				else
				{
					ShortPositionLabels[0].Text = string.Empty;
					ShortPositionLabels[1].Text = ((PositionSplit[3] > 0) ? ("开 " + PositionSplit[3]) : string.Empty);
				}
			}
			else if (TickOffset < 0 && IndicatorCalculator.BidPrice[currentID] >= 0.0)
			{
				// This mirrors the block above. For example, offset -1 targets the bid itself, and
				// a matching order here is a buy order (Direction > 0).
				TargetLevel = Convert.ToInt32(IndicatorCalculator.BidPrice[currentID] / unitSize) + TickOffset + 1;
				if (IsBuySide)
				{
					HasCancelableOrder = false;
					double targetPrice = NumberHelper.Multiply(TargetLevel, unitSize);
					if (dictionary.ContainsKey(value) && dictionary[value].Count > 0)
					{
						foreach (Order order in dictionary[value])
						{
							if (order.Price == targetPrice && order.Direction > 0)
							{
								HasCancelableOrder = true;
								break;
							}
						}
					}
					if (IndicatorCalculator.ClosedFlags[currentID] && HasCancelableOrder)
					{
						ShortPositionLabels[0].Text = "撤单";
						ShortPositionLabels[1].Text = string.Empty;
						return;
					}
					ShortPositionLabels[0].Text = string.Empty;
					if (PositionSplit[2] > 0)
					{
						ShortPositionLabels[0].Text = "平 " + PositionSplit[2];
						if (PositionSplit[3] > 0)
						{
							ShortPositionLabels[1].Text = "开 " + PositionSplit[3];
						}
					}
					else if (PositionSplit[3] > 0)
					{
						ShortPositionLabels[1].Text = "开 " + PositionSplit[3];
					}
				}
				else if (PositionSplit[0] > 0)
				{
					LongPositionLabels[0].Text = "平 " + PositionSplit[0];
					LongPositionLabels[1].Text = ((PositionSplit[1] > 0) ? ("开 " + PositionSplit[1]) : string.Empty);
				}
				else
				{
					LongPositionLabels[0].Text = string.Empty;
					LongPositionLabels[1].Text = ((PositionSplit[1] > 0) ? ("开 " + PositionSplit[1]) : string.Empty);
				}
			}
		}

		private void SyncAutoOrderCheck()
		{
			// Mirrors the instrument's AllowReopen flag onto the checkbox.
			if (IndicatorCalculator.AllowReopen[IndicatorCalculator.FirstInstrumentCode])
			{
				AutoOrderCheck.Checked = true;
			}
			else
			{
				AutoOrderCheck.Checked = false;
			}
		}

		/// <summary>
		/// The flag changes, and the INI key AutoCancel is written under the instrument's section,
		/// only when the checkbox state differs from ClosedFlags. This avoids rewriting the file on
		/// a no-op event.
		/// </summary>
		private void OnAutoCancelChanged(object sender, EventArgs e)
		{
			string currentID = IndicatorCalculator.FirstInstrumentCode;
			if (string.IsNullOrEmpty(currentID))
			{
				return;
			}
			if (AutoCancelCheck.Checked)
			{
				if (!IndicatorCalculator.ClosedFlags[currentID])
				{
					IndicatorCalculator.ClosedFlags[currentID] = true;
					FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, currentID, "AutoCancel", "True");
				}
			}
			else if (IndicatorCalculator.ClosedFlags[currentID])
			{
				IndicatorCalculator.ClosedFlags[currentID] = false;
				FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, currentID, "AutoCancel", "False");
			}
			// ClosedFlags decides whether UpdatePositionLabels shows 撤单, so the labels are
			// refreshed right away.
			UpdatePositionLabels();
		}

		/// <summary>
		/// Same pattern for ActiveFlags and the AutoStop key. No labels depend on it here, so
		/// nothing is refreshed.
		/// </summary>
		private void OnAutoStopChanged(object sender, EventArgs e)
		{
			string currentID = IndicatorCalculator.FirstInstrumentCode;
			if (string.IsNullOrEmpty(currentID))
			{
				return;
			}
			if (AutoStopCheck.Checked)
			{
				if (!IndicatorCalculator.ActiveFlags[currentID])
				{
					IndicatorCalculator.ActiveFlags[currentID] = true;
					FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, currentID, "AutoStop", "True");
				}
			}
			else if (IndicatorCalculator.ActiveFlags[currentID])
			{
				IndicatorCalculator.ActiveFlags[currentID] = false;
				FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, currentID, "AutoStop", "False");
			}
		}

		/// <summary>
		/// Same pattern for PausedFlags and the LocalStop key.
		/// </summary>
		private void OnLocalStopChanged(object sender, EventArgs e)
		{
			string currentID = IndicatorCalculator.FirstInstrumentCode;
			if (string.IsNullOrEmpty(currentID))
			{
				return;
			}
			if (localStopCheck.Checked)
			{
				if (!IndicatorCalculator.PausedFlags[currentID])
				{
					IndicatorCalculator.PausedFlags[currentID] = true;
					FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, currentID, "LocalStop", "True");
				}
				// Checking LocalStop also unchecks ClearLocalStopCheck, so the two boxes are never
				// both left checked by this handler.
				if (ClearLocalStopCheck.Checked)
				{
					ClearLocalStopCheck.Checked = false;
				}
			}
			else if (IndicatorCalculator.PausedFlags[currentID])
			{
				IndicatorCalculator.PausedFlags[currentID] = false;
				FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, currentID, "LocalStop", "False");
			}
		}
	}
}
