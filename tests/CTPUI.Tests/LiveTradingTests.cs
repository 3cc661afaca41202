using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using App.Config;
using CtpBridge;
using CtpMarketData;
using Xunit;
using IC = TechnicalIndicators.IndicatorCalculator;

namespace CTPUI.Tests
{
    // The live path against the CTP stand-in (stubs/ctp: account 9999/000001/123456, instruments.txt),
    // wired as the FormLogin constructor wires it, in a fresh data folder, with no window open.
    [Collection("Program")]
    public class LiveTradingTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "live-" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        readonly string[] saved = { IC.BaseDir, IC.IniDir, IC.CsvDir, IC.IniDirectory, IC.LongRecordDirectory, IC.VirtualAccountFile, IC.LogFile,
            IC.AccountFile, IC.PendingNoteC, IC.LegalProductsFile, IC.LegalInstrumentsFile, IC.InsPrdIniFile, IC.ExpiredInfoPath, IC.ProductInfoFile };
        readonly string[] planned = IC.PlannedCodes.ToArray();

        public LiveTradingTests()
        {
            foreach (string d in new[] { "ini/market", "ini/virtual", "ini/acc", "csv" }) Directory.CreateDirectory(dir + d);
            char s = Path.DirectorySeparatorChar;
            IC.BaseDir = dir; IC.IniDir = dir + "ini" + s; IC.CsvDir = dir + "csv" + s; IC.LogFile = dir + "Log.txt";
            IC.IniDirectory = IC.IniDir + "market" + s; IC.LongRecordDirectory = IC.IniDir + "virtual" + s; IC.PendingNoteC = IC.IniDir + "acc" + s;
            IC.VirtualAccountFile = IC.LongRecordDirectory + "Account.ini"; IC.AccountFile = IC.PendingNoteC + "Account.ini";
            IC.LegalProductsFile = IC.IniDir + "LegalProducts.txt"; IC.LegalInstrumentsFile = IC.IniDir + "LegalInstruments.txt";
            IC.InsPrdIniFile = IC.IniDir + "InsPrd.ini"; IC.ExpiredInfoPath = IC.IniDir + "Products.ini";
            var label = new Label();
            var h = label.Handle;
            CtpApi.UiLabel = MarketDataHandler.UiHostLabel = IC.UiInvoker = FormLogin.invoker = label;
            // what ValidateAndConnect resets before a login, and what an earlier test may have found
            IC.IsLoginFormActive = IC.IsChartFormActive = IC.IsConnected = IC.IsAutoSave = IC.IsReviewed = IC.IsLocked = false;
            IC.RecordCount = IC.DealCount = 0;
            IC.LegalProductIds.Clear(); IC.ActiveProductIds.Clear(); IC.AcceptFlags.Clear(); IC.ContractCodes.Clear();
            IC.LogLines.Clear(); IC.ChangedCodes.Clear(); IC.RankValues.Remove("rb");
            FormLogin.controlTimer1Callback = start => { };
            CtpApi.RegisterOnTdFrontConnected(CtpApi.TdFrontConnected);
            CtpApi.RegisterOnRspTdUserLogin(CtpApi.TdUserLogin);
            CtpApi.RegisterOnRspSettlementInfoConfirm(CtpApi.SettlementConfirm);
            CtpApi.RegisterOnRspQryInstrument(CtpApi.QryInstrument);
            CtpApi.RegisterOnRspTdError(CtpApi.TdError);
            IC.TradeFrontAddress = "tcp://127.0.0.1:41205";
            IC.MarketFrontAddress = string.Empty;
            IC.BrokerId = "9999";
            IC.UserId = "000001";
        }

        public void Dispose()
        {
            CtpApi.UnsubscribeQuotes("rb2701,rb2705,rb2710"); // no tick may reach a runtime that is shutting down
            WaitFor(() => false, 30);
            IC.IsConnected = IC.IsAutoSave = IC.IsReviewed = false;
            IC.BaseDir = saved[0]; IC.IniDir = saved[1]; IC.CsvDir = saved[2]; IC.IniDirectory = saved[3]; IC.LongRecordDirectory = saved[4];
            IC.VirtualAccountFile = saved[5]; IC.LogFile = saved[6]; IC.AccountFile = saved[7]; IC.PendingNoteC = saved[8];
            IC.LegalProductsFile = saved[9]; IC.LegalInstrumentsFile = saved[10]; IC.InsPrdIniFile = saved[11]; IC.ExpiredInfoPath = saved[12];
            IC.ProductInfoFile = saved[13]; IC.PlannedCodes.Clear(); IC.PlannedCodes.AddRange(planned);
            Directory.Delete(dir, true);
        }

