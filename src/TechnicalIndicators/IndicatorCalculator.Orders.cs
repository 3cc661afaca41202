using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Windows.Forms;
using CTPUI;

using App.Config; // INI处理类

/// <summary>
/// 功能：CTP交易核心代码
/// </summary>

namespace TechnicalIndicators
{
    partial class IndicatorCalculator
    {
        // 清理过期数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CleanupExpiredRecords()
        {
            // The large-count branch prunes lists and rewrites files; the other branch only
            // rebuilds ActiveProductIds from PlannedCodes.
            if (RecordCount > 500)
            {
                // The state is logged before anything is removed, so the log shows the lists as
                // they were before pruning.
                LogState("afterTreatInss（删除过期信息）");

                // Items are collected first and removed afterwards, because removing from
                // LegalProductIds while enumerating it would throw.
                List<string> kf = new List<string>();
                // A product id is expired when it is in LegalProductIds but no longer in
                // ProductCodes; each expired id also loses its section in ExpiredInfoPath.
                foreach (string a in LegalProductIds)
                    if (!ProductCodes.Contains(a))
                        kf.Add(a);
                if (kf.Count > 0)
                {
                    foreach (string a in kf)
                    {
                        LegalProductIds.Remove(a);
                        FileUtil.DeleteIniSection(ExpiredInfoPath, a);
                    }
                    // The file is cleared and then written again in full, so it ends up listing
                    // exactly the remaining LegalProductIds, one per line.
                    FileUtil.ClearTextFile(LegalProductsFile); // 清除.ini配置文件所有数据
                    string str = string.Empty;
                    // The check j < i is true on every pass, so every id gets "\r\n" after it, the
                    // last one included; ids A and B give "A\r\nB\r\n".
                    for (int i = LegalProductIds.Count, j = 0; j < i; j++)
                    {
                        str += LegalProductIds[j];
                        if (j < i)
                            str += "\r\n";
                    }
                    FileUtil.AppendLine(LegalProductsFile, str); // 写入.ini配置文件
                }

                // kf is reused for a second pass. A contract in ActiveMainContracts that is absent
                // from AccountNames is dropped from ActiveMainContracts and from InstrumentNames,
                // and its key is removed from the Instruments section of InsPrdIniFile.
                kf.Clear();
                foreach (string a in ActiveMainContracts)
                {
                    if (!AccountNames.Contains(a))
                        kf.Add(a);
                }
                if (kf.Count > 0)
                {
                    foreach (string a in kf)
                    {
                        ActiveMainContracts.Remove(a);
                        InstrumentNames.Remove(a);
                        FileUtil.DeleteIniKey(InsPrdIniFile, "Instruments", a);
                    }
                    FileUtil.ClearTextFile(LegalInstrumentsFile); // 清除.ini配置文件所有数据
                    string str = string.Empty;
                    // This uses the same text layout as the product file: one contract per line,
                    // each followed by "\r\n".
                    for (int i = ActiveMainContracts.Count, j = 0; j < i; j++)
                    {
                        str += ActiveMainContracts[j];
                        if (j < i)
                            str += "\r\n";
                    }
                    FileUtil.AppendLine(LegalInstrumentsFile, str); // 写入.ini配置文件
                }
            }
            else
            {
                // ActiveProductIds is rebuilt from scratch in PlannedCodes order and keeps only
                // codes still in LegalProductIds; with PlannedCodes [X, Y] and only Y legal, it
                // becomes [Y].
                ActiveProductIds.Clear();
                for (int i = PlannedCodes.Count, j = 0; j < i; j++)
                {
                    string a = PlannedCodes[j];
                    if (LegalProductIds.Contains(a))
                        ActiveProductIds.Add(a);
                }
            }

            // OnProductsSelected runs after either branch, so it sees the lists as they stand
            // after pruning or rebuilding.
            OnProductsSelected();
        }

