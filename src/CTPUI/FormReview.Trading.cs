/*
 * Replays recorded deals over each instrument's review bars to derive position, realized and
 * marked-to-market profit, drawdown and win/loss statistics, and shows them in summary labels.
 * RecalculateInstrument rewrites the per-bar running totals in the shared static bars table and
 * writes a deal text file. BuildPortfolioBars then sums those totals across instruments, aligned
 * to the first instrument's bar times, into portfolioBars, which ShowPrimarySummary reads by the
 * first instrument's bar index. PlaceOrder appends a deal to a bar and, when asked to refresh,
 * runs that chain in order. The arrow-key handler moves the cursor and brings the other panels to
 * the same time before redrawing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using App.Config;
using Common;
using TechnicalIndicators;

namespace CTPUI {
	public partial class FormReview : Form {
		/// <summary>
		/// Rebuilds every derived field of the instrument's bars from bar 0 onward by replaying
		/// each bar's deals. Each bar starts from the previous bar's totals, so every value is a
		/// running total and a later bar depends on all earlier deals. The replay stops at the
		/// first invalid deal: the error text and red button are set, bars after it are left
		/// unchanged, and no deal file is written. panelIndex only selects which clear button is
		/// reset when a clear was pending.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RecalculateInstrument(string instrumentId, int panelIndex) {
			// Start from the no-error state; any failed check below overwrites these.
			this.errorLabel.Text = string.Empty;
			this.ActionButton.ForeColor = Color.Black;
			this.ActionButton.Text = "交易无错";
			bool hasError = false;
			// dealText collects one comma-separated line per accepted deal for the deal file;
			// realizedProfit is the running sum of closed-deal profit across all bars so far.
			string dealText = string.Empty;
			double realizedProfit = 0;
			for(int index = 0 ; index < FormReview.barsN[instrumentId] ; ++index) {
				// Bar 0 starts flat with zero totals; every later bar inherits the prior bar's
				// position, average cost, peak, drawdown and win/loss counts before its own deals
				// are applied.
				if (index <= 0 ) {
					FormReview.bars[instrumentId][index].vol = 0;
					FormReview.bars[instrumentId][index].cost = 0;
					FormReview.bars[instrumentId][index].maxProfit = 0;
					FormReview.bars[instrumentId][index].maxReduce = 0;
					FormReview.bars[instrumentId][index].winLots = 0;
					FormReview.bars[instrumentId][index].winAmt = 0;
					FormReview.bars[instrumentId][index].lossLots = 0;
					FormReview.bars[instrumentId][index].lossAmt = 0;
				}
				else {
					FormReview.bars[instrumentId][index].vol = FormReview.bars[instrumentId][index - 1].vol;
					FormReview.bars[instrumentId][index].cost = FormReview.bars[instrumentId][index - 1].cost;
					FormReview.bars[instrumentId][index].maxProfit = FormReview.bars[instrumentId][index - 1].maxProfit;
					FormReview.bars[instrumentId][index].maxReduce = FormReview.bars[instrumentId][index - 1].maxReduce;
					FormReview.bars[instrumentId][index].winLots = FormReview.bars[instrumentId][index - 1].winLots;
					FormReview.bars[instrumentId][index].winAmt = FormReview.bars[instrumentId][index - 1].winAmt;
					FormReview.bars[instrumentId][index].lossLots = FormReview.bars[instrumentId][index - 1].lossLots;
					FormReview.bars[instrumentId][index].lossAmt = FormReview.bars[instrumentId][index - 1].lossAmt;
				}
				// Deals within a bar are applied in list order, so opening and closing in the same
				// bar depends on the order they were added.
				int dealCount = FormReview.bars[instrumentId][index].deals.Count();
				for(int dealIndex = 0 ; dealIndex < dealCount ; ++dealIndex) {
					Deal deal = FormReview.bars[instrumentId][index].deals[dealIndex];
					int lots = deal.lot;
					string dealType = deal.type;
					string direction = deal.direction;
					double price = deal.price;
					// Type N with direction B or S opens or adds to a position; type X closes one.
					// A deal of any other type, or an N deal with another direction, changes
					// nothing and adds no line.
					if (dealType.Equals("N")) {
						if (direction.Equals("B")) {
							// vol is signed: positive is long lots, negative is short lots. Buying
							// to open while short is rejected rather than netted against the
							// short.
							if (FormReview.bars[instrumentId][index].vol < 0 ) {
								this.errorLabel.Text = instrumentId + ", " + FormReview.bars[instrumentId][index].dateTime.date.ToString() + " " + FormReview.timeString(FormReview.bars[instrumentId][index].dateTime.time) + ", 空单" + ( -FormReview.bars[instrumentId][index].vol).ToString() + "手尚未平仓就试图买开";
								hasError = true;
								this.ActionButton.ForeColor = Color.Red;
								this.ActionButton.Text = "交易有错";
								break;
							}
							else {
								// Volume-weighted average entry price, e.g. 2 lots at 100 plus a
								// buy of 1 at 103 gives (200 + 103) / 3 = 101. vol still holds the
								// old count here, so this must run before vol is updated.
								FormReview.bars[instrumentId][index].cost = (FormReview.bars[instrumentId][index].vol * FormReview.bars[instrumentId][index].cost + lots * price) / (FormReview.bars[instrumentId][index].vol + lots);
								FormReview.bars[instrumentId][index].vol += lots;
								// Deal line: date, time divided by 100 and truncated (93000
								// becomes 930), type, direction, lots, price.
								dealText = dealText + FormReview.bars[instrumentId][index].dateTime.date.ToString() + "," + ( (int)(FormReview.bars[instrumentId][index].dateTime.time/100.0) ).ToString() + "," + dealType + "," + direction + "," + lots.ToString() + "," + price.ToString() + "\r\n";
							}
						}
						else if (direction.Equals("S")) {
							// Mirror of the buy case: selling to open while long is rejected.
							if (FormReview.bars[instrumentId][index].vol > 0 ) {
								this.errorLabel.Text = instrumentId + ", " + FormReview.bars[instrumentId][index].dateTime.date.ToString() + " " + FormReview.timeString(FormReview.bars[instrumentId][index].dateTime.time) + ", 多单" + FormReview.bars[instrumentId][index].vol.ToString() + "手尚未平仓就试图卖开";
								hasError = true;
								this.ActionButton.ForeColor = Color.Red;
								this.ActionButton.Text = "交易有错";
								break;
							}
							else {
								// vol is negative here, so -vol is the short lot count; e.g. short
								// 2 at 100 plus a sell of 1 at 97 gives (200 + 97) / 3 = 99 and
								// vol becomes -3.
								FormReview.bars[instrumentId][index].cost = (- FormReview.bars[instrumentId][index].vol * FormReview.bars[instrumentId][index].cost + lots * price) / (- FormReview.bars[instrumentId][index].vol + lots);
								FormReview.bars[instrumentId][index].vol -= lots;
								dealText = dealText + FormReview.bars[instrumentId][index].dateTime.date.ToString() + "," + ( (int)(FormReview.bars[instrumentId][index].dateTime.time/100.0) ).ToString() + "," + dealType + "," + direction + "," + lots.ToString() + "," + price.ToString() + "\r\n";
							}
						}
					}
					else if (dealType.Equals("X")) {
						// Closing checks, in order: no more lots than are held, buy-to-close only
						// when short, sell-to-close only when long. A flat position fails the
						// first check for any positive lot count.
						if (lots > NumberHelper.GetAbsoluteInt(FormReview.bars[instrumentId][index].vol)) {
							this.errorLabel.Text = instrumentId + ", " + FormReview.bars[instrumentId][index].dateTime.date.ToString() + " " + FormReview.timeString(FormReview.bars[instrumentId][index].dateTime.time) + ", 持仓只有" + FormReview.bars[instrumentId][index].vol.ToString() + "手, 却试图平" + lots.ToString() + "手";
							hasError = true;
							this.ActionButton.ForeColor = Color.Red;
							this.ActionButton.Text = "交易有错";
							break;
						}
						else if (direction.Equals("B") && FormReview.bars[instrumentId][index].vol >= 0 ) {
							this.errorLabel.Text = instrumentId + ", " + FormReview.bars[instrumentId][index].dateTime.date.ToString() + " " + FormReview.timeString(FormReview.bars[instrumentId][index].dateTime.time) + ", 持多仓, 却试图买平";
							hasError = true;
							this.ActionButton.ForeColor = Color.Red;
							this.ActionButton.Text = "交易有错";
							break;
						}
						else if (direction.Equals("S") && FormReview.bars[instrumentId][index].vol <= 0 ) {
							this.errorLabel.Text = instrumentId + ", " + FormReview.bars[instrumentId][index].dateTime.date.ToString() + " " + FormReview.timeString(FormReview.bars[instrumentId][index].dateTime.time) + ", 持空仓, 却试图卖平";
							hasError = true;
							this.ActionButton.ForeColor = Color.Red;
							this.ActionButton.Text = "交易有错";
							break;
						}
						else {
							// Long close profit per lot is the price gain times ReserveCounts for
							// the instrument, less this.commission, e.g. ((105 - 101) * 10 - 5) *
							// 1 = 35. The profit is also stored on the deal itself, and the
							// average cost is kept on a partial close.
							if (FormReview.bars[instrumentId][index].vol > 0 ) {
								double longProfit = ((price - FormReview.bars[instrumentId][index].cost) * IndicatorCalculator.ReserveCounts[instrumentId] - this.commission) * lots;
								FormReview.bars[instrumentId][index].deals[dealIndex].profit = longProfit;
								realizedProfit += longProfit;
								// Break-even closes count as wins; lossAmt accumulates losses as a
								// positive amount.
								if (longProfit >= 0 ) {
									FormReview.bars[instrumentId][index].winLots += lots;
									FormReview.bars[instrumentId][index].winAmt += longProfit;
								}
								else {
									FormReview.bars[instrumentId][index].lossLots += lots;
									FormReview.bars[instrumentId][index].lossAmt -= longProfit;
								}
								FormReview.bars[instrumentId][index].vol -= lots;
								// The lot check above keeps vol from crossing zero, so this branch
								// runs when the position is exactly closed and clears the average
								// cost.
								if (FormReview.bars[instrumentId][index].vol <= 0 ) {
									FormReview.bars[instrumentId][index].vol = 0;
									FormReview.bars[instrumentId][index].cost = 0;
								}
								dealText = dealText + FormReview.bars[instrumentId][index].dateTime.date.ToString() + "," + ( (int)(FormReview.bars[instrumentId][index].dateTime.time/100.0) ).ToString() + "," + dealType + "," + direction + "," + lots.ToString() + "," + price.ToString() + "," + longProfit.ToString() + "\r\n";
							}
							else if (FormReview.bars[instrumentId][index].vol < 0 ) {
								// A short close gains when price is below the average cost, e.g.
								// ((100 - 97) * 10 - 5) * 2 = 50.
								double shortProfit = ((FormReview.bars[instrumentId][index].cost - price) * IndicatorCalculator.ReserveCounts[instrumentId] - this.commission) * lots;
								FormReview.bars[instrumentId][index].deals[dealIndex].profit = shortProfit;
								realizedProfit += shortProfit;
								if (shortProfit >= 0 ) {
									FormReview.bars[instrumentId][index].winLots += lots;
									FormReview.bars[instrumentId][index].winAmt += shortProfit;
								}
								else {
									FormReview.bars[instrumentId][index].lossLots += lots;
									FormReview.bars[instrumentId][index].lossAmt -= shortProfit;
								}
								FormReview.bars[instrumentId][index].vol += lots;
								if (FormReview.bars[instrumentId][index].vol >= 0 ) {
									FormReview.bars[instrumentId][index].vol = 0;
									FormReview.bars[instrumentId][index].cost = 0;
								}
								dealText = dealText + FormReview.bars[instrumentId][index].dateTime.date.ToString() + "," + ( (int)(FormReview.bars[instrumentId][index].dateTime.time/100.0) ).ToString() + "," + dealType + "," + direction + "," + lots.ToString() + "," + price.ToString() + "," + shortProfit.ToString() + "\r\n";
							}
						}
					}
				}
				// Bar profit starts as all realized profit so far; on an error the bar keeps only
				// this value and the outer loop stops.
				FormReview.bars[instrumentId][index].profit = realizedProfit;
				if (hasError ) {
					break;
				}
				// An open position is marked at the bar close moved against it by ReserveValues,
				// the same amount PlaceOrder uses as slippage, and charged commission per lot.
				// E.g. long 2 at cost 100, close 104, ReserveValues 1, ReserveCounts 10,
				// commission 5 adds 2 * ((104 - 1 - 100) * 10 - 5) = 50.
				if (FormReview.bars[instrumentId][index].vol > 0 ) {
					FormReview.bars[instrumentId][index].profit = (FormReview.bars[instrumentId][index].profit + (FormReview.bars[instrumentId][index].vol * ((FormReview.bars[instrumentId][index].ClosePrice - IndicatorCalculator.ReserveValues[instrumentId] - FormReview.bars[instrumentId][index].cost) * IndicatorCalculator.ReserveCounts[instrumentId] - this.commission)));
				}
				else if (FormReview.bars[instrumentId][index].vol < 0 ) {
					FormReview.bars[instrumentId][index].profit = (FormReview.bars[instrumentId][index].profit + ((-FormReview.bars[instrumentId][index].vol) * ((FormReview.bars[instrumentId][index].cost - FormReview.bars[instrumentId][index].ClosePrice - IndicatorCalculator.ReserveValues[instrumentId]) * IndicatorCalculator.ReserveCounts[instrumentId] - this.commission)));
				}
				// maxProfit is the peak of total profit so far and starts at zero, so maxReduce is
				// the largest fall from a peak, e.g. peak 300 then profit 120 gives drawdown 180;
				// losses from the start count against the zero peak.
				if (FormReview.bars[instrumentId][index].profit > FormReview.bars[instrumentId][index].maxProfit ) {
					FormReview.bars[instrumentId][index].maxProfit = FormReview.bars[instrumentId][index].profit;
				}
				double drawdown = FormReview.bars[instrumentId][index].maxProfit - FormReview.bars[instrumentId][index].profit;
				if (drawdown > FormReview.bars[instrumentId][index].maxReduce ) {
					FormReview.bars[instrumentId][index].maxReduce = drawdown;
				}
			}
			// Only a fully valid replay is saved. The path depends on whether the instrument is
			// flagged in EnabledFlags, with a separate folder for ids containing "ran", or else
			// falls under a broker and user folder below IniDir.
			if (!hasError ) {
				string dealFile;
				if (IndicatorCalculator.EnabledFlags[instrumentId]) {
					if (instrumentId.Contains("ran")) {
						dealFile = IndicatorCalculator.IniDir + "virtualRandom\\" + instrumentId + "_Deal.txt";
					}
					else {
						dealFile = IndicatorCalculator.IniDir + "virtual\\" + instrumentId + "_Deal.txt";
					}
				}
				else {
					dealFile = IndicatorCalculator.IniDir + IndicatorCalculator.BrokerId + "_" + IndicatorCalculator.UserId + "\\" + instrumentId + "_Deal.txt";
				}
				FileUtil.WriteTextFile(dealFile, dealText);
				// Refresh the summary from the new totals, then clear this panel's pending-clear
				// mark and its button colour.
				this.ShowInstrumentSummary(instrumentId);
				if (this.clearPending[instrumentId] ) {
					this.clearPending[instrumentId] = false;
					this.clearButtons2[panelIndex].ForeColor = Color.Black;
				}
			}
		}

		/// <summary>
		/// Builds one portfolio bar per bar of instrumentIds[0], adding the running totals of each
		/// other instrument as of that bar's time. The instrument count comes from ExcludedCodes
		/// and is used to index instrumentIds, and ids without bars count as having none. maxProfit
		/// and maxReduce are recomputed from the summed profit rather than added, since drawdowns
		/// of separate instruments do not add. The list index matches the first instrument's bar
		/// index, which ShowPrimarySummary relies on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BuildPortfolioBars() {
			this.portfolioBars.Clear();
			int instrumentCount = IndicatorCalculator.ExcludedCodes.Count();
			// startIndex holds a forward-only cursor per instrument, so each other instrument's
			// bars are scanned about once over the whole pass; this assumes bars are in time
			// order.
			int[] startIndex = new int[instrumentCount];
			int[] barCounts = new int[instrumentCount];
			for(int n = 0 ; n < instrumentCount ; ++n) {
				startIndex[n] = 0;
				if (FormReview.barsN.ContainsKey(FormReview.instrumentIds[n]) ) {
					barCounts[n] = FormReview.barsN[FormReview.instrumentIds[n]];
				}
				else {
					barCounts[n] = 0;
				}
			}
			double lastProfit = 0;
			double maxProfit = 0;
			double maxReduce = 0;
			// The loop bound is the first instrument's bar count, so with no bars for it the
			// portfolio list stays empty.
			for(int barIndex = 0 ; barIndex < barCounts[0] ; ++barIndex) {
				int days = FormReview.bars[FormReview.instrumentIds[0]][barIndex].days;
				DateAndTime barTime = FormReview.bars[FormReview.instrumentIds[0]][barIndex].dateTime;
				int barDate = barTime.date;
				DateAndTime nextTime;
				int nextDate;
				// nextTime closes the window [barTime, nextTime) taken from the other instruments;
				// null marks the last primary bar, whose window is open-ended.
				if (barIndex < barCounts[0] - 1 ) {
					nextTime = FormReview.bars[FormReview.instrumentIds[0]][barIndex + 1].dateTime;
					nextDate = nextTime.date;
				}
				else {
					nextTime = null;
					nextDate = 100000000;
				}
				double profit = FormReview.bars[FormReview.instrumentIds[0]][barIndex].profit;
				int winLots = FormReview.bars[FormReview.instrumentIds[0]][barIndex].winLots;
				double winAmt = FormReview.bars[FormReview.instrumentIds[0]][barIndex].winAmt;
				int lossLots = FormReview.bars[FormReview.instrumentIds[0]][barIndex].lossLots;
				double lossAmt = FormReview.bars[FormReview.instrumentIds[0]][barIndex].lossAmt;
				// For each other instrument, the first bar at or after barTime decides the value.
				// Worked case: primary bars at t1 < t2 and another instrument with bars at u1 <
				// u2, where t1 <= u1 < t2 <= u2. At t1, u1 lies in the window, so its totals are
				// added and the cursor moves to u2; at t2, u2 is the first match and, since t2 is
				// the last primary bar, it is added.
				for(int other = 1 ; other < instrumentCount ; ++other) {
					bool matched = false;
					for(int otherIndex = startIndex[other] ; otherIndex < barCounts[other] ; ++otherIndex) {
						DateAndTime otherTime = FormReview.bars[FormReview.instrumentIds[other]][otherIndex].dateTime;
						if (this.IsAtOrAfter(otherTime, barTime) ) {
							// Inside the window: use that bar's running totals and move past it.
							// Only the first bar in the window is read; deals in later bars of the
							// same window still show up through the running totals of whichever
							// bar is read next.
							if (nextTime == null || !this.IsAtOrAfter(otherTime, nextTime) ) {
								profit += FormReview.bars[FormReview.instrumentIds[other]][otherIndex].profit;
								winLots += FormReview.bars[FormReview.instrumentIds[other]][otherIndex].winLots;
								winAmt += FormReview.bars[FormReview.instrumentIds[other]][otherIndex].winAmt;
								lossLots += FormReview.bars[FormReview.instrumentIds[other]][otherIndex].lossLots;
								lossAmt += FormReview.bars[FormReview.instrumentIds[other]][otherIndex].lossAmt;
								startIndex[other] = otherIndex + 1;
							}
							else {
								// The first match already lies at or beyond the next primary bar,
								// so this instrument has no bar in the window; its previous bar's
								// totals stand, and the cursor stays so the same bar is tested
								// again next time. At otherIndex 0 nothing precedes it, so nothing
								// is added.
								if (otherIndex > 0 ) {
									profit += FormReview.bars[FormReview.instrumentIds[other]][otherIndex - 1].profit;
									winLots += FormReview.bars[FormReview.instrumentIds[other]][otherIndex - 1].winLots;
									winAmt += FormReview.bars[FormReview.instrumentIds[other]][otherIndex - 1].winAmt;
									lossLots += FormReview.bars[FormReview.instrumentIds[other]][otherIndex - 1].lossLots;
									lossAmt += FormReview.bars[FormReview.instrumentIds[other]][otherIndex - 1].lossAmt;
								}
								startIndex[other] = otherIndex;
							}
							matched = true;
							break;
						}
					}
					// When no bar is at or after this time, the instrument's data has ended and
					// its final cumulative values hold. An instrument with no bars adds nothing.
					if (!matched && barCounts[other] > 0 ) {
						profit += FormReview.bars[FormReview.instrumentIds[other]][barCounts[other] - 1].profit;
						winLots += FormReview.bars[FormReview.instrumentIds[other]][barCounts[other] - 1].winLots;
						winAmt += FormReview.bars[FormReview.instrumentIds[other]][barCounts[other] - 1].winAmt;
						lossLots += FormReview.bars[FormReview.instrumentIds[other]][barCounts[other] - 1].lossLots;
						lossAmt += FormReview.bars[FormReview.instrumentIds[other]][barCounts[other] - 1].lossAmt;
					}
				}
				if (barDate < nextDate ) {
					lastProfit = profit;
				}
				// maxProfit starts at zero, so maxReduce is the largest fall of summed profit from
				// its highest point, with zero as the first peak.
				if (profit > maxProfit ) {
					maxProfit = profit;
				}
				double reduce = maxProfit - profit;
				if (reduce > maxReduce ) {
					maxReduce = reduce;
				}
				// Only days and the summed totals are stored; a portfolio bar carries no time or
				// prices.
				this.portfolioBars.Add(new ReviewBar { days = days, profit = profit, maxProfit = maxProfit, maxReduce = maxReduce, winLots = winLots, winAmt = winAmt, lossLots = lossLots, lossAmt = lossAmt });
			}
		}

		/// <summary>
		/// Writes one instrument's summary, read from a single bar because every field there is
		/// already a running total: the last bar when showLatestBox is checked, else the selected
		/// bar if its index is in range, else the cursor bar. Returns without change when the
		/// instrument has no bars.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowInstrumentSummary(string instrumentId) {
			if (FormReview.barsN[instrumentId] < 1 ) {
				return;
			}
			int barIndex;
			if (this.showLatestBox.Checked ) {
				barIndex = FormReview.barsN[instrumentId] - 1;
			}
			else if (this.selectedBarIndex[instrumentId] >= 0 && this.selectedBarIndex[instrumentId] < FormReview.barsN[instrumentId] ) {
				barIndex = this.selectedBarIndex[instrumentId];
			}
			else {
				barIndex = this.currentIndex[instrumentId];
			}
			ReviewBar bar = FormReview.bars[instrumentId][barIndex];
			this.instrumentSummaryLabel.Text = "【" + instrumentId + "】 " + bar.days.ToString() + "天, 总净利" + Math.Round(bar.profit).ToString() + "元";
			// Daily figures are omitted when days is zero, and the win rate when no lots have been
			// closed, to avoid division by zero.
			if (bar.days > 0 ) {
				this.instrumentSummaryLabel.Text += ", 日均净利" + Math.Round(bar.profit / bar.days).ToString() + "元";
			}
			this.instrumentSummaryLabel.Text += ", 最大回撤" + Math.Round(bar.maxReduce).ToString() + "元";
			// Win rate counts closed lots, not deals, e.g. 6 winning and 4 losing lots give 60%.
			if (bar.winLots + bar.lossLots > 0 ) {
				this.instrumentSummaryLabel.Text += ", 胜率" + Math.Round(100.0 * bar.winLots / (bar.winLots + bar.lossLots)).ToString() + "%";
			}
			// Ratio of average win per lot to average loss per lot, rounded to one decimal: winAmt
			// 600 over 6 lots and lossAmt 200 over 4 lots give 100 / 50, so 10 * 2 = 20 and 0.1 *
			// 20 = 2.
			if (bar.winLots > 0 && bar.lossAmt > 0.0 && bar.lossLots > 0 ) {
				this.instrumentSummaryLabel.Text += ", 盈亏比" + ( 0.1 * Math.Round(10.0 * (bar.winAmt / bar.winLots) / (bar.lossAmt / bar.lossLots)) ).ToString();
			}
			if (bar.days > 0 ) {
				// Closed lots per day to one decimal: 10 lots over 4 days gives 0.1 *
				// Math.Round(25) = 2.5.
				this.instrumentSummaryLabel.Text += ", 日均" + ( 0.1 * Math.Round(10.0 * (bar.winLots + bar.lossLots) / bar.days) ).ToString() + "手";
			}
		}

		/// <summary>
		/// Same layout as ShowInstrumentSummary, read from portfolioBars at a first-instrument bar
		/// index chosen by showBarsCheckBox, the selected bar or the cursor. BuildPortfolioBars
		/// must have run with the current bar counts so that the index falls inside the list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowPrimarySummary() {
			string instrumentId = FormReview.instrumentIds[0];
			// The first instrument id must be a key of barsN for this lookup; with no bars there
			// is nothing to show.
			if (FormReview.barsN[instrumentId] < 1 ) {
				return;
			}
			if (!string.IsNullOrEmpty(instrumentId) ) {
				int barIndex;
				if (this.showBarsCheckBox.Checked ) {
					barIndex = FormReview.barsN[instrumentId] - 1;
				}
				else if (this.selectedBarIndex[instrumentId] >= 0 && this.selectedBarIndex[instrumentId] < FormReview.barsN[instrumentId] ) {
					barIndex = this.selectedBarIndex[instrumentId];
				}
				else {
					barIndex = this.currentIndex[instrumentId];
				}
				ReviewBar bar = this.portfolioBars[barIndex];
				this.portfolioSummaryLabel.Text = bar.days.ToString() + "天, 总净利" + Math.Round(bar.profit).ToString() + "元";
				if (bar.days > 0 ) {
					this.portfolioSummaryLabel.Text += ", 日均净利" + Math.Round(bar.profit / bar.days).ToString() + "元";
				}
				this.portfolioSummaryLabel.Text += ", 最大回撤" + Math.Round(bar.maxReduce).ToString() + "元";
				if (bar.winLots + bar.lossLots > 0 ) {
					this.portfolioSummaryLabel.Text += ", 胜率" + Math.Round(100.0 * bar.winLots / (bar.winLots + bar.lossLots)).ToString() + "%";
				}
				if (bar.winLots > 0 && bar.lossAmt > 0.0 && bar.lossLots > 0 ) {
					this.portfolioSummaryLabel.Text += ", 盈亏比" + ( 0.1 * Math.Round(10.0 * (bar.winAmt / bar.winLots) / (bar.lossAmt / bar.lossLots)) ).ToString();
				}
				if (bar.days > 0 ) {
					this.portfolioSummaryLabel.Text += ", 日均" + ( 0.1 * Math.Round(10.0 * (bar.winLots + bar.lossLots) / bar.days) ).ToString() + "手";
				}
			}
		}

		/// <summary>
		/// Orders two timestamps by date first and then by time, with time truncated to an int so
		/// any fractional part is ignored. Equal timestamps count as at-or-after, e.g. the same
		/// date with times 93000.4 and 93000 compares equal and returns true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsAtOrAfter(DateAndTime left, DateAndTime right) {
			int leftDate = left.date;
			int leftTime = (int)left.time;
			int rightDate = right.date;
			int rightTime = (int)right.time;
			if (leftDate > rightDate ) {
				return true;
			}
			if (leftDate < rightDate ) {
				return false;
			}
			if (leftTime >= rightTime ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Formats a bar time through voidGetTimeString into a buffer of capacity 255;
		/// timeStringWithMS differs only in passing 4 instead of 3 as the second argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string timeString(double time) {
			StringBuilder stringBuilder = new StringBuilder(255);
			FormReview.voidGetTimeString(time, 3, stringBuilder);
			return stringBuilder.ToString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string timeStringWithMS(double time) {
			StringBuilder stringBuilder = new StringBuilder(255);
			FormReview.voidGetTimeString(time, 4, stringBuilder);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Mirror of IsAtOrAfter: true when left is on an earlier date, or on the same date with a
		/// time no later after truncation to int.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsAtOrBefore(DateAndTime left, DateAndTime right) {
			int leftDate = left.date;
			int leftTime = (int)left.time;
			int rightDate = right.date;
			int rightTime = (int)right.time;
			if (leftDate < rightDate ) {
				return true;
			}
			if (leftDate > rightDate ) {
				return false;
			}
			if (leftTime <= rightTime ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Redraws the portfolio summary from the current portfolioBars; it does not rebuild them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPrimaryChanged(object sender, EventArgs e) {
			this.ShowPrimarySummary();
		}

		/// <summary>
		/// Recovers the instrument id from the summary label, which ShowInstrumentSummary starts
		/// with the id in 【】 followed by a space, e.g. "【X1】 12..." yields X1, then redraws that
		/// summary with the current bar choice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSummaryClick(object sender, EventArgs e) {
			if (this.instrumentSummaryLabel.Text.Contains(" ") ) {
				string instrumentId = this.instrumentSummaryLabel.Text.Split(new char[] { ' ' })[0].Replace("【", string.Empty).Replace("】", string.Empty);
				if (!string.IsNullOrEmpty(instrumentId) ) {
					this.ShowInstrumentSummary(instrumentId);
				}
			}
		}

		/// <summary>
		/// Tracks held modifier keys for OnNavigationKeyUp: Ctrl makes arrow steps 10 bars and
		/// Shift, stored in isRefreshing, makes them 50; Ctrl wins if both are held.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFormKeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.ControlKey ) {
				this.ctrlDown = true;
			}
			else if (e.KeyCode == Keys.ShiftKey ) {
				this.isRefreshing = true;
			}
		}

		/// <summary>
		/// Left and Right move the cursor on the selected instrument's chart and then line the
		/// other panels up to the new cursor time; Up and Down zoom instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnNavigationKeyUp(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.ControlKey ) {
				this.ctrlDown = false;
			}
			else if (e.KeyCode == Keys.ShiftKey ) {
				this.isRefreshing = false;
			}
			else if (e.KeyCode == Keys.Right ) {
				// The step is negative because it is subtracted below, so Right moves the cursor
				// forward by 1, 10 or 50 bars.
				int step;
				if (this.ctrlDown ) {
					step = -10;
				}
				else if (this.isRefreshing ) {
					step = -50;
				}
				else {
					step = -1;
				}
				string id = this.selectedId;
				this.currentIndex[id] -= step;
				// Clamp at the last bar, then scroll only if the cursor ran past the right edge,
				// leaving it as the last visible bar: with 100 visible bars, first visible 0 and
				// cursor 105, the first visible bar becomes 6.
				if (this.currentIndex[id] > FormReview.barsN[id] - 1 ) {
					this.currentIndex[id] = FormReview.barsN[id] - 1;
				}
				if (this.currentIndex[id] - this.firstVisibleIndex[id] > this.visibleBarCount - 1 ) {
					this.firstVisibleIndex[id] = this.currentIndex[id] - this.visibleBarCount + 1;
				}
				this.currentDateTime = FormReview.bars[id][this.currentIndex[id]].dateTime;
				this.cursorTimeLabel.Text = this.currentDateTime.date.ToString() + " " + FormReview.timeString(this.currentDateTime.time);
				// The loading label is shown only if the room right of the cursor, chartWidth less
				// the bars up to and including it times barSpacing, fits the label plus 20 pixels:
				// 800 - 50 * 8 = 400 is enough for a 100-pixel label.
				if (this.chartWidth - (this.currentIndex[id] - this.firstVisibleIndex[id] + 1) * this.barSpacing >= this.loadingLabel.Width + 20 ) {
					this.SetLoadingVisible(true);
				}
				else {
					this.SetLoadingVisible(false);
				}
				this.reloadChart(getI(this.selectedId));
				// Each other filled panel moves its cursor forward from where it was to its first
				// bar at or after the new time, or to its last bar if there is none, and shows
				// that bar at the right edge of its window.
				for(int panel = 0 ; panel < 3 ; ++panel) {
					string otherId = FormReview.instrumentIds[panel];
					if (!string.IsNullOrEmpty(otherId) && !otherId.Equals(id) ) {
						int target = FormReview.barsN[otherId] - 1;
						for(int index = this.currentIndex[otherId] ; index < FormReview.barsN[otherId] ; ++index) {
							if (this.IsAtOrAfter(FormReview.bars[otherId][index].dateTime, this.currentDateTime) ) {
								target = index;
								break;
							}
						}
						this.currentIndex[otherId] = target;
						this.firstVisibleIndex[otherId] = this.currentIndex[otherId] - this.visibleBarCount + 1;
						if (this.firstVisibleIndex[otherId] < 0 ) {
							this.firstVisibleIndex[otherId] = 0;
						}
						this.reloadChart(panel);
					}
				}
				this.ShowInstrumentSummary(this.selectedId);
				this.ShowPrimarySummary();
			}
			else if (e.KeyCode == Keys.Left ) {
				// Left moves the window start and the cursor back by the same step, clamping both;
				// e.g. first visible 30 and cursor 80 with step 10 become 20 and 70, while first 5
				// and cursor 8 become 0 and 0.
				int step;
				if (this.ctrlDown ) {
					step = 10;
				}
				else if (this.isRefreshing ) {
					step = 50;
				}
				else {
					step = 1;
				}
				string id = this.selectedId;
				this.firstVisibleIndex[id] -= step;
				if (this.firstVisibleIndex[id] < 0 ) {
					this.firstVisibleIndex[id] = 0;
				}
				this.currentIndex[id] -= step;
				if (this.currentIndex[id] < this.firstVisibleIndex[id] ) {
					this.currentIndex[id] = this.firstVisibleIndex[id];
				}
				this.currentDateTime = FormReview.bars[id][this.currentIndex[id]].dateTime;
				this.cursorTimeLabel.Text = this.currentDateTime.date.ToString() + " " + FormReview.timeString(this.currentDateTime.time);
				if (this.chartWidth - (this.currentIndex[id] - this.firstVisibleIndex[id] + 1) * this.barSpacing >= this.loadingLabel.Width + 20 ) {
					this.SetLoadingVisible(true);
				}
				else {
					this.SetLoadingVisible(false);
				}
				this.reloadChart(getI(this.selectedId));
				for(int panel = 0 ; panel < 3 ; ++panel) {
					string otherId = FormReview.instrumentIds[panel];
					if (!string.IsNullOrEmpty(otherId) && !otherId.Equals(id) ) {
						// Scanning back from the current cursor, the target is one past the last
						// bar strictly before the new time, capped at the last bar; if every bar
						// back to 0 is at or after it, the target stays 0. E.g. with bars at
						// t0..t5, cursor 4 and the new time between t1 and t2, bars 4, 3 and 2 are
						// passed and bar 1 gives target 2.
						int target = 0;
						for(int index = this.currentIndex[otherId] ; index >= 0 ; --index) {
							if (!this.IsAtOrAfter(FormReview.bars[otherId][index].dateTime, this.currentDateTime) ) {
								target = index + 1;
								if (target <= FormReview.barsN[otherId] - 1 ) {
									break;
								}
								target = FormReview.barsN[otherId] - 1;
								break;
							}
						}
						this.currentIndex[otherId] = target;
						this.firstVisibleIndex[otherId] = this.currentIndex[otherId] - this.visibleBarCount + 1;
						if (this.firstVisibleIndex[otherId] < 0 ) {
							this.firstVisibleIndex[otherId] = 0;
						}
						this.reloadChart(panel);
					}
				}
				this.ShowInstrumentSummary(this.selectedId);
				this.ShowPrimarySummary();
			}
			else if (e.KeyCode == Keys.Up ) {
				this.ZoomBy(1.5);
			}
			else if (e.KeyCode == Keys.Down ) {
				this.ZoomBy(0.66);
			}
		}

		/// <summary>
		/// Adds one deal at the selected bar, if its index is in range, or else at the cursor bar.
		/// buy and short open (type N), cover and sell close (type X), with B or S as direction,
		/// and ReserveValues is applied as slippage. Nothing is added unless lots and the price are
		/// positive. With refresh true the full recalculation chain runs; with false only the deal
		/// is recorded and bar totals stay as they were until RecalculateInstrument runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlaceOrder(string instrumentId, int lots, string action, bool refresh) {
			int panelIndex = getI(instrumentId);
			double slippage = IndicatorCalculator.ReserveValues[instrumentId];
			if (this.selectedBarIndex[instrumentId] >= 0 && this.selectedBarIndex[instrumentId] < FormReview.barsN[instrumentId] ) {
				double price = this.crossPrices[instrumentId];
				if (lots > 0 && price > 0 ) {
					ReviewBar bar = FormReview.bars[instrumentId][this.selectedBarIndex[instrumentId]];
					double low = bar.LowPrice;
					double high = bar.HighPrice;
					string direction = string.Empty;
					string dealType = string.Empty;
					if (action.Equals("buy") || action.Equals("cover") ) {
						// A price outside the bar's range is pulled inside: at or below the low it
						// fills at low plus slippage, above the high at the high; e.g. low 100,
						// high 110, slippage 1: a buy at 99 fills at 101 and one at 112 fills at
						// 110.
						if (price <= low ) {
							price = low + slippage;
						}
						else if (price > high ) {
							price = high;
						}
						direction = "B";
						if (action.Equals("buy") ) {
							dealType = "N";
						}
						else {
							dealType = "X";
						}
					}
					else if (action.Equals("short") || action.Equals("sell") ) {
						// Sell-side mirror: at or above the high it fills at high minus slippage,
						// below the low at the low.
						if (price >= high ) {
							price = high - slippage;
						}
						else if (price < low ) {
							price = low;
						}
						direction = "S";
						if (action.Equals("short") ) {
							dealType = "N";
						}
						else {
							dealType = "X";
						}
					}
					// Any other action leaves type and direction empty; the deal is still stored,
					// and RecalculateInstrument's replay passes over it.
					FormReview.bars[instrumentId][this.selectedBarIndex[instrumentId]].deals.Add(new Deal { type = dealType, direction = direction, lot = lots, price = price });
					// Order matters: RecalculateInstrument refreshes this instrument's running
					// totals, BuildPortfolioBars then sums them, and ShowPrimarySummary reads the
					// rebuilt list.
					if (refresh ) {
						this.RecalculateInstrument(instrumentId, panelIndex);
						this.ShowBarDeals(instrumentId, this.selectedBarIndex[instrumentId]);
						this.ShowInstrumentSummary(instrumentId);
						this.RenderPanel(panelIndex);
						this.BuildPortfolioBars();
						this.ShowPrimarySummary();
					}
				}
			}
			else {
				// With no bar selected, the deal goes on the cursor bar at its close, moved
				// against the trade by slippage: a close of 105 with slippage 1 buys at 106 and
				// sells at 104.
				double price = FormReview.bars[instrumentId][this.currentIndex[instrumentId]].ClosePrice;
				if (lots > 0 && price > 0 ) {
					string direction = string.Empty;
					string dealType = string.Empty;
					if (action.Equals("buy") || action.Equals("cover") ) {
						price += slippage;
						direction = "B";
						if (action.Equals("buy") ) {
							dealType = "N";
						}
						else {
							dealType = "X";
						}
					}
					else if (action.Equals("short") || action.Equals("sell") ) {
						price -= slippage;
						direction = "S";
						if (action.Equals("short") ) {
							dealType = "N";
						}
						else {
							dealType = "X";
						}
					}
					FormReview.bars[instrumentId][this.currentIndex[instrumentId]].deals.Add(new Deal { type = dealType, direction = direction, lot = lots, price = price });
					if (refresh ) {
						this.RecalculateInstrument(instrumentId, panelIndex);
						this.ShowBarDeals(instrumentId, this.currentIndex[instrumentId]);
						this.ShowInstrumentSummary(instrumentId);
						this.RenderPanel(panelIndex);
						this.BuildPortfolioBars();
						this.ShowPrimarySummary();
					}
				}
			}
		}
	}
}
