using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using App.Config;
using CtpMarketData;
using Xunit;
using IC = TechnicalIndicators.IndicatorCalculator;

namespace CTPUI.Tests
{
    [Collection("Program")]
    public class RandomMarketTests : IDisposable
    {
        /// <summary>
        /// Static and public members as well, since FormLogin's members are of both kinds.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Ends in a separator, so dir + "ini" names a subfolder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "random-" + Path.GetRandomFileName()) + Path.DirectorySeparatorChar;
        /// <summary>
        /// Read in the field initializer, before the constructor points these paths into dir.
        /// </summary>
        readonly string[] saved = { IC.BaseDir, IC.IniDir, IC.RandomSetIniFile, IC.CsvDir, IC.IniDirectory, IC.LongRecordDirectory, IC.VirtualAccountFile, IC.ExpiredInfoPath };
        /// <summary>
        /// No constructor runs, so no window is created. Fields the tests need, such as blinkTimer,
        /// are set by hand.
        /// </summary>
        readonly FormLogin login = (FormLogin)FormatterServices.GetUninitializedObject(typeof(FormLogin));

        // "在没有登录时，玩随机行情" as the login window runs it (without opening the chart), in a
        // fresh data folder, with ranA trading one lot, then one tick of the random feed.
        public RandomMarketTests()
        {
            Directory.CreateDirectory(dir + "ini");
            IC.BaseDir = dir;
            IC.IniDir = dir + "ini" + Path.DirectorySeparatorChar;
            IC.RandomSetIniFile = IC.IniDir + "RandomSet.ini";
            FileUtil.WriteIniValue(IC.RandomSetIniFile, "0", "Lot", "1");
            var label = new Label();
            // Reading Handle creates the control's window handle, which WinForms needs before
            // Invoke or BeginInvoke can run on it.
            var h = label.Handle;
            IC.UiInvoker = FormLogin.invoker = FormChart.invoker = FormDetail.invoker = MarketDataHandler.UiHostLabel = label;
            IC.IsLoginFormActive = IC.IsChartFormActive = IC.DetailVisible = false;
            typeof(FormLogin).GetField("blinkTimer", Any).SetValue(login, new Timer());
            // Removed so the unit and multiplier come from this start, not from an earlier test.
            foreach (string r in new[] { "ranA", "ranB", "ranC" }) { IC.UnitSize.Remove(r); IC.ContractMultiplier.Remove(r); }
            Call("EnterSimulatedMarket");
            Call("OnCalcTick", null, EventArgs.Empty);
        }

        public void Dispose()
        {
            ((Timer)typeof(FormLogin).GetField("blinkTimer", Any).GetValue(login)).Stop();
            // These flags are static and would otherwise carry into the next test in the
            // collection.
            IC.IsBacktest = IC.IsConnected = IC.IsAutoSave = false;
            IC.BaseDir = saved[0]; IC.IniDir = saved[1]; IC.RandomSetIniFile = saved[2]; IC.CsvDir = saved[3];
            IC.IniDirectory = saved[4]; IC.LongRecordDirectory = saved[5]; IC.VirtualAccountFile = saved[6]; IC.ExpiredInfoPath = saved[7];
            // Deleted only after every path has been pointed back away from dir.
            Directory.Delete(dir, true);
        }

        void Call(string name, params object[] args) => typeof(FormLogin).GetMethod(name, Any).Invoke(login, args);

        // One tick of the book at the given bid (ask one tick above), as OnCalcTick hands it on.
        static void Quote(double bid) =>
            MarketDataHandler.ProcessPriceUpdate("ranA", "ranA", bid + 1, bid, 10, 10, bid, 1, 10000, IC.UpperLimitPrice["ranA"], IC.LowerLimitPrice["ranA"], IC.RandomDateValue, IC.RandomTimeValue, 0);

