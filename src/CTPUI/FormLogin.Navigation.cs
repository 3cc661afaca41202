/*
 * Drives the login window's contract panel, its routes into the chart and detail windows, and its
 * manual buy and sell buttons. All of it reads and writes static state on IndicatorCalculator,
 * where FirstInstrumentCode is the product code and ContractCodes maps that code to the contract
 * it trades. Picking or typing a contract sets that code, and RefreshInstrumentView then redraws
 * the lot size, order list, position list and start button from the per-product dictionaries.
 * Entering the main window either opens the forms directly when auto-save is on and connected, or
 * first builds the product setup from the product INI file and CSV bar files. Buy and sell clicks
 * show a warning form unless the app INI turns it off, and the buy path turns a price into whole
 * ticks before it submits an order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using TechnicalIndicators;
using Common;
using App.Config;

namespace CTPUI
{
    public partial class FormLogin : Form
    {
        #region 自选合约

        /// <summary>
        /// Takes the first column of the first selected row as the contract, stores its
        /// alias-resolved product code, and shows the raw contract in the text box. Nothing happens
        /// when no row is selected.
        /// </summary>
        private void OnInstrumentSelected(object sender, EventArgs e)
        {
            if (accountListView.SelectedItems.Count > 0)
            {
                string instrument = accountListView.SelectedItems[0].SubItems[0].Text;
                IndicatorCalculator.FirstInstrumentCode = FileUtil.ResolveAlias(instrument);
                accountTextBox.Text = instrument;
            }
        }

        /// <summary>
        /// Acts only when autoSelect is set and the typed text is a known contract name, so partial
        /// typing never changes the current product.
        /// </summary>
        private void OnInstrumentEntered(object sender, EventArgs e)
        {
            if (autoSelect && !string.IsNullOrEmpty(accountTextBox.Text) && IndicatorCalculator.ContractNames.Contains(accountTextBox.Text))
            {
                IndicatorCalculator.FirstInstrumentCode = FileUtil.ResolveAlias(accountTextBox.Text);
                RefreshInstrumentView();
            }
        }

        /// <summary>
        /// Restores the lot count and contract text for the current product, and does nothing if
        /// that product has no contract mapped.
        /// </summary>
        private void LoadInstrumentState()
        {
            if (IndicatorCalculator.ContractCodes.ContainsKey(IndicatorCalculator.FirstInstrumentCode))
            {
                lotsUpDown.Value = IndicatorCalculator.DealSizes[IndicatorCalculator.FirstInstrumentCode];
                accountTextBox.Text = IndicatorCalculator.ContractCodes[IndicatorCalculator.FirstInstrumentCode];
            }
        }

        /// <summary>
        /// Reads all per-product values under FirstInstrumentCode, so that code must already be set
        /// before this runs.
        /// </summary>
        private void RefreshInstrumentView()
        {
            String idname = IndicatorCalculator.FirstInstrumentCode;

            lotsUpDown.Value = IndicatorCalculator.DealSizes[idname];

            // Both lists get the same AutoQuotaEnabled flag, which picks which set of dictionaries
            // they read.
            FillOrderList(IndicatorCalculator.AutoQuotaEnabled[idname]);
            FillPositionList(IndicatorCalculator.AutoQuotaEnabled[idname]);

            if (string.IsNullOrEmpty(idname))
            {
                modifyButton.Text = "Start->";
                modifyButton.BackColor = Color.FromArgb(192, 0, 0);
                return;
            }
            // A true PositionFlags entry shows the running state, so the button offers to stop;
            // otherwise it offers to start.
            if (IndicatorCalculator.PositionFlags[idname])
            {
                modifyButton.Text = "● Stop";
                modifyButton.BackColor = Color.DarkCyan;
                return;
            }
            modifyButton.Text = "Start->";
            modifyButton.BackColor = Color.FromArgb(192, 0, 0);
        }

        /// <summary>
        /// Lists the orders of the current contract below the list's first row. A true flag reads
        /// LongOrdersByContract and false reads FinishedOrders, both keyed by contract and not by
        /// product code.
        /// </summary>
        private void FillOrderList(bool isLong)
        {
            String instrumentID = string.Empty;
            // An exception while reading the current code is swallowed, leaving the empty string
            // so the check below returns early.
            try
            {
                instrumentID = IndicatorCalculator.FirstInstrumentCode;
            }
            catch { }
            string instrument = string.Empty;
            if (IndicatorCalculator.ContractCodes.ContainsKey(instrumentID))
            {
                instrument = IndicatorCalculator.ContractCodes[instrumentID];
            }

            // Returns before the list is cleared, so with no product or contract the old rows stay
            // on screen.
            if (string.IsNullOrEmpty(instrumentID) || string.IsNullOrEmpty(instrument))
            {
                return;
            }

            // Removes rows from the end until one remains, so the first row survives every
            // refresh.
            while (orderList.Items.Count > 1)
            {
                orderList.Items.RemoveAt(orderList.Items.Count - 1);
            }

            Dictionary<string, List<Order>> orders;
            if (isLong)
            {
                orders = IndicatorCalculator.LongOrdersByContract;
            }
            else
            {
                orders = IndicatorCalculator.FinishedOrders;
            }
            if (!orders.ContainsKey(instrument) || orders[instrument].Count <= 0)
            {
                return;
            }

            // Each row reads "refID direction+offset unfilled price"; for example refID 12,
            // Direction 1, OrderType 1, Unfilled 2 and Price 3500 gives "12 买开 2 3500".
            foreach (Order order in orders[instrument])
            {
                string refid = order.refID.ToString();
                string dir = string.Empty;
                // A positive Direction shows as buy (买) and a negative one as sell (卖). Zero
                // leaves dir empty, and that order is skipped.
                if (order.Direction > 0)
                {
                    dir = "买";
                }
                else if (order.Direction < 0)
                {
                    dir = "卖";
                }
                string offset = string.Empty;
                // OrderType 1 is open, 0 is close, -1 is close today and -2 is close yesterday.
                // Any other value leaves offset empty, and that order is skipped.
                switch (order.OrderType)
                {
                    case 1:
                        offset = "开";
                        break;
                    case 0:
                        offset = "平";
                        break;
                    case -1:
                        offset = "平今";
                        break;
                    case -2:
                        offset = "平昨";
                        break;
                }
                if (!string.IsNullOrEmpty(dir) && !string.IsNullOrEmpty(offset))
                {
                    string line = refid + " " + dir + offset + " " + order.Unfilled.ToString() + " " + order.Price.ToString();
                    orderList.Items.Add(line);
                }
            }
        }

        /// <summary>
        /// Shows the current product's long and short lines below the list's first row. Unlike the
        /// order list, these dictionaries are keyed by product code, and the flag chooses between
        /// two sets of volume and price sources.
        /// </summary>
        private void FillPositionList(bool isLong)
        {
            String instrumentID = string.Empty;
            try
            {
                instrumentID = IndicatorCalculator.FirstInstrumentCode;
            }
            catch { }
            string instrument = string.Empty;
            if (IndicatorCalculator.ContractCodes.ContainsKey(instrumentID))
            {
                instrument = IndicatorCalculator.ContractCodes[instrumentID];
            }

            if (string.IsNullOrEmpty(instrumentID) || string.IsNullOrEmpty(instrument))
            {
                return;
            }

            // Removes rows from the end so the first row stays, as in FillOrderList.
            while (logListBox.Items.Count > 1)
            {
                logListBox.Items.RemoveAt(logListBox.Items.Count - 1);
            }

            int longVol;
            double longPrice;
            int shortVol;
            double shortPrice;
            if (isLong)
            {
                longVol = IndicatorCalculator.CloseSellVolume[instrumentID];
                longPrice = IndicatorCalculator.PrimaryBidPrice[instrumentID];
                shortVol = IndicatorCalculator.CloseBuyVolume[instrumentID];
                shortPrice = IndicatorCalculator.DeltaValues[instrumentID];
            }
            else
            {
                longVol = IndicatorCalculator.LongPosition[instrumentID];
                longPrice = IndicatorCalculator.LongCost[instrumentID];
                shortVol = IndicatorCalculator.BuyVolume[instrumentID];
                shortPrice = IndicatorCalculator.GammaValues[instrumentID];
            }

            // Each side is listed only with a positive volume, so a flat product shows only the
            // kept first row.
            if (longVol > 0)
            {
                logListBox.Items.Add("多 " + longVol.ToString() + " " + longPrice.ToString());
            }
            if (shortVol > 0)
            {
                logListBox.Items.Add("空 " + shortVol.ToString() + " " + shortPrice.ToString());
            }
        }

        #endregion

        #region 自定义事件

        /// <summary>
        /// Opens the chart only if none is open. With at least one active product it hides this
        /// window and clears IsLoginFormActive; otherwise it tells the user to set products and
        /// resets progress to 0.
        /// </summary>
        private void ShowChartWindow()
        {
            if (IndicatorCalculator.ChartForm == null)
            {
                if (IndicatorCalculator.ActiveProductIds.Count > 0)
                {
                    this.Visible = false;
                    IndicatorCalculator.IsLoginFormActive = false;
                    IndicatorCalculator.ChartForm = new FormChart();
                    IndicatorCalculator.ChartForm.Show();
                    return;
                }
                MessageBox.Show("你没有设置品种，或所设品种不存在，请点“设置品种”按钮");
                SetProgress(0);
            }
        }

        /// <summary>
        /// Opens the detail window under the same conditions as the chart, but shows no message
        /// when it can't.
        /// </summary>
        private void ShowDetailWindow()
        {
            if (IndicatorCalculator.DetailForm == null && IndicatorCalculator.ActiveProductIds.Count > 0)
            {
                this.Visible = false;
                IndicatorCalculator.IsLoginFormActive = false;
                IndicatorCalculator.DetailForm = new FormDetail();
                IndicatorCalculator.DetailForm.Show();
            }
        }

        private void OnEnterClick(object sender, EventArgs e)
        {
            EnterMainWindow();
        }

        /// <summary>
        /// When auto-save is on and connected, the products are already set up, so the chart and
        /// then the detail window open directly. Otherwise the offline path builds the product
        /// setup from files first.
        /// </summary>
        private void EnterMainWindow()
        {
            if (IndicatorCalculator.IsAutoSave && IndicatorCalculator.IsConnected)
            {
                ShowChartWindow();
                ShowDetailWindow();
                return;
            }
            // The window is hidden before the offline build so that it is not active while the
            // chart windows open.
            this.Visible = false;
            IndicatorCalculator.IsLoginFormActive = false;
            entryFormChartOffline();
            // With no product to show, no chart opens and the login window comes back, where the
            // message sends the user.
            if (IndicatorCalculator.ChartForm == null)
            {
                this.Visible = true;
                IndicatorCalculator.IsLoginFormActive = true;
            }
        }

        /// <summary>
        /// Builds the product setup from files and opens the chart and detail windows. Its early
        /// return means a second call never rebuilds while a chart is open.
        /// </summary>
        public static void entryFormChartOffline()
        {
            IndicatorCalculator.LogOrder("准备离线进入主窗口 -------------------");
            if (IndicatorCalculator.ChartForm != null)
            {
                return;
            }
            // Only product slots 0 to 2 are read, and a slot is skipped unless its product is in
            // LegalProductIds.
            for (int i = 0; i < 3; i++)
            {
                // Each slot is an INI section named by its index, "0" to "2".
                string prod = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "ProductID");
                if (!IndicatorCalculator.LegalProductIds.Contains(prod))
                {
                    continue;
                }
                string timeintv = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "TimeIntv");
                string main = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "MainInstrumentID");
                bool matchedmain = false;

                List<string> matched = new List<string>();
                // CSV files are expected to be named "<contract>_<interval>.csv". Only files whose
                // interval matches this product's TimeIntv are looked at.
                // Mono gives names like "...\csv\/SR701_m1.csv", so '/' splits too.
                string[] filedir = System.IO.Directory.GetFiles(IndicatorCalculator.CsvDir);
                foreach (string ff in filedir)
                {
                    // Only paths that contain a backslash are looked at, even though the split
                    // below also accepts '/'.
                    if (ff.Contains(".csv") && ff.Contains("\\"))
                    {
                        string fileid = ff.Replace(".csv", string.Empty);
                        string basename = fileid.Split('\\', '/').Last();
                        if (basename.Contains("_"))
                        {
                            // For a name such as "SR701_m1", fid is "SR701" and file_tv is "m1";
                            // any part after a second underscore is ignored.
                            string[] bns = basename.Split('_');
                            string fid = bns[0];
                            string file_tv = bns[1];
                            if (file_tv.Equals(timeintv))
                            {
                                // Finding a file for the configured main contract stops the file
                                // scan at once. The candidate list is then left partial and is not
                                // used.
                                if (!string.IsNullOrEmpty(main) && fid.Equals(main))
                                {
                                    matchedmain = true;
                                    break;
                                }
                                else
                                {
                                    // Other files are kept when their contract resolves to this
                                    // product, each at most once.
                                    string fpid = FileUtil.ResolveAlias(fid);
                                    if (fpid.Equals(prod) && !matched.Contains(fid))
                                    {
                                        matched.Add(fid);
                                    }
                                }
                            }
                        }
                    }
                }

                // Without the configured main contract, the pick goes to the candidate whose
                // trailing run of characters accepted by FileUtil.IsCharMatch parses to the
                // largest number. For example, if SR701 and SR705 give 701 and 705, SR705 becomes
                // main.
                if (!matchedmain)
                {
                    int mtnum = 0;
                    foreach (string ff in matched)
                    {
                        int num = 0;
                        string num_rep = string.Empty;
                        char[] numchars = ff.ToCharArray();
                        int llen = numchars.Length;
                        for (int i2 = llen - 1; i2 >= 0; i2--)
                        {
                            if (!FileUtil.IsCharMatch(numchars[i2]))
                            {
                                break;
                            }
                            else
                            {
                                num_rep = numchars[i2].ToString() + num_rep;
                            }
                        }
                        try
                        {
                            // A run that is empty or fails to parse leaves num at 0.
                            num = int.Parse(num_rep);
                        }
                        catch
                        {
                        }
                        // The test is >=, so ties go to the later candidate, and the first
                        // candidate with a number of zero or more replaces even a configured main
                        // that has no file.
                        if (num >= mtnum)
                        {
                            mtnum = num;
                            main = ff;
                        }
                    }
                }
                // With no main from the INI and no matching files, the contract falls back to the
                // product code followed by "8888".
                if (string.IsNullOrEmpty(main))
                {
                    main = prod + "8888";
                }

                // Adds the product's contract or overwrites an earlier one, so the result of this
                // run always wins.
                if (!IndicatorCalculator.ContractCodes.ContainsKey(prod))
                {
                    IndicatorCalculator.ContractCodes.Add(prod, main);
                }
                else
                {
                    IndicatorCalculator.ContractCodes[prod] = main;
                }
                // ActiveProductIds is added to without a duplicate check, so a product can be
                // added again if this runs more than once.
                IndicatorCalculator.ActiveProductIds.Add(prod);

                // The tick size defaults to 1 and is replaced only if MinMove parses as a number.
                IndicatorCalculator.UnitSize[prod] = 1;
                string mm = FileUtil.ReadIniValue(IndicatorCalculator.ExpiredInfoPath, prod, "MinMove");
                try
                {
                    IndicatorCalculator.UnitSize[prod] = double.Parse(mm);
                }
                catch
                {
                }

                // The exchange label defaults to "CZCE" and is replaced by any non-null
                // ExchangeID, including an empty one.
                IndicatorCalculator.ProductLabels[prod] = "CZCE";
                mm = FileUtil.ReadIniValue(IndicatorCalculator.ExpiredInfoPath, prod, "ExchangeID");
                if (mm != null)
                {
                    IndicatorCalculator.ProductLabels[prod] = mm;
                }
                // The multiplier defaults to 10 and is replaced only if Multiple parses as an
                // integer.
                IndicatorCalculator.ContractMultiplier[prod] = 10;
                mm = FileUtil.ReadIniValue(IndicatorCalculator.ExpiredInfoPath, prod, "Multiple");
                try
                {
                    IndicatorCalculator.ContractMultiplier[prod] = int.Parse(mm);
                }
                catch
                {
                }
            }
            // If no slot gave a listed product, neither window is created, and EnterMainWindow
            // then shows the login window again.
            if (IndicatorCalculator.ActiveProductIds.Count <= 0)
            {
                MessageBox.Show("你试图进入K线图，但没有合法品种可显示，\r\n请先在简洁版登录窗口中，\r\n点“设置品种”按钮，添加品种");
                return;
            }
            // The instrument setup runs after all products are registered and before either window
            // is built.
            IndicatorCalculator.InitInstruments();
            IndicatorCalculator.AssignInstrumentIds();

            IndicatorCalculator.ChartForm = new FormChart();
            IndicatorCalculator.ChartForm.Show();

            IndicatorCalculator.DetailForm = new FormDetail();
            IndicatorCalculator.DetailForm.Show();
        }

        /// <summary>
        /// Keeps a single review window: a click while one is open does nothing.
        /// </summary>
        private void OnReviewProductsClick(object sender, System.EventArgs e)
        {
            if (IndicatorCalculator.ReviewProductsForm == null)
            {
                IndicatorCalculator.ReviewProductsForm = new FormReviewProducts();
                IndicatorCalculator.ReviewProductsForm.Show();
            }
        }

        /// <summary>
        /// Keeps a single supply window in the same way as the review window.
        /// </summary>
        private void OnSupplyClick(object sender, System.EventArgs e)
        {
            if (IndicatorCalculator.SupplyForm == null)
            {
                IndicatorCalculator.SupplyForm = new FormSupply();
                IndicatorCalculator.SupplyForm.Show();
            }
        }

        #endregion

        #region 业务逻辑

        private void OnBuyClick(object sender, EventArgs e)
        {
            bool dealWarnForbidden;
            // The warning is skipped for any value other than empty or exactly "False", so "false"
            // or "True" both skip it.
            string dwf = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Bool", "DealWarnForbidden");
            if (string.IsNullOrEmpty(dwf) || dwf.Equals("False"))
            {
                dealWarnForbidden = false;
            }
            else
            { 
                dealWarnForbidden = true;
            }

            if (dealWarnForbidden)
            {
                PlaceBuyOrder();
            }
            else
            {
                // The "loginBuy" warning opens only if no warning form is open, so a second click
                // while it shows does nothing.
                if (IndicatorCalculator.WarnForm == null)
                {
                    IndicatorCalculator.WarnForm = new FormWarn("loginBuy");
                    IndicatorCalculator.WarnForm.Show();
                }
            }
        }

        /// <summary>
        /// Validates in order: connection, a mapped contract, price limits for the product, and a
        /// positive tick size. Each failure shows its own message and returns. Prices are then
        /// worked in whole ticks, limit price divided by tick size.
        /// </summary>
        private void PlaceBuyOrder()
        {
            if (!IndicatorCalculator.IsConnected)
            {
                MessageBox.Show("尚未登录，无法下单");
                return;
            }

            String instrumentID = string.Empty;
            try
            {
                instrumentID = IndicatorCalculator.FirstInstrumentCode;
            }
            catch { }
            string instrument = string.Empty;
            if (IndicatorCalculator.ContractCodes.ContainsKey(instrumentID))
            {
                instrument = IndicatorCalculator.ContractCodes[instrumentID];
            }

            if (string.IsNullOrEmpty(instrumentID) || string.IsNullOrEmpty(instrument))
            {
                MessageBox.Show("尚未选择合约，或所选合约不存在，或所填合约不在预设范围内（请点击“修改品种”按钮进行预设）");
                return;
            }

            if (!IndicatorCalculator.UpperLimitPrice.ContainsKey(instrumentID) || IndicatorCalculator.UpperLimitPrice[instrumentID] <= 0
                || !IndicatorCalculator.LowerLimitPrice.ContainsKey(instrumentID) || IndicatorCalculator.LowerLimitPrice[instrumentID] <= 0)
            {
                MessageBox.Show("尚未接收到" + instrumentID + "的行情，或不在开盘时间，无法下单");
                return;
            }

            if (!IndicatorCalculator.UnitSize.ContainsKey(instrumentID) || IndicatorCalculator.UnitSize[instrumentID] <= 0)
            {
                MessageBox.Show("未能获取" + instrumentID + "的最小变动价位，无法下单，可尝试重新登录");
                return;
            }
            // For example, an upper limit of 3800 and a lower limit of 3200 with a tick of 1 give
            // 3800 and 3200 ticks. With a tick of 2 they give 1900 and 1600.
            int maxargin = Convert.ToInt32(NumberHelper.DivideAndRound(IndicatorCalculator.UpperLimitPrice[instrumentID], IndicatorCalculator.UnitSize[instrumentID], 0));
            int minargin = Convert.ToInt32(NumberHelper.DivideAndRound(IndicatorCalculator.LowerLimitPrice[instrumentID], IndicatorCalculator.UnitSize[instrumentID], 0));
            int marginrate = 0;

            // In auto mode the price is derived from BidPrice minus the user's tick gap. A value
            // of exactly zero falls back to the lower limit minus the gap, and the clamp below
            // then raises it back to minargin.
            if (autoSaveCheckBox.Checked)
            {
                // A missing or negative BidPrice gets the same no-quote message as the limit check
                // above.
                if (IndicatorCalculator.BidPrice.ContainsKey(instrumentID) && IndicatorCalculator.BidPrice[instrumentID] >= 0)
                {
                    int gap = (int)intervalNumericUpDown.Value;
                    if (IndicatorCalculator.BidPrice[instrumentID] > 0)
                    {
                        // With an BidPrice of 3500, a tick of 1 and a gap of 3, the order goes in
                        // at 3497 ticks, unless that falls outside the limits.
                        marginrate = Convert.ToInt32(NumberHelper.DivideAndRound(IndicatorCalculator.BidPrice[instrumentID], IndicatorCalculator.UnitSize[instrumentID], 0)) - gap;
                    }
                    else
                    {
                        marginrate = minargin - gap;
                    }
                    if (marginrate > maxargin)
                    {
                        marginrate = maxargin;
                    }
                    else if (marginrate < minargin)
                    {
                        marginrate = minargin;
                    }
                }
                else
                {
                    MessageBox.Show("尚未接收到" + instrumentID + "的行情，或不在开盘时间，无法下单");
                    return;
                }
            }
            else
            {
                // In manual mode the typed price is used. Text that fails to parse leaves val at 0
                // and gets the unreasonable-price message.
                double val = 0;
                try
                {
                    val = double.Parse(priceTextBox.Text);
                }
                catch { }
                if (val > 0)
                {
                    // Rounds down to whole ticks through decimal division; for example 3501 with a
                    // tick of 2 gives 1750, which is then clamped to the limits.
                    marginrate = (int)Math.Floor((decimal)val / (decimal)IndicatorCalculator.UnitSize[instrumentID]);
                    if (marginrate > maxargin)
                    {
                        marginrate = maxargin;
                    }
                    else if (marginrate < minargin)
                    {
                        marginrate = minargin;
                    }
                }
                else
                {
                    MessageBox.Show("所填价格“" + priceTextBox.Text + "”不合理，无法下单");
                    return;
                }
            }

            // A tick price of zero or less returns without any message.
            if (marginrate <= 0)
            {
                return;
            }

            int vol = (int)lotsUpDown.Value;

            if (vol <= 0)
            {
                MessageBox.Show("所填手数“" + vol.ToString() + "”不合理，无法下单");
                return;
            }

            // The log shows the price converted back from ticks, but the order is submitted with
            // the tick count.
            IndicatorCalculator.LogOrder(instrumentID + "人工买开" + vol + "手于" + (NumberHelper.Multiply(marginrate, IndicatorCalculator.UnitSize[instrumentID])) + " -------------------");
            IndicatorCalculator.SubmitOpenOrders(instrument, instrumentID, 1, vol, marginrate);
        }

        /// <summary>
        /// Mirrors OnBuyClick for selling: the same DealWarnForbidden rule, with the warning form
        /// opened as "loginShort".
        /// </summary>
        private void OnSellClick(object sender, EventArgs e)
        {
            bool dealWarnForbidden;
            string dwf = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Bool", "DealWarnForbidden");
            if (string.IsNullOrEmpty(dwf) || dwf.Equals("False"))
            {
                dealWarnForbidden = false;
            }
            else
            {
                dealWarnForbidden = true;
            }

            if (dealWarnForbidden)
            {
                // With the warning turned off, the sell goes straight to OnSellOpenClick.
                OnSellOpenClick();
            }
            else
            {
                // As with buying, a warning form that is already open blocks a new one.
                if (IndicatorCalculator.WarnForm == null)
                {
                    IndicatorCalculator.WarnForm = new FormWarn("loginShort");
                    IndicatorCalculator.WarnForm.Show();
                }
            }
        }
        #endregion
    }
}
