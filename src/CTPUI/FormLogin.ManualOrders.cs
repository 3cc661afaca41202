/*
 * Handles manual order buttons for the instrument from
 * TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode. Each handler checks IsConnected and
 * maps the instrument to a contract code through ContractCodes, stopping with a MessageBox at the
 * first failed check. The order handlers then turn a price into whole ticks of UnitSize, clamp it
 * to the limit-price band, log it with LogOrder and submit it in ticks. That price comes from the
 * live quote plus the intervalNumericUpDown offset when autoSaveCheckBox is checked, otherwise
 * from priceTextBox. AutoQuotaEnabled for the instrument selects which IndicatorCalculator
 * dictionaries supply close volumes and open orders.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CTPUI
{
	public partial class FormLogin : Form
	{
		/// <summary>
		/// Opens the sell side: direction -1, lotsUpDown lots, at a tick price computed below.
		/// Unlike the other handlers here, it takes no sender or EventArgs parameters.
		/// </summary>
		private void OnSellOpenClick()
		{
			if (!TechnicalIndicators.IndicatorCalculator.IsConnected)
			{
				MessageBox.Show("尚未登录，无法下单");
				return;
			}
			// If reading FirstInstrumentCode throws, the exception is swallowed and instrumentId
			// stays empty, which the check below reports as no instrument selected.
			string instrumentId = string.Empty;
			try
			{
				instrumentId = TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode;
			}
			catch
			{
			}
			string contractCode = string.Empty;
			if (TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
			{
				contractCode = TechnicalIndicators.IndicatorCalculator.ContractCodes[instrumentId];
			}
			if (string.IsNullOrEmpty(instrumentId) || string.IsNullOrEmpty(contractCode))
			{
				MessageBox.Show("尚未选择合约，或所选合约不存在，或所填合约不在预设范围内（请点击“修改品种”按钮进行预设）");
				return;
			}
			// Both limit prices must be known and positive, because they define the tick band that
			// every computed price is clamped into.
			if (!TechnicalIndicators.IndicatorCalculator.UpperLimitPrice.ContainsKey(instrumentId) || TechnicalIndicators.IndicatorCalculator.UpperLimitPrice[instrumentId] <= 0.0 || !TechnicalIndicators.IndicatorCalculator.LowerLimitPrice.ContainsKey(instrumentId) || TechnicalIndicators.IndicatorCalculator.LowerLimitPrice[instrumentId] <= 0.0)
			{
				MessageBox.Show("尚未接收到" + instrumentId + "的行情，或不在开盘时间，无法下单");
				return;
			}
			// UnitSize is the divisor for every price-to-tick conversion below, so it has to be
			// present and positive before any division happens.
			if (!TechnicalIndicators.IndicatorCalculator.UnitSize.ContainsKey(instrumentId) || TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId] <= 0.0)
			{
				MessageBox.Show("未能获取" + instrumentId + "的最小变动价位，无法下单，可尝试重新登录");
				return;
			}
			// Limits become whole tick counts through DivideAndRound and Convert.ToInt32; e.g. an
			// upper limit of 5230 with UnitSize 2 gives 2615, and a lower limit of 4730 gives
			// 2365.
			int upperTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.UpperLimitPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0));
			int lowerTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.LowerLimitPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0));
			int priceTicks = 0;
			// When checked, the price comes from the market quote shifted by the offset; when
			// unchecked, from the typed price.
			if (autoSaveCheckBox.Checked)
			{
				// An AskPrice of exactly 0 passes this test and takes the fallback below; a
				// missing or negative ask stops the order with a message.
				if (TechnicalIndicators.IndicatorCalculator.AskPrice.ContainsKey(instrumentId) && TechnicalIndicators.IndicatorCalculator.AskPrice[instrumentId] >= 0.0)
				{
					int offset = (int)intervalNumericUpDown.Value;
					if (TechnicalIndicators.IndicatorCalculator.AskPrice[instrumentId] > 0.0)
					{
						// Example: ask 5000, UnitSize 2, offset 3 gives 2500 + 3 = 2503 ticks, a
						// sell at 5006 before clamping.
						priceTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.AskPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0)) + offset;
					}
					else
					{
						// With a zero ask the price starts at the upper limit plus the offset, so
						// any non-negative offset lands exactly on upperTicks after clamping.
						priceTicks = upperTicks + offset;
					}
					// Clamps into the band; e.g. 2620 with upperTicks 2615 becomes 2615. The
					// else-if suffices as long as lowerTicks does not exceed upperTicks.
					if (priceTicks > upperTicks)
					{
						priceTicks = upperTicks;
					}
					else if (priceTicks < lowerTicks)
					{
						priceTicks = lowerTicks;
					}
				}
				else
				{
					MessageBox.Show("尚未接收到" + instrumentId + "的行情，或不在开盘时间，无法下单");
					return;
				}
			}
			else
			{
				double price = 0.0;
				try
				{
					// Text that double.Parse rejects under the current culture leaves price at 0,
					// which the next check reports as an unreasonable price.
					price = double.Parse(priceTextBox.Text);
				}
				catch
				{
				}
				if (price > 0.0)
				{
					// The sell side rounds the typed price up: 5001 with UnitSize 2 is 2500.5, so
					// 2501 ticks, i.e. 5002. The decimal casts matter: in double, 1.1 / 0.1 is
					// 11.000000000000002 and Ceiling would give 12, while decimal gives exactly
					// 11.
					priceTicks = (int)Math.Ceiling((decimal)price / (decimal)TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]);
					if (priceTicks > upperTicks)
					{
						priceTicks = upperTicks;
					}
					else if (priceTicks < lowerTicks)
					{
						priceTicks = lowerTicks;
					}
				}
				else
				{
					MessageBox.Show("所填价格“" + priceTextBox.Text + "”不合理，无法下单");
					return;
				}
			}
			// Stops with no message, so a tick count of zero or below is not submitted by this
			// method.
			if (priceTicks <= 0)
			{
				return;
			}
			// Zero lots is rejected with a message here, whereas the reverse handler substitutes
			// DealSizes instead.
			int lots = (int)lotsUpDown.Value;
			if (lots <= 0)
			{
				MessageBox.Show("所填手数“" + lots.ToString() + "”不合理，无法下单");
				return;
			}
			// The logged price is ticks times UnitSize, so it shows the snapped and clamped price
			// (5002 in the example above), not the typed text.
			TechnicalIndicators.IndicatorCalculator.LogOrder(string.Concat(new string[]
			{
				instrumentId,
				"人工卖开",
				lots.ToString(),
				"手于",
				Common.NumberHelper.Multiply(priceTicks, TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]).ToString(),
				" -------------------"
			}));
			// Submits the price as a tick count; -1 is the direction logged as a sell, and 1 is
			// used for the buy orders in this file.
			TechnicalIndicators.IndicatorCalculator.SubmitOpenOrders(contractCode, instrumentId, -1, lots, priceTicks);
		}

		/// <summary>
		/// Closes both sides of the instrument in one click: the buy-close volume first, then the
		/// sell-close volume, each at its own tick price and each for its full recorded volume,
		/// ignoring lotsUpDown.
		/// </summary>
		private void OnCloseClick(object obj, EventArgs e)
		{
			if (!TechnicalIndicators.IndicatorCalculator.IsConnected)
			{
				MessageBox.Show("尚未登录，无法下单");
				return;
			}
			string instrumentId = string.Empty;
			try
			{
				instrumentId = TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode;
			}
			catch
			{
			}
			string contractCode = string.Empty;
			if (TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
			{
				contractCode = TechnicalIndicators.IndicatorCalculator.ContractCodes[instrumentId];
			}
			if (string.IsNullOrEmpty(instrumentId) || string.IsNullOrEmpty(contractCode))
			{
				MessageBox.Show("尚未选择合约，或所选合约不存在，或所填合约不在预设范围内（请点击“修改品种”按钮进行预设）");
				return;
			}
			if (!TechnicalIndicators.IndicatorCalculator.UpperLimitPrice.ContainsKey(instrumentId) || TechnicalIndicators.IndicatorCalculator.UpperLimitPrice[instrumentId] <= 0.0 || !TechnicalIndicators.IndicatorCalculator.LowerLimitPrice.ContainsKey(instrumentId) || TechnicalIndicators.IndicatorCalculator.LowerLimitPrice[instrumentId] <= 0.0)
			{
				MessageBox.Show("尚未接收到" + instrumentId + "的行情，或不在开盘时间，无法下单");
				return;
			}
			if (!TechnicalIndicators.IndicatorCalculator.UnitSize.ContainsKey(instrumentId) || TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId] <= 0.0)
			{
				MessageBox.Show("未能获取" + instrumentId + "的最小变动价位，无法下单，可尝试重新登录");
				return;
			}
			int upperTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.UpperLimitPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0));
			int lowerTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.LowerLimitPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0));
			Dictionary<string, int> sellCloseVolumes;
			Dictionary<string, int> buyCloseVolumes;
			// AutoQuotaEnabled is indexed with no ContainsKey check, so it needs an entry for
			// instrumentId. When set, volumes come from CloseSellVolume and CloseBuyVolume;
			// otherwise from LongPosition and BuyVolume.
			if (TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[instrumentId])
			{
				sellCloseVolumes = TechnicalIndicators.IndicatorCalculator.CloseSellVolume;
				buyCloseVolumes = TechnicalIndicators.IndicatorCalculator.CloseBuyVolume;
			}
			else
			{
				sellCloseVolumes = TechnicalIndicators.IndicatorCalculator.LongPosition;
				buyCloseVolumes = TechnicalIndicators.IndicatorCalculator.BuyVolume;
			}
			// Both sides run in sequence in one method, so any return inside this buy branch
			// (missing bid, bad price, zero ticks) also skips the sell-close below.
			if (buyCloseVolumes.ContainsKey(instrumentId) && buyCloseVolumes[instrumentId] > 0)
			{
				int buyTicks = 0;
				if (autoSaveCheckBox.Checked)
				{
					// The buy-close is priced off BidPrice with the offset subtracted, while the
					// sell-close uses AskPrice with it added; reversing either sign reverses which
					// way a non-zero offset moves the order.
					if (TechnicalIndicators.IndicatorCalculator.BidPrice.ContainsKey(instrumentId) && TechnicalIndicators.IndicatorCalculator.BidPrice[instrumentId] >= 0.0)
					{
						int offset = (int)intervalNumericUpDown.Value;
						if (TechnicalIndicators.IndicatorCalculator.BidPrice[instrumentId] > 0.0)
						{
							// Example: bid 5000, UnitSize 2, offset 3 gives 2500 - 3 = 2497 ticks,
							// a buy at 4994 before clamping.
							buyTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.BidPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0)) - offset;
						}
						else
						{
							// When BidPrice is 0 the fallback starts at the lower limit, the
							// mirror of the sell side starting at the upper limit.
							buyTicks = lowerTicks - offset;
						}
						if (buyTicks > upperTicks)
						{
							buyTicks = upperTicks;
						}
						else if (buyTicks < lowerTicks)
						{
							buyTicks = lowerTicks;
						}
					}
					else
					{
						MessageBox.Show("尚未接收到" + instrumentId + "的行情，或不在开盘时间，无法下单");
						return;
					}
				}
				else
				{
					double price = 0.0;
					try
					{
						price = double.Parse(priceTextBox.Text);
					}
					catch
					{
					}
					if (price > 0.0)
					{
						// The buy side rounds the typed price down: 5001 with UnitSize 2 gives
						// 2500 ticks, i.e. 5000. In double, 0.6 / 0.2 is 2.9999999999999996 and
						// Floor would give 2; decimal gives exactly 3.
						buyTicks = (int)Math.Floor((decimal)price / (decimal)TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]);
						if (buyTicks > upperTicks)
						{
							buyTicks = upperTicks;
						}
						else if (buyTicks < lowerTicks)
						{
							buyTicks = lowerTicks;
						}
					}
					else
					{
						MessageBox.Show("所填价格“" + priceTextBox.Text + "”不合理，无法下单");
						return;
					}
				}
				// A non-positive tick count returns silently and also skips the sell-close.
				if (buyTicks <= 0)
				{
					return;
				}
				TechnicalIndicators.IndicatorCalculator.LogOrder(string.Concat(new string[]
				{
					instrumentId,
					"人工买平",
					buyCloseVolumes[instrumentId].ToString(),
					"手于",
					Common.NumberHelper.Multiply(buyTicks, TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]).ToString(),
					" -------------------"
				}));
				// Direction 1 buys back the whole buyCloseVolumes entry at buyTicks.
				TechnicalIndicators.IndicatorCalculator.SubmitCloseOrders(contractCode, instrumentId, 1, buyCloseVolumes[instrumentId], buyTicks);
			}
			// Reached after the buy-close was submitted, so with both volumes positive one click
			// sends two close orders.
			if (sellCloseVolumes.ContainsKey(instrumentId) && sellCloseVolumes[instrumentId] > 0)
			{
				int sellTicks = 0;
				if (autoSaveCheckBox.Checked)
				{
					if (TechnicalIndicators.IndicatorCalculator.AskPrice.ContainsKey(instrumentId) && TechnicalIndicators.IndicatorCalculator.AskPrice[instrumentId] >= 0.0)
					{
						int offset = (int)intervalNumericUpDown.Value;
						if (TechnicalIndicators.IndicatorCalculator.AskPrice[instrumentId] > 0.0)
						{
							sellTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.AskPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0)) + offset;
						}
						else
						{
							sellTicks = upperTicks + offset;
						}
						if (sellTicks > upperTicks)
						{
							sellTicks = upperTicks;
						}
						else if (sellTicks < lowerTicks)
						{
							sellTicks = lowerTicks;
						}
					}
					else
					{
						MessageBox.Show("尚未接收到" + instrumentId + "的行情，或不在开盘时间，无法下单");
						return;
					}
				}
				else
				{
					double price = 0.0;
					try
					{
						price = double.Parse(priceTextBox.Text);
					}
					catch
					{
					}
					if (price > 0.0)
					{
						// Same upward rounding and clamping as in OnSellOpenClick.
						sellTicks = (int)Math.Ceiling((decimal)price / (decimal)TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]);
						if (sellTicks > upperTicks)
						{
							sellTicks = upperTicks;
						}
						else if (sellTicks < lowerTicks)
						{
							sellTicks = lowerTicks;
						}
					}
					else
					{
						MessageBox.Show("所填价格“" + priceTextBox.Text + "”不合理，无法下单");
						return;
					}
				}
				if (sellTicks <= 0)
				{
					return;
				}
				TechnicalIndicators.IndicatorCalculator.LogOrder(string.Concat(new string[]
				{
					instrumentId,
					"人工卖平",
					sellCloseVolumes[instrumentId].ToString(),
					"手于",
					Common.NumberHelper.Multiply(sellTicks, TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]).ToString(),
					" -------------------"
				}));
				// Direction -1 sells the whole sellCloseVolumes entry at sellTicks.
				TechnicalIndicators.IndicatorCalculator.SubmitCloseOrders(contractCode, instrumentId, -1, sellCloseVolumes[instrumentId], sellTicks);
			}
		}

		/// <summary>
		/// Looks up the instrument's orders by contractCode, not instrumentId, and logs each ref.
		/// It then passes each ref to OnCancelSucceeded. No prices are involved, so the limit and
		/// UnitSize checks are absent.
		/// </summary>
		private void OnCancelOrdersClick(object obj, EventArgs e)
		{
			if (!TechnicalIndicators.IndicatorCalculator.IsConnected)
			{
				MessageBox.Show("尚未登录，无法撤单");
				return;
			}
			string instrumentId = string.Empty;
			try
			{
				instrumentId = TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode;
			}
			catch
			{
			}
			string contractCode = string.Empty;
			if (TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
			{
				contractCode = TechnicalIndicators.IndicatorCalculator.ContractCodes[instrumentId];
			}
			if (string.IsNullOrEmpty(instrumentId) || string.IsNullOrEmpty(contractCode))
			{
				MessageBox.Show("尚未选择合约，或所选合约不存在，或所填合约不在预设范围内（请点击“修改品种”按钮进行预设）");
				return;
			}
			Dictionary<string, List<Order>> ordersByContract;
			// When AutoQuotaEnabled is set the orders come from LongOrdersByContract, otherwise
			// from FinishedOrders.
			if (TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[instrumentId])
			{
				ordersByContract = TechnicalIndicators.IndicatorCalculator.LongOrdersByContract;
			}
			else
			{
				ordersByContract = TechnicalIndicators.IndicatorCalculator.FinishedOrders;
			}
			if (!ordersByContract.ContainsKey(contractCode) || ordersByContract[contractCode].Count <= 0)
			{
				MessageBox.Show(contractCode + "无单可撤");
				return;
			}
			// The refs are copied out before OnCancelSucceeded runs, so if that call changes the
			// order list, the foreach has already finished and cannot fail on a modified
			// collection.
			List<string> refIds = new List<string>();
			foreach (Order order in ordersByContract[contractCode])
			{
				refIds.Add(order.refID.ToString());
				TechnicalIndicators.IndicatorCalculator.LogOrder(instrumentId + "人工报撤No." + order.refID.ToString() + " -------------------");
			}
			int count = refIds.Count;
			if (count > 0)
			{
				// The count test always holds here because an empty list returned earlier.
				// OnCancelSucceeded is called only when AutoQuotaEnabled is set; otherwise the
				// refs are just logged.
				for (int i = 0; i < count; i++)
				{
					if (TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[instrumentId])
					{
						TechnicalIndicators.IndicatorCalculator.OnCancelSucceeded(contractCode, instrumentId, refIds[i]);
					}
				}
			}
		}

		/// <summary>
		/// For each side with a positive close volume, submits a close for that whole volume and
		/// then an open in the same direction at the same tick price. A buy-close is followed by a
		/// buy-open, and a sell-close by a sell-open.
		/// </summary>
		private void OnReversePositionClick(object obj, EventArgs e)
		{
			if (!TechnicalIndicators.IndicatorCalculator.IsConnected)
			{
				MessageBox.Show("尚未登录，无法下单");
				return;
			}
			string instrumentId = string.Empty;
			try
			{
				instrumentId = TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode;
			}
			catch
			{
			}
			string contractCode = string.Empty;
			if (TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
			{
				contractCode = TechnicalIndicators.IndicatorCalculator.ContractCodes[instrumentId];
			}
			if (string.IsNullOrEmpty(instrumentId) || string.IsNullOrEmpty(contractCode))
			{
				MessageBox.Show("尚未选择合约，或所选合约不存在，或所填合约不在预设范围内（请点击“修改品种”按钮进行预设）");
				return;
			}
			if (!TechnicalIndicators.IndicatorCalculator.UpperLimitPrice.ContainsKey(instrumentId) || TechnicalIndicators.IndicatorCalculator.UpperLimitPrice[instrumentId] <= 0.0 || !TechnicalIndicators.IndicatorCalculator.LowerLimitPrice.ContainsKey(instrumentId) || TechnicalIndicators.IndicatorCalculator.LowerLimitPrice[instrumentId] <= 0.0)
			{
				MessageBox.Show("尚未接收到" + instrumentId + "的行情，或不在开盘时间，无法下单");
				return;
			}
			if (!TechnicalIndicators.IndicatorCalculator.UnitSize.ContainsKey(instrumentId) || TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId] <= 0.0)
			{
				MessageBox.Show("未能获取" + instrumentId + "的最小变动价位，无法下单，可尝试重新登录");
				return;
			}
			int upperTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.UpperLimitPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0));
			int lowerTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.LowerLimitPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0));
			Dictionary<string, int> sellCloseVolumes;
			Dictionary<string, int> buyCloseVolumes;
			if (TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[instrumentId])
			{
				sellCloseVolumes = TechnicalIndicators.IndicatorCalculator.CloseSellVolume;
				buyCloseVolumes = TechnicalIndicators.IndicatorCalculator.CloseBuyVolume;
			}
			else
			{
				sellCloseVolumes = TechnicalIndicators.IndicatorCalculator.LongPosition;
				buyCloseVolumes = TechnicalIndicators.IndicatorCalculator.BuyVolume;
			}
			if (buyCloseVolumes.ContainsKey(instrumentId) && buyCloseVolumes[instrumentId] > 0)
			{
				int buyTicks = 0;
				if (autoSaveCheckBox.Checked)
				{
					if (TechnicalIndicators.IndicatorCalculator.BidPrice.ContainsKey(instrumentId) && TechnicalIndicators.IndicatorCalculator.BidPrice[instrumentId] >= 0.0)
					{
						int offset = (int)intervalNumericUpDown.Value;
						if (TechnicalIndicators.IndicatorCalculator.BidPrice[instrumentId] > 0.0)
						{
							buyTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.BidPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0)) - offset;
						}
						else
						{
							buyTicks = lowerTicks - offset;
						}
						if (buyTicks > upperTicks)
						{
							buyTicks = upperTicks;
						}
						else if (buyTicks < lowerTicks)
						{
							buyTicks = lowerTicks;
						}
					}
					else
					{
						MessageBox.Show("尚未接收到" + instrumentId + "的行情，或不在开盘时间，无法下单");
						return;
					}
				}
				else
				{
					double price = 0.0;
					try
					{
						price = double.Parse(priceTextBox.Text);
					}
					catch
					{
					}
					if (price > 0.0)
					{
						buyTicks = (int)Math.Floor((decimal)price / (decimal)TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]);
						if (buyTicks > upperTicks)
						{
							buyTicks = upperTicks;
						}
						else if (buyTicks < lowerTicks)
						{
							buyTicks = lowerTicks;
						}
					}
					else
					{
						MessageBox.Show("所填价格“" + priceTextBox.Text + "”不合理，无法下单");
						return;
					}
				}
				if (buyTicks <= 0)
				{
					return;
				}
				// Unlike OnSellOpenClick, zero lots falls back to DealSizes for the instrument
				// instead of being rejected. DealSizes is indexed with no ContainsKey check.
				int buyLots = (int)lotsUpDown.Value;
				if (buyLots <= 0)
				{
					buyLots = TechnicalIndicators.IndicatorCalculator.DealSizes[instrumentId];
				}
				TechnicalIndicators.IndicatorCalculator.LogOrder(string.Concat(new string[]
				{
					instrumentId,
					"人工买平",
					buyCloseVolumes[instrumentId].ToString(),
					"手于",
					Common.NumberHelper.Multiply(buyTicks, TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]).ToString(),
					" -------------------"
				}));
				// The close goes out before the open, both at buyTicks, but with different
				// quantities: e.g. close volume 3 and lotsUpDown 0 with DealSizes 5 gives a close
				// of 3 and an open of 5.
				TechnicalIndicators.IndicatorCalculator.SubmitCloseOrders(contractCode, instrumentId, 1, buyCloseVolumes[instrumentId], buyTicks);
				TechnicalIndicators.IndicatorCalculator.LogOrder(string.Concat(new string[]
				{
					instrumentId,
					"人工买开",
					buyLots.ToString(),
					"手于",
					Common.NumberHelper.Multiply(buyTicks, TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]).ToString(),
					" -------------------"
				}));
				TechnicalIndicators.IndicatorCalculator.SubmitOpenOrders(contractCode, instrumentId, 1, buyLots, buyTicks);
			}
			// Evaluated after the buy side, so with both volumes positive one click submits four
			// orders.
			if (sellCloseVolumes.ContainsKey(instrumentId) && sellCloseVolumes[instrumentId] > 0)
			{
				int sellTicks = 0;
				if (autoSaveCheckBox.Checked)
				{
					if (TechnicalIndicators.IndicatorCalculator.AskPrice.ContainsKey(instrumentId) && TechnicalIndicators.IndicatorCalculator.AskPrice[instrumentId] >= 0.0)
					{
						int offset = (int)intervalNumericUpDown.Value;
						if (TechnicalIndicators.IndicatorCalculator.AskPrice[instrumentId] > 0.0)
						{
							sellTicks = Convert.ToInt32(Common.NumberHelper.DivideAndRound(TechnicalIndicators.IndicatorCalculator.AskPrice[instrumentId], TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId], 0)) + offset;
						}
						else
						{
							sellTicks = upperTicks + offset;
						}
						if (sellTicks > upperTicks)
						{
							sellTicks = upperTicks;
						}
						else if (sellTicks < lowerTicks)
						{
							sellTicks = lowerTicks;
						}
					}
					else
					{
						MessageBox.Show("尚未接收到" + instrumentId + "的行情，或不在开盘时间，无法下单");
						return;
					}
				}
				else
				{
					double price = 0.0;
					try
					{
						price = double.Parse(priceTextBox.Text);
					}
					catch
					{
					}
					if (price > 0.0)
					{
						sellTicks = (int)Math.Ceiling((decimal)price / (decimal)TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]);
						if (sellTicks > upperTicks)
						{
							sellTicks = upperTicks;
						}
						else if (sellTicks < lowerTicks)
						{
							sellTicks = lowerTicks;
						}
					}
					else
					{
						MessageBox.Show("所填价格“" + priceTextBox.Text + "”不合理，无法下单");
						return;
					}
				}
				if (sellTicks <= 0)
				{
					return;
				}
				// Same DealSizes fallback as on the buy side.
				int sellLots = (int)lotsUpDown.Value;
				if (sellLots <= 0)
				{
					sellLots = TechnicalIndicators.IndicatorCalculator.DealSizes[instrumentId];
				}
				TechnicalIndicators.IndicatorCalculator.LogOrder(string.Concat(new string[]
				{
					instrumentId,
					"人工卖平",
					sellCloseVolumes[instrumentId].ToString(),
					"手于",
					Common.NumberHelper.Multiply(sellTicks, TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]).ToString(),
					" -------------------"
				}));
				TechnicalIndicators.IndicatorCalculator.SubmitCloseOrders(contractCode, instrumentId, -1, sellCloseVolumes[instrumentId], sellTicks);
				TechnicalIndicators.IndicatorCalculator.LogOrder(string.Concat(new string[]
				{
					instrumentId,
					"人工卖开",
					sellLots.ToString(),
					"手于",
					Common.NumberHelper.Multiply(sellTicks, TechnicalIndicators.IndicatorCalculator.UnitSize[instrumentId]).ToString(),
					" -------------------"
				}));
				// Opens the sell side at the same sellTicks just used for the close.
				TechnicalIndicators.IndicatorCalculator.SubmitOpenOrders(contractCode, instrumentId, -1, sellLots, sellTicks);
			}
		}

		/// <summary>
		/// Needs no price: it passes 0 to HoldShortPosition and HoldLongPosition for the sides
		/// whose close volume is positive. It therefore skips the limit-price and UnitSize checks.
		/// </summary>
		private void OnCancelAllClick(object obj, EventArgs e)
		{
			if (!TechnicalIndicators.IndicatorCalculator.IsConnected)
			{
				MessageBox.Show("尚未登录，无法下单");
				return;
			}
			string instrumentId = string.Empty;
			try
			{
				instrumentId = TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode;
			}
			catch
			{
			}
			string contractCode = string.Empty;
			if (TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
			{
				contractCode = TechnicalIndicators.IndicatorCalculator.ContractCodes[instrumentId];
			}
			if (string.IsNullOrEmpty(instrumentId) || string.IsNullOrEmpty(contractCode))
			{
				MessageBox.Show("尚未选择合约，或所选合约不存在，或所填合约不在预设范围内（请点击“修改品种”按钮进行预设）");
				return;
			}
			int sellCloseVolume;
			int buyCloseVolume;
			// All four lookups use the indexer directly, so the chosen dictionaries must already
			// hold instrumentId. A zero volume just skips that side.
			if (TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[instrumentId])
			{
				sellCloseVolume = TechnicalIndicators.IndicatorCalculator.CloseSellVolume[instrumentId];
				buyCloseVolume = TechnicalIndicators.IndicatorCalculator.CloseBuyVolume[instrumentId];
			}
			else
			{
				sellCloseVolume = TechnicalIndicators.IndicatorCalculator.LongPosition[instrumentId];
				buyCloseVolume = TechnicalIndicators.IndicatorCalculator.BuyVolume[instrumentId];
			}
			if (buyCloseVolume > 0)
			{
				// The buy-close volume drives HoldShortPosition and the sell-close volume drives
				// HoldLongPosition. The two tests are independent, so both calls may run from one
				// click.
				TechnicalIndicators.IndicatorCalculator.HoldShortPosition(contractCode, instrumentId, 0);
			}
			if (sellCloseVolume > 0)
			{
				TechnicalIndicators.IndicatorCalculator.HoldLongPosition(contractCode, instrumentId, 0);
			}
		}
	}
}
