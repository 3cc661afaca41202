/*
 * Loads one instrument's deal log and price bars from text files, replays the deals over the bars
 * to keep a running position, average cost and profit on each bar, and paints the bars, deal
 * markers, crosshair and position readouts into a bitmap for one chart panel. LoadSymbolData fills
 * the shared static bars and barsN dictionaries and stores its results on each ReviewBar.
 * RenderPanel later reads those same bars, along with currentIndex, firstVisibleIndex and
 * selectedBarIndex, to paint. divideBarsPanel sizes the indicator rows from the indicator count of
 * the instrument's resolved alias and writes RowHeights and TopOffsets under the instrument id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Config;
using Common;
using TechnicalIndicators;
namespace CTPUI
{
  public partial class FormReview : Form
  {
    /// <summary>
    /// Splits the chart height into indicator rows for the instrument in the given slot and stores
    /// a row height and a top offset. Counts and PanelTop are looked up by the resolved alias,
    /// while results are stored under the raw id. Example with chartHeight 600 and three
    /// indicators: each row is 600 / 6 = 100, the offset is 600 - PanelTop - bottomMargin - 300,
    /// and the stored height then drops to 100 - topMarginInd.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void divideBarsPanel(int index)
    {
      string insId = FormReview.instrumentIds[index];
      // An empty slot stores nothing.
      if (string.IsNullOrEmpty(insId))
        return;
      string str = FileUtil.ResolveAlias(insId);
      // With no indicators, the height is zero and the offset sits just above the bottom margin.
      // Returning here keeps the height at 0; falling through would make it negative by
      // topMarginInd.
      if (IndicatorCalculator.IndicatorCounts[str] <= 0)
      {
        this.RowHeights[insId] = 0;
        this.TopOffsets[insId] = this.chartHeight - IndicatorCalculator.PanelTop[str] - FormChart.bottomMargin;
        return;
      }
      else if (IndicatorCalculator.IndicatorCounts[str] == 1)
      {
        // A single indicator gets a third of the chart, e.g. 600 gives 200.
        this.RowHeights[insId] = this.chartHeight / 3;
        this.TopOffsets[insId] = this.chartHeight - IndicatorCalculator.PanelTop[str] - FormChart.bottomMargin - this.RowHeights[insId];
      }
      else
      {
        // Several indicators share half the chart, and integer division can leave a remainder: 500
        // with three indicators gives 83 each, 249 in total.
        this.RowHeights[insId] = this.chartHeight / (2 * IndicatorCalculator.IndicatorCounts[str]);
        this.TopOffsets[insId] = this.chartHeight - IndicatorCalculator.PanelTop[str] - FormChart.bottomMargin - IndicatorCalculator.IndicatorCounts[str] * this.RowHeights[insId];
      }
      // The margin is taken off after the offset is computed, so the offset is based on the full
      // row height and each stored row is topMarginInd shorter.
      this.RowHeights[insId] -= FormChart.topMarginInd;
    }

    /// <summary>
    /// Reads the deal log and the bar file for one instrument, appends the parsed bars to
    /// bars[ps_insID], replays the deals over them, then runs the indicator updates bar by bar. A
    /// missing deal file leaves the deal list empty. A missing bar file skips everything after it,
    /// including setting barsN. Bars are appended to whatever list is already stored under the id.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadSymbolData(string ps_insID)
    {
      // Deals are collected in file order, and a deal earlier than the previously accepted one is
      // dropped. The list is therefore non-decreasing in time as judged by IsAtOrAfter, which the
      // per-bar merge below depends on.
      List<DateTimeDeal> dateTimeDealList = new List<DateTimeDeal>();
      // Any id containing the substring "ran" switches the deal file to the virtualRandom folder
      // and the bar file to the csvRandom folder.
      bool isRandom = ps_insID.Contains("ran");
      string path;
      // EnabledFlags chooses between the virtual deal folders and a folder named after the broker
      // and user ids.
      if (IndicatorCalculator.EnabledFlags[ps_insID])
      {
        if (!isRandom)
          path = IndicatorCalculator.IniDir + "virtual\\" + ps_insID + "_Deal.txt";
        else
          path = IndicatorCalculator.IniDir + "virtualRandom\\" + ps_insID + "_Deal.txt";
      }
      else
        path = IndicatorCalculator.IniDir + IndicatorCalculator.BrokerId + "_" + IndicatorCalculator.UserId + "\\" + ps_insID + "_Deal.txt";
      if (File.Exists(path))
      {
        string[] strArray1 = File.ReadAllLines(path);
        int length1 = strArray1.Length;
        DateAndTime previousDt = new DateAndTime();
        for (int index = 0; index < length1; ++index)
        {
          string str1 = strArray1[index];
          char[] chArray = new char[1]{ ',' };
          string[] strArray2 = str1.Split(chArray);
          // A line needs at least six comma-separated fields, read by position as date, time,
          // type, direction, lot and price.
          if (strArray2.Length > 5)
          {
            // Each parse failure is swallowed and leaves a default (0 or -1) that the range checks
            // after it reject, so a malformed line is dropped silently instead of stopping the
            // load.
            int result1 = 0;
            try
            {
              result1 = int.Parse(strArray2[0]);
            }
            catch
            {
            }
            if (result1 > 0)
            {
              int result2 = -1;
              try
              {
                // The time field is multiplied by 100, so 1430 becomes 143000; bar times in the
                // csv file are read without this scaling.
                result2 = 100 * int.Parse(strArray2[1]);
              }
              catch
              {
              }
              DateAndTime dateAndTime = new DateAndTime();
              dateAndTime.date = result1;
              dateAndTime.time = result2;
              // Rejects scaled times outside 0 to 239999 and any deal earlier than the last
              // accepted deal. previousDt only moves when the whole line passes every later check
              // too.
              if (result2 >= 0 && result2 < 240000 && this.IsAtOrAfter(dateAndTime, previousDt))
              {
                int result3 = 0;
                try
                {
                  result3 = int.Parse(strArray2[4]);
                }
                catch
                {
                }
                if (result3 > 0)
                {
                  double result4 = 0.0;
                  try
                  {
                    result4 = double.Parse(strArray2[5]);
                  }
                  catch
                  {
                  }
                  if (result4 > 0.0)
                  {
                    string type = strArray2[2];
                    string direction = strArray2[3];
                    // Only types N and X and directions B and S are kept; in the replay, N adds to
                    // the position and X reduces it and books profit.
                    if ((type.Equals("N") || type.Equals("X")) && (direction.Equals("B") || direction.Equals("S")))
                    {
                      Deal deal = new Deal();
                      deal.type = type;
                      deal.direction = direction;
                      deal.lot = result3;
                      deal.price = result4;
                      DateTimeDeal dateTimeDeal = new DateTimeDeal();
                      dateTimeDeal.dateTime = dateAndTime;
                      dateTimeDeal.deal = deal;
                      dateTimeDealList.Add(dateTimeDeal);
                      previousDt = dateAndTime;
                    }
                  }
                }
              }
            }
          }
        }
      }
      string path2;
      if (isRandom)
        path2 = IndicatorCalculator.BaseDir + "csvRandom\\" + ps_insID + "_" + IndicatorCalculator.AliasLabels[ps_insID] + ".csv";
      else
        path2 = IndicatorCalculator.BaseDir + "csv\\" + ps_insID + "_" + IndicatorCalculator.AliasLabels[ps_insID] + ".csv";
      if (File.Exists(path2))
      {
        // length1 only marks whether a bar has been accepted yet from this file; it never goes
        // beyond 1.
        int length1 = 0;
        string[] strArray1 = File.ReadAllLines(path2);
        int length2 = strArray1.Length;
        for (int index = 0; index < length2; ++index)
        {
          string str = strArray1[index];
          char[] chArray = new char[1]{ ',' };
          string[] strArray2 = str.Split(chArray);
          if (strArray2.Length > 5)
          {
            ReviewBar elem = new ReviewBar();
            string s1 = strArray2[0];
            string s2 = strArray2[1];
            int result1 = 0;
            try
            {
              result1 = int.Parse(s1);
            }
            catch
            {
            }
            int result2 = -1;
            try
            {
              // The time is parsed as a double and truncated, so "93000.0" becomes 93000.
              result2 = (int) double.Parse(s2);
            }
            catch
            {
            }
            // A bar is kept only with a positive date and a time from 0 to 239999. A price field
            // that fails to parse keeps the value ReviewBar starts with instead of rejecting the
            // bar.
            if (result1 > 0 && result2 >= 0 && result2 < 240000)
            {
              DateAndTime dateAndTime = new DateAndTime();
              dateAndTime.date = result1;
              dateAndTime.time = result2;
              elem.dateTime = dateAndTime;
              try
              {
                elem.OpenPrice = double.Parse(strArray2[2]);
              }
              catch
              {
              }
              try
              {
                elem.HighPrice = double.Parse(strArray2[3]);
              }
              catch
              {
              }
              try
              {
                elem.LowPrice = double.Parse(strArray2[4]);
              }
              catch
              {
              }
              try
              {
                elem.ClosePrice = double.Parse(strArray2[5]);
              }
              catch
              {
              }
              // The volume field is optional.
              if (strArray2.Length > 6)
              {
                try
                {
                  elem.TotalVolume = int.Parse(strArray2[6]);
                }
                catch
                {
                }
              }
              // days numbers the distinct dates: the first accepted bar gets 1, and each bar whose
              // date is greater than the previous bar's adds one, so three bars over two
              // successive dates get 1, 1, 2. A bar whose date is not greater keeps its
              // predecessor's number.
              if (length1 == 0)
              {
                elem.days = 1;
                ++length1;
              }
              else if (elem.dateTime.date > FormReview.bars[ps_insID].Last<ReviewBar>().dateTime.date)
                elem.days = FormReview.bars[ps_insID].Last<ReviewBar>().days + 1;
              else
                elem.days = FormReview.bars[ps_insID].Last<ReviewBar>().days;
              FormReview.bars[ps_insID].Add(elem);
            }
          }
        }
        // barsN caches the list count; RenderPanel and the loops below use it as the bar count.
        FormReview.barsN[ps_insID] = FormReview.bars[ps_insID].Count<ReviewBar>();
        if (FormReview.barsN[ps_insID] > 0)
        {
          int count = dateTimeDealList.Count<DateTimeDeal>();
          // index1 is a resume pointer into the time-ordered deal list, so each bar's scan starts
          // where the previous bar's stopped. flag records that an inconsistent deal was found, so
          // only the first one is reported.
          int index1 = 0;
          bool flag = false;
          for (int index2 = 0; index2 < FormReview.barsN[ps_insID]; ++index2)
          {
            // Position and profit totals are cumulative: each bar starts from the previous bar's
            // values before its own deals are applied.
            if (index2 > 0)
            {
              FormReview.bars[ps_insID][index2].vol = FormReview.bars[ps_insID][index2 - 1].vol;
              FormReview.bars[ps_insID][index2].cost = FormReview.bars[ps_insID][index2 - 1].cost;
              FormReview.bars[ps_insID][index2].profit = FormReview.bars[ps_insID][index2 - 1].profit;
              FormReview.bars[ps_insID][index2].winLots = FormReview.bars[ps_insID][index2 - 1].winLots;
              FormReview.bars[ps_insID][index2].winAmt = FormReview.bars[ps_insID][index2 - 1].winAmt;
              FormReview.bars[ps_insID][index2].lossLots = FormReview.bars[ps_insID][index2 - 1].lossLots;
              FormReview.bars[ps_insID][index2].lossAmt = FormReview.bars[ps_insID][index2 - 1].lossAmt;
            }
            // reviewBar is the same object that the indexed writes below change, because assigning
            // fields through the list indexer requires ReviewBar to be a class. A second deal in
            // the same bar therefore sees the vol and cost left by the first.
            ReviewBar reviewBar = FormReview.bars[ps_insID][index2];
            DateAndTime dateAndTime1 = reviewBar.dateTime;
            DateAndTime dateAndTime2;
            // A bar's deals are those from its own time up to, but not including, the next bar's
            // time. The last bar uses a far-future date as its end, so every later deal falls into
            // it.
            if (index2 < FormReview.barsN[ps_insID] - 1)
            {
              dateAndTime2 = FormReview.bars[ps_insID][index2 + 1].dateTime;
            }
            else
            {
              dateAndTime2 = new DateAndTime();
              dateAndTime2.date = 30000101;
            }
            // A deal at or after the next bar's start stops the scan and becomes the next starting
            // point. Deals before the current bar's start are passed over, so deals earlier than
            // the first bar are never applied.
            for (int index3 = index1; index3 < count; ++index3)
            {
              DateAndTime dateAndTime3 = dateTimeDealList[index3].dateTime;
              if (this.IsAtOrAfter(dateAndTime3, dateAndTime2))
              {
                index1 = index3;
                break;
              }
              if (this.IsAtOrAfter(dateAndTime3, dateAndTime1))
              {
                Deal deal = dateTimeDealList[index3].deal;
                int lot = deal.lot;
                string type = deal.type;
                string direction = deal.direction;
                double price = deal.price;
                if (type.Equals("N"))
                {
                  // Buying to open while short is reported; otherwise the cost becomes the
                  // lot-weighted average. Holding 2 at 100 and buying 3 at 110 gives (200 + 330) /
                  // 5 = 106 and vol 5.
                  if (direction.Equals("B"))
                  {
                    // An inconsistent deal writes a message naming the instrument and the bar's
                    // date and time to errorLabel and turns the action button red. The deal is
                    // still attached to the bar below, but the position is left unchanged.
                    if (reviewBar.vol < 0)
                    {
                      if (!flag)
                      {
                        this.errorLabel.Text = ps_insID + ", " + dateAndTime1.date.ToString() + " " + timeString(dateAndTime1.time) + ", 空仓" + (-reviewBar.vol).ToString() + "手尚未平仓就试图买开";
                        flag = true;
                        this.ActionButton.ForeColor = Color.Red;
                        this.ActionButton.Text = "交易有错";
                      }
                    }
                    else
                    {
                      FormReview.bars[ps_insID][index2].cost = (reviewBar.vol * reviewBar.cost + lot * price) / ((double) reviewBar.vol + lot);
                      FormReview.bars[ps_insID][index2].vol += lot;
                    }
                  }
                  else if (direction.Equals("S"))
                  {
                    // Mirrors the buy case: shorts are held as negative vol, and their cost is
                    // averaged over the absolute size.
                    if (reviewBar.vol > 0)
                    {
                      if (!flag)
                      {
                        this.errorLabel.Text = ps_insID + ", " + dateAndTime1.date.ToString() + " " + timeString(dateAndTime1.time) + ", 多仓" + reviewBar.vol.ToString() + "手尚未平仓就试图卖开";
                        flag = true;
                        this.ActionButton.ForeColor = Color.Red;
                        this.ActionButton.Text = "交易有错";
                      }
                    }
                    else
                    {
                      FormReview.bars[ps_insID][index2].cost = (-reviewBar.vol * reviewBar.cost + lot * price) / ((double) (-reviewBar.vol) + lot);
                      FormReview.bars[ps_insID][index2].vol -= lot;
                    }
                  }
                }
                else if (type.Equals("X"))
                {
                  // Each of these is reported: closing more lots than are held, buying to close
                  // when long or flat, and selling to close when short or flat.
                  if (lot > NumberHelper.GetAbsoluteInt(reviewBar.vol))
                  {
                    if (!flag)
                    {
                      this.errorLabel.Text = ps_insID + ", " + dateAndTime1.date.ToString() + " " + timeString(dateAndTime1.time) + ", 持仓只有" + reviewBar.vol.ToString() + "手, 却试图平" + lot.ToString() + "手";
                      flag = true;
                      this.ActionButton.ForeColor = Color.Red;
                      this.ActionButton.Text = "交易有错";
                    }
                  }
                  else if (direction.Equals("B") && reviewBar.vol >= 0)
                  {
                    if (!flag)
                    {
                      this.errorLabel.Text = ps_insID + ", " + dateAndTime1.date.ToString() + " " + timeString(dateAndTime1.time) + ", 持多仓, 却试图买平";
                      flag = true;
                      this.ActionButton.ForeColor = Color.Red;
                      this.ActionButton.Text = "交易有错";
                    }
                  }
                  else if (direction.Equals("S") && reviewBar.vol <= 0)
                  {
                    if (!flag)
                    {
                      this.errorLabel.Text = ps_insID + ", " + dateAndTime1.date.ToString() + " " + timeString(dateAndTime1.time) + ", 持空仓, 却试图卖平";
                      flag = true;
                      this.ActionButton.ForeColor = Color.Red;
                      this.ActionButton.Text = "交易有错";
                    }
                  }
                  else if (reviewBar.vol > 0)
                  {
                    // Closing a long books ((price - cost) * ReserveCounts - commission) per lot.
                    // With cost 100, price 105, ReserveCounts 10, commission 5 and two lots, that
                    // is (50 - 5) * 2 = 90. The amount is also stored on the deal for the chart
                    // label.
                    double num = ((price - reviewBar.cost) * IndicatorCalculator.ReserveCounts[ps_insID] - this.commission) * lot;
                    deal.profit = num;
                    FormReview.bars[ps_insID][index2].profit += num;
                    // Break-even closes count as wins; lossAmt accumulates losses as a positive
                    // number.
                    if (num >= 0.0)
                    {
                      FormReview.bars[ps_insID][index2].winLots += lot;
                      FormReview.bars[ps_insID][index2].winAmt += num;
                    }
                    else
                    {
                      FormReview.bars[ps_insID][index2].lossLots += lot;
                      FormReview.bars[ps_insID][index2].lossAmt -= num;
                    }
                    FormReview.bars[ps_insID][index2].vol -= lot;
                    // Since lot was already checked against the held size, vol can only reach zero
                    // here, never go past it. The cost then resets to 0, so a later opening does
                    // not average with an old cost.
                    if (FormReview.bars[ps_insID][index2].vol <= 0)
                    {
                      FormReview.bars[ps_insID][index2].vol = 0;
                      FormReview.bars[ps_insID][index2].cost = 0.0;
                    }
                  }
                  else if (reviewBar.vol < 0)
                  {
                    // For a short, the gain is cost minus price, with the same per-lot commission
                    // and the same win and loss tallies; vol moves back up toward zero.
                    double num = ((reviewBar.cost - price) * IndicatorCalculator.ReserveCounts[ps_insID] - this.commission) * lot;
                    deal.profit = num;
                    FormReview.bars[ps_insID][index2].profit += num;
                    if (num >= 0.0)
                    {
                      FormReview.bars[ps_insID][index2].winLots += lot;
                      FormReview.bars[ps_insID][index2].winAmt += num;
                    }
                    else
                    {
                      FormReview.bars[ps_insID][index2].lossLots += lot;
                      FormReview.bars[ps_insID][index2].lossAmt -= num;
                    }
                    FormReview.bars[ps_insID][index2].vol += lot;
                    if (FormReview.bars[ps_insID][index2].vol >= 0)
                    {
                      FormReview.bars[ps_insID][index2].vol = 0;
                      FormReview.bars[ps_insID][index2].cost = 0.0;
                    }
                  }
                }
                // Every deal inside the bar's window is attached to it, including one that raised
                // an error, so RenderPanel still draws its marker.
                FormReview.bars[ps_insID][index2].deals.Add(deal);
              }
            }
          }
          // The peak and drawdown pass runs only when the whole replay was consistent. After an
          // error, these fields keep their defaults and no floating profit is added.
          if (!flag)
          {
            for (int index2 = 0; index2 < FormReview.barsN[ps_insID]; ++index2)
            {
              // maxProfit and maxReduce carry forward, so they are running values over the bars so
              // far.
              if (index2 > 0)
              {
                FormReview.bars[ps_insID][index2].maxProfit = FormReview.bars[ps_insID][index2 - 1].maxProfit;
                FormReview.bars[ps_insID][index2].maxReduce = FormReview.bars[ps_insID][index2 - 1].maxReduce;
              }
              // An open position is marked at the bar's close, with the ReserveValues amount taken
              // against it in either direction and commission charged per lot. Profit was already
              // carried forward in the first pass, so this floating part stays in this bar and is
              // not passed to the next.
              if (FormReview.bars[ps_insID][index2].vol > 0)
                FormReview.bars[ps_insID][index2].profit += FormReview.bars[ps_insID][index2].vol * ((FormReview.bars[ps_insID][index2].ClosePrice - IndicatorCalculator.ReserveValues[ps_insID] - FormReview.bars[ps_insID][index2].cost) * IndicatorCalculator.ReserveCounts[ps_insID] - this.commission);
              else if (FormReview.bars[ps_insID][index2].vol < 0)
                FormReview.bars[ps_insID][index2].profit += -FormReview.bars[ps_insID][index2].vol * ((FormReview.bars[ps_insID][index2].cost - FormReview.bars[ps_insID][index2].ClosePrice - IndicatorCalculator.ReserveValues[ps_insID]) * IndicatorCalculator.ReserveCounts[ps_insID] - this.commission);
              // maxReduce is the largest fall from the running peak: profits of 100, 150, 90 give
              // a peak of 150 and a maxReduce of 60.
              if (FormReview.bars[ps_insID][index2].profit > FormReview.bars[ps_insID][index2].maxProfit)
                FormReview.bars[ps_insID][index2].maxProfit = FormReview.bars[ps_insID][index2].profit;
              double num = FormReview.bars[ps_insID][index2].maxProfit - FormReview.bars[ps_insID][index2].profit;
              if (num > FormReview.bars[ps_insID][index2].maxReduce)
                FormReview.bars[ps_insID][index2].maxReduce = num;
            }
          }
          // Indicator calculations run for every bar from the oldest forward, whether or not the
          // replay found an error. CheckIndicatorExtremes takes the resolved alias as well as the
          // id.
          string str1 = FileUtil.ResolveAlias(ps_insID);
          for (int index2 = 0; index2 < FormReview.barsN[ps_insID]; ++index2)
          {
            this.UpdateObv(ps_insID, index2);
            this.UpdateAsi(ps_insID, index2);
            this.ApplyMainIndicator(ps_insID, index2, false);
            this.CheckIndicatorExtremes(ps_insID, str1, index2);
          }
        }
      }
    }

    /// <summary>
    /// Paints the visible bars of the instrument in the given slot from newest to oldest, with deal
    /// markers, indicators, an optional crosshair and a holding-cost line. It fills that slot's
    /// date, time, cost, size and floating-profit labels and swaps the bitmap into the slot's
    /// panel. It relies on LoadSymbolData having filled bars and barsN, and on currentIndex and
    /// firstVisibleIndex being valid indices into the list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RenderPanel(int index)
    {
      string obj = FormReview.instrumentIds[index];
      // A slot with no bars keeps its previous image and labels.
      if (FormReview.barsN[obj] < 1)
        return;
      string str = FileUtil.ResolveAlias(obj);
      int width = this.PlotWidth;
      int height = this.chartHeight;
      Bitmap bitmap = new Bitmap(width, height);
      Graphics graphics = Graphics.FromImage(bitmap);
      int num1 = 1;
      // Bars are laid out from the right edge. With num1 starting at 1, the bar at currentIndex
      // sits at PlotWidth - barSpacing, and each older bar one barSpacing further left: with
      // PlotWidth 800 and barSpacing 10, x is 790, 780 and so on.
      for (int i = this.currentIndex[obj]; i >= this.firstVisibleIndex[obj]; --i)
      {
        int num2 = this.PlotWidth - num1 * this.barSpacing;
        ReviewBar reviewBar = FormReview.bars[obj][i];
        int y1 = this.PriceToY(obj, str, reviewBar.OpenPrice);
        int y2 = this.PriceToY(obj, str, reviewBar.HighPrice);
        int y3 = this.PriceToY(obj, str, reviewBar.LowPrice);
        int y4 = this.PriceToY(obj, str, reviewBar.ClosePrice);
        Color color;
        string style;
        // Colour and body style depend only on whether close's y lies above, below or level with
        // open's y on screen, giving a hollow, filled or flat body.
        if (y4 < y1)
        {
          color = this.barColors[0];
          style = "Stroke";
        }
        else if (y4 > y1)
        {
          color = this.barColors[1];
          style = "Fill";
        }
        else
        {
          color = this.barColors[2];
          style = "Line";
        }
        // A bar is recoloured yellow when it is the first at or after time 80000 following a bar
        // before 80000 or on an earlier date, or the first at or after 170000 following one before
        // 170000.
        if (i > 0)
        {
          int time1 = (int) FormReview.bars[obj][i].dateTime.time;
          int time2 = (int) FormReview.bars[obj][i - 1].dateTime.time;
          int date1 = FormReview.bars[obj][i].dateTime.date;
          int date2 = FormReview.bars[obj][i - 1].dateTime.date;
          if (time1 >= 80000 && (time2 < 80000 || date2 < date1) || time1 >= 170000 && time2 < 170000)
            color = Color.Yellow;
        }
        // num3 and num4 are the top and bottom y of the body. The upper wick runs from the high to
        // num3 and the lower wick from num4 to the low, both at the bar's horizontal centre.
        int num3 = IndicatorCalculator.Min(y1, y4);
        int num4 = NumberHelper.Max(y1, y4);
        Pen pen = new Pen(color, 1f);
        SolidBrush brush = new SolidBrush(color);
        graphics.DrawLine(pen, num2 + this.barWidth / 2, y2, num2 + this.barWidth / 2, num3);
        if (style.Equals("Stroke"))
          graphics.DrawRectangle(pen, num2, num3, this.barWidth, num4 - num3);
        else if (style.Equals("Fill"))
          graphics.FillRectangle(brush, num2, num3, this.barWidth, num4 - num3);
        else if (style.Equals("Line"))
          graphics.DrawLine(pen, num2, y1, num2 + this.barWidth, y1);
        graphics.DrawLine(pen, num2 + this.barWidth / 2, num4, num2 + this.barWidth / 2, y3);
        this.DrawOverlayIndicator(obj, str, i, num2, graphics);
        this.DrawIndicatorRows(obj, str, i, num2, graphics);
        // N deals are marked at a quarter of the bar width and X deals at three quarters. Each
        // marker is a triangle 8 pixels wide and 6 tall with its tip at the deal price: pointing
        // up with its base below for buys, pointing down with its base above for sells.
        int count = FormReview.bars[obj][i].deals.Count;
        for (int index1 = 0; index1 < count; ++index1)
        {
          Deal deal = FormReview.bars[obj][i].deals[index1];
          int num5 = this.PriceToY(obj, str, deal.price);
          int num6 = 6;
          int num7 = num2 + this.barWidth / 4;
          int num8 = num2 + 3 * this.barWidth / 4;
          int num9 = 4;
          if (deal.type.Equals("N"))
          {
            if (deal.direction.Equals("B"))
            {
              brush = new SolidBrush(Color.FromArgb(byte.MaxValue, 80, 0));
              Point[] points = new Point[3]
              {
                new Point(num7, num5),
                new Point(num7 + num9, num5 + num6),
                new Point(num7 - num9, num5 + num6)
              };
              graphics.FillPolygon(brush, points);
            }
            else if (deal.direction.Equals("S"))
            {
              brush = new SolidBrush(Color.FromArgb(80, 200, 0));
              Point[] points = new Point[3]
              {
                new Point(num7, num5),
                new Point(num7 + num9, num5 - num6),
                new Point(num7 - num9, num5 - num6)
              };
              graphics.FillPolygon(brush, points);
            }
          }
          else if (deal.type.Equals("X"))
          {
            // X deals are drawn in yellow with their booked profit, rounded, in brackets: white
            // for a loss, orange-red otherwise. The label goes below a buy marker, kept at least
            // 16 pixels from the bottom, and above a sell marker, kept at least 2 pixels from the
            // top.
            Font font1 = new Font("Arial", 12f);
            brush = new SolidBrush(Color.FromArgb(byte.MaxValue, byte.MaxValue, 0));
            if (deal.direction.Equals("B"))
            {
              Point[] points = new Point[3]
              {
                new Point(num8, num5),
                new Point(num8 + num9, num5 + num6),
                new Point(num8 - num9, num5 + num6)
              };
              graphics.FillPolygon(brush, points);
              brush = deal.profit < 0.0 ? new SolidBrush(Color.White) : new SolidBrush(Color.OrangeRed);
              Point point = new Point(num8 - 5 * num9, IndicatorCalculator.Min(this.chartHeight - 16, num5 + num6 + 2));
              graphics.DrawString("【" + Math.Round(deal.profit).ToString() + "】", font1, brush, (PointF) point);
            }
            else if (deal.direction.Equals("S"))
            {
              Point[] points = new Point[3]
              {
                new Point(num8, num5),
                new Point(num8 + num9, num5 - num6),
                new Point(num8 - num9, num5 - num6)
              };
              graphics.FillPolygon(brush, points);
              brush = deal.profit < 0.0 ? new SolidBrush(Color.White) : new SolidBrush(Color.OrangeRed);
              Point point = new Point(num8 - 5 * num9, NumberHelper.Max(2, num5 - num6 - 16));
              graphics.DrawString("【" + Math.Round(deal.profit).ToString() + "】", font1, brush, (PointF) point);
            }
          }
        }
        ++num1;
      }
      int index2;
      // With a selected bar, a dashed crosshair is drawn, with dashes 4 pixels long every 8
      // pixels. It runs horizontally at the crossPrices level and vertically through the selected
      // bar's centre, whose x follows the same layout as the loop above. The price text is kept
      // inside the bitmap by clamping y to 1 through chartHeight - 17.
      if (this.selectedBarIndex[obj] >= 0)
      {
        Pen pen = new Pen(this.SeparatorColor, 1f);
        int y = this.PriceToY(obj, str, this.crossPrices[obj]);
        int x1 = this.PlotWidth - (this.currentIndex[obj] + 1 - this.selectedBarIndex[obj]) * this.barSpacing + this.barWidth / 2;
        for (int x2 = 0; x2 < this.PlotWidth; x2 += 8)
          graphics.DrawLine(pen, x2, y, x2 + 4, y);
        for (int y1 = 0; y1 < this.chartHeight; y1 += 8)
          graphics.DrawLine(pen, x1, y1, x1, y1 + 4);
        SolidBrush brush1 = new SolidBrush(this.textColor);
        Font font1 = new Font("Arial", 12f);
        string s = this.crossPrices[obj].ToString();
        if (y <= 0)
          y = 1;
        else if (y >= this.chartHeight - 16)
          y = this.chartHeight - 16 - 1;
        PointF point = new PointF(this.PlotWidth - 80, y + 2);
        graphics.DrawString(s, font1, brush1, point);
        // The readout labels describe the selected bar if there is one, otherwise the current bar.
        index2 = this.selectedBarIndex[obj];
      }
      else
        index2 = this.currentIndex[obj];
      FormReview.showDates[index].Text = FormReview.bars[obj][index2].dateTime.date.ToString();
      FormReview.showTimes[index].Text = timeString(FormReview.bars[obj][index2].dateTime.time);
      int vol = FormReview.bars[obj][index2].vol;
      double cost = FormReview.bars[obj][index2].cost;
      if (vol != 0)
      {
        // tick is the instrument's ReserveValues entry, also deducted in the floating profit
        // below.
        double tick = IndicatorCalculator.ReserveValues[obj];
        if (vol > 0)
        {
          FormReview.showCosts[index].ForeColor = Color.OrangeRed;
          FormReview.showVols[index].ForeColor = Color.OrangeRed;
        }
        else
        {
          FormReview.showCosts[index].ForeColor = Color.GreenYellow;
          FormReview.showVols[index].ForeColor = Color.GreenYellow;
        }
        // Cost is shown rounded to a tenth of tick: with tick 0.5 and cost 101.37, 10 * 101.37 /
        // 0.5 = 2027.4 rounds to 2027, giving 0.05 * 2027 = 101.35.
        FormReview.showCosts[index].Text = (tick * 0.1 * Math.Round(10.0 * cost / tick)).ToString();
        FormReview.showVols[index].Text = "×" + NumberHelper.GetAbsoluteInt(vol).ToString();
        // Floating profit uses the same formula as the mark-to-market in LoadSymbolData, so it
        // matches what that pass added to the bar's profit for an open position.
        double num3;
        if (vol > 0)
          num3 = vol * ((FormReview.bars[obj][index2].ClosePrice - tick - cost) * IndicatorCalculator.ReserveCounts[obj] - this.commission);
        else
          num3 = -(double) vol * ((cost - FormReview.bars[obj][index2].ClosePrice - tick) * IndicatorCalculator.ReserveCounts[obj] - this.commission);
        if (num3 > 0.0)
          FormReview.showFloats[index].ForeColor = Color.OrangeRed;
        else if (num3 < 0.0)
          FormReview.showFloats[index].ForeColor = Color.GreenYellow;
        else
          FormReview.showFloats[index].ForeColor = Color.Gray;
        FormReview.showFloats[index].Text = Math.Round(num3).ToString();
      }
      else
      {
        FormReview.showCosts[index].Text = string.Empty;
        FormReview.showVols[index].Text = string.Empty;
        FormReview.showFloats[index].Text = string.Empty;
      }
      // Indicator values and both axes are drawn after the bars, so they sit on top of them.
      this.DrawBarIndicators(obj, str, index2, graphics);
      this.DrawPriceAxis(obj, str, graphics);
      this.DrawIndicatorAxis(obj, str, graphics);
      // With a position open, a dashed line marks the holding cost, magenta for long and cyan for
      // short, but only when its y lies strictly inside the bitmap. It runs from the left edge to
      // one barSpacing right of the readout bar's left x.
      int num10 = this.PriceToY(obj, str, cost);
      if (vol > 0)
      {
        SolidBrush brush = new SolidBrush(Color.Magenta);
        Pen pen = new Pen(Color.Magenta, 1f);
        if (num10 > 0 && num10 < this.chartHeight)
        {
          int num2 = this.PlotWidth - (this.currentIndex[obj] - index2) * this.barSpacing;
          for (int x = 0; x < num2; x += 8)
            graphics.DrawLine(pen, x, num10, x + 4, num10);
        }
      }
      else if (vol < 0)
      {
        SolidBrush brush = new SolidBrush(Color.Cyan);
        Pen pen = new Pen(Color.Cyan, 1f);
        if (num10 > 0 && num10 < this.chartHeight)
        {
          int num2 = this.PlotWidth - (this.currentIndex[obj] - index2) * this.barSpacing;
          for (int x = 0; x < num2; x += 8)
            graphics.DrawLine(pen, x, num10, x + 4, num10);
        }
      }
      // The bitmap is handed to the panel, so only the Graphics and the panel's previous image are disposed here.
      Image previousImage = FormReview.panels[index].Image;
      FormReview.panels[index].Image = bitmap;
      if (previousImage != null && previousImage != bitmap)
        previousImage.Dispose();
      graphics.Dispose();
    }
  }
}
