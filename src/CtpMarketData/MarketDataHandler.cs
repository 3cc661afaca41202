/*
 * Takes depth-of-market ticks from a native library through a registered callback, filters them,
 * settles on one main contract per product, and then updates the shared per-product trading state
 * kept in static dictionaries on IndicatorCalculator. A tick flows from the native callback into
 * HandleDepthMarketData, then OnDepthMarketData, which rejects the first tick, stale trading days,
 * large clock gaps and inactive products, and spends the first ten ticks of a product choosing its
 * main contract. Accepted main-contract ticks go on to ProcessPriceUpdate. That method refreshes
 * the book and price extremes, steps the trailing ladders, runs a reversal strategy, moves
 * trailing stop triggers and simulates fills of resting orders. It then writes a price snapshot,
 * builds bars and asks the forms to redraw. Every form update goes through UiHostLabel.Invoke, so
 * that label has to be assigned before ticks arrive while any form flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CtpMarketData
{
    /// <summary>
    /// Has only static members: one process-wide handler whose state all lives in
    /// IndicatorCalculator dictionaries keyed by product id, and in the three-slot panel arrays.
    /// </summary>
    internal class MarketDataHandler
    {
        /// <summary>
        /// Marshalled by field position from the native record, so the order, types and fixed
        /// string sizes here must match the native layout exactly. Moving or retyping one field
        /// shifts every field after it.
        /// </summary>
        public struct DepthMarketDataRecord
        {
            /// <summary>
            /// ByValTStr reads a fixed inline character buffer and stops at the first terminator,
            /// so SizeConst counts the terminator as well as the text.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string TradingDay;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
            public string InstrumentId;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string ExchangeId;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
            public string ExchangeInstrumentId;

            /// <summary>
            /// These numeric fields are read only by their position in the native record. Removing
            /// an unused-looking one would misalign everything that follows it.
            /// </summary>
            public double Turnover;
            public double PreClosePrice;
            public double BidPrice1;
            public double PreSettlementPrice;
            public double OpenPrice;
            public double OpenVolume;
            public double ReservedValue1;
            /// <summary>
            /// This and several later fields are int rather than double. That changes their size in
            /// the layout, so the int/double pattern must be kept exactly as it is.
            /// </summary>
            public int OpenInterest;
            public double BidVolume1;
            public double SettlementPrice;
            public double HighestPrice;
            public double LowestPrice;
            public double UpperLimitPrice;
            public double LowerLimitPrice;
            public double ReservedValue2;
            public double ReservedValue3;

            /// <summary>
            /// Holds a time-of-day text that ParseUpdateTime later turns into a seconds value for
            /// the clock-gap check in OnDepthMarketData.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string UpdateTime;

            /// <summary>
            /// Carried in the layout but never read by HandleDepthMarketData, so ticks are not
            /// distinguished below one second here.
            /// </summary>
            public int UpdateMillisec;
            public double LastPrice;
            public int Volume;
            public double AskPrice1;
            public int AskVolume1;
            public double BidPrice2;
            public int BidVolume2;
            public double AskPrice2;
            public int AskVolume2;
            public double BidPrice3;
            public int BidVolume3;
            public double AskPrice3;
            public int AskVolume3;
            public double BidPrice4;
            public int BidVolume4;
            public double AskPrice4;
            public int AskVolume4;
            public double BidPrice5;
            public int BidVolume5;
            public double AskPrice5;
            public int AskVolume5;
            public double AveragePrice;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
            public string ActionDay;
        }

        /// <summary>
        /// Takes the record by ref, so the native side passes a pointer to its struct and the
        /// marshaller copies it into this managed layout for the duration of the call.
        /// </summary>
        public delegate void DepthMarketDataCallback(ref DepthMarketDataRecord data);

        /// <summary>
        /// Any UI control whose Invoke is used to run form callbacks synchronously on the thread
        /// that owns it, since ticks arrive on the native library's thread. It must exist and have
        /// a handle before a tick reaches a branch whose form flag is set.
        /// </summary>
        public static Label UiHostLabel;

        /// <summary>
        /// Native helper that takes a NUL-terminated character buffer. ParseUpdateTime appends the
        /// terminator before calling it.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F030")]
        private static extern int ConvertTimeToSeconds(char[] time);

        /// <summary>
        /// Native helper whose result OnDepthMarketData passes through GetAbsoluteInt before
        /// comparing it with 300 seconds.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F028")]
        private static extern int GetTimeDifference(int first, int second);

        /// <summary>
        /// Binds by the decorated export name with stdcall, so the delegate passed in must stay
        /// alive for as long as the native side may call it. RtnCallbackInstance exists for that
        /// purpose.
        /// </summary>
        [DllImport("CTP.dll", EntryPoint = "?registerOnRtnDepthMarketData@@YGXP6GHPAUCThostFtdcDepthMarketDataField@@@Z@Z", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterDepthMarketDataCallback(DepthMarketDataCallback callback);

        /// <summary>
        /// A static field keeps this delegate reachable for the life of the process, so the garbage
        /// collector cannot reclaim it while native code still holds the function pointer made from
        /// it. Register this instance rather than a fresh method-group conversion.
        /// </summary>
        public static DepthMarketDataCallback RtnCallbackInstance = HandleDepthMarketData;

        /// <summary>
        /// Treats IndicatorCalculator.LogLines as the set of subscribed instrument ids, so a
        /// repeated call for the same id does nothing: no second log line and no second native
        /// subscribe.
        /// </summary>
        public static void SubscribeQuote(string instrumentId)
        {
            if (!TechnicalIndicators.IndicatorCalculator.LogLines.Contains(instrumentId))
            {
                TechnicalIndicators.IndicatorCalculator.LogOrder("订阅" + instrumentId + "的行情");
                TechnicalIndicators.IndicatorCalculator.LogLines.Add(instrumentId);
                // The id is added to LogLines before the native subscribe call. If that call
                // fails, the id still counts as subscribed and later calls will skip it.
                CtpBridge.CtpApi.SubscribeQuotes(instrumentId);
            }
        }

        /// <summary>
        /// Called from OnDepthMarketData whenever a tick belongs to a contract that is not the
        /// product's main contract. It drops the id from the subscribed set and from the login
        /// form's table.
        /// </summary>
        private static void UnsubscribeQuote(string instrumentId)
        {
            // The log line and the native unsubscribe happen even when the id was never in
            // LogLines, so unsubscribing an unknown id is not filtered out.
            TechnicalIndicators.IndicatorCalculator.LogOrder("退订" + instrumentId + "的行情");
            if (TechnicalIndicators.IndicatorCalculator.LogLines.Contains(instrumentId))
            {
                TechnicalIndicators.IndicatorCalculator.LogLines.Remove(instrumentId);
            }
            CtpBridge.CtpApi.UnsubscribeQuotes(instrumentId);
            // ChangedCodes tracks which instruments already have a row in the login form table.
            // The row is removed only while that form is active, but the id is dropped from
            // ChangedCodes either way, so a later tick would add a fresh row.
            if (TechnicalIndicators.IndicatorCalculator.ChangedCodes.Contains(instrumentId))
            {
                if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
                {
                    // Invoke blocks this market-data thread until the UI thread has removed the
                    // row.
                    UiHostLabel.Invoke(CTPUI.FormLogin.removeLineCallback, instrumentId);
                }
                TechnicalIndicators.IndicatorCalculator.ChangedCodes.Remove(instrumentId);
            }
        }

        /// <summary>
        /// Returns 0 for null or empty text without calling native code. A zero time then usually
        /// fails the 300-second gap check unless the clock value is also near zero.
        /// </summary>
        private static int ParseUpdateTime(string time)
        {
            if (string.IsNullOrEmpty(time))
            {
                return 0;
            }
            // Appends a NUL because the native side reads until a terminator. ToCharArray gives
            // the marshaller a buffer it copies out with that NUL in place.
            return ConvertTimeToSeconds((time + "\0").ToCharArray());
        }

        /// <summary>
        /// Entry point for every tick, with the fields already split into arguments. It works as a
        /// chain of early returns: each filter that fails logs its reason and stops, and only ticks
        /// of a product's confirmed main contract reach ProcessPriceUpdate.
        /// </summary>
        public static void OnDepthMarketData(string instrumentId, string tradingDay, string actionDay, string updateTime, double askPrice, int askVolume, double bidPrice, int bidVolume, double lastPrice, int volume, double preOpenInterest, double openInterest, double upperLimit, double lowerLimit, double openPrice)
        {
            // DealCount counts every tick across all instruments. Checking it right after the
            // increment means the very first tick of the process is always dropped, whatever its
            // instrument.
            TechnicalIndicators.IndicatorCalculator.DealCount++;
            if (TechnicalIndicators.IndicatorCalculator.DealCount <= 1)
            {
                return;
            }
            // Maps the instrument id to a product id. Every later dictionary lookup is keyed by
            // that product id, so all contracts of one product share the same state.
            string productId = App.Config.FileUtil.ResolveAlias(instrumentId);
            string exchange = string.Empty;
            // A product missing from ProductLabels leaves exchange empty, which sends it down the
            // branch that uses CurrentDay.
            if (TechnicalIndicators.IndicatorCalculator.ProductLabels.ContainsKey(productId))
            {
                exchange = TechnicalIndicators.IndicatorCalculator.ProductLabels[productId];
            }
            int currentTradingDay = 0;
            int dataTradingDay = 0;
            // A trading day that does not parse leaves dataTradingDay at 0. For example, "" or
            // "abc" gives 0, which is below any positive current day, so such ticks are rejected
            // at the stale-day check below.
            try
            {
                dataTradingDay = int.Parse(tradingDay);
            }
            catch
            {
            }
            // For these two exchanges the current day is read from ErrorCount instead of
            // CurrentDay. The comparison below then uses whichever value this branch chose.
            if (exchange.Equals("CZCE") || exchange.Equals("CFFEX"))
            {
                currentTradingDay = TechnicalIndicators.IndicatorCalculator.ErrorCount;
            }
            else
            {
                try
                {
                    currentTradingDay = TechnicalIndicators.IndicatorCalculator.CurrentDay;
                }
                catch
                {
                }
            }
            // Only strictly older trading days are rejected. For example, data day 20 against
            // current day 21 returns, while an equal or later data day passes.
            if (dataTradingDay < currentTradingDay)
            {
                TechnicalIndicators.IndicatorCalculator.LogOrder(instrumentId + "行情到来 -------------------\r\ndataTradingDay为" + dataTradingDay + "，tradingDay为" + currentTradingDay + "，dataTradingDay小于tradingDay，故return");
                return;
            }
            // timeCode and nowTime are read once here and passed unchanged to ProcessNewBar, so
            // every part of one tick sees the same clock values.
            int dataTime = ParseUpdateTime(updateTime);
            int timeCode = Common.NumberHelper.GetErrorCode();
            double nowTime = Common.NumberHelper.ReadDefaultValue();
            // Rejects ticks whose update time is more than 300 seconds from nowTime, in either
            // direction, since the difference is made absolute. Exactly 300 still passes.
            if (Common.NumberHelper.GetAbsoluteInt(GetTimeDifference(dataTime, (int)nowTime)) > 300)
            {
                TechnicalIndicators.IndicatorCalculator.LogOrder(instrumentId + "行情到来 -------------------\r\ndataTime为" + dataTime + "，nowTime为" + nowTime + "，相差大于300秒，故return");
                return;
            }
            // ActiveProductIds limits processing to the products being worked on. Ticks of other
            // products are dropped before any main-contract bookkeeping.
            if (!TechnicalIndicators.IndicatorCalculator.ActiveProductIds.Contains(productId))
            {
                TechnicalIndicators.IndicatorCalculator.LogOrder(instrumentId + "行情到来 -------------------\r\n该品种不是正在操作的品种，故return");
                return;
            }
            // While AcceptFlags has no entry for the product, it is in its discovery phase. Every
            // contract of the product is watched, and the one with the largest preOpenInterest
            // value is kept as the main contract in ContractCodes, with that value in
            // AverageValues.
            if (!TechnicalIndicators.IndicatorCalculator.AcceptFlags.ContainsKey(productId))
            {
                TechnicalIndicators.IndicatorCalculator.LogOrder(instrumentId + "行情到来 -------------------\r\n!mainGet.ContainsKey(" + productId + ")");
                // The first tick seen for a product seeds the candidate: this contract becomes
                // main, and its preOpenInterest becomes the value to beat.
                if (!TechnicalIndicators.IndicatorCalculator.AverageValues.ContainsKey(productId))
                {
                    TechnicalIndicators.IndicatorCalculator.LogState("!mainOp.ContainsKey(" + productId + ")\r\nmainOp.Add(" + productId + ", " + preOpenInterest + ")\r\nmain[" + productId + "]赋值为" + instrumentId);
                    TechnicalIndicators.IndicatorCalculator.AverageValues.Add(productId, preOpenInterest);
                    if (!TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(productId))
                    {
                        TechnicalIndicators.IndicatorCalculator.ContractCodes.Add(productId, instrumentId);
                    }
                    else
                    {
                        TechnicalIndicators.IndicatorCalculator.ContractCodes[productId] = instrumentId;
                    }
                }
                else
                {
                    TechnicalIndicators.IndicatorCalculator.LogState("mainOp.ContainsKey(" + productId + ")");
                    // This branch is taken when no main contract is recorded or the tick comes
                    // from the recorded one. The stored value is then simply refreshed to the
                    // newest figure for that same contract.
                    if (!TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(productId) || TechnicalIndicators.IndicatorCalculator.ContractCodes[productId].Equals(instrumentId))
                    {
                        if (!TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(productId))
                        {
                            TechnicalIndicators.IndicatorCalculator.LogState("!main.ContainsKey(" + productId + ")，内存中没有" + productId + "的主力合约代码");
                        }
                        else
                        {
                            TechnicalIndicators.IndicatorCalculator.LogState("main[" + productId + "]为" + instrumentId + "，这个内存中记载的" + productId + "主力合约就是当前合约" + instrumentId);
                        }
                        if (TechnicalIndicators.IndicatorCalculator.AverageValues[productId] != preOpenInterest)
                        {
                            TechnicalIndicators.IndicatorCalculator.LogState("内存中记录的" + productId + "昨持仓量mainOp[" + productId + "]不符合最新数据，改为最新数据" + preOpenInterest);
                            TechnicalIndicators.IndicatorCalculator.AverageValues[productId] = preOpenInterest;
                        }
                        // Reached only when ContractCodes lacked the product, so the Add cannot
                        // hit a duplicate key.
                        if (!TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(productId))
                        {
                            TechnicalIndicators.IndicatorCalculator.LogState("!main.ContainsKey(" + productId + ")\r\nmain.Add(" + productId + ", " + instrumentId + ")");
                            TechnicalIndicators.IndicatorCalculator.ContractCodes.Add(productId, instrumentId);
                        }
                    }
                    else
                    {
                        TechnicalIndicators.IndicatorCalculator.LogState("main[" + productId + "]不等于" + instrumentId + "，内存中记载的" + productId + "主力合约不是当前合约" + instrumentId);
                        // A competing contract replaces the candidate only with a strictly larger
                        // value. For example, a stored 5000 against 5000 keeps the old contract,
                        // while 5001 takes over both ContractCodes and AverageValues.
                        if (preOpenInterest > TechnicalIndicators.IndicatorCalculator.AverageValues[productId])
                        {
                            TechnicalIndicators.IndicatorCalculator.LogState("当前合约昨持仓量" + preOpenInterest + "大于内存中记载的当前品种主力合约昨持仓量\r\n在内存中更新主力合约，main[" + productId + "]=" + instrumentId + "\r\n在内存中更新主力合约昨持仓量，mainOp[" + productId + "]=" + preOpenInterest);
                            TechnicalIndicators.IndicatorCalculator.ContractCodes[productId] = instrumentId;
                            TechnicalIndicators.IndicatorCalculator.AverageValues[productId] = preOpenInterest;
                        }
                    }
                }
                // RankValues counts discovery ticks per product across all its contracts. The
                // first tick stores 1 and then falls through to the AcceptFlags check below, which
                // returns because discovery is not finished.
                if (!TechnicalIndicators.IndicatorCalculator.RankValues.ContainsKey(productId))
                {
                    TechnicalIndicators.IndicatorCalculator.LogState("prdTicks.Add(" + productId + ", 1)");
                    TechnicalIndicators.IndicatorCalculator.RankValues.Add(productId, 1);
                }
                else
                {
                    TechnicalIndicators.IndicatorCalculator.RankValues[productId]++;
                    TechnicalIndicators.IndicatorCalculator.LogState("prdTicks[" + productId + "]加1，成为" + TechnicalIndicators.IndicatorCalculator.RankValues[productId]);
                    // Ticks 2 to 9 and any count past 10 return here. Only the exact tenth tick
                    // closes discovery, so AcceptFlags.Add runs once per product.
                    if (TechnicalIndicators.IndicatorCalculator.RankValues[productId] != 10)
                    {
                        return;
                    }
                    TechnicalIndicators.IndicatorCalculator.LogState("prdTicks[" + productId + "]已达到10\r\nmainGet.Add(" + productId + ", true)");
                    // From now on the product counts as settled. Later ticks take the else branch
                    // below, which unsubscribes every contract other than
                    // ContractCodes[productId].
                    TechnicalIndicators.IndicatorCalculator.AcceptFlags.Add(productId, value: true);
                    // Scans the three panel slots for the first one showing this product. If its
                    // contract differs from the chosen main contract, the slot is switched and
                    // reinitialized, and the chart is told to reload that slot.
                    for (int i = 0; i < 3; i++)
                    {
                        if (!TechnicalIndicators.IndicatorCalculator.InstrumentCodes[i].Equals(productId))
                        {
                            continue;
                        }
                        // The break sits after this check, so once a slot's product matches, the
                        // scan stops whether or not its contract needed changing.
                        if (!TechnicalIndicators.IndicatorCalculator.ContractNames[i].Equals(TechnicalIndicators.IndicatorCalculator.ContractCodes[productId]))
                        {
                            TechnicalIndicators.IndicatorCalculator.LogState("面板" + i + "的品种是" + productId + "，但其合约不是已确定的主力合约" + TechnicalIndicators.IndicatorCalculator.ContractCodes[productId] + "，改为此合约\r\ninsIDs[i] = " + TechnicalIndicators.IndicatorCalculator.ContractCodes[productId]);
                            TechnicalIndicators.IndicatorCalculator.ContractNames[i] = TechnicalIndicators.IndicatorCalculator.ContractCodes[productId];
                            TechnicalIndicators.IndicatorCalculator.InitializeInstrument(i);
                            if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                            {
                                UiHostLabel.Invoke(CTPUI.FormChart.updateInsCallback, i);
                            }
                        }
                        break;
                    }
                    // Records the chosen main contract and its value in the product settings file,
                    // in the first of sections "0" to "2" whose ProductID matches. Nothing is
                    // written when no section matches.
                    for (int i = 0; i < 3; i++)
                    {
                        if (productId.Equals(App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ProductInfoFile, i.ToString(), "ProductID")))
                        {
                            TechnicalIndicators.IndicatorCalculator.LogState("在硬盘上记录setPath第" + i + "组的MainInstrumentID和MainInstrumentPreOpenInt");
                            App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.ProductInfoFile, i.ToString(), "MainInstrumentID", TechnicalIndicators.IndicatorCalculator.ContractCodes[productId]);
                            App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.ProductInfoFile, i.ToString(), "MainInstrumentPreOpenInt", TechnicalIndicators.IndicatorCalculator.AverageValues[productId].ToString());
                            break;
                        }
                    }
                }
            }
            else
            {
                // Settled product and a non-main contract: the contract is unsubscribed and the
                // tick ends here. ContractCodes must already hold the product, or this indexer
                // throws.
                if (!instrumentId.Equals(TechnicalIndicators.IndicatorCalculator.ContractCodes[productId]))
                {
                    TechnicalIndicators.IndicatorCalculator.LogOrder(instrumentId + "行情到来 -------------------\r\nmainGet.ContainsKey(" + productId + ")\r\n当前合约" + instrumentId + "不是主力合约main[" + productId + "]\r\n退订当前合约" + instrumentId + "的行情\r\nreturn");
                    UnsubscribeQuote(instrumentId);
                    return;
                }
                // Keeps AverageValues current for the main contract after discovery, adding the
                // entry if it is missing.
                if (!TechnicalIndicators.IndicatorCalculator.AverageValues.ContainsKey(productId))
                {
                    TechnicalIndicators.IndicatorCalculator.AverageValues.Add(productId, preOpenInterest);
                }
                else if (TechnicalIndicators.IndicatorCalculator.AverageValues[productId] != preOpenInterest)
                {
                    TechnicalIndicators.IndicatorCalculator.AverageValues[productId] = preOpenInterest;
                }
            }
            // Stops every tick of a product still in discovery, and any product whose flag was
            // later set to false elsewhere.
            if (!TechnicalIndicators.IndicatorCalculator.AcceptFlags.ContainsKey(productId) || !TechnicalIndicators.IndicatorCalculator.AcceptFlags[productId])
            {
                return;
            }
            // Needed for the tenth discovery tick. That tick reaches here even when it came from a
            // contract that lost the comparison, and it must be unsubscribed rather than processed
            // as main.
            if (!instrumentId.Equals(TechnicalIndicators.IndicatorCalculator.ContractCodes[productId]))
            {
                TechnicalIndicators.IndicatorCalculator.LogState("在已经确定主力合约的情况下" + instrumentId + "行情到来 -------------------");
                TechnicalIndicators.IndicatorCalculator.LogOrder("它不是主力合约，所以退订它");
                UnsubscribeQuote(instrumentId);
                return;
            }
            // FilterFlags is indexed without a key check, so every product that reaches this point
            // must already have an entry in it.
            if (CTPUI.FormChart.needLog || TechnicalIndicators.IndicatorCalculator.FilterFlags[productId])
            {
                TechnicalIndicators.IndicatorCalculator.LogOrder("主力合约" + instrumentId + "行情 -------------------");
            }
            // volume is the cumulative traded volume for the day, so the per-tick amount is the
            // change since the last tick. A stored 0 is treated as no previous tick and gives 0.
            // For example, a stored 1200 and a new 1250 give 50.
            int volumeDelta;
            if (TechnicalIndicators.IndicatorCalculator.DayVolume[productId] == 0)
            {
                volumeDelta = 0;
            }
            else
            {
                volumeDelta = volume - TechnicalIndicators.IndicatorCalculator.DayVolume[productId];
            }
            TechnicalIndicators.IndicatorCalculator.DayVolume[productId] = volume;
            // A positive ask at or below the lower limit means a limit-down book: the ask is
            // pinned to the limit and the bid side is cleared. Otherwise a bid at or above the
            // upper limit means limit-up, and the ask side is cleared.
            if (askPrice <= lowerLimit && askPrice > 0.0)
            {
                askPrice = lowerLimit;
                bidPrice = 0.0;
                bidVolume = 0;
            }
            else if (bidPrice >= upperLimit)
            {
                bidPrice = upperLimit;
                askPrice = 0.0;
                askVolume = 0;
            }
            // Corrects the day's open to the exchange's figure whenever it differs, and widens the
            // day's high and low so they still contain the open.
            if (TechnicalIndicators.IndicatorCalculator.DayOpen[productId] != openPrice)
            {
                TechnicalIndicators.IndicatorCalculator.DayOpen[productId] = openPrice;
                TechnicalIndicators.IndicatorCalculator.LogState("本交易日开盘价校正为交易所报的数据 -------------------\r\ndayO[" + productId + "] = " + openPrice);
                if (openPrice > TechnicalIndicators.IndicatorCalculator.DayHigh[productId])
                {
                    TechnicalIndicators.IndicatorCalculator.DayHigh[productId] = openPrice;
                }
                if (openPrice < TechnicalIndicators.IndicatorCalculator.DayLow[productId])
                {
                    TechnicalIndicators.IndicatorCalculator.DayLow[productId] = openPrice;
                }
                // BasisValues and ForwardValues act as the chart's upper and lower bounds.
                // ComputeVolumeScale runs only when the open actually pushes one of them out,
                // which avoids rescaling on every corrected open.
                if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                {
                    bool rangeChanged = false;
                    if (openPrice > TechnicalIndicators.IndicatorCalculator.BasisValues[productId])
                    {
                        rangeChanged = true;
                        TechnicalIndicators.IndicatorCalculator.BasisValues[productId] = openPrice;
                    }
                    if (openPrice < TechnicalIndicators.IndicatorCalculator.ForwardValues[productId])
                    {
                        rangeChanged = true;
                        TechnicalIndicators.IndicatorCalculator.ForwardValues[productId] = openPrice;
                    }
                    if (rangeChanged)
                    {
                        TechnicalIndicators.IndicatorCalculator.ComputeVolumeScale(productId);
                    }
                }
            }
            // The first tick of an instrument while the login form is active adds a table row and
            // records it in ChangedCodes. Later ticks edit that row with the latest prices and
            // volumes.
            if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
            {
                if (TechnicalIndicators.IndicatorCalculator.ChangedCodes.Contains(instrumentId))
                {
                    UiHostLabel.Invoke(CTPUI.FormLogin.editTableCallback, instrumentId, lastPrice, askPrice, bidPrice, askVolume, bidVolume, volume, openInterest);
                }
                else
                {
                    TechnicalIndicators.IndicatorCalculator.ChangedCodes.Add(instrumentId);
                    UiHostLabel.Invoke(CTPUI.FormLogin.addLineCallback, instrumentId, lastPrice, askPrice, bidPrice, askVolume, bidVolume, upperLimit, lowerLimit, openPrice, volume, openInterest);
                }
            }
            int symbolIndex = App.Config.FileUtil.FindExchangeIndex(productId);
            // volumeDelta, the clamped book and the clock values taken earlier are what
            // ProcessPriceUpdate works with, so the order of the steps above matters.
            ProcessPriceUpdate(instrumentId, productId, askPrice, bidPrice, askVolume, bidVolume, lastPrice, volumeDelta, openInterest, upperLimit, lowerLimit, timeCode, nowTime, symbolIndex);
        }

        /// <summary>
        /// Takes one accepted main-contract tick through a fixed sequence: book and extremes,
        /// trailing ladders, reversal strategy, trailing triggers, simulated fills, trigger and
        /// virtual-order checks, a price snapshot, bar building, and finally a redraw. The flags
        /// set along the way decide whether the chart symbol is refreshed at the end.
        /// </summary>
        public static void ProcessPriceUpdate(string instrumentId, string productId, double askPrice, double bidPrice, int askVolume, int bidVolume, double lastPrice, int volumeDelta, double openInterest, double upperLimit, double lowerLimit, int timeCode, double nowTime, int symbolIndex)
        {
            bool longTriggerMoved = false;
            bool shortTriggerMoved = false;
            // Limit prices are filled in only while unset (zero or below), so the first tick's
            // limits stay in place for the rest of the session.
            if (TechnicalIndicators.IndicatorCalculator.UpperLimitPrice[productId] <= 0.0)
            {
                TechnicalIndicators.IndicatorCalculator.UpperLimitPrice[productId] = upperLimit;
            }
            if (TechnicalIndicators.IndicatorCalculator.LowerLimitPrice[productId] <= 0.0)
            {
                TechnicalIndicators.IndicatorCalculator.LowerLimitPrice[productId] = lowerLimit;
            }
            TechnicalIndicators.IndicatorCalculator.AskPrice[productId] = askPrice;
            TechnicalIndicators.IndicatorCalculator.BidPrice[productId] = bidPrice;
            TechnicalIndicators.IndicatorCalculator.AskVolume[productId] = askVolume;
            TechnicalIndicators.IndicatorCalculator.BidVolume[productId] = bidVolume;
            // DrawdownValues and LastLowBreak keep the highest and lowest last price seen, in the
            // same way as DayHigh and DayLow.
            if (lastPrice > TechnicalIndicators.IndicatorCalculator.DrawdownValues[productId])
            {
                TechnicalIndicators.IndicatorCalculator.DrawdownValues[productId] = lastPrice;
            }
            if (lastPrice < TechnicalIndicators.IndicatorCalculator.LastLowBreak[productId])
            {
                TechnicalIndicators.IndicatorCalculator.LastLowBreak[productId] = lastPrice;
            }
            if (lastPrice > TechnicalIndicators.IndicatorCalculator.DayHigh[productId])
            {
                TechnicalIndicators.IndicatorCalculator.DayHigh[productId] = lastPrice;
            }
            if (lastPrice < TechnicalIndicators.IndicatorCalculator.DayLow[productId])
            {
                TechnicalIndicators.IndicatorCalculator.DayLow[productId] = lastPrice;
            }
            bool highRaised = false;
            bool longStepRaised = false;
            double highGain = 0.0;
            double lowGain = 0.0;
            double longStepGain = 0.0;
            double shortStepGain = 0.0;
            // With automatic quota the closable volumes stand in for the position: long uses
            // CloseSellVolume and short uses CloseBuyVolume. Otherwise the raw position counts are
            // used. Each trailing section below runs only while its side is above zero.
            int longVolume;
            int shortVolume;
            if (TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[productId])
            {
                longVolume = TechnicalIndicators.IndicatorCalculator.CloseSellVolume[productId];
                shortVolume = TechnicalIndicators.IndicatorCalculator.CloseBuyVolume[productId];
            }
            else
            {
                longVolume = TechnicalIndicators.IndicatorCalculator.LongPosition[productId];
                shortVolume = TechnicalIndicators.IndicatorCalculator.BuyVolume[productId];
            }
            if (longVolume > 0)
            {
                // highGain is the raw price rise over the previous high, used below when no step
                // size is set. For example, a high of 3000 and a price of 3012 give 12.
                if (lastPrice > TechnicalIndicators.IndicatorCalculator.HighPrices[productId])
                {
                    highGain = lastPrice - TechnicalIndicators.IndicatorCalculator.HighPrices[productId];
                    TechnicalIndicators.IndicatorCalculator.HighPrices[productId] = lastPrice;
                    highRaised = true;
                }
                if (TechnicalIndicators.IndicatorCalculator.StopValues[productId] > 0.0 && lastPrice > TechnicalIndicators.IndicatorCalculator.MidPrices[productId])
                {
                    double previousLevel = TechnicalIndicators.IndicatorCalculator.MidPrices[productId];
                    double level = TechnicalIndicators.IndicatorCalculator.MidPrices[productId];
                    // Climbs the ladder of levels, adding the step to each level through
                    // NumberHelper.Add, until the price no longer exceeds it. The step must be
                    // positive, or this loop never ends. The level kept is the highest one the price has reached.
                    // Example: with levels 100, 105, 110 and a price of 107, the result is 105.
                    // With a price of exactly 110, the result is 110.
                    while (lastPrice > level)
                    {
                        previousLevel = level;
                        level = Common.NumberHelper.Add(level, TechnicalIndicators.IndicatorCalculator.StopValues[productId]);
                    }
                    double reachedLevel;
                    if (lastPrice >= level)
                    {
                        reachedLevel = level;
                    }
                    else
                    {
                        reachedLevel = previousLevel;
                    }
                    // longStepGain is counted in units of UnitSize. With UnitSize 5 and a move
                    // from 100 to 110, it is 2. It is multiplied back by unitSize before being
                    // used as a price gain.
                    if (reachedLevel > TechnicalIndicators.IndicatorCalculator.MidPrices[productId])
                    {
                        longStepGain = (reachedLevel - TechnicalIndicators.IndicatorCalculator.MidPrices[productId]) / TechnicalIndicators.IndicatorCalculator.UnitSize[productId];
                        TechnicalIndicators.IndicatorCalculator.MidPrices[productId] = reachedLevel;
                        longStepRaised = true;
                    }
                }
            }
            bool lowRaised = false;
            bool shortStepRaised = false;
            if (shortVolume > 0)
            {
                // Mirror of the long side: lowGain is how far the price has fallen below the
                // lowest price seen while short.
                if (lastPrice < TechnicalIndicators.IndicatorCalculator.LastShortPrice[productId])
                {
                    lowGain = TechnicalIndicators.IndicatorCalculator.LastShortPrice[productId] - lastPrice;
                    TechnicalIndicators.IndicatorCalculator.LastShortPrice[productId] = lastPrice;
                    lowRaised = true;
                }
                if (TechnicalIndicators.IndicatorCalculator.StopValues[productId] > 0.0 && lastPrice < TechnicalIndicators.IndicatorCalculator.BidPrices[productId])
                {
                    double previousLevel = TechnicalIndicators.IndicatorCalculator.BidPrices[productId];
                    double level = TechnicalIndicators.IndicatorCalculator.BidPrices[productId];
                    // Walks down the ladder by the step until the price is no longer below the
                    // level. The step must be positive, or this loop never ends. For example, with
                    // levels 100, 95, 90 and a price of 93, the loop stops at 90 and the result is
                    // 95. A price of exactly 90 gives 90.
                    while (lastPrice < level)
                    {
                        previousLevel = level;
                        level = Common.NumberHelper.Subtract(level, TechnicalIndicators.IndicatorCalculator.StopValues[productId]);
                    }
                    double reachedLevel;
                    if (lastPrice <= level)
                    {
                        reachedLevel = level;
                    }
                    else
                    {
                        reachedLevel = previousLevel;
                    }
                    // Moves BidPrices down only when a lower level was reached. For example, from
                    // 100 to 95 with UnitSize 5, shortStepGain becomes 1.
                    if (reachedLevel < TechnicalIndicators.IndicatorCalculator.BidPrices[productId])
                    {
                        shortStepGain = (TechnicalIndicators.IndicatorCalculator.BidPrices[productId] - reachedLevel) / TechnicalIndicators.IndicatorCalculator.UnitSize[productId];
                        TechnicalIndicators.IndicatorCalculator.BidPrices[productId] = reachedLevel;
                        shortStepRaised = true;
                    }
                }
            }
            // While the reversal strategy is on, PositionValues tracks the highest price and
            // PriceLevels the lowest since the last anchor reset. The strategy below measures its
            // reversal distance from these two anchors.
            if (TechnicalIndicators.IndicatorCalculator.PositionFlags[productId])
            {
                if (lastPrice > TechnicalIndicators.IndicatorCalculator.PositionValues[productId])
                {
                    TechnicalIndicators.IndicatorCalculator.PositionValues[productId] = lastPrice;
                }
                if (lastPrice < TechnicalIndicators.IndicatorCalculator.PriceLevels[productId])
                {
                    TechnicalIndicators.IndicatorCalculator.PriceLevels[productId] = lastPrice;
                }
            }
            // Refreshes the shared lot availability whenever this product's count has dropped to
            // zero or below.
            if (TechnicalIndicators.IndicatorCalculator.LotCounts[productId] <= 0)
            {
                TechnicalIndicators.IndicatorCalculator.UpdateAvailableLots();
            }
            double unitSize = TechnicalIndicators.IndicatorCalculator.UnitSize[productId];
            // A unitSize of zero or less skips both the strategy and the trailing triggers, since
            // both divide by it or round to it.
            if (unitSize > 0.0)
            {
                if (TechnicalIndicators.IndicatorCalculator.PositionFlags[productId] && TechnicalIndicators.IndicatorCalculator.DealSizes[productId] > 0)
                {
                    int multiplier = TechnicalIndicators.IndicatorCalculator.ContractMultiplier[productId];
                    int lot = TechnicalIndicators.IndicatorCalculator.DealSizes[productId];
                    double reversal = TechnicalIndicators.IndicatorCalculator.TargetValues[productId];
                    // StrategyPosition is 0 when flat, 1 when long and -1 when short. From flat, a
                    // rise of the reversal distance above the low anchor goes long, or else a fall
                    // of that distance below the high anchor goes short. For example, with a low
                    // of 3000 and a reversal of 10, a price at or above 3010, rounded to unitSize,
                    // turns long.
                    if (TechnicalIndicators.IndicatorCalculator.StrategyPosition[productId] == 0)
                    {
                        double threshold = Common.NumberHelper.CeilingToMultiple(TechnicalIndicators.IndicatorCalculator.PriceLevels[productId] + reversal, unitSize);
                        if (lastPrice >= threshold)
                        {
                            // On entering, MarginValues stores the entry price and the opposite
                            // anchor restarts at the current price, so the next reversal is
                            // measured from here. The deal is recorded on the most recent bar, so
                            // BarSeries must hold at least one bar.
                            TechnicalIndicators.IndicatorCalculator.StrategyPosition[productId] = 1;
                            TechnicalIndicators.IndicatorCalculator.MarginValues[productId] = lastPrice;
                            TechnicalIndicators.IndicatorCalculator.PositionValues[productId] = lastPrice;
                            CTPUI.Deal deal = new CTPUI.Deal();
                            deal.type = "N";
                            deal.direction = "B";
                            deal.lot = lot;
                            deal.price = TechnicalIndicators.IndicatorCalculator.MarginValues[productId];
                            TechnicalIndicators.IndicatorCalculator.BarSeries[productId].Last().strgDeals.Add(deal);
                            TechnicalIndicators.IndicatorCalculator.OrderFlags[productId] = false;
                        }
                        else
                        {
                            threshold = Common.NumberHelper.FloorToMultiple(TechnicalIndicators.IndicatorCalculator.PositionValues[productId] - reversal, unitSize);
                            if (lastPrice <= threshold)
                            {
                                TechnicalIndicators.IndicatorCalculator.StrategyPosition[productId] = -1;
                                TechnicalIndicators.IndicatorCalculator.MarginValues[productId] = lastPrice;
                                TechnicalIndicators.IndicatorCalculator.PriceLevels[productId] = lastPrice;
                                CTPUI.Deal deal = new CTPUI.Deal();
                                deal.type = "N";
                                deal.direction = "S";
                                deal.lot = lot;
                                deal.price = TechnicalIndicators.IndicatorCalculator.MarginValues[productId];
                                TechnicalIndicators.IndicatorCalculator.BarSeries[productId].Last().strgDeals.Add(deal);
                                TechnicalIndicators.IndicatorCalculator.OrderFlags[productId] = false;
                            }
                        }
                    }
                    else if (TechnicalIndicators.IndicatorCalculator.StrategyPosition[productId] > 0)
                    {
                        double threshold = Common.NumberHelper.FloorToMultiple(TechnicalIndicators.IndicatorCalculator.PositionValues[productId] - reversal, unitSize);
                        if (lastPrice <= threshold)
                        {
                            double exitPrice = lastPrice;
                            double profit = (exitPrice - TechnicalIndicators.IndicatorCalculator.MarginValues[productId]) * lot * multiplier;
                            TechnicalIndicators.IndicatorCalculator.StrategyPosition[productId] = -1;
                            TechnicalIndicators.IndicatorCalculator.MarginValues[productId] = exitPrice;
                            TechnicalIndicators.IndicatorCalculator.PriceLevels[productId] = lastPrice;
                            // Two deals go on the bar: an "X" deal that carries the profit of the
                            // side being closed, then an "N" deal for the new side, both at the
                            // exit price.
                            CTPUI.Deal deal = new CTPUI.Deal();
                            deal.type = "X";
                            deal.direction = "S";
                            deal.lot = lot;
                            deal.price = TechnicalIndicators.IndicatorCalculator.MarginValues[productId];
                            deal.profit = profit;
                            TechnicalIndicators.IndicatorCalculator.BarSeries[productId].Last().strgDeals.Add(deal);
                            deal = new CTPUI.Deal();
                            deal.type = "N";
                            deal.direction = "S";
                            deal.lot = lot;
                            deal.price = TechnicalIndicators.IndicatorCalculator.MarginValues[productId];
                            TechnicalIndicators.IndicatorCalculator.BarSeries[productId].Last().strgDeals.Add(deal);
                            TechnicalIndicators.IndicatorCalculator.OrderFlags[productId] = false;
                        }
                    }
                    else
                    {
                        // Mirror for a short: a rise of the reversal distance above the running
                        // low closes the short with profit (entry - exit) * lot * multiplier and
                        // opens a long.
                        double threshold = Common.NumberHelper.CeilingToMultiple(TechnicalIndicators.IndicatorCalculator.PriceLevels[productId] + reversal, unitSize);
                        if (lastPrice >= threshold)
                        {
                            double exitPrice = lastPrice;
                            double profit = (TechnicalIndicators.IndicatorCalculator.MarginValues[productId] - exitPrice) * lot * multiplier;
                            TechnicalIndicators.IndicatorCalculator.StrategyPosition[productId] = 1;
                            TechnicalIndicators.IndicatorCalculator.MarginValues[productId] = exitPrice;
                            TechnicalIndicators.IndicatorCalculator.PositionValues[productId] = lastPrice;
                            CTPUI.Deal deal = new CTPUI.Deal();
                            deal.type = "X";
                            deal.direction = "B";
                            deal.lot = lot;
                            deal.price = TechnicalIndicators.IndicatorCalculator.MarginValues[productId];
                            deal.profit = profit;
                            TechnicalIndicators.IndicatorCalculator.BarSeries[productId].Last().strgDeals.Add(deal);
                            deal = new CTPUI.Deal();
                            deal.type = "N";
                            deal.direction = "B";
                            deal.lot = lot;
                            deal.price = TechnicalIndicators.IndicatorCalculator.MarginValues[productId];
                            TechnicalIndicators.IndicatorCalculator.BarSeries[productId].Last().strgDeals.Add(deal);
                            TechnicalIndicators.IndicatorCalculator.OrderFlags[productId] = false;
                        }
                    }
                    // ProcessTrigger runs on every tick while the strategy is on, whether or not
                    // the position changed.
                    TechnicalIndicators.IndicatorCalculator.ProcessTrigger(productId, symbolIndex);
                }
                // Moves the trailing stop triggers, which are stored as price divided by unitSize
                // rather than as prices. A trigger of zero or below on a side means no trailing
                // for that side.
                if (TechnicalIndicators.IndicatorCalculator.ExpiredFlags[productId] && TechnicalIndicators.IndicatorCalculator.TargetValues[productId] > 0.0)
                {
                    if (longVolume > 0 && TechnicalIndicators.IndicatorCalculator.CloseBarIndexes[productId] > 0)
                    {
                        double gain = 0.0;
                        // The gain comes from the step ladder when a step size is set, and from
                        // the raw new high otherwise. Each source counts only if it actually moved
                        // on this tick.
                        if (TechnicalIndicators.IndicatorCalculator.StopValues[productId] > 0.0 && longStepRaised)
                        {
                            gain = longStepGain * unitSize;
                        }
                        else if (TechnicalIndicators.IndicatorCalculator.StopValues[productId] <= 0.0 && highRaised)
                        {
                            gain = highGain;
                        }
                        if (gain > 0.0)
                        {
                            // The trigger rises by whole units of gain and is capped at the upper
                            // limit in units. For example, trigger 600, gain 10 and unitSize 5
                            // give 602, with a cap of 3100 / 5 = 620.
                            int maxTrigger = Convert.ToInt32(upperLimit / unitSize);
                            int newTrigger = TechnicalIndicators.IndicatorCalculator.CloseBarIndexes[productId] + (int)(gain / unitSize);
                            if (newTrigger > maxTrigger)
                            {
                                newTrigger = maxTrigger;
                            }
                            TechnicalIndicators.IndicatorCalculator.CloseBarIndexes[productId] = newTrigger;
                            TechnicalIndicators.IndicatorCalculator.LogState(productId + " 多单追踪止损条件单变化\r\ndynTriMsS[" + productId + "] = " + newTrigger);
                            if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                            {
                                UiHostLabel.Invoke(CTPUI.FormChart.updateTriggerReportCallback, symbolIndex);
                            }
                            longTriggerMoved = true;
                        }
                    }
                    if (shortVolume > 0 && TechnicalIndicators.IndicatorCalculator.BuyTrigger[productId] > 0)
                    {
                        double gain = 0.0;
                        if (TechnicalIndicators.IndicatorCalculator.StopValues[productId] > 0.0 && shortStepRaised)
                        {
                            gain = shortStepGain * unitSize;
                        }
                        else if (TechnicalIndicators.IndicatorCalculator.StopValues[productId] <= 0.0 && lowRaised)
                        {
                            gain = lowGain;
                        }
                        if (gain > 0.0)
                        {
                            // The short trigger falls by whole units of gain and never goes below
                            // the lower limit in units. For example, trigger 620, gain 15 and
                            // unitSize 5 give 617.
                            int minTrigger = Convert.ToInt32(lowerLimit / unitSize);
                            int newTrigger = TechnicalIndicators.IndicatorCalculator.BuyTrigger[productId] - (int)(gain / unitSize);
                            if (newTrigger < minTrigger)
                            {
                                newTrigger = minTrigger;
                            }
                            TechnicalIndicators.IndicatorCalculator.BuyTrigger[productId] = newTrigger;
                            TechnicalIndicators.IndicatorCalculator.LogState(productId + " 空单追踪止损条件单变化\r\ndynTriMsB[" + productId + "] = " + newTrigger);
                            if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                            {
                                UiHostLabel.Invoke(CTPUI.FormChart.updateTriggerReportCallback, symbolIndex);
                            }
                            shortTriggerMoved = true;
                        }
                    }
                }
            }
            // Simulates fills of resting orders for this contract against the book, only with
            // automatic quota on and no order currently busy for the product. Fills are gathered
            // into parallel lists first and applied after the scan, so OnTradeFilled does not run
            // while the order list is being iterated.
            if (TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[productId] && !TechnicalIndicators.IndicatorCalculator.IsOrderBusy[productId] && TechnicalIndicators.IndicatorCalculator.LongOrdersByContract.ContainsKey(instrumentId))
            {
                List<string> filledInstruments = new List<string>();
                List<string> filledProducts = new List<string>();
                List<int> filledRefIds = new List<int>();
                List<int> filledDirections = new List<int>();
                List<int> filledTypes = new List<int>();
                List<int> filledVolumes = new List<int>();
                List<double> filledPrices = new List<double>();
                List<CTPUI.Order> orders = TechnicalIndicators.IndicatorCalculator.LongOrdersByContract[instrumentId];
                int count = orders.Count;
                for (int i = 0; i < count; i++)
                {
                    int unfilled = orders[i].Unfilled;
                    double price = orders[i].Price;
                    int refId = orders[i].refID;
                    int direction = orders[i].Direction;
                    int orderType = orders[i].OrderType;
                    // A buy fills in full at the ask when it reaches a positive ask, and at its
                    // own price when it sits strictly above the bid. When it rests exactly at the
                    // bid, it waits in a simulated queue.
                    if (direction > 0)
                    {
                        if (askPrice > 0.0 && price >= askPrice)
                        {
                            filledInstruments.Add(instrumentId);
                            filledProducts.Add(productId);
                            filledRefIds.Add(refId);
                            filledDirections.Add(direction);
                            filledTypes.Add(orderType);
                            filledVolumes.Add(unfilled);
                            filledPrices.Add(askPrice);
                        }
                        else if (bidPrice < price)
                        {
                            filledInstruments.Add(instrumentId);
                            filledProducts.Add(productId);
                            filledRefIds.Add(refId);
                            filledDirections.Add(direction);
                            filledTypes.Add(orderType);
                            filledVolumes.Add(unfilled);
                            filledPrices.Add(price);
                        }
                        else if (bidPrice == price)
                        {
                            // AvailableOpen holds the volume assumed to be queued ahead of the
                            // order, with 1000000 meaning the queue has not started yet.
                            // AvailableClose holds the book volume at the last check. The first
                            // tick at the order's price sets both to the volume now shown.
                            if (TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] == 1000000)
                            {
                                TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] = bidVolume;
                                TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] = bidVolume;
                            }
                            else if (bidVolume < TechnicalIndicators.IndicatorCalculator.AvailableClose[productId])
                            {
                                // Two thirds of any drop in the shown volume, rounded down, is
                                // assumed to be trades used up from the queue ahead. For example,
                                // a drop from 100 to 80 gives floor(13.2) = 13 used.
                                int consumed = Convert.ToInt32(Math.Floor((TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] - bidVolume) * 0.66));
                                if (consumed <= TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId])
                                {
                                    TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] -= consumed;
                                    TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] = bidVolume;
                                }
                                else
                                {
                                    // Once the used volume exceeds what was ahead, the excess
                                    // fills, at most the unfilled amount. For example, with 30
                                    // ahead, 100 to 40 gives floor(39.6) = 39, so 9 fill and the
                                    // queue is emptied.
                                    int fillVolume = ((consumed - TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] < unfilled) ? (consumed - TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId]) : unfilled);
                                    TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] = 0;
                                    TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] = bidVolume;
                                    filledInstruments.Add(instrumentId);
                                    filledProducts.Add(productId);
                                    filledRefIds.Add(refId);
                                    filledDirections.Add(direction);
                                    filledTypes.Add(orderType);
                                    filledVolumes.Add(fillVolume);
                                    filledPrices.Add(bidPrice);
                                }
                            }
                            else
                            {
                                // A shown volume that grew or stayed the same only updates the
                                // reference. Volume added behind the order does not move it
                                // forward.
                                TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] = bidVolume;
                            }
                        }
                    }
                    else
                    {
                        // Direction 0 is skipped, so only positive (buy) and negative (sell)
                        // orders are simulated.
                        if (direction >= 0)
                        {
                            continue;
                        }
                        // A sell fills in full at the bid when the bid reaches its price, and at
                        // its own price when the ask sits above it. Resting exactly at the ask
                        // uses the same two-thirds queue model with ask volumes.
                        if (price <= bidPrice)
                        {
                            filledInstruments.Add(instrumentId);
                            filledProducts.Add(productId);
                            filledRefIds.Add(refId);
                            filledDirections.Add(direction);
                            filledTypes.Add(orderType);
                            filledVolumes.Add(unfilled);
                            filledPrices.Add(bidPrice);
                        }
                        else if (askPrice > price)
                        {
                            filledInstruments.Add(instrumentId);
                            filledProducts.Add(productId);
                            filledRefIds.Add(refId);
                            filledDirections.Add(direction);
                            filledTypes.Add(orderType);
                            filledVolumes.Add(unfilled);
                            filledPrices.Add(price);
                        }
                        else if (askPrice == price)
                        {
                            // AvailableOpen and AvailableClose are per product, not per order, so
                            // every order resting at the touch on this contract shares and
                            // consumes the same simulated queue within a single scan.
                            if (TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] == 1000000)
                            {
                                TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] = askVolume;
                                TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] = askVolume;
                            }
                            else if (askVolume < TechnicalIndicators.IndicatorCalculator.AvailableClose[productId])
                            {
                                int consumed = Convert.ToInt32(Math.Floor((TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] - askVolume) * 0.66));
                                if (consumed <= TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId])
                                {
                                    TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] -= consumed;
                                    TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] = askVolume;
                                }
                                else
                                {
                                    int fillVolume = ((consumed - TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] < unfilled) ? (consumed - TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId]) : unfilled);
                                    TechnicalIndicators.IndicatorCalculator.AvailableOpen[productId] = 0;
                                    TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] = askVolume;
                                    filledInstruments.Add(instrumentId);
                                    filledProducts.Add(productId);
                                    filledRefIds.Add(refId);
                                    filledDirections.Add(direction);
                                    filledTypes.Add(orderType);
                                    filledVolumes.Add(fillVolume);
                                    filledPrices.Add(askPrice);
                                }
                            }
                            else
                            {
                                TechnicalIndicators.IndicatorCalculator.AvailableClose[productId] = askVolume;
                            }
                        }
                    }
                }
                // The count is taken from the gathered lists, so each fill found in the scan is
                // applied exactly once, in scan order.
                count = filledInstruments.Count;
                for (int i = 0; i < count; i++)
                {
                    TechnicalIndicators.IndicatorCalculator.OnTradeFilled(filledInstruments[i], filledProducts[i], filledRefIds[i], filledDirections[i], filledTypes[i], filledVolumes[i], filledPrices[i]);
                }
            }
            // The dynamic trigger and virtual-order checks run on every tick, and their results
            // only decide whether the symbol is redrawn at the end.
            bool longTriggered = TechnicalIndicators.IndicatorCalculator.EvaluateDynamicTrigger(instrumentId, productId, 1);
            bool shortTriggered = TechnicalIndicators.IndicatorCalculator.EvaluateDynamicTrigger(instrumentId, productId, -1);
            bool virtualOrdersChanged = TechnicalIndicators.IndicatorCalculator.CheckVirtualOrders(instrumentId, productId);
            // Writes the top of book into a per-instrument file, using the price as the key and
            // the volume as the value in the "ask" and "bid" sections. Each new price therefore
            // adds a key rather than replacing the previous one.
            string pricesFile = TechnicalIndicators.IndicatorCalculator.IniDirectory + instrumentId + "_prices.ini";
            App.Config.FileUtil.WriteIniValue(pricesFile, "ask", askPrice.ToString(), askVolume.ToString());
            App.Config.FileUtil.WriteIniValue(pricesFile, "bid", bidPrice.ToString(), bidVolume.ToString());
            // The detail form's price list follows only the product in FirstInstrumentCode.
            if (TechnicalIndicators.IndicatorCalculator.DetailVisible && productId.Equals(TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode))
            {
                UiHostLabel.Invoke(CTPUI.FormDetail.updatePriceListCallback);
            }
            // ProcessNewBar gets the per-tick volume change and the clock values captured in
            // OnDepthMarketData, and reports whether the bar series changed.
            bool barChanged = TechnicalIndicators.IndicatorCalculator.ProcessNewBar(instrumentId, productId, timeCode, nowTime, lastPrice, volumeDelta, openInterest, symbolIndex);
            if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
            {
                // Floating profit is redrawn on every tick while any long or short volume is held.
                // The full symbol refresh runs only when one of the flags gathered above reports a
                // change.
                if (longVolume > 0 || shortVolume > 0)
                {
                    UiHostLabel.Invoke(CTPUI.FormChart.updateFloatProfitCallback, symbolIndex, askPrice, bidPrice, askVolume, bidVolume, false);
                }
                if (longTriggered || shortTriggered || virtualOrdersChanged || barChanged || longTriggerMoved || shortTriggerMoved)
                {
                    TechnicalIndicators.IndicatorCalculator.RefreshSymbol(symbolIndex);
                }
            }
        }

        /// <summary>
        /// The native callback target, bound through RtnCallbackInstance. It forwards fields of the
        /// record by position into OnDepthMarketData's parameter list, so which record field feeds
        /// which parameter depends entirely on the argument order here.
        /// </summary>
        private static void HandleDepthMarketData(ref DepthMarketDataRecord data)
        {
            OnDepthMarketData(data.InstrumentId, data.TradingDay, data.ActionDay, data.UpdateTime, data.AskPrice1, data.AskVolume1, data.LastPrice, data.Volume, data.Turnover, data.OpenInterest, data.PreSettlementPrice, data.SettlementPrice, data.UpperLimitPrice, data.LowerLimitPrice, data.OpenPrice);
        }
    }
}
