/*
 * Builds the login window's starting state from files on disk, then keeps the login ini in step
 * with the in-memory account list. The constructor binds callback fields and CTP bridge handlers,
 * and fills nine lesson labels and their link targets from the first line of the interest-rate
 * file. It creates three timers, loads numbered account and strategy sections into the shared
 * CsvRows and CsvRowsBackup lists, and seeds order rows from cached per-instrument price files.
 * SaveAccounts writes CsvRows back to the login ini and rebuilds the account combo with the
 * selected account first, so CsvRows must be edited before it is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace CTPUI
{
    public partial class FormLogin : Form
    {
        public FormLogin()
        {
            InitializeComponent();
            // Puts the window's bottom-right corner at the bottom-right of the screen, using the
            // screen size held by IndicatorCalculator and the size set by InitializeComponent, so
            // InitializeComponent must run first.
            this.Location = new Point(TechnicalIndicators.IndicatorCalculator.ScreenWidth - this.Width, TechnicalIndicators.IndicatorCalculator.ScreenHeight - this.Height);

            // Binds each callback field to a method of this form, so code that holds only the
            // delegate fields can reach these methods; two of the fields are later also called
            // directly.
            saveAccountsCallback = SaveAccounts;
            enableAccListCallback = SetAccountControlsEnabled;
            reportCallback = SetStatusText;
            setProgressBarCallback = SetProgress;
            addLineCallback = AddOrderRow;
            removeLineCallback = RemoveOrderRow;
            editTableCallback = UpdateOrderRow;
            updateInsInputCallback = LoadInstrumentState;
            updateOrderListCallback = FillOrderList;
            updatePositionListCallback = FillPositionList;
            controlTimer1Callback = SetRefreshTimer;
            controlTimer2Callback = SetCalcTimer;
            controlTimer3Callback = SetHeartbeat;
            hideRandomLoginBtnCallback = HideCloseButton;
            enableLoginBtnCallback = SetLoginButtonEnabled;
            enablePrdBtnCallback = SetProductButtonEnabled;
            enableEntryBtnCallback = SetConnectButtonEnabled;
            startLoginCallback = ResetLoginForm;
            loginCallback = ValidateAndConnect;
            randomLoginCallback = EnterSimulatedMarket;
            changeTimer2IntvCallback = SetPollInterval;
            buyCallback = PlaceBuyOrder;
            sellShortCallback = OnSellOpenClick;

            // Hands the bridge's own trade-front and market-front handlers back to its
            // registration calls, one per event: connect, login, settlement confirm, instrument
            // query and error.
            CtpBridge.CtpApi.RegisterOnTdFrontConnected(CtpBridge.CtpApi.TdFrontConnected);
            CtpBridge.CtpApi.RegisterOnRspTdUserLogin(CtpBridge.CtpApi.TdUserLogin);
            CtpBridge.CtpApi.RegisterOnRspSettlementInfoConfirm(CtpBridge.CtpApi.SettlementConfirm);
            CtpBridge.CtpApi.RegisterOnRspQryInstrument(CtpBridge.CtpApi.QryInstrument);
            CtpBridge.CtpApi.RegisterOnRspTdError(CtpBridge.CtpApi.TdError);
            CtpBridge.CtpApi.RegisterOnMdFrontConnected(CtpBridge.CtpApi.MdFrontConnected);
            CtpBridge.CtpApi.RegisterOnRspMdUserLogin(CtpBridge.CtpApi.MdUserLogin);
            CtpBridge.CtpApi.RegisterOnRspMdError(CtpBridge.CtpApi.MdError);

            // Registers the market-data handler's depth-quote callback instance in the same way as
            // the bridge handlers above.
            CtpMarketData.MarketDataHandler.RegisterDepthMarketDataCallback(CtpMarketData.MarketDataHandler.RtnCallbackInstance);

            // Slot order matters: each index i ties lessonLabels[i] to lessonTexts[i] and
            // lessonUrls[i], and the file parsing below fills all three by the same position.
            lessonLabels[0] = dateLabel;
            lessonLabels[1] = lessonLabel1;
            lessonLabels[2] = logLabel;
            lessonLabels[3] = exitLabel;
            lessonLabels[4] = hedgeLabel;
            lessonLabels[5] = lessonLabel5;
            lessonLabels[6] = linkLabel6;
            lessonLabels[7] = contractLabel;
            lessonLabels[8] = exchangeLabel;

            // Defaults used when the rate file is missing or its line has too few '#' parts: every
            // text is empty, so every label stays hidden, and the first eight slots keep fixed
            // link targets while slot 8 has none.
            lessonTexts[0] = string.Empty;
            lessonUrls[0] = "http://www.tradingschool.example/lesson/what_is_ctp.html";
            lessonTexts[1] = string.Empty;
            lessonUrls[1] = "http://www.tradingschool.example/lesson/structure.html";
            lessonTexts[2] = string.Empty;
            lessonUrls[2] = "http://www.tradingschool.example/lesson/bars.html";
            lessonTexts[3] = string.Empty;
            lessonUrls[3] = "http://www.tradingschool.example/lesson/order.html";
            lessonTexts[4] = string.Empty;
            lessonUrls[4] = "http://www.tradingschool.example/lesson/trade.html";
            lessonTexts[5] = string.Empty;
            lessonUrls[5] = "http://www.tradingschool.example/lesson/inds.html";
            lessonTexts[6] = string.Empty;
            lessonUrls[6] = "http://www.tradingschool.example/lesson/strategy.html";
            lessonTexts[7] = string.Empty;
            lessonUrls[7] = "http://www.tradingschool.example/lesson/shortcuts.html";
            lessonTexts[8] = string.Empty;
            lessonUrls[8] = string.Empty;

            // Hides all nine labels to start with; only labels 1 to 8 get the mouse handlers, so
            // label 0 shows text but takes no clicks or hover effects.
            for (int i = 0; i < 9; i++)
            {
                lessonLabels[i].Visible = false;
                if (i > 0)
                {
                    lessonLabels[i].MouseDown += OnQuoteLabelMouseDown;
                    lessonLabels[i].MouseEnter += OnQuoteLabelMouseEnter;
                    lessonLabels[i].MouseLeave += OnQuoteLabelMouseLeave;
                    lessonLabels[i].MouseUp += OnQuoteLabelMouseUp;
                }
            }

            // askLabel is shown later only if at least one lesson label ends up with text.
            askLabel.Visible = false;

            // If the file is absent, the else branch shows bidLabel with its designer text; if
            // present, bidLabel is shown only when ProductCodeFilter is not the "empty" marker.
            if (File.Exists(TechnicalIndicators.IndicatorCalculator.InterestRateFile))
            {
                // Only the first line is used, read in gb2312 so Chinese text decodes; an empty
                // file or an empty first line leaves all defaults in place.
                string[] allLines = File.ReadAllLines(TechnicalIndicators.IndicatorCalculator.InterestRateFile, Encoding.GetEncoding("gb2312"));
                string line = string.Empty;
                if (allLines != null && allLines.Length > 0)
                {
                    line = allLines[0];
                }

                if (!string.IsNullOrEmpty(line))
                {
                    string[] vals;
                    // The line is split on '#'. Part 0 is never read, part 1 holds comma-separated
                    // label texts and part 2 holds comma-separated link suffixes.
                    if (line.Contains("#"))
                    {
                        vals = line.Split('#');
                    }
                    else
                    {
                        vals = new string[] { line };
                    }

                    if (!TechnicalIndicators.IndicatorCalculator.ProductCodeFilter.Equals("empty"))
                    {
                        bidLabel.Text = TechnicalIndicators.IndicatorCalculator.ProductCodeFilter;
                        bidLabel.Visible = true;
                    }

                    // Example: the line "x#a,empty,b#p.html,empty" gives texts "a", "", "b" and
                    // empty text for slots 3 to 8, so labels 0 and 2 and askLabel become visible.
                    // It gives link slot 0 the site prefix plus "p.html" and leaves the other link
                    // slots empty.
                    if (vals.Length > 1)
                    {
                        string line0 = vals[1];
                        string[] vals0;
                        if (line0.Contains(","))
                        {
                            vals0 = line0.Split(',');
                        }
                        else
                        {
                            vals0 = new string[] { line0 };
                        }
                        int cnt0 = vals0.Length;
                        // Runs over all nine slots whatever the part count; slots past the last
                        // comma field get empty text, and the literal "empty" is the marker for an
                        // empty slot.
                        for (int j = 0; j < 9; j++)
                        {
                            if (j < cnt0)
                            {
                                lessonTexts[j] = vals0[j];
                                if (lessonTexts[j].Equals("empty"))
                                {
                                    lessonTexts[j] = string.Empty;
                                }
                            }
                            else
                            {
                                lessonTexts[j] = string.Empty;
                            }
                            lessonLabels[j].Text = lessonTexts[j];
                            if (!string.IsNullOrEmpty(lessonTexts[j]))
                            {
                                // A label whose text is exactly "……" switches to a fixed font at 9
                                // points, so the ellipsis keeps its shape.
                                if (lessonTexts[j].Equals("……"))
                                {
                                    Font font = new Font("宋体", 9, FontStyle.Regular, GraphicsUnit.Point, 134);
                                    lessonLabels[j].Font = font;
                                }
                                lessonLabels[j].Visible = true;
                                if (!askLabel.Visible)
                                {
                                    askLabel.Visible = true;
                                }
                            }
                        }

                        // Link targets are replaced only when a third part exists; with just two
                        // parts, the default targets set above stay, even for slots that now have
                        // no text.
                        if (vals.Length > 2)
                        {
                            string line1 = vals[2];
                            string[] vals1;
                            if (line1.Contains(","))
                            {
                                vals1 = line1.Split(',');
                            }
                            else
                            {
                                vals1 = new string[] { line1 };
                            }
                            int cnt1 = vals1.Length;
                            for (int k = 0; k < 9; k++)
                            {
                                if (k < cnt1)
                                {
                                    lessonUrls[k] = vals1[k];
                                    if (lessonUrls[k].Equals("empty"))
                                    {
                                        lessonUrls[k] = string.Empty;
                                    }
                                    else
                                    {
                                        // Every entry other than "empty" is stored as a path
                                        // relative to the site root and gets the prefix prepended.
                                        lessonUrls[k] = "http://www.tradingschool.example/" + lessonUrls[k];
                                    }
                                }
                                else
                                {
                                    lessonUrls[k] = string.Empty;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                bidLabel.Visible = true;
            }


            // Three form timers, ticking every 1000, 500 and 500 ms; each gets its handler and is
            // then passed false through its control method, the same method the timer callbacks
            // above point to.
            clockTimer = new Timer();
            clockTimer.Interval = 1000;
            clockTimer.Tick += OnPollTimerTick;
            SetRefreshTimer(false);

            blinkTimer = new Timer();
            blinkTimer.Interval = 500;
            blinkTimer.Tick += OnCalcTick;
            SetCalcTimer(false);

            heartbeatTimer = new Timer();
            heartbeatTimer.Interval = 500;
            heartbeatTimer.Tick += OnStatusTick;
            SetHeartbeat(false);

            // Account sections are named "0", "1", "2" and so on, and are read until a section has
            // no Name, so a gap in the numbering ends the scan and later sections are ignored.
            string acctName = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.LoginIniFile, "0", "Name");
            if (!string.IsNullOrEmpty(acctName))
            {
                int cnt = 0;
                do
                {
                    string selected = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.LoginIniFile, cnt.ToString(), "Selected");
                    // Once SelectedRowIndex is set, every later row is demoted: "Selected" becomes
                    // "0" both in memory and in the ini, so at most one account stays selected.
                    // For rows 1, 0, 1 only row 0 stays selected and row 2 is rewritten as 0. If
                    // the index was already set before the loop, even row 0 is demoted.
                    if (TechnicalIndicators.IndicatorCalculator.SelectedRowIndex >= 0)
                    {
                        selected = "0";
                        App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.LoginIniFile, cnt.ToString(), "Selected", "0");
                        accountCombo.Items.Add(acctName);
                    }
                    else if (selected.Equals("1"))
                    {
                        // The selected account is left out of the combo here; it is inserted at
                        // position 0 after the loop.
                        TechnicalIndicators.IndicatorCalculator.SelectedRowIndex = cnt;
                    }
                    else
                    {
                        accountCombo.Items.Add(acctName);
                    }

                    string trade = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.LoginIniFile, cnt.ToString(), "Trade");
                    string market = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.LoginIniFile, cnt.ToString(), "Market");
                    string broker = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.LoginIniFile, cnt.ToString(), "Broker");
                    string user = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.LoginIniFile, cnt.ToString(), "User");
                    string password = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.LoginIniFile, cnt.ToString(), "Password");
                    // Each account becomes one dictionary with the same seven keys, appended to
                    // the shared CsvRows in file order, so a row's list index equals its section
                    // number.
                    Dictionary<string, string> acctParams = new Dictionary<string, string>();
                    acctParams.Add("Name", acctName);
                    acctParams.Add("Selected", selected);
                    acctParams.Add("Trade", trade);
                    acctParams.Add("Market", market);
                    acctParams.Add("Broker", broker);
                    acctParams.Add("User", user);
                    acctParams.Add("Password", password);
                    TechnicalIndicators.IndicatorCalculator.CsvRows.Add(acctParams);

                    cnt++;
                    acctName = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.LoginIniFile, cnt.ToString(), "Name");
                } while (!string.IsNullOrEmpty(acctName));
            }

            // The selected account goes to the top of the combo and becomes its text. With no
            // selection, row 0 becomes the selection, which matches the first combo item because
            // nothing was skipped. With no accounts, a fixed prompt is shown in the combo and the
            // status line.
            if (TechnicalIndicators.IndicatorCalculator.SelectedRowIndex >= 0)
            {
                acctName = TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["Name"];
                accountCombo.Items.Insert(0, acctName);
                accountCombo.Text = acctName;
            }
            else if (accountCombo.Items.Count > 0)
            {
                TechnicalIndicators.IndicatorCalculator.SelectedRowIndex = 0;
                accountCombo.Text = TechnicalIndicators.IndicatorCalculator.CsvRows[0]["Name"];
            }
            else
            {
                accountCombo.Text = "请添加账户";
                SetStatusText("实时交易需要先添加账户，如无账户，也可以选择——");
            }

            // Runs only after CsvRows and SelectedRowIndex are final.
            LoadAccountSettings();

            // These three flags are set only after the account list and its settings are loaded.
            accountsInitialized = true;
            accountInfoInitialized = true;
            isTimerPaused = true;

            // Strategies follow the same contiguous-section scan and single-selection rule as
            // accounts, using SelectedColumnIndex, accountSelector and CsvRowsBackup, with only
            // Name, Selected and Params per row.
            string strategyName = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.StrategiesIniFile, "0", "Name");
            if (!string.IsNullOrEmpty(strategyName))
            {
                int cnt = 0;
                do
                {
                    string selected = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.StrategiesIniFile, cnt.ToString(), "Selected");
                    if (TechnicalIndicators.IndicatorCalculator.SelectedColumnIndex >= 0)
                    {
                        selected = "0";
                        App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.StrategiesIniFile, cnt.ToString(), "Selected", "0");
                        accountSelector.Items.Add(strategyName);
                    }
                    else if (selected.Equals("1"))
                    {
                        TechnicalIndicators.IndicatorCalculator.SelectedColumnIndex = cnt;
                    }
                    else
                    {
                        accountSelector.Items.Add(strategyName);
                    }

                    string param = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.StrategiesIniFile, cnt.ToString(), "Params");
                    Dictionary<string, string> stratParams = new Dictionary<string, string>();
                    stratParams.Add("Name", strategyName);
                    stratParams.Add("Selected", selected);
                    stratParams.Add("Params", param);
                    TechnicalIndicators.IndicatorCalculator.CsvRowsBackup.Add(stratParams);

                    cnt++;
                    strategyName = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.StrategiesIniFile, cnt.ToString(), "Name");
                } while (!string.IsNullOrEmpty(strategyName));
            }

            if (TechnicalIndicators.IndicatorCalculator.SelectedColumnIndex >= 0)
            {
                strategyName = TechnicalIndicators.IndicatorCalculator.CsvRowsBackup[TechnicalIndicators.IndicatorCalculator.SelectedColumnIndex]["Name"];
                accountSelector.Items.Insert(0, strategyName);
                accountSelector.Text = strategyName;
            }
            else if (accountSelector.Items.Count > 0)
            {
                TechnicalIndicators.IndicatorCalculator.SelectedColumnIndex = 0;
                accountSelector.Text = TechnicalIndicators.IndicatorCalculator.CsvRowsBackup[0]["Name"];
            }
            else
            {
                accountSelector.Text = "请添加策略";
            }

            // Reads product sections "0" to "2" of the product info file. Every exit path must
            // increment i1 before continue, or the loop would spin on the same section forever.
            int length1 = 3;
            int i1 = 0;
            while (i1 < length1)
            {
                string instrID = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ProductInfoFile, i1.ToString(), "ProductID");
                // A product whose ProductID is not in LegalProductIds adds no row.
                if (!TechnicalIndicators.IndicatorCalculator.LegalProductIds.Contains(instrID))
                {
                    i1++;
                    continue;
                }

                string mainInstrumentID = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.ProductInfoFile, i1.ToString(), "MainInstrumentID");

                bool flag = false;
                List<string> contractList = new List<string>();
                // Cached quotes live in IniDirectory as "<instrument>_lastPrices.ini"; only
                // entries whose path contains a backslash are considered.
                string[] files = Directory.GetFiles(TechnicalIndicators.IndicatorCalculator.IniDirectory);
                foreach (string file in files)
                {
                    if (file.Contains("_lastPrices.ini") && file.Contains("\\"))
                    {
                        string sub = file.Replace("_lastPrices.ini", string.Empty);
                        // Mono gives names like "...\market\/rb1701_lastPrices.ini", so '/' splits too.
                        string instru = sub.Split('\\', '/').Last();
                        // If the configured main instrument has a cache file, it is used as is and
                        // the scan stops early.
                        if (!string.IsNullOrEmpty(mainInstrumentID) && instru.Equals(mainInstrumentID))
                        {
                            flag = true;
                            break;
                        }

                        // Otherwise, files whose instrument resolves through ResolveAlias to this
                        // product are collected once each as candidates.
                        string pid = App.Config.FileUtil.ResolveAlias(instru);
                        if (pid.Equals(instrID) && !contractList.Contains(instru))
                        {
                            contractList.Add(instru);
                        }
                    }
                }

                if (flag == false)
                {
                    // Picks the candidate with the largest trailing run of characters accepted by
                    // IsCharMatch, read as a number. For example, rb1701 and rb1705 give 1701 and
                    // 1705, so rb1705 wins. Because the test is >=, ties and unparsable suffixes
                    // (left at 0) go to the later file in directory order.
                    int maxMonth = 0;
                    foreach (string contract in contractList)
                    {
                        int month = 0;

                        string monthStr = string.Empty;
                        char[] chars = contract.ToCharArray();
                        int length2 = chars.Length;
                        for (int i2 = length2 - 1; i2 >= 0; i2--)
                        {
                            if (!App.Config.FileUtil.IsCharMatch(chars[i2]))
                            {
                                break;
                            }
                            monthStr = chars[i2] + monthStr;
                        }
                        try
                        {
                            month = int.Parse(monthStr);
                        }
                        catch
                        {
                        }

                        if (month >= maxMonth)
                        {
                            maxMonth = month;
                            mainInstrumentID = contract;
                        }
                    }
                }
                // Without a configured or discovered instrument, the product is skipped.
                if (string.IsNullOrEmpty(mainInstrumentID))
                {
                    i1++;
                    continue;
                }

                // Each field below is read from the cache file and parsed. A parse failure keeps
                // the starting value, which fails the check after it and skips the product. The
                // first four fields accept zero, while the tick size, limits, dayO and dayV must
                // be strictly positive.
                string filepath = TechnicalIndicators.IndicatorCalculator.IniDirectory + mainInstrumentID + "_lastPrices.ini";
                double lastPrice = -1;
                try
                {
                    // The key names are used as they stand: askP feeds lastPrice, bidP feeds
                    // openPrice, askV feeds updateTime and bidV feeds updateMinute.
                    lastPrice = double.Parse(App.Config.FileUtil.ReadIniValue(filepath, "askP", "0"));
                }
                catch
                {
                }
                if (lastPrice < 0)
                {
                    i1++;
                    continue;
                }

                double openPrice = -1;
                try
                {
                    openPrice = double.Parse(App.Config.FileUtil.ReadIniValue(filepath, "bidP", "0"));
                }
                catch
                {
                }
                if (openPrice < 0)
                {
                    i1++;
                    continue;
                }

                int updateTime = -1;
                try
                {
                    updateTime = int.Parse(App.Config.FileUtil.ReadIniValue(filepath, "askV", "0"));
                }
                catch
                {
                }
                if (updateTime < 0)
                {
                    i1++;
                    continue;
                }

                int updateMinute = -1;
                try
                {
                    updateMinute = int.Parse(App.Config.FileUtil.ReadIniValue(filepath, "bidV", "0"));
                }
                catch
                {
                }
                if (updateMinute < 0)
                {
                    i1++;
                    continue;
                }

                double tickSize = 0;
                try
                {
                    tickSize = double.Parse(App.Config.FileUtil.ReadIniValue(filepath, "other", "C"));
                }
                catch
                {
                }
                if (tickSize <= 0)
                {
                    i1++;
                    continue;
                }

                double upperLimit = 0;
                try
                {
                    upperLimit = double.Parse(App.Config.FileUtil.ReadIniValue(filepath, "other", "upperLimit"));
                }
                catch
                {
                }
                if (upperLimit <= 0)
                {
                    i1++;
                    continue;
                }

                double lowerLimit = 0;
                try
                {
                    lowerLimit = double.Parse(App.Config.FileUtil.ReadIniValue(filepath, "other", "lowerLimit"));
                }
                catch
                {
                }
                if (lowerLimit <= 0)
                {
                    i1++;
                    continue;
                }

                double settlePrice = 0;
                try
                {
                    settlePrice = double.Parse(App.Config.FileUtil.ReadIniValue(filepath, "other", "dayO"));
                }
                catch
                {
                }
                if (settlePrice <= 0)
                {
                    i1++;
                    continue;
                }

                int PreDeltaOrPreOpenInterest = 0;
                try
                {
                    PreDeltaOrPreOpenInterest = int.Parse(App.Config.FileUtil.ReadIniValue(filepath, "other", "dayV"));
                }
                catch
                {
                }
                if (PreDeltaOrPreOpenInterest <= 0)
                {
                    i1++;
                    continue;
                }

                // OI is the only field left unchecked: it is parsed as an integer, stored as a
                // double, and stays 0 when missing or unparsable, which does not block the row.
                double OpenInterest = 0;
                try
                {
                    OpenInterest = int.Parse(App.Config.FileUtil.ReadIniValue(filepath, "other", "OI"));
                }
                catch
                {
                }
                // Adds one order row per product that passed every check; the first such
                // instrument also fills an empty accountTextBox.
                AddOrderRow(mainInstrumentID, tickSize, lastPrice, openPrice, updateTime, updateMinute, upperLimit, lowerLimit, settlePrice, PreDeltaOrPreOpenInterest, OpenInterest);
                if (string.IsNullOrEmpty(accountTextBox.Text))
                {
                    accountTextBox.Text = mainInstrumentID;
                }

                i1++;
            }

            // The progress bar's range is set to its pixel width, so one unit is one pixel, and
            // the same value is published as DealStage.
            loadProgressBar.Maximum = loadProgressBar.Width;
            TechnicalIndicators.IndicatorCalculator.DealStage = loadProgressBar.Maximum;
            autoSelect = true;
            // autoSelect and IsLoginFormActive are set only after every load step above has run.
            TechnicalIndicators.IndicatorCalculator.IsLoginFormActive = true;
        }

        /// <summary>
        /// Regenerates the whole login ini from CsvRows, numbering sections by list position, so
        /// removing a row renumbers every later section. The combo is rebuilt with unselected names
        /// in list order and the selected one inserted first.
        /// </summary>
        private void SaveAccounts()
        {
            string iniPath = TechnicalIndicators.IndicatorCalculator.LoginIniFile;
            string content = string.Empty;
            accountCombo.Items.Clear();
            string selectedName = string.Empty;

            int count = TechnicalIndicators.IndicatorCalculator.CsvRows.Count;
            for (int idx = 0; idx < count; idx++)
            {
                var acct = TechnicalIndicators.IndicatorCalculator.CsvRows[idx];
                string selected = acct["Selected"];
                string name = acct["Name"];

                content += "[" + idx.ToString() + "]\r\n";
                content += "Selected=" + selected + "\r\n";
                content += "Name=" + name + "\r\n";
                content += "Trade=" + acct["Trade"] + "\r\n";
                content += "Market=" + acct["Market"] + "\r\n";
                content += "Broker=" + acct["Broker"] + "\r\n";
                content += "User=" + acct["User"] + "\r\n";

                // Only the selected account's password depends on the remember checkbox; when it
                // is unchecked, an empty Password line is written. Every other account always
                // keeps its stored password.
                if (selected.Equals("1"))
                {
                    selectedName = name;
                    if (rememberPasswordCheckBox.Checked)
                    {
                        content += "Password=" + acct["Password"] + "\r\n";
                    }
                    else
                    {
                        content += "Password=\r\n";
                    }
                }
                else
                {
                    accountCombo.Items.Add(name);
                    content += "Password=" + acct["Password"] + "\r\n";
                }
            }

            // An existing file is emptied and then gets the full text appended once, so the file
            // ends up holding only the new content rather than old sections with new ones after
            // them.
            if (File.Exists(iniPath))
            {
                App.Config.FileUtil.ClearTextFile(iniPath);
            }
            App.Config.FileUtil.AppendLine(iniPath, content);

            // The combo's text follows the same rule as at startup: the selected name, else the
            // first item, else the fixed prompt. LoadAccountSettings then reloads from the new
            // state.
            if (!string.IsNullOrEmpty(selectedName))
            {
                accountCombo.Items.Insert(0, selectedName);
                accountCombo.Text = selectedName;
            }
            else if (accountCombo.Items.Count > 0)
            {
                accountCombo.Text = accountCombo.Items[0].ToString();
            }
            else
            {
                accountCombo.Text = "请添加账户";
            }

            LoadAccountSettings();
        }

        /// <summary>
        /// Enables or disables the account combo and the three account buttons together.
        /// </summary>
        private void SetAccountControlsEnabled(bool enabled)
        {
            accountCombo.Enabled = enabled;
            addAccountButton2.Enabled = enabled;
            exportButton.Enabled = enabled;
            addAccountButton.Enabled = enabled;
        }

        private Label linkLabel6;
        /// <summary>
        /// Nine slots each, matching the fixed bound of 9 in the constructor's loops; resizing one
        /// array means changing those bounds too.
        /// </summary>
        private Label[] lessonLabels = new Label[9];
        private string[] lessonTexts = new string[9];
        private string[] lessonUrls = new string[9];
    }
}
