/*
 * Lets the user overwrite the stored position of the first instrument from the form, and manage
 * the per-product list of up to three sub-chart indicators. ApplyManualPosition cancels that
 * instrument's orders first. It then replaces one side's position list, or empties both sides, and
 * updates the matching cost and volume. Finally it clears condition orders, saves and refreshes
 * the chart and the form. The three static indicator methods keep IndicatorNames, IndicatorCounts
 * and the "BarsInd<n>" ini keys in step, then recompute values and ranges before RefreshSymbol.
 * All of this state is static on IndicatorCalculator, shared with the chart through FormChart
 * callbacks.
 */
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using App.Config;
using Common;
using TechnicalIndicators;
namespace CTPUI
{
	public partial class FormDetail : Form
	{
        /// <summary>
        /// Acts only on IndicatorCalculator.FirstInstrumentCode; the sender and event arguments are
        /// not read. The sign of the quantity box picks the action: positive sets a single long
        /// entry, negative a single short entry, zero empties both sides. AutoQuotaEnabled for the
        /// instrument chooses one of two dictionary sets (logged with a "vir" prefix when true),
        /// and only the chosen set is touched.
        /// </summary>
        private void ApplyManualPosition(object sender, EventArgs e)
        {
            string text = IndicatorCalculator.FirstInstrumentCode;
            // An empty code ends the method before any order is cancelled or any state is changed.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // ContractCodes maps the instrument code to the contract code used as the key of the
            // position-list dictionaries. An instrument missing from it is left alone.
            if (!IndicatorCalculator.ContractCodes.ContainsKey(text))
            {
                return;
            }
            string contractCode = IndicatorCalculator.ContractCodes[text];
            // Real and virtual orders are cancelled before the price check below. A later early
            // return therefore still leaves the orders cancelled while the positions stay as they
            // were.
            IndicatorCalculator.CancelOrders(FileUtil.FindExchangeIndex(text));
            IndicatorCalculator.ClearVirtualOrders(FileUtil.FindExchangeIndex(text), text);
            IndicatorCalculator.LogState("为修改持仓，撤" + text + "的所有实挂单和虚挂单");
            // The decimal spin-box value is cast to int, so any fraction is dropped before the
            // sign is tested.
            int quantity = (int)quantityUpDown.Value;
            double price = 0.0;
            try
            {
                // Text that does not parse falls into the empty catch, leaving price at 0.0, which
                // then triggers the cost fallback for the chosen side.
                price = Convert.ToDouble(priceTextBox.Text);
            }
            catch
            {
            }
            // Position entries and stored volumes are always non-negative; for example, a quantity
            // of -5 gives volume 5 and takes the short branch.
            int volume = NumberHelper.GetAbsoluteInt(quantity);
            int day = IndicatorCalculator.CurrentDay;
            if (quantity > 0)
            {
                // With no usable price typed, the existing long cost of the active set is reused:
                // PrimaryBidPrice in the AutoQuotaEnabled case, otherwise LongCost. If that cost
                // is also not positive, the method stops without writing a position.
                if (price <= 0.0)
                {
                    if (IndicatorCalculator.AutoQuotaEnabled[text])
                    {
                        if (IndicatorCalculator.PrimaryBidPrice[text] > 0.0)
                        {
                            price = IndicatorCalculator.PrimaryBidPrice[text];
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (IndicatorCalculator.LongCost[text] <= 0.0)
                        {
                            return;
                        }
                        price = IndicatorCalculator.LongCost[text];
                    }
                }
                // The whole long side becomes this one entry stamped with CurrentDay, replacing
                // any earlier entries.
                Position position = new Position();
                position.day = day;
                position.AveragePrice = price;
                position.Volume = volume;
                if (IndicatorCalculator.AutoQuotaEnabled[text])
                {
                    // Creating the list when absent, or clearing it when present, guarantees the
                    // contract ends up with exactly one long entry.
                    if (!IndicatorCalculator.LongPositions2.ContainsKey(contractCode))
                    {
                        IndicatorCalculator.LongPositions2.Add(contractCode, new List<Position>());
                    }
                    else
                    {
                        IndicatorCalculator.LongPositions2[contractCode].Clear();
                    }
                    IndicatorCalculator.LongPositions2[contractCode].Add(position);
                    IndicatorCalculator.LogState("人工修改多仓");
                    IndicatorCalculator.LogState("virLongInfo[" + contractCode + "] = " + FileUtil.FormatPositions(IndicatorCalculator.LongPositions2[contractCode]));
                    // The per-instrument cost and volume are set to mirror the single entry. For
                    // example, quantity 3 at price 4500 gives cost 4500 and volume 3.
                    IndicatorCalculator.PrimaryBidPrice[text] = price;
                    IndicatorCalculator.CloseSellVolume[text] = volume;
                    IndicatorCalculator.LogState("virLongCost[" + text + "] = " + IndicatorCalculator.PrimaryBidPrice[text].ToString() + "\r\nvirLongVol[" + text + "] = " + IndicatorCalculator.CloseSellVolume[text].ToString());
                }
                else
                {
                    // Same replacement as above, applied to the set used when AutoQuotaEnabled is
                    // false, with LongCost and LongPosition as the mirrored cost and volume.
                    if (!IndicatorCalculator.LongPositions.ContainsKey(contractCode))
                    {
                        IndicatorCalculator.LongPositions.Add(contractCode, new List<Position>());
                    }
                    else
                    {
                        IndicatorCalculator.LongPositions[contractCode].Clear();
                    }
                    IndicatorCalculator.LongPositions[contractCode].Add(position);
                    IndicatorCalculator.LogState("人工修改多仓");
                    IndicatorCalculator.LogState("longInfo[" + contractCode + "] = " + FileUtil.FormatPositions(IndicatorCalculator.LongPositions[contractCode]));
                    IndicatorCalculator.LongCost[text] = price;
                    IndicatorCalculator.LongPosition[text] = volume;
                    IndicatorCalculator.LogState("longCost[" + text + "] = " + IndicatorCalculator.LongCost[text].ToString() + "\r\nlongVol[" + text + "] = " + IndicatorCalculator.LongPosition[text].ToString());
                }
                // After a long edit only the condition orders selected by -1 are cleared; a short
                // edit passes 1, and clearing passes both.
                IndicatorCalculator.ClearConditionOrders(text, -1);
            }
            else if (quantity < 0)
            {
                // The short fallback reads the current short cost, DeltaValues in the
                // AutoQuotaEnabled case and otherwise GammaValues. These are the values the logs
                // below print as virShortCost and shortCost.
                if (price <= 0.0)
                {
                    if (IndicatorCalculator.AutoQuotaEnabled[text])
                    {
                        if (IndicatorCalculator.DeltaValues[text] > 0.0)
                        {
                            price = IndicatorCalculator.DeltaValues[text];
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (IndicatorCalculator.GammaValues[text] <= 0.0)
                        {
                            return;
                        }
                        price = IndicatorCalculator.GammaValues[text];
                    }
                }
                Position position2 = new Position();
                position2.day = day;
                position2.AveragePrice = price;
                position2.Volume = volume;
                if (IndicatorCalculator.AutoQuotaEnabled[text])
                {
                    // In the AutoQuotaEnabled branch this dictionary holds the short entry, as its
                    // log label virShortInfo shows. Its cost and volume live in DeltaValues and
                    // CloseBuyVolume.
                    if (!IndicatorCalculator.LongYesterdayPositions.ContainsKey(contractCode))
                    {
                        IndicatorCalculator.LongYesterdayPositions.Add(contractCode, new List<Position>());
                    }
                    else
                    {
                        IndicatorCalculator.LongYesterdayPositions[contractCode].Clear();
                    }
                    IndicatorCalculator.LongYesterdayPositions[contractCode].Add(position2);
                    IndicatorCalculator.LogState("人工修改空仓");
                    IndicatorCalculator.LogState("virShortInfo[" + contractCode + "] = " + FileUtil.FormatPositions(IndicatorCalculator.LongYesterdayPositions[contractCode]));
                    IndicatorCalculator.DeltaValues[text] = price;
                    IndicatorCalculator.CloseBuyVolume[text] = volume;
                    IndicatorCalculator.LogState("virShortCost[" + text + "] = " + IndicatorCalculator.DeltaValues[text].ToString() + "\r\nvirShortVol[" + text + "] = " + IndicatorCalculator.CloseBuyVolume[text].ToString());
                }
                else
                {
                    // In the other branch the short entry goes to PositionsByAccount, with
                    // GammaValues and BuyVolume as cost and volume.
                    if (!IndicatorCalculator.PositionsByAccount.ContainsKey(contractCode))
                    {
                        IndicatorCalculator.PositionsByAccount.Add(contractCode, new List<Position>());
                    }
                    else
                    {
                        IndicatorCalculator.PositionsByAccount[contractCode].Clear();
                    }
                    IndicatorCalculator.PositionsByAccount[contractCode].Add(position2);
                    IndicatorCalculator.LogState("人工修改空仓");
                    IndicatorCalculator.LogState("shortInfo[" + contractCode + "] = " + FileUtil.FormatPositions(IndicatorCalculator.PositionsByAccount[contractCode]));
                    IndicatorCalculator.GammaValues[text] = price;
                    IndicatorCalculator.BuyVolume[text] = volume;
                    IndicatorCalculator.LogState("shortCost[" + text + "] = " + IndicatorCalculator.GammaValues[text].ToString() + "\r\nshortVol[" + text + "] = " + IndicatorCalculator.BuyVolume[text].ToString());
                }
                IndicatorCalculator.ClearConditionOrders(text, 1);
            }
            else
            {
                // Quantity zero ignores the price box. The long and short lists of the active set
                // are left empty (created empty if absent), and both costs and volumes are set to
                // 0. The other set keeps its values.
                IndicatorCalculator.LogState("人工清除持仓");
                if (IndicatorCalculator.AutoQuotaEnabled[text])
                {
                    if (!IndicatorCalculator.LongPositions2.ContainsKey(contractCode))
                    {
                        IndicatorCalculator.LongPositions2.Add(contractCode, new List<Position>());
                    }
                    else
                    {
                        IndicatorCalculator.LongPositions2[contractCode].Clear();
                    }
                    IndicatorCalculator.LogState("virLongInfo[" + contractCode + "] = " + FileUtil.FormatPositions(IndicatorCalculator.LongPositions2[contractCode]));
                    if (!IndicatorCalculator.LongYesterdayPositions.ContainsKey(contractCode))
                    {
                        IndicatorCalculator.LongYesterdayPositions.Add(contractCode, new List<Position>());
                    }
                    else
                    {
                        IndicatorCalculator.LongYesterdayPositions[contractCode].Clear();
                    }
                    IndicatorCalculator.LogState("virShortInfo[" + contractCode + "] = " + FileUtil.FormatPositions(IndicatorCalculator.LongYesterdayPositions[contractCode]));
                    IndicatorCalculator.PrimaryBidPrice[text] = 0.0;
                    IndicatorCalculator.CloseSellVolume[text] = 0;
                    IndicatorCalculator.LogState("virLongCost[" + text + "] = " + IndicatorCalculator.PrimaryBidPrice[text].ToString() + "\r\nvirLongVol[" + text + "] = " + IndicatorCalculator.CloseSellVolume[text].ToString());
                    IndicatorCalculator.DeltaValues[text] = 0.0;
                    IndicatorCalculator.CloseBuyVolume[text] = 0;
                    IndicatorCalculator.LogState("virShortCost[" + text + "] = " + IndicatorCalculator.DeltaValues[text].ToString() + "\r\nvirShortVol[" + text + "] = " + IndicatorCalculator.CloseBuyVolume[text].ToString());
                }
                else
                {
                    if (!IndicatorCalculator.LongPositions.ContainsKey(contractCode))
                    {
                        IndicatorCalculator.LongPositions.Add(contractCode, new List<Position>());
                    }
                    else
                    {
                        IndicatorCalculator.LongPositions[contractCode].Clear();
                    }
                    IndicatorCalculator.LogState("longInfo[" + contractCode + "] = " + FileUtil.FormatPositions(IndicatorCalculator.LongPositions[contractCode]));
                    if (!IndicatorCalculator.PositionsByAccount.ContainsKey(contractCode))
                    {
                        IndicatorCalculator.PositionsByAccount.Add(contractCode, new List<Position>());
                    }
                    else
                    {
                        IndicatorCalculator.PositionsByAccount[contractCode].Clear();
                    }
                    IndicatorCalculator.LogState("shortInfo[" + contractCode + "] = " + FileUtil.FormatPositions(IndicatorCalculator.PositionsByAccount[contractCode]));
                    IndicatorCalculator.LongCost[text] = 0.0;
                    IndicatorCalculator.LongPosition[text] = 0;
                    IndicatorCalculator.LogState("longCost[" + text + "] = " + IndicatorCalculator.LongCost[text].ToString() + "\r\nlongVol[" + text + "] = " + IndicatorCalculator.LongPosition[text].ToString());
                    IndicatorCalculator.GammaValues[text] = 0.0;
                    IndicatorCalculator.BuyVolume[text] = 0;
                    IndicatorCalculator.LogState("shortCost[" + text + "] = " + IndicatorCalculator.GammaValues[text].ToString() + "\r\nshortVol[" + text + "] = " + IndicatorCalculator.BuyVolume[text].ToString());
                }
                IndicatorCalculator.ClearConditionOrders(text, 1);
                IndicatorCalculator.ClearConditionOrders(text, -1);
            }
            // Persists the contract's positions for whichever set the flag selects, after every
            // branch that did not return early.
            IndicatorCalculator.SavePositions(contractCode, IndicatorCalculator.AutoQuotaEnabled[text]);
            int exchangeIndex = FileUtil.FindExchangeIndex(text);
            // askPrice2 holds the bid price. The callback receives ask price, bid price, ask
            // volume and bid volume in that order, plus false.
            double askPrice = IndicatorCalculator.AskPrice[text];
            int askVolume = IndicatorCalculator.AskVolume[text];
            double askPrice2 = IndicatorCalculator.BidPrice[text];
            int bidVolume = IndicatorCalculator.BidVolume[text];
            FormChart.updateFloatProfitCallback.Invoke(exchangeIndex, askPrice, askPrice2, askVolume, bidVolume, false);
            // The chart callbacks run before this form's own panels are rebuilt; the position list
            // is redrawn for the same set that was edited.
            FormChart.updateTriggerReportCallback.Invoke(exchangeIndex);
            IndicatorCalculator.RefreshSymbol(exchangeIndex);
            this.RefreshPriceLadder();
            this.RefreshPositionList((IndicatorCalculator.AutoQuotaEnabled[text]));
            this.UpdatePositionSplit();
        }
        /// <summary>
        /// Appends one sub-chart indicator for prdID and persists it. The current count serves as
        /// the new slot number before it is incremented: with one indicator present, the name is
        /// written to key BarsInd1 and the count becomes 2.
        /// </summary>
        public static void addBarsInd(string prdID, string ind)
        {
            // Three is the cap, matching the three BarsInd keys that removeBarsInd rewrites.
            if (IndicatorCalculator.IndicatorCounts[prdID] >= 3)
            {
                MessageBox.Show("副图指标最多三个");
                return;
            }
            IndicatorCalculator.IndicatorNames[prdID].Add(ind);
            // The ini key must be built before the increment below, otherwise the name would land
            // one slot too high.
            FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, prdID, "BarsInd" + IndicatorCalculator.IndicatorCounts[prdID], ind);
            Dictionary<string, int> counts = IndicatorCalculator.IndicatorCounts;
            string key = prdID;
            counts[key]++;
            int exchangeIndex = FileUtil.FindExchangeIndex(prdID);
            // The panel is divided after the count grows, so the split covers the new indicator.
            FormChart.divideBarsPanelCallback(exchangeIndex);
            IndicatorCalculator.ComputePriceScale(prdID);
            if (IndicatorCalculator.BarCounts2[prdID] > 0)
            {
                // Values for the new indicator are computed only over bars from VisibleStart up to
                // BarCounts2; with no bars this is skipped.
                for (int barIndex = IndicatorCalculator.VisibleStart[prdID]; barIndex < IndicatorCalculator.BarCounts2[prdID]; barIndex++)
                {
                    IndicatorCalculator.ComputeIndicatorByName(prdID, barIndex, ind);
                }
            }
            // After the layout change the value range of every listed indicator is recomputed, the
            // new one included.
            for (int i = 0; i < IndicatorCalculator.IndicatorCounts[prdID]; i++)
            {
                string name = IndicatorCalculator.IndicatorNames[prdID][i];
                IndicatorCalculator.ComputeIndicatorRange(prdID, name);
            }
            IndicatorCalculator.RefreshSymbol(exchangeIndex);
        }
        /// <summary>
        /// Removes the indicator at index and shifts later ones down. An index outside 0 to count-1
        /// returns without changes.
        /// </summary>
        public static void removeBarsInd(string prdID, int index)
        {
            if (index < 0 || IndicatorCalculator.IndicatorCounts[prdID] <= index)
            {
                return;
            }
            string text = IndicatorCalculator.IndicatorNames[prdID][index];
            // The removed indicator's stored range is reset to -1000000 for the maximum and
            // 1000000 for the minimum.
            IndicatorCalculator.MaxIndicatorValues[prdID][text] = -1000000.0;
            IndicatorCalculator.MinIndicatorValues[prdID][text] = 1000000.0;
            IndicatorCalculator.IndicatorNames[prdID].RemoveAt(index);
            Dictionary<string, int> counts = IndicatorCalculator.IndicatorCounts;
            string key = prdID;
            counts[key]--;
            // All three slots are rewritten because removal shifts names. For example, [A, B, C]
            // with index 0 removed gives BarsInd0=B, BarsInd1=C and BarsInd2 empty.
            for (int i = 0; i < 3; i++)
            {
                if (i < IndicatorCalculator.IndicatorCounts[prdID])
                {
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, prdID, "BarsInd" + i, IndicatorCalculator.IndicatorNames[prdID][i]);
                }
                else
                {
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, prdID, "BarsInd" + i, string.Empty);
                }
            }
            int exchangeIndex = FileUtil.FindExchangeIndex(prdID);
            FormChart.divideBarsPanelCallback(exchangeIndex);
            IndicatorCalculator.ComputePriceScale(prdID);
            // Only the remaining indicators get their ranges recomputed, after the panel is
            // re-divided for the smaller count.
            for (int j = 0; j < IndicatorCalculator.IndicatorCounts[prdID]; j++)
            {
                string ind2 = IndicatorCalculator.IndicatorNames[prdID][j];
                IndicatorCalculator.ComputeIndicatorRange(prdID, ind2);
            }
            IndicatorCalculator.RefreshSymbol(exchangeIndex);
        }
        /// <summary>
        /// Replaces the indicator at index with ind, keeping the count unchanged and rejecting a
        /// name already shown for this product.
        /// </summary>
        public static void changeBarsInd(string prdID, int index, string ind)
        {
            bool flag = false;
            // With no indicators there is no slot to replace.
            if (IndicatorCalculator.IndicatorCounts[prdID] <= 0)
            {
                return;
            }
            int i = 0;
            // The scan covers every current slot, including index itself. Any match shows the
            // message and leaves names, ini and ranges untouched.
            while (i < IndicatorCalculator.IndicatorCounts[prdID])
            {
                if (!ind.Equals(IndicatorCalculator.IndicatorNames[prdID][i]))
                {
                    i++;
                    continue;
                }
                flag = true;
                break;
            }
            if (flag)
            {
                MessageBox.Show("窗口中已有" + ind.ToUpper() + "指标，不要重复添加");
                return;
            }
            string text = IndicatorCalculator.IndicatorNames[prdID][index];
            if (ind.Equals(text))
            {
                return;
            }
            // Only the one changed slot is written to the ini; the other BarsInd keys already hold
            // the right names.
            FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, prdID, "BarsInd" + index, ind);
            // A new list of exactly IndicatorCounts names is built, copying each slot and putting
            // ind at index, and then replaces the stored list.
            List<string> list = new List<string>();
            i = 0;
            while (i < IndicatorCalculator.IndicatorCounts[prdID])
            {
                if (i != index)
                {
                    list.Add(IndicatorCalculator.IndicatorNames[prdID][i]);
                }
                else
                {
                    list.Add(ind);
                }
                i++;
            }
            IndicatorCalculator.IndicatorNames[prdID] = list;
            // The replaced indicator's range is reset the same way removeBarsInd does it.
            IndicatorCalculator.MaxIndicatorValues[prdID][text] = -1000000.0;
            IndicatorCalculator.MinIndicatorValues[prdID][text] = 1000000.0;
            // Values for the new indicator are computed over bars VisibleStart up to BarCounts2
            // before its range is taken.
            i = IndicatorCalculator.VisibleStart[prdID];
            while (i < IndicatorCalculator.BarCounts2[prdID])
            {
                IndicatorCalculator.ComputeIndicatorByName(prdID, i, ind);
                i++;
            }
            // Only the new indicator's range is recomputed; the ranges of the other indicators
            // stay as they were because their values did not change.
            IndicatorCalculator.ComputeIndicatorRange(prdID, ind);
            IndicatorCalculator.RefreshSymbol(FileUtil.FindExchangeIndex(prdID));
        }
    }
}