        // Pumps the UI thread (the callbacks Invoke on the label) until the condition holds or 5 s pass.
        static bool WaitFor(Func<bool> done, int n = 250)
        {
            for (int i = 0; i < n && !done(); i++) { Application.DoEvents(); Thread.Sleep(20); }
            return done();
        }

        string Log() => File.Exists(IC.LogFile) ? File.ReadAllText(IC.LogFile, Encoding.GetEncoding("gb2312")) : string.Empty;

        [Fact]
        public void WrongPasswordIsRefusedThenTheRightOneLogsInConfirmsAndListsTheInstruments()
        {
            IC.LoginPassword = "654321";
            CtpApi.ConnectTrade();
            Assert.True(WaitFor(() => Log().Contains("CTP:invalid login")));
            Assert.False(IC.IsConnected);

            IC.LoginPassword = "123456";
            CtpApi.ConnectTrade();
            Assert.True(WaitFor(() => IC.RecordCount == 17));
            Assert.Equal(int.Parse(DateTime.Now.ToString("yyyyMMdd")), IC.CurrentDay);
            Assert.Contains("rb2705", IC.ActiveMainContracts);
            Assert.Contains("TA", File.ReadAllLines(IC.LegalProductsFile));
            Assert.Equal("2", FileUtil.ReadIniValue(IC.ExpiredInfoPath, "TA", "MinMove"));
        }

        // A shown login window, its login warning silenced in a scratch App.ini, for the body to use.
        void WithLoginWindow(Action<FormLogin> body)
        {
            string appIni = IC.AppIniFile;
            IC.AppIniFile = dir + "App.ini";
            FileUtil.WriteIniValue(IC.AppIniFile, "Bool", "LoginWarnForbidden", "True");
            using (var login = new FormLogin())
            {
                login.Show();
                body(login);
                IC.IsLoginFormActive = false;
            }
            IC.AppIniFile = appIni;
        }

        static Button Control(FormLogin login, string name) => (Button)typeof(FormLogin).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(login);