        // 计算实际可用资金
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateAccountProfit()
        {
            // Unless there are planned codes and both BrokerId and UserId are set, no file is read
            // or written and both available balances stay unchanged.
            if (PlannedCodes.Count > 0 && !string.IsNullOrEmpty(BrokerId) && !string.IsNullOrEmpty(UserId))
            {
                // kf collects the planned codes whose held margin is released. A code is left out
                // only when its stored date parses above 0, its stored time lies from 0 up to
                // below 240000, and IsSignalConfirmed accepts them.
                List<string> kf = new List<string>();
                foreach (string a in PlannedCodes)
                {
                    string str1 = FileUtil.ReadIniValue(OrderRecordPath, a, "OrderRecordDate");
                    int j = 0;
                    try
                    {
                        j = int.Parse(str1);
                    }
                    catch { }
                    string str2 = FileUtil.ReadIniValue(OrderRecordPath, a, "OrderRecordTime");
                    double d = -1;
                    try
                    {
                        d = double.Parse(str2);
                    }
                    catch { }
                    bool bl = true;
                    // A date that fails to parse stays 0 and a time stays -1, and either one fails
                    // this check, so a code with no recorded order time always lands in kf.
                    if (j > 0 && d >= 0 && d < 240000)
                    {
                        if (IsSignalConfirmed(a, j, d))
                            bl = false;
                    }
                    if (bl)
                        kf.Add(a);
                }

                double d1 = 0;
                double d2 = 0;
                List<string> by = new List<string>();

                // 查询未成交的委托挂单UnfilledLot
                string[] strs1 = Directory.GetFiles(LongRecordDirectory);
                // Order files under LongRecordDirectory feed d1, which is later credited to
                // VirtualAccountFile. The same scan over PendingNoteC feeds d2 for AccountFile.
                foreach (string str1 in strs1)
                {
                    // A file counts only if its full path contains both "_Order.ini" and a
                    // backslash.
                    if (str1.Contains("_Order.ini") && str1.Contains("\\"))
                    {
                        // The product code is the file name without its directory and the
                        // "_Order.ini" suffix, and it is mapped through ResolveAlias before it is
                        // checked against kf. Mono gives names like "...\virtual\/rb1701_Order.ini",
                        // so '/' splits too.
                        string str2 = str1.Split('\\', '/').Last().Replace("_Order.ini", string.Empty);
                        string str3 = FileUtil.ResolveAlias(str2);
                        // When the alias is in kf, the file's sections are summed and its path is
                        // added to by for clearing at the end, even if no section added any
                        // margin.
                        if (kf.Contains(str3))
                        {
                            // Sections are read as "0", "1", and so on, and the loop stops at the
                            // first one whose UnfilledLot is empty. This matches the gap-free
                            // numbering SaveOrders writes; a section that comes after a gap is
                            // never reached.
                            for (int i = 0; !string.IsNullOrEmpty(FileUtil.ReadIniValue(str1, i.ToString(), "UnfilledLot")); i++)
                            {
                                string str4 = i.ToString();
                                int j = 0;
                                try
                                {
                                    j = int.Parse(FileUtil.ReadIniValue(str1, str4, "UnfilledLot")); // 单个委托手数
                                }
                                catch { }
                                if (j > 0) // 有未成交的委托
                                {
                                    double d = 0;
                                    try
                                    {
                                        d = double.Parse(FileUtil.ReadIniValue(str1, str4, "Price"));
                                    }
                                    catch { }
                                    if (d > 0)
                                    {
                                        // Type defaults to 100 when it can't be read, so only
                                        // sections whose Type parses to exactly 1 add margin. A
                                        // section needs a positive lot count, a positive price and
                                        // that type.
                                        int i1 = 100;
                                        try
                                        {
                                            i1 = int.Parse(FileUtil.ReadIniValue(str1, str4, "Type"));
                                        }
                                        catch { }
                                        if (i1 == 1)
                                        {
                                            // MarginRate is a percentage looked up by the file's
                                            // own name str2, not by the alias; with no readable
                                            // value, 12% is used. Example: 2 lots at price 3500
                                            // with multiplier 10 and rate "8" give 2*3500*10*0.08
                                            // = 5600, rounded to 2 decimals.
                                            double d1b = 0.12;
                                            string str = FileUtil.ReadIniValue(AccountFile, "MarginRate", str2);
                                            try
                                            {
                                                d1b = 0.01 * double.Parse(str);
                                            }
                                            catch { }
                                            double doubleNumber = j * d * ContractMultiplier[str3] * d1b;
                                            d1 += Common.NumberHelper.RoundDouble(doubleNumber, 2); // 单个委托占用的保证金
                                        }
                                    }
                                }
                            }
                            by.Add(str1);
                        }
                    }
                }

                // This repeats the scan over PendingNoteC. Its margin goes into d2, which is
                // credited to AccountFile instead of VirtualAccountFile.
                string[] strs2 = Directory.GetFiles(PendingNoteC);
                foreach (string str1 in strs2)
                {
                    if (str1.Contains("_Order.ini") && str1.Contains("\\"))
                    {
                        string str2 = str1.Split('\\', '/').Last().Replace("_Order.ini", string.Empty);
                        string str3 = FileUtil.ResolveAlias(str2);
                        if (kf.Contains(str3))
                        {
                            for (int i = 0; !string.IsNullOrEmpty(FileUtil.ReadIniValue(str1, i.ToString(), "UnfilledLot")); i++)
                            {
                                string str4 = i.ToString();
                                int j = 0;
                                try
                                {
                                    j = int.Parse(FileUtil.ReadIniValue(str1, str4, "UnfilledLot"));
                                }
                                catch { }
                                if (j > 0)
                                {
                                    double d = 0;
                                    try
                                    {
                                        d = double.Parse(FileUtil.ReadIniValue(str1, str4, "Price"));
                                    }
                                    catch { }
                                    if (d > 0)
                                    {
                                        int i1 = 100;
                                        try
                                        {
                                            i1 = int.Parse(FileUtil.ReadIniValue(str1, str4, "Type"));
                                        }
                                        catch { }
                                        if (i1 == 1)
                                        {
                                            // Both scans take the margin rate from AccountFile,
                                            // whichever balance they credit.
                                            double d1b = 0.12;
                                            string str = FileUtil.ReadIniValue(AccountFile, "MarginRate", str2);
                                            try
                                            {
                                                d1b = 0.01 * double.Parse(str);
                                            }
                                            catch { }
                                            double doubleNumber = j * d * ContractMultiplier[str3] * d1b;
                                            d2 += Common.NumberHelper.RoundDouble(doubleNumber, 2); // 单个委托占用的保证金
                                        }
                                    }
                                }
                            }
                            by.Add(str1);
                        }
                    }
                }

                // 计算实际可用资金
                double b1 = 1000000;
                try
                {
                    // An unreadable Available balance falls back to 1000000 before it is combined
                    // with d1 through Common.NumberHelper.Add and written back.
                    b1 = double.Parse(FileUtil.ReadIniValue(VirtualAccountFile, "Profit", "Available"));
                }
                catch { }
                b1 = Common.NumberHelper.Add(b1, d1);
                FileUtil.WriteIniValue(VirtualAccountFile, "Profit", "Available", b1.ToString());
                double b2 = 1000000;
                try
                {
                    b2 = double.Parse(FileUtil.ReadIniValue(AccountFile, "Profit", "Available"));
                }
                catch { }
                b2 = Common.NumberHelper.Add(b2, d2);
                FileUtil.WriteIniValue(AccountFile, "Profit", "Available", b2.ToString());
                // The order files are emptied only after both balances are written. A later run
                // then finds no section "0" in them and adds nothing for them, unless SaveOrders
                // has written them again.
                foreach (string str1 in by)
                    FileUtil.ClearTextFile(str1); // 清除.ini配置文件所有数据
            }
        }

