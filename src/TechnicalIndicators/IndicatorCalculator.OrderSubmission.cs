/*
 * Builds and records close and open order packages per instrument, and sets up the automatic stop
 * and take-profit that follow an opening fill. AdjustStopOrder derives a tick-aligned stop from
 * the fill and writes it with its lot count into the per-instrument dynamic-order fields, then may
 * pass a take-profit to SubmitCloseOrders. HoldLongPosition and HoldShortPosition also call
 * SubmitCloseOrders, with a price a set number of ticks from a reference price. SubmitCloseOrders
 * and SubmitOpenOrders read the account's resting orders and may pick orders at other prices to
 * cancel. They append cancel and order entries to a per-side DealPackage and save a per-side
 * waiting flag that makes later calls for that side return early. Prices pass between methods as
 * whole tick counts and are turned back into prices by multiplying by UnitSize.
 */
using System;
using System.Collections.Generic;
namespace TechnicalIndicators
{
	internal partial class IndicatorCalculator
	{
		/// <summary>
		/// For a fill of lots at price, with positive direction for a buy and negative for a sell
		/// (zero is ignored), sets the opposite-side dynamic close to a tick-aligned stop and adds
		/// lots to its lot count; a true PositionFlags entry for the instrument skips everything.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void AdjustStopOrder(string account, string instrument, int direction, double price, int lots)
		{
			if (PositionFlags[instrument])
			{
				return;
			}
			double limitPrice;
			double profitLimit;
			bool farFromLimit;
			double lockPrice;
			double pausePrice;
			string openSide;
			string closeSide;
			// A buy fill takes its stop toward the lower limit and its profit target toward the
			// upper limit; a sell fill mirrors this. farFromLimit needs the fill to be more than
			// 10 ticks inside the stop-side limit: with lower limit 3000 and tick 1, a buy at 3011
			// qualifies and one at 3010 does not.
			if (direction>0)
			{
				limitPrice = LowerLimitPrice[instrument];
				profitLimit = UpperLimitPrice[instrument];
				farFromLimit = price>Common.NumberHelper.Add(limitPrice, Common.NumberHelper.Multiply(10.0, UnitSize[instrument]));
				lockPrice = DayLow[instrument];
				pausePrice = LastLowBreak[instrument];
				openSide = "买";
				closeSide = "卖";
			}
			else if (direction<0)
			{
				limitPrice = UpperLimitPrice[instrument];
				profitLimit = LowerLimitPrice[instrument];
				farFromLimit = price<Common.NumberHelper.Subtract(limitPrice, Common.NumberHelper.Multiply(10.0, UnitSize[instrument]));
				lockPrice = DayHigh[instrument];
				pausePrice = DrawdownValues[instrument];
				openSide = "卖";
				closeSide = "买";
			}
			else
			{
				return;
			}
			// A limit of zero or less means no limit is known, so no stop is derived.
			if (limitPrice<=0.0)
			{
				return;
			}
			if (farFromLimit)
			{
				// The stop lies TargetValues away from the fill, rounded to a whole tick by
				// Convert.ToInt32 (nearest, ties to even): a buy at 3500 with TargetValues 20 and
				// tick 1 gives 3480.
				double stopPrice = Common.NumberHelper.Multiply(UnitSize[instrument], System.Convert.ToInt32(Common.NumberHelper.Subtract(price, direction*TargetValues[instrument])/UnitSize[instrument]));
				// When locked, a stop lying past the lock price in the fill's direction (above
				// DayLow for a buy) is pulled back to it; the paused price gets the same check
				// only when not locked.
				if (LockedFlags[instrument] && direction*(stopPrice-lockPrice)>0.0)
				{
					stopPrice = lockPrice;
				}
				else if (PausedFlags[instrument] && direction*(stopPrice-pausePrice)>0.0)
				{
					stopPrice = pausePrice;
				}
				// Keeps the stop at least one tick inside the limit: with lower limit 3000 and
				// tick 1, a buy stop of 2995 becomes 3001.
				if (direction*Common.NumberHelper.Subtract(Common.NumberHelper.Add(limitPrice, Common.NumberHelper.Multiply(direction, UnitSize[instrument])), stopPrice)>0.0)
				{
					stopPrice = Common.NumberHelper.Add(limitPrice, Common.NumberHelper.Multiply(direction, UnitSize[instrument]));
				}
				int stopTicks = System.Convert.ToInt32(stopPrice/UnitSize[instrument]);
				int stopLots = lots;
				int existingLots;
				if (direction>0)
				{
					existingLots = RoundCounts[instrument];
				}
				else
				{
					existingLots = CoverLots[instrument];
				}
				// New lots add to those already on the dynamic close, so repeated fills
				// accumulate: 2 existing plus 3 new gives 5.
				stopLots += existingLots;
				int reverseLots;
				int profitTicks;
				double profitPrice;
				LogState("这笔"+openSide+"开有自动止损，因此"+closeSide+"平动态单改为"+stopPrice.ToString()+"的"+stopLots.ToString()+"手");
				if (direction>0)
				{
					RoundCounts[instrument] = stopLots;
					LogState("dynSellLot["+instrument+"] = "+RoundCounts[instrument].ToString());
					// The trigger is written only when its tick count changes, so each log line
					// records a real move.
					if (stopTicks!=CloseBarIndexes[instrument])
					{
						CloseBarIndexes[instrument] = stopTicks;
						LogState("dynTriMsS["+instrument+"] = "+CloseBarIndexes[instrument].ToString());
					}
				}
				else
				{
					CoverLots[instrument] = stopLots;
					LogState("dynCoverLot["+instrument+"] = "+CoverLots[instrument].ToString());
					if (stopTicks!=BuyTrigger[instrument])
					{
						BuyTrigger[instrument] = stopTicks;
						LogState("dynTriMsB["+instrument+"] = "+BuyTrigger[instrument].ToString());
					}
				}
				// With AllowReopen, the reverse-open lot count on the closing side is set to
				// DealSizes, not to the filled lots.
				if (AllowReopen[instrument])
				{
					reverseLots = DealSizes[instrument];
					LogState("它的止损还带反手，因此"+closeSide+"开动态单手数应是"+reverseLots.ToString()+"（价格同上）");
					if (direction>0)
					{
						if (ShortLots[instrument]!=reverseLots)
						{
							ShortLots[instrument] = reverseLots;
							LogState("dynShortLot["+instrument+"] = "+ShortLots[instrument].ToString());
						}
					}
					else if (BuyLots[instrument]!=reverseLots)
					{
						BuyLots[instrument] = reverseLots;
						LogState("dynBuyLot["+instrument+"] = "+BuyLots[instrument].ToString());
					}
				}
				// The profit target lies EquityValues times the stop distance beyond the fill: a
				// buy at 3500 with stop 3480 and EquityValues 2 gives 3540.
				profitPrice = price+direction*(EquityValues[instrument]*System.Math.Abs(price-stopPrice));
				// Rounds toward the fill, down for a buy and up for a sell, so 3540.7 with tick 1
				// becomes 3540 for a buy.
				if (direction>0)
				{
					profitTicks = (int)System.Math.Floor(profitPrice/UnitSize[instrument]);
					profitPrice = Common.NumberHelper.Multiply(UnitSize[instrument], profitTicks);
				}
				else
				{
					profitTicks = (int)System.Math.Ceiling(profitPrice/UnitSize[instrument]);
					profitPrice = Common.NumberHelper.Multiply(UnitSize[instrument], profitTicks);
				}
				// A target past the limit on its side is replaced by that limit.
				if (direction*Common.NumberHelper.Subtract(profitPrice, profitLimit)>0.0)
				{
					profitTicks = System.Convert.ToInt32(profitLimit/UnitSize[instrument]);
					profitPrice = profitLimit;
				}
				if (direction>0)
				{
					CashValues[instrument] = profitPrice;
				}
				else
				{
					CoverPrice[instrument] = profitPrice;
				}
				// The take-profit needs a known limit, a set WatchFlags entry and a positive
				// multiple. It covers only this fill's lots, not the accumulated stop lots, and
				// -direction turns it into a close.
				if (profitLimit>0.0&&WatchFlags[instrument]&&EquityValues[instrument]>0.0)
				{
					LogState("它还带自动止盈，拟止盈"+lots.ToString()+"手于"+profitPrice.ToString());
					SubmitCloseOrders(account, instrument, -direction, lots, profitTicks);
				}
			}
		}
		/// <summary>
		/// Builds one side's close package: direction &gt; 0 closes with buys through CoverWaiting
		/// and BuyCloseDeals, direction &lt; 0 with sells through SellWaiting and SellCloseDeals.
		/// priceTicks is the target price in ticks. AutoQuotaEnabled chooses which position, volume
		/// and order collections are read and whether the callbacks at the end run.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SubmitCloseOrders(string account, string instrument, int direction, int lots, int priceTicks)
		{
			bool waiting;
			CTPUI.DealPackage package;
			List<CTPUI.Position> positions;
			int available;
			string side;
			if (direction>0)
			{
				waiting = CoverWaiting[instrument];
				package = BuyCloseDeals[instrument];
				if (AutoQuotaEnabled[instrument])
				{
					positions = LongYesterdayPositions[account];
					available = CloseBuyVolume[instrument];
				}
				else
				{
					positions = PositionsByAccount[account];
					available = BuyVolume[instrument];
				}
				side = "买";
			}
			else if (direction<0)
			{
				waiting = SellWaiting[instrument];
				package = SellCloseDeals[instrument];
				if (AutoQuotaEnabled[instrument])
				{
					positions = LongPositions2[account];
					available = CloseSellVolume[instrument];
				}
				else
				{
					positions = LongPositions[account];
					available = LongPosition[instrument];
				}
				side = "卖";
			}
			else
			{
				return;
			}
			// No lots, or a package already waiting on this side, means nothing is built. Because
			// the flag is saved as true below whenever anything is queued, later calls stop here
			// until the flag is set back to false.
			if (lots<=0||waiting)
			{
				return;
			}
			LogState("生成"+side+"平包 -------------------");
			// cancelList entries are [refID, sysID, frontID, sessionID]; orderList entries are
			// [order ref, or 0 when the order must wait for cancels, lots, price ticks, offset
			// code].
			List<string[]> cancelList = new List<string[]>();
			List<int[]> orderList = new List<int[]>();
			LogState("查"+side+"平报单记录");
			List<CTPUI.Order> orders;
			if (AutoQuotaEnabled[instrument])
			{
				orders = LongOrdersByContract[account];
			}
			else
			{
				orders = FinishedOrders[account];
			}
			double price = Common.NumberHelper.Multiply(priceTicks, UnitSize[instrument]);
			int count;
			int samePriceLots;
			int closableLots;
			List<CTPUI.Order> candidates;
			int unfilled;
			string[] cancelEntry;
			int candidateCount;
			bool inserted;
			int insertIndex;
			int[] pair;
			int runningTotal;
			int lastIndex;
			int first;
			bool found;
			int firstLots;
			int second;
			int secondLots;
			int pairIndex;
			CTPUI.Order pairOrder;
			string[] pairEntry;
			int cancelOrderIndex;
			CTPUI.Order cancelOrder;
			string[] entry;
			int pendingLots;
			int remainingLots;
			bool hasCancels;
			int cancelAddIndex;
			bool hasOrders;
			int[] orderEntry;
			string orderRef;
			int yesterdayLots;
			int todayLots;
			string yesterdayRef;
			string todayRef;
			int orderAddIndex;
			int cancelCount;
			int cancelIndex;
			int submitCount;
			int submitIndex;
			string refText;
			int orderLots;
			double orderPrice;
			int offsetFlag;
			string[] parts;
			// With automatic cancel, lots already resting at this exact price count toward the
			// target, and resting closes at other prices may be cancelled so that position is
			// freed for the new price.
			if (ClosedFlags[instrument])
			{
				LogState("用户设置了自动撤旧单");
				samePriceLots = 0;
				foreach (CTPUI.Order pending in orders)
				{
					// Orders with OrderType 1 are the ones SubmitOpenOrders treats as opens; every
					// other order on this side counts as a close.
					if (pending.Direction==direction&&pending.OrderType!=1&&pending.Price==price)
					{
						samePriceLots += pending.Unfilled;
					}
				}
				// Example: available 10, 3 resting at this price, 5 requested gives 7 closable,
				// and lots becomes 2 below.
				closableLots = available-samePriceLots;
				parts = new string[7];
				parts[0] = "已经挂上的同价位";
				parts[1] = side;
				parts[2] = "平单有";
				parts[3] = samePriceLots.ToString();
				parts[4] = "手，现有仓位扣掉它还剩";
				parts[5] = closableLots.ToString();
				parts[6] = "手可平";
				LogState(string.Concat(parts));
				if (closableLots<=0)
				{
					return;
				}
				lots -= samePriceLots;
				LogState("预定手数扣掉它还剩"+lots.ToString()+"手要平");
				if (lots<=0)
				{
					return;
				}
				if (lots>closableLots)
				{
					lots = closableLots;
					LogState("但是可平的只有"+closableLots.ToString()+"手");
				}
				candidates = new List<CTPUI.Order>();
				foreach (CTPUI.Order order in orders)
				{
					// Candidates are closes on this side at other prices. One whose unfilled lots
					// equal the remainder is cancelled alone and the scan stops; otherwise each is
					// insertion-sorted ascending by unfilled lots, going before any equal ones.
					if (order.Direction==direction&&order.OrderType!=1&&order.Price!=price)
					{
						unfilled = order.Unfilled;
						if (unfilled==lots)
						{
							cancelEntry = new string[4];
							cancelEntry[0] = order.refID.ToString();
							cancelEntry[1] = order.sysID;
							cancelEntry[2] = order.frontID.ToString();
							cancelEntry[3] = order.sessionID.ToString();
							cancelList.Add(cancelEntry);
							LogState("原挂于"+order.Price.ToString()+"的"+unfilled.ToString()+"手No."+order.refID.ToString()+side+"平单待撤");
							// Clearing leaves count at zero below, so no further cancels are
							// chosen.
							candidates.Clear();
							break;
						}
						candidateCount = candidates.Count;
						if (candidateCount<=0)
						{
							candidates.Add(order);
						}
						else
						{
							inserted = false;
							for (insertIndex = 0; insertIndex<candidateCount; insertIndex++)
							{
								if (unfilled<=candidates[insertIndex].Unfilled)
								{
									candidates.Insert(insertIndex, order);
									inserted = true;
									break;
								}
							}
							if (!inserted)
							{
								candidates.Add(order);
							}
						}
					}
				}
				count = candidates.Count;
				if (count>0)
				{
					pair = new int[2]
					{
						-1,
						-1
					};
					runningTotal = 0;
					lastIndex = -1;
					// Looks for two candidates whose unfilled lots sum exactly to lots, trying the
					// smallest first index first, while noting the shortest prefix whose running
					// sum reaches lots. The last candidate never enters runningTotal, because the
					// outer loop stops one short. Example: lots 3 with [2, 2, 5] has no pair, and
					// the sum reaches 4 at index 1, so the first two are cancelled.
					for (first = 0; first<count-1; first++)
					{
						found = false;
						firstLots = candidates[first].Unfilled;
						for (second = first+1; second<count; second++)
						{
							secondLots = candidates[second].Unfilled;
							if (firstLots+secondLots==lots)
							{
								pair[0] = first;
								pair[1] = second;
								found = true;
								break;
							}
						}
						if (found)
						{
							break;
						}
						runningTotal += firstLots;
						if (lastIndex<0&&runningTotal>=lots)
						{
							lastIndex = first;
						}
					}
					// A matching pair is cancelled on its own: lots 5 with [1, 2, 4] cancels the 1
					// and the 4.
					if (pair[0]>=0&&pair[1]>=0)
					{
						for (pairIndex = 0; pairIndex<2; pairIndex++)
						{
							pairOrder = candidates[pair[pairIndex]];
							pairEntry = new string[4];
							pairEntry[0] = pairOrder.refID.ToString();
							pairEntry[1] = pairOrder.sysID;
							pairEntry[2] = pairOrder.frontID.ToString();
							pairEntry[3] = pairOrder.sessionID.ToString();
							cancelList.Add(pairEntry);
							LogState("原挂于"+pairOrder.Price.ToString()+"的"+pairOrder.Unfilled.ToString()+"手No."+pairOrder.refID.ToString()+side+"平单待撤");
						}
					}
					else
					{
						// No prefix reached lots, which includes a single candidate where the loop
						// never runs, so all candidates are cancelled: lots 6 with [1, 2, 2]
						// cancels all three.
						if (lastIndex<0)
						{
							lastIndex = count-1;
						}
						for (cancelOrderIndex = 0; cancelOrderIndex<=lastIndex; cancelOrderIndex++)
						{
							cancelOrder = candidates[cancelOrderIndex];
							entry = new string[4];
							entry[0] = cancelOrder.refID.ToString();
							entry[1] = cancelOrder.sysID;
							entry[2] = cancelOrder.frontID.ToString();
							entry[3] = cancelOrder.sessionID.ToString();
							cancelList.Add(entry);
							LogState("原挂于"+cancelOrder.Price.ToString()+"的"+cancelOrder.Unfilled.ToString()+"手No."+cancelOrder.refID.ToString()+side+"平单待撤");
						}
					}
				}
			}
			else
			{
				// Without automatic cancel, every resting close on this side at any price counts
				// against the available volume and the request is capped at what is left; nothing
				// is cancelled.
				LogState("用户设置了不自动撤旧单");
				pendingLots = 0;
				foreach (CTPUI.Order pendingOrder in orders)
				{
					if (pendingOrder.Direction==direction&&pendingOrder.OrderType!=1)
					{
						pendingLots += pendingOrder.Unfilled;
					}
				}
				remainingLots = available-pendingLots;
				parts = new string[7];
				parts[0] = "已经挂上的";
				parts[1] = side;
				parts[2] = "平单有";
				parts[3] = pendingLots.ToString();
				parts[4] = "手，现有仓位扣掉它还剩";
				parts[5] = remainingLots.ToString();
				parts[6] = "手可平";
				LogState(string.Concat(parts));
				if (remainingLots<=0)
				{
					return;
				}
				if (lots>remainingLots)
				{
					lots = remainingLots;
				}
			}
			// Any cancel marks the side as waiting and, through hasCancels, defers the new orders:
			// their ref stays 0 and they are not sent in this call.
			count = cancelList.Count;
			if (count>0)
			{
				LogState(side+"平撤单盒非空");
				if (!waiting)
				{
					waiting = true;
				}
				hasCancels = true;
			}
			else
			{
				LogState(side+"平撤单盒为空");
				hasCancels = false;
			}
			for (cancelAddIndex = 0; cancelAddIndex<count; cancelAddIndex++)
			{
				package.cancel.Add(cancelList[cancelAddIndex]);
			}
			if (lots>0)
			{
				if (hasCancels)
				{
					LogState(side+"平报单盒非空，但要等撤完旧单再报");
				}
				else
				{
					LogState(side+"平报单盒非空，且可立即报");
				}
				if (!waiting)
				{
					waiting = true;
				}
				hasOrders = true;
				orderEntry = new int[4];
				// For an instrument whose ProductLabels entry is not SHFE, one order with offset
				// code 0 is queued. A ref is drawn only when the order can go at once, from
				// NextBackupOrderRef under AutoQuotaEnabled and from NextOrderRef otherwise;
				// int.Parse throws if the ref is not an integer.
				if (!ProductLabels[instrument].Equals("SHFE"))
				{
					if (hasCancels)
					{
						orderEntry[0] = 0;
					}
					else
					{
						if (AutoQuotaEnabled[instrument])
						{
							orderRef = NextBackupOrderRef();
						}
						else
						{
							orderRef = NextOrderRef();
						}
						orderEntry[0] = int.Parse(orderRef);
					}
					orderEntry[1] = lots;
					orderEntry[2] = priceTicks;
					orderEntry[3] = 0;
					orderList.Add(orderEntry);
				}
				else
				{
					// For SHFE the lots are split: those covered by positions whose day differs
					// from CurrentDay get code -2, and the rest get -1. Example: 3 older lots and
					// a request of 5 gives 3 with -2 and 2 with -1; with 7 older lots the count is
					// capped at 5 and no -1 entry is made.
					yesterdayLots = 0;
					foreach (CTPUI.Position position in positions)
					{
						if (position.day!=CurrentDay)
						{
							yesterdayLots += position.Volume;
						}
					}
					if (yesterdayLots>lots)
					{
						yesterdayLots = lots;
					}
					todayLots = lots-yesterdayLots;
					if (yesterdayLots>0)
					{
						if (hasCancels)
						{
							orderEntry[0] = 0;
						}
						else
						{
							if (AutoQuotaEnabled[instrument])
							{
								yesterdayRef = NextBackupOrderRef();
							}
							else
							{
								yesterdayRef = NextOrderRef();
							}
							orderEntry[0] = int.Parse(yesterdayRef);
						}
						orderEntry[1] = yesterdayLots;
						orderEntry[2] = priceTicks;
						orderEntry[3] = -2;
						orderList.Add(orderEntry);
					}
					if (todayLots>0)
					{
						// A fresh array is needed because the first entry's array is already in
						// orderList.
						orderEntry = new int[4];
						if (hasCancels)
						{
							orderEntry[0] = 0;
						}
						else
						{
							if (AutoQuotaEnabled[instrument])
							{
								todayRef = NextBackupOrderRef();
							}
							else
							{
								todayRef = NextOrderRef();
							}
							orderEntry[0] = int.Parse(todayRef);
						}
						orderEntry[1] = todayLots;
						orderEntry[2] = priceTicks;
						orderEntry[3] = -1;
						orderList.Add(orderEntry);
					}
				}
			}
			else
			{
				LogState(side+"平报单盒为空");
				hasOrders = false;
			}
			count = orderList.Count;
			for (orderAddIndex = 0; orderAddIndex<count; orderAddIndex++)
			{
				package.order.Add(orderList[orderAddIndex]);
			}
			// The waiting flag and the package go back into the same per-side fields they were
			// read from.
			if (direction>0)
			{
				CoverWaiting[instrument] = waiting;
				BuyCloseDeals[instrument] = package;
				LogState("coverWaiting["+instrument+"] = "+waiting.ToString());
			}
			else
			{
				SellWaiting[instrument] = waiting;
				SellCloseDeals[instrument] = package;
				LogState("sellWaiting["+instrument+"] = "+waiting.ToString());
			}
			// Cancels and new orders are never both sent here. With cancels, only the cancels are
			// logged and, under AutoQuotaEnabled, passed by refID to OnCancelSucceeded; the
			// deferred orders stay in the package with ref 0.
			if (hasCancels)
			{
				for (cancelCount = cancelList.Count, cancelIndex = 0; cancelIndex<cancelCount; cancelIndex++)
				{
					LogState("报撤No."+cancelList[cancelIndex][0]+side+"平单");
					if (AutoQuotaEnabled[instrument])
					{
						OnCancelSucceeded(account, instrument, cancelList[cancelIndex][0]);
					}
				}
			}
			else if (hasOrders)
			{
				// Without cancels, each queued order is logged with its price rebuilt from ticks
				// and, under AutoQuotaEnabled, passed to HandleOrderAccepted along with its offset
				// code.
				for (submitCount = orderList.Count, submitIndex = 0; submitIndex<submitCount; submitIndex++)
				{
					refText = orderList[submitIndex][0].ToString();
					orderLots = orderList[submitIndex][1];
					orderPrice = Common.NumberHelper.Multiply(orderList[submitIndex][2], UnitSize[instrument]);
					offsetFlag = orderList[submitIndex][3];
					parts = new string[7];
					parts[0] = "报No.";
					parts[1] = refText;
					parts[2] = side;
					parts[3] = "平";
					parts[4] = orderLots.ToString();
					parts[5] = "手于";
					parts[6] = orderPrice.ToString();
					LogState(string.Concat(parts));
					if (AutoQuotaEnabled[instrument])
					{
						HandleOrderAccepted(account, instrument, refText, orderPrice, direction, offsetFlag, orderLots);
					}
				}
			}
		}
		/// <summary>
		/// Builds one side's open package: direction &gt; 0 uses BuyWaiting and BuyOpenDeals,
		/// direction &lt; 0 ShortWaiting and DealPackagesD. It uses the same cancel selection as
		/// SubmitCloseOrders over OrderType 1 orders, but sizes the new order from LotCounts and
		/// the lots freed by cancels, and may send part of it before the cancels finish.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void SubmitOpenOrders(string account, string instrument, int direction, int lots, int priceTicks)
		{
			bool waiting;
			CTPUI.DealPackage package;
			string side;
			if (direction>0)
			{
				waiting = BuyWaiting[instrument];
				package = BuyOpenDeals[instrument];
				side = "买";
			}
			else if (direction<0)
			{
				waiting = ShortWaiting[instrument];
				package = DealPackagesD[instrument];
				side = "卖";
			}
			else
			{
				return;
			}
			if (lots<=0||waiting)
			{
				return;
			}
			LogState("生成"+side+"开包 -------------------");
			List<string[]> cancelList = new List<string[]>();
			List<int[]> orderList = new List<int[]>();
			LogState("查"+side+"开报单记录");
			List<CTPUI.Order> orders;
			if (AutoQuotaEnabled[instrument])
			{
				orders = LongOrdersByContract[account];
			}
			else
			{
				orders = FinishedOrders[account];
			}
			double price = Common.NumberHelper.Multiply(priceTicks, UnitSize[instrument]);
			int count;
			int replacedLots = 0;
			int cancelAddIndex;
			int immediateLots;
			int deferredLots;
			int[] immediateEntry;
			string orderRef;
			int[] deferredEntry;
			int orderAddIndex;
			int submitCount;
			int submitIndex;
			int entryLots;
			double entryPrice;
			string refText;
			int cancelCount;
			int cancelIndex;
			// Only with automatic cancel are same-price opens deducted and other-price opens
			// considered for cancel; otherwise lots passes on unchanged and replacedLots stays 0.
			if (ClosedFlags[instrument])
			{
				LogState("用户设置了自动撤旧单");
				int samePriceLots = 0;
				foreach (CTPUI.Order pending in orders)
				{
					if (pending.Direction==direction&&pending.OrderType==1&&pending.Price==price)
					{
						samePriceLots += pending.Unfilled;
					}
				}
				// There is no available-volume cap here: 5 requested with 2 resting at this price
				// leaves 3.
				lots -= samePriceLots;
				int unfilled;
				string[] cancelEntry;
				int candidateCount;
				bool inserted;
				int insertIndex;
				int[] pair;
				int runningTotal;
				int lastIndex;
				int first;
				bool found;
				int firstLots;
				int second;
				int secondLots;
				int pairIndex;
				CTPUI.Order pairOrder;
				string[] pairEntry;
				int cancelOrderIndex;
				CTPUI.Order cancelOrder;
				string[] entry;
				LogState("已经挂上的同价位"+side+"开单有"+samePriceLots.ToString()+"手，预定手数扣掉它还剩"+lots.ToString()+"手要开");
				if (lots<=0)
				{
					return;
				}
				List<CTPUI.Order> candidates = new List<CTPUI.Order>();
				foreach (CTPUI.Order order in orders)
				{
					if (order.Direction==direction&&order.OrderType==1&&order.Price!=price)
					{
						unfilled = order.Unfilled;
						if (unfilled==lots)
						{
							cancelEntry = new string[4];
							cancelEntry[0] = order.refID.ToString();
							cancelEntry[1] = order.sysID;
							cancelEntry[2] = order.frontID.ToString();
							cancelEntry[3] = order.sessionID.ToString();
							cancelList.Add(cancelEntry);
							// replacedLots totals the unfilled lots being cancelled, which is the
							// most that can wait to be reopened afterwards.
							replacedLots += unfilled;
							LogState("原挂于"+order.Price.ToString()+"的"+unfilled.ToString()+"手No."+order.refID.ToString()+side+"开单待撤");
							candidates.Clear();
							break;
						}
						candidateCount = candidates.Count;
						if (candidateCount<=0)
						{
							candidates.Add(order);
						}
						else
						{
							inserted = false;
							for (insertIndex = 0; insertIndex<candidateCount; insertIndex++)
							{
								if (unfilled<=candidates[insertIndex].Unfilled)
								{
									candidates.Insert(insertIndex, order);
									inserted = true;
									break;
								}
							}
							if (!inserted)
							{
								candidates.Add(order);
							}
						}
					}
				}
				count = candidates.Count;
				if (count>0)
				{
					pair = new int[2]
					{
						-1,
						-1
					};
					runningTotal = 0;
					lastIndex = -1;
					for (first = 0; first<count-1; first++)
					{
						found = false;
						firstLots = candidates[first].Unfilled;
						for (second = first+1; second<count; second++)
						{
							secondLots = candidates[second].Unfilled;
							if (firstLots+secondLots==lots)
							{
								pair[0] = first;
								pair[1] = second;
								found = true;
								break;
							}
						}
						if (found)
						{
							break;
						}
						runningTotal += firstLots;
						if (lastIndex<0&&runningTotal>=lots)
						{
							lastIndex = first;
						}
					}
					if (pair[0]>=0&&pair[1]>=0)
					{
						for (pairIndex = 0; pairIndex<2; pairIndex++)
						{
							pairOrder = candidates[pair[pairIndex]];
							pairEntry = new string[4];
							pairEntry[0] = pairOrder.refID.ToString();
							pairEntry[1] = pairOrder.sysID;
							pairEntry[2] = pairOrder.frontID.ToString();
							pairEntry[3] = pairOrder.sessionID.ToString();
							cancelList.Add(pairEntry);
							replacedLots += pairOrder.Unfilled;
							LogState("原挂于"+pairOrder.Price.ToString()+"的"+pairOrder.Unfilled.ToString()+"手No."+pairOrder.refID.ToString()+side+"开单待撤");
						}
					}
					else
					{
						if (lastIndex<0)
						{
							lastIndex = count-1;
						}
						for (cancelOrderIndex = 0; cancelOrderIndex<=lastIndex; cancelOrderIndex++)
						{
							cancelOrder = candidates[cancelOrderIndex];
							entry = new string[4];
							entry[0] = cancelOrder.refID.ToString();
							entry[1] = cancelOrder.sysID;
							entry[2] = cancelOrder.frontID.ToString();
							entry[3] = cancelOrder.sessionID.ToString();
							cancelList.Add(entry);
							replacedLots += cancelOrder.Unfilled;
							LogState("原挂于"+cancelOrder.Price.ToString()+"的"+cancelOrder.Unfilled.ToString()+"手No."+cancelOrder.refID.ToString()+side+"开单待撤");
						}
					}
				}
			}
			count = cancelList.Count;
			if (count>0)
			{
				LogState(side+"开撤单盒非空");
				if (!waiting)
				{
					waiting = true;
				}
			}
			else
			{
				LogState(side+"开撤单盒为空");
			}
			for (cancelAddIndex = 0; cancelAddIndex<count; cancelAddIndex++)
			{
				package.cancel.Add(cancelList[cancelAddIndex]);
			}
			if (lots>0)
			{
				UpdateAvailableLots();
				// The immediate part is the smaller of lots and LotCounts. The rest,
				// combined with replacedLots, waits for the cancels.
				immediateLots = Min(lots, LotCounts[instrument]);
				// Example: 5 lots, LotCounts 2 and 4 lots being cancelled gives 2 now and 3
				// waiting; with nothing cancelled, the other 3 are dropped.
				deferredLots = Min(lots-immediateLots, replacedLots);
				// Only the immediate entry gets an order ref; both entries carry offset code 1,
				// and the deferred one keeps ref 0.
				if (immediateLots>0)
				{
					immediateEntry = new int[4];
					if (AutoQuotaEnabled[instrument])
					{
						orderRef = NextBackupOrderRef();
					}
					else
					{
						orderRef = NextOrderRef();
					}
					immediateEntry[0] = int.Parse(orderRef);
					immediateEntry[1] = immediateLots;
					immediateEntry[2] = priceTicks;
					immediateEntry[3] = 1;
					orderList.Add(immediateEntry);
				}
				if (deferredLots>0)
				{
					deferredEntry = new int[4];
					deferredEntry[0] = 0;
					deferredEntry[1] = deferredLots;
					deferredEntry[2] = priceTicks;
					deferredEntry[3] = 1;
					orderList.Add(deferredEntry);
				}
				if (immediateLots+deferredLots>0)
				{
					LogState(side+"开报单盒非空，有"+immediateLots.ToString()+"手可立即报，有"+deferredLots.ToString()+"手等撤完旧单再报");
					if (!waiting)
					{
						waiting = true;
					}
				}
				else
				{
					LogState("可开手数已为0，又没有旧单可替换，没法开仓，"+side+"开报单盒为空");
				}
			}
			else
			{
				LogState(side+"开报单盒为空");
			}
			count = orderList.Count;
			for (orderAddIndex = 0; orderAddIndex<count; orderAddIndex++)
			{
				package.order.Add(orderList[orderAddIndex]);
			}
			if (direction>0)
			{
				BuyWaiting[instrument] = waiting;
				BuyOpenDeals[instrument] = package;
				LogState("buyWaiting["+instrument+"] = "+BuyWaiting[instrument].ToString());
			}
			else
			{
				ShortWaiting[instrument] = waiting;
				DealPackagesD[instrument] = package;
				LogState("shortWaiting["+instrument+"] = "+ShortWaiting[instrument].ToString());
			}
			// At most one order is sent, the immediate entry, which is always first in orderList.
			// The else branch runs only when there is no immediate entry, so a deferred entry is
			// only logged.
			if (orderList.Count>0)
			{
				for (submitCount = orderList.Count, submitIndex = 0; submitIndex<submitCount; submitIndex++)
				{
					entryLots = orderList[submitIndex][1];
					entryPrice = Common.NumberHelper.Multiply(orderList[submitIndex][2], UnitSize[instrument]);
					if (orderList[submitIndex][0]>0)
					{
						refText = orderList[submitIndex][0].ToString();
						LogState("报No."+refText+side+"开"+entryLots.ToString()+"手于"+entryPrice.ToString());
						if (AutoQuotaEnabled[instrument])
						{
							HandleOrderAccepted(account, instrument, refText, entryPrice, direction, 1, entryLots);
						}
						break;
					}
					else
					{
						LogState("有"+side+"开单"+entryLots.ToString()+"手于"+entryPrice.ToString()+"要等旧单撤完再报");
					}
				}
			}
			// Unlike the close path, cancels are reported in the same call, after the immediate
			// order.
			if (cancelList.Count>0)
			{
				for (cancelCount = cancelList.Count, cancelIndex = 0; cancelIndex<cancelCount; cancelIndex++)
				{
					LogState("报撤No."+cancelList[cancelIndex][0]+side+"开单");
					if (AutoQuotaEnabled[instrument])
					{
						OnCancelSucceeded(account, instrument, cancelList[cancelIndex][0]);
					}
				}
			}
		}
		/// <summary>
		/// Sends a close with direction -1 for the CloseSellVolume or LongPosition lots, priced
		/// offset ticks above a reference price and capped at the upper limit. Nothing happens when
		/// the upper limit or tick is not positive. Example: reference 3500.4, tick 1, offset 2
		/// gives 3500 + 2 = 3502 ticks, capped at 3501 if that is the limit.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void HoldLongPosition(string account, string instrument, int offset)
		{
			double tick = UnitSize[instrument];
			double upperLimit = UpperLimitPrice[instrument];
			if (!(upperLimit<=0.0)&&!(tick<=0.0))
			{
				int lots;
				double bidPrice;
				if (AutoQuotaEnabled[instrument])
				{
					lots = CloseSellVolume[instrument];
					bidPrice = PrimaryBidPrice[instrument];
				}
				else
				{
					lots = LongPosition[instrument];
					bidPrice = LongCost[instrument];
				}
				int priceTicks = System.Convert.ToInt32(System.Math.Floor(bidPrice/tick))+offset;
				int limitTicks = System.Convert.ToInt32(upperLimit/tick);
				if (priceTicks>limitTicks)
				{
					priceTicks = limitTicks;
				}
				LogState(instrument+" 多单保"+offset.ToString()+"，"+lots.ToString()+"手挂平于"+Common.NumberHelper.Multiply(tick, priceTicks).ToString()+" -------------------");
				SubmitCloseOrders(account, instrument, -1, lots, priceTicks);
			}
		}
		/// <summary>
		/// Mirror of HoldLongPosition: direction 1 for the CloseBuyVolume or BuyVolume lots, priced
		/// offset ticks below a reference rounded up, and floored at the lower limit. Example:
		/// reference 3499.2, tick 1, offset 2 gives 3500 - 2 = 3498 ticks.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void HoldShortPosition(string account, string instrument, int offset)
		{
			double tick = UnitSize[instrument];
			double lowerLimit = LowerLimitPrice[instrument];
			if (!(lowerLimit<=0.0)&&!(tick<=0.0))
			{
				int lots;
				double referencePrice;
				if (AutoQuotaEnabled[instrument])
				{
					lots = CloseBuyVolume[instrument];
					referencePrice = DeltaValues[instrument];
				}
				else
				{
					lots = BuyVolume[instrument];
					referencePrice = GammaValues[instrument];
				}
				int priceTicks = System.Convert.ToInt32(System.Math.Ceiling(referencePrice/tick))-offset;
				int limitTicks = System.Convert.ToInt32(lowerLimit/tick);
				if (priceTicks<limitTicks)
				{
					priceTicks = limitTicks;
				}
				LogState(instrument+" 空单保"+offset.ToString()+"，"+lots.ToString()+"手挂平于"+Common.NumberHelper.Multiply(tick, priceTicks).ToString()+" -------------------");
				SubmitCloseOrders(account, instrument, 1, lots, priceTicks);
			}
		}
	}
}
