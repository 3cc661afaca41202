/*
 * Keeps the trading book in step with fills: it records opened lots, closes lots oldest-first,
 * works out fees and net profit, and tracks how far conditional orders have been filled.
 * RecordTrade appends an opened lot to a per-key list and folds it into a per-symbol volume and
 * average cost. ClosePositions takes lots from the head of the opposite list, pricing each slice
 * with CalculateProfitAndFee and booking it through UpdateProfit. Each path has a real and a
 * virtual variant chosen by virOpen, and they share static dictionaries, account fields and INI
 * files. HandleConditionalOrderFill updates only the remaining-lot counters and waiting flags of
 * conditional orders.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using App.Config;
using CTPUI;

namespace TechnicalIndicators
{
    partial class IndicatorCalculator
    {
        /// <summary>
        /// Books an opening fill: it optionally adjusts available funds, appends a Position lot to
        /// the list for s_k, writes a deal-log line and saves when pid is positive, then updates
        /// the symbol's running volume and average cost. A positive buyVol books onto the long
        /// lists (LongPositions, or LongPositions2 when virOpen) and a negative one onto the short
        /// lists (PositionsByAccount, or LongYesterdayPositions when virOpen). Only the sign of
        /// buyVol is used here; vol supplies the lot count.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void RecordTrade(string s_k,string symbol,int buyVol,int vol,double buyPrice, double closePrice, int day,int pid, bool virOpen)
        {
            double triCloseProfit;

            // A closePrice of zero or below skips the fund adjustment entirely. This step runs
            // before the buyVol check, so it still applies when buyVol is zero and the method
            // returns without booking a lot.
            if (closePrice > 0)
            {
                // For example, 2 lots with buyPrice 100, closePrice 103, multiplier 10 and margin
                // rate 0.1 give 2 * 3 * 10 * 0.1 = 6 added to funds.
                triCloseProfit = vol * (closePrice - buyPrice) * ContractMultiplier[symbol] * MarginRate[symbol];
                if (virOpen)
                {
                    AddVirtualAvailableFunds(triCloseProfit, 1);
                }
                else
                {
                    AddAvailableFunds(triCloseProfit, 1);
                }
                // Available lots are recomputed from the new funds, and the chart text refreshes
                // only while the chart form is active.
                UpdateAvailableLots();
                if (IsChartFormActive)
                {
                    UiInvoker.Invoke(FormChart.updateFormChartTextCallback);
                }
            }

            List<Position> pi;
            string pk;
            // Lists are created on first use, so the indexing below never misses a key.
            if (buyVol > 0)
            {

                if (virOpen)
                {
                    if (!LongPositions2.ContainsKey(s_k))
                    {
                        LongPositions2.Add(s_k, new List<Position>());
                    }
                    pi = LongPositions2[s_k];
                }
                else
                {
                    if (!LongPositions.ContainsKey(s_k))
                    {
                        LongPositions.Add(s_k, new List<Position>());
                    }
                    pi = LongPositions[s_k];
                }

                pk = "B";
            }
            else if (buyVol < 0)
            {
                if (virOpen)
                {
                    if (!LongYesterdayPositions.ContainsKey(s_k))
                    {
                        LongYesterdayPositions.Add(s_k, new List<Position>());
                    }
                    pi = LongYesterdayPositions[s_k];
                }
                else
                {
                    if (!PositionsByAccount.ContainsKey(s_k))
                    {
                        PositionsByAccount.Add(s_k, new List<Position>());
                    }
                    pi = PositionsByAccount[s_k];
                }
                pk = "S";
            }
            else
            {
                return;
            }

            string pp;
            // The deal log is written and the positions are saved only when pid is positive, so a
            // call with pid 0 changes the in-memory book alone.
            if (pid > 0)
            {
                string po;
                if (IsBacktest)
                {
                    po = RandomDateValue.ToString();
                }
                else
                {
                    po = Common.NumberHelper.GetErrorCode().ToString();
                }
                // The open record has the form prefix,pid,N,side,lots,price, with B for long and S
                // for short. The prefix comes from RandomDateValue in backtests and otherwise from
                // Common.NumberHelper.GetErrorCode().
                pp = po + "," + pid + ",N," + pk + "," + vol + "," + buyPrice;
                FileUtil.AppendDealLog(s_k, pp, virOpen);
            }

            // New lots go to the end, so each list stays oldest-first; ClosePositions relies on
            // this when it consumes from index 0.
            Position now = new Position();
            now.day = day;
            now.AveragePrice = buyPrice;
            now.Volume = vol;
            pi.Add(now);
            // The list was already changed in place, so these assignments store the same reference
            // back; what they add is the state log of the whole list.
            if (buyVol > 0)
            {
                if (virOpen)
                {
                    LongPositions2[s_k] = pi;
                    LogState("virLongInfo[" + s_k + "] = " + FileUtil.FormatPositions(LongPositions2[s_k]));
                }
                else
                {
                    LongPositions[s_k] = pi;
                    LogState("longInfo[" + s_k + "] = " + FileUtil.FormatPositions(LongPositions[s_k]));
                }
            }
            else
            {
                if (virOpen)
                {
                    LongYesterdayPositions[s_k] = pi;
                    LogState("virShortInfo[" + s_k + "] = " + FileUtil.FormatPositions(LongYesterdayPositions[s_k]));
                }
                else
                {
                    PositionsByAccount[s_k] = pi;
                    LogState("shortInfo[" + s_k + "] = " + FileUtil.FormatPositions(PositionsByAccount[s_k]));
                }
            }
            if (pid > 0)
            {
                SavePositions(s_k, virOpen);
            }


            if (buyVol > 0)
            {
                if (virOpen)
                {
                    // This is a volume-weighted average cost. Holding 2 at 100 and adding 3 at 110
                    // gives (2*100 + 3*110) / 5 = 106, and the volume becomes 5. When the held
                    // volume is 0 the result is simply buyPrice.
                    PrimaryBidPrice[symbol] = (CloseSellVolume[symbol] * PrimaryBidPrice[symbol] + vol * buyPrice) / (CloseSellVolume[symbol] + vol);
                    CloseSellVolume[symbol] += vol;
                    LogState("virLongCost[" + symbol + "] = " + Common.NumberHelper.FormatWithAdaptivePrecision(PrimaryBidPrice[symbol], UnitSize[symbol]) +
                        "\r\nvirLongVol[" + symbol + "] = " + CloseSellVolume[symbol].ToString());
                }
                else
                {
                    LongCost[symbol] = (LongPosition[symbol] * LongCost[symbol] + vol * buyPrice) / (LongPosition[symbol] + vol);
                    LongPosition[symbol] += vol;
                    LogState("longCost[" + symbol + "] = " + Common.NumberHelper.FormatWithAdaptivePrecision(LongCost[symbol], UnitSize[symbol]) +
                        "\r\nlongVol[" + symbol + "] = " + LongPosition[symbol].ToString());
                }

                // The early return keeps the short-side averaging below from running for long
                // opens.
                HighPrices[symbol] = (Double)buyPrice;
                MidPrices[symbol] = (Double)buyPrice;
                return;
            }


            // Short opens use the same weighted average, with DeltaValues/CloseBuyVolume for the
            // virtual book and GammaValues/BuyVolume for the real one.
            if (virOpen)
            {
                DeltaValues[symbol] = (CloseBuyVolume[symbol] * DeltaValues[symbol] + vol * buyPrice) / (CloseBuyVolume[symbol] + vol);
                CloseBuyVolume[symbol] += vol;
                LogState("virShortCost[" + symbol + "] = " + Common.NumberHelper.FormatWithAdaptivePrecision(DeltaValues[symbol], UnitSize[symbol]) +
                    "\r\nvirShortVol[" + symbol + "] = " + CloseBuyVolume[symbol].ToString());
            }
            else
            {
                GammaValues[symbol] = (BuyVolume[symbol] * GammaValues[symbol] + vol * buyPrice) / (BuyVolume[symbol] + vol);
                BuyVolume[symbol] += vol;
                LogState("shortCost[" + symbol + "] = " + Common.NumberHelper.FormatWithAdaptivePrecision(GammaValues[symbol], UnitSize[symbol]) +
                    "\r\nshortVol[" + symbol + "] = " + BuyVolume[symbol].ToString());
            }
            LastShortPrice[symbol] = (Double)buyPrice;
            BidPrices[symbol] = (Double)buyPrice;
        }

        //收手续费
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static double[] CalculateProfitAndFee(string s_k, Int32 buyVol, int vol, double buyPrice, double closePrice, bool virOpen)
        {


            // Returns {net profit, fee} for closing vol lots that were opened at buyPrice, at
            // closePrice. The lot list is looked up only so that the FreeClose rule can read the
            // oldest lot's day. A positive buyVol reads the short lists and a negative one reads
            // the long lists, which is the reverse of how RecordTrade files its opens.
            string product = ContractCodes[s_k];
            List<Position> inf;
            if (buyVol > 0)
            {
                if (virOpen)
                {
                    inf = LongYesterdayPositions[product];
                }
                else
                {
                    inf = PositionsByAccount[product];
                }
            }
            else if (buyVol < 0)
            {
                if (virOpen)
                {
                    inf = LongPositions2[product];
                }
                else
                {
                    inf = LongPositions[product];
                }
            }
            else
            {
                // A buyVol of zero yields {0, 0} without reading any configuration.
                double[] x;
                x = new Double[2];
                x[0] = 0;
                x[1] = 0;
                return x;
            }

            double fee_rate, volMulti;
            string feeType;
            // Fee settings are read from the s_k section of ConfigFile. A missing or unparsable
            // Fee leaves fee_rate at 0, so both fees come out 0.
            feeType = FileUtil.ReadIniValue(ConfigFile, s_k, "FeeType");
            fee_rate = 0;
            try
            {
                fee_rate = Double.Parse(FileUtil.ReadIniValue(ConfigFile, s_k, "Fee"));
            }
            catch
            {

            }

            // HalfOpenClose halves the volume used for both the opening and the closing fee.
            if (feeType == "HalfOpenClose")
            {
                volMulti = 0.5;
            }
            else
            {
                volMulti = 1;
            }

            double coverFee;

            // A rate below 0.1 is applied to turnover: 2 lots at 3000 with multiplier 10 and rate
            // 0.0001 give 6. A rate of 0.1 or more is charged per lot instead: rate 3 on 2 lots
            // gives 6.
            if (fee_rate < 0.1)
            {
                coverFee = volMulti * vol * buyPrice * ContractMultiplier[s_k] * fee_rate;
            }
            else
            {
                coverFee = volMulti * vol * fee_rate;
            }
            double closeFee;

            // Under FreeClose there is no closing fee when the oldest lot was opened on
            // CurrentDay. inf[0] requires a non-empty list, which the loop in ClosePositions
            // guarantees.
            if (feeType == "FreeClose" && CurrentDay == inf[0].day)
            {
                //免平今
                closeFee = 0;
            }
            else if (fee_rate < 0.1)
            {
                closeFee = volMulti * vol * closePrice * ContractMultiplier[s_k] * fee_rate;
            }
            else
            {
                closeFee = volMulti * vol * fee_rate;
            }
            double fee = closeFee + coverFee;
            // buyVol multiplies the price difference. With buyVol -1, vol 2, buyPrice 100,
            // closePrice 105 and multiplier 10, the result is 2 * -1 * (100 - 105) * 10 = 100.
            // With buyVol 1 and the same prices it is -100.
            double triCloseProfit = vol * buyVol * (buyPrice - closePrice) * ContractMultiplier[s_k];
            double disProfit = triCloseProfit - fee;

            double[] res;
            res = new Double[2];

            // Index 0 carries profit after fees and index 1 the fee total. ClosePositions reads
            // them in this order.
            res[0] = disProfit;
            res[1] = fee;
            return res;

        }

        //平单
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void ClosePositions(string s_k, Int32 buyVol, int vol, double closePrice, int pid, bool virOpen)
        {


            // Closes vol lots oldest-first against the lists keyed by the product code mapped from
            // s_k. For each slice it prices the slice, logs it, books the profit and releases
            // funds. It then saves the list and rebuilds the s_k volume and average cost from the
            // lots that remain. A positive buyVol consumes the short lists and a negative one
            // consumes the long lists; zero returns at once.
            string product = ContractCodes[s_k];
            List<Position> inf;
            string positiveVol;
            if (buyVol > 0)
            {
                if (virOpen)
                {
                    inf = LongYesterdayPositions[product];
                }
                else
                {
                    inf = PositionsByAccount[product];
                }
                positiveVol = "B";
            }
            else if (buyVol < 0)
            {
                if (virOpen)
                {
                    inf = LongPositions2[product];
                }
                else
                {
                    inf = LongPositions[product];
                }
                positiveVol = "S";
            }
            else
            {
                return;
            }

            int rv = vol;//剩余手数
            // Each pass takes from the head lot. Closing 5 against [3@100, 4@102] first takes 3:
            // the head drops to -2 and is removed, and rv becomes 2. It then takes 2 from 4@102,
            // leaving [2@102], and rv becomes -2. If vol exceeds everything held, the loop stops
            // once the list is empty.
            while (rv > 0 && inf.Count > 0)
            {
                int maxv = inf[0].Volume;
                int mv = maxv;
                if (rv < maxv)
                {
                    mv = rv;
                }
                double buyPrice = inf[0].AveragePrice;

                // Each slice is priced at its own lot's open price, so profit and fee follow the
                // lot it came from.
                double[] res = CalculateProfitAndFee(s_k, buyVol, mv, buyPrice, closePrice, virOpen);
                double disProfit, fee;
                disProfit = res[0];
                fee = res[1];

                string pp;
                string po;
                if (IsBacktest)
                {
                    po = RandomDateValue.ToString();
                }
                else
                {
                    po = Common.NumberHelper.GetErrorCode().ToString();
                }
                // The close record has the form prefix,pid,X,side,lots,closePrice,net profit
                // rounded to 2 places. It is written under the product code.
                pp = po + "," + pid + ",X," + positiveVol + "," + mv.ToString() + "," + closePrice.ToString() + "," + Common.NumberHelper.RoundDouble(disProfit, 2);


                FileUtil.AppendDealLog(product, pp, virOpen);
                // Profit and fee are accumulated once per slice, not once per call.
                UpdateProfit(s_k, disProfit, fee);

                // When AskPrice for s_k is zero or more, the slice's margin (lots * open price *
                // multiplier * margin rate) is returned to funds together with its net profit.
                if (AskPrice[s_k] >= 0)
                {
                    double chk = mv * buyPrice * ContractMultiplier[s_k] * MarginRate[s_k] + disProfit;
                    if (virOpen)
                    {
                        AddVirtualAvailableFunds(chk, 1);
                    }
                    else
                    {
                        AddAvailableFunds(chk, 1);
                    }
                    UpdateAvailableLots();
                    if (IsChartFormActive)
                    {
                        UiInvoker.Invoke(FormChart.updateFormChartTextCallback);
                    }
                }




                // Subtracting rv, not mv, can push the head volume below zero when rv exceeds it;
                // the check below then removes that lot. rv goes down by the full head volume,
                // which ends the loop once the request is covered.
                inf[0].Volume -= rv;
                rv -= maxv;
                if (inf[0].Volume <= 0)
                {
                    inf.RemoveAt(0);
                }
            }

            //存
            if (buyVol > 0)
            {
                if (virOpen)
                {
                    LongYesterdayPositions[product] = inf;
                    LogState("virShortInfo[" + product + "] = " + FileUtil.FormatPositions(LongYesterdayPositions[product]));
                }
                else
                {
                    PositionsByAccount[product] = inf;
                    LogState("shortInfo[" + product + "] = " + FileUtil.FormatPositions(PositionsByAccount[product]));
                }
            }
            else
            {
                if (virOpen)
                {
                    LongPositions2[product] = inf;
                    LogState("virLongInfo[" + product + "] = " + FileUtil.FormatPositions(LongPositions2[product]));
                }
                else
                {
                    LongPositions[product] = inf;
                    LogState("longInfo[" + product + "] = " + FileUtil.FormatPositions(LongPositions[product]));
                }
            }
            // The list is saved on every close, whatever pid is, unlike RecordTrade.
            SavePositions(product, virOpen);
            //存后再在s_k中算均价
            Int32 sum = 0;
            double sum2 = 0;
            double pin=0;





            // The aggregates are rebuilt from the remaining lots, not decremented. If nothing is
            // left, the volume and average cost both become 0.
            if (inf.Count > 0)
            {
                foreach (Position a in inf)
                {
                    sum2 += a.Volume * a.AveragePrice;
                    sum += a.Volume;
                }
            }
            if (sum > 0)
            {
                pin = sum2 / sum;
            }



            // These aggregates are keyed by s_k, while the lists they come from are keyed by the
            // product code.
            if (buyVol > 0)
            {
                if (virOpen)
                {
                    CloseBuyVolume[s_k] = sum;
                    DeltaValues[s_k] = pin;
                    LogState("virShortVol[" + s_k + "] = " + CloseBuyVolume[s_k] + "\r\nvirShortCost[" + s_k + "] = " + Common.NumberHelper.FormatWithAdaptivePrecision(DeltaValues[s_k], UnitSize[s_k]));
                }
                else
                {
                    BuyVolume[s_k] = sum;
                    GammaValues[s_k] = pin;
                    LogState("shortVol[" + s_k + "] = " + BuyVolume[s_k] + "\r\nshortCost[" + s_k + "] = " + Common.NumberHelper.FormatWithAdaptivePrecision(GammaValues[s_k], UnitSize[s_k]));
                }

                return;
            }
            if (virOpen)
            {
                CloseSellVolume[s_k] = sum;
                PrimaryBidPrice[s_k] = pin;
                LogState("virLongVol[" + s_k + "] = " + CloseSellVolume[s_k] + "\r\nvirLongCost[" + s_k + "] = " + Common.NumberHelper.FormatWithAdaptivePrecision(PrimaryBidPrice[s_k], 2));
            }
            else
            {
                LongPosition[s_k] = sum;
                LongCost[s_k] = pin;
                LogState("longVol[" + s_k + "] = " + LongPosition[s_k] + "\r\nlongCost[" + s_k + "] = " + Common.NumberHelper.FormatWithAdaptivePrecision(LongCost[s_k], 2));
            }
        }
        //记录收益和手续费
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static void UpdateProfit(string s_k, double disProfit, double fee)
        {
            // Adds one slice's net profit and fee, rounded to 2 places, to three places. The first
            // is the account's closed profit and equity. The second is the per-product trade file,
            // together with the in-memory per-s_k running profit. The third is the s_k section of
            // ExpiredInfoPath.
            string product = ContractCodes[s_k];
            disProfit = Common.NumberHelper.RoundDouble(disProfit, 2);
            fee = Common.NumberHelper.RoundDouble(fee, 2);




            double clsProfit, profit;
            string filename;
            // AutoQuotaEnabled for s_k chooses the virtual account fields and file over the real
            // ones. This choice does not depend on the virOpen flag the callers hold.
            if (AutoQuotaEnabled[s_k])
            {
                clsProfit = FeeRate;
                profit = MaxLossLimit;
                filename = VirtualAccountFile;
            }
            else
            {
                clsProfit = ClosedProfit;
                profit = Equity;
                filename = AccountFile;
            }



            // Closed profit and equity both grow by the same net profit. Both are written to the
            // account file before the in-memory fields are updated.
            clsProfit = Common.NumberHelper.Add(clsProfit, disProfit);
            profit = Common.NumberHelper.Add(profit, disProfit);

            FileUtil.WriteIniValue(filename, "Profit", "CloseProfit", clsProfit.ToString());
            FileUtil.WriteIniValue(filename, "Profit", "Equity", profit.ToString());
            if (AutoQuotaEnabled[s_k])
            {
                FeeRate = clsProfit;
                MaxLossLimit = profit;

                LogState("virClsProfit = " + FeeRate.ToString() + "\r\nvirEquity = " + MaxLossLimit.ToString());
            }
            else
            {
                ClosedProfit = clsProfit;
                Equity = profit;

                LogState("clsProfit = " + ClosedProfit.ToString() + "\r\nequity = " + Equity.ToString());
            }




            // The per-product trade file sits under LongRecordDirectory for the virtual account
            // and under PendingNoteC otherwise.
            string positionFile;
            if (AutoQuotaEnabled[s_k])
            {
                positionFile = LongRecordDirectory + product + "_Trade.ini";
            }
            else
            {
                positionFile = PendingNoteC + product + "_Trade.ini";

            }
            // A missing or unparsable Fee entry counts as 0, so the first close starts the running
            // total.
            double iniFee = 0;
            try
            {
                iniFee = Common.NumberHelper.RoundDouble(Double.Parse(FileUtil.ReadIniValue(positionFile, "Profit", "Fee")), 2);
            }
            catch
            {

            }


            // NetProfit is written from the in-memory HalfLifeValues total rather than read back
            // from the file.
            iniFee = Common.NumberHelper.Add(iniFee, fee);
            HalfLifeValues[s_k] = Common.NumberHelper.Add(HalfLifeValues[s_k], disProfit);
            LogState("singleClsProfit[" + s_k + "] = " + HalfLifeValues[s_k].ToString());
            FileUtil.WriteIniValue(positionFile, "Profit", "Fee", iniFee.ToString());
            FileUtil.WriteIniValue(positionFile, "Profit", "NetProfit", HalfLifeValues[s_k].ToString());




            // The ExpiredInfoPath totals also start at 0 when their entries cannot be parsed.
            double recordProfit = 0;
            double recordFee = 0;
            try
            {
                recordProfit = Common.NumberHelper.RoundDouble(Double.Parse(FileUtil.ReadIniValue(ExpiredInfoPath, s_k, "Profit")), 2);
            }
            catch
            {

            }
            try
            {
                recordFee = Common.NumberHelper.RoundDouble(Double.Parse(FileUtil.ReadIniValue(ExpiredInfoPath, s_k, "Fee")), 2);
            }
            catch
            {

            }


            recordProfit = Common.NumberHelper.Add(recordProfit, disProfit);
            recordFee = Common.NumberHelper.Add(recordFee, fee);


            FileUtil.WriteIniValue(ExpiredInfoPath, s_k, "Profit", recordProfit.ToString());
            FileUtil.WriteIniValue(ExpiredInfoPath, s_k, "Fee", recordFee.ToString());
        }

        /// <summary>
        /// Applies a conditional order fill of tradeLots in direction wtdirection (buy-close,
        /// buy-open, sell-close or sell-open) to that direction's remaining-lot counter. If the
        /// order is used up, it clears waiting flags and trigger values for its side, and a
        /// completed close also cancels the paired open order. Fills are ignored when the remaining
        /// lots are not positive, and unknown directions return without changes.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void HandleConditionalOrderFill(string producta, string s_k, string wtdirection, double tradePrice, int tradeLots)
        {
            // The exchange index is needed only for ToggleReverse.
            int exchangeIndex = FileUtil.FindExchangeIndex(s_k);

            int flag;
            int vol;
            int buyLot;
            int sellLot;
            bool coverWaiting;
            bool waiting;
            DealPackage closePackD;
            DealPackage vclosePackD;
            // buyLot and coverWaiting hold the filled order's remaining lots and waiting flag,
            // while sellLot and waiting hold those of the paired order on the same side. Open and
            // close pair with each other, and vol is the side's trigger value. flag is 1 on the
            // buy side and -1 on the sell side.
            switch (wtdirection)
            {
                case "买平":
                    flag = 1;
                    vol = BuyTrigger[s_k];
                    buyLot = CoverLots[s_k];
                    sellLot = BuyLots[s_k];
                    coverWaiting = CoverWaiting[s_k];
                    waiting = BuyWaiting[s_k];
                    closePackD = BuyCloseDeals[s_k];
                    vclosePackD = BuyOpenDeals[s_k];
                    break;
                case "买开":
                    flag = 1;
                    vol = BuyTrigger[s_k];
                    buyLot = BuyLots[s_k];
                    sellLot = CoverLots[s_k];
                    coverWaiting = BuyWaiting[s_k];
                    waiting = CoverWaiting[s_k];
                    vclosePackD = BuyOpenDeals[s_k];
                    closePackD = BuyCloseDeals[s_k];
                    break;
                case "卖平":
                    flag = -1;
                    vol = CloseBarIndexes[s_k];
                    buyLot = RoundCounts[s_k];
                    sellLot = ShortLots[s_k];
                    coverWaiting = SellWaiting[s_k];
                    waiting = ShortWaiting[s_k];
                    vclosePackD = SellCloseDeals[s_k];
                    closePackD = DealPackagesD[s_k];
                    break;
                case "卖开":
                    flag = -1;
                    vol = CloseBarIndexes[s_k];
                    buyLot = ShortLots[s_k];
                    sellLot = RoundCounts[s_k];
                    coverWaiting = ShortWaiting[s_k];
                    waiting = SellWaiting[s_k];
                    closePackD = DealPackagesD[s_k];
                    vclosePackD = SellCloseDeals[s_k];
                    break;
                // Any other direction string returns before a counter is touched.
                default:
                    flag = 0;
                    vol = 0;
                    buyLot = 0;
                    sellLot = 0;
                    coverWaiting = false;
                    waiting = false;
                    closePackD = new DealPackage();
                    vclosePackD = new DealPackage();
                    return;
            }

            // Remaining 3 with a fill of 2 leaves 1, which is stored below. A further fill of 2
            // gives -1, which counts as completion and is clamped to 0.
            if (buyLot > 0)
            {
                buyLot -= tradeLots;
                LogState(wtdirection + "条件单成交" + tradeLots.ToString() + "手，余" + buyLot.ToString() + "手");

                bool setM = false;
                bool setL = false;
                bool removeW = false;
                bool removec = false;
                if (buyLot <= 0)
                {
                    LogState("条件单完成");
                    // Completing a close order zeroes the side's price: CoverPrice for buy-close,
                    // CashValues for sell-close.
                    if (wtdirection.Contains("平"))
                    {
                        if (flag > 0)
                        {
                            CoverPrice[s_k] = 0;
                        }
                        else
                        {
                            CashValues[s_k] = 0;
                        }
                    }
                    buyLot = 0;
                    if (coverWaiting)
                    {
                        coverWaiting = false;
                        removec = true;
                    }
                    // When the paired order is also exhausted, the side's trigger is reset to 0
                    // and the paired waiting flag is cleared.
                    if (sellLot <= 0)
                    {
                        LogState("此方向条件单完成");
                        vol = 0;
                        setM = true;
                        if (waiting)
                        {
                            waiting = false;
                            removeW = true;
                        }
                    }
                    else
                    {

                        // Completing a close while the paired open still has lots cancels that
                        // open order, along with the trigger and its waiting flag. A completed
                        // open leaves its paired close untouched.
                        if (wtdirection.Contains("平"))
                        {
                            LogState("人工" + wtdirection + "完成，相应开仓条件单也随之取消");
                            sellLot = 0;
                            setL = true;
                            vol = 0;
                            setM = true;
                            if (waiting)
                            {
                                waiting = false;
                                removeW = true;
                            }
                            // A reversal happens only when s_k is not flagged in ApprovedFlags and
                            // AllowReopen is set.
                            if (!ApprovedFlags[s_k] && AllowReopen[s_k])
                            {
                                ToggleReverse(exchangeIndex, s_k);
                            }
                        }

                    }
                }
                // The remaining-lot count is always written back. The trigger, the paired lots and
                // the two waiting flags are written only when the set/remove markers say they
                // changed. The buy-open and sell-open cases mirror the close cases with the roles
                // of the counters swapped.
                switch (wtdirection)
                {
                    case "买平":
                        if (setM)
                        {
                            BuyTrigger[s_k] = vol;
                            LogState("dynTriMsB[" + s_k + "] = " + BuyTrigger[s_k].ToString());
                        }
                        CoverLots[s_k] = buyLot;
                        LogState("dynCoverLot[" + s_k + "] = " + CoverLots[s_k].ToString());
                        if (setL)
                        {
                            BuyLots[s_k] = sellLot;
                            LogState("dynBuyLot[" + s_k + "] = " + BuyLots[s_k].ToString());
                        }
                        if (removec)
                        {
                            CoverWaiting[s_k] = coverWaiting;
                            LogState("coverWaiting[" + s_k + "] = " + CoverWaiting[s_k].ToString());
                        }
                        if (removeW)
                        {
                            BuyWaiting[s_k] = waiting;
                            LogState("buyWaiting[" + s_k + "] = " + BuyWaiting[s_k].ToString());
                        }
                        break;
                    case "买开":
                        if (setM)
                        {
                            BuyTrigger[s_k] = vol;
                            LogState("dynTriMsB[" + s_k + "] = " + BuyTrigger[s_k].ToString());
                        }
                        BuyLots[s_k] = buyLot;
                        LogState("dynBuyLot[" + s_k + "] = " + BuyLots[s_k].ToString());
                        if (setL)
                        {
                            CoverLots[s_k] = sellLot;
                            LogState("dynCoverLot[" + s_k + "] = " + CoverLots[s_k].ToString());
                        }
                        if (removec)
                        {
                            BuyWaiting[s_k] = coverWaiting;
                            LogState("buyWaiting[" + s_k + "] = " + BuyWaiting[s_k].ToString());
                        }
                        if (removeW)
                        {
                            CoverWaiting[s_k] = waiting;
                            LogState("coverWaiting[" + s_k + "] = " + CoverWaiting[s_k].ToString());
                        }
                        break;
                    case "卖平":
                        if (setM)
                        {
                            CloseBarIndexes[s_k] = vol;
                            LogState("dynTriMsS[" + s_k + "] = " + CloseBarIndexes[s_k].ToString());
                        }
                        RoundCounts[s_k] = buyLot;
                        LogState("dynSellLot[" + s_k + "] = " + RoundCounts[s_k].ToString());
                        if (setL)
                        {
                            ShortLots[s_k] = sellLot;
                            LogState("dynShortLot[" + s_k + "] = " + ShortLots[s_k].ToString());
                        }
                        if (removec)
                        {
                            SellWaiting[s_k] = coverWaiting;
                            LogState("sellWaiting[" + s_k + "] = " + SellWaiting[s_k].ToString());
                        }
                        if (removeW)
                        {
                            ShortWaiting[s_k] = waiting;
                            LogState("shortWaiting[" + s_k + "] = " + ShortWaiting[s_k].ToString());
                        }
                        break;
                    case "卖开":
                        if (setM)
                        {
                            CloseBarIndexes[s_k] = vol;
                            LogState("dynTriMsS[" + s_k + "] = " + CloseBarIndexes[s_k].ToString());
                        }
                        ShortLots[s_k] = buyLot;
                        LogState("dynShortLot[" + s_k + "] = " + ShortLots[s_k].ToString());
                        if (setL)
                        {
                            RoundCounts[s_k] = sellLot;
                            LogState("dynSellLot[" + s_k + "] = " + RoundCounts[s_k].ToString());
                        }
                        if (removec)
                        {
                            ShortWaiting[s_k] = coverWaiting;
                            LogState("shortWaiting[" + s_k + "] = " + ShortWaiting[s_k].ToString());
                        }
                        if (removeW)
                        {
                            SellWaiting[s_k] = waiting;
                            LogState("sellWaiting[" + s_k + "] = " + SellWaiting[s_k].ToString());
                        }
                        break;
                }
            }
        }
    }
}
