/*
 * Turns user actions on the price ladder labels, the order list and the position list into manual
 * orders, cancellations and order-list clean-ups for the instrument in
 * IndicatorCalculator.FirstInstrumentCode. The label handlers come in pairs. A click handler picks
 * a ladder row q out of 20, stores it as TickOffset and TargetLevel (a price counted in ticks) and
 * may set HasCancelableOrder; a reset handler restores the row colours and clears that state. The
 * submit and cancel handlers then read TargetLevel, HasCancelableOrder and PositionSplit, so they
 * act on whatever the last click handler left. Contract codes, tick sizes, prices and the
 * per-contract order lists all live in IndicatorCalculator, and most changes there are followed by
 * saving, refreshing the symbol or redrawing the ladder and lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TechnicalIndicators;
using App.Config;

namespace CTPUI
{
    public partial class FormDetail : Form
    {
        /// <summary>
        /// Finds which of the 20 bid volume labels raised the event, highlights that row and
        /// records its target level. The highlight is applied before the instrument checks. A row
        /// therefore stays coloured even when a missing instrument, an unknown contract or a
        /// non-positive tick size ends the handler early.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void OnBidLabelClick(object sender, EventArgs e)
        {
            for (int q = 0; q < 20; q++)
            {
                if (sender == BidVolumeLabels[q])
                {
                    BidVolumeLabels[q].ForeColor = Color.Red;
                    BidPriceLabels[q].ForeColor = Color.Red;
                    BidVolumeLabels[q].BackColor = Color.DimGray;
                    
                    string instrumentId = IndicatorCalculator.FirstInstrumentCode;
                    if (string.IsNullOrEmpty(instrumentId))
                        break;
                    if (!IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
                        break;
                    
                    string contractCode = IndicatorCalculator.ContractCodes[instrumentId];
                    double tickSize = IndicatorCalculator.UnitSize[instrumentId];
                    
                    if (tickSize <= 0)
                        break;
                    
                    TickOffset = (-q - 1);
                    // Convert.ToInt32 rounds a double to the nearest integer (ties to even) rather
                    // than truncating. For example, BidPrice 3500 with tickSize 2 gives 1750, and
                    // row q=3 gives TargetLevel 1747 (price 3494) with TickOffset -4.
                    TargetLevel = Convert.ToInt32(IndicatorCalculator.BidPrice[instrumentId] / tickSize) - q;
                    IsBuySide = true;

                    double targetPrice = TargetLevel * tickSize;
                    
                    Dictionary<string, List<Order>> ordersByContract;
                    // The order list searched depends on AutoQuotaEnabled: LongOrdersByContract
                    // when it is on, FinishedOrders otherwise. The same choice recurs in each
                    // handler here that reads or changes orders, so they must stay in step.
                    if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                        ordersByContract = IndicatorCalculator.LongOrdersByContract;
                    else
                        ordersByContract = IndicatorCalculator.FinishedOrders;

                    if (ordersByContract.ContainsKey(contractCode))
                    {
                        if (ordersByContract[contractCode].Count > 0)
                        {
                            // On the bid side, only orders with positive Direction priced at the
                            // target count. The first match sets HasCancelableOrder. Nothing in
                            // this handler sets the flag false; only ResetBidLabel or
                            // ResetUpperLabel do, so a match from an earlier row survives until
                            // one of them runs.
                            foreach (Order o in ordersByContract[contractCode])
                            {
                                if (o.Price == targetPrice)
                                {
                                    if (o.Direction > 0)
                                    {
                                        HasCancelableOrder = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                                        
                    // When ClosedFlags is set and a matching order exists, the first short label
                    // shows "撤单" (cancel order) and the lot hints are skipped.
                    // SubmitManualBuyOrder tests this same pair of conditions to choose cancelling
                    // over sending.
                    if (IndicatorCalculator.ClosedFlags[instrumentId] && HasCancelableOrder)
                    {
                        ShortPositionLabels[0].Text = "撤单";
                        break;
                    }
                    
                    // Otherwise PositionSplit[2] and [3] are shown as the close ("平") and open
                    // ("开") lots for this side. A zero count leaves its label text unchanged
                    // rather than blanking it.
                    if (PositionSplit[2] > 0)
                    {
                        ShortPositionLabels[0].Text = "平 " + PositionSplit[2].ToString();
                        
                        if (PositionSplit[3] > 0)
                        {
                            ShortPositionLabels[1].Text = "开 " + PositionSplit[3].ToString();
                        }
                    }
                    else if (PositionSplit[3] > 0)
                    {
                        ShortPositionLabels[1].Text = "开 " + PositionSplit[3].ToString();
                    }
                    
                    break;
                }
            }
        }
        
        /// <summary>
        /// Undoes OnBidLabelClick for the row that raised the event. It zeroes TickOffset and
        /// TargetLevel and clears IsBuySide and HasCancelableOrder. It also returns the row to idle
        /// colours: white for row 0, the level at the bid price itself, and gray for deeper rows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void ResetBidLabel(object sender, EventArgs e)
        {
            for (int q = 0; q < 20; q++)
            {
                if (sender == BidVolumeLabels[q])
                {
                    TickOffset = 0;
                    TargetLevel = 0;
                    
                    IsBuySide = false;
                    HasCancelableOrder = false;
                    
                    if (q == 0)
                    {
                        BidVolumeLabels[q].ForeColor = Color.White;
                        BidPriceLabels[q].ForeColor = Color.White;
                    }
                    else
                    {
                        BidVolumeLabels[q].ForeColor = Color.Gray;
                        BidPriceLabels[q].ForeColor = Color.Gray;
                    }
                    
                    BidVolumeLabels[q].BackColor = Color.Black;
                    
                    ShortPositionLabels[q].BackColor = Color.Black;
                    
                    // Only labels 0 and 1 carry text, so both are blanked whichever row was reset.
                    ShortPositionLabels[0].Text = string.Empty;
                    ShortPositionLabels[1].Text = string.Empty;
                    
                    break;
                }
            }
        }

        /// <summary>
        /// Sends a manual order at the TargetLevel stored by the last click handler; after a reset
        /// that level is 0. It clears the instrument's virtual orders first. Then, if
        /// PositionSplit[0] (lots to close) or PositionSplit[1] (lots to open) is positive, it logs
        /// the plan and submits the close part before the open part, both with direction -1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void SubmitManualSellOrder(object sender, MouseEventArgs e)
        {
            string instrumentId = IndicatorCalculator.FirstInstrumentCode;
            
            // An empty or unknown instrument id leaves this method here, before any order is sent.
            if (!IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
                return;
            
            string contractCode = IndicatorCalculator.ContractCodes[instrumentId];
            int exchangeIndex = FileUtil.FindExchangeIndex(instrumentId);
            // ClearVirtualOrders runs before any lot check, so it takes effect even when no order
            // is sent. Its result decides whether RefreshSymbol runs at the end.
            bool virtualCleared = IndicatorCalculator.ClearVirtualOrders(exchangeIndex, instrumentId);
            
            int closeLots = PositionSplit[0];
            int openLots = PositionSplit[1];
            
            if (closeLots > 0 || openLots > 0)
            {
                IndicatorCalculator.LogOrder(instrumentId + "人工追卖，拟平" + closeLots.ToString() + "手，开" + openLots.ToString() + "手 -------------------");
            
            	// 先平部分
            	IndicatorCalculator.SubmitCloseOrders(contractCode, instrumentId, -1, closeLots, TargetLevel);
            
            	// 再开部分
            	IndicatorCalculator.SubmitOpenOrders(contractCode, instrumentId, -1, openLots, TargetLevel);
            }
            
            // The symbol is refreshed once, and only when virtual orders were actually cleared;
            // the submit calls do not trigger it.
            if (virtualCleared)
            	IndicatorCalculator.RefreshSymbol(exchangeIndex);
        }
        
        /// <summary>
        /// Matches the sender against LongPositionLabels, but builds TargetLevel from the bid price
        /// exactly as OnBidLabelClick does (BidPrice / tickSize rounded, minus q). It colours bid
        /// row q green-yellow. It neither sets IsBuySide nor looks for cancelable orders; it only
        /// shows the close and open lots from PositionSplit[0] and [1] on the long labels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void OnAskLabelClick(object sender, EventArgs e)
        {
            for (int q = 0; q < 20; q++)
            {
                if (sender == LongPositionLabels[q])
                {
                    string instrumentId = IndicatorCalculator.FirstInstrumentCode;
                    if (string.IsNullOrEmpty(instrumentId))
                        break;
                    
                    // UnitSize and BidPrice are read by indexer with no ContainsKey check, so the
                    // instrument must already have entries in both; a missing key raises
                    // KeyNotFoundException.
                    double tickSize = IndicatorCalculator.UnitSize[instrumentId];
                    
                    if (tickSize <= 0)
                        break;
                    
                    TickOffset = (-q - 1);
                    TargetLevel = Convert.ToInt32(IndicatorCalculator.BidPrice[instrumentId] / tickSize) - q;
                    
                    BidVolumeLabels[q].ForeColor = Color.GreenYellow;
                    BidPriceLabels[q].ForeColor = Color.GreenYellow;
                    LongPositionLabels[q].BackColor = Color.DimGray;
                    
                    if (PositionSplit[0] > 0)
                    {
                        LongPositionLabels[0].Text = "平 " + PositionSplit[0].ToString();
                        
                        if (PositionSplit[1] > 0)
                        {
                            LongPositionLabels[1].Text = "开 " + PositionSplit[1].ToString();
                        }
                    }
                    else if (PositionSplit[1] > 0)
                    {
                        LongPositionLabels[1].Text = "开 " + PositionSplit[1].ToString();
                    }
                    
                    break;
                }
            }
        }
        
        /// <summary>
        /// Restores bid row q and long label q to idle colours, zeroes TickOffset and TargetLevel,
        /// and blanks the two long labels. Unlike ResetBidLabel and ResetUpperLabel, it leaves
        /// IsBuySide and HasCancelableOrder as they were.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void ResetAskLabel(object sender, EventArgs e)
        {
            for (int q = 0; q < 20; q++)
            {
                if (sender == LongPositionLabels[q])
                {
                    TickOffset = 0;
                    TargetLevel = 0;
                    
                    if (q == 0)
                    {
                        BidVolumeLabels[q].ForeColor = Color.White;
                        BidPriceLabels[q].ForeColor = Color.White;
                    }
                    else
                    {
                        BidVolumeLabels[q].ForeColor = Color.Gray;
                        BidPriceLabels[q].ForeColor = Color.Gray;
                    }
                    
                    LongPositionLabels[q].BackColor = Color.Black;
                    
                    LongPositionLabels[0].Text = string.Empty;
                    LongPositionLabels[1].Text = string.Empty;
                    
                    break;
                }
            }
        }
        
        /// <summary>
        /// Chooses between cancelling and sending, based on the state left by the click handlers.
        /// If ClosedFlags is set and HasCancelableOrder is true, it finds the first order priced at
        /// the target with negative Direction and logs a manual cancel of its refID. It reports the
        /// cancel through OnCancelSucceeded only when AutoQuotaEnabled is on; with the flag off,
        /// the match is only logged. Otherwise it sends close then open lots from PositionSplit[0]
        /// and [1] with direction -1 at TargetLevel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void SubmitManualBuyOrder(object sender, MouseEventArgs e)
        {
            string instrumentId = IndicatorCalculator.FirstInstrumentCode;
            
            if (!IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
                return;
            
            string contractCode = IndicatorCalculator.ContractCodes[instrumentId];
            int exchangeIndex = FileUtil.FindExchangeIndex(instrumentId);
            bool virtualCleared = IndicatorCalculator.ClearVirtualOrders(exchangeIndex, instrumentId);
            double tickSize = IndicatorCalculator.UnitSize[instrumentId];
            
            // With TargetLevel 1747 and tickSize 2 this is 3494, the same price the click handler
            // compared against, so the lookup below finds the order that handler matched.
            double targetPrice = TargetLevel * tickSize;
            
            if (IndicatorCalculator.ClosedFlags[instrumentId] && HasCancelableOrder)
            {
                List<Order> orders;
                if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                {
                    // The list is taken by indexer, so the contract must already have an entry in
                    // the chosen dictionary; the click handlers check ContainsKey first, this path
                    // does not.
                    orders = IndicatorCalculator.LongOrdersByContract[contractCode];
                }
                else
                {
                    orders = IndicatorCalculator.FinishedOrders[contractCode];
                }
                
                int count = orders.Count;
                for (int j = 0; j < count; j++)
                {
                    if (orders[j].Price == targetPrice)
                    {
                        if (orders[j].Direction < 0)
                        {
                            string ref_id = orders[j].refID.ToString();
                            IndicatorCalculator.LogOrder(instrumentId + "人工报撤No." + ref_id + " -------------------");

                            if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                            {
                                IndicatorCalculator.OnCancelSucceeded(contractCode, instrumentId, ref_id);
                            }
                            // Only the first matching order is handled per call.
                            break;
                        }
                    }
                }
            }
            else
            {
                int closeLots = PositionSplit[0];
                int openLots = PositionSplit[1];
            
                if (closeLots > 0 || openLots > 0)
                {
                    // The logged price is TargetLevel * tickSize, the same value held in
                    // targetPrice.
                    IndicatorCalculator.LogOrder(instrumentId + "人工挂卖于" + (TargetLevel * tickSize).ToString() + "，拟平" + closeLots.ToString() + "手，开" + openLots.ToString() + "手 -------------------");
                
                    // 先平部分
                    IndicatorCalculator.SubmitCloseOrders(contractCode, instrumentId, -1, closeLots, TargetLevel);
                
                    // 再开部分
                    IndicatorCalculator.SubmitOpenOrders(contractCode, instrumentId, -1, openLots, TargetLevel);
                }
            }

            if (virtualCleared)
            	IndicatorCalculator.RefreshSymbol(exchangeIndex);
        }
        
        /// <summary>
        /// The ask-side counterpart of OnBidLabelClick. For ask row q it sets TickOffset to q+1 and
        /// TargetLevel to the ask price in ticks plus q. With AskPrice 3502 and tickSize 2, row 2
        /// gives 1751 + 2 = 1753 ticks, a price of 3506, and TickOffset 3. Its hints go on
        /// LongPositionLabels using PositionSplit[0] and [1].
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void OnUpperLabelClick(object sender, EventArgs e)
        {
            for (int q = 0; q < 20; q++)
            {
                if (sender == AskVolumeLabels[q])
                {
                    AskVolumeLabels[q].ForeColor = Color.GreenYellow;
                    AskPriceLabels[q].ForeColor = Color.GreenYellow;
                    AskVolumeLabels[q].BackColor = Color.DimGray;
                    
                    string instrumentId = IndicatorCalculator.FirstInstrumentCode;
                    if (string.IsNullOrEmpty(instrumentId))
                        break;
                    if (!IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
                        break;
                    
                    string contractCode = IndicatorCalculator.ContractCodes[instrumentId];
                    double tickSize = IndicatorCalculator.UnitSize[instrumentId];
                    
                    if (tickSize <= 0)
                        break;

                    TickOffset = (q + 1);
                    TargetLevel = Convert.ToInt32(IndicatorCalculator.AskPrice[instrumentId] / tickSize) + q;
                    IsBuySide = true;

                    double targetPrice = TargetLevel * tickSize;
                    
                    Dictionary<string, List<Order>> ordersByContract;
                    if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                        ordersByContract = IndicatorCalculator.LongOrdersByContract;
                    else
                        ordersByContract = IndicatorCalculator.FinishedOrders;

                    if (ordersByContract.ContainsKey(contractCode))
                    {
                        if (ordersByContract[contractCode].Count > 0)
                        {
                            foreach (Order o in ordersByContract[contractCode])
                            {
                                if (o.Price == targetPrice)
                                {
                                    // On this side only negative-Direction orders count, the
                                    // opposite sign from the bid side. A match sets the same
                                    // HasCancelableOrder flag that SubmitManualBuyOrder reads.
                                    if (o.Direction < 0)
                                    {
                                        HasCancelableOrder = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                                        
                    if (IndicatorCalculator.ClosedFlags[instrumentId] && HasCancelableOrder)
                    {
                        LongPositionLabels[0].Text = "撤单";
                        break;
                    }
                    
                    if (PositionSplit[0] > 0)
                    {
                        LongPositionLabels[0].Text = "平 " + PositionSplit[0].ToString();
                        
                        if (PositionSplit[1] > 0)
                        {
                            LongPositionLabels[1].Text = "开 " + PositionSplit[1].ToString();
                        }
                    }
                    else if (PositionSplit[1] > 0)
                    {
                        LongPositionLabels[1].Text = "开 " + PositionSplit[1].ToString();
                    }
                    
                    break;
                }
            }
        }
        
        /// <summary>
        /// Clears the state OnUpperLabelClick set, including IsBuySide and HasCancelableOrder. It
        /// restores ask row q's colours, white for row 0 and gray for the rest, and blanks both
        /// long labels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void ResetUpperLabel(object sender, EventArgs e)
        {
            for (int q = 0; q < 20; q++)
            {
                if (sender == AskVolumeLabels[q])
                {
                    TickOffset = 0;
                    TargetLevel = 0;
                    
                    IsBuySide = false;
                    HasCancelableOrder = false;
                    
                    if (q == 0)
                    {
                        AskVolumeLabels[q].ForeColor = Color.White;
                        AskPriceLabels[q].ForeColor = Color.White;
                    }
                    else
                    {
                        AskVolumeLabels[q].ForeColor = Color.Gray;
                        AskPriceLabels[q].ForeColor = Color.Gray;
                    }
                    
                    AskVolumeLabels[q].BackColor = Color.Black;
                    
                    LongPositionLabels[0].Text = string.Empty;
                    LongPositionLabels[1].Text = string.Empty;
                    
                    break;
                }
            }
        }

        /// <summary>
        /// Recomputes the position labels on request; all the work is in UpdatePositionLabels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRefreshRequested(object sender, EventArgs e)
        {
            UpdatePositionLabels();
        }
        
        /// <summary>
        /// Cancels the first selected OrderList entry whose leading token matches an order's refID.
        /// Item 0 is never read as an order: the scan starts at index 1 and needs at least two
        /// items. Each item's text is split on spaces and the first token is compared with
        /// refID.ToString(), so an item "1024 ..." matches the order whose refID is 1024. The
        /// cancel reaches OnCancelSucceeded only when AutoQuotaEnabled is on; otherwise it is just
        /// logged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void CancelSelectedOrder(object sender, MouseEventArgs e)
        {
            string instrumentId = IndicatorCalculator.FirstInstrumentCode;
            
            if (!IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
                return;
            
            string contractCode = IndicatorCalculator.ContractCodes[instrumentId];
            
            if (OrderList.Items.Count > 1)
            {
                List<Order> orders;
                if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                {
                    // The chosen dictionary must hold contractCode; its indexer raises
                    // KeyNotFoundException otherwise.
                    orders = IndicatorCalculator.LongOrdersByContract[contractCode];
                }
                else
                {
                    orders = IndicatorCalculator.FinishedOrders[contractCode];
                }
                
                for (int i = 1; i < OrderList.Items.Count; i++)
                {
                    if (OrderList.GetSelected(i))
                    {
                        string itemText = OrderList.Items[i].ToString();
                        string line = itemText;
                        string[] parts = line.Split(' ');
                        string refId = parts[0];

                        foreach (Order o in orders)
                        {
                            if (o.refID.ToString().Equals(refId))
                            {
                                IndicatorCalculator.LogOrder(instrumentId + "人工报撤No." + refId + " -------------------");
                                
                                if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                                {
                                    IndicatorCalculator.OnCancelSucceeded(contractCode, instrumentId, refId);
                                }
                                break;
                            }
                        }

                        // Only the first selected item is processed, even in a multi-select list.
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Closes the first selected PositionList entry, whose text is "side lots ...". A long
        /// ("多") entry is closed with direction -1 at LowerLimitPrice, and a short ("空") entry with
        /// direction 1 at UpperLimitPrice, each converted to ticks. For example, LowerLimitPrice
        /// 3200 with tickSize 2 gives limit level 1600. Any other side token sends nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void ClosePositionsFromList(object sender, MouseEventArgs e)
        {
            string instrumentId = IndicatorCalculator.FirstInstrumentCode;
            
            if (!IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
                return;
            
            string contractCode = IndicatorCalculator.ContractCodes[instrumentId];
            int exchangeIndex = FileUtil.FindExchangeIndex(instrumentId);
            bool virtualCleared = IndicatorCalculator.ClearVirtualOrders(exchangeIndex, instrumentId);
            
            bool buyCleared = false;
            bool sellCleared = false;
            
            double tickSize = IndicatorCalculator.UnitSize[instrumentId];
            
            // Requiring a positive tick size keeps the divisions below finite. With zero or one
            // item, nothing is closed and no condition orders are cleared, though virtual orders
            // were already cleared above.
            if (PositionList.Items.Count > 1 && tickSize > 0)
            {
                for (int i = 1; i < PositionList.Items.Count; i++)
                {
                    if (PositionList.GetSelected(i))
                    {
                        string itemText = PositionList.Items[i].ToString();
                        string line = itemText;
                        string[] parts = line.Split(' ');

                        // int.Parse throws FormatException if the second token is not an integer,
                        // and parts[1] throws IndexOutOfRangeException when the text has no space.
                        int lots = int.Parse(parts[1]);
                        int limitLevel = 0;
                        
                    	string side = parts[0];
                        
                        if (side.Equals("多"))
                        {
                            limitLevel = Convert.ToInt32(IndicatorCalculator.LowerLimitPrice[instrumentId] / tickSize);
                            IndicatorCalculator.LogOrder(instrumentId + " 卖平" + lots.ToString() + "手 -------------------");
                            IndicatorCalculator.SubmitCloseOrders(contractCode, instrumentId, -1, lots, limitLevel);
                        }
                        else if (side.Equals("空"))
                        {
                            limitLevel = Convert.ToInt32(IndicatorCalculator.UpperLimitPrice[instrumentId] / tickSize);
                            IndicatorCalculator.LogOrder(instrumentId + " 买平" + lots.ToString() + "手 -------------------");
                            IndicatorCalculator.SubmitCloseOrders(contractCode, instrumentId, 1, lots, limitLevel);
                        }
                        
                        break;
                    }
                }
                
                // Condition orders are cleared after the loop, whether or not an item was
                // selected: direction 1 when BuyTrigger is positive, direction -1 when
                // CloseBarIndexes is positive.
                if (IndicatorCalculator.BuyTrigger[instrumentId] > 0)
                {
                    buyCleared = IndicatorCalculator.ClearConditionOrders(instrumentId, 1);
                }
                
                if (IndicatorCalculator.CloseBarIndexes[instrumentId] > 0)
                {
                    sellCleared = IndicatorCalculator.ClearConditionOrders(instrumentId, -1);
                }
            }
            
            // A single refresh covers all three clearings.
            if (virtualCleared || buyCleared || sellCleared)
            	IndicatorCalculator.RefreshSymbol(exchangeIndex);
        }
        
        /// <summary>
        /// Empties the chosen order list for the instrument's contract. Before clearing, each order
        /// with OrderType 1 adds Unfilled * Price * ContractMultiplier * MarginRate back through
        /// AddAvailableFunds. For example, 2 unfilled lots at 3500 with multiplier 10 and margin
        /// rate 0.1 add 7000. The credits must come first because their amounts are read from the
        /// orders being cleared, and a negative AskPrice skips them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void ClearPendingOrders(object sender, EventArgs e)
        {
            string instrumentId = IndicatorCalculator.FirstInstrumentCode;
            
            if (string.IsNullOrEmpty(instrumentId))
                return;
            
            if (!IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
                return;
            
            string contractCode = IndicatorCalculator.ContractCodes[instrumentId];
            
            Dictionary<string, List<Order>> ordersByContract;
            if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                ordersByContract = IndicatorCalculator.LongOrdersByContract;
            else
                ordersByContract = IndicatorCalculator.FinishedOrders;
            
            if (ordersByContract.ContainsKey(contractCode))
            {
                int orderType;
                double amount;

                foreach (Order o in ordersByContract[contractCode])
                {
                    orderType = o.OrderType;
                    if (orderType == 1)
                    {
                        if (IndicatorCalculator.AskPrice[instrumentId] >= 0)
                        {
                            amount = o.Unfilled * o.Price * IndicatorCalculator.ContractMultiplier[instrumentId] * IndicatorCalculator.MarginRate[instrumentId];
                            IndicatorCalculator.AddAvailableFunds(amount, 1);
                        }
                    }
                }
                
                // UpdateAvailableLots runs once, after all credits, so the lot count reflects
                // their whole total.
                IndicatorCalculator.UpdateAvailableLots();
                
                if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                {
                    IndicatorCalculator.LongOrdersByContract[contractCode].Clear();
                }
                else
                {
                    IndicatorCalculator.FinishedOrders[contractCode].Clear();
                }
                
                invoker.Invoke(FormChart.updateFormChartTextCallback);
                
                // Saving follows the Clear, so the stored orders for this contract are empty
                // afterwards. The ladder, order list and position split are then redrawn from that
                // state.
                IndicatorCalculator.SaveOrders(contractCode, IndicatorCalculator.AutoQuotaEnabled[instrumentId]);
                IndicatorCalculator.RefreshSymbol(FileUtil.FindExchangeIndex(instrumentId));
                
                RefreshPriceLadder();
                
                RefreshOrderList(IndicatorCalculator.AutoQuotaEnabled[instrumentId]);
                UpdatePositionSplit();
            }
        }
        
        /// <summary>
        /// Removes one repeated order. The scan records refIDs in order and stops at the first
        /// refID already seen. For example, refIDs 5, 7, 5, 9 give duplicateIndex 2, so the later
        /// copy at index 2 goes and index 0 stays. Only one duplicate is removed per call; a list
        /// with several needs repeated calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void RemoveDuplicateOrder(object sender, EventArgs e)
        {
            string instrumentId = IndicatorCalculator.FirstInstrumentCode;
            
            if (string.IsNullOrEmpty(instrumentId))
                return;
            
            if (!IndicatorCalculator.ContractCodes.ContainsKey(instrumentId))
                return;
            
            string contractCode = IndicatorCalculator.ContractCodes[instrumentId];
            
            Dictionary<string, List<Order>> ordersByContract;
            if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                ordersByContract = IndicatorCalculator.LongOrdersByContract;
            else
                ordersByContract = IndicatorCalculator.FinishedOrders;
            
            if (ordersByContract.ContainsKey(contractCode))
            {
                List<int> seenRefIds = new List<int>();
            	int duplicateIndex = 0;
            
                for (int i = 0; i < ordersByContract[contractCode].Count(); i++)
                {
                    int refId = ordersByContract[contractCode][i].refID;
                    if (seenRefIds.Contains(refId))
                    {
                        duplicateIndex = i;
                        break;
                    }
                    else
                    {
                        seenRefIds.Add(refId);
                    }
                }

                // Index 0 can never be a duplicate because nothing precedes it, so 0 also means
                // none was found.
                if (duplicateIndex > 0)
                {
                    int orderType = ordersByContract[contractCode][duplicateIndex].OrderType;
                    if (orderType == 1)
                    {
                        // The fund credit uses the same formula as ClearPendingOrders and is taken
                        // before RemoveAt, while the order is still in the list. Available lots
                        // and the chart text are updated only when a credit was made.
                        if (IndicatorCalculator.AskPrice[instrumentId] >= 0)
                        {
                            double amount = ordersByContract[contractCode][duplicateIndex].Unfilled * ordersByContract[contractCode][duplicateIndex].Price * IndicatorCalculator.ContractMultiplier[instrumentId] * IndicatorCalculator.MarginRate[instrumentId];
                            IndicatorCalculator.AddAvailableFunds(amount, 1);
                            IndicatorCalculator.UpdateAvailableLots();
                            
                            invoker.Invoke(FormChart.updateFormChartTextCallback);
                        }
                    }
                    
                    if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
                    {
                        IndicatorCalculator.LongOrdersByContract[contractCode].RemoveAt(duplicateIndex);
                    }
                    else
                    {
                        IndicatorCalculator.FinishedOrders[contractCode].RemoveAt(duplicateIndex);
                    }
                    
                    // Saving, the symbol refresh and the redraws run only after an actual removal.
                    IndicatorCalculator.SaveOrders(contractCode, IndicatorCalculator.AutoQuotaEnabled[instrumentId]);
                    
                    IndicatorCalculator.RefreshSymbol(FileUtil.FindExchangeIndex(instrumentId));
                    RefreshPriceLadder();
                    
                    RefreshOrderList(IndicatorCalculator.AutoQuotaEnabled[instrumentId]);
                    UpdatePositionSplit();
                }
            }
        }
        
        /// <summary>
        /// Fills priceTextBox according to the sign of quantityUpDown: a positive quantity shows
        /// the up price, a negative one the down price, and zero shows "0". With AutoQuotaEnabled
        /// on, the pair is PrimaryBidPrice and DeltaValues; otherwise it is LongCost and
        /// GammaValues.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        
        private void UpdateQuantityText(object sender, EventArgs e)
        {
            string instrumentId = IndicatorCalculator.FirstInstrumentCode;
            if (string.IsNullOrEmpty(instrumentId))
                return;
            
            double upPrice;
            double downPrice;
            if (IndicatorCalculator.AutoQuotaEnabled[instrumentId])
            {
                upPrice = IndicatorCalculator.PrimaryBidPrice[instrumentId];
                downPrice = IndicatorCalculator.DeltaValues[instrumentId];
            }
            else
            {
                upPrice = IndicatorCalculator.LongCost[instrumentId];
                downPrice = IndicatorCalculator.GammaValues[instrumentId];
            }
            
            // The (int) cast truncates the decimal toward zero, so a value of 0.6 or -0.6 counts
            // as zero and shows "0".
            int quantity = (int)quantityUpDown.Value;
            
            if (quantity > 0)
            {
                priceTextBox.Text = upPrice.ToString();
            }
            else if (quantity < 0)
            {
                priceTextBox.Text = downPrice.ToString();
            }
            else
            {
                priceTextBox.Text = "0";
            }
        }
    }
}