        // 保存委托单
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveOrders(string a, bool b)
        {
            string path;
            List<Order> list;
            // b picks the store: true uses LongOrdersByContract and LongRecordDirectory, false
            // uses FinishedOrders and PendingNoteC. If there is no entry for a, the method returns
            // before the file is touched.
            if (b)
            {
                if (!LongOrdersByContract.ContainsKey(a))
                    return;
                path = LongRecordDirectory + a + "_Order.ini";
                list = LongOrdersByContract[a];
            }
            else
            {
                if (!FinishedOrders.ContainsKey(a))
                    return;
                path = PendingNoteC + a + "_Order.ini";
                list = FinishedOrders[a];
            }
            // The file is emptied before writing, so sections left over from a longer earlier list
            // disappear; an empty list leaves the file empty.
            FileUtil.ClearTextFile(path); // 清除.ini配置文件所有数据
            int b2 = 0;
            // The orders are copied into lists first, and the writes run over that copy instead of
            // the stored list.
            List<Order> lists = new List<Order>();
            foreach (Order Order in list)
                lists.Add(Order);
            foreach (Order Order in lists)
            {
                // Each order becomes section b2 = 0, 1, 2 and so on with no gaps, which
                // UpdateAccountProfit's reader needs to find the end.
                FileUtil.WriteIniValue(path, b2.ToString(), "Ref", Order.refID.ToString());
                // SysID, FrontID and SessionID are written only for the FinishedOrders store.
                if (!b)
                {
                    FileUtil.WriteIniValue(path, b2.ToString(), "SysID", Order.sysID);
                    FileUtil.WriteIniValue(path, b2.ToString(), "FrontID", Order.frontID.ToString());
                    FileUtil.WriteIniValue(path, b2.ToString(), "SessionID", Order.sessionID.ToString());
                }
                FileUtil.WriteIniValue(path, b2.ToString(), "Direction", Order.Direction.ToString());
                FileUtil.WriteIniValue(path, b2.ToString(), "Type", Order.OrderType.ToString());
                FileUtil.WriteIniValue(path, b2.ToString(), "Price", Order.Price.ToString());
                FileUtil.WriteIniValue(path, b2.ToString(), "UnfilledLot", Order.Unfilled.ToString());
                b2++;
            }
            // The order time is recorded only outside backtests and only if at least one order was
            // written. It goes under the ResolveAlias name, the same section UpdateAccountProfit
            // reads for each planned code.
            if (!IsBacktest && b2 > 0)
            {
                // 记录委托时间
                string str = FileUtil.ResolveAlias(a);
                // The values of Common.NumberHelper.GetErrorCode and ReadDefaultValue are stored
                // as OrderRecordDate and OrderRecordTime; UpdateAccountProfit parses them as an
                // int date and a double time below 240000.
                FileUtil.WriteIniValue(OrderRecordPath, str, "OrderRecordDate", Common.NumberHelper.GetErrorCode().ToString());
                FileUtil.WriteIniValue(OrderRecordPath, str, "OrderRecordTime", Common.NumberHelper.ReadDefaultValue().ToString());
            }
        }

