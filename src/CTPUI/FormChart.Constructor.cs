/*
 * Builds the chart window's starting state from INI settings and shared static state on
 * IndicatorCalculator. The constructor runs in a fixed order: it lays out controls, binds the
 * callback delegate fields, and sets controls and status text by auto-save, connection and
 * backtest flags. It then loads saved accounts into IndicatorCalculator.CsvRows and the account
 * combo, wires slot 0 of each per-panel control array to designer controls, and restores indicator
 * colors. It ends by adding one panel, setting the timers and setting
 * IndicatorCalculator.IsChartFormActive. Most INI reads fall back to the designer or static
 * defaults when a value is missing or malformed, though a few do not.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ServiceModel;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormChart : Form
    {
        /// <summary>
        /// Both periods start at 20.
        /// </summary>
        int DefaultPeriod = 20, LinePeriod = 20;
        /// <summary>
        /// Starts at (-1, -1).
        /// </summary>
        public Point lastPt = new Point(-1, -1);
        string StatusText = string.Empty;
        /// <summary>
        /// Each array has three slots, and the arrays share one index. The constructor fills only
        /// slot 0 of each, with designer controls.
        /// </summary>
        PictureBox[] PanelPictures = new PictureBox[3], ClosePanelPictures = new PictureBox[3], FloatPanelPictures = new PictureBox[3], PanelLogos = new PictureBox[3], PanelHeaders = new PictureBox[3], PanelFooters = new PictureBox[3], 
            BackhandPictures = new PictureBox[3], LinePictures = new PictureBox[3], EnlargePictures = new PictureBox[3], ReducePictures = new PictureBox[3], 
            HidePictures = new PictureBox[3];
        Label[] PanelTitleLabels = new Label[3], ImageBaseLabels = new Label[3], ProfitLabels = new Label[3], PriceLabels = new Label[3];
        Button[] PanelButtons = new Button[3], RefreshButtons = new Button[3], InfoButtons = new Button[3], AccountButtons = new Button[3],
                    ControlButtons = new Button[3], ScaleButtons = new Button[3], ZoomButtons = new Button[3];
        ComboBox[] ProductCombos = new ComboBox[3];
        Button[] StartStopButtons = new Button[3];
        /// <summary>
        /// Sets up the whole form before first show. The order matters: controls and layout first,
        /// then callbacks, then account data, then panel arrays, then colors, and the shared active
        /// flag last.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormChart()
        {
            InitializeComponent();
            // The tab index is set to the count of active products. With two active ids, for
            // example, it becomes 2.
            activeTabIndex = IndicatorCalculator.ActiveProductIds.Count;

            string value = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, "Controls", "Intraday");
            // The comparison is ordinal and case-sensitive, so only the exact text "False"
            // unchecks the box. A missing value, "false" or anything else leaves the designer's
            // checked state.
            if (!string.IsNullOrEmpty(value) && value.Equals("False"))
            {
                ctpLogDirectory.Checked = false;
            }
            value = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Info", "CrossUsedTimes");
            // int.Parse throws on a null, empty or non-numeric value. The empty catch then keeps
            // the previous ActiveLegCount.
            try
            {
                IndicatorCalculator.ActiveLegCount = int.Parse(value);
            }
            catch
            {
            }
            ApplyLayout();
            // Binds each callback field to one method of this form. This happens after ApplyLayout
            // and before the status and button setters run below.
            saveAccountsCallback = new del_SaveAccounts(RebuildAccountList);
            enableAccListCallback = new del_EnableAccList(SetAccountControlsEnabled);
            enableLoginBtnCallback = new del_EnableLoginBtn(SetProductsButtonEnabled);
            enablePrdBtnCallback = new del_EnablePrdBtn(SetDetailButtonEnabled);
            startLoginCallback = new del_BeforeLogin(StartLogin);
            controlTimer1Callback = new del_ControlTimer1(SetQuoteTimerRunning);
            reportCallback = new del_Report(SetStatusText);
            divideBarsPanelCallback = new del_DivideBarsPanel(divideBarsPanel);
            divideLinePanelCallback = new del_DivideLinePanel(LayoutPanel);
            updateInsCallback = new del_UpdateIns(RedrawPanel);
            updateFormChartTextCallback = new del_UpdateFormChartText(UpdateFormTitle);
            updateBackhandImageCallback = new del_UpdateBackhandImage(RefreshBackhandImage);
            updateTriggerReportCallback = new del_UpdateTriggerReport(UpdateLotLabels);
            updateFloatProfitCallback = new del_UpdateFloatProfit(UpdateFloatProfit);
            updateCloseProfitCallback = new del_UpdateCloseProfit(UpdateCloseProfitLabel);
            activeCallback = new del_Active(NotifyDetailUpdate);
            showWarnsCallback = new del_ShowWarns(UpdateModifierHints);

            // Runs only when auto-save and connection are both on. The same condition decides
            // further down whether reportTimer runs.
            if (IndicatorCalculator.IsAutoSave && IndicatorCalculator.IsConnected)
            {
                // Product and detail buttons are disabled while a session is already live.
                SetProductsButtonEnabled(false);
                SetDetailButtonEnabled(false);
                CheckProfitChanges();
                // In backtest mode colorButton stays enabled but gets new text. In a live session
                // it is disabled, and the status shows broker and user joined by an underscore.
                if (IndicatorCalculator.IsBacktest)
                {
                    SetStatusText("你已经进入随机市场");
                    colorButton.Text = "修改随机品种";
                    sizeLabel.Text = "Ctrl ↑ 加速，Ctrl ↓ 减速";
                }
                else
                {
                    colorButton.Enabled = false;
                    SetStatusText("你已经登录账户" + IndicatorCalculator.BrokerId + "_" + IndicatorCalculator.UserId);
                }
            }

            //刷新账户列表
            IndicatorCalculator.CsvRows.Clear();
            // Must be reset to -1 before the loop. The loop treats any value of 0 or more as a
            // selected row already found.
            IndicatorCalculator.SelectedRowIndex = -1;
            Dictionary<string, string> kv;
            string name = FileUtil.ReadIniValue(IndicatorCalculator.LoginIniFile, "0", "Name");
            // Account sections are named "0", "1", "2" and so on. Reading stops at the first
            // section with an empty Name, so sections after a gap are never loaded. If section "0"
            // has no Name, no accounts load at all.
            if (!string.IsNullOrEmpty(name))
            {
                int index = 0;
                string selected, trade, market, broker, user, password;
                do
                {
                    // Only the first row whose Selected is "1" becomes the selection, and it is
                    // kept out of the combo during the loop. Every later row is forced to "0",
                    // both in memory and in the INI file, so one row at most stays selected.
                    // Example: Selected values 0, 1, 1 pick row 1 and rewrite row 2 to "0".
                    selected = FileUtil.ReadIniValue(IndicatorCalculator.LoginIniFile, index.ToString(), "Selected");
                    if (IndicatorCalculator.SelectedRowIndex >= 0)
                    {
                        selected = "0";
                        FileUtil.WriteIniValue(IndicatorCalculator.LoginIniFile, index.ToString(), "Selected", "0");
                        accountComboBox.Items.Add(name);
                    }
                    else if (selected.Equals("1"))
                    {
                        // The selected row is not added to the combo here. It is inserted at the
                        // top after the loop.
                        IndicatorCalculator.SelectedRowIndex = index;
                    }
                    else
                    {
                        accountComboBox.Items.Add(name);
                    }
                    trade = FileUtil.ReadIniValue(IndicatorCalculator.LoginIniFile, index.ToString(), "Trade");
                    market = FileUtil.ReadIniValue(IndicatorCalculator.LoginIniFile, index.ToString(), "Market");
                    broker = FileUtil.ReadIniValue(IndicatorCalculator.LoginIniFile, index.ToString(), "Broker");
                    user = FileUtil.ReadIniValue(IndicatorCalculator.LoginIniFile, index.ToString(), "User");
                    password = FileUtil.ReadIniValue(IndicatorCalculator.LoginIniFile, index.ToString(), "Password");
                    // Each row gets a new dictionary with seven fixed keys. CsvRows index i then
                    // matches INI section i.
                    kv = new Dictionary<string, string>();
                    kv.Add("Name", name);
                    kv.Add("Selected", selected);
                    kv.Add("Trade", trade);
                    kv.Add("Market", market);
                    kv.Add("Broker", broker);
                    kv.Add("User", user);
                    kv.Add("Password", password);
                    IndicatorCalculator.CsvRows.Add(kv);
                    index++;
                    // Reads the next section's Name, which is the loop condition and the name used
                    // for the next row.
                    name = FileUtil.ReadIniValue(IndicatorCalculator.LoginIniFile, index.ToString(), "Name");
                } while (!string.IsNullOrEmpty(name));
            }
            // With a selection, its name goes to combo index 0. Combo order then no longer matches
            // CsvRows order. With sections 0 to 2 and row 1 selected, the combo reads name1,
            // name0, name2.
            if (IndicatorCalculator.SelectedRowIndex >= 0)
            {
                name = IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Name"];
                accountComboBox.Items.Insert(0, name);
                accountComboBox.Text = name;
            }
            else if (accountComboBox.Items.Count > 0)
            {
                IndicatorCalculator.SelectedRowIndex = 0;
                accountComboBox.Text = IndicatorCalculator.CsvRows[0]["Name"];
            }
            else
            {
                // With no accounts, the combo shows placeholder text and the status explains when
                // login is needed.
                accountComboBox.Text = "请添加账户";
                SetStatusText("玩随机行情不需要登录，真实行情必须登录");
            }
            // Applies whichever row SelectedRowIndex now points at, if any, before the account and
            // login flags below are set.
            ApplySelectedAccount();
            accountSwitchAllowed = true;
            isLoginInProgress = true;
            isBusy = true;

            // Wires slot 0 of each per-panel array to the matching designer control. Later code
            // uses the arrays by panel index, so every slot-0 entry must be set here.
            panels[0] = chartBox;
            closeProfits[0] = priceLabel;
            floatProfits[0] = timeLabel;
            PanelPictures[0] = floatProfitPictureBox;
            ClosePanelPictures[0] = selectedMarket;
            FloatPanelPictures[0] = indicatorPictureBox;
            PanelLogos[0] = chartPictureBox;
            PanelHeaders[0] = backhandPictureBox;
            PanelFooters[0] = logoPictureBox;
            BackhandPictures[0] = divideLinePictureBox;
            // BaseDir is joined directly to "img\\...", so it must end with a path separator. A
            // missing or unreadable image is ignored, and the control keeps its designer
            // background.
            try
            {
                BackhandPictures[0].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\backhand_0.png");
            }
            catch
            {
            }
            LinePictures[0] = linePictureBox;
            try
            {
                LinePictures[0].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\line_0.png");
            }
            catch
            {
            }
            EnlargePictures[0] = barPictureBox;
            try
            {
                EnlargePictures[0].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\enlarge_0.png");
            }
            catch
            {
            }
            ReducePictures[0] = selectedUser;
            try
            {
                ReducePictures[0].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\reduce_0.png");
            }
            catch
            {
            }
            HidePictures[0] = showHidePictureBox;
            try
            {
                HidePictures[0].BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\hide_0.png");
            }
            catch
            {
            }
            PanelTitleLabels[0] = insLabel;
            ImageBaseLabels[0] = volumeLabel;
            ProfitLabels[0] = triggerLabel;
            PriceLabels[0] = profitLabel;
            ScaleButtons[0] = exitButton;
            ZoomButtons[0] = refreshButton;
            InfoButtons[0] = previousPageButton;
            AccountButtons[0] = nextPageButton;
            PanelButtons[0] = zoomOutButton;
            RefreshButtons[0] = zoomInButton;
            ControlButtons[0] = startButton;
            ProductCombos[0] = periodComboBox;

            //填充合约下拉列表
            int symbolCount = IndicatorCalculator.CsvRowsBackup.Count;
            if (symbolCount > 0)
            {
                for (int i = 0; i < symbolCount; i++)
                {
                    ProductCombos[0].Items.Add(IndicatorCalculator.CsvRowsBackup[i]["Name"]);
                }
            }
            //启动/报警线按钮
            StartStopButtons[0] = sellButton;
            // The button starts as Stop only when instrument slot 0 has a code and that code's
            // PositionFlags entry is true. An empty code or a false flag gives the Start state.
            string code = IndicatorCalculator.InstrumentCodes[0];
            if (string.IsNullOrEmpty(code))
            {
                StartStopButtons[0].Text = "Start->";
                StartStopButtons[0].BackColor = Color.FromArgb(192, 0, 0);
            }
            else if (IndicatorCalculator.PositionFlags[code])//触发中的，就可以stop
            {
                StartStopButtons[0].Text = "● Stop";
                StartStopButtons[0].BackColor = Color.DarkCyan;
            }
            else
            {
                StartStopButtons[0].Text = "Start->";
                StartStopButtons[0].BackColor = Color.FromArgb(192, 0, 0);
            }

            //恢复图例颜色
            for (int i = 0; i < 5; i++)
            {
                int[] iArr = IndicatorCalculator.ReadIntTriple("Colors", "MAColor" + i);
                int iR = iArr[0], iG = iArr[1], iB = iArr[2];
                // A color is applied only when all three components are zero or more, so a triple
                // with any negative part keeps the current color. Only the lower bound is checked
                // here: Color.FromArgb throws ArgumentException for a component above 255, and
                // nothing in this constructor catches it.
                if (iR >= 0 && iG >= 0 && iB >= 0)
                {
                    IndicatorCalculator.HeatColors[i] = Color.FromArgb(iR, iG, iB);
                }
                iArr = IndicatorCalculator.ReadIntTriple("Colors", "EMAColor" + i);
                iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                if (iR >= 0 && iG >= 0 && iB >= 0)
                {
                    IndicatorCalculator.EmaColors[i] = Color.FromArgb(iR, iG, iB);
                }
                iArr = IndicatorCalculator.ReadIntTriple("Colors", "EneColor" + i);
                iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                if (iR >= 0 && iG >= 0 && iB >= 0)
                {
                    IndicatorCalculator.EnvelopeColors[i] = Color.FromArgb(iR, iG, iB);
                }
                // This block loads the four-entry color arrays, for suffixes 0 to 3.
                if (i < 4)
                {
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "CrColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.CrColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "MacdColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.GradeColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "DmiColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.DmiColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                }
                // This block loads the three-entry color arrays, for suffixes 0 to 2.
                if (i < 3)
                {
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "BarColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.WarningColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "BollColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.BollColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "BbibollColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.BbiBollColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "KdjColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.BandColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "RsiColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.BorderColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "BiasColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.BiasColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                }
                // This block loads the two-entry color arrays, for suffixes 0 and 1.
                if (i < 2)
                {
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "LineIndColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.TrendColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "VolColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.LineColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "DmaColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.DmaColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "ArbrColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.ArbrColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "PsyColor" + i);
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.PsyColors[i] = Color.FromArgb(iR, iG, iB);
                    }
                }
                // These keys have no numeric suffix, so they are read once. Several INI keys feed
                // IndicatorCalculator fields of different names, for example BbiColor into
                // BackColor.
                if (i < 1)
                {
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "LineColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.HeaderTextColor = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "LineMainIndColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.LineMainIndColor = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "BbiColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.BackColor = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "WrColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.ForeColor = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "VrColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.SelectionColor = Color.FromArgb(iR, iG, iB);
                    }

                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "AtrColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.AtrColor = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "CciColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.CciColor = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "RocColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.CursorColor = Color.FromArgb(iR, iG, iB);
                    }

                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "ProfitColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.ErrorColor = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "ObvColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.NoteColor = Color.FromArgb(iR, iG, iB);
                    }
                    iArr = IndicatorCalculator.ReadIntTriple("Colors", "AsiColor");
                    iR = iArr[0]; iG = iArr[1]; iB = iArr[2];
                    if (iR >= 0 && iG >= 0 && iB >= 0)
                    {
                        IndicatorCalculator.AsiColor = Color.FromArgb(iR, iG, iB);
                    }
                }
            }
            // The title is set after account selection and colors are loaded, so it reflects both.
            UpdateFormTitle();

            IndicatorCalculator.LogOrder("已创建formChart -------------------");
            // Adds one panel after slot 0 of every control array has been wired above.
            AddPanels(1);
            // Both timers are stopped here, whatever the session state.
            refreshTimer.Stop();
            controlTimer.Stop();

            // The report timer runs only for an auto-saved, connected session, the same condition
            // used near the start of the constructor.
            if (IndicatorCalculator.IsAutoSave && IndicatorCalculator.IsConnected)
            {
                reportTimer.Start();
            }
            else
            {
                reportTimer.Stop();
            }

            value = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Info", "FCEL");
            // A missing value or exact "False" becomes "True" in the INI file. Any other existing
            // text is left as is.
            if (string.IsNullOrEmpty(value) || value.Equals("False"))
            {
                FileUtil.WriteIniValue(IndicatorCalculator.AppIniFile, "Info", "FCEL", "True");                
            }
            LoadSettings();

            // Set last, so the flag is true only after every step above has finished without
            // throwing.
            IndicatorCalculator.IsChartFormActive = true;
        }
    }
}
