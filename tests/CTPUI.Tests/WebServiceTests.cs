using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using App.Config;
using TechnicalIndicators;
using Xunit;

namespace CTPUI.Tests
{
    // The data-server stand-in (stubs/webservice/server.py) on the port this project's App.config
    // names, one for the class.
    public sealed class StandIn : IDisposable
    {
        public const int Port = 18765;
        /// <summary>
        /// Five levels up from the test output folder.
        /// </summary>
        public static readonly string Stub = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/webservice/"));
        /// <summary>
        /// A fresh copy of the data for each fixture, so what the server writes, such as
        /// received.txt, stays out of the stub folder.
        /// </summary>
        public readonly string Data = Path.Combine(Path.GetTempPath(), "ctpui-srv-" + Guid.NewGuid().ToString("N")) + "/";
        readonly Process server;

        public StandIn()
        {
            Directory.CreateDirectory(Data);
            foreach (string f in Directory.GetFiles(Stub + "data"))
                File.Copy(f, Data + Path.GetFileName(f));
            server = Process.Start(new ProcessStartInfo("python3", $"\"{Stub}server.py\" {Port} --data \"{Data}\"") { UseShellExecute = false });
            // Waits at most 50 × 100 ms = 5 s. If the port never opens, no error is raised here.
            for (int i = 0; i < 50 && !Listening(); i++)
                Thread.Sleep(100);
        }

        static bool Listening()
        {
            try { using (new TcpClient("127.0.0.1", Port)) return true; } catch (SocketException) { return false; }
        }

        public void Dispose()
        {
            // Waiting for exit before the delete, so the server holds no file in Data.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Data, true);
        }
    }

    // Jobs 1, 2/31 and 9 against the stand-in; the program's files go to a temporary data folder.
    [Collection("Program")]
    public class WebServiceTests : IDisposable, IClassFixture<StandIn>
    {
        readonly StandIn srv;
        /// <summary>
        /// Ends in "/", so dir + "ini" names a subfolder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "ctpui-web-" + Guid.NewGuid().ToString("N")) + "/";
        readonly string[] saved = { IndicatorCalculator.AppIniFile, IndicatorCalculator.ProductInfoFile, IndicatorCalculator.CsvDir, IndicatorCalculator.InterestRateFile };
        readonly List<string> reports = new List<string>();

        public WebServiceTests(StandIn srv)
        {
            this.srv = srv;
            Directory.CreateDirectory(dir + "ini");
            File.WriteAllText(dir + "ini/App.ini", "[Info]\r\nFCEL=True\r\n");
            IndicatorCalculator.AppIniFile = dir + "ini/App.ini";
            IndicatorCalculator.ProductInfoFile = dir + "ini/Set.ini";
            IndicatorCalculator.InterestRateFile = dir + "ini/intr.txt";
            // Directory.GetFiles lists "<dir>csv\\/SR705_m5.csv", as under MONO_IOMAP for BaseDir + "csv\\"
            IndicatorCalculator.CsvDir = dir + "csv\\/";
            Directory.CreateDirectory(IndicatorCalculator.CsvDir);
        }

        public void Dispose()
        {
            IndicatorCalculator.AppIniFile = saved[0];
            IndicatorCalculator.ProductInfoFile = saved[1];
            IndicatorCalculator.CsvDir = saved[2];
            IndicatorCalculator.InterestRateFile = saved[3];
            Directory.Delete(dir, true);
        }

        // What a login does for the products of Set.ini before the back-fill (OnProductsSelected).
        void Login(string product)
        {
            // Slot 0 with m5, which gives the name SR705_m5.csv checked below.
            File.WriteAllText(dir + "ini/Set.ini", $"[0]\r\nProductID={product}\r\nTimeIntv=m5\r\nFollowWeb=True\r\nTradeTimesID=12\r\n");
            IndicatorCalculator.ActiveProductIds.Clear();
            IndicatorCalculator.ActiveProductIds.Add(product);
            TreatVars.initializeVars(product);
            TreatVars.assignVars(product, 0, true);
            IndicatorCalculator.InitInstruments();
            IndicatorCalculator.IsDataServerPaused = IndicatorCalculator.IsChartFormActive = false;
            IndicatorCalculator.UiInvoker = new Label();
            // Forces the window handle to be created.
            IndicatorCalculator.UiInvoker.Handle.ToString();
            // the back-fill runs on the CTP callback thread, without the WinForms context the Label
            // installed here (under it, Mono's WCF client hangs on the third call)
            SynchronizationContext.SetSynchronizationContext(null);
            // Collects the messages that the TA test checks.
            FormLogin.reportCallback = reports.Add;
        }

        [Fact]
        public void FirstLaunchIsRecordedAndHelpTextDownloaded()
        {
            var start = (FormStart)FormatterServices.GetUninitializedObject(typeof(FormStart));
            // The constructor never ran, so the finalizer must not run on this form either.
            GC.SuppressFinalize(start);
            typeof(FormStart).GetMethod("checkCtpsampletext", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(start, null);
            Assert.Contains("ctpSampleFirstLunch$", File.ReadAllText(srv.Data + "received.txt"));
            Assert.Equal("True", FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Info", "CmpRcd"));
            Assert.Equal(File.ReadAllBytes(srv.Data + "intr.txt"), File.ReadAllBytes(IndicatorCalculator.InterestRateFile));
        }

        [Fact]
        public void LoginWindowShowsTheNewsAndLessonsOfTheHelpText()
        {
            File.Copy(srv.Data + "intr.txt", IndicatorCalculator.InterestRateFile);
            IndicatorCalculator.ProductCodeFilter = "news";  // FormStart's parse of line 0
            using (var login = new FormLogin())
            {
                T Field<T>(string name) => (T)typeof(FormLogin).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(login);
                Assert.Equal("news", Field<Label>("bidLabel").Text);
                Assert.Equal("什么是CTP", Field<Label[]>("lessonLabels")[1].Text);
                Assert.Equal("http://www.tradingschool.example/lesson/what_is_ctp.html", Field<string[]>("lessonUrls")[1]);
                // Lesson 0 has no link.
                Assert.Equal("", Field<string[]>("lessonUrls")[0]);
            }
            // Reset for the next test in the collection.
            IndicatorCalculator.IsLoginFormActive = false;
        }

        [Fact]
        public void FollowedProductIsBackFilledAndMendedFromItsLastGoodRow()
        {
            Login("SR");
            IndicatorCalculator.LoadWebData();
            string csv = IndicatorCalculator.CsvDir + "SR705_m5.csv";
            string[] full = File.ReadAllLines(csv);
            // All 75 rows come from the server's data for SR.
            Assert.Equal(75, full.Length);
            Assert.Equal("SR705", FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, "0", "MainInstrumentID"));
            // a later login sends the last good row: it and the torn line after it are replaced
            File.WriteAllLines(csv, full.Take(10).Concat(new[] { full[10].Substring(0, 12) }));
            IndicatorCalculator.LoadWebData();
            // Line for line the same as the first back-fill.
            Assert.Equal(full, File.ReadAllLines(csv));
        }

        [Fact]
        public void ProductTheServerHoldsNoBarsForWritesNothing()
        {
            Login("TA");
            IndicatorCalculator.LoadWebData();
            Assert.Contains("TA从服务器得到的数据未指定主力合约", reports);
            Assert.Empty(Directory.GetFiles(IndicatorCalculator.CsvDir));
            Assert.Equal("", FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, "0", "MainInstrumentID"));
        }
    }
}