        // 保存持仓
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SavePositions(string a, bool b)
        {
            string path;
            Dictionary<string, List<Position>> k1, k2;
            // b true writes LongPositions2 and then LongYesterdayPositions into
            // LongRecordDirectory; false writes LongPositions and then PositionsByAccount into
            // PendingNoteC.
            if (b)
            {
                path = LongRecordDirectory + a + "_Position.ini";
                k1 = LongPositions2;
                k2 = LongYesterdayPositions;
            }
            else
            {
                path = PendingNoteC + a + "_Position.ini";
                k1 = LongPositions;
                k2 = PositionsByAccount;
            }
            // Unlike in SaveOrders, the file is cleared even when a has no entry in either
            // dictionary, which leaves an empty file.
            FileUtil.ClearTextFile(path); // 清除.ini配置文件所有数据
            // b2 is shared by both loops, so section numbers continue without a gap. Two k1
            // entries and one k2 entry give sections 0 and 1 with Direction 1 and section 2 with
            // Direction -1.
            int b2 = 0;
            // 保存多头持仓
            if (k1.ContainsKey(a))
            {
                List<Position> lists = new List<Position>();
                foreach (Position lot in k1[a])
                    lists.Add(lot);
                foreach (Position lot in lists)
                {
                    FileUtil.WriteIniValue(path, b2.ToString(), "TradingDay", lot.day.ToString());
                    FileUtil.WriteIniValue(path, b2.ToString(), "Price", lot.AveragePrice.ToString());
                    FileUtil.WriteIniValue(path, b2.ToString(), "Volume", lot.Volume.ToString());
                    FileUtil.WriteIniValue(path, b2.ToString(), "Direction", "1");
                    b2++;
                }
            }
            // 保存空头持仓
            if (k2.ContainsKey(a))
            {
                List<Position> lists = new List<Position>();
                foreach (Position lot in k2[a])
                    lists.Add(lot);
                foreach (Position lot in lists)
                {
                    FileUtil.WriteIniValue(path, b2.ToString(), "TradingDay", lot.day.ToString());
                    FileUtil.WriteIniValue(path, b2.ToString(), "Price", lot.AveragePrice.ToString());
                    FileUtil.WriteIniValue(path, b2.ToString(), "Volume", lot.Volume.ToString());
                    FileUtil.WriteIniValue(path, b2.ToString(), "Direction", "-1");
                    b2++;
                }
            }
        }

