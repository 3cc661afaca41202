/*
 * Handles order-accepted, cancel-succeeded and trade-filled events against the in-memory pending
 * order lists kept per contract. It reserves or releases margin in the virtual available funds and
 * refreshes the chart, detail and login forms. HandleOrderAccepted records the order, removes its
 * reference from the matching deal package through QueueDealPackage, and fills it at once through
 * OnTradeFilled when the current quote crosses its price. OnCancelSucceeded drops the order and
 * calls ReplaceOrder. Once a package's cancel list empties, ReplaceOrder gives fresh references to
 * the package's unsent order entries and, with auto quota on, feeds them back into
 * HandleOrderAccepted. The four deal packages per instrument (BuyOpenDeals, BuyCloseDeals,
 * SellCloseDeals, DealPackagesD) each pair with a waiting flag that is cleared as their lists
 * drain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common;
using App.Config;
using CTPUI;

namespace TechnicalIndicators {
  internal partial class IndicatorCalculator {

    /// <summary>
    /// Processes an accepted order: records it as pending, updates its deal package, reserves
    /// margin for opens, refreshes the forms and may fill it immediately. A positive direction
    /// means buy and a negative one means sell; offsetType 1 means open and any other value means
    /// close. IsOrderBusy marks the instrument for the duration of the call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private static void HandleOrderAccepted(string contractKey, string instrumentId, string orderRef, double price, int direction, int offsetType, int volume) {
      LogOrder(string.Concat(instrumentId, " No.", orderRef, "报单成功 -------------------"));
      IsOrderBusy[instrumentId] = true;
      // An orderRef that is not an integer leaves refNo at 0, so the order is stored and later
      // matched under reference 0.
      int refNo = 0;
      try {
        refNo = int.Parse(orderRef);
      } catch {
      }
      // Stored as pending (last argument true) and saved at once, so OnTradeFilled and
      // OnCancelSucceeded can find it by refNo.
      AddOrder(contractKey, volume, price, direction, offsetType, refNo, "0", 0, 0, true, true);
      LogState(string.Concat("virOrderInfo[", contractKey, "] = ", FileUtil.FormatOrders(LongOrdersByContract[contractKey])));
      if (direction > 0) {
        if (offsetType == 1) {
          LogState("这是买开");
          try {
            // Removes this reference from the buy-open package; any exception there is swallowed
            // so the rest of the acceptance still runs.
            QueueDealPackage(contractKey, instrumentId, "buy", refNo, price);
          } catch {
          }
          // Opens reserve margin unless AskPrice is negative. Example: 2 lots at 3500, multiplier
          // 10 and rate 0.1 give 2*3500*10*0.1 = 7000, taken from virtual funds (sign -1).
          // OnCancelSucceeded returns the unfilled share with sign +1.
          if (AskPrice[instrumentId] >= 0.0) {
            double margin = volume * price * ContractMultiplier[instrumentId] * MarginRate[instrumentId];
            AddVirtualAvailableFunds(margin, -1);
            UpdateAvailableLots();
          }
        }
        else {
          // Closing orders reserve no margin; only the buy-close package is updated.
          LogState("这是买平");
          try {
            QueueDealPackage(contractKey, instrumentId, "cover", refNo, price);
          } catch {
          }
        }
      } else if (direction < 0) {
        if (offsetType == 1) {
          LogState("这是卖开");
          try {
            QueueDealPackage(contractKey, instrumentId, "short", refNo, price);
          } catch {
          }
          // Same reservation as the buy-open branch, and it is also gated on AskPrice.
          if (AskPrice[instrumentId] >= 0.0) {
            double margin = volume * price * ContractMultiplier[instrumentId] * MarginRate[instrumentId];
            AddVirtualAvailableFunds(margin, -1);
            UpdateAvailableLots();
          }
        }
        else {
          // Closing sells reserve no margin; only the sell-close package is updated.
          LogState("这是卖平");
          try {
            QueueDealPackage(contractKey, instrumentId, "sell", refNo, price);
          } catch {
          }
        }
      }
      // The chart text is refreshed only for opens while ChartValue is positive, but the symbol
      // row is refreshed for every order while the chart form is active.
      if (IsChartFormActive) {
        if (offsetType == 1 && ChartValue > 0.0) {
          UiInvoker.Invoke(FormChart.updateFormChartTextCallback, new object[0]);
        }
        RefreshSymbol(FileUtil.FindExchangeIndex(instrumentId));
      }
      // Detail and login lists are refreshed only for the instrument held in FirstInstrumentCode.
      if (instrumentId.Equals(FirstInstrumentCode)) {
        if (DetailVisible) {
          UiInvoker.Invoke(FormDetail.updatePriceListCallback, new object[0]);
          UiInvoker.Invoke(FormDetail.updateOrderListCallback, new object[1] {
            true
          });
          UiInvoker.Invoke(FormDetail.updatePrepareLotsCallback, new object[0]);
        }
        if (IsLoginFormActive) {
          UiInvoker.Invoke(FormLogin.updateOrderListCallback, new object[1] {
            true
          });
        }
      }
      // A buy fills immediately when its price is at or above AskPrice, and a sell when its price
      // is at or below BidPrice. A zero or negative quote means no fill. The fill uses the quote
      // price, not the order price.
      if (direction > 0 && AskPrice[instrumentId] > 0.0 && price >= AskPrice[instrumentId]) {
        // Example: a buy at 3502 with AskPrice 3501 fills its whole volume at 3501. With AskPrice
        // 3503 nothing fills and the order stays pending.
        OnTradeFilled(contractKey, instrumentId, refNo, direction, offsetType, volume, AskPrice[instrumentId]);
      } else if (direction < 0 && BidPrice[instrumentId] > 0.0 && price <= BidPrice[instrumentId]) {
        OnTradeFilled(contractKey, instrumentId, refNo, direction, offsetType, volume, BidPrice[instrumentId]);
      }
      // Cleared only after any immediate fill has been processed.
      IsOrderBusy[instrumentId] = false;
    }

    /// <summary>
    /// Removes a cancelled order from the pending list and, for open orders, returns the margin
    /// held for its unfilled volume. It then saves and calls ReplaceOrder so queued replacement
    /// orders can go out. If no pending order has the reference, direction stays 0 and the action
    /// label stays empty, so ReplaceOrder returns without touching any package.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void OnCancelSucceeded(string contractKey, string instrumentId, string orderRef) {
      LogOrder(string.Concat(instrumentId, " No.", orderRef, "撤单成功 -------------------"));
      int refNo = 0;
      try {
        refNo = int.Parse(orderRef);
      } catch {
      }
      int direction = 0;
      int orderType = 0;
      int found = -1;
      int count;
      int index;
      // This is a linear search by refID, and only the first match is used.
      for (count = LongOrdersByContract[contractKey].Count, index = 0; index < count; index++) {
        if (LongOrdersByContract[contractKey][index].refID == refNo) {
          found = index;
          direction = LongOrdersByContract[contractKey][index].Direction;
          orderType = LongOrdersByContract[contractKey][index].OrderType;
          // Closing orders, or a negative AskPrice, leave the loop without releasing margin.
          if (orderType != 1 || !(AskPrice[instrumentId] >= 0.0)) {
            break;
          }
          // Releases margin only for the Unfilled volume, using the same formula as the
          // reservation. Example: 1 unfilled lot at 3500, multiplier 10 and rate 0.1 returns 3500.
          double margin = LongOrdersByContract[contractKey][index].Unfilled * LongOrdersByContract[contractKey][index].Price * ContractMultiplier[instrumentId] * MarginRate[instrumentId];
          AddVirtualAvailableFunds(margin, 1);
          UpdateAvailableLots();
          if (!IsChartFormActive) {
            break;
          }
          UiInvoker.Invoke(FormChart.updateFormChartTextCallback, new object[0]);
          break;
        }
      }
      // The order is removed after the loop, so the index stays valid during the search.
      if (found >= 0) {
        LongOrdersByContract[contractKey].RemoveAt(found);
        LogState(string.Concat("virOrderInfo[", contractKey, "] = ", FileUtil.FormatOrders(LongOrdersByContract[contractKey])));
      }
      // Saved even when no order was removed.
      SaveOrders(contractKey, true);
      string action = string.Empty;
      // Maps direction and orderType to the action label that ReplaceOrder switches on; these four
      // strings must match its cases exactly.
      if (direction > 0) {
        if (orderType == 1) {
          action = "买开";
        }
        else {
          action = "买平";
        }
      } else if (direction < 0) {
        if (orderType == 1) {
          action = "卖开";
        }
        else {
          action = "卖平";
        }
      }
      ReplaceOrder(contractKey, instrumentId, action, refNo);
      if (IsChartFormActive) {
        RefreshSymbol(FileUtil.FindExchangeIndex(instrumentId));
      }
      if (instrumentId.Equals(FirstInstrumentCode)) {
        if (DetailVisible) {
          UiInvoker.Invoke(FormDetail.updatePriceListCallback, new object[0]);
          UiInvoker.Invoke(FormDetail.updateOrderListCallback, new object[1] {
            true
          });
          UiInvoker.Invoke(FormDetail.updatePrepareLotsCallback, new object[0]);
        }
        if (IsLoginFormActive) {
          UiInvoker.Invoke(FormLogin.updateOrderListCallback, new object[1] {
            true
          });
        }
      }
    }

    /// <summary>
    /// Appends the raw line under LogTag, then logs the individual fields as labelled lines joined
    /// with CRLF.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void LogOrderStatus(string instrumentId, string orderRef, string orderSysId, char orderStatus, char direction, string combOffsetFlag, string line) {
      FileUtil.AppendLine(LogTag, line);
      string[] parts = new string[16];
      parts[0] = "insID = ";
      parts[1] = instrumentId;
      parts[2] = "\r\nOrderStatus = ";
      parts[3] = orderStatus.ToString();
      parts[4] = "\r\nDirection = ";
      parts[5] = direction.ToString();
      parts[6] = "\r\nCombOffsetFlag = ";
      parts[7] = combOffsetFlag;
      parts[8] = "\r\nOrderRef = ";
      parts[9] = orderRef;
      parts[10] = "\r\nOrderSysID = ";
      parts[11] = orderSysId;
      parts[12] = "\r\nFrontID = ";
      parts[13] = FrontId.ToString();
      parts[14] = "\r\nSessionID = ";
      parts[15] = PositionCount.ToString();
      LogState(string.Concat(parts));
    }

    /// <summary>
    /// Creates an Order and appends it to LongOrdersByContract when pending, otherwise to
    /// FinishedOrders, creating the per-contract list on first use. Duplicate refIds are not
    /// checked, and the searches in this file take the first match. With save true, SaveOrders
    /// receives the same pending flag.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void AddOrder(string contractKey, int unfilled, double price, int direction, int orderType, int refId, string sysId, int frontId, int sessionId, bool save, bool pending) {
      Order order = new Order();
      order.Unfilled = unfilled;
      order.Price = price;
      order.Direction = direction;
      order.OrderType = orderType;
      order.refID = refId;
      order.sysID = sysId;
      order.frontID = frontId;
      order.sessionID = sessionId;
      if (pending) {
        if (!LongOrdersByContract.ContainsKey(contractKey)) {
          LongOrdersByContract.Add(contractKey, new List<Order>());
        }
        LongOrdersByContract[contractKey].Add(order);
      }
      else {
        if (!FinishedOrders.ContainsKey(contractKey)) {
          FinishedOrders.Add(contractKey, new List<Order>());
        }
        FinishedOrders[contractKey].Add(order);
      }
      if (save) {
        SaveOrders(contractKey, pending);
      }
    }

    /// <summary>
    /// Removes an accepted order reference from the deal package that matches action ("buy",
    /// "cover", "sell" or "short") and clears that package's waiting flag once its lists have
    /// drained. sign is +1 for buy-side actions and -1 for sell-side ones, and it only drives the
    /// auto-quota update. An unknown action gets sign 0 and matches none of the write-back cases.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void QueueDealPackage(string contractKey, string instrumentId, string action, int orderRef, double price) {
      DealPackage package;
      bool waiting;
      int sign;
      switch (action) {
      case "cover":
        package = BuyCloseDeals[instrumentId];
        waiting = CoverWaiting[instrumentId];
        sign = 1;
        break;
      case "buy":
        package = BuyOpenDeals[instrumentId];
        waiting = BuyWaiting[instrumentId];
        sign = 1;
        break;
      case "sell":
        package = SellCloseDeals[instrumentId];
        waiting = SellWaiting[instrumentId];
        sign = -1;
        break;
      case "short":
        package = DealPackagesD[instrumentId];
        waiting = ShortWaiting[instrumentId];
        sign = -1;
        break;
      default:
        package = new DealPackage();
        waiting = false;
        sign = 0;
        break;
      }
      // With an empty order list there is nothing to remove, so the waiting flag is cleared and
      // the method returns before any auto-quota update.
      int count = package.order.Count;
      if (count <= 0) {
        LogState("报单盒是空的");
        if (waiting) {
          waiting = false;
          switch (action) {
          case "cover":
            CoverWaiting[instrumentId] = waiting;
            LogState(string.Concat("coverWaiting[", instrumentId, "] = ", CoverWaiting[instrumentId].ToString()));
            break;
          case "buy":
            BuyWaiting[instrumentId] = waiting;
            LogState(string.Concat("buyWaiting[", instrumentId, "] = ", BuyWaiting[instrumentId].ToString()));
            break;
          case "sell":
            SellWaiting[instrumentId] = waiting;
            LogState(string.Concat("sellWaiting[", instrumentId, "] = ", SellWaiting[instrumentId].ToString()));
            break;
          case "short":
            ShortWaiting[instrumentId] = waiting;
            LogState(string.Concat("shortWaiting[", instrumentId, "] = ", ShortWaiting[instrumentId].ToString()));
            break;
          }
        }
        return;
      }
      LogState("报单盒非空");
      int foundIndex = -1;
      for (int index = 0; index < count; index++) {
        // Each entry is an int array whose element 0 is the order reference; only the first match
        // is removed.
        if (package.order[index][0] == orderRef) {
          foundIndex = index;
          break;
        }
      }
      if (foundIndex >= 0) {
        LogState("它在报单盒里");
        package.order.RemoveAt(foundIndex);
        LogState("删除它");
      }
      // The waiting flag is cleared only when both the order and cancel lists are empty; otherwise
      // it keeps its value.
      if (package.order.Count == 0) {
        LogState("报单盒已空");
        if (package.cancel.Count == 0) {
          LogState("撤单盒也空");
          if (waiting) {
            waiting = false;
          }
        }
      }
      // With auto quota on, a buy-side order priced exactly at BidPrice sets both available open
      // and close lots to BidVolume. Example: BidVolume 12 sets both to 12. A sell-side order
      // priced at AskPrice uses AskVolume instead. The comparison is exact double equality.
      if (AutoQuotaEnabled[instrumentId]) {
        if (sign > 0 && price == BidPrice[instrumentId]) {
          AvailableOpen[instrumentId] = BidVolume[instrumentId];
          AvailableClose[instrumentId] = BidVolume[instrumentId];
        }
        else if (sign < 0 && price == AskPrice[instrumentId]) {
          AvailableOpen[instrumentId] = AskVolume[instrumentId];
          AvailableClose[instrumentId] = AskVolume[instrumentId];
        }
      }
      // Writes the package and the flag back under the same instrument key.
      switch (action) {
      case "cover":
        BuyCloseDeals[instrumentId] = package;
        CoverWaiting[instrumentId] = waiting;
        LogState("coverWaiting[" + instrumentId + "] = " + CoverWaiting[instrumentId].ToString());
        break;
      case "buy":
        BuyOpenDeals[instrumentId] = package;
        BuyWaiting[instrumentId] = waiting;
        LogState("buyWaiting[" + instrumentId + "] = " + BuyWaiting[instrumentId].ToString());
        break;
      case "sell":
        SellCloseDeals[instrumentId] = package;
        SellWaiting[instrumentId] = waiting;
        LogState("sellWaiting[" + instrumentId + "] = " + SellWaiting[instrumentId].ToString());
        break;
      case "short":
        DealPackagesD[instrumentId] = package;
        ShortWaiting[instrumentId] = waiting;
        LogState("shortWaiting[" + instrumentId + "] = " + ShortWaiting[instrumentId].ToString());
        break;
      }
    }

    /// <summary>
    /// Handles the cancel half of a cancel-and-replace for the package named by an action label
    /// from OnCancelSucceeded. It removes the cancelled reference from the package's cancel list.
    /// Once that list is empty, each order entry still carrying reference 0 gets a new reference,
    /// and those orders are logged and, with auto quota on, accepted at once through
    /// HandleOrderAccepted. An unrecognised label, including the empty one, returns right after the
    /// opening log.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void ReplaceOrder(string contractKey, string instrumentId, string action, int orderRef) {
      LogOrder(string.Concat(contractKey, "撤旧单后开新单 -------------------"));
      DealPackage package;
      int direction;
      bool waiting;
      int count;
      int foundIndex;
      List<string> newRefs;
      List<double> prices;
      List<int> offsetTypes;
      List<int> volumes;
      string newRef;
      int n;
      string refText;
      double orderPrice;
      int offsetType;
      int volume;
      switch (action) {
      case "买平":
        package = BuyCloseDeals[instrumentId];
        direction = 1;
        waiting = CoverWaiting[instrumentId];
        break;
      case "买开":
        package = BuyOpenDeals[instrumentId];
        direction = 1;
        waiting = BuyWaiting[instrumentId];
        break;
      case "卖平":
        package = SellCloseDeals[instrumentId];
        direction = -1;
        waiting = SellWaiting[instrumentId];
        break;
      case "卖开":
        package = DealPackagesD[instrumentId];
        direction = -1;
        waiting = ShortWaiting[instrumentId];
        break;
      default:
        return;
      }
      count = package.cancel.Count;
      // With no cancels outstanding, the waiting flag is cleared and the method stops without
      // issuing orders.
      if (count <= 0) {
        LogState("撤单盒是空的");
        if (waiting) {
          waiting = false;
          switch (action) {
          case "买平":
            CoverWaiting[instrumentId] = waiting;
            LogState(string.Concat("coverWaiting[", instrumentId, "] = ", CoverWaiting[instrumentId].ToString()));
            break;
          case "买开":
            BuyWaiting[instrumentId] = waiting;
            LogState(string.Concat("buyWaiting[", instrumentId, "] = ", BuyWaiting[instrumentId].ToString()));
            break;
          case "卖平":
            SellWaiting[instrumentId] = waiting;
            LogState(string.Concat("sellWaiting[", instrumentId, "] = ", SellWaiting[instrumentId].ToString()));
            break;
          case "卖开":
            ShortWaiting[instrumentId] = waiting;
            LogState(string.Concat("shortWaiting[", instrumentId, "] = ", ShortWaiting[instrumentId].ToString()));
            break;
          }
        }
        return;
      }
      foundIndex = -1;
      for (int index = 0; index < count; index++) {
        // Cancel entries hold the reference as text; int.Parse throws on text that is not an
        // integer.
        if (int.Parse(package.cancel[index][0]) == orderRef) {
          foundIndex = index;
          break;
        }
      }
      if (foundIndex >= 0) {
        package.cancel.RemoveAt(foundIndex);
        LogState("撤单盒减这笔撤单");
      }
      newRefs = new List<string>();
      prices = new List<double>();
      offsetTypes = new List<int>();
      volumes = new List<int>();
      // Replacements wait until every cancel in the package is confirmed. While any cancel
      // remains, newRefs stays empty and nothing is issued.
      if (package.cancel.Count <= 0) {
        LogState("撤单盒已空");
        if (package.order.Count <= 0) {
          if (waiting) {
            waiting = false;
          }
          LogState("报单盒也空");
        }
        else {
          foreach (int[] entry in package.order) {
            // Reference 0 marks an entry not yet issued. Writing the new reference into entry[0]
            // stops a later call from issuing it again and lets QueueDealPackage find it when it
            // is accepted.
            if (entry[0] == 0) {
              if (AutoQuotaEnabled[instrumentId]) {
                // With auto quota, references come from NextBackupOrderRef; otherwise they come
                // from NextOrderRef.
                newRef = NextBackupOrderRef();
              }
              else {
                newRef = NextOrderRef();
              }
              newRefs.Add(newRef);
              entry[0] = int.Parse(newRef);
              // Entry layout: [1] volume, [2] a price value combined with UnitSize through
              // NumberHelper.Multiply, [3] offset type.
              prices.Add(NumberHelper.Multiply(entry[2], UnitSize[instrumentId]));
              offsetTypes.Add(entry[3]);
              volumes.Add(entry[1]);
            }
          }
        }
      }
      // State is written back before the new orders are processed, because HandleOrderAccepted
      // reads and updates the same package and waiting flag through QueueDealPackage.
      switch (action) {
      case "买平":
        BuyCloseDeals[instrumentId] = package;
        CoverWaiting[instrumentId] = waiting;
        LogState("coverWaiting[" + instrumentId + "] = " + CoverWaiting[instrumentId].ToString());
        break;
      case "买开":
        BuyOpenDeals[instrumentId] = package;
        BuyWaiting[instrumentId] = waiting;
        LogState("buyWaiting[" + instrumentId + "] = " + BuyWaiting[instrumentId].ToString());
        break;
      case "卖平":
        SellCloseDeals[instrumentId] = package;
        SellWaiting[instrumentId] = waiting;
        LogState("sellWaiting[" + instrumentId + "] = " + SellWaiting[instrumentId].ToString());
        break;
      case "卖开":
        DealPackagesD[instrumentId] = package;
        ShortWaiting[instrumentId] = waiting;
        LogState("shortWaiting[" + instrumentId + "] = " + ShortWaiting[instrumentId].ToString());
        break;
      }
      count = newRefs.Count;
      if (count > 0) {
        for (n = 0; n < count; n++) {
          refText = newRefs[n];
          orderPrice = prices[n];
          offsetType = offsetTypes[n];
          volume = volumes[n];
          LogState(string.Concat("报No.", refText, action, volume.ToString(), "于", orderPrice.ToString()));
          // Without auto quota, the new orders are only logged here.
          if (AutoQuotaEnabled[instrumentId]) {
            HandleOrderAccepted(contractKey, instrumentId, refText, orderPrice, direction, offsetType, volume);
          }
        }
      }
    }

    /// <summary>
    /// Applies a fill of volume at price to the pending order with reference orderRef, then books
    /// it. Opens go to RecordTrade with both the fill price and the order price; closes go to
    /// ClosePositions. The trade time comes from RandomTimeValue in backtests and otherwise from
    /// NumberHelper.ReadDefaultValue, truncated to an int.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void OnTradeFilled(string contractKey, string instrumentId, int orderRef, int direction, int offsetType, int volume, double price) {
      double timeValue;
      if (IsBacktest) {
        timeValue = RandomTimeValue;
      }
      else {
        timeValue = NumberHelper.ReadDefaultValue();
      }
      int tradeTime = NumberHelper.TruncateToInt(timeValue);
      string action = string.Empty;
      if (direction > 0) {
        if (offsetType == 1) {
          action = "买开";
        }
        else {
          action = "买平";
        }
      } else if (direction < 0) {
        if (offsetType == 1) {
          action = "卖开";
        }
        else {
          action = "卖平";
        }
      }
      LogOrder(string.Concat(instrumentId, " No.", orderRef.ToString(), action, "成交于", price.ToString(), " -------------------"));
      // If no pending order matches, orderPrice stays 0.0 and RecordTrade receives that value, but
      // the trade is still booked.
      int index = -1;
      double orderPrice = 0.0;
      int count;
      int n;
      for (count = LongOrdersByContract[contractKey].Count, n = 0; n < count; n++) {
        if (LongOrdersByContract[contractKey][n].refID == orderRef) {
          index = n;
          orderPrice = LongOrdersByContract[contractKey][n].Price;
          // Partial fills reduce Unfilled. Example: 3 unfilled lots filled by 2 leave 1 and the
          // order stays; a fill of 3 or more brings it to 0 or below and removes it.
          LongOrdersByContract[contractKey][n].Unfilled -= volume;
          break;
        }
      }
      if (index >= 0 && LongOrdersByContract[contractKey][index].Unfilled <= 0) {
        LongOrdersByContract[contractKey].RemoveAt(index);
      }
      LogState(string.Concat("virOrderInfo[", contractKey, "] = ", FileUtil.FormatOrders(LongOrdersByContract[contractKey])));
      // Saved whether or not a matching order was found.
      SaveOrders(contractKey, true);
      if (offsetType == 1) {
        RecordTrade(contractKey, instrumentId, direction, volume, price, orderPrice, CurrentDay, tradeTime, true);
      }
      else {
        ClosePositions(instrumentId, direction, volume, price, tradeTime, true);
      }
      // Runs for opens and closes alike.
      HandleConditionalOrderFill(contractKey, instrumentId, action, price, volume);
      // Stop orders are adjusted only for opens on an instrument flagged in ActiveFlags that has a
      // positive UnitSize.
      if (offsetType == 1 && ActiveFlags[instrumentId] && UnitSize[instrumentId] > 0.0) {
        AdjustStopOrder(contractKey, instrumentId, direction, price, volume);
      }
      // index is reused here as the exchange index passed to the chart callbacks.
      index = FileUtil.FindExchangeIndex(instrumentId);
      if (IsChartFormActive) {
        UiInvoker.Invoke(FormChart.updateCloseProfitCallback, new object[1] {
          index
        });
        double askPrice = AskPrice[instrumentId];
        int askVolume = AskVolume[instrumentId];
        // BidPrice is passed where the callback takes the bid price, matching the sell-side fill
        // check in HandleOrderAccepted.
        double bidPrice = BidPrice[instrumentId];
        int bidVolume = BidVolume[instrumentId];
        UiInvoker.Invoke(FormChart.updateFloatProfitCallback, new object[6] {
          index,
          askPrice,
          bidPrice,
          askVolume,
          bidVolume,
          false
        });
        UiInvoker.Invoke(FormChart.updateTriggerReportCallback, new object[1] {
          index
        });
        RefreshSymbol(index);
      }
      // Same FirstInstrumentCode rule as the other handlers, and fills also refresh the position
      // lists.
      if (instrumentId.Equals(FirstInstrumentCode)) {
        if (DetailVisible) {
          UiInvoker.Invoke(FormDetail.updatePriceListCallback, new object[0]);
          UiInvoker.Invoke(FormDetail.updateOrderListCallback, new object[1] {
            true
          });
          UiInvoker.Invoke(FormDetail.updatePositionListCallback, new object[1] {
            true
          });
          UiInvoker.Invoke(FormDetail.updatePrepareLotsCallback, new object[0]);
        }
        if (IsLoginFormActive) {
          UiInvoker.Invoke(FormLogin.updateOrderListCallback, new object[1] {
            true
          });
          UiInvoker.Invoke(FormLogin.updatePositionListCallback, new object[1] {
            true
          });
        }
      }
    }
  }
}