        // Clicks the button and closes every message box the click opens.
        static void ClickAndAcknowledge(FormLogin login, string name)
        {
            using (var ok = new System.Windows.Forms.Timer { Interval = 200 })
            {
                ok.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != login).ToList()) f.Close(); };
                ok.Start();
                Control(login, name).PerformClick();
                ok.Stop();
            }
        }

        // 登 录 in the login window with the password box empty: once "还没有填密码" is acknowledged
        // the window is as before the click, and with the password typed the same button logs in.
        [Fact]
        public void RefusedLoginGivesTheWindowBackAndTheSameButtonThenLogsIn()
        {
            WithLoginWindow(login =>
            {
                IC.SelectedRowIndex = 0;
                IC.LoginPassword = string.Empty;
                ClickAndAcknowledge(login, "loginBtn");
                Assert.True(Control(login, "loginBtn").Enabled && Control(login, "addAccountButton").Enabled && Control(login, "connectButton").Enabled && Control(login, "helpButton").Visible);
                IC.LoginPassword = "123456";
                Control(login, "loginBtn").PerformClick();
                Assert.True(WaitFor(() => IC.RecordCount == 17));
            });
        }

        // 打开K线图 in the login window with no legal product yet: once the message is acknowledged
        // the login window is back, where it sends the user.
        [Fact]
        public void KLineButtonWithNoProductGivesTheLoginWindowBack()
        {
            IC.ProductInfoFile = IC.IniDir + "Set.ini";
            IC.ChartForm = null;
            WithLoginWindow(login =>
            {
                ClickAndAcknowledge(login, "clearButton");
                Assert.Null(IC.ChartForm);
                Assert.True(login.Visible && IC.IsLoginFormActive);
            });
        }

        // rb in slot 0 (1-minute bars, day and night session 11), logged in for the first time today:
        // the query, then what FormLogin's clock tick does once it stops growing, then the market front.
        void LogInWithRbAndSubscribe()
        {
            IC.ProductInfoFile = IC.IniDir + "Set.ini";
            foreach (var kv in new[] { "ProductID=rb", "Lot=1", "TimeIntv=m1", "TradeTimesID=11", "AutoMain=True", "FollowWeb=False" })
                FileUtil.WriteIniValue(IC.ProductInfoFile, "0", kv.Split('=')[0], kv.Split('=')[1]);
            IC.PlannedCodes.Clear();
            IC.PlannedCodes.Add("rb");
            FormLogin.controlTimer3Callback = start => { };
            CtpApi.RegisterOnMdFrontConnected(CtpApi.MdFrontConnected);
            CtpApi.RegisterOnRspMdUserLogin(CtpApi.MdUserLogin);
            CtpApi.RegisterOnRspMdError(CtpApi.MdError);
            MarketDataHandler.RegisterDepthMarketDataCallback(MarketDataHandler.RtnCallbackInstance);
            IC.MarketFrontAddress = "tcp://127.0.0.1:41213";
            IC.LoginPassword = "123456";
            CtpApi.ConnectTrade();
            Assert.True(WaitFor(() => IC.RecordCount == 17));
            IC.IsConnected = true;
            IC.CleanupExpiredRecords();
            // 10 ticks lock the contract with the largest pre-open interest in as the main one
            Assert.True(WaitFor(() => IC.AcceptFlags.ContainsKey("rb") && IC.AcceptFlags["rb"]));
            Assert.Equal("rb2705", IC.ContractCodes["rb"]);
        }

        [Fact]
        public void TicksOfTheMainContractBuildABar()
        {
            LogInWithRbAndSubscribe();
            // A bar opens only inside the product's trading session, so this part needs the clock there.
            int hhmm = DateTime.Now.Hour * 100 + DateTime.Now.Minute;
            if ((hhmm > 905 && hhmm < 1010) || (hhmm > 1035 && hhmm < 1125) || (hhmm > 1335 && hhmm < 1455) || hhmm > 2105 || hhmm < 225)
                Assert.True(WaitFor(() => IC.BarSeries["rb"].Count > 0 && IC.BarSeries["rb"].Last().Close > 0));
        }

        [Fact]
        public void ABuyOrderFillsOnTheSimulatedBook()
        {
            LogInWithRbAndSubscribe();
            Assert.True(WaitFor(() => IC.AskPrice["rb"] > 0));
            IC.UpdateAvailableLots(); // the chart's report timer does this on its ticks
            // as the login window's 买开 does, with a price at the upper limit
            int upper = (int)(IC.UpperLimitPrice["rb"] / IC.UnitSize["rb"]);
            IC.SubmitOpenOrders("rb2705", "rb", 1, 1, upper);
            Assert.True(WaitFor(() => IC.CloseSellVolume["rb"] == 1));
            Assert.Contains("买开成交于", Log());
            // a buy resting far below the bid, then a quote at the upper limit, where the ask side
            // is emptied (the sell of the position fills at the bid): the buy keeps waiting instead
            // of filling at price 0
            CtpApi.UnsubscribeQuotes("rb2701,rb2705,rb2710");
            WaitFor(() => false, 30);
            IC.SubmitOpenOrders("rb2705", "rb", 1, 1, (int)(IC.LowerLimitPrice["rb"] / IC.UnitSize["rb"]) + 1);
            double up = IC.UpperLimitPrice["rb"];
            string day = IC.CurrentDay.ToString();
            MarketDataHandler.OnDepthMarketData("rb2705", day, day, DateTime.Now.ToString("HH:mm:ss"), up, 0, up, 10, up, IC.DayVolume["rb"] + 1, 0, 0, up, IC.LowerLimitPrice["rb"], IC.DayOpen["rb"]);
            Assert.Equal(up, IC.BidPrice["rb"]);
            Assert.Contains(IC.LongOrdersByContract["rb2705"], order => order.Direction > 0);
        }
    }
}