        [Fact]
        public void RandomMarketQuotesRanAWithATickAndMultiplierKeptForReview()
        {
            Assert.Equal(new[] { "ranA", "ranB", "ranC" }, IC.InstrumentCodes);
            Assert.True(IC.AskPrice["ranA"] > 0 && IC.BidPrice["ranA"] == IC.AskPrice["ranA"] - 1);
            Assert.True(IC.LotCounts["ranA"] > 0);
            // This multiplier of 10 is the one behind the 5 × 10 in the float-profit test.
            Assert.Equal("10", FileUtil.ReadIniValue(IC.ExpiredInfoPath, "ranA", "Multiple"));
        }

        [Fact]
        public void BuyOpenFillsOnTheBookAndTheFloatProfitFollowsThePrice()
        {
            double ask = IC.AskPrice["ranA"];
            IC.PlaceOrder(0, 1, false);
            Assert.Equal(1, IC.CloseSellVolume["ranA"]);
            Assert.True(File.Exists(IC.LongRecordDirectory + "ranA_Position.ini"));
            // The entry price is the ask read before the order.
            Assert.Equal(ask, IC.PrimaryBidPrice["ranA"]);
            Quote(ask + 5);
            // A rise of 5 times a multiplier of 10 gives 50.
            Assert.Equal(5 * 10, (IC.BidPrice["ranA"] - IC.PrimaryBidPrice["ranA"]) * IC.ContractMultiplier["ranA"]);
        }

        [Fact]
        public void StopLossTriggerClosesThePosition()
        {
            double ask = IC.AskPrice["ranA"];
            IC.PlaceOrder(0, 1, false);
            // The stop trigger sits TargetValues below the entry price.
            Assert.Equal(ask - IC.TargetValues["ranA"], IC.CloseBarIndexes["ranA"]);
            Quote(ask - 30);
            Assert.Equal(0, IC.CloseSellVolume["ranA"]);
            Assert.True(IC.HalfLifeValues["ranA"] < 0);
        }

        [Fact]
        public void ReverseAfterStopArmsTheOppositeOrder()
        {
            // No-ops, because no chart is open to update.
            FormChart.updateBackhandImageCallback = i => { };
            FormChart.updateTriggerReportCallback = i => { };
            IC.PlaceOrder(0, 1, false);
            Assert.True(IC.ToggleReverse(0, "ranA"));
            Assert.Equal(1, IC.ShortLots["ranA"]);
            // A second toggle disarms the reverse order again.
            IC.ToggleReverse(0, "ranA");
            Assert.Equal(0, IC.ShortLots["ranA"]);
        }

        // 修改随机品种 with ranA's period changed to one with no bars yet, then back: each restart's bar
        // index stays on the bars of ranA's new period.
        [Fact]
        public void RestartWithAChangedPeriodKeepsTheBarIndexOnTheNewBars()
        {
            string period = IC.BarPeriods["ranA"];
            // Two bars for ranA's current period, so the last index is 1.
            File.WriteAllLines(IC.CsvDir + "ranA_" + period + ".csv", new[] { "20161010,93000,5000,5002,4999,5001,10,100", "20161010,93100,5001,5003,5000,5002,10,100" });
            Call("EnterSimulatedMarket");
            Assert.Equal(1, IC.VisibleEnd["ranA"]);
            FileUtil.WriteIniValue(IC.RandomSetIniFile, "0", "TimeIntv", "m3");
            Call("EnterSimulatedMarket");
            // m3 has no csv, so the series is empty and VisibleEnd is -1.
            Assert.Empty(IC.BarSeries["ranA"]);
            Assert.Equal(-1, IC.VisibleEnd["ranA"]);
            FileUtil.WriteIniValue(IC.RandomSetIniFile, "0", "TimeIntv", period);
            Call("EnterSimulatedMarket");
            Assert.Equal(1, IC.VisibleEnd["ranA"]);
        }

        [Fact]
        public void IntradayCloseLiquidatesThePanel()
        {
            IC.PlaceOrder(0, 1, false);
            // No constructor runs, so no window is made for the call.
            var chart = FormatterServices.GetUninitializedObject(typeof(FormChart));
            typeof(FormChart).GetMethod("LiquidatePositions", Any).Invoke(chart, new object[] { 0 });
            Assert.Equal(0, IC.CloseSellVolume["ranA"]);
            Assert.Equal(0, IC.CloseBarIndexes["ranA"]);
        }
    }
}
