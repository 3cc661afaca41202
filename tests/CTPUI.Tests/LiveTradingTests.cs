using System;
using System.IO;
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
            IC.AccountFile, IC.PendingNoteC, IC.LegalProductsFile, IC.LegalInstrumentsFile, IC.InsPrdIniFile, IC.ExpiredInfoPath };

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
            IC.IsLoginFormActive = IC.IsChartFormActive = IC.IsConnected = IC.IsReviewed = false;
            IC.RecordCount = 0;
            IC.PendingOrderIds.Clear();
            FormLogin.controlTimer1Callback = start => { };
            CtpApi.RegisterOnTdFrontConnected(CtpApi.TdFrontConnected);
            CtpApi.RegisterOnRspTdUserLogin(CtpApi.TdUserLogin);
            CtpApi.RegisterOnRspSettlementInfoConfirm(CtpApi.SettlementConfirm);
            CtpApi.RegisterOnRspQryInstrument(CtpApi.QryInstrument);
            CtpApi.RegisterOnRspTdError(CtpApi.TdError);
            IC.LastQuoteText = "tcp://127.0.0.1:41205";
            IC.AccountId = string.Empty;
            IC.BrokerId = "9999";
            IC.RequiredStringTwo = "000001";
        }

        public void Dispose()
        {
            IC.IsConnected = IC.IsReviewed = false;
            IC.BaseDir = saved[0]; IC.IniDir = saved[1]; IC.CsvDir = saved[2]; IC.IniDirectory = saved[3]; IC.LongRecordDirectory = saved[4];
            IC.VirtualAccountFile = saved[5]; IC.LogFile = saved[6]; IC.AccountFile = saved[7]; IC.PendingNoteC = saved[8];
            IC.LegalProductsFile = saved[9]; IC.LegalInstrumentsFile = saved[10]; IC.InsPrdIniFile = saved[11]; IC.ExpiredInfoPath = saved[12];
            Directory.Delete(dir, true);
        }

        // Pumps the UI thread (the callbacks Invoke on the label) until the condition holds or 5 s pass.
        static bool WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 250 && !done(); i++) { Application.DoEvents(); Thread.Sleep(20); }
            return done();
        }

        string Log() => File.Exists(IC.LogFile) ? File.ReadAllText(IC.LogFile, Encoding.GetEncoding("gb2312")) : string.Empty;

        [Fact]
        public void WrongPasswordIsRefusedThenTheRightOneLogsInConfirmsAndListsTheInstruments()
        {
            IC.CurrentUser = "654321";
            CtpApi.ConnectTrade();
            Assert.True(WaitFor(() => Log().Contains("CTP:invalid login")));
            Assert.False(IC.IsConnected);

            IC.CurrentUser = "123456";
            CtpApi.ConnectTrade();
            Assert.True(WaitFor(() => IC.RecordCount == 17));
            Assert.Equal(int.Parse(DateTime.Now.ToString("yyyyMMdd")), IC.CurrentDay);
            Assert.Contains("rb2705", IC.ActiveMainContracts);
            Assert.Contains("TA", File.ReadAllLines(IC.LegalProductsFile));
            Assert.Equal("2", FileUtil.ReadIniValue(IC.ExpiredInfoPath, "TA", "MinMove"));
        }
    }
}
