/*
 * Rebuilds each traded product's in-memory state from local files. LoadSavedMainContracts reads
 * the saved main contract and its previous open interest from the product ini file into
 * ContractCodes and AverageValues. AssignInstrumentIds copies ContractCodes into the ContractNames
 * slots and calls InitializeInstrument for every slot that has a contract. InitializeInstrument
 * resets all per-product values, then reloads bars, intraday segments, orders and positions in a
 * fixed order. Per-product values are keyed by product id, while order and position lists are
 * keyed by contract code, so callers must keep the two codes paired through ContractNames and
 * InstrumentCodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CTPUI;
using Common;

namespace TechnicalIndicators
{
    partial class IndicatorCalculator
    {
        /// <summary>
        /// 查本地记录的主力合约及其昨持仓量
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void LoadSavedMainContracts()
        {
            LogState("readMainIns（查本地记录的主力合约及其昨持仓量）");
            int n;
            string insCode, preOpenIntStr;
            // Each product is handled on its own, so a missing or invalid record for one product
            // never stops the others from loading.
            foreach (string key in ActiveProductIds)
            {
                // A product is looked up on disk only when FollowWebFlags or BackfillCompleted is
                // false for it; when both are true its saved contract is ignored and nothing below
                // runs for it.
                if (!FollowWebFlags[key] || !BackfillCompleted[key])
                {
                    LogOrder("查" + key + "是否在硬盘上记录了合法的主力合约代码及其昨持仓量");
                    // Only ini sections "0", "1" and "2" are searched, so a product stored under
                    // any other section number is never found. The break below stops at the first
                    // matching section; if none matches, nothing is written for the product.
                    for (n = 0; n < 3; n++)
                    {
                        string productId = App.Config.FileUtil.ReadIniValue(ProductInfoFile, n.ToString(), "ProductID");
                        if (productId.Equals(key))
                        {
                            LogState("该品种在setPath[" + n.ToString() + "]");
                            insCode = App.Config.FileUtil.ReadIniValue(ProductInfoFile, n.ToString(), "MainInstrumentID");
                            // The saved contract is used only when it is non-empty and also
                            // appears in ActiveMainContracts. Otherwise any ContractCodes entry
                            // already held for the product is left unchanged rather than removed.
                            if (!string.IsNullOrEmpty(insCode) && ActiveMainContracts.Contains(insCode))
                            {
                                LogState("硬盘上记载该品种的主力合约是" + insCode + "，且该合约合法\r\nmain[" + productId + "]赋值为" + insCode);
                                // Add-or-overwrite keeps the dictionary to one entry per product,
                                // whether or not an earlier load already stored one.
                                if (!ContractCodes.ContainsKey(productId))
                                {
                                    ContractCodes.Add(productId, insCode);
                                }
                                else
                                {
                                    ContractCodes[productId] = insCode;
                                }
                                // When LongFlags is set, the saved previous open interest is
                                // loaded so it can be compared later. Otherwise the saved contract
                                // is accepted outright by setting AcceptFlags.
                                if (LongFlags[productId])
                                {
                                    LogState("该品种需要自动选主力合约");
                                    preOpenIntStr = App.Config.FileUtil.ReadIniValue(ProductInfoFile, n.ToString(), "MainInstrumentPreOpenInt");
                                    // An empty value leaves AverageValues for this product as it
                                    // was, which may be a value from an earlier load or no entry
                                    // at all.
                                    if (string.IsNullOrEmpty(preOpenIntStr))
                                    {
                                        //不赋值该品种的mainOp项
                                    }
                                    else
                                    {
                                        LogState("硬盘上记载该品种的主力合约昨持仓量是" + preOpenIntStr);
                                        try
                                        {
                                            // The text goes through decimal before double; for
                                            // example "12345" becomes 12345.0. Text that cannot be
                                            // parsed throws, the empty catch swallows it, and
                                            // AverageValues is left as it was.
                                            decimal preOpenIntDec = Convert.ToDecimal(preOpenIntStr);
                                            double preOpenInt = Convert.ToDouble(preOpenIntDec);
                                            if (!AverageValues.ContainsKey(productId))
                                            {
                                                AverageValues.Add(productId, preOpenInt);
                                            }
                                            else
                                            {
                                                AverageValues[productId] = preOpenInt;
                                            }
                                            LogState("mainOp[" + productId + "]赋值为" + preOpenInt.ToString());
                                        }
                                        catch
                                        {
                                            //不赋值该品种的mainOp项
                                        }
                                    }
                                }
                                else
                                {
                                    // Here key and productId are equal, because this branch is
                                    // reached only after they matched.
                                    if (!AcceptFlags.ContainsKey(key))
                                    {
                                        AcceptFlags.Add(key, true);
                                    }
                                    else
                                    {
                                        AcceptFlags[key] = true;
                                    }
                                    LogState("不需要自动选主力合约，mainGet[" + key + "]赋值为true");
                                }
                            }
                            else
                            {
                                // No entry is written to ContractCodes, AverageValues or
                                // AcceptFlags for this product.
                                LogState("硬盘上未记载该品种合法的主力合约，因此，不管它是否设置为自动选主力合约，都要自动选");
                            }
                            // The first matching section wins, so a product listed twice in the
                            // ini file is read from its lower-numbered section.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 分配合约
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AssignInstrumentIds()
        {
            LogState("getInsIDs（分配合约）");
            // InstrumentCodes and ContractNames are parallel by index, so ContractNames must have
            // a slot for every index of InstrumentCodes.
            for (int N = InstrumentCodes.Length, n = 0; n < N; n++)
            {
                string key = InstrumentCodes[n];
                // An empty string is the default for a product with no ContractCodes entry.
                string insCode = string.Empty;
                if (ContractCodes.ContainsKey(key))
                {
                    insCode = ContractCodes[key];
                }
                // The slot is always written, so a product that lost its contract gets an empty
                // name here and is not initialized below.
                ContractNames[n] = insCode;
                if (!string.IsNullOrEmpty(insCode))
                {
                    // Only slots with a contract get their state reset and their files reloaded.
                    InitializeInstrument(n);
                }
            }
        }
        /// <summary>
        /// 初始化品种及其合约的数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeInstrument(int index)
        {
            // The contract comes from ContractNames[index], so that slot must be filled, as
            // AssignInstrumentIds does, before this call.
            string insCode = ContractNames[index];
            string key = InstrumentCodes[index];
            LogState(index.ToString() + "号品种" + key + "的合约" + insCode);
            // Every per-product value is given a starting value before any loader runs, so data
            // from an earlier contract or an earlier run does not leak into this one.
            UpperLimitPrice[key] = 0;
            LowerLimitPrice[key] = 0;
            // Bid and ask prices start at -1, unlike the volumes, which start at 0.
            AskPrice[key] = -1;
            BidPrice[key] = -1;
            AskVolume[key] = 0;
            BidVolume[key] = 0;
            BetaValues[key] = 0;
            RowCounts[key] = 0;
            ScoreValues[key] = 1000000;
            GroupCounts[key] = 0;
            RateValues[key] = 0;
            WeightValues[key] = 1000000;
            RangeHigh[key] = 0;
            CommissionValues[key] = 1000000;
            DrawdownValues[key] = 0;
            LastLowBreak[key] = 1000000;
            // CreateSegs overwrites DayHigh and DayLow with the first valid open price it reads;
            // these starting values remain only when no segment row seeds them.
            DayHigh[key] = 0;
            DayLow[key] = 1000000;
            DayOpen[key] = 0;
            DayVolume[key] = 0;
            IsAboveRange[key] = true;
            AvailableOpen[key] = 1000000;
            AvailableClose[key] = 0;
            AverageCostPrice[key] = 0;
            DepthValues[key] = 0;
            ImpactValues[key] = 0;
            AltUpperMarkerPrice[key] = 0;
            AltLowerMarkerPrice[key] = 0;
            BarCounts2[key] = 0;
            // VisibleStart and VisibleEnd start at -1; CreateBars moves VisibleEnd to the last bar
            // index when bars are loaded.
            VisibleStart[key] = -1;
            VisibleEnd[key] = -1;
            AttemptCounts[key] = -1;
            LiquidityValues[key] = 0;
            ExposureValues[key] = 0;
            LeverageValues[key] = 1000000;
            HedgeValues[key] = 0;
            // Entries before index 4 of indsStrs are skipped. Each remaining entry is keyed by its
            // first space-separated word in lower case, so an entry "ABC 5" becomes "abc".
            // MaxIndicatorValues[key] and MinIndicatorValues[key] must already hold an inner map,
            // because only the inner key is assigned here.
            for (int J = CTPUI.Const.indsStrs.Length, indCodes_J = 4; indCodes_J < J; indCodes_J++)
            {
                string indStr = CTPUI.Const.indsStrs[indCodes_J];
                string indKey = indStr.Split(new char[] { ' ' })[0].ToLower();
                // Maxima start at -1000000 and minima at 1000000, so the first real value replaces
                // either bound.
                MaxIndicatorValues[key][indKey] = -1000000;
                MinIndicatorValues[key][indKey] = 1000000;
            }
            // New arrays are made on each call, so products never share one array. SectorRanges
            // starts as five zeros and the other three arrays as five 1000000 values.
            SectorRanges[key] = new int[5];
            RegionRanges[key] = new int[5] { 1000000, 1000000, 1000000, 1000000, 1000000 };
            IndustryRanges[key] = new int[5] { 1000000, 1000000, 1000000, 1000000, 1000000 };
            ClusterRanges[key] = new int[5] { 1000000, 1000000, 1000000, 1000000, 1000000 };
            OpenFlags[key] = false;
            CloseFlags[key] = false;
            // CreateSegs only raises BasisValues and lowers ForwardValues, so the 0 and 1000000
            // set here are the starting points of that running high and low.
            BasisValues[key] = 0;
            ForwardValues[key] = 1000000;
            AltMarkerOffsetRatio[key] = 0;
            ExpiryCounts[key] = 0;
            StrikeCounts[key] = 0;
            AltLabelX[key] = 0;
            TenorCounts[key] = 0;
            CouponCounts[key] = 0;
            YieldCounts[key] = 0;
            // CreateSegs raises MaxPositions and lowers BlockCounts with the absolute segment
            // volume, so these two also start at 0 and 1000000.
            MaxPositions[key] = 0;
            BlockCounts[key] = 1000000;
            NoiseValues[key] = 0;
            DepthCounts[key] = 0;
            WidthCounts[key] = 0;
            try
            {
                // The ini value is a percentage keyed by contract under section MarginRate, so
                // "12" gives 0.12. A missing or unparsable value throws and is caught, leaving
                // MarginRate[key] at whatever it held before.
                MarginRate[key] = double.Parse(App.Config.FileUtil.ReadIniValue(AccountFile, "MarginRate", insCode)) * 0.01;
            }
            catch
            {
                //不赋值MarginRate[key]项
            }
            CashValues[key] = 0;
            CoverPrice[key] = 0;
            BarIndexes[key] = 0;
            SegmentIndexes[key] = 0;
            BuyTrigger[key] = 0;
            CloseBarIndexes[key] = 0;
            CoverLots[key] = 0;
            BuyLots[key] = 0;
            RoundCounts[key] = 0;
            ShortLots[key] = 0;
            CoverWaiting[key] = false;
            BuyWaiting[key] = false;
            SellWaiting[key] = false;
            ShortWaiting[key] = false;
            // Loaders run after the reset above, and CreateSegs depends on it: it only raises or
            // lowers BasisValues, ForwardValues, MaxPositions and BlockCounts. Orders and then
            // positions are loaded twice, first with true and then with false, which selects the
            // directory and the lists used.
            CreateBars(index, insCode, key);
            CreateSegs(insCode, key);
            LoadOrderInfo(insCode, true);
            LoadOrderInfo(insCode, false);
            LoadPositionInfo(insCode, key, true);
            LoadPositionInfo(insCode, key, false);
            string profitPath;
            // The directory chosen here is the same one LoadOrderInfo and LoadPositionInfo use for
            // true and false respectively, so net profit is read from the same record set as the
            // orders.
            if (AutoQuotaEnabled[key])
            {
                profitPath = LongRecordDirectory + insCode + "_Trade.ini";
            }
            else
            {
                profitPath = PendingNoteC + insCode + "_Trade.ini";
            }
            double profitAllToday = 0;
            string profitStr = App.Config.FileUtil.ReadIniValue(profitPath, "Profit", "NetProfit");
            try
            {
                // NetProfit is parsed and rounded to two decimal places. A missing or bad value
                // throws, is caught, and leaves the profit at 0.
                profitAllToday = Common.NumberHelper.RoundDouble(double.Parse(profitStr), 2);
            }
            catch
            {
                //profitAllToday = 0
            }
            // HalfLifeValues holds today's net profit read from the trade ini file.
            HalfLifeValues[key] = profitAllToday;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateBars(int index, string insCode, string key)
        {
            LogState("createBars(" + insCode + ", " + key + ")");
            // The existing list object is cleared and reused when present, so every holder of that
            // list sees it emptied.
            if (BarSeries.ContainsKey(key))
            {
                BarSeries[key].Clear();
            }
            else
            {
                BarSeries.Add(key, new List<Bar>());
            }
            // Both branches store 0; the real count is set after loading.
            if (BarCounts2.ContainsKey(key))
            {
                BarCounts2[key] = 0;
            }
            else
            {
                BarCounts2[key] = 0;
            }
            // The file name joins the contract and the bar period, so contract "ab1" with period
            // "m5" reads CsvDir + "ab1_m5.csv".
            string csvFile = CsvDir + insCode + "_" + BarPeriods[key] + ".csv";
            // Only the last 600 lines are read, each split on commas. A null or empty result skips
            // straight to the empty-bars branch.
            string[][] parts = App.Config.FileUtil.ReadLastLines(csvFile, 600, ',');
            if (parts != null && parts.Length > 0)
            {
                int n = parts.Length;
                int nd22023_4_19 = 0;
                double ns2023_4_19 = -1;
                // This backward scan finds the newest row with a positive date and a time in
                // range, for use as the reference point in the check below; the row needs only
                // three columns here.
                for (int i = n - 1; i >= 0; i--)
                {
                    string[] aLine = parts[i];
                    if (aLine.Length > 2)
                    {
                        int nd_i = 0;
                        try
                        {
                            nd_i = int.Parse(aLine[0]);
                        }
                        catch
                        {
                            //nd_i = 0
                        }
                        if (nd_i > 0)
                        {
                            double ns_i = -1;
                            try
                            {
                                ns_i = double.Parse(aLine[1]);
                            }
                            catch
                            {
                                //ns_i = -1
                            }
                            // Times below 0 or at or above 240000 are rejected here and in every
                            // later time check in this file.
                            if (ns_i >= 0 && ns_i < 240000)
                            {
                                nd22023_4_19 = nd_i;
                                ns2023_4_19 = ns_i;
                                break;
                            }
                        }
                    }
                }
                bool csvHasChange = false;
                // The check runs only live, not in backtest, while connected, and only when the
                // scan found a valid reference row.
                if (!IsBacktest && IsConnected && nd22023_4_19 > 0 && ns2023_4_19 >= 0)
                {
                    int key22023_4_19 = CalcTradingSeconds(index, nd22023_4_19, (int)ns2023_4_19, RetryCount, PageIndex, ContractYear[key], BatchCounts[key], TradeSessions[key].wkBegin, TradeSessions[key].wkEnd);
                    // When CalcTradingSeconds returns 28800 or more for the newest row, the CSV
                    // file is emptied on disk and no bars are loaded from it.
                    if (key22023_4_19 >= 28800)
                    {
                        App.Config.FileUtil.ClearTextFile(csvFile);
                        csvHasChange = true;
                    }
                }
                if (!csvHasChange)
                {
                    // Rows are added oldest first, in file order, so list index 0 is the oldest
                    // bar kept.
                    for (int i = 0; i < n; i++)
                    {
                        string[] aLine = parts[i];
                        // A row needs at least six columns: date, time and four prices. Each price
                        // must parse to a positive number, and any failed parse or zero value
                        // drops the row without an error.
                        if (aLine.Length > 5)
                        {
                            #region int nd = 0;
                            int nd = 0;
                            try
                            {
                                nd = int.Parse(aLine[0]);
                            }
                            catch
                            {
                                //int nd = 0;
                            }
                            #endregion
                            if (nd > 0)
                            {
                                #region int ns = -1;
                                double ns = -1;
                                try
                                {
                                    ns = double.Parse(aLine[1]);
                                }
                                catch
                                {
                                    //double ns = -1
                                }
                                #endregion
                                if (ns >= 0 && ns < 240000)
                                {
                                    #region int nO = 0;
                                    double nO = 0;
                                    try
                                    {
                                        nO = double.Parse(aLine[2]);
                                    }
                                    catch
                                    {
                                        //double nO = 0
                                    }
                                    #endregion
                                    if (nO > 0)
                                    {
                                        #region int nH = 0;
                                        double nH = 0;
                                        try
                                        {
                                            nH = double.Parse(aLine[3]);
                                        }
                                        catch
                                        {
                                            // double nH = 0
                                        }
                                        #endregion
                                        if (nH > 0)
                                        {
                                            #region int nL = 0;
                                            double nL = 0;
                                            try
                                            {
                                                nL = double.Parse(aLine[4]);
                                            }
                                            catch
                                            {
                                                //double nL = 0
                                            }
                                            #endregion
                                            if (nL > 0)
                                            {
                                                #region int nC = 0;
                                                double nC = 0;
                                                try
                                                {
                                                    nC = double.Parse(aLine[5]);
                                                }
                                                catch
                                                {
                                                    //int nC = 0；
                                                }
                                                #endregion
                                                if (nC > 0)
                                                {
                                                    int nV = 0;
                                                    double nOI = 0;
                                                    // Volume in column 6 and open interest in column 7
                                                    // are optional and default to 0; a bad value there
                                                    // keeps the row with 0 instead of dropping it.
                                                    if (aLine.Length > 6)
                                                    {
                                                        #region double nV = 0,
                                                        try
                                                        {
                                                            nV = int.Parse(aLine[6]);
                                                        }
                                                        catch
                                                        {
                                                            //int nV = 0
                                                        }
                                                        if (aLine.Length > 7)
                                                        {
                                                            #region int nOI = 0
                                                            try
                                                            {
                                                                nOI = double.Parse(aLine[7]);
                                                            }
                                                            catch
                                                            {
                                                                //int nOI = 0；
                                                            }
                                                            #endregion
                                                        }
                                                        #endregion
                                                    }
                                                    Bar aBar = new Bar();
                                                    aBar.date = nd;
                                                    aBar.time = ns;
                                                    aBar.Open = nO;
                                                    aBar.High = nH;
                                                    aBar.Low = nL;
                                                    aBar.Close = nC;
                                                    aBar.Volume = nV;
                                                    aBar.OpenInterest = nOI;
                                                    BarSeries[key].Add(aBar);
                                                    // Session state is reset only from the final line
                                                    // read. If that line was rejected, ResetSessionState
                                                    // is not called at all, even when earlier rows were
                                                    // loaded.
                                                    if (i == n - 1)
                                                    {
                                                        ResetSessionState(index, nd, ns, ContractYear[key], BatchCounts[key], TradeSessions[key].wkBegin, TradeSessions[key].wkEnd);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // BarCounts2 is set from the list actually built, so rejected rows are never counted.
            // VisibleEnd stays -1 from InitializeInstrument (EnterSimulatedMarket in the random
            // market) when there are no bars.
            BarCounts2[key] = BarSeries[key].Count;
            LogState("bars[" + key + "]赋值，其barsN为" + BarCounts2[key].ToString());
            if (BarCounts2[key] > 0)
            {
                // VisibleEnd points at the newest bar, so 120 loaded bars give VisibleEnd 119.
                VisibleEnd[key] = BarCounts2[key] - 1;
                if (IsBacktest)
                {
                    // In backtest, VarianceValues takes the open interest of the newest bar.
                    VarianceValues[key] = BarSeries[key].Last().OpenInterest;
                }
                // The four per-bar updates run for every bar from index 0 upward, in this order
                // within each bar.
                for (int i = 0; i < BarCounts2[key]; i++)
                {
                    UpdateObv(key, i);
                    UpdateSwingIndex(key, i);
                    ComputeIndicatorsAt(key, i, false);
                    UpdateBarExtremes(key, i, false);
                }
                // These two checks only log; no data is added to a chart here.
                if (!string.IsNullOrEmpty(IndicatorTypes[key]))
                {
                    LogState(key + "主图指标添加数据");
                }
                if (IndicatorCounts[key] > 0)
                {
                    LogState(key + "副图指标添加数据");
                }
            }
            else
            {
                // With no bars, the slot is set up with -1 for its three position arguments.
                InitInstrumentSlot(index, -1, -1, -1);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateSegs(string insCode, string key)
        {
            LogState("createSegs(" + insCode + ", " + key + ")");
            // In backtest, DayVolume is rebuilt below from segment volumes, so it is zeroed first.
            if (IsBacktest)
            {
                DayVolume[key] = 0;
            }
            // As with bars, the existing list is cleared and reused.
            if (SegmentHistory.ContainsKey(key))
            {
                SegmentHistory[key].Clear();
            }
            else
            {
                SegmentHistory.Add(key, new List<ChartSegment>());
            }
            // DayOpen at 0 means not yet seeded, so the first valid row below sets the open, high
            // and low.
            DayOpen[key] = 0;
            // Rows are accepted only when their date lies between TradeSizes[key] and Period[key],
            // both ends included.
            int ntbA = TradeSizes[key];
            int ntbE = Period[key];
            string lineCsvFile = CsvDir + insCode + "_m1.csv";
            // Up to the last 1000 lines of the minute file are read.
            string[][] parts = App.Config.FileUtil.ReadLastLines(lineCsvFile, 1000, ',');
            if (parts != null && parts.Length > 0)
            {
                int n = parts.Length;
                for (int i = 0; i < n; i++)
                {
                    string[] aLine = parts[i];
                    if (aLine.Length > 5)
                    {
                        #region int nd = 0;
                        int nd = 0;
                        try
                        {
                            nd = int.Parse(aLine[0]);
                        }
                        catch
                        {
                            //int nd = 0;
                        }
                        #endregion
                        if (nd >= ntbA && nd <= ntbE)
                        {
                            #region int ns = -1;
                            double ns = -1;
                            try
                            {
                                ns = double.Parse(aLine[1]);
                            }
                            catch
                            {
                                //int ns = -1
                            }
                            #endregion
                            // Besides the time range, IsSignalConfirmed must accept the date and
                            // time, or the row is skipped entirely.
                            if (ns >= 0 && ns < 240000 && IsSignalConfirmed(key, nd, ns))
                            {
                                #region if (DayOpen[key] <= 0)
                                // The first valid open price seeds DayOpen, DayHigh and
                                // DayLow together. Later rows only raise DayHigh and lower
                                // DayLow, so these two act as a running high and low.
                                if (DayOpen[key] <= 0)
                                {
                                    #region int nO = 0;
                                    double nO = 0;
                                    try
                                    {
                                        nO = double.Parse(aLine[2]);
                                    }
                                    catch
                                    {
                                        //int nO = 0
                                    }
                                    #endregion
                                    if (nO > 0)
                                    {
                                        DayOpen[key] = nO;
                                        DayHigh[key] = nO;
                                        DayLow[key] = nO;
                                    }
                                }
                                #endregion
                                #region int nH = 0;
                                double nH = 0;
                                try
                                {
                                    nH = double.Parse(aLine[3]);
                                }
                                catch
                                {
                                    //int nH = 0
                                }
                                #endregion
                                // The high and low are updated before the close is checked, so a
                                // row with a bad close still widens DayHigh and DayLow without
                                // becoming a segment.
                                if (nH > DayHigh[key])
                                {
                                    DayHigh[key] = nH;
                                }
                                #region int nL = 0;
                                double nL = 0;
                                try
                                {
                                    nL = double.Parse(aLine[4]);
                                }
                                catch
                                {
                                    //int nL = 0
                                }
                                #endregion
                                // Only a positive low lowers DayLow, so a missing low column,
                                // parsed as 0, never drags it to zero.
                                if (nL > 0 && nL < DayLow[key])
                                {
                                    DayLow[key] = nL;
                                }
                                #region int C = 0;
                                double C = 0;
                                try
                                {
                                    C = double.Parse(aLine[5]);
                                }
                                catch
                                {
                                    //int C = 0
                                }
                                #endregion
                                // Only rows with a positive value in column 5 become segments.
                                if (C > 0)
                                {
                                    int V=0;
                                    // Volume in column 6 is optional and stays 0 when absent or
                                    // unparsable.
                                    if (aLine.Length>6)
                                    {
                                        #region int V = 0
                                        try
                                        {
                                            V = int.Parse(aLine[6]);
                                        }
                                        catch
                                        {
                                            //int V = 0
                                        }
                                        #endregion
                                        // In backtest, volume is added as an absolute value, so -5
                                        // adds 5. Nothing is added until DayOpen has been seeded
                                        // by a valid open.
                                        if (IsBacktest)
                                        {
                                            if (DayOpen[key] > 0)
                                            {
                                                int VAbs = V;
                                                if (VAbs < 0)
                                                {
                                                    VAbs = -VAbs;
                                                }
                                                DayVolume[key] += VAbs;
                                            }
                                        }
                                    }
                                    ChartSegment wSegs_i = new ChartSegment();
                                    wSegs_i.date = nd;
                                    // The time is truncated to an int for the segment, so any
                                    // fractional part is dropped.
                                    wSegs_i.time = (int)ns;
                                    wSegs_i.C = C;
                                    wSegs_i.V = V;
                                    SegmentHistory[key].Add(wSegs_i);
                                }
                            }
                        }
                    }
                }
            }
            // The line file is read only when the minute file produced no segments at all. DayOpen
            // may already be set from minute rows that had a valid open but no valid close.
            if (SegmentHistory[key].Count <= 0)
            {
                lineCsvFile = CsvDir + insCode + "_line.csv";
                parts = App.Config.FileUtil.ReadLastLines(lineCsvFile, 1000, ',');
                if (parts != null && parts.Length > 0)
                {
                    int n = parts.Length;
                    for (int i = 0; i < n; i++)
                    {
                        string[] aLine = parts[i];
                        // Line rows need only three columns: date, time and one price. Here the
                        // time must parse as an int, so a time with a fractional part fails and
                        // the row is rejected.
                        if (aLine.Length > 2)
                        {
                            #region int nd = 0;
                            int nd = 0;
                            try
                            {
                                nd = int.Parse(aLine[0]);
                            }
                            catch
                            {
                                //int nd = 0;
                            }
                            #endregion
                            if (nd >= ntbA && nd <= ntbE)
                            {
                                #region int ns = -1;
                                int ns = -1;
                                try
                                {
                                    ns = int.Parse(aLine[1]);
                                }
                                catch
                                {
                                    //int ns = -1
                                }
                                #endregion
                                if (ns >= 0 && ns < 240000 && IsSignalConfirmed(key, nd, ns))
                                {
                                    #region int yy = 0;
                                    double yy = 0;
                                    try
                                    {
                                        yy = double.Parse(aLine[2]);
                                    }
                                    catch
                                    {
                                        //int yy = 0;
                                    }
                                    #endregion
                                    // The single price column stands in for open, high and low: it
                                    // seeds all three on the first row and then widens DayHigh and
                                    // DayLow.
                                    if (yy > 0)
                                    {
                                        if (DayOpen[key] <= 0)
                                        {
                                            DayOpen[key] = yy;
                                            DayHigh[key] = yy;
                                            DayLow[key] = yy;
                                        }
                                        else
                                        {
                                            if (yy > DayHigh[key])
                                            {
                                                DayHigh[key] = yy;
                                            }
                                            if (yy < DayLow[key])
                                            {
                                                DayLow[key] = yy;
                                            }
                                        }
                                        int V=0;
                                        // Volume is optional in column 3 and defaults to 0.
                                        if (aLine.Length > 3)
                                        {
                                            #region int V = 0
                                            try
                                            {
                                                V = int.Parse(aLine[3]);
                                            }
                                            catch
                                            {
                                                //int V = 0
                                            }
                                            #endregion
                                        }
                                        ChartSegment wSegs_i = new ChartSegment();
                                        wSegs_i.date = nd;
                                        wSegs_i.time = ns;
                                        wSegs_i.C = yy;
                                        wSegs_i.V = V;
                                        SegmentHistory[key].Add(wSegs_i);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            int segsN = SegmentHistory[key].Count();

            LogState("segs[" + key + "]赋值，其Count为" + segsN.ToString());
            // The pass below fills a running value for each segment and widens the four
            // per-product extremes; it is skipped when there are no segments.
            if (segsN > 0)
            {
                for (int i = 0; i < segsN; i++)
                {
                    if (i > 0)
                    {
                        // ind is the cumulative mean of the segment values up to this index. For
                        // values 10, 12 and 14 it gives 10, then (1*10+12)/2 = 11, then
                        // (2*11+14)/3 = 12.
                        SegmentHistory[key][i].ind = (i * SegmentHistory[key][i - 1].ind + SegmentHistory[key][i].C) / (i + 1);
                    }
                    else
                    {
                        SegmentHistory[key][i].ind = SegmentHistory[key][i].C;
                    }
                    double tmpDouble1;
                    double tmpDouble2;
                    // The first segment's bounds also include DayOpen. With DayOpen 100 and a
                    // first value of 102, the bounds are 102 and 100; later segments use their own
                    // value for both bounds.
                    if (i <= 0)
                    {
                        tmpDouble1 = Max(DayOpen[key], SegmentHistory[key][i].C);
                        tmpDouble2 = Common.NumberHelper.Min(DayOpen[key], SegmentHistory[key][i].C);
                    }
                    else
                    {
                        tmpDouble1 = SegmentHistory[key][i].C;
                        tmpDouble2 = SegmentHistory[key][i].C;
                    }
                    // Max of the larger bound and ind can only raise BasisValues. Starting from 0,
                    // the example above gives 102.
                    if (tmpDouble1 > BasisValues[key] || SegmentHistory[key][i].ind > BasisValues[key])
                    {
                        BasisValues[key] = Max(tmpDouble1, SegmentHistory[key][i].ind);
                    }
                    // ForwardValues can only fall. From 1000000, the example above gives 100.
                    if (tmpDouble2 < ForwardValues[key] || SegmentHistory[key][i].ind < ForwardValues[key])
                    {
                        ForwardValues[key] = Common.NumberHelper.Min(tmpDouble2, SegmentHistory[key][i].ind);
                    }
                    // MaxPositions and BlockCounts become the largest and smallest absolute
                    // segment volume seen across the loop.
                    int xG = Common.NumberHelper.GetAbsoluteInt(SegmentHistory[key][i].V);
                    if (xG > MaxPositions[key])
                    {
                        MaxPositions[key] = xG;
                    }
                    if (xG < BlockCounts[key])
                    {
                        BlockCounts[key] = xG;
                    }
                }
                // The high and low of the running value and of the volume are written to the log
                // in a single message.
                string[] stri = new string[19];
                stri[0] = key;
                stri[1] = "分时主图指标添加数据\r\nlineMainH[";
                stri[2] = key;
                stri[3] = "] = ";
                stri[4] = BasisValues[key].ToString();
                stri[5] = "\r\nlineMainL[";
                stri[6] = key;
                stri[7] = "] = ";
                stri[8] = ForwardValues[key].ToString();
                stri[9] = "\r\n";
                stri[10] = key;
                stri[11] = "分时副图指标添加数据\r\nlineIndH[";
                stri[12] = key;
                stri[13] = "] = ";
                stri[14] = MaxPositions[key].ToString();
                stri[15] = "\r\nlineIndL[";
                stri[16] = key;
                stri[17] = "] = ";
                stri[18] = BlockCounts[key].ToString();
                LogState(string.Concat(stri));
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadOrderInfo(string insCode, bool virNotReal)
        {
            string funcName;
            string ordPath;
            // true reads the order file from LongRecordDirectory into LongOrdersByContract; false
            // reads it from PendingNoteC into FinishedOrders. Both lists are keyed by contract
            // code, not by product.
            if (virNotReal)
            {
                funcName = "getOrderInfo(" + insCode + ", 仿真)";
                ordPath = LongRecordDirectory + insCode + "_Order.ini";
                if (!LongOrdersByContract.ContainsKey(insCode))
                {
                    LongOrdersByContract.Add(insCode, new List<Order>());
                }
                else
                {
                    // A new list replaces the old one instead of clearing it, so any reference
                    // held elsewhere still points at the previous orders.
                    LongOrdersByContract[insCode] = new List<Order>();
                }
            }
            else
            {
                funcName = "getOrderInfo(" + insCode + ", 实盘)";
                ordPath = PendingNoteC + insCode + "_Order.ini";
                if (!FinishedOrders.ContainsKey(insCode))
                {
                    FinishedOrders.Add(insCode, new List<Order>());
                }
                else
                {
                    FinishedOrders[insCode] = new List<Order>();
                }
            }
            LogState(funcName);
            // Sections are read as "0", "1", "2" and so on until the first one without an
            // UnfilledLot value, so a gap in the numbering ends the load there.
            for (int i = 0; ; i++)
            {
                if (string.IsNullOrEmpty(App.Config.FileUtil.ReadIniValue(ordPath, i.ToString(), "UnfilledLot")))
                {
                    break;
                }
                string s = i.ToString();
                #region int unfilledVol = 0;
                int unfilledVol = 0;
                try
                {
                    unfilledVol = int.Parse(App.Config.FileUtil.ReadIniValue(ordPath, s, "UnfilledLot"));
                }
                catch
                {
                    //int unfilledVol = 0
                }
                #endregion
                // A row is kept only when unfilled lots > 0, price > 0, direction is 1 or -1, type
                // is 1, 0, -1 or -2, and ref >= 0. Any failed check skips the row and moves on to
                // the next section.
                if (unfilledVol > 0)
                {
                    #region double price = 0;
                    double price = 0;
                    try
                    {
                        price = double.Parse(App.Config.FileUtil.ReadIniValue(ordPath, s, "Price"));
                    }
                    catch
                    {
                        //double price = 0
                    }
                    #endregion
                    if (price > 0)
                    {
                        #region int dir = 0;
                        int dir = 0;
                        try
                        {
                            dir = int.Parse(App.Config.FileUtil.ReadIniValue(ordPath, s, "Direction"));
                        }
                        catch
                        {
                            //int dir = 0
                        }
                        #endregion
                        if (dir == 1 || dir == -1)
                        {
                            #region int type = 100
                            // A missing or bad Type leaves 100, which is outside the accepted set,
                            // so the row is dropped.
                            int type = 100;
                            try
                            {
                                type = int.Parse(App.Config.FileUtil.ReadIniValue(ordPath, s, "Type"));
                            }
                            catch
                            {
                                //int type = 100
                            }
                            #endregion
                            if (type == 1 || type == 0 || type == -1 || type == -2)
                            {
                                #region int reff = 0;
                                int reff = 0;
                                try
                                {
                                    reff = int.Parse(App.Config.FileUtil.ReadIniValue(ordPath, s, "Ref"));
                                }
                                catch
                                {
                                    //int reff = 0
                                }
                                #endregion
                                // A missing Ref parses to the default 0, which still passes this
                                // check.
                                if (reff >= 0)
                                {
                                    #region string sysID
                                    string sysID = App.Config.FileUtil.ReadIniValue(ordPath, s, "SysID");
                                    #endregion
                                    // The record read with false needs a non-empty SysID to be
                                    // kept; the one read with true does not.
                                    if (virNotReal || !string.IsNullOrEmpty(sysID))
                                    {
                                        #region int fID = 0
                                        // A missing FrontID or SessionID does not reject the row;
                                        // each defaults to 0.
                                        int fID = 0;
                                        try
                                        {
                                            fID = int.Parse(App.Config.FileUtil.ReadIniValue(ordPath, s, "FrontID"));
                                        }
                                        catch
                                        {
                                            //int fID = 0
                                        }
                                        #endregion
                                        #region int sID = 0
                                        int sID = 0;
                                        try
                                        {
                                            sID = int.Parse(App.Config.FileUtil.ReadIniValue(ordPath, s, "SessionID"));
                                        }
                                        catch
                                        {
                                            //int sID = 0
                                        }
                                        #endregion
                                        // Each row that passes is handed to AddOrder with its
                                        // parsed fields, a false flag and the mode flag.
                                        AddOrder(insCode, unfilledVol, price, dir, type, reff, sysID, fID, sID, false, virNotReal);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The resulting list for this contract is logged, formatted by FormatOrders.
            if (virNotReal)
            {
                LogState("virOrderInfo[" + insCode + "] = " + App.Config.FileUtil.FormatOrders(LongOrdersByContract[insCode]));
            }
            else
            {
                LogState("orderInfo[" + insCode + "] = " + App.Config.FileUtil.FormatOrders(FinishedOrders[insCode]));
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadPositionInfo(string insCode, string key, bool virNotReal)
        {
            string funcName;
            string posPath;
            // true resets the four values CloseSellVolume, PrimaryBidPrice, CloseBuyVolume and
            // DeltaValues, plus the two lists LongPositions2 and LongYesterdayPositions. false
            // resets LongPosition, LongCost, BuyVolume and GammaValues, plus LongPositions and
            // PositionsByAccount. All of this happens before any row is replayed.
            if (virNotReal)
            {
                funcName = "getPositionInfo(" + insCode + ", " + key + ", 仿真)";
                posPath = LongRecordDirectory + insCode + "_Position.ini";
                CloseSellVolume[key] = 0;
                PrimaryBidPrice[key] = 0;
                CloseBuyVolume[key] = 0;
                DeltaValues[key] = 0;
                // As with orders, lists are replaced with new ones, keyed by contract code.
                if (!LongPositions2.ContainsKey(insCode))
                {
                    LongPositions2.Add(insCode, new List<Position>());
                }
                else
                {
                    LongPositions2[insCode] = new List<Position>();
                }
                if (!LongYesterdayPositions.ContainsKey(insCode))
                {
                    LongYesterdayPositions.Add(insCode, new List<Position>());
                }
                else
                {
                    LongYesterdayPositions[insCode] = new List<Position>();
                }
            }
            else
            {
                funcName = "getPositionInfo(" + insCode + ", " + key + ", 实盘)";
                posPath = PendingNoteC + insCode + "_Position.ini";
                LongPosition[key] = 0;
                LongCost[key] = 0;
                BuyVolume[key] = 0;
                GammaValues[key] = 0;
                if (!LongPositions.ContainsKey(insCode))
                {
                    LongPositions.Add(insCode, new List<Position>());
                }
                else
                {
                    LongPositions[insCode] = new List<Position>();
                }
                if (!PositionsByAccount.ContainsKey(insCode))
                {
                    PositionsByAccount.Add(insCode, new List<Position>());
                }
                else
                {
                    PositionsByAccount[insCode] = new List<Position>();
                }
            }
            LogState(funcName);
            // Sections are read from "0" upward until the first one without a TradingDay value.
            for (int i = 0; ; i++)
            {
                if (string.IsNullOrEmpty(App.Config.FileUtil.ReadIniValue(posPath, i.ToString(), "TradingDay")))
                {
                    break;
                }
                string s = i.ToString();
                #region int qi = 0;
                int qi = 0;
                try
                {
                    qi = int.Parse(App.Config.FileUtil.ReadIniValue(posPath, s, "TradingDay"));
                }
                catch
                {
                    //int qi = 0
                }
                #endregion
                // A row is kept only when the trading day is positive, price > 0, volume > 0 and
                // direction is 1 or -1; any failure skips just that row.
                if (qi > 0)
                {
                    #region double pri = 0;
                    double pri = 0;
                    try
                    {
                        pri = double.Parse(App.Config.FileUtil.ReadIniValue(posPath, s, "Price"));
                    }
                    catch
                    {
                        //double pri = 0
                    }
                    #endregion
                    if (pri > 0)
                    {
                        #region int volu = 0;
                        int volu = 0;
                        try
                        {
                            volu = int.Parse(App.Config.FileUtil.ReadIniValue(posPath, s, "Volume"));
                        }
                        catch
                        {
                            //int volu = 0
                        }
                        #endregion
                        if (volu > 0)
                        {
                            #region int dire = 0;
                            int dire = 0;
                            try
                            {
                                dire = int.Parse(App.Config.FileUtil.ReadIniValue(posPath, s, "Direction"));
                            }
                            catch
                            {
                                //int dire = 0
                            }
                            #endregion
                            if (dire == 1 || dire == -1)
                            {
                                // Each kept row is replayed through RecordTrade with its
                                // direction, volume, price and trading day, 0 in the other two
                                // numeric slots, and the mode flag.
                                RecordTrade(insCode, key, dire, volu, pri, 0, qi, 0, virNotReal);
                            }
                        }
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnsubscribeInactiveInstruments()
        {
            // Collects contracts from ActiveMainContracts and passes each one to SubscribeQuote
            // once.
            List<string> redundantIns = new List<string>();
            for (int i = 0; i < ActiveMainContracts.Count; i++)
            {
                bool isRedun = false;
                // The active contract is mapped to its product key. Only products in
                // ActiveProductIds are considered, and each contract is listed once.
                string key = App.Config.FileUtil.ResolveAlias(ActiveMainContracts[i]);
                if (ActiveProductIds.Contains(key))
                {
                    // A contract is collected when its product has LongFlags set, has no non-empty
                    // entry in ContractCodes, or has exactly this contract as its ContractCodes
                    // entry. Contracts of products outside ActiveProductIds are never collected.
                    if (LongFlags[key] || !ContractCodes.ContainsKey(key) || string.IsNullOrEmpty(ContractCodes[key]))
                    {
                        isRedun = true;
                    }
                    else if (ContractCodes[key].Equals(ActiveMainContracts[i]))
                    {
                        isRedun = true;
                    }
                }
                if (isRedun && !redundantIns.Contains(ActiveMainContracts[i]))
                {
                    redundantIns.Add(ActiveMainContracts[i]);
                }
            }
            // Each collected contract is passed to SubscribeQuote in the order it was first found.
            for (int i = 0; i < redundantIns.Count; i++)
            {
                CtpMarketData.MarketDataHandler.SubscribeQuote(redundantIns[i]);
            }
        }
    }
}
