using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TechnicalIndicators;
using Xunit;

namespace CTPUI.Tests
{
    // Issue 8: the offline K-line chart, review and CSV import on files a user makes.
    [Collection("Program")]
    public class OfflineChartTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "issue8-" + Guid.NewGuid().ToString("N"));
        readonly string csvDir, setIni;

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
        }

        static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        // The K-line edition as FormStart and its button run it: Set.ini slot, LegalProducts, csv.
        void OpenOfflineChart(Action<FormChart> check)
        {
            string rows = string.Concat(Enumerable.Range(0, 40).Select(i => "20160105," + (90000 + i * 100) + "," + (5600 + i) + "," + (5602 + i) + "," + (5598 + i) + "," + (5601 + i) + ",10,2000\r\n"));
            File.WriteAllText(csvDir + "SR1601_m1.csv", rows);
            File.WriteAllText(csvDir + "/SR1601_m1.csv", rows);
            File.WriteAllText(setIni, "[0]\r\nProductID=SR\r\nTimeIntv=m1\r\n");
            IndicatorCalculator.ProductInfoFile = setIni;
            IndicatorCalculator.ExpiredInfoPath = dir + "/Products.ini";
            IndicatorCalculator.PendingOrderIds = new System.Collections.Generic.List<string> { "SR" };
            IndicatorCalculator.ChartForm = null;
            IndicatorCalculator.ScanStep = 1600;
            IndicatorCalculator.ShiftOffset = 1000;
            TreatVars.initializeVars("SR");
            TreatVars.assignVars("SR", 0, true);
            try
            {
                FormLogin.entryFormChartOffline();
                check(IndicatorCalculator.ChartForm);
            }
            finally
            {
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

        [Fact]
        public void MovingAverageChosenFromTheChartMenuIsComputedAndSaved()
        {
            OpenOfflineChart(chart =>
            {
                typeof(FormChart).GetField("StatusText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(chart, FormChart.panels[0].Name);
                Call(chart, "SelectMovingAverage", chart, EventArgs.Empty);
                Assert.Equal(5638, IndicatorCalculator.BarSeries["SR"][39].MovingAverageByPeriod[5], 6);
                Assert.Equal("ma", App.Config.FileUtil.ReadIniValue(IndicatorCalculator.ExpiredInfoPath, "SR", "BarsMainInd"));
            });
        }

        [Fact]
        public void SupplyTurnsATradeBlazerExportIntoABarCsv()
        {
            string tb = dir + "/SR1601(1分钟).csv";
            File.WriteAllText(tb, "2016/1/5 9:01,5600,5603,5594,5594,194,200000\r\n2016/1/5 9:02,5594,5596,5588,5595,118,200001\r\n");
            var form = new FormSupply();
            typeof(FormSupply).GetField("tbPath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, tb);
            Call(form, "button7_Click", form, EventArgs.Empty);
            form.Dispose();
            Assert.Equal(new[] { "20160105,90100,5600,5603,5594,5594,-194,200000", "20160105,90200,5594,5596,5588,5595,118,200001" },
                File.ReadAllLines(csvDir + "SR1601_m1.csv"));
        }
    }
}