        /// <summary>
        /// Increments the Ref counter stored under Order in AccountFile and returns the new value.
        /// A missing or unreadable value counts as 3, so the first ref is "4". The counter is kept
        /// only in the file, so each call reads it and writes it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NextOrderRef()
        {
            int a = 3;
            try
            {
                a = int.Parse(FileUtil.ReadIniValue(AccountFile, "Order", "Ref"));
            }
            catch { }
            a++;
            string b = a.ToString();
            FileUtil.WriteIniValue(AccountFile, "Order", "Ref", b);
            return b;
        }

        /// <summary>
        /// Uses the same counter logic as NextOrderRef but keeps its counter in VirtualAccountFile,
        /// so the two sequences advance independently; its first ref is also "4".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string NextBackupOrderRef()
        {
            int a = 3;
            try
            {
                a = int.Parse(FileUtil.ReadIniValue(VirtualAccountFile, "Order", "Ref"));
            }
            catch { }
            a++;
            string b = a.ToString();
            FileUtil.WriteIniValue(VirtualAccountFile, "Order", "Ref", b);
            return b;
        }

        // 用户按买或卖键
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PlaceOrder(int a, int b, bool d)
        {
            // Without a login, a message goes to whichever of the chart or login form is active
            // and nothing else changes; virtual orders are not cleared either.
            if (!IndicatorCalculator.IsConnected) // 是否已登录
            {
                if (IsChartFormActive)
                    UiInvoker.Invoke(CTPUI.FormChart.reportCallback, "尚未登录，无法下单");
                else if (IsLoginFormActive)
                    UiInvoker.Invoke(CTPUI.FormLogin.reportCallback, "尚未登录，无法下单");
                return;
            }

            // The sign of b gives the side: positive buys, negative sells, and zero does nothing.
            // b itself is passed on to SubmitOpenOrders.
            if (b == 0)
                return;

            string str1 = ContractNames[a];
            if (string.IsNullOrEmpty(str1))
                return;

            string str2 = InstrumentCodes[a];
            // Virtual pending orders are cleared before the quote check, so they are gone even
            // when the order is then refused for lack of quotes.
            bool bl = ClearVirtualOrders(a, str2); // 撤销虚挂单

            double d1 = AskPrice[str2];
            double d2 = BidPrice[str2];
            double d3 = UpperLimitPrice[str2];
            double d4 = LowerLimitPrice[str2];
            // A zero ask is replaced by the upper limit; a zero bid is replaced by the lower limit
            // only when the ask is non-zero. Ask and bid are only checked here, because the price
            // below comes from the limits or from LiquidityValues.
            if (d1 == 0)
                d1 = d3;
            else if (d2 == 0)
                d2 = d4;
            // The order is refused when either limit is not positive, a quote is negative or
            // UnitSize is not positive; the UnitSize test also keeps the divisions below off zero.
            if (d3 <= 0 || d4 <= 0 || d1 < 0 || d2 < 0 || UnitSize[str2] <= 0)
            {
                if (IsChartFormActive)
                    UiInvoker.Invoke(CTPUI.FormChart.reportCallback, "尚未收到" + str1 + "的行情，或不在开盘时间，无法下单");
                else if (IsLoginFormActive)
                    UiInvoker.Invoke(CTPUI.FormLogin.reportCallback, "尚未收到" + str1 + "的行情，或不在开盘时间，无法下单");
                return;
            }
            string str3 = "买";
            if (b < 0)
                str3 = "卖";

            // 计算一笔委托量
            int a1;
            // With IsAltLayout, with d set, or with no positive LiquidityValues, a buy is priced
            // at the upper limit and a sell at the lower limit; otherwise LiquidityValues is
            // clamped into the range from lower to upper. Convert.ToInt32 turns the price into
            // UnitSize steps, rounding to nearest and ties to even: 4050 with UnitSize 2 gives
            // 2025, and 4051 gives 2025.5, which becomes 2026.
            if (IsAltLayout[str2] || d || LiquidityValues[str2] <= 0)
            {
                if (b > 0)
                    a1 = Convert.ToInt32(d3 / UnitSize[str2]);
                else
                    a1 = Convert.ToInt32(d4 / UnitSize[str2]);
            }
            else
            {
                double d5 = LiquidityValues[str2];
                if (d5 > d3)
                    d5 = d3;
                else if (d5 < d4)
                    d5 = d4;
                a1 = Convert.ToInt32(d5 / UnitSize[str2]);
            }

            LogOrder(str2 + str3 + "开 -------------------");
            // The lot count comes from DealSizes for the instrument, and the price goes in as the
            // step count a1.
            SubmitOpenOrders(str1, str2, b, DealSizes[str2], a1);

            // The symbol is refreshed only if a virtual order was cleared.
            if (bl)
                RefreshSymbol(a);
        }

