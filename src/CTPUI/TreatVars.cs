/*
 * Sets up and loads per-product settings kept in static keyed tables on
 * TechnicalIndicators.IndicatorCalculator. initializeVars adds a default entry for one product id
 * to each table that lacks one and leaves existing entries alone. assignVars then overwrites
 * selected entries from INI files: per-product keys come from the file at ExpiredInfoPath, in a
 * section named by the id, and group keys (Lot, TimeIntv, AutoMain, FollowWeb, TradeTimesID) come
 * from RandomSetIniFile or ProductInfoFile, in section i. assignVars indexes the tables directly,
 * so initializeVars must run first for the same id. Missing or unparsable values are swallowed by
 * empty catch blocks, so the value already in the table stays.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CTPUI;
using App.Config;

namespace CTPUI
{
    /// <summary>
    /// Has only static methods and no fields of its own. All state it reads and writes lives on
    /// IndicatorCalculator, so every call for a given id works on the same shared entries.
    /// </summary>
    public class TreatVars
    {
        /// <summary>
        /// Gives prdID an entry in every per-product table, each with a fixed starting value. Every
        /// Add is guarded by ContainsKey, so a second call for the same id changes nothing, and
        /// values already loaded by assignVars survive. NoInlining stops the JIT from folding this
        /// method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void initializeVars(string prdID)
        {
            if (!TechnicalIndicators.IndicatorCalculator.PositionFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.PositionFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.OrderFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.OrderFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.DealSizes.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DealSizes.Add(prdID, 0);
            // ProductLabels stays empty unless assignVars finds a non-empty ExchangeID for this
            // id.
            if (!TechnicalIndicators.IndicatorCalculator.ProductLabels.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ProductLabels.Add(prdID, String.Empty);
            // UnitSize and ContractMultiplier start at 0. assignVars replaces them from MinMove
            // and Multiple, and they stay 0 when those keys are absent or don't parse.
            if (!TechnicalIndicators.IndicatorCalculator.UnitSize.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.UnitSize.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.ContractMultiplier.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ContractMultiplier.Add(prdID, 0);
            // assignVars never writes MarginRate, so 0.12 is the only value this file ever gives
            // it.
            if (!TechnicalIndicators.IndicatorCalculator.MarginRate.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.MarginRate.Add(prdID, 0.12);
            if (!TechnicalIndicators.IndicatorCalculator.LotCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LotCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.AllowReopen.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AllowReopen.Add(prdID, false);
            // Every boolean that assignVars reads from a file can only move away from the default
            // set here. ApprovedFlags, AlertFlags, LockedFlags and PausedFlags start false and can
            // only be set true. ClosedFlags, ActiveFlags, ExpiredFlags, WatchFlags, CallFlags,
            // PutFlags, LongFlags and FollowWebFlags start true and can only be cleared.
            if (!TechnicalIndicators.IndicatorCalculator.ApprovedFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ApprovedFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.AlertFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AlertFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled.Add(prdID, true);
            if (!TechnicalIndicators.IndicatorCalculator.IsOrderBusy.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.IsOrderBusy.Add(prdID, false);
            // ClosedFlags starts true. Only an AutoCancel value of exactly "False" clears it.
            if (!TechnicalIndicators.IndicatorCalculator.ClosedFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ClosedFlags.Add(prdID, true);
            if (!TechnicalIndicators.IndicatorCalculator.ActiveFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ActiveFlags.Add(prdID, true);
            if (!TechnicalIndicators.IndicatorCalculator.PausedFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.PausedFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.LockedFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LockedFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.ExpiredFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ExpiredFlags.Add(prdID, true);
            // TargetValues (20.0), StopValues (1.0) and EquityValues (2.0) are replaced when
            // MinStop, StopStep and WinMlt parse as numbers.
            if (!TechnicalIndicators.IndicatorCalculator.TargetValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.TargetValues.Add(prdID, 20.0);
            if (!TechnicalIndicators.IndicatorCalculator.StopValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.StopValues.Add(prdID, 1.0);
            if (!TechnicalIndicators.IndicatorCalculator.WatchFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.WatchFlags.Add(prdID, true);
            if (!TechnicalIndicators.IndicatorCalculator.EquityValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.EquityValues.Add(prdID, 2.0);
            if (!TechnicalIndicators.IndicatorCalculator.ScanFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ScanFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.FilterFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.FilterFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.AskPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AskPrice.Add(prdID, -1.0);
            if (!TechnicalIndicators.IndicatorCalculator.BidPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BidPrice.Add(prdID, -1.0);
            if (!TechnicalIndicators.IndicatorCalculator.AskVolume.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AskVolume.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.BidVolume.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BidVolume.Add(prdID, 0);
            // Only ids containing "ran" get ReturnValues, StreakCounts and VarianceValues entries.
            // Other ids have no key in these three tables, so code that indexes them must test the
            // id the same way, as assignVars does before writing basePrice and baseVolume.
            if (prdID.Contains("ran"))
            {
                if (!TechnicalIndicators.IndicatorCalculator.ReturnValues.ContainsKey(prdID))
                    TechnicalIndicators.IndicatorCalculator.ReturnValues.Add(prdID, 5000.0);
                if (!TechnicalIndicators.IndicatorCalculator.StreakCounts.ContainsKey(prdID))
                    TechnicalIndicators.IndicatorCalculator.StreakCounts.Add(prdID, 1000);
                if (!TechnicalIndicators.IndicatorCalculator.VarianceValues.ContainsKey(prdID))
                    TechnicalIndicators.IndicatorCalculator.VarianceValues.Add(prdID, 10000.0);
            }

            if (!TechnicalIndicators.IndicatorCalculator.DrawdownValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DrawdownValues.Add(prdID, 0);
            // LastLowBreak, DayLow, LastShortPrice, PriceLevels, BidPrices, CommissionValues and
            // several later tables start at 1000000.0 rather than 0, while DayHigh and HighPrices
            // start at 0. assignVars changes none of them.
            if (!TechnicalIndicators.IndicatorCalculator.LastLowBreak.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LastLowBreak.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.DayHigh.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DayHigh.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.DayLow.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DayLow.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.HighPrices.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.HighPrices.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.LastShortPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LastShortPrice.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.PositionValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.PositionValues.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.PriceLevels.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.PriceLevels.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.StrategyPosition.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.StrategyPosition.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.MarginValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.MarginValues.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.MidPrices.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.MidPrices.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.BidPrices.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BidPrices.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.CashValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CashValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.CoverPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CoverPrice.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.BuyTrigger.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BuyTrigger.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.CloseBarIndexes.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CloseBarIndexes.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.BarIndexes.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BarIndexes.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.SegmentIndexes.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.SegmentIndexes.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.CoverLots.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CoverLots.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.BuyLots.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BuyLots.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.RoundCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.RoundCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.ShortLots.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ShortLots.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.CoverWaiting.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CoverWaiting.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.BuyWaiting.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BuyWaiting.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.SellWaiting.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.SellWaiting.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.ShortWaiting.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ShortWaiting.Add(prdID, false);
            // Each DealPackage entry is a fresh object. No two products share a package instance,
            // and a repeat call never replaces one already present.
            if (!TechnicalIndicators.IndicatorCalculator.BuyCloseDeals.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BuyCloseDeals.Add(prdID, new DealPackage());
            if (!TechnicalIndicators.IndicatorCalculator.BuyOpenDeals.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BuyOpenDeals.Add(prdID, new DealPackage());
            if (!TechnicalIndicators.IndicatorCalculator.SellCloseDeals.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.SellCloseDeals.Add(prdID, new DealPackage());
            if (!TechnicalIndicators.IndicatorCalculator.DealPackagesD.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DealPackagesD.Add(prdID, new DealPackage());
            if (!TechnicalIndicators.IndicatorCalculator.UpperLimitPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.UpperLimitPrice.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.LowerLimitPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LowerLimitPrice.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.RangeHigh.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.RangeHigh.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.CommissionValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CommissionValues.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.IsAboveRange.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.IsAboveRange.Add(prdID, true);

            if (!TechnicalIndicators.IndicatorCalculator.BetaValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BetaValues.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.RowCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.RowCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.ScoreValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ScoreValues.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.GroupCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.GroupCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.WeightValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.WeightValues.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.RateValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.RateValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.AvailableOpen.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AvailableOpen.Add(prdID, 1000000);
            if (!TechnicalIndicators.IndicatorCalculator.AvailableClose.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AvailableClose.Add(prdID, 0);
            // FollowWebFlags and LongFlags start true. They can be cleared only by the FollowWeb
            // and AutoMain group keys, and only when assignVars runs with baseAssign set for an id
            // without "ran".
            if (!TechnicalIndicators.IndicatorCalculator.FollowWebFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.FollowWebFlags.Add(prdID, true);
            if (!TechnicalIndicators.IndicatorCalculator.BackfillCompleted.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BackfillCompleted.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.LongFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LongFlags.Add(prdID, true);
            // BarPeriods keeps "m1" unless baseAssign is set and the group section has a non-empty
            // TimeIntv.
            if (!TechnicalIndicators.IndicatorCalculator.BarPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BarPeriods.Add(prdID, "m1");
            // For "ran" ids, assignVars edits the fields of this same TradeTimes object. For other
            // ids it replaces the object with the result of Const.getTradeTimes.
            if (!TechnicalIndicators.IndicatorCalculator.TradeSessions.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.TradeSessions.Add(prdID, new TradeTimes());
            // ContractYear, BatchCounts, BarSizes and BarCounts start at 0. With baseAssign they
            // later take the session's begin, end, tdBegin and tdEnd, which the log labels
            // dayBegin, dayEnd, tdBegin and tdEnd.
            if (!TechnicalIndicators.IndicatorCalculator.ContractYear.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ContractYear.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.BatchCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BatchCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.BarSizes.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BarSizes.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.BarCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BarCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.TurnoverValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.TurnoverValues.Add(prdID, 0.0);
            // assignVars never writes DayBarCounts, so 240 is its only value here.
            if (!TechnicalIndicators.IndicatorCalculator.DayBarCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DayBarCounts.Add(prdID, 240);
            if (!TechnicalIndicators.IndicatorCalculator.TradeSizes.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.TradeSizes.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.Period.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.Period.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.MarkerScale.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.MarkerScale.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.DepthValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DepthValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.ImpactValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ImpactValues.Add(prdID, 0.0);
            // BarWidth must be added before BarCenterShift, which reads BarWidth[prdID]. Moving
            // this pair apart in the wrong order would make that read fail for a new id.
            if (!TechnicalIndicators.IndicatorCalculator.BarWidth.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BarWidth.Add(prdID, 4);
            // Computed as the ceiling of BarWidth times 1.4. With the default width 4: 4 × 1.4 =
            // 5.6, rounded up to 6. If BarWidth already held 5: 5 × 1.4 = 7.0, giving 7. An
            // existing BarCenterShift is never recomputed, even if BarWidth has changed.
            if (!TechnicalIndicators.IndicatorCalculator.BarCenterShift.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BarCenterShift.Add(prdID,
                    (int)Math.Ceiling(TechnicalIndicators.IndicatorCalculator.BarWidth[prdID] * 1.4));
            if (!TechnicalIndicators.IndicatorCalculator.ExposureValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ExposureValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.LeverageValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LeverageValues.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.HedgeValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.HedgeValues.Add(prdID, 0.0);
            // IndicatorTypes starts empty. assignVars copies BarsMainInd into it whenever the read
            // returns non-null, including an empty value.
            if (!TechnicalIndicators.IndicatorCalculator.IndicatorTypes.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.IndicatorTypes.Add(prdID, String.Empty);
            // Array lengths here must cover the loops in assignVars. MaPeriods and EmaPeriods have
            // five slots for MA0–MA4 and EMA0–EMA4, and the last two slots default to 0. A shorter
            // array would make the loop's index throw, the empty catch would hide it, and the
            // later slots would stay unset.
            if (!TechnicalIndicators.IndicatorCalculator.MaPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.MaPeriods.Add(prdID, new int[] { 5, 10, 30, 0, 0 });
            if (!TechnicalIndicators.IndicatorCalculator.EmaPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.EmaPeriods.Add(prdID, new int[] { 5, 10, 30, 0, 0 });
            if (!TechnicalIndicators.IndicatorCalculator.BollPeriod.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BollPeriod.Add(prdID, 26);
            if (!TechnicalIndicators.IndicatorCalculator.BollWidth.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BollWidth.Add(prdID, 2.0);
            // BbiBollPeriods and BbiPeriods have four slots each, matching the j < 4 loop over
            // BbibollN0–3 and BbiParam0–3.
            if (!TechnicalIndicators.IndicatorCalculator.BbiBollPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BbiBollPeriods.Add(prdID, new int[] { 3, 6, 12, 24 });
            if (!TechnicalIndicators.IndicatorCalculator.BbibollPeriod.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BbibollPeriod.Add(prdID, 11);
            if (!TechnicalIndicators.IndicatorCalculator.BbibollWidth.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BbibollWidth.Add(prdID, 6.0);
            if (!TechnicalIndicators.IndicatorCalculator.EnePeriod.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.EnePeriod.Add(prdID, 26);
            // BucketRanges, PsyPeriods and DmiPeriods have two slots each, matching the j < 2 loop
            // over EneParam, PsyParam and DmiParam.
            if (!TechnicalIndicators.IndicatorCalculator.BucketRanges.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BucketRanges.Add(prdID, new int[] { 3, 6 });
            if (!TechnicalIndicators.IndicatorCalculator.BbiPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BbiPeriods.Add(prdID, new int[] { 3, 6, 12, 24 });
            // IndicatorNames is rebuilt from BarsInd0–BarsInd2 on every assignVars call, and
            // IndicatorCounts is kept equal to the list's length.
            if (!TechnicalIndicators.IndicatorCalculator.IndicatorNames.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.IndicatorNames.Add(prdID, new List<string>());
            if (!TechnicalIndicators.IndicatorCalculator.IndicatorCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.IndicatorCounts.Add(prdID, 0);
            // KdjParams, CycleRanges, DmaPeriods, RsiPeriods and BiasPeriods have three slots
            // each, for the j < 3 loop. RsiPeriods' third slot defaults to 0.
            if (!TechnicalIndicators.IndicatorCalculator.KdjParams.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.KdjParams.Add(prdID, new int[] { 9, 3, 3 });
            if (!TechnicalIndicators.IndicatorCalculator.CrossCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CrossCounts.Add(prdID, 26);
            if (!TechnicalIndicators.IndicatorCalculator.CycleRanges.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CycleRanges.Add(prdID, new int[] { 12, 26, 9 });
            if (!TechnicalIndicators.IndicatorCalculator.DmaPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DmaPeriods.Add(prdID, new int[] { 10, 50, 6 });
            if (!TechnicalIndicators.IndicatorCalculator.ArbrPeriod.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ArbrPeriod.Add(prdID, 26);
            if (!TechnicalIndicators.IndicatorCalculator.PsyPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.PsyPeriods.Add(prdID, new int[] { 12, 6 });
            if (!TechnicalIndicators.IndicatorCalculator.WrPeriod.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.WrPeriod.Add(prdID, 14);
            if (!TechnicalIndicators.IndicatorCalculator.DipCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DipCounts.Add(prdID, 24);
            if (!TechnicalIndicators.IndicatorCalculator.AtrPeriod.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AtrPeriod.Add(prdID, 26);
            if (!TechnicalIndicators.IndicatorCalculator.DmiPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DmiPeriods.Add(prdID, new int[] { 14, 6 });
            if (!TechnicalIndicators.IndicatorCalculator.CciPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CciPeriods.Add(prdID, 14);
            if (!TechnicalIndicators.IndicatorCalculator.RocPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.RocPeriods.Add(prdID, 12);
            if (!TechnicalIndicators.IndicatorCalculator.RsiPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.RsiPeriods.Add(prdID, new int[] { 7, 14, 0 });
            if (!TechnicalIndicators.IndicatorCalculator.BiasPeriods.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BiasPeriods.Add(prdID, new int[] { 6, 12, 24 });
            if (!TechnicalIndicators.IndicatorCalculator.PriceAreaHeight.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.PriceAreaHeight.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.MomentumCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.MomentumCounts.Add(prdID, 0);
            // MaxIndicatorValues and MinIndicatorValues start empty. assignVars clears them and
            // then adds one key per entry of Const.indsStrs from index 4 on.
            if (!TechnicalIndicators.IndicatorCalculator.MaxIndicatorValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.MaxIndicatorValues.Add(prdID, new Dictionary<string, double>());
            if (!TechnicalIndicators.IndicatorCalculator.MinIndicatorValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.MinIndicatorValues.Add(prdID, new Dictionary<string, double>());
            if (!TechnicalIndicators.IndicatorCalculator.IndustryWeights.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.IndustryWeights.Add(prdID, new Dictionary<string, double>());
            if (!TechnicalIndicators.IndicatorCalculator.OpenFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.OpenFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.CloseFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CloseFlags.Add(prdID, false);
            // SectorRanges gets five zeros, while RegionRanges, IndustryRanges and ClusterRanges
            // each get five copies of 1000000. assignVars changes none of them.
            if (!TechnicalIndicators.IndicatorCalculator.SectorRanges.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.SectorRanges.Add(prdID, new int[5]);
            if (!TechnicalIndicators.IndicatorCalculator.RegionRanges.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.RegionRanges.Add(prdID, new int[] { 1000000, 1000000, 1000000, 1000000, 1000000 });
            if (!TechnicalIndicators.IndicatorCalculator.IndustryRanges.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.IndustryRanges.Add(prdID, new int[] { 1000000, 1000000, 1000000, 1000000, 1000000 });
            if (!TechnicalIndicators.IndicatorCalculator.ClusterRanges.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ClusterRanges.Add(prdID, new int[] { 1000000, 1000000, 1000000, 1000000, 1000000 });
            if (!TechnicalIndicators.IndicatorCalculator.BasisValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BasisValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.ForwardValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ForwardValues.Add(prdID, 1000000.0);
            if (!TechnicalIndicators.IndicatorCalculator.AltPriceAreaHeight.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AltPriceAreaHeight.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.AltMarkerOffsetRatio.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AltMarkerOffsetRatio.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.CouponCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CouponCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.YieldCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.YieldCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.CallFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CallFlags.Add(prdID, true);
            if (!TechnicalIndicators.IndicatorCalculator.PutFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.PutFlags.Add(prdID, true);
            if (!TechnicalIndicators.IndicatorCalculator.MaxPositions.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.MaxPositions.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.BlockCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BlockCounts.Add(prdID, 1000000);
            if (!TechnicalIndicators.IndicatorCalculator.SmoothCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.SmoothCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.NoiseValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.NoiseValues.Add(prdID, 1.0);
            if (!TechnicalIndicators.IndicatorCalculator.AltUpperMarkerPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AltUpperMarkerPrice.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.AltLowerMarkerPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AltLowerMarkerPrice.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.DayOpen.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DayOpen.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.DayVolume.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DayVolume.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.ExpiryCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ExpiryCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.StrikeCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.StrikeCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.AltLabelX.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AltLabelX.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.TenorCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.TenorCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.DepthCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DepthCounts.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.WidthCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.WidthCounts.Add(prdID, 0);
            // Each product gets its own empty BarSeries and SegmentHistory lists. Nothing in this
            // file adds to them.
            if (!TechnicalIndicators.IndicatorCalculator.BarSeries.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BarSeries.Add(prdID, new List<Bar>());
            if (!TechnicalIndicators.IndicatorCalculator.SegmentHistory.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.SegmentHistory.Add(prdID, new List<ChartSegment>());
            if (!TechnicalIndicators.IndicatorCalculator.IsAltLayout.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.IsAltLayout.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.BarCounts2.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BarCounts2.Add(prdID, 0);
            // VisibleStart, VisibleEnd and AttemptCounts start at -1, unlike most integer tables,
            // which start at 0.
            if (!TechnicalIndicators.IndicatorCalculator.VisibleStart.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.VisibleStart.Add(prdID, -1);
            if (!TechnicalIndicators.IndicatorCalculator.VisibleEnd.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.VisibleEnd.Add(prdID, -1);
            if (!TechnicalIndicators.IndicatorCalculator.AttemptCounts.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AttemptCounts.Add(prdID, -1);
            if (!TechnicalIndicators.IndicatorCalculator.LiquidityValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LiquidityValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.PanelTop.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.PanelTop.Add(prdID, 19);
            if (!TechnicalIndicators.IndicatorCalculator.DoneFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DoneFlags.Add(prdID, false);
            if (!TechnicalIndicators.IndicatorCalculator.FailFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.FailFlags.Add(prdID, true);
            if (!TechnicalIndicators.IndicatorCalculator.AverageCostPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AverageCostPrice.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.HalfLifeValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.HalfLifeValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.AlphaValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.AlphaValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.LongPosition.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LongPosition.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.BuyVolume.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.BuyVolume.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.LongCost.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.LongCost.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.GammaValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.GammaValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.CloseSellVolume.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CloseSellVolume.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.CloseBuyVolume.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.CloseBuyVolume.Add(prdID, 0);
            if (!TechnicalIndicators.IndicatorCalculator.PrimaryBidPrice.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.PrimaryBidPrice.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.DeltaValues.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.DeltaValues.Add(prdID, 0.0);
            if (!TechnicalIndicators.IndicatorCalculator.ReadyFlags.ContainsKey(prdID))
                TechnicalIndicators.IndicatorCalculator.ReadyFlags.Add(prdID, false);
        }
        /// <summary>
        /// Loads settings for prdID from INI files over the defaults from initializeVars, which
        /// must already have run for this id. i selects the section of the group file. When
        /// baseAssign is true it also loads the bar period and session times, plus base price and
        /// volume for "ran" ids; when false, only the per-product settings are refreshed. A value
        /// that is absent or fails to parse keeps whatever the table holds, which on a second call
        /// is the previous call's value, not the default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void assignVars(string prdID, int i, bool baseAssign)
        {
            // Ids containing "ran" read their group keys from RandomSetIniFile; all others use
            // ProductInfoFile.
            string groupName;
            if (prdID.Contains("ran")) groupName = TechnicalIndicators.IndicatorCalculator.RandomSetIniFile;
            else groupName = TechnicalIndicators.IndicatorCalculator.ProductInfoFile;
            // The section name in the group file is the decimal form of i, so i = 3 reads section
            // "3".
            string groupIdx = i.ToString();
            // The test uses exact, case-sensitive equality, so "true" or "TRUE" leaves
            // ApprovedFlags unchanged. Only "True" sets it.
            var valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "SuccessiveBackhand");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("True"))
                TechnicalIndicators.IndicatorCalculator.ApprovedFlags[prdID] = true;
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "ConservativeEntry");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("True"))
                TechnicalIndicators.IndicatorCalculator.AlertFlags[prdID] = true;
            // AutoCancel and AutoStop work the other way round: only an exact "False" clears
            // ClosedFlags or ActiveFlags. Any other text leaves them true.
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "AutoCancel");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("False"))
                TechnicalIndicators.IndicatorCalculator.ClosedFlags[prdID] = false;
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "AutoStop");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("False"))
                TechnicalIndicators.IndicatorCalculator.ActiveFlags[prdID] = false;
            // DayStop must be read before LocalStop, because the LocalStop branch tests the
            // LockedFlags value set here.
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "DayStop");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("True"))
                TechnicalIndicators.IndicatorCalculator.LockedFlags[prdID] = true;
            // The else pairs with the inner if, as C# binds it to the nearest one. When
            // LockedFlags is already true, the file's LocalStop is rewritten to "False" and
            // PausedFlags is left alone. LockedFlags may also be true from an earlier call even if
            // DayStop is now absent.
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "LocalStop");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("True"))
                if (TechnicalIndicators.IndicatorCalculator.LockedFlags[prdID]) // conflict with DayStop
                    App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "LocalStop", "False");
                else
                    TechnicalIndicators.IndicatorCalculator.PausedFlags[prdID] = true;
            // DynStop and FixedWin follow the same rule: an exact "False" clears ExpiredFlags or
            // WatchFlags.
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "DynStop");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("False"))
                TechnicalIndicators.IndicatorCalculator.ExpiredFlags[prdID] = false;
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "FixedWin");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("False"))
                TechnicalIndicators.IndicatorCalculator.WatchFlags[prdID] = false;
            // Lot comes from the group section i, not the product section. Int32.Parse throws on
            // null, empty, non-digit or out-of-range text, and the empty catch then keeps the
            // current DealSizes value. For example, "2" gives 2, while "2.0" fails and keeps the
            // value.
            try {
                TechnicalIndicators.IndicatorCalculator.DealSizes[prdID] = Int32.Parse(
                    App.Config.FileUtil.ReadIniValue(groupName, groupIdx, "Lot"));
            } catch {}
            // MinStop, StopStep and WinMlt are parsed with Double.Parse, which follows the current
            // culture's number format. Each sits in its own try, so one bad value does not block
            // the others.
            try {
                TechnicalIndicators.IndicatorCalculator.TargetValues[prdID] = Double.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "MinStop"));
            } catch {}
            try {
                TechnicalIndicators.IndicatorCalculator.StopValues[prdID] = Double.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "StopStep"));
            } catch {}
            try {
                TechnicalIndicators.IndicatorCalculator.EquityValues[prdID] = Double.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "WinMlt"));
            } catch {}
            // RuleValue goes into MarkerScale. Without it, MarkerScale keeps its starting 0.0.
            try {
                TechnicalIndicators.IndicatorCalculator.MarkerScale[prdID] = Double.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "RuleValue"));
            } catch {}
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath,
                prdID, "BarsMainInd");
            // Only null is filtered here, so a BarsMainInd key that is present but empty sets
            // IndicatorTypes to the empty string.
            if (valStr != null) TechnicalIndicators.IndicatorCalculator.IndicatorTypes[prdID] = valStr;
            // move averages
            for (int j = 0; j < 5; j++)
            {
                // Writes into the arrays created by initializeVars in place, so anything holding
                // the same array reference sees the new periods. Each slot has its own try: if MA2
                // is bad but MA3 is valid, only slot 2 keeps its old value.
                try
                {
                    TechnicalIndicators.IndicatorCalculator.MaPeriods[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "MA"+j.ToString()));
                } catch {}
                try
                {
                    TechnicalIndicators.IndicatorCalculator.EmaPeriods[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "EMA"+j.ToString()));
                } catch {}
            }
            // bollinger bands
            for (int j = 0; j < 4; j++)
            {
                // BbibollN0–3 fill BbiBollPeriods and BbiParam0–3 fill BbiPeriods, slot by slot.
                try {
                    TechnicalIndicators.IndicatorCalculator.BbiBollPeriods[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                            (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "BbibollN"+j.ToString()));
                } catch {}
                try {
                    TechnicalIndicators.IndicatorCalculator.BbiPeriods[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                            (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "BbiParam"+j.ToString()));
                } catch {}
            }
            // kdj, macd, dma, rsi, bias
            for (int j = 0; j < 3; j++)
            {
                // MacdParam0–2 go into CycleRanges. KdjParam, DmaParam, Rsi and Bias fill the
                // tables of matching names.
                try
                {
                    TechnicalIndicators.IndicatorCalculator.KdjParams[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "KdjParam"+j.ToString()));
                } catch {}
                try {
                    TechnicalIndicators.IndicatorCalculator.CycleRanges[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "MacdParam"+j.ToString()));
                } catch {}
                try {
                    TechnicalIndicators.IndicatorCalculator.DmaPeriods[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "DmaParam" + j.ToString()));
                } catch {}
                try {
                    TechnicalIndicators.IndicatorCalculator.RsiPeriods[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "Rsi"+j.ToString()));
                } catch {}
                try {
                    TechnicalIndicators.IndicatorCalculator.BiasPeriods[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "Bias"+j.ToString()));
                } catch {}
            }
            // energy, psychology, dmi
            for (int j = 0; j < 2; j++)
            {
                // EneParam0–1 go into BucketRanges. PsyParam and DmiParam fill PsyPeriods and
                // DmiPeriods.
                try {
                    TechnicalIndicators.IndicatorCalculator.BucketRanges[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "EneParam"+j.ToString()));
                } catch {}
                try {
                    TechnicalIndicators.IndicatorCalculator.PsyPeriods[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "PsyParam"+j.ToString()));
                } catch {}
                try {
                    TechnicalIndicators.IndicatorCalculator.DmiPeriods[prdID][j] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                        (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "DmiParam"+j.ToString()));
                } catch {}
            }
            try {
                TechnicalIndicators.IndicatorCalculator.BollPeriod[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "BollN"));
            } catch {}
            // BollQ is read with Int32.Parse into a double table, so only whole numbers are taken.
            // Text such as "2.5" fails to parse and the current width stays.
            try {
                TechnicalIndicators.IndicatorCalculator.BollWidth[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                    (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "BollQ"));
            }
            catch { }
            try {
                TechnicalIndicators.IndicatorCalculator.BbibollPeriod[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "BbibollM"));
            } catch {}
            try {
                // BbibollQ is handled like BollQ: parsed as a whole number and stored in a double
                // table.
                TechnicalIndicators.IndicatorCalculator.BbibollWidth[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                    (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "BbibollQ"));
            }
            catch { }
            try {
                TechnicalIndicators.IndicatorCalculator.EnePeriod[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "EneN"));
            } catch {}
            try {
                TechnicalIndicators.IndicatorCalculator.CrossCounts[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "CrN"));
            } catch {}
            // Clearing the list and zeroing the count first keeps repeated calls from piling up
            // duplicate names.
            if (TechnicalIndicators.IndicatorCalculator.IndicatorNames[prdID].Count > 0)
            {
                TechnicalIndicators.IndicatorCalculator.IndicatorNames[prdID].Clear();
                TechnicalIndicators.IndicatorCalculator.IndicatorCounts[prdID] = 0;
            }
            for (int j = 0; j < 3; j++)
            {
                // Reads BarsInd0, BarsInd1 and BarsInd2 and skips empty ones. For example, with
                // BarsInd0 = "A", BarsInd1 missing and BarsInd2 = "B", the list becomes ["A", "B"]
                // and IndicatorCounts is 2.
                var str = App.Config.FileUtil.ReadIniValue(
                      TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "BarsInd"+j.ToString());
                if (!String.IsNullOrEmpty(str)) {
                    TechnicalIndicators.IndicatorCalculator.IndicatorNames[prdID].Add(str);
                    // The pre-increment followed by assignment of the same entry raises the count
                    // by exactly one per added name.
                    TechnicalIndicators.IndicatorCalculator.IndicatorCounts[prdID] = ++TechnicalIndicators.IndicatorCalculator.IndicatorCounts[prdID];
                }
            }
            try
            {
                TechnicalIndicators.IndicatorCalculator.ArbrPeriod[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                    (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "ArbrN"));
            }
            catch { }
            try {
                TechnicalIndicators.IndicatorCalculator.WrPeriod[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "WrN"));
            }
            catch { }
            // VrN is stored in DipCounts; the remaining keys here (ArbrN, WrN, AtrN, CciN, RocN)
            // fill the tables of matching names.
            try {
                TechnicalIndicators.IndicatorCalculator.DipCounts[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "VrN"));
            }
            catch { }
            try {
                TechnicalIndicators.IndicatorCalculator.AtrPeriod[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "AtrN"));
            }
            catch { }
            try
            {
                TechnicalIndicators.IndicatorCalculator.CciPeriods[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                    (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "CciN"));
            }
            catch { }
            try
            {
                TechnicalIndicators.IndicatorCalculator.RocPeriods[prdID] = Int32.Parse(App.Config.FileUtil.ReadIniValue
                    (TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "RocN"));
            }
            catch { }
            // The clears are required because Dictionary.Add throws ArgumentException on a key
            // that already exists, and the loop below adds every key again on each call.
            if (TechnicalIndicators.IndicatorCalculator.MaxIndicatorValues[prdID].Count > 0) {
                TechnicalIndicators.IndicatorCalculator.MaxIndicatorValues[prdID].Clear();
            }
            if (TechnicalIndicators.IndicatorCalculator.MinIndicatorValues[prdID].Count > 0) {
                TechnicalIndicators.IndicatorCalculator.MinIndicatorValues[prdID].Clear();
            }
            // Starts at index 4, so the first four entries of Const.indsStrs get no max/min keys.
            // The length is read once into jcount.
            for (int j = 4, jcount = Const.indsStrs.Length; j < jcount; j++)
            {
                // The key is the text before the first space, lower-cased: an entry "Abc def"
                // gives "abc". Two entries from index 4 on whose first words match, ignoring case,
                // would make Add throw, and no try catches it here.
                string str = Const.indsStrs[j].Split(' ')[0].ToLower();
                // Each key is reset to -1000000 in the max table and 1000000 in the min table on
                // every call.
                TechnicalIndicators.IndicatorCalculator.MaxIndicatorValues[prdID].Add(str, -1000000);
                TechnicalIndicators.IndicatorCalculator.MinIndicatorValues[prdID].Add(str, 1000000);
            }
            // LineWithMainInd and LineWithInd clear CallFlags and PutFlags only on an exact
            // "False".
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath,
                prdID, "LineWithMainInd");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("False"))
                TechnicalIndicators.IndicatorCalculator.CallFlags[prdID] = false;
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath,
                prdID, "LineWithInd");
            if (!String.IsNullOrEmpty(valStr) && valStr.Equals("False"))
                TechnicalIndicators.IndicatorCalculator.PutFlags[prdID] = false;
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath,
                prdID, "ExchangeID");
            // ExchangeID replaces ProductLabels only when non-empty, so an empty key keeps the
            // earlier label.
            if (!String.IsNullOrEmpty(valStr)) TechnicalIndicators.IndicatorCalculator.ProductLabels[prdID] = valStr;
            // MinMove is parsed as a double. Multiple uses Int32.Parse, so a value such as "10.0"
            // fails and ContractMultiplier keeps its value.
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "MinMove");
            try { TechnicalIndicators.IndicatorCalculator.UnitSize[prdID] = Double.Parse(valStr); } catch {}
            valStr = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "Multiple");
            try { TechnicalIndicators.IndicatorCalculator.ContractMultiplier[prdID] = Int32.Parse(valStr); } catch {}
            // Everything below runs only when baseAssign is true. Otherwise the bar period and
            // session fields keep their current values.
            if (baseAssign) {
                valStr = App.Config.FileUtil.ReadIniValue(groupName, groupIdx, "TimeIntv");
                if (!String.IsNullOrEmpty(valStr)) TechnicalIndicators.IndicatorCalculator.BarPeriods[prdID] = valStr;
                // "ran" ids get a fixed whole-day session and base values, instead of a session
                // looked up by TradeTimesID.
                if (prdID.Contains("ran")) {
                    valStr = App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "basePrice");
                    // ReturnValues and StreakCounts exist only for "ran" ids, which this branch
                    // guarantees. basePrice and baseVolume keep their defaults of 5000.0 and 1000
                    // when they don't parse.
                    try { TechnicalIndicators.IndicatorCalculator.ReturnValues[prdID] = Double.Parse(valStr); } catch {}
                    valStr = App.Config.FileUtil.ReadIniValue(
                    TechnicalIndicators.IndicatorCalculator.ExpiredInfoPath, prdID, "baseVolume");
                    try { TechnicalIndicators.IndicatorCalculator.StreakCounts[prdID] = Int32.Parse(valStr); } catch {}
                    // begin of day, default time 00:00:00
                    TechnicalIndicators.IndicatorCalculator.TradeSessions[prdID].begin = 0;
                    // Each session field is mirrored into its scalar table: begin into
                    // ContractYear, end into BatchCounts, tdBegin into BarSizes and tdEnd into
                    // BarCounts. The times are in HHMMSS form, so 240000 marks the end of the day.
                    TechnicalIndicators.IndicatorCalculator.ContractYear[prdID] = 0;
                    TechnicalIndicators.IndicatorCalculator.TradeSessions[prdID].end = 240000;
                    TechnicalIndicators.IndicatorCalculator.BatchCounts[prdID] = 240000;
                    TechnicalIndicators.IndicatorCalculator.TradeSessions[prdID].tdBegin = 0;
                    TechnicalIndicators.IndicatorCalculator.BarSizes[prdID] = 0;
                    TechnicalIndicators.IndicatorCalculator.TradeSessions[prdID].tdEnd = 240000;
                    TechnicalIndicators.IndicatorCalculator.BarCounts[prdID] = 240000;
                    // 235950 is ten seconds before 240000 in HHMMSS form. This matches the -10
                    // second offset the other branch computes from tdEnd.
                    TechnicalIndicators.IndicatorCalculator.TurnoverValues[prdID] = 235950;
                    TechnicalIndicators.IndicatorCalculator.TradeSessions[prdID].wkBegin = 0;
                    TechnicalIndicators.IndicatorCalculator.TradeSessions[prdID].wkEnd = 240000;
                    // rests is set to null, so this session has no rest periods.
                    TechnicalIndicators.IndicatorCalculator.TradeSessions[prdID].rests = null;
                    // TradeSizes and Period both take the same RandomDateValue. Unlike the other
                    // branch, no check is made for an end time below the begin time.
                    TechnicalIndicators.IndicatorCalculator.TradeSizes[prdID] = TechnicalIndicators.IndicatorCalculator.RandomDateValue;
                    TechnicalIndicators.IndicatorCalculator.Period[prdID] =  TechnicalIndicators.IndicatorCalculator.RandomDateValue;
                } else {
                    // AutoMain and FollowWeb come from the group section i and can only clear
                    // LongFlags and FollowWebFlags.
                    valStr = App.Config.FileUtil.ReadIniValue(groupName, groupIdx, "AutoMain");
                    if (!String.IsNullOrEmpty(valStr) && valStr.Equals("False")) TechnicalIndicators.IndicatorCalculator.LongFlags[prdID] = false;
                    valStr = App.Config.FileUtil.ReadIniValue(groupName, groupIdx, "FollowWeb");
                    if (!String.IsNullOrEmpty(valStr) && valStr.Equals("False")) TechnicalIndicators.IndicatorCalculator.FollowWebFlags[prdID] = false;
                    // tradeTimesID
                    valStr = App.Config.FileUtil.ReadIniValue(groupName, groupIdx, "TradeTimesID");
                    // When TradeTimesID is missing or not an integer, 10 is passed to
                    // Const.getTradeTimes.
                    int tradeTimesID = 10;
                    try {
                        tradeTimesID = Int32.Parse(valStr);
                    } catch {}
                    var tt = Const.getTradeTimes(tradeTimesID);
                    // The returned object replaces the one created by initializeVars, and its
                    // fields are then copied into the scalar tables, with each value logged under
                    // a label through LogState.
                    TechnicalIndicators.IndicatorCalculator.TradeSessions[prdID] = tt;
                    TechnicalIndicators.IndicatorCalculator.ContractYear[prdID] = tt.begin;
                    TechnicalIndicators.IndicatorCalculator.LogState("dayBegin["+prdID+"] = "+tt.begin.ToString());
                    TechnicalIndicators.IndicatorCalculator.BatchCounts[prdID] = tt.end;
                    TechnicalIndicators.IndicatorCalculator.LogState("dayEnd["+prdID+"] = "+tt.end.ToString());
                    TechnicalIndicators.IndicatorCalculator.BarSizes[prdID] = tt.tdBegin;
                    TechnicalIndicators.IndicatorCalculator.LogState("tdBegin["+prdID+"] = "+tt.tdBegin.ToString());
                    TechnicalIndicators.IndicatorCalculator.BarCounts[prdID] = tt.tdEnd;
                    TechnicalIndicators.IndicatorCalculator.LogState("tdEnd["+prdID+"] = "+tt.tdEnd.ToString());
                    // TurnoverValues is set ten seconds before tdEnd, through
                    // NumberHelper.AddSeconds. BarCounts must already hold tdEnd at this point.
                    TechnicalIndicators.IndicatorCalculator.TurnoverValues[prdID] = Common.NumberHelper.AddSeconds(TechnicalIndicators.IndicatorCalculator.BarCounts[prdID], -10);
                    // CalcSessionSlots receives tdBegin and tdEnd from BarSizes and BarCounts, so
                    // those two assignments must come first. The result is logged as tdBeginDate.
                    TechnicalIndicators.IndicatorCalculator.TradeSizes[prdID] = TechnicalIndicators.IndicatorCalculator.CalcSessionSlots(
                        TechnicalIndicators.IndicatorCalculator.RetryCount, TechnicalIndicators.IndicatorCalculator.PageIndex, TechnicalIndicators.IndicatorCalculator.BarSizes[prdID],
                        TechnicalIndicators.IndicatorCalculator.BarCounts[prdID]);
                    TechnicalIndicators.IndicatorCalculator.LogState("tdBeginDate["+prdID+"] = "+TechnicalIndicators.IndicatorCalculator.TradeSizes[prdID].ToString());
                    // An end numerically below the begin, such as a tdBegin of 210000 with a tdEnd
                    // of 23000, sends tdEndDate through FormLogin.F053. Otherwise Period simply
                    // equals TradeSizes.
                    if (TechnicalIndicators.IndicatorCalculator.BarCounts[prdID] < TechnicalIndicators.IndicatorCalculator.BarSizes[prdID]) {
                        TechnicalIndicators.IndicatorCalculator.Period[prdID] = FormLogin.F053(TechnicalIndicators.IndicatorCalculator.TradeSizes[prdID]);
                    } else {
                        TechnicalIndicators.IndicatorCalculator.Period[prdID] = TechnicalIndicators.IndicatorCalculator.TradeSizes[prdID];
                    }
                    TechnicalIndicators.IndicatorCalculator.LogState("tdEndDate["+prdID+"] = "+TechnicalIndicators.IndicatorCalculator.Period[prdID].ToString());
                }
            }
        }
    }
}
