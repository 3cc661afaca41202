/*
 * Turns a strategy trigger into limit-price close and open orders, clears or toggles a key's
 * pending condition orders, and writes the program's lasting state to a log, INI files and CSV
 * files. The methods share static dictionaries keyed by an instrument string, and UI refreshes go
 * through UiInvoker callbacks on the chart and detail forms. PeriodicSave drives persistence: for
 * each of the first three slots it saves orders and positions and hands the newest bar and segment
 * to AppendBarCsv and AppendSegmentCsv, and then it writes the price ladder through
 * SaveLastPrices. LogState puts every log append behind one lock, and LogOrder writes to the same
 * log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using CTPUI;

namespace TechnicalIndicators
{
    internal partial class IndicatorCalculator
    {
        // 物理平仓
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ProcessTrigger(string a, int b)
        {
            // OrderFlags marks a key whose trigger has already been taken. The flag is set below,
            // before any order call, and is never cleared in this method, so a repeat call for the
            // same key returns here.
            if (OrderFlags[a])
            {
                return;
            }

            // 不可行的情况
            if (!IsConnected || UpperLimitPrice[a] <= 0 || LowerLimitPrice[a] <= 0 || DealSizes[a] <= 0)
            {
                return;
            }

            // The guard above ensures that c, the deal size, is positive and that both limit
            // prices are positive before any order is priced.
            int c = DealSizes[a];

            // 给等待交易打标记
            OrderFlags[a] = true;

            // The meaning of bs and bn depends on the branch. On the buy side, bn is the volume
            // passed to SubmitCloseOrders and bs is subtracted from c. On the sell side, the two
            // roles are swapped.
            int bs;
            int bn;

            // In auto-quota mode the two volumes come from the close-volume tables. Otherwise they
            // come from LongPosition and BuyVolume.
            if (AutoQuotaEnabled[a])
            {
                bs = CloseSellVolume[a];
                bn = CloseBuyVolume[a];
            }
            else
            {
                bs = LongPosition[a];
                bn = BuyVolume[a];
            }

            // A positive strategy position sends buy-side orders (direction 1) priced at the upper
            // limit. A negative one mirrors this with direction -1, the lower limit and bs/bn
            // swapped. A zero position only closes.
            if (StrategyPosition[a] > 0)
            {
                if (bn > 0)
                {
                    if (bs > 0)
                    {
                        // When bs already covers the whole deal size c, the job goes to
                        // ReversePosition as a close and nothing is submitted here.
                        if (bs >= c)
                        {
                            // 买平
                            ReversePosition(b, "平", true);
                            return;
                        }
                        // c is cut to the lots still to open. With a deal size of 5 and bs of 2, c
                        // becomes 3, so bn lots are closed and then 3 are opened.
                        c -= bs;
                        // The limit price is expressed in UnitSize steps, and Convert.ToInt32
                        // rounds to the nearest integer: an upper limit of 3850 with a UnitSize of
                        // 0.5 gives dt = 7700.
                        int dt = Convert.ToInt32(UpperLimitPrice[a] / UnitSize[a]);
                        LogOrder(a + "程序化买平" + bn + "手于涨停价 -------------------");
                        // 先平后开
                        SubmitCloseOrders(ContractCodes[a], a, 1, bn, dt);
                        // The open order is sent after the close order, with the same dt and the
                        // reduced c.
                        LogOrder(a + "程序化买开" + c + "手于涨停价 -------------------");
                        SubmitOpenOrders(ContractCodes[a], a, 1, c, dt);
                    }
                    else
                    {
                        // 买反
                        ReversePosition(b, "反", true);
                        return;
                    }
                }
                else
                {
                    // When bn is zero, an order is sent only if bs is below c. If bs is equal to
                    // or above c, the method ends with only OrderFlags set.
                    if (bs < c)
                    {
                        if (bs > 0)
                        {
                            // Only the shortfall is opened at the upper limit. For example, c of 5
                            // with bs of 4 opens 1 lot.
                            c -= bs;
                            int dt = Convert.ToInt32(UpperLimitPrice[a] / UnitSize[a]);
                            LogOrder(a + "程序化买开" + c + "手于涨停价 -------------------");
                            SubmitOpenOrders(ContractCodes[a], a, 1, c, dt);
                        }
                        else
                        {
                            // When both volumes are zero, the full order goes to PlaceOrder in the
                            // buy direction.
                            PlaceOrder(b, 1, true);
                            return;
                        }
                    }
                }
            }
            else if (StrategyPosition[a] < 0)
            {
                // This is the sell mirror of the branch above. bs is the volume closed, bn is
                // subtracted from c, and prices use the lower limit.
                if (bs > 0)
                {
                    if (bn > 0)
                    {
                        if (bn >= c)
                        {
                            ReversePosition(b, "平", true);
                            return;
                        }
                        // This is the same arithmetic as the buy side. A deal size of 5 with bn of
                        // 2 closes bs lots and then opens 3 at the lower limit.
                        c -= bn;
                        int dt = Convert.ToInt32(LowerLimitPrice[a] / UnitSize[a]);
                        LogOrder(a + "程序化卖平" + bs + "手于跌停价 -------------------");
                        SubmitCloseOrders(ContractCodes[a], a, -1, bs, dt);
                        LogOrder(a + "程序化卖开" + c + "手于跌停价 -------------------");
                        SubmitOpenOrders(ContractCodes[a], a, -1, c, dt);
                    }
                    else
                    {
                        ReversePosition(b, "反", true);
                        return;
                    }
                }
                else
                {
                    // When bs is zero, a sell is sent only if bn is below c. Only the shortfall is
                    // opened, or the full order is sent through PlaceOrder when bn is also zero.
                    if (bn < c)
                    {
                        if (bn > 0)
                        {
                            c -= bn;
                            int dt = Convert.ToInt32(LowerLimitPrice[a] / UnitSize[a]);
                            LogOrder(a + "程序化卖开" + c + "手于跌停价 -------------------");
                            SubmitOpenOrders(ContractCodes[a], a, -1, c, dt);
                        }
                        else
                        {
                            PlaceOrder(b, -1, true);
                            return;
                        }
                    }
                }
            }
            else
            {
                // With a flat strategy position, any volume left on either side is closed through
                // ReversePosition. Nothing is sent when both volumes are zero.
                if (bs > 0 || bn > 0)
                {
                    ReversePosition(b, "平", true);
                }
            }
        }

        // 物理取消
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ClearConditionOrders(string a, int b)
        {
            // Clears the pending condition order on one side of key a: b > 0 targets the buy side
            // and b < 0 the sell side. b == 0 clears nothing and returns false. The result is true
            // only when the chosen side had an active trigger, and only then is the chart's
            // trigger report refreshed.
            bool c = false;
            // The exchange index is looked up up front and is used only as the argument of the
            // chart refresh callback.
            int dt = App.Config.FileUtil.FindExchangeIndex(a);
            // 有买条件单
            if (b > 0 && BuyTrigger[a] > 0)
            {
                // 清除买条件单
                BuyTrigger[a] = 0;
                LogState(a + "清除买条件单 -------------------\r\ndynTriMsB[" + a + "] = 0");
                // CoverPrice is reset only when cover lots were pending. CoverLots and BuyLots are
                // zeroed either way.
                if (CoverLots[a] > 0)
                {
                    CoverPrice[a] = 0;
                }
                CoverLots[a] = 0;
                BuyLots[a] = 0;
                LogState("dynCoverLot[" + a + "] = 0\r\ndynBuyLot[" + a + "] = 0");
                // 有积压
                if (CoverWaiting[a])
                {
                    // Each backlog flag is cleared and logged only if it was set, so the log shows
                    // which ones were actually active.
                    CoverWaiting[a] = false;
                    LogState("coverWaiting[" + a + "] = false");
                }
                if (BuyWaiting[a])
                {
                    BuyWaiting[a] = false;
                    LogState("buyWaiting[" + a + "] = false");
                }
                LogState("coverPackage[" + a + "].lastOrderMs = 0\r\nbuyPackage[" + a + "].lastOrderMs = 0");
                c = true;
            }
            else if (b < 0 && CloseBarIndexes[a] > 0)
            {
                // 清除卖条件单
                CloseBarIndexes[a] = 0;
                LogState(a + "清除卖条件单 -------------------\r\ndynTriMsS[" + a + "] = 0");
                // CashValues is reset only when RoundCounts was positive, which mirrors the
                // CoverPrice rule on the buy side.
                if (RoundCounts[a] > 0)
                {
                    CashValues[a] = 0;
                }
                RoundCounts[a] = 0;
                ShortLots[a] = 0;
                LogState("dynSellLot[" + a + "] = 0\r\ndynShortLot[" + a + "] = 0");
                // 有积压
                if (SellWaiting[a])
                {
                    SellWaiting[a] = false;
                    LogState("sellWaiting[" + a + "] = false");
                }
                if (ShortWaiting[a])
                {
                    ShortWaiting[a] = false;
                    LogState("shortWaiting[" + a + "] = false");
                }
                LogState("sellPackage[" + a + "].lastOrderMs = 1000000\r\nshortPackage[" + a + "].lastOrderMs = 1000000");
                c = true;
            }
            if (c)
            {
                UiInvoker.Invoke(FormChart.updateTriggerReportCallback, dt);
            }
            return c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool SendOrder(int a, int b, double c)
        {
            // Reports only whether CalcCrossingCount returned a non-zero value for slot a with
            // parameters b and c. Nothing else is sent or changed here.
            string str = InstrumentCodes[a];
            // qq is true only when BarCounts2 has a positive entry for the instrument. A missing
            // entry gives false rather than throwing.
            bool qq = BarCounts2.ContainsKey(str) && BarCounts2[str] > 0;
            // The bar period string gets a trailing NUL, so the callee receives a terminated char
            // buffer.
            int result = CalcCrossingCount(a, b, c, (BarPeriods[str] + "\0").ToCharArray(), qq);
            if (result == 0)
            {
                return false;
            }
            return true;
        }

        // 反手
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ToggleReverse(int a, string b)
        {
            // Flips AllowReopen for key b and keeps the pending reverse lots in step with it.
            // Turning it on sets BuyLots or ShortLots to the deal size on each side whose trigger
            // is active with cover or round lots. Turning it off zeroes them. Returns true when
            // either side's lots were written.
            bool flag5 = false;
            int dt;

            if (!AllowReopen[b])
            {
                AllowReopen[b] = true;
                LogState("withBackhand[" + b + "] = true");
                // Here dt holds a lot count, the deal size, not a price.
                dt = DealSizes[b];

                // Buy-side reverse lots are set only while a buy trigger is pending with cover
                // lots. The sell side follows the same rule with CloseBarIndexes and RoundCounts.
                if (BuyTrigger[b] > 0 && CoverLots[b] > 0)
                {
                    // 增加反手单
                    BuyLots[b] = dt;
                    LogState("dynBuyLot[" + b + "] = " + dt);
                    flag5 = true;
                }
                if (CloseBarIndexes[b] > 0 && RoundCounts[b] > 0)
                {
                    ShortLots[b] = dt;
                    LogState("dynShortLot[" + b + "] = " + dt);
                    flag5 = true;
                }
            }
            // 关闭反手
            else
            {
                AllowReopen[b] = false;
                LogState("withBackhand[" + b + "] = false");
                // Lots are zeroed only on a side that currently holds reverse lots, so a side
                // already at 0 does not make the result true.
                if (BuyTrigger[b] > 0 && CoverLots[b] > 0 && BuyLots[b] > 0)
                {
                    BuyLots[b] = 0;
                    LogState("dynBuyLot[" + b + "] = 0");
                    flag5 = true;
                }
                if (CloseBarIndexes[b] > 0 && RoundCounts[b] > 0 && ShortLots[b] > 0)
                {
                    ShortLots[b] = 0;
                    LogState("dynShortLot[" + b + "] = 0");
                    flag5 = true;
                }
            }

            // The backhand image is refreshed with slot a on every call. The detail form is
            // refreshed only when it is visible and b is the first instrument.
            UiInvoker.Invoke(FormChart.updateBackhandImageCallback, a);
            if (DetailVisible && b.Equals(FirstInstrumentCode))
            {
                UiInvoker.Invoke(FormDetail.updateBackhandCallback);
            }

            // The trigger report is redrawn only when some lot value was written above.
            if (flag5)
            {
                UiInvoker.Invoke(FormChart.updateTriggerReportCallback, a);
            }

            return flag5;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool SendOrderWithSchedule(int a, int b, double c)
        {
            // Follows the same pattern as SendOrder, but calls CalcSignalRank with the
            // instrument's contract year, batch count and the trading session's wkBegin and wkEnd.
            // Any non-zero result counts as true.
            string str = InstrumentCodes[a];
            bool qq = BarCounts2.ContainsKey(str) && BarCounts2[str] > 0;
            // BarPeriods, ContractYear, BatchCounts and TradeSessions are indexed with no presence
            // check, so the instrument must already have an entry in each.
            int result = CalcSignalRank(a, b, c, (BarPeriods[str] + "\0").ToCharArray(), qq, ContractYear[str], BatchCounts[str], TradeSessions[str].wkBegin, TradeSessions[str].wkEnd);
            if (result == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A single lock object is shared by every LogState caller, so appends to LogFile never
        /// overlap.
        /// </summary>
        static readonly object logLock = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogState(string a)
        {
            // Many threads log; the lock keeps one line from interleaving with another.
            lock (logLock)
            {
                // Each line is prefixed with local time to the millisecond, followed by a space.
                App.Config.FileUtil.AppendLine(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ") + a);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LogOrder(string a)
        {
            // Order messages go to the same log file under the same lock as state messages.
            LogState(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static string ReadComputerName()
        {
            try
            {
                // FillNativeText writes into a buffer with a capacity of 255 characters. Any
                // exception from the call gives an empty string instead of propagating.
                StringBuilder stringBuilder = new StringBuilder(255);
                FillNativeText(stringBuilder);
                return stringBuilder.ToString();
            }
            catch
            {
                return "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] ReadIntTriple(string a, string b)
        {
            // Each slot defaults to -1. Callers see -1 for a missing key, for a value without a
            // comma, or for a part that fails to parse.
            int mSN = -1;
            int mSN2 = -1;
            int mSN3 = -1;
            string text = App.Config.FileUtil.ReadIniValue(ProductInfoFile, a, b);
            // A value with no comma counts as absent even if it holds a number. "7" gives
            // [-1,-1,-1], while "12,x,7" gives [12,-1,7], and parts after the third are ignored.
            if (!string.IsNullOrEmpty(text) && text.Contains(","))
            {
                string[] array = text.Split(new char[]{
                ','
            });
                int num = array.Length;
                if (num > 0)
                {
                    // Each part is parsed in its own try block, so one bad part does not discard
                    // the others.
                    try
                    {
                        mSN = int.Parse(array[0]);
                    }
                    catch
                    {
                    }
                    if (num > 1)
                    {
                        try
                        {
                            mSN2 = int.Parse(array[1]);
                        }
                        catch
                        {
                        }
                        if (num > 2)
                        {
                            try
                            {
                                mSN3 = int.Parse(array[2]);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            return new int[]{
            mSN,
            mSN2,
            mSN3
        };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PeriodicSave()
        {
            // In backtest mode, the random date and time values are written to the virtual account
            // file before anything else.
            if (IsBacktest)
            {
                App.Config.FileUtil.WriteIniValue(VirtualAccountFile, "Account", "RandomDate", RandomDateValue.ToString());
                App.Config.FileUtil.WriteIniValue(VirtualAccountFile, "Account", "RandomTime", RandomTimeValue.ToString());
            }

            // Only the first three slots are processed. InstrumentCodes[i] keys the per-instrument
            // dictionaries, while ContractNames[i] names the files and is passed to SaveOrders and
            // SavePositions. An empty contract name skips the slot.
            for (int i = 0; i < 3; i++)
            {
                string mSN = InstrumentCodes[i];
                string mSN2 = ContractNames[i];

                if (!string.IsNullOrEmpty(mSN2) && IsConnected)
                {
                    // The AutoQuotaEnabled flag is forwarded as the second argument to both save
                    // calls.
                    if (AutoQuotaEnabled[mSN])
                    {
                        SaveOrders(mSN2, true);
                        SavePositions(mSN2, true);
                    }
                    else
                    {
                        SaveOrders(mSN2, false);
                        SavePositions(mSN2, false);
                    }
                }

                // 处理分时线
                if (!string.IsNullOrEmpty(mSN2) && IsAutoSave)
                {
                    // Outside backtest, the AverageValues entry is written as
                    // MainInstrumentPreOpenInt into the first of INI sections "0" to "2" whose
                    // ProductID matches the instrument. If none match, nothing is written.
                    if (!IsBacktest && AverageValues.ContainsKey(mSN))
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            if (!mSN.Equals(App.Config.FileUtil.ReadIniValue(ProductInfoFile, j.ToString(), "ProductID")))
                            {
                                continue;
                            }
                            App.Config.FileUtil.WriteIniValue(ProductInfoFile, j.ToString(), "MainInstrumentPreOpenInt", AverageValues[mSN].ToString());
                            break;
                        }
                    }

                    // 处理分时
                    if (BarSeries.ContainsKey(mSN))
                    {
                        // The file name joins the contract name and bar period: contract X with
                        // period 1 writes X_1.csv. Only the newest bar is passed on, and
                        // AppendBarCsv chooses the line count to replace.
                        string text = CsvDir + mSN2 + "_" + BarPeriods[mSN] + ".csv";
                        List<Bar> list = BarSeries[mSN];
                        if (list.Count > 0)
                        {
                            Bar m = list.Last<Bar>();
                            string text2 = m.date.ToString();
                            string text3 = m.time.ToString();
                            string text4 = m.Open.ToString();
                            string text5 = m.High.ToString();
                            string text6 = m.Low.ToString();
                            string text7 = m.Close.ToString();
                            string text8 = m.Volume.ToString();
                            string text9 = m.OpenInterest.ToString();
                            // The row holds date, time, open, high, low, close, volume and open
                            // interest, in that order.
                            string csvLine = text2 + "," + text3 + "," + text4 + "," + text5 + "," + text6 + "," + text7 + "," + text8 + "," + text9;
                            AppendBarCsv(text, csvLine, m.date, m.time);
                        }

                        // 处理分时线段
                        text = CsvDir + mSN2 + "_line.csv";
                        // SegmentHistory is read with the same key and no presence check, so it
                        // must have an entry whenever BarSeries does.
                        List<ChartSegment> list2 = SegmentHistory[mSN];
                        if (list2.Count > 0)
                        {
                            ChartSegment seg = list2.Last<ChartSegment>();
                            string text2 = seg.date.ToString();
                            string text3 = seg.time.ToString();
                            string text7 = seg.C.ToString();
                            string text8 = seg.V.ToString();
                            // A segment row carries only date, time, C and V.
                            string csvLine2 = text2 + "," + text3 + "," + text7 + "," + text8;
                            AppendSegmentCsv(text, csvLine2, seg.date, seg.time);
                        }
                    }
                }
            }

            // The price ladder is written once, after all slots, and only in live mode with
            // auto-save on.
            if (!IsBacktest && IsAutoSave)
            {
                SaveLastPrices();
            }

            if (IsSoundOn)
            {
                // The counter goes up by one per call while IsSoundOn is set, and is written back
                // as CrossUsedTimes.
                ActiveLegCount++;
                App.Config.FileUtil.WriteIniValue(AppIniFile, "Info", "CrossUsedTimes", ActiveLegCount.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveLastPrices()
        {
            // For each active product that has a contract code, writes a 20-level ask/bid ladder
            // and summary values to that contract's _lastPrices.ini.
            int count = ActiveProductIds.Count;
            int i = 0;
            while (i < count)
            {
                string mSN = ActiveProductIds[i];
                if (ContractCodes.ContainsKey(mSN))
                {
                    string[] array = new string[20];
                    string[] array2 = new string[20];
                    string[] array3 = new string[20];
                    string[] array4 = new string[20];
                    string str = ContractCodes[mSN];
                    double num = AskPrice[mSN];
                    double num2 = BidPrice[mSN];
                    // A negative ask or bid skips the product. Zero is allowed and makes every
                    // price on that side 0.
                    if (num >= 0 && num2 >= 0)
                    {
                        int num3 = AskVolume[mSN];
                        int num4 = BidVolume[mSN];
                        double num5 = UnitSize[mSN];
                        string fileName = IniDirectory + str + "_lastPrices.ini";
                        // Level j's ask is ask + j ticks and its bid is bid - j ticks, and a level
                        // past the upper or lower limit becomes 0. With ask 3850, a tick of 0.5
                        // and an upper limit of 3855, levels 0 to 10 run from 3850 to 3855, and
                        // level 11 (3855.5) becomes 0.
                        for (int j = 0; j < 20; j++)
                        {
                            double num6;
                            if (num == 0)
                            {
                                num6 = 0;
                            }
                            else
                            {
                                num6 = Common.NumberHelper.Add(num, Common.NumberHelper.Multiply(j, num5));
                            }
                            if (num6 > UpperLimitPrice[mSN])
                            {
                                num6 = 0;
                            }
                            double num7;
                            if (num2 == 0)
                            {
                                num7 = 0;
                            }
                            else
                            {
                                num7 = Common.NumberHelper.Subtract(num2, Common.NumberHelper.Multiply(j, num5));
                            }
                            if (num7 < LowerLimitPrice[mSN])
                            {
                                num7 = 0;
                            }
                            // Level 0 volumes come from the live quote. Deeper levels are read
                            // from _prices.ini, under the ask or bid section, keyed by the price's
                            // default ToString form. A zeroed price gets volume "0" without a
                            // lookup.
                            if (j == 0)
                            {
                                array3[j] = num3.ToString();
                                array4[j] = num4.ToString();
                            }
                            else
                            {
                                string path = IniDirectory + str + "_prices.ini";
                                if (num6 > 0)
                                {
                                    array3[j] = App.Config.FileUtil.ReadIniValue(path, "ask", num6.ToString());
                                }
                                else
                                {
                                    array3[j] = "0";
                                }
                                if (num7 > 0)
                                {
                                    array4[j] = App.Config.FileUtil.ReadIniValue(path, "bid", num7.ToString());
                                }
                                else
                                {
                                    array4[j] = "0";
                                }
                            }
                            // Positive prices are formatted by MatchDecimalPlaces against the tick
                            // size. Zero or negative levels are written as "0".
                            if (num6 <= 0)
                            {
                                array[j] = "0";
                            }
                            else
                            {
                                array[j] = Common.NumberHelper.MatchDecimalPlaces(num6, num5);
                            }
                            if (num7 <= 0)
                            {
                                array2[j] = "0";
                            }
                            else
                            {
                                array2[j] = Common.NumberHelper.MatchDecimalPlaces(num7, num5);
                            }
                            // Four keys are written per level, so each product takes 80 ladder
                            // writes plus six summary writes.
                            App.Config.FileUtil.WriteIniValue(fileName, "askP", j.ToString(), array[j]);
                            App.Config.FileUtil.WriteIniValue(fileName, "bidP", j.ToString(), array2[j]);
                            App.Config.FileUtil.WriteIniValue(fileName, "askV", j.ToString(), array3[j]);
                            App.Config.FileUtil.WriteIniValue(fileName, "bidV", j.ToString(), array4[j]);
                        }
                        // Close and open interest are taken from the last bar, so BarSeries must
                        // hold a non-empty list for the product, or Last throws.
                        App.Config.FileUtil.WriteIniValue(fileName, "other", "C", BarSeries[mSN].Last<Bar>().Close.ToString());
                        App.Config.FileUtil.WriteIniValue(fileName, "other", "upperLimit", UpperLimitPrice[mSN].ToString());
                        App.Config.FileUtil.WriteIniValue(fileName, "other", "lowerLimit", LowerLimitPrice[mSN].ToString());
                        App.Config.FileUtil.WriteIniValue(fileName, "other", "dayO", DayOpen[mSN].ToString());
                        App.Config.FileUtil.WriteIniValue(fileName, "other", "dayV", DayVolume[mSN].ToString());
                        App.Config.FileUtil.WriteIniValue(fileName, "other", "OI", BarSeries[mSN].Last<Bar>().OpenInterest.ToString());
                    }
                }
                i++;
            }
        }

        // csv文件写入
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AppendBarCsv(string a, string b, int d, double i)
        {
            // num is the count passed to ReplaceLastLines with the new row b, chosen from up to
            // two lines read from file a. A line is usable when its first field parses to a
            // positive int and its second to a value in [0, 240000).
            int num = 0;
            string[][] array = App.Config.FileUtil.ReadLastLines(a, 2, ',');
            int num2 = 0;
            double num3 = -1;
            int num4 = 0;
            double num5 = -1;
            // A null or empty read leaves nothing to compare against, so num stays 0.
            if (array != null && array.Length > 0)
            {
                int num6 = array.Length;
                bool flag = false;
                if (array[0].Length > 1)
                {
                    string text = array[0][0];
                    string text2 = array[0][1];
                    try
                    {
                        num2 = int.Parse(text);
                    }
                    catch
                    {
                    }
                    try
                    {
                        num3 = double.Parse(text2);
                    }
                    catch
                    {
                    }
                    // A parse failure leaves the defaults 0 and -1, and either default fails this
                    // test. A blank first field therefore marks the line unusable.
                    if (num2 <= 0 || num3 < 0 || num3 >= 240000)
                    {
                        flag = true;
                    }
                }
                else
                {
                    flag = true;
                }
                // An unusable first line decides on its own: num is 2 when two lines were read and
                // 1 otherwise, and the second line is never examined.
                if (flag)
                {
                    if (num6 > 1)
                    {
                        num = 2;
                    }
                    else
                    {
                        num = 1;
                    }
                }
                else if (num6 > 1)
                {
                    // With a usable first line and two lines read, the second line is checked the
                    // same way. If it is unusable, num is 1. Otherwise num is 2 when the first
                    // line's date and time equal d and i, 1 when the second line's do, and 0 when
                    // neither matches.
                    if (array[1].Length > 1)
                    {
                        string text3 = array[1][0];
                        string text4 = array[1][1];
                        try
                        {
                            num4 = int.Parse(text3);
                        }
                        catch
                        {
                        }
                        try
                        {
                            num5 = double.Parse(text4);
                        }
                        catch
                        {
                        }
                        if (num4 <= 0 || num5 < 0 || num5 >= 240000)
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        num = 1;
                    }
                    else if (num2 == d && num3 == i)
                    {
                        num = 2;
                    }
                    else if (num4 == d && num5 == i)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                }
                else if (num2 == d && num3 == i)
                {
                    // With one usable line, num is 1 when its date and time equal d and i, and 0
                    // otherwise.
                    num = 1;
                }
                else
                {
                    num = 0;
                }
                flag = false;
                if (num <= 0)
                {
                    string[] array2 = array[num6 - 1];
                    if (array2 != null)
                    {
                        int num7 = array2.Length;
                        if (num7 > 0)
                        {
                            string text5 = array2[num7 - 1];
                            char[] array3 = text5.ToCharArray();
                            int num8 = array3.Length;
                            if (num8 > 1)
                            {
                                byte b1 = (byte)array3[num8 - 2];
                                byte b2 = (byte)array3[num8 - 1];
                                if (b1 != 13 || b2 != 10)
                                {
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                            if (flag)
                            {
                                array[num6 - 1][num7 - 1] = text5 + "\r\n";
                            }
                        }
                    }
                }
            }
            else
            {
                num = 0;
            }
            // The row and num are handed over in every case, including num 0 for a missing or
            // empty file.
            App.Config.FileUtil.ReplaceLastLines(a, b, num);
        }

        // csv文件写入
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AppendSegmentCsv(string a, string b, int d, int i)
        {
            // Chooses num the same way as AppendBarCsv, but the time field is parsed with
            // int.Parse. A time with a fractional part therefore makes a line unusable: if two
            // lines are read and the first has such a time, num becomes 2.
            int num = 0;
            string[][] array = App.Config.FileUtil.ReadLastLines(a, 2, ',');
            int num2 = 0;
            int num3 = -1;
            int num4 = 0;
            int num5 = -1;
            if (array != null && array.Length > 0)
            {
                int num6 = array.Length;
                bool flag = false;
                if (array[0].Length > 1)
                {
                    string text = array[0][0];
                    string text2 = array[0][1];
                    try
                    {
                        num2 = int.Parse(text);
                    }
                    catch
                    {
                    }
                    try
                    {
                        num3 = int.Parse(text2);
                    }
                    catch
                    {
                    }
                    // Uses the same usability test as the bar file: a positive date and an integer
                    // time in [0, 240000).
                    if (num2 <= 0 || num3 < 0 || num3 >= 240000)
                    {
                        flag = true;
                    }
                }
                else
                {
                    flag = true;
                }
                if (flag)
                {
                    if (num6 > 1)
                    {
                        num = 2;
                    }
                    else
                    {
                        num = 1;
                    }
                }
                else if (num6 > 1)
                {
                    if (array[1].Length > 1)
                    {
                        string text3 = array[1][0];
                        string text4 = array[1][1];
                        try
                        {
                            num4 = int.Parse(text3);
                        }
                        catch
                        {
                        }
                        try
                        {
                            num5 = int.Parse(text4);
                        }
                        catch
                        {
                        }
                        if (num4 <= 0 || num5 < 0 || num5 >= 240000)
                        {
                            flag = true;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                    // An unusable second line gives 1. Otherwise a match on the first line gives
                    // 2, a match on the second gives 1, and no match gives 0.
                    if (flag)
                    {
                        num = 1;
                    }
                    else if (num2 == d && num3 == i)
                    {
                        num = 2;
                    }
                    else if (num4 == d && num5 == i)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = 0;
                    }
                }
                else if (num2 == d && num3 == i)
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }
                flag = false;
                if (num <= 0)
                {
                    string[] array2 = array[num6 - 1];
                    if (array2 != null)
                    {
                        int num7 = array2.Length;
                        if (num7 > 0)
                        {
                            string text5 = array2[num7 - 1];
                            char[] array3 = text5.ToCharArray();
                            int num8 = array3.Length;
                            if (num8 > 1)
                            {
                                byte b1 = (byte)array3[num8 - 2];
                                byte b2 = (byte)array3[num8 - 1];
                                if (b1 != 13 || b2 != 10)
                                {
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                            if (flag)
                            {
                                array[num6 - 1][num7 - 1] = text5 + "\r\n";
                            }
                        }
                    }
                }
            }
            else
            {
                num = 0;
            }
            // The segment row is passed with the num chosen above, in the same way as for bar
            // rows.
            App.Config.FileUtil.ReplaceLastLines(a, b, num);
        }
    }
}