        // 反手或平仓
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReversePosition(int a, string b, bool d)
        {
            if (!IndicatorCalculator.IsConnected) // 是否已登录
            {
                if (IsChartFormActive)
                    UiInvoker.Invoke(CTPUI.FormChart.reportCallback, "尚未登录，无法下单");
                else if (IsLoginFormActive)
                    UiInvoker.Invoke(CTPUI.FormLogin.reportCallback, "尚未登录，无法下单");
                return;
            }

            string str1 = ContractNames[a];
            if (string.IsNullOrEmpty(str1))
                return;

            string str2 = InstrumentCodes[a];
            bool bl = ClearVirtualOrders(a, str2); // 撤销虚挂单

            // The order differs from PlaceOrder: here d1 and d2 are the upper and lower limits,
            // and d3 and d4 are the ask and bid.
            double d1 = UpperLimitPrice[str2];
            double d2 = LowerLimitPrice[str2];
            double d3 = AskPrice[str2];
            double d4 = BidPrice[str2];
            if (d3 == 0)
                d3 = d1;
            else if (d4 == 0)
                d4 = d2;
            if (d1 <= 0 || d2 <= 0 || d3 < 0 || d4 < 0 || UnitSize[str2] <= 0)
            {
                if (IsChartFormActive)
                    UiInvoker.Invoke(CTPUI.FormChart.reportCallback, "尚未收到" + str1 + "的行情，或不在开盘时间，无法下单");
                else if (IsLoginFormActive)
                    UiInvoker.Invoke(CTPUI.FormLogin.reportCallback, "尚未收到" + str1 + "的行情，或不在开盘时间，无法下单");
                return;
            }

            int a1, a2;
            // a2 is the volume closed with direction 1 and a1 the volume closed with direction -1.
            // With AutoQuotaEnabled they come from CloseBuyVolume and CloseSellVolume, otherwise
            // from BuyVolume and LongPosition.
            if (AutoQuotaEnabled[str2])
            {
                a1 = CloseSellVolume[str2];
                a2 = CloseBuyVolume[str2];
            }
            else
            {
                a1 = LongPosition[str2];
                a2 = BuyVolume[str2];
            }

            // 计算一笔委托量
            int a3;
            bool bl2 = false;

            // When both volumes are positive, both sides run in one call, each logged and priced
            // on its own; when neither is positive, nothing is sent.
            if (a2 > 0)
            {
                LogOrder(str2 + b + " -------------------");
                // The direction 1 side is priced at the upper limit, or at LiquidityValues clamped
                // into the limit range, counted in UnitSize steps as in PlaceOrder.
                if (IsAltLayout[str2] || d || LiquidityValues[str2] <= 0)
                {
                    a3 = Convert.ToInt32(d1 / UnitSize[str2]);
                }
                else
                {
                    double d5 = LiquidityValues[str2];
                    if (d5 > d1)
                        d5 = d1;
                    else if (d5 < d2)
                        d5 = d2;
                    a3 = Convert.ToInt32(d5 / UnitSize[str2]);
                }
                // Resetting a non-zero CoverPrice counts as a local change, so the symbol is
                // refreshed at the end even when no virtual order was cleared.
                if (CoverPrice[str2] != 0)
                {
                    CoverPrice[str2] = 0;
                    bl2 = true;
                }
                SubmitCloseOrders(str1, str2, 1, a2, a3);
                // Only the exact string "反" reverses: after the close, DealSizes lots are opened
                // in direction 1 at the same step price. Any other b only closes and appears in
                // the log text.
                if (b.Equals("反"))
                    SubmitOpenOrders(str1, str2, 1, DealSizes[str2], a3); // 反手则立刻开仓
            }
            if (a1 > 0)
            {
                LogOrder(str2 + b + " -------------------");
                // The direction -1 side is priced at the lower limit, or at LiquidityValues
                // clamped the same way.
                if (IsAltLayout[str2] || d || LiquidityValues[str2] <= 0)
                {
                    a3 = Convert.ToInt32(d2 / UnitSize[str2]);
                }
                else
                {
                    double d5 = LiquidityValues[str2];
                    if (d5 > d1)
                        d5 = d1;
                    else if (d5 < d2)
                        d5 = d2;
                    a3 = Convert.ToInt32(d5 / UnitSize[str2]);
                }
                // CashValues plays for this side the role that CoverPrice plays for direction 1.
                if (CashValues[str2] != 0)
                {
                    CashValues[str2] = 0;
                    bl2 = true;
                }
                SubmitCloseOrders(str1, str2, -1, a1, a3);
                if (b.Equals("反"))
                    SubmitOpenOrders(str1, str2, -1, DealSizes[str2], a3); // 反手则立刻开仓
            }

            if (bl || bl2)
                RefreshSymbol(a);
        }

