/*
 * Exercises the offline chart, review and CSV import end to end through the static state of
 * IndicatorCalculator, reaching private form members by reflection. Each test instance gets its
 * own temp folder: the constructor points CsvDir at it, and Dispose deletes it and restores the
 * six static paths captured when the instance was built. OpenOfflineChart writes a 40-bar csv, a
 * Set.ini slot and a product list, opens the chart, runs the check, and hides and clears the forms
 * even when the check throws. The xUnit collection keeps these tests from running in parallel with
 * others in "Program", which matters because all the state they touch is static.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TechnicalIndicators;
using Xunit;

namespace CTPUI.Tests
{
    // The offline K-line chart, review and CSV import on files a user makes.
    [Collection("Program")]
    public class OfflineChartTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each test instance writes into a
        /// folder of its own.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "offline-" + Guid.NewGuid().ToString("N"));
        readonly string csvDir, setIni;
        /// <summary>
        /// Field initializers run before the constructor body, so these are the values from before
        /// CsvDir is redirected; Dispose restores them by these indexes.
        /// </summary>
        readonly string[] saved = { IndicatorCalculator.BaseDir, IndicatorCalculator.IniDir, IndicatorCalculator.CsvDir, IndicatorCalculator.ProductInfoFile, IndicatorCalculator.ExpiredInfoPath, IndicatorCalculator.ReviewSetIniFile };

        public OfflineChartTests()
        {
            // Mono with MONO_IOMAP lists the csv folder as "...\csv\/name": a folder whose name holds
            // backslashes gives the same listing without MONO_IOMAP.
            csvDir = dir + "/d\\csv\\";
            setIni = dir + "/Set.ini";
            Directory.CreateDirectory(csvDir);
            IndicatorCalculator.CsvDir = csvDir;
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
            IndicatorCalculator.BaseDir = saved[0];
            IndicatorCalculator.IniDir = saved[1];
            IndicatorCalculator.CsvDir = saved[2];
            IndicatorCalculator.ProductInfoFile = saved[3];
            IndicatorCalculator.ExpiredInfoPath = saved[4];
            IndicatorCalculator.ReviewSetIniFile = saved[5];
        }

        /// <summary>
        /// Matches only private instance members, so RecalculateIndicators, which is static, is
        /// looked up with its own flags.
        /// </summary>
        const BindingFlags Own = BindingFlags.Instance | BindingFlags.NonPublic;

        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, Own).Invoke(o, args);
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Own).GetValue(o);
        }

        // The K-line edition as FormStart and its button run it: Set.ini slot, LegalProducts, csv.
        void OpenOfflineChart(Action<FormChart> check)
        {
            // Row i holds time 90000+i*100, open 5600+i, high 5602+i, low 5598+i and close 5601+i,
            // so the last bar, i=39, closes at 5640.
            string rows = string.Concat(Enumerable.Range(0, 40).Select(i => "20160105," + (90000 + i * 100) + "," + (5600 + i) + "," + (5602 + i) + "," + (5598 + i) + "," + (5601 + i) + ",10,2000\r\n"));
            File.WriteAllText(csvDir + "SR1601_m1.csv", rows); // the name the bar reader opens
            File.WriteAllText(csvDir + "/SR1601_m1.csv", rows); // the one the folder scan lists
            // The m1 interval in this slot matches the _m1 suffix of the csv names written above.
            File.WriteAllText(setIni, "[0]\r\nProductID=SR\r\nTimeIntv=m1\r\n");
            IndicatorCalculator.ProductInfoFile = setIni;
            IndicatorCalculator.ExpiredInfoPath = dir + "/Products.ini";
            IndicatorCalculator.LegalProductIds = new System.Collections.Generic.List<string> { "SR" };
            IndicatorCalculator.ActiveProductIds.Clear();
            // Cleared first, so the form handed to check can only be one opened by this call.
            IndicatorCalculator.ChartForm = null;
            IndicatorCalculator.ScreenWidth = 1600;
            IndicatorCalculator.ScreenHeight = 1000;
            TreatVars.initializeVars("SR");
            TreatVars.assignVars("SR", 0, true);
            try
            {
                FormLogin.entryFormChartOffline();
                check(IndicatorCalculator.ChartForm);
            }
            finally
            {
                // The null-conditional calls cover a chart that failed to open; clearing both
                // fields leaves the next test with no form.
                IndicatorCalculator.ChartForm?.Hide();
                IndicatorCalculator.DetailForm?.Hide();
                IndicatorCalculator.ChartForm = null;
                IndicatorCalculator.DetailForm = null;
            }
        }

        [Fact]
        public void KLineEditionFindsTheContractOfAUserMadeCsvAndReadsItsBars()
        {
            OpenOfflineChart(chart =>
            {
                Assert.Equal("SR1601", IndicatorCalculator.ContractCodes["SR"]);
                Assert.Equal(40, IndicatorCalculator.BarCounts2["SR"]);
                Assert.Equal(5640, IndicatorCalculator.BarSeries["SR"][39].Close);
            });
        }

        // A sell trigger typed exactly on a 0.2 tick (5639.4 / 0.2 is just under 28197 in binary
        // floating point) is armed at the typed price, not one tick below.
        [Fact]
        public void SellTriggerTypedOnAFractionalTickKeepsTheTypedPrice()
        {
            // Written before OpenOfflineChart because that method points ExpiredInfoPath at this
            // same file.
            File.WriteAllText(dir + "/Products.ini", "[SR]\r\nMinMove=0.2\r\n");
            OpenOfflineChart(chart =>
            {
                typeof(FormChart).GetField("StatusText", Own).SetValue(chart, FormChart.panels[0].Name);
                Field<System.Windows.Forms.ToolStripTextBox>(chart, "noteToolStripTextBox").Text = "5639.4";
                Call(chart, "OnSellConditionalOrderClick", chart, EventArgs.Empty);
                // 28197 * 0.2 = 5639.4, the typed price.
                Assert.Equal(28197, IndicatorCalculator.CloseBarIndexes["SR"]);
            });
        }

        [Fact]
        public void MovingAverageChosenFromTheChartMenuIsComputedAndSaved()
        {
            OpenOfflineChart(chart =>
            {
                ChooseMovingAverage(chart);
                // The 5-bar mean of the closes 5636..5640 is 5638.
                Assert.Equal(5638, IndicatorCalculator.BarSeries["SR"][39].MovingAverageByPeriod[5], 6);
                // The chosen main indicator is saved under section SR in the file ExpiredInfoPath
                // names.
                Assert.Equal("ma", App.Config.FileUtil.ReadIniValue(IndicatorCalculator.ExpiredInfoPath, "SR", "BarsMainInd"));
            });
        }

        // Bollinger chosen after a moving average of the same period: the bands still spread
        // around the cached mean (closes rise by 1, so the variance of 5 is 2).
        [Fact]
        public void BollingerAfterAMovingAverageOfTheSamePeriodKeepsItsBands()
        {
            OpenOfflineChart(chart =>
            {
                ChooseMovingAverage(chart);
                IndicatorCalculator.BollPeriod["SR"] = 5;
                Call(chart, "SelectBollinger", chart, EventArgs.Empty);
                // Closes 5636..5640 have squared deviations 4, 1, 0, 1 and 4 from 5638, which sum
                // to 10; 10 / 5 gives the 2 expected as the second value.
                Assert.Equal(new[] { 5638, 2 }, IndicatorCalculator.BarSeries["SR"][39].boll.Take(2).Select(v => (int)Math.Round(v)));
            });
        }

        // WR chosen and the chart zoomed in until its window starts at WR's first value: the rescan
        // a new bar runs reads the bar that leaves the window, which has no WR yet.
        [Fact]
        public void WrWindowStartingAtItsFirstValueRescansWithoutFailing()
        {
            OpenOfflineChart(chart =>
            {
                typeof(FormChart).GetField("StatusText", Own).SetValue(chart, FormChart.panels[0].Name);
                Call(chart, "OnWrMenuClick", chart, EventArgs.Empty);
                Assert.Contains("wr", IndicatorCalculator.IndicatorNames["SR"]);
                // With 40 bars the window is smaller than the series, so the rescan branch runs;
                // for example, a period of 14 gives a window of 27, indexes 13..39, and the
                // departing bar is 40-27-1 = 12. The test passes if Invoke throws nothing.
                IndicatorCalculator.VisibleBarCount["SR"] = 40 - IndicatorCalculator.WrPeriod["SR"] + 1;
                typeof(IndicatorCalculator).GetMethod("RecalculateIndicators", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "SR" });
            });
        }

        static void ChooseMovingAverage(FormChart chart)
        {
            typeof(FormChart).GetField("StatusText", Own).SetValue(chart, FormChart.panels[0].Name);
            Call(chart, "SelectMovingAverage", chart, EventArgs.Empty);
        }

        [Fact]
        public void EditedMovingAverageParameterAndColourAreSavedAndRecomputed()
        {
            OpenOfflineChart(chart =>
            {
                ChooseMovingAverage(chart);
                FormDetail.openFormEditInd("SR", "ma", false);
                FormEditInd edit = IndicatorCalculator.EditIndicatorForm;
                try
                {
                    // Parameter 0 is set to 7 and colour 0 to blue before saving, which the three
                    // asserts below check.
                    Field<System.Windows.Forms.TextBox[]>(edit, "paramTextBoxArray")[0].Text = "7";
                    Field<System.Drawing.Color[]>(edit, "colorValues")[0] = System.Drawing.Color.Blue;
                    Call(edit, "saveBtn_Click", edit, EventArgs.Empty);
                }
                finally
                {
                    edit.Hide();
                    IndicatorCalculator.EditIndicatorForm = null;
                }
                Assert.Equal("7", App.Config.FileUtil.ReadIniValue(IndicatorCalculator.ExpiredInfoPath, "SR", "MA0"));
                // Blue is stored as its red, green and blue components.
                Assert.Equal("0,0,255", App.Config.FileUtil.ReadIniValue(setIni, "Colors", "MAColor0"));
                // The 7-bar mean of the closes 5634..5640 is 5637.
                Assert.Equal(5637, IndicatorCalculator.BarSeries["SR"][39].MovingAverageByPeriod[7], 6);
            });
        }

        [Fact]
        public void ReviewRecomputesItsStatisticsAfterAnEditedTrade()
        {
            // Every bar has open 5500, high 5545 and low 5490, and closes at 5500+i, so bar 35
            // closes at 5535.
            string rows = string.Concat(Enumerable.Range(0, 40).Select(i => "20161220," + (90000 + i * 100) + ",5500,5545,5490," + (5500 + i) + ",10,2000\r\n"));
            IndicatorCalculator.BaseDir = IndicatorCalculator.IniDir = dir + "/";
            IndicatorCalculator.ReviewSetIniFile = dir + "/ReviewSet.ini";
            // No csv or virtual folder is created under dir, so these names rely on backslash
            // being an ordinary file-name character, which gives files named csv\SR701_m1.csv and
            // virtual\SR701_Deal.txt directly in dir.
            File.WriteAllText(dir + "/csv\\SR701_m1.csv", rows);
            File.WriteAllText(dir + "/virtual\\SR701_Deal.txt", "20161220,901,N,B,1,5505\r\n20161220,930,X,S,1,5520,150\r\n");
            File.WriteAllText(dir + "/Products.ini", "[SR]\r\nMinMove=1\r\nMultiple=10\r\n");
            File.WriteAllText(dir + "/ReviewSet.ini", "[0]\r\nInstrumentID=SR701\r\nTimeIntv=m1\r\nVirtual=True\r\n");
            IndicatorCalculator.ReviewForm = null;
            var setup = new FormReviewProducts();
            // Clicking next on the setup form is what creates ReviewForm, which is read on the
            // next line.
            Call(setup, "next_Click", setup, EventArgs.Empty);
            FormReview review = IndicatorCalculator.ReviewForm;
            try
            {
                Func<string> summary = () => Field<System.Windows.Forms.Label>(review, "instrumentSummaryLabel").Text;
                Call(review, "OnFormKeyDown", review, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.ShiftKey));
                Call(review, "OnNavigationKeyUp", review, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Right));
                string before = summary();
                // Bar 35 and cross price 5520 are set directly in the review's private state, and
                // the buy handler below reads them.
                Field<System.Collections.Generic.Dictionary<string, int>>(review, "selectedBarIndex")["SR701"] = 35;
                Field<System.Collections.Generic.Dictionary<string, double>>(review, "crossPrices")["SR701"] = 5520;
                Call(review, "HandleBuyClick", Field<System.Windows.Forms.Control[]>(review, "addButtons")[0], null);
                // A buy at 5520 on bar 35 (close 5535) adds (5535 - 1 slippage - 5520) * 10 - 5 commission.
                Assert.Equal("【SR701】 1天, 总净利145元, 日均净利145元, 最大回撤80元, 胜率100%, 日均1手", before);
                // The added trade gives (5535 - 1 - 5520) * 10 - 5 = 135, and 145 + 135 = 280.
                Assert.StartsWith("【SR701】 1天, 总净利280元", summary());
            }
            finally
            {
                review?.Hide();
                IndicatorCalculator.ReviewForm = null;
            }
        }

        [Fact]
        public void SupplyTurnsATradeBlazerExportIntoABarCsv()
        {
            string tb = dir + "/SR1601(1分钟).csv";
            // The first row closes at 5594, below its open of 5600, so its volume 194 is expected
            // back as -194; the second closes above its open and keeps 118.
            File.WriteAllText(tb, "2016/1/5 9:01,5600,5603,5594,5594,194,200000\r\n2016/1/5 9:02,5594,5596,5588,5595,118,200001\r\n");
            var form = new FormSupply();
            // The private tbPath is set instead of going through a file dialog.
            typeof(FormSupply).GetField("tbPath", Own).SetValue(form, tb);
            Call(form, "button7_Click", form, EventArgs.Empty);
            form.Dispose();
            Assert.Equal(new[] { "20160105,90100,5600,5603,5594,5594,-194,200000", "20160105,90200,5594,5596,5588,5595,118,200001" },
                File.ReadAllLines(csvDir + "SR1601_m1.csv"));
        }
    }
}