        // 用户按撤键
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CancelOrders(int a)
        {
            // Without a login, the method returns false after reporting to the active form.
            if (!IndicatorCalculator.IsConnected) // 是否已登录
            {
                if (IsChartFormActive)
                    UiInvoker.Invoke(CTPUI.FormChart.reportCallback, "尚未登录，无法撤单");
                else if (IsLoginFormActive)
                    UiInvoker.Invoke(CTPUI.FormLogin.reportCallback, "尚未登录，无法撤单");
                return false;
            }

            string str1 = ContractNames[a];
            if (string.IsNullOrEmpty(str1))
                return false;

            string str2 = InstrumentCodes[a];
            bool bl = ClearVirtualOrders(a, str2); // 撤销虚挂单

            Dictionary<string, List<Order>> k;
            // This uses the same two stores SaveOrders writes, but looked up by the contract name
            // str1, not the instrument code. AutoQuotaEnabled picks LongOrdersByContract,
            // otherwise FinishedOrders.
            if (AutoQuotaEnabled[str2])
                k = LongOrdersByContract;
            else
                k = FinishedOrders;
            // When pending orders exist, the method returns false. Only when there are none does
            // it return whether ClearVirtualOrders removed a virtual order.
            if (k.ContainsKey(str1) && k[str1].Count > 0)
            {
                List<string> lists1 = new List<string>();
                List<string> lists2 = new List<string>();
                List<int> lists3 = new List<int>();
                List<int> lists4 = new List<int>(); // 撤单需被指定的4要素
                // The ref, SysID, FrontID and SessionID of every order are copied out and each
                // order is logged, so the calls below run over these lists and not over k[str1].
                foreach (Order Order in k[str1])
                {
                    lists1.Add(Order.refID.ToString());
                    lists2.Add(Order.sysID);
                    lists3.Add(Order.frontID);
                    lists4.Add(Order.sessionID);
                    LogOrder(str2 + "人工报撤No." + Order.refID.ToString() + " -------------------");
                }

                int a1 = lists1.Count;
                // OnCancelSucceeded is called once per ref, and only when AutoQuotaEnabled; with
                // the FinishedOrders store, the cancel only produces the log lines above.
                if (a1 > 0)
                    for (int i = 0; i < a1; i++)
                        if (AutoQuotaEnabled[str2])
                            OnCancelSucceeded(str1, str2, lists1[i]);
                return false;
            }
            return bl;
        }

        // 撤虚挂单
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ClearVirtualOrders(int a, string b)
        {
            // a is not used and b is the instrument code. A value above 0 in BarIndexes or
            // SegmentIndexes marks a virtual buy or sell order, and each such value is reset to 0.
            bool bl = false;

            if (BarIndexes[b] > 0) // 撤虚挂买单
            {
                bl = true;
                BarIndexes[b] = 0;
                LogOrder(b + "撤虚挂买单 -------------------\r\nftMsB[" + b + "] = 0");
            }
            if (SegmentIndexes[b] > 0) // 撤虚挂卖单
            {
                bl = true;
                SegmentIndexes[b] = 0;
                LogOrder(b + "撤虚挂卖单 -------------------\r\nftMsS[" + b + "] = 0");
            }

            // Returns true when at least one value was reset. PlaceOrder and ReversePosition use
            // this to decide on RefreshSymbol, and CancelOrders returns it when there are no real
            // orders.
            return bl;
        }
    }
}
