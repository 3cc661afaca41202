/*
 * Runs the program's start screen. The constructor tidies the data, ini and log files, loads the
 * product and instrument lists and the per-slot settings into IndicatorCalculator, and hands
 * labelWarn to the other forms and helpers. It may also start a background thread that fetches a
 * help text file. Three Windows Forms timers then share the form's fields: tm waits for that file,
 * reads filter values from it and enables the two start buttons; tm2, every 250 ms, moves a
 * simulated price and runs a one-contract demo account with random entries, limit orders, a
 * trailing stop and take-profit; tm3, every 25 ms, flies the newest candle around the panel and
 * homes it to its slot. tm2 starts tm3 for each new bar, and when tm3's animation ends it sets
 * tickCount so tm2 begins the next bar on its following tick.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.Diagnostics;
using App.Config;
using Common;
using CtpBridge;
using CtpMarketData;
using TechnicalIndicators;

namespace CTPUI
{
    /// <summary>
    /// Apart from helpFileReady, which the download thread also writes, the fields are read and
    /// written only by the constructor, the timer ticks and this form's event handlers; they hold
    /// the chart layout, the simulated bars, the flying-bar animation state and a one-contract demo
    /// account.
    /// </summary>
    public class FormStart : Form
    {
        /// <summary>
        /// Runs checkCtpsampletext in the background; it is created and started only when the
        /// constructor decides the help text file must be fetched again.
        /// </summary>
        Thread checkHelpWeb;
        /// <summary>
        /// Checks once per second whether the help file is ready, then parses it and enables the
        /// two start buttons; it is stopped for good after that, or after five ticks without the
        /// file.
        /// </summary>
        System.Windows.Forms.Timer tm;
        /// <summary>
        /// Counts tm ticks; at 5, about five seconds, the buttons are enabled even if the download
        /// has not finished.
        /// </summary>
        int waitTicks;
        /// <summary>
        /// Set by the constructor when a cached help file exists, or by checkCtpsampletext when the
        /// download ends, whether it succeeded or not; tm_Tick polls it.
        /// </summary>
        bool helpFileReady = false;
        /// <summary>
        /// The 250 ms heartbeat of the demo: each tick moves the simulated price and runs the order
        /// and position logic, and every ticksPerBar ticks it starts a new bar.
        /// </summary>
        System.Windows.Forms.Timer tm2;
        /// <summary>
        /// Position of tm2 inside the current bar, reset to 1 when a new bar starts; it is shown as
        /// Ticks in the header and decides when the bar fades, when a random order may be placed
        /// and when the first animation starts.
        /// </summary>
        int tickCount;
        /// <summary>
        /// Ticks since start, capped at 1000; it drives the logo and slogan intro, which only
        /// reacts to values up to 26.
        /// </summary>
        int introTicks;
        /// <summary>
        /// The 25 ms animation timer that moves the newest bar around the panel and then homes it
        /// back to its slot.
        /// </summary>
        System.Windows.Forms.Timer tm3;
        /// <summary>
        /// Frames since the current bar's animation began; below 80 the bar stays in its slot and
        /// tm2 does the drawing, and from 80 on the bar flies and tm3 redraws each frame.
        /// </summary>
        int animFrame;
        /// <summary>
        /// Panel size captured once in the constructor; for the 528 x 468 panel set in
        /// InitializeComponent, topMargin is 936 / 10 = 93, chartWidth 508 and chartHeight 355.
        /// </summary>
        int FormWidth;
        int FormHeight;
        int topMargin;
        int chartWidth;
        int chartHeight;
        /// <summary>
        /// Pixel distance between bar slots and how many slots fit across the chart, both set by
        /// calcBarSpacing.
        /// </summary>
        int barSpacing;
        int visibleBars;
        bool barStarted;
        int barCount;
        /// <summary>
        /// Index of the leftmost drawn bar; earlier bars stay in SampleBars but are scrolled out of
        /// view.
        /// </summary>
        int firstVisible;
        /// <summary>
        /// Highest high of the visible bars, the price drawn at topMargin; together with minPrice
        /// it is the range mapped onto chartHeight.
        /// </summary>
        int maxPrice;
        /// <summary>
        /// Current left x of the flying bar as a double, so fractional speeds accumulate between
        /// frames instead of being lost to rounding.
        /// </summary>
        double flyX;
        /// <summary>
        /// X of the newest bar's slot; with lastOpenY it is the target the flying bar homes to.
        /// </summary>
        int lastBarX;
        /// <summary>
        /// Y of the flying bar's open as a double; its high, low and close are drawn relative to
        /// this by priceToFlyY.
        /// </summary>
        double flyY;
        int lastOpenY;
        /// <summary>
        /// The flying bar's high and low y from the previous frame, used to detect the one frame in
        /// which it crosses the top or bottom edge.
        /// </summary>
        int prevHighY;
        int prevLowY;
        /// <summary>
        /// True once the flying bar has been put on a straight path to its slot; it then stops
        /// bouncing until the next bar resets it.
        /// </summary>
        bool isHoming;
        /// <summary>
        /// Historical bar drawn brightest; it steps right every highlightStep ticks and wraps back
        /// to firstVisible after the bar before the newest.
        /// </summary>
        int highlightIndex;
        /// <summary>
        /// animFrame at the last change of highlightStep, so bounces change that step at most once
        /// per 160 frames.
        /// </summary>
        int lastSpeedChange;
        /// <summary>
        /// Y at which the take-profit caption is drawn; 0 hides it.
        /// </summary>
        int takeProfitY;
        /// <summary>
        /// Signed lot count of the demo account: positive is long, negative short, 0 flat.
        /// </summary>
        int position;
        /// <summary>
        /// Average entry price, reset to 0 when flat; isNearExistingLine relies on that 0 to skip
        /// the cost line.
        /// </summary>
        double avgCost;
        /// <summary>
        /// Trailing stop price, 0 when flat; initialStop keeps the stop set at the latest entry so
        /// the take-profit distance stays fixed while the stop trails.
        /// </summary>
        int stopPrice;
        int initialStop;
        /// <summary>
        /// Highest price (long) or lowest price (short) the trailing stop has been ratcheted to, in
        /// whole trailStep increments from the latest entry price.
        /// </summary>
        int trailHigh;
        int trailLow;
        /// <summary>
        /// Direction of the latest entry, negated by closePosition; placeRandomOrder trades in this
        /// direction, so after a close the next trade goes the other way.
        /// </summary>
        int lastDirection;
        int closeCount;
        /// <summary>
        /// Open profit and accumulated realised profit, both counted as price difference times 10
        /// per lot.
        /// </summary>
        int floatProfit;
        int closeProfit;
        /// <summary>
        /// Peak of closeProfit + floatProfit seen on any tick, and the largest fall below that
        /// peak.
        /// </summary>
        int maxProfit;
        int maxDrawdown;
        /// <summary>
        /// Lots and total amounts of winning and losing closes; lossAmount is kept positive, and a
        /// close with zero profit counts as a win.
        /// </summary>
        int winLots;
        int winAmount;
        int lossLots;
        int lossAmount;
        /// <summary>
        /// Frame at which tm3 stops; the huge value means no end until homing sets one. framesLeft
        /// is the homing frame budget, counted down each frame.
        /// </summary>
        int animEndFrame = 1000000;
        double framesLeft = 1000000;
        /// <summary>
        /// 60 ticks of 250 ms make one bar every 15 seconds.
        /// </summary>
        int ticksPerBar = 60;
        /// <summary>
        /// Alpha of the black rectangle painted over the logo, where 255 hides it; logoFade is the
        /// per-tick change, and 0 ends the logo drawing.
        /// </summary>
        int logoAlpha = 255;
        int logoFade = -45;
        /// <summary>
        /// Alpha shared by both slogan texts and its per-tick drop once the slogan has been shown.
        /// </summary>
        int sloganAlpha = 255;
        int sloganFade = -30;
        string sloganText = string.Empty;
        string ctpText = string.Empty;
        /// <summary>
        /// Pixel margins around the bar area; leftMargin is also where every line label starts.
        /// </summary>
        int leftMargin = 10;
        int rightMargin = 10;
        int bottomMargin = 20;
        int barWidth = 16;
        /// <summary>
        /// Open of the first generated bar, and the ceiling and floor that simulated prices, stops
        /// and bars are clamped to.
        /// </summary>
        int startPrice = 5000;
        int ceilingPrice = 10000;
        int floorPrice = 2000;
        List<SampleBar> SampleBars = new List<SampleBar>();
        /// <summary>
        /// Starts above any price so the first comparison in updatePriceRange replaces it.
        /// </summary>
        int minPrice = 1000000;
        /// <summary>
        /// Pixels per price unit, set by updateScale and used by both price-to-y conversions.
        /// </summary>
        double scaleY = 1;
        /// <summary>
        /// Direction signs (+1 right or down, -1 left or up) and per-frame pixel speeds of the
        /// flying bar; each new bar starts moving right and up at 1.5.
        /// </summary>
        int dirX = 1;
        int dirY = -1;
        double speedX = 1.5;
        double speedY = 1.5;
        /// <summary>
        /// Base colour of historical bars, dimmed by distance from highlightIndex in drawChart.
        /// </summary>
        Color historyColor = Color.FromArgb(100, 100, 120);
        /// <summary>
        /// Alpha of the newest bar: 255 until three fifths of the bar have passed, then fading, and
        /// set to 0 by tm3 when the flying bar leaves the panel.
        /// </summary>
        int currentAlpha = 255;
        Color currentColor = Color.FromArgb(255, 120, 120, 120);
        /// <summary>
        /// How many ticks pass between moves of highlightIndex; re-randomised on bounces.
        /// </summary>
        int highlightStep = 2;
        /// <summary>
        /// Picks the caption drawn beside the flying bar; the starting 4 matches no named branch,
        /// so the first bar shows its O, H, L and C values.
        /// </summary>
        int captionMode = 4;
        /// <summary>
        /// Order refs are taken after incrementing, so the first order gets 4.
        /// </summary>
        int orderRefCounter = 3;
        /// <summary>
        /// Resting demo limit orders; every removal rebuilds this same list in place by clearing it
        /// and adding back the orders to keep.
        /// </summary>
        List<SampleOrder> pendingOrders = new List<SampleOrder>();
        /// <summary>
        /// Price step of the trailing stop: the stop moves only in multiples of 3.
        /// </summary>
        int trailStep = 3;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox panel;
        private System.Windows.Forms.Button btnStartK;
        private System.Windows.Forms.Button btnStartSimple;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label labelWarn;

        /// <summary>
        /// Runs once at start-up. The order matters because later steps read what earlier ones set:
        /// directories before file access, ini values before the help-file decision, and panel size
        /// before the bar layout.
        /// </summary>
        public FormStart()
        {
            InitializeComponent();

            // 顶层变量赋值
            int width;
            int height;
            // Stores the desktop working area, the screen without docked bars such as the taskbar,
            // in IndicatorCalculator.
            System.Drawing.Rectangle workArea = System.Windows.Forms.SystemInformation.WorkingArea;
            width = workArea.Width;
            height = System.Windows.Forms.SystemInformation.WorkingArea.Height;
            IndicatorCalculator.ScreenWidth = width;
            IndicatorCalculator.ScreenHeight = height;

            // 子窗体注入变量labelWarn
            FormLogin.invoker = this.labelWarn;
            FormChart.invoker = this.labelWarn;
            FormDetail.invoker = this.labelWarn;
            FormAccounts.invoker = this.labelWarn;
            FormRandomProducts.invoker = this.labelWarn;
            FormChangeInstrument.invoker = this.labelWarn;
            FormMarginFee.invoker = this.labelWarn;
            FormEditInd.invoker = this.labelWarn;
            FormReview.invoker = this.labelWarn;
            FormWarn.invoker = this.labelWarn;

            // 静态类注入变量labelWarn
            IndicatorCalculator.UiInvoker = this.labelWarn;
            MarketDataHandler.UiHostLabel = this.labelWarn;
            CtpApi.UiLabel = this.labelWarn;
            NumberHelper.StatusLabel = this.labelWarn;

            // Creates the working directories before anything below reads or writes files in them.
            if (!System.IO.Directory.Exists(IndicatorCalculator.CsvDir))
            {
                System.IO.Directory.CreateDirectory(IndicatorCalculator.CsvDir);
            }
            if (!System.IO.Directory.Exists(IndicatorCalculator.IniDirectory))
            {
                System.IO.Directory.CreateDirectory(IndicatorCalculator.IniDirectory);
            }
            if (!System.IO.Directory.Exists(IndicatorCalculator.LongRecordDirectory))
            {
                System.IO.Directory.CreateDirectory(IndicatorCalculator.LongRecordDirectory);
            }

            // 删除超过30天的csv文件；体积较大的csv文件只保留最后1000行
            List<string> removeFiles = new List<string>();
            // Age is counted in whole days since the last write, so a file is deleted only once it
            // is 31 full days old; the deletions are collected first and carried out after the
            // scan.
            string[] files = System.IO.Directory.GetFiles(IndicatorCalculator.CsvDir);
            foreach (string csvFile in files)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(csvFile);
                DateTime lastModify = fi.LastWriteTime;
                DateTime current = System.DateTime.Now;
                TimeSpan t = current - lastModify;
                int days = t.Days;
                if (days > 30)
                {
                    removeFiles.Add(csvFile);
                }
                else if (fi.Length > 150 * 1000)
                {
                    // Files over 150,000 bytes are rewritten in place with only their last 1000
                    // lines.
                    string compression = FileUtil.ReadLastLines(csvFile, 1000);
                    FileUtil.WriteTextFile(csvFile, compression);
                }
            }
            foreach (string removeFile in removeFiles)
            {
                File.Delete(removeFile);
            }

            // 若存在日志文件则将其内容转入备份文件
            if (File.Exists(IndicatorCalculator.LogFile))
            {
                // A blank line separates this run's log from earlier ones in the backup, and the
                // log is then emptied so the new run starts with an empty file.
                FileUtil.AppendLine(IndicatorCalculator.LogBackupFile, " ");
                FileUtil.CopyLinesToFile(IndicatorCalculator.LogFile, IndicatorCalculator.LogBackupFile);
                FileUtil.ClearTextFile(IndicatorCalculator.LogFile);
            }

            if (File.Exists(IndicatorCalculator.LogBackupFile))
            {
                FileInfo fi = new FileInfo(IndicatorCalculator.LogBackupFile);
                // A backup over 1,024,000 bytes brings up the backupClear warning, unless a
                // warning form is already open; WarnForm holds one warning form for every kind of
                // warning.
                if (fi.Length > 1024 * 1000)
                {
                    if (IndicatorCalculator.WarnForm == null)
                    {
                        IndicatorCalculator.WarnForm = new FormWarn("backupClear");
                        IndicatorCalculator.WarnForm.Show();
                    }
                }
            }

            // The permitted product and instrument lists are read one per line in gb2312 with
            // blank lines removed; missing files and the directory are created empty so later
            // reads find them.
            if (Directory.Exists(IndicatorCalculator.IniDir))
            {
                if (File.Exists(IndicatorCalculator.LegalProductsFile))
                {
                    string[] lines = File.ReadAllLines(IndicatorCalculator.LegalProductsFile, Encoding.GetEncoding("gb2312"));
                    if (lines != null && lines.Length > 0)
                    {
                        IndicatorCalculator.LegalProductIds = lines.ToList();
                        // Remove drops only one match per call, so the loop repeats until no empty
                        // line is left.
                        while (IndicatorCalculator.LegalProductIds.Contains(""))
                        {
                            IndicatorCalculator.LegalProductIds.Remove("");
                        }
                    }
                }
                else
                {
                    // File.Create returns an open stream, which is closed at once so later reads
                    // and writes can open the file.
                    File.Create(IndicatorCalculator.LegalProductsFile).Close();
                }
                if (File.Exists(IndicatorCalculator.LegalInstrumentsFile))
                {
                    string[] lines = File.ReadAllLines(IndicatorCalculator.LegalInstrumentsFile, Encoding.GetEncoding("gb2312"));
                    if (lines != null && lines.Length > 0)
                    {
                        IndicatorCalculator.ActiveMainContracts = lines.ToList();
                        while (IndicatorCalculator.ActiveMainContracts.Contains(""))
                        {
                            IndicatorCalculator.ActiveMainContracts.Remove("");
                        }
                    }
                }
                else
                {
                    File.Create(IndicatorCalculator.LegalInstrumentsFile).Close();
                }
            }
            else
            {
                Directory.CreateDirectory(IndicatorCalculator.IniDir);
                File.Create(IndicatorCalculator.LegalProductsFile).Close();
                File.Create(IndicatorCalculator.LegalInstrumentsFile).Close();
            }

            // RetryCount and PageIndex come from NumberHelper; RetryCount is compared below with
            // the values stored under FLD and LLD.
            IndicatorCalculator.RetryCount = NumberHelper.GetErrorCode();
            IndicatorCalculator.PageIndex = (int)Math.Floor(NumberHelper.ReadDefaultValue());

            string desertStr;
            // FLD in the Info section of AppIniFile; a value that does not parse is caught and
            // left at 0.
            desertStr = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Info", "FLD");
            int desertint = 0;
            if (!String.IsNullOrEmpty(desertStr))
            {
                try { desertint = Int32.Parse(desertStr); }
                catch { }
            }

            // A positive FLD that also passes GetSign is kept as TradeCount; otherwise TradeCount
            // falls back to RetryCount and that value is written back, so the next start reads it.
            if (desertint > 0 && NumberHelper.GetSign(desertint) == 1)
            {
                IndicatorCalculator.TradeCount = desertint;
            }
            else
            {
                IndicatorCalculator.TradeCount = IndicatorCalculator.RetryCount;
                FileUtil.WriteIniValue(IndicatorCalculator.AppIniFile, "Info", "FLD", IndicatorCalculator.TradeCount.ToString());
            }

            desertStr = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Info", "LLD");
            desertint = 0;
            if (!String.IsNullOrEmpty(desertStr))
            {
                try { desertint = Int32.Parse(desertStr); }
                catch { }
            }

            bool callHelpUrl = false;
            // The help file is fetched again when RetryCount differs from the stored LLD, in which
            // case LLD is updated and the old copy deleted, or when no copy exists; otherwise the
            // cached copy is marked ready for tm_Tick.
            if (IndicatorCalculator.RetryCount != desertint)
            {
                FileUtil.WriteIniValue(IndicatorCalculator.AppIniFile, "Info", "LLD", IndicatorCalculator.RetryCount.ToString());
                if (File.Exists(IndicatorCalculator.InterestRateFile))
                {
                    File.Delete(IndicatorCalculator.InterestRateFile);
                }
                callHelpUrl = true;
            }
            else
            {
                if (File.Exists(IndicatorCalculator.InterestRateFile))
                {
                    helpFileReady = true;
                }
                else
                {
                    callHelpUrl = true;
                }
            }
            if (callHelpUrl)
            {
                // The download runs on its own thread so the form and its intro animation keep
                // running; the thread reports back only through helpFileReady.
                checkHelpWeb = new Thread(this.checkCtpsampletext);
                checkHelpWeb.Start();
            }
            FormLogin.setHolidays();

            // Connection and login settings start empty for this run.
            IndicatorCalculator.MarketFrontAddress = string.Empty;
            IndicatorCalculator.TradeFrontAddress = string.Empty;
            IndicatorCalculator.BrokerId = string.Empty;
            IndicatorCalculator.UserId = string.Empty;
            IndicatorCalculator.LoginPassword = string.Empty;

            // 将Instruments节点的内容转换为字典值
            if (IndicatorCalculator.ActiveMainContracts.Count > 0)
            {
                // Only contracts with a non-empty value in the Instruments section of
                // InsPrdIniFile get an entry in InstrumentNames, keyed by contract id.
                foreach (string id in IndicatorCalculator.ActiveMainContracts)
                {
                    string timeRangeStr = FileUtil.ReadIniValue(IndicatorCalculator.InsPrdIniFile, "Instruments", id);
                    if (!String.IsNullOrEmpty(timeRangeStr))
                    {
                        IndicatorCalculator.InstrumentNames.Add(id, timeRangeStr);
                    }
                }
            }

            IndicatorCalculator.LogOrder("程序启动 -------------------");
            // Product slots 0 to 2 of ProductInfoFile: a product already taken by an earlier slot
            // is blanked in the file, so each product is set up for one slot only, and the others
            // are registered in PlannedCodes and initialised for their slot index.
            for (int i = 0; i < 3; i++)
            {
                string t = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "ProductID");
                if (!String.IsNullOrEmpty(t))
                {
                    IndicatorCalculator.LogState("setPath[" + i.ToString() + "] 品种" + t);
                    if (IndicatorCalculator.PlannedCodes.Contains(t))
                    {
                        IndicatorCalculator.LogState("因重名，改为String.Empty");
                        FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "ProductID", String.Empty);
                    }
                    else
                    {
                        IndicatorCalculator.PlannedCodes.Add(t);
                        TreatVars.initializeVars(t);
                        TreatVars.assignVars(t, i, true);
                    }
                }
            }

            // Layout reads the panel size, so it must follow InitializeComponent; topMargin
            // reserves the top fifth for the header rows and the intro, and bottomMargin leaves 20
            // pixels under the bars.
            FormWidth = panel.Width;
            FormHeight = panel.Height;
            topMargin = FormHeight * 2 / 10;
            chartWidth = FormWidth - leftMargin - rightMargin;
            chartHeight = FormHeight - topMargin - bottomMargin;

            // The three timers are created stopped: tm and tm2 start at the end of the
            // constructor, and tm3 is started later by tm2_Tick.
            tm = new System.Windows.Forms.Timer();
            tm.Interval = 1000;
            tm.Tick += new EventHandler(tm_Tick);
            tm.Stop();

            tm2 = new System.Windows.Forms.Timer();
            tm2.Interval = 250;
            tm2.Tick += new EventHandler(tm2_Tick);
            tm2.Stop();

            tm3 = new System.Windows.Forms.Timer();
            tm3.Interval = 25;
            tm3.Tick += new EventHandler(tm3_Tick);
            tm3.Stop();

            // Must run after chartWidth is known and before barCount is compared with visibleBars.
            calcBarSpacing();

            // Seeds a random number of historical bars between 5 and 10; with 22 slots on the
            // default panel, firstVisible normally stays 0.
            barCount = NumberHelper.RandomBetween(5, 10);
            if (barCount > visibleBars)
            {
                firstVisible = barCount - visibleBars;
            }
            // Each bar is a 60-step random walk from its open c: np is the running offset, clamped
            // so c + np stays within floorPrice and ceilingPrice, while qr and st record its
            // highest and lowest values; since both start at 0, high >= open >= low, and each
            // close becomes the next open.
            int c = startPrice;
            for (int i = 0; i < barCount; i++)
            {
                int np = 0;
                int qr = 0;
                int st = 0;
                for (int j = 0; j < ticksPerBar; j++)
                {
                    np = np + NumberHelper.RandomBetween(-1, 1);
                    if (c + np > ceilingPrice)
                    {
                        np = ceilingPrice - c;
                    }
                    else if (c + np < floorPrice)
                    {
                        np = floorPrice - c;
                    }
                    if (np > qr)
                    {
                        qr = np;
                    }
                    if (np < st)
                    {
                        st = np;
                    }
                }
                // Example: for an open of 5000 whose walk peaks at +4, bottoms at -3 and ends at
                // +1, the bar is O 5000, H 5004, L 4997, C 5001.
                int H = c + qr;
                int L = c + st;
                int C = c + np;
                SampleBar s = new SampleBar();
                s.OpenPrice = c;
                s.HighPrice = H;
                s.LowPrice = L;
                s.ClosePrice = C;
                SampleBars.Add(s);
                c = C;
            }
            // The price range and scale must be set before any priceToY call below.
            updatePriceRange();
            // Slot of the newest bar, placed by its index after firstVisible, with y at its open;
            // the flying bar starts from here.
            lastBarX = leftMargin + (barCount - 1 - firstVisible) * barSpacing;
            flyX = lastBarX;
            lastOpenY = priceToY(SampleBars.Last().OpenPrice);
            flyY = lastOpenY; // 双精度
            // The highlight starts on the bar before the newest, the rightmost historical bar.
            highlightIndex = barCount - 2;
            // The first frame is drawn at once; from here tm handles the buttons, and tm2 handles
            // the intro and the price simulation.
            drawChart();
            tm.Start();
            tm2.Start();
        }

        /// <summary>
        /// Background thread body: sends the first-launch record, then downloads the help text into
        /// InterestRateFile. Both run inside the try, so an exception from either ends the attempt,
        /// and in every case helpFileReady is set so tm_Tick goes on with whatever file exists.
        /// </summary>
        private void checkCtpsampletext()
        {
            try
            {
                recordFirstLaunch();
                WebClient myWebClient = new WebClient();
                string myUrl = "http://www.samplehost.example/lesson/download/ctpsampletext.txt";
                myWebClient.DownloadFile(myUrl, IndicatorCalculator.InterestRateFile);
                helpFileReady = true;
            }
            catch
            {
                helpFileReady = true;
            }
        }

        /// <summary>
        /// Spacing is barWidth plus 40%, rounded up: 16 * 1.4 = 22.4 gives 23 pixels, so a
        /// 508-pixel chart holds 508 / 23 = 22 bars; the count is never allowed below 2.
        /// </summary>
        private void calcBarSpacing()
        {
            barSpacing = (int)Math.Ceiling(barWidth * 1.4);
            visibleBars = chartWidth / barSpacing;
            if (visibleBars < 2)
            {
                visibleBars = 2;
            }
        }

        /// <summary>
        /// Rescans the visible bars for the highest high and the lowest low, then recomputes the
        /// scale; both extremes are reset first, so bars that have scrolled off no longer count.
        /// </summary>
        private void updatePriceRange()
        {
            maxPrice = 0;
            minPrice = 1000000;
            for (int i = firstVisible; i < barCount; i++)
            {
                int t = SampleBars[i].HighPrice;
                if (t > maxPrice)
                {
                    maxPrice = t;
                }
                t = SampleBars[i].LowPrice;
                if (t < minPrice)
                {
                    minPrice = t;
                }
            }
            updateScale();
        }

        /// <summary>
        /// Maps the price range onto chartHeight pixels: a range of 71 on a 355-pixel chart gives 5
        /// pixels per price unit. A zero range counts as 1 to avoid dividing by zero, and a
        /// negative range, left when no bars are visible, keeps the previous scale.
        /// </summary>
        private void updateScale()
        {
            int c = maxPrice - minPrice;
            if (c >= 0)
            {
                if (c == 0)
                {
                    c = 1;
                }
                scaleY = chartHeight / (double)c;
            }
        }

        /// <summary>
        /// Screen y grows downward, so maxPrice sits at topMargin and lower prices sit further
        /// down: with maxPrice 5040 and scaleY 5, price 5030 maps to topMargin + 50.
        /// </summary>
        private int priceToY(double p)
        {
            return topMargin + (int)(scaleY * (maxPrice - p));
        }

        /// <summary>
        /// Same scale as priceToY, but measured from the flying bar's open y instead of the fixed
        /// chart: a price 4 above the newest open, at scale 5, lands 20 pixels above flyY.
        /// </summary>
        private int priceToFlyY(int p)
        {
            int w = SampleBars[SampleBars.Count - 1].OpenPrice - p;
            int z = (int)(scaleY * w);
            return (int)(flyY + z);
        }

        /// <summary>
        /// Renders the whole panel into a new bitmap: the intro logo and slogan, the visible bars
        /// with the newest possibly flying and its ghost in the slot, the caption, the take-profit
        /// note, the position, stop and order lines, and three header rows of statistics. It then
        /// swaps the bitmap into the PictureBox.
        /// </summary>
        private void drawChart()
        {
            Bitmap bmp = new Bitmap(FormWidth, FormHeight);
            Graphics g = Graphics.FromImage(bmp);
            // Only the header band is filled explicitly; the rest of a new Bitmap starts
            // transparent and shows the PictureBox's black background.
            g.FillRectangle(new SolidBrush(panel.BackColor), 0, 0, FormWidth, topMargin);

            // The logo is drawn while logoFade is nonzero, under a black rectangle whose alpha is
            // logoAlpha, so 255 hides it and lower values reveal it; a missing image file just
            // skips it.
            if (logoFade != 0)
            {
                try
                {
                    g.DrawImage(Image.FromFile(IndicatorCalculator.BaseDir + "img\\img1.png"), 343, 178, 138, 58);
                    SolidBrush sb = new SolidBrush(Color.FromArgb(logoAlpha, 0, 0, 0));
                    g.FillRectangle(sb, 343, 178, 138, 58);
                }
                catch
                {

                }
            }

            // Both slogan texts use sloganAlpha, so they fade out together; empty strings are not
            // drawn.
            if (sloganAlpha > 0)
            {
                if (!string.IsNullOrEmpty(sloganText))
                {
                    Font f = new Font("黑体", 12);
                    SolidBrush sb = new SolidBrush(Color.FromArgb(sloganAlpha, 160, 160, 160));
                    PointF pf = new PointF(346, 250);
                    g.DrawString(sloganText, f, sb, pf);
                }
                if (!string.IsNullOrEmpty(ctpText))
                {
                    Font f = new Font("Arial", 16);
                    SolidBrush sb = new SolidBrush(Color.FromArgb(sloganAlpha, 255, 255, 255));
                    PointF pf = new PointF(425, 247);
                    g.DrawString(ctpText, f, sb, pf);
                }
            }

            // Historical bars, and the newest bar during its first 80 frames, are placed in their
            // slots; after that the newest bar is drawn at the flying position while a ghost copy
            // stays in its slot.
            for (int i = firstVisible; i < barCount; i++)
            {
                int ghostX = -1;
                int ghostOpenY = -1;
                int ghostHighY = -1;
                int ghostLowY = -1;
                int ghostCloseY = -1;
                SampleBar s = SampleBars[i];
                int x0;
                int openY;
                int highY;
                int lowY;
                int closeY;
                if (animFrame < 80 || i < barCount - 1)
                {
                    x0 = leftMargin + (i - firstVisible) * barSpacing;
                    openY = priceToY(s.OpenPrice);
                    highY = priceToY(s.HighPrice);
                    lowY = priceToY(s.LowPrice);
                    closeY = priceToY(s.ClosePrice);
                }
                else
                {
                    // Flying bar: its open is at flyY and its high, low and close are offset from
                    // it at the same scale, so it keeps its shape wherever it flies.
                    x0 = (int)flyX;
                    openY = (int)flyY;
                    highY = priceToFlyY(s.HighPrice);
                    lowY = priceToFlyY(s.LowPrice);
                    closeY = priceToFlyY(s.ClosePrice);
                    ghostX = leftMargin + (i - firstVisible) * barSpacing;
                    ghostOpenY = priceToY(s.OpenPrice);
                    ghostHighY = priceToY(s.HighPrice);
                    ghostLowY = priceToY(s.LowPrice);
                    ghostCloseY = priceToY(s.ClosePrice);
                }
                Color co;
                // Historical bars dim by 1 / cube root(distance + 1) from highlightIndex: the
                // highlighted bar keeps (100, 100, 120), and one 7 bars away gets half, (50, 50,
                // 60).
                if (i < barCount - 1)
                {
                    int r = historyColor.R;
                    int rr = historyColor.G;
                    int rrr = historyColor.B;
                    double p = 1 / (double)3;
                    double q = 1 / Math.Pow(Math.Abs(i - highlightIndex) + 1, p);
                    r = (int)(q * r);
                    rr = (int)(q * rr);
                    rrr = (int)(q * rrr);
                    co = Color.FromArgb(r, rr, rrr);
                }
                else
                {
                    co = currentColor;
                }

                // Screen y is inverted, so closeY < openY means the close is above the open:
                // rising bars are outlined, falling bars filled, and unchanged bars drawn as a
                // flat line.
                string barStyle;
                if (closeY < openY)
                {
                    barStyle = "Stroke";
                }
                else if (closeY > openY)
                {
                    barStyle = "Fill";
                }
                else
                {
                    barStyle = "Line";
                }

                // Ghost in the slot while the bar flies: its alpha is 80, or 120 when the newest
                // bar is red (rising); as currentAlpha fades it takes 255 - currentAlpha when that
                // is larger, so it turns solid as the flying bar vanishes, e.g. currentAlpha 100
                // gives a ghost alpha of 155.
                if (ghostX >= 0)
                {
                    int Alp = 80;
                    Color cPrev;
                    if (currentColor.R == 255)
                    {
                        Alp = 120;
                    }
                    if (currentAlpha >= 255)
                    {
                        cPrev = Color.FromArgb(Alp, currentColor.R, currentColor.G, currentColor.B);
                    }
                    else
                    {
                        cPrev = Color.FromArgb(NumberHelper.Max(Alp, 255 - currentAlpha), currentColor.R, currentColor.G, currentColor.B);
                    }
                    {
                        int bodyTop = IndicatorCalculator.Min(ghostOpenY, ghostCloseY);
                        int bodyBottom = NumberHelper.Max(ghostOpenY, ghostCloseY);
                        Pen p = new Pen(cPrev);
                        SolidBrush brush = new SolidBrush(cPrev);
                        g.DrawLine(p, ghostX + barWidth / 2, ghostHighY, ghostX + barWidth / 2, bodyTop);
                        if (barStyle.Equals("Stroke"))
                        {
                            g.DrawRectangle(p, ghostX, bodyTop, barWidth, bodyBottom - bodyTop);
                        }
                        else if (barStyle.Equals("Fill"))
                        {
                            g.FillRectangle(brush, ghostX, bodyTop, barWidth, bodyBottom - bodyTop);
                        }
                        else if (barStyle.Equals("Line"))
                        {
                            g.DrawLine(p, ghostX, ghostOpenY, ghostX + barWidth, ghostOpenY);
                        }
                        g.DrawLine(p, ghostX + barWidth / 2, bodyBottom, ghostX + barWidth / 2, ghostLowY);
                        // Caption beside the flying bar: captionMode picks a sequence and
                        // animFrame picks the step, so the text grows word by word as frames pass
                        // and then clears; positions follow the flying bar's x and high, clamped
                        // so the text never goes above the panel top.
                        Font f = new Font("Arial", 9);
                        SolidBrush sb = new SolidBrush(currentColor);
                        string text;
                        PointF pf;
                        if (captionMode == 0)
                        {
                            if (animFrame < 100)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                text = "让";
                            }
                            else if (animFrame < 115)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                text = "让K";
                            }
                            else if (animFrame < 130)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                text = "让K线";
                            }
                            else if (animFrame < 150)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                text = "";
                            }
                            else if (animFrame < 165)
                            {
                                pf = new PointF(x0 - 75, NumberHelper.Max(0, highY));
                                text = "再";
                            }
                            else if (animFrame < 180)
                            {
                                pf = new PointF(x0 - 75, NumberHelper.Max(0, highY));
                                text = "再飞";
                            }
                            else if (animFrame < 195)
                            {
                                pf = new PointF(x0 - 75, NumberHelper.Max(0, highY));
                                text = "再飞一";
                            }
                            else if (animFrame < 230)
                            {
                                pf = new PointF(x0 - 75, NumberHelper.Max(0, highY));
                                text = "再飞一会儿";
                            }
                            else
                            {
                                pf = new PointF(x0 - 75, NumberHelper.Max(0, highY));
                                text = "";
                            }
                        }
                        else if (captionMode == 2)
                        {
                            if (animFrame < 100)
                            {
                                pf = new PointF(x0 - 60, NumberHelper.Max(0, highY));
                                text = "Yes,";
                            }
                            else if (animFrame < 115)
                            {
                                pf = new PointF(x0 - 60, NumberHelper.Max(0, highY));
                                text = "Yes, I";
                            }
                            else if (animFrame < 130)
                            {
                                pf = new PointF(x0 - 60, NumberHelper.Max(0, highY));
                                text = "Yes, I am";
                            }
                            else if (animFrame < 150)
                            {
                                pf = new PointF(x0 - 60, NumberHelper.Max(0, highY));
                                text = "";
                            }
                            else if (animFrame < 165)
                            {
                                pf = new PointF(x0 + barSpacing, NumberHelper.Max(0, highY));
                                text = "your";
                            }
                            else if (animFrame < 225)
                            {
                                pf = new PointF(x0 + barSpacing, NumberHelper.Max(0, highY));
                                text = "your bar";
                            }
                            else
                            {
                                pf = new PointF(x0 + barSpacing, NumberHelper.Max(0, highY));
                                text = "";
                            }
                        }
                        else if (captionMode == 1 || captionMode == 3)
                        {
                            if (animFrame < 100)
                            {
                                pf = new PointF(x0 - 50, NumberHelper.Max(0, highY));
                                text = "Yes,";
                            }
                            else if (animFrame < 115)
                            {
                                pf = new PointF(x0 - 50, NumberHelper.Max(0, highY));
                                text = "Yes, I";
                            }
                            else if (animFrame < 130)
                            {
                                pf = new PointF(x0 - 70, NumberHelper.Max(0, highY));
                                text = "come";
                            }
                            else if (animFrame < 155)
                            {
                                pf = new PointF(x0 - 70, NumberHelper.Max(0, highY));
                                text = "come from";
                            }
                            else if (animFrame < 240)
                            {
                                pf = new PointF(x0 - 40, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 11);
                                text = "CTP";
                            }
                            else
                            {
                                pf = new PointF(x0 - 40, NumberHelper.Max(0, highY));
                                text = "";
                            }
                        }
                        else if (captionMode == 5)
                        {
                            if (animFrame < 100)
                            {
                                pf = new PointF(x0 - 60, NumberHelper.Max(0, highY));
                                text = "E";
                            }
                            else if (animFrame < 115)
                            {
                                pf = new PointF(x0 - 60, NumberHelper.Max(0, highY));
                                text = "E =";
                            }
                            else if (animFrame < 130)
                            {
                                pf = new PointF(x0 - 60, NumberHelper.Max(0, highY));
                                text = "E = m";
                            }
                            else if (animFrame < 155)
                            {
                                pf = new PointF(x0 - 60, NumberHelper.Max(0, highY));
                                text = "E = mC2";
                            }
                            else if (animFrame < 220)
                            {
                                pf = new PointF(x0 - 100, NumberHelper.Max(0, highY));
                                text = "just kidding (^_^)";
                            }
                            else
                            {
                                pf = new PointF(x0 - 100, NumberHelper.Max(0, highY));
                                text = "";
                            }
                        }
                        else if (captionMode == 6 || captionMode == 8)
                        {
                            if (animFrame < 100)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 10);
                                text = "It";
                            }
                            else if (animFrame < 115)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 10);
                                text = "It 's";
                            }
                            else if (animFrame < 130)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 10);
                                text = "It 's a";
                            }
                            else if (animFrame < 145)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 10);
                                text = "";
                            }
                            else if (animFrame < 240)
                            {
                                pf = new PointF(x0 - 55, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 11);
                                text = "Dream";
                            }
                            else
                            {
                                pf = new PointF(x0 - 55, NumberHelper.Max(0, highY));
                                text = "";
                            }
                        }
                        else if (captionMode == 7 || captionMode == 9)
                        {
                            if (animFrame < 100)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 10);
                                text = "It";
                            }
                            else if (animFrame < 115)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 10);
                                text = "It 's";
                            }
                            else if (animFrame < 130)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 10);
                                text = "It 's a";
                            }
                            else if (animFrame < 145)
                            {
                                pf = new PointF(x0 - 45, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 10);
                                text = "";
                            }
                            else if (animFrame < 240)
                            {
                                pf = new PointF(x0 - 50, NumberHelper.Max(0, highY));
                                f = new Font("Arial", 11);
                                text = "Game";
                            }
                            else
                            {
                                pf = new PointF(x0 - 50, NumberHelper.Max(0, highY));
                                text = "";
                            }
                        }
                        else
                        {
                            // Any captionMode not matched above, including the initial 4, steps
                            // through the newest bar's O, H, L and C values, each placed at the
                            // height of that price.
                            if (animFrame < 100)
                            {
                                pf = new PointF(x0 - 60, openY);
                                text = "O";
                            }
                            else if (animFrame < 120)
                            {
                                pf = new PointF(x0 - 60, openY);
                                text = "O =";
                            }
                            else if (animFrame < 160)
                            {
                                pf = new PointF(x0 - 60, openY);
                                text = "O = " + SampleBars[i].OpenPrice.ToString();
                            }
                            else if (animFrame < 210)
                            {
                                pf = new PointF(x0 + barSpacing, highY);
                                text = "H = " + SampleBars[i].HighPrice.ToString();
                            }
                            else if (animFrame < 265)
                            {
                                pf = new PointF(x0 + barSpacing, lowY);
                                text = "L = " + SampleBars[i].LowPrice.ToString();
                            }
                            else if (animFrame < 280)
                            {
                                pf = new PointF(x0 + barSpacing, closeY);
                                text = "C";
                            }
                            else if (animFrame < 295)
                            {
                                pf = new PointF(x0 + barSpacing, closeY);
                                text = "C =";
                            }
                            else if (animFrame < 400)
                            {
                                pf = new PointF(x0 + barSpacing, closeY);
                                text = "C = " + SampleBars[i].ClosePrice.ToString();
                            }
                            else
                            {
                                pf = new PointF(x0 + barSpacing, closeY);
                                text = "";
                            }
                        }

                        // The exponent is drawn as a smaller 7-point 2, just after the measured
                        // width of the base text.
                        if (text.Equals("E = mC2"))
                        {
                            g.DrawString("E = mC", f, sb, pf);
                            pf = new PointF(pf.X + (int)g.MeasureString("E = mC", f).Width, pf.Y);
                            f = new Font("Arial", 7);
                            g.DrawString("2", f, sb, pf);
                        }
                        else
                        {
                            g.DrawString(text, f, sb, pf);
                        }
                    }
                }
                {
                    // The bar itself, drawn after its ghost so it stays on top: a wick from the
                    // high to the body top, the body, then a wick from the body bottom to the low,
                    // all centred at barWidth / 2.
                    int bodyTop = IndicatorCalculator.Min(openY, closeY);
                    int bodyBottom = NumberHelper.Max(openY, closeY);
                    Pen p = new Pen(co);
                    SolidBrush brush = new SolidBrush(co);
                    g.DrawLine(p, x0 + barWidth / 2, highY, x0 + barWidth / 2, bodyTop);
                    if (barStyle.Equals("Stroke"))
                    {
                        g.DrawRectangle(p, x0, bodyTop, barWidth, bodyBottom - bodyTop);
                    }
                    else if (barStyle.Equals("Fill"))
                    {
                        g.FillRectangle(brush, x0, bodyTop, barWidth, bodyBottom - bodyTop);
                    }
                    else if (barStyle.Equals("Line"))
                    {
                        g.DrawLine(p, x0, openY, x0 + barWidth, openY);
                    }
                    g.DrawLine(p, x0 + barWidth / 2, bodyBottom, x0 + barWidth / 2, lowY);
                }
            }

            // Take-profit note, right-aligned to the newest slot's x; its y is clamped between
            // topMargin + 18 and FormHeight - 36 so both lines, 18 pixels apart, stay inside the
            // chart.
            if (takeProfitY > 0)
            {
                int B = takeProfitY;
                if (B < topMargin + 18)
                {
                    B = topMargin + 18;
                }
                else if (B > FormHeight - 36)
                {
                    B = FormHeight - 36;
                }
                Font f = new Font("Arial", 9);
                SolidBrush s = new SolidBrush(Color.Red);
                string text = "止盈啦！";
                int x = lastBarX - (int)g.MeasureString(text, f).Width;
                PointF pf = new PointF(x, B - 18);
                g.DrawString(text, f, s, pf);
                text = "哈哈(^_^)";
                pf = new PointF(x, B);
                g.DrawString(text, f, s, pf);
            }

            Font F_ij = new Font("Arial", 9);
            Color c;
            Pen p0;
            int y;
            int lx = lastBarX;
            // The disclaimer lt is appended only to the first label whose line is on screen,
            // tracked by mt, so it appears once.
            string lt = "\u3000这只是动画演示，不是实盘";
            bool mt = false;
            // Position line at avgCost, red for long and cyan for short, dashed with 4 pixels
            // drawn every 8 from leftMargin to the label width or the newest slot, whichever is
            // wider.
            if (position != 0)
            {
                string ciStr = "持仓\u3000Vol = " + position.ToString() + "，Cost = " + NumberHelper.RoundDouble(avgCost, 1).ToString();
                if (position > 0)
                {
                    c = Color.Red;
                }
                else
                {
                    c = Color.Cyan;
                }
                p0 = new Pen(c, 1);
                SolidBrush s0 = new SolidBrush(c);
                y = priceToY(avgCost);
                if (y > topMargin && y < FormHeight)
                {
                    if (!mt)
                    {
                        ciStr = ciStr + lt;
                        mt = true;
                    }
                    SizeF sf = g.MeasureString(ciStr, F_ij);
                    int a1 = (int)sf.Width;
                    int a2 = lx;
                    if (a2 < a1)
                    {
                        a2 = a1;
                    }
                    for (int i = leftMargin; i < a2; i += 8)
                    {
                        g.DrawLine(p0, i, y, i + 4, y);
                    }
                }
                // The clamp keeps the label drawn even when the price is off the chart; the label
                // is then printed 18 pixels above this y.
                if (y <= topMargin)
                {
                    y = topMargin + 1;
                }
                else if (y >= FormHeight)
                {
                    y = FormHeight - 1;
                }
                PointF pf1 = new PointF(leftMargin, y - 18);
                g.DrawString(ciStr, F_ij, s0, pf1);
            }
            // Stop line, in the sell colour for a long and the buy colour otherwise; its dashes
            // run at least 5/12 of the panel width, 220 pixels at 528.
            if (stopPrice > 0)
            {
                string ciStr = "追踪止损\u3000StopPrice = " + stopPrice.ToString();
                if (position > 0)
                {
                    c = IndicatorCalculator.SellColor;
                }
                else
                {
                    c = IndicatorCalculator.BuyColor;
                }
                p0 = new Pen(c, 1);
                SolidBrush s0 = new SolidBrush(c);
                y = priceToY(stopPrice);
                if (y > topMargin && y < FormHeight)
                {
                    if (!mt)
                    {
                        ciStr = ciStr + lt;
                        mt = true;
                    }
                    SizeF sf = g.MeasureString(ciStr, F_ij);
                    int a1 = (int)sf.Width;
                    int a2 = a1;
                    if (a2 < 5 * FormWidth / 12)
                    {
                        a2 = 5 * FormWidth / 12;
                    }
                    for (int i = leftMargin; i < a2; i += 8)
                    {
                        g.DrawLine(p0, i, y, i + 4, y);
                    }
                }
                if (y <= topMargin)
                {
                    y = topMargin + 1;
                }
                else if (y >= FormHeight)
                {
                    y = FormHeight - 1;
                }
                PointF pf1 = new PointF(leftMargin, y - 18);
                g.DrawString(ciStr, F_ij, s0, pf1);
            }

            // One dashed line and one label per pending order; the dashes run as far as the label
            // text is wide, and buys and sells share OrderMarkerColor.
            int D0 = pendingOrders.Count();
            for (int i = 0; i < D0; i++)
            {
                string qStr;
                if (pendingOrders[i].Direction > 0)
                {
                    qStr = "买挂单\u3000Buy";
                }
                else
                {
                    qStr = "卖挂单\u3000Short";
                }
                qStr = qStr + "Order Ref = " + pendingOrders[i].refID.ToString() + "，Price = " + pendingOrders[i].Price.ToString() + "，Lot = " + pendingOrders[i].UnfilledQuantity.ToString();
                c = IndicatorCalculator.OrderMarkerColor;
                p0 = new Pen(c, 1);
                SolidBrush s0 = new SolidBrush(c);
                y = priceToY(pendingOrders[i].Price);
                if (y > topMargin && y < FormHeight)
                {
                    if (!mt)
                    {
                        qStr = qStr + lt;
                        mt = true;
                    }
                    int s = (int)g.MeasureString(qStr, F_ij).Width;
                    for (int i2 = leftMargin; i2 < s; i2 += 8)
                    {
                        g.DrawLine(p0, i2, y, i2 + 4, y);
                    }
                }
                if (y <= topMargin)
                {
                    y = topMargin + 1;
                }
                else if (y >= FormHeight)
                {
                    y = FormHeight - 1;
                }
                PointF cf1 = new PointF(leftMargin, y - 18);
                g.DrawString(qStr, F_ij, s0, cf1);
            }

            // Header row 1 shows the newest bar's OHLC, the fixed Interval text and tickCount;
            // each item starts 10 pixels after the measured width of the previous one, alternating
            // between two greys.
            Font f1 = new Font("Arial", 9);
            SolidBrush sb1 = new SolidBrush(Color.FromArgb(160, 160, 160));
            int h = leftMargin;
            PointF pos = new PointF(h, 10);
            string text1 = "Open：" + SampleBars.Last().OpenPrice.ToString();
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 10);
            sb1 = new SolidBrush(Color.FromArgb(120, 120, 120));
            text1 = "High：" + SampleBars.Last().HighPrice.ToString();
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 10);
            sb1 = new SolidBrush(Color.FromArgb(160, 160, 160));
            text1 = "Low：" + SampleBars.Last().LowPrice.ToString();
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 10);
            sb1 = new SolidBrush(Color.FromArgb(120, 120, 120));
            text1 = "Close：" + SampleBars.Last().ClosePrice.ToString();
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 10);
            sb1 = new SolidBrush(Color.FromArgb(160, 160, 160));
            text1 = "Interval：30s";
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 10);
            sb1 = new SolidBrush(Color.FromArgb(120, 120, 120));
            text1 = "Ticks：" + tickCount.ToString();
            g.DrawString(text1, f1, sb1, pos);

            h = leftMargin;
            pos = new PointF(h, 28);
            sb1 = new SolidBrush(Color.FromArgb(160, 160, 160));
            // Win rate is counted by lots with integer division: 3 winning and 2 losing lots give
            // 100 * 3 / 5 = 60%.
            if (winLots + lossLots > 0)
            {
                text1 = "胜率：" + (100 * winLots / (winLots + lossLots)).ToString() + "%";
            }
            else
            {
                text1 = "胜率：未知";
            }
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 28);
            // Payoff ratio is the average win per lot over the average loss per lot, rounded to
            // one decimal, e.g. 600 over 3 lots against 300 over 2 lots gives 200 / 150 = 1.3; it
            // needs at least one lot of each.
            if (winLots > 0 && lossLots > 0)
            {
                text1 = "盈亏比：" + NumberHelper.RoundDouble(((double)winAmount / winLots) / ((double)lossAmount / lossLots), 1).ToString();
            }
            else
            {
                text1 = "盈亏比：未知";
            }
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 28);

            text1 = "最大利润：" + maxProfit.ToString();
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 28);

            text1 = "最大回撤：" + maxDrawdown.ToString();
            g.DrawString(text1, f1, sb1, pos);

            // Row 3: total closed lots, realised profit (orange when not negative) and open profit
            // (red only when above zero).
            h = leftMargin;
            pos = new PointF(h, 46);
            sb1 = new SolidBrush(Color.FromArgb(255, 255, 0));
            text1 = "DealLots：" + (winLots + lossLots).ToString();
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 46);
            if (closeProfit >= 0)
            {
                sb1 = new SolidBrush(Color.Orange);
            }
            else
            {
                sb1 = new SolidBrush(Color.DeepSkyBlue);
            }
            text1 = "CloseProfit：" + closeProfit.ToString();
            g.DrawString(text1, f1, sb1, pos);
            h = h + (int)g.MeasureString(text1, f1).Width + 10;
            pos = new PointF(h, 46);
            if (floatProfit > 0)
            {
                sb1 = new SolidBrush(Color.FromArgb(255, 0, 0));
            }
            else
            {
                sb1 = new SolidBrush(Color.DeepSkyBlue);
            }
            text1 = "FloatProfit：" + floatProfit.ToString();
            g.DrawString(text1, f1, sb1, pos);

            // The old image is disposed only after the PictureBox holds the new one, so the
            // control never refers to a disposed bitmap.
            Image oldImage = panel.Image;
            panel.Image = bmp;
            if (oldImage != null)
            {
                oldImage.Dispose();
            }
            g.Dispose();
        }

        /// <summary>
        /// Polled once per second until the help file is ready or five ticks have passed; either
        /// way the start buttons end up enabled and tm stops.
        /// </summary>
        private void tm_Tick(object sender, EventArgs e)
        {
            waitTicks = waitTicks + 1;
            if (helpFileReady)
            {
                tm.Stop();
                // Up to 10 attempts, 100 ms apart, to read the file on the UI thread; an attempt
                // counts as done once the file has at least one line, and an exception just moves
                // on to the next attempt.
                for (int i = 0; i < 10; i++)
                {
                    bool hh = false;
                    try
                    {
                        if (File.Exists(IndicatorCalculator.InterestRateFile))
                        {
                            string host1 = string.Empty;
                            string host2 = string.Empty;
                            string[] lines = File.ReadAllLines(IndicatorCalculator.InterestRateFile, Encoding.GetEncoding("gb2312"));
                            if (lines != null && lines.Length > 0)
                            {
                                hh = true;
                                // The first line carries the filters; later lines are searched for
                                // the readWebForbidden@ prefix, and the first match supplies
                                // host2.
                                host1 = lines[0];
                                int N = lines.Length;
                                for (int j = 1; j < N; j++)
                                {
                                    string vq = lines[j];
                                    if (vq.Contains("readWebForbidden@"))
                                    {
                                        host2 = vq.Replace("readWebForbidden@", string.Empty);
                                        break;
                                    }
                                }
                            }
                            // IsDataServerPaused is set only for the text true in any letter case;
                            // otherwise it is cleared, including when no such line exists.
                            if (!string.IsNullOrEmpty(host2) && host2.ToLower().Equals("true"))
                            {
                                IndicatorCalculator.IsDataServerPaused = true;
                            }
                            else
                            {
                                IndicatorCalculator.IsDataServerPaused = false;
                            }

                            if (!String.IsNullOrEmpty(host1))
                            {
                                string[] pieces0;
                                // Only the part before the first # counts, and it is split at
                                // commas: a first line A,B#C gives ProductCodeFilter A, shown on
                                // labelWarn unless it is the word empty, and AccountFilter B,
                                // where empty means none.
                                if (host1.Contains("#"))
                                {
                                    pieces0 = host1.Split('#');
                                }
                                else
                                {
                                    pieces0 = new string[] { host1 };
                                }
                                string helpNumStr = pieces0[0];
                                string[] pieces;
                                if (helpNumStr.Contains(","))
                                {
                                    pieces = helpNumStr.Split(',');
                                }
                                else
                                {
                                    pieces = new string[] { helpNumStr };
                                }
                                IndicatorCalculator.ProductCodeFilter = pieces[0];
                                if (!IndicatorCalculator.ProductCodeFilter.Equals("empty"))
                                {
                                    labelWarn.Text = IndicatorCalculator.ProductCodeFilter;
                                }
                                if (pieces.Length > 1)
                                {
                                    IndicatorCalculator.AccountFilter = pieces[1];
                                    if (IndicatorCalculator.AccountFilter.Equals("empty"))
                                    {
                                        IndicatorCalculator.AccountFilter = String.Empty;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                    if (hh)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                // The buttons start disabled in InitializeComponent, so this is where the user can
                // first go on; labelWarn's startup text is replaced only if no filter text has
                // overwritten it.
                btnStartSimple.Enabled = true;
                btnStartK.Enabled = true;
                if (labelWarn.Text.Contains("稍候"))
                {
                    labelWarn.Text = "Welcome to CTP world !";
                }
            }
            else
            {
                // Without the file after five ticks the buttons are enabled anyway, and the
                // filters are not read.
                if (waitTicks >= 5)
                {
                    tm.Stop();
                    btnStartSimple.Enabled = true;
                    btnStartK.Enabled = true;
                    if (labelWarn.Text.Contains("稍候"))
                    {
                        labelWarn.Text = "Welcome to CTP world !";
                    }
                }
            }
        }

        /// <summary>
        /// Everything on the 250 ms clock: the intro fade, then per tick either a new bar, when
        /// tickCount passes ticksPerBar, or one price move followed by stops, fills, profit
        /// statistics, colour, scale, take-profit, order chasing and random orders.
        /// </summary>
        private void tm2_Tick(object sender, EventArgs e)
        {
            tickCount++;
            if (introTicks < 1000)
            {
                introTicks++;
            }
            // Logo reveal from introTicks 6: the overlay drops 45 per tick, 255, 210, and so on
            // down to -15, then steps back to 30 with logoFade +1. From there it rises by a step
            // that grows 1 per tick and jumps to 30 once above 18; past 255 it is capped and
            // logoFade set to 0, which stops the logo drawing.
            if (logoFade != 0 && introTicks >= 6)
            {
                logoAlpha += logoFade;
                if (logoFade > 0 && logoFade < 30)
                {
                    logoFade++;
                    if (logoFade > 18)
                    {
                        logoFade = 30;
                    }
                }
                if (logoAlpha < 0)
                {
                    logoAlpha -= logoFade;
                    logoFade = 1;
                }
                else if (logoAlpha > 255)
                {
                    logoAlpha = 255;
                    logoFade = 0;
                }
            }
            // The slogan is typed one character per tick from introTicks 12 and the second text
            // from 17 to 19; from 26 sloganAlpha drops 30 per tick, 255 down to 15, then clamps to
            // 0, which shuts this block off for good.
            if (sloganAlpha > 0 && introTicks >= 12)
            {
                if (introTicks < 13)
                {
                    sloganText = "带";
                }
                else if (introTicks < 14)
                {
                    sloganText = "带你";
                }
                else if (introTicks < 15)
                {
                    sloganText = "带你玩";
                }
                else
                {
                    sloganText = "带你玩转";
                    if (introTicks >= 17)
                    {
                        if (introTicks < 18)
                        {
                            ctpText = "C";
                        }
                        else if (introTicks < 19)
                        {
                            ctpText = "CT";
                        }
                        else
                        {
                            ctpText = "CTP";
                        }
                    }
                }
                if (introTicks >= 26 && sloganAlpha > 0)
                {
                    sloganAlpha = sloganAlpha + sloganFade;
                    if (sloganAlpha < 0)
                    {
                        sloganAlpha = 0;
                    }
                }
            }

            // New bar: tm3 is stopped so the old flight cannot move the new bar, the bar opens
            // flat at the previous close, the window scrolls once there are more bars than slots,
            // and all flight state is reset before tm3 restarts at frame 0.
            if (tickCount > ticksPerBar)
            {
                tm3.Stop();
                tickCount = 1;
                SampleBar s = new SampleBar();
                if (barCount > 0)
                {
                    s.OpenPrice = SampleBars.Last().ClosePrice;
                }
                else
                {
                    s.OpenPrice = startPrice;
                }
                s.HighPrice = s.OpenPrice;
                s.LowPrice = s.OpenPrice;
                s.ClosePrice = s.OpenPrice;
                SampleBars.Add(s);
                barCount++;
                // With tickCount just set to 1, the highlight advances here only when
                // highlightStep is 1.
                if (tickCount % highlightStep == 0)
                {
                    highlightIndex++;
                    if (highlightIndex > barCount - 2)
                    {
                        highlightIndex = firstVisible;
                    }
                }
                // Scrolls by one bar so the newest stays in the last slot, and rescans the range
                // because a bar has left the view.
                if (barCount > visibleBars)
                {
                    firstVisible = barCount - visibleBars;
                    updatePriceRange();
                }
                // Once scrolling, this is the last slot: 10 + 21 * 23 = 493 pixels with 22 slots.
                lastBarX = leftMargin + (barCount - 1 - firstVisible) * barSpacing;
                flyX = lastBarX;
                lastOpenY = priceToY(SampleBars.Last().OpenPrice);
                flyY = lastOpenY;
                prevHighY = 0;
                prevLowY = 0;
                dirX = 1;
                dirY = -1;
                speedX = 1.5;
                speedY = 1.5;
                currentAlpha = 255;
                currentColor = Color.FromArgb(currentAlpha, 120, 120, 120);
                isHoming = false;
                // Each new bar gets a fresh random caption sequence.
                captionMode = NumberHelper.RandomBetween(0, 9);
                takeProfitY = 0;
                drawChart();
                lastSpeedChange = 0;
                if (!barStarted)
                {
                    barStarted = true;
                }
                animFrame = 0;
                animEndFrame = 1000000;
                tm3.Start();
            }
            else
            {
                if (barCount > 0)
                {
                    if (tickCount % highlightStep == 0)
                    {
                        highlightIndex++;
                        if (highlightIndex > barCount - 2)
                        {
                            highlightIndex = firstVisible;
                        }
                    }
                    int positiveOrNegative;
                    if (position > 0)
                    {
                        positiveOrNegative = 1;
                    }
                    else if (position < 0)
                    {
                        positiveOrNegative = -1;
                    }
                    else
                    {
                        positiveOrNegative = 0;
                    }
                    int plusOrMinus;
                    // Price bias: while holding, an even draw from RandomBetween(0, 26) moves the
                    // price with the position and an odd one against it; when flat, a coin flip
                    // picks the direction.
                    if (positiveOrNegative != 0)
                    {
                        int holdSetSelected = NumberHelper.RandomBetween(0, 26);
                        if (holdSetSelected % 2 == 0)
                        {
                            plusOrMinus = positiveOrNegative;
                        }
                        else
                        {
                            plusOrMinus = -positiveOrNegative;
                        }
                    }
                    else
                    {
                        int holdSetSelected = NumberHelper.RandomBetween(0, 1);
                        if (holdSetSelected == 1)
                        {
                            plusOrMinus = 1;
                        }
                        else
                        {
                            plusOrMinus = -1;
                        }
                    }
                    // The move size is GetRandomOffset() / 3 + 1 in integer arithmetic, signed by
                    // plusOrMinus (an offset of 7 gives 3); the new price is clamped to the
                    // ceiling and floor, widens the bar's high or low, and becomes its close.
                    int movePriceAbs = plusOrMinus * (NumberHelper.GetRandomOffset() / 3 + 1);
                    int CoffLast = SampleBars.Last().ClosePrice;
                    CoffLast = CoffLast + movePriceAbs;
                    if (CoffLast > ceilingPrice)
                    {
                        CoffLast = ceilingPrice;
                    }
                    else if (CoffLast < floorPrice)
                    {
                        CoffLast = floorPrice;
                    }
                    if (CoffLast > SampleBars.Last().HighPrice)
                    {
                        SampleBars.Last().HighPrice = CoffLast;
                    }
                    else if (CoffLast < SampleBars.Last().LowPrice)
                    {
                        SampleBars.Last().LowPrice = CoffLast;
                    }
                    SampleBars.Last().ClosePrice = CoffLast;

                    // Trailing stop for a long: on a new high, trailHigh climbs in trailStep steps
                    // to the highest step level not above the price, and the stop rises by the
                    // same gain. Trace with trailHigh 5000 and price 5007: y goes 5003, 5006,
                    // 5009, so z = 5006, gain 6, stop up 6; at exactly 5006, z is also 5006.
                    if (stopPrice > 0)
                    {
                        if (position > 0 && CoffLast > trailHigh)
                        {
                            int gain = 0;
                            int x = trailHigh;
                            int y = trailHigh;
                            while (CoffLast > y)
                            {
                                x = y;
                                y = y + trailStep;
                            }
                            int z;
                            if (CoffLast >= y)
                            {
                                z = y;
                            }
                            else
                            {
                                z = x;
                            }
                            if (z > trailHigh)
                            {
                                gain = z - trailHigh;
                                trailHigh = z;
                            }
                            if (gain > 0)
                            {
                                stopPrice = stopPrice + gain;
                                if (stopPrice > ceilingPrice)
                                {
                                    stopPrice = ceilingPrice;
                                }
                                // After the stop rises, buy orders at or below the new stop are
                                // cancelled by ref, and the list is rebuilt in place.
                                List<int> removeStop = new List<int>();
                                List<SampleOrder> keepOo = new List<SampleOrder>();
                                foreach (SampleOrder oo in pendingOrders)
                                {
                                    keepOo.Add(oo);
                                }
                                foreach (SampleOrder oo in keepOo)
                                {
                                    int pri = oo.Price;
                                    int d = oo.Direction;
                                    if (d > 0)
                                    {
                                        if (pri <= stopPrice)
                                        {
                                            removeStop.Add(oo.refID);
                                        }
                                    }
                                }
                                if (removeStop.Count() > 0)
                                {
                                    keepOo.Clear();
                                    foreach (SampleOrder oo in pendingOrders)
                                    {
                                        if (!removeStop.Contains(oo.refID))
                                        {
                                            keepOo.Add(oo);
                                        }
                                    }
                                    pendingOrders.Clear();
                                    foreach (SampleOrder oo in keepOo)
                                    {
                                        pendingOrders.Add(oo);
                                    }
                                }
                            }
                        }
                        else if (position < 0 && CoffLast < trailLow)
                        {
                            // Mirror for a short: trailLow moves down in trailStep steps, the stop
                            // drops by the same gain (clamped to floorPrice), and sell orders at
                            // or above the new stop are cancelled.
                            int gain = 0;
                            int x = trailLow;
                            int y = trailLow;
                            while (CoffLast < y)
                            {
                                x = y;
                                y = y - trailStep;
                            }
                            int z;
                            if (CoffLast <= y)
                            {
                                z = y;
                            }
                            else
                            {
                                z = x;
                            }
                            if (z < trailLow)
                            {
                                gain = trailLow - z;
                                trailLow = z;
                            }
                            if (gain > 0)
                            {
                                stopPrice = stopPrice - gain;
                                if (stopPrice < floorPrice)
                                {
                                    stopPrice = floorPrice;
                                }
                                List<int> removeStop = new List<int>();
                                List<SampleOrder> keepOo = new List<SampleOrder>();
                                foreach (SampleOrder oo in pendingOrders)
                                {
                                    keepOo.Add(oo);
                                }
                                foreach (SampleOrder oo in keepOo)
                                {
                                    int pri = oo.Price;
                                    int d = oo.Direction;
                                    if (d < 0)
                                    {
                                        if (pri >= stopPrice)
                                        {
                                            removeStop.Add(oo.refID);
                                        }
                                    }
                                }
                                if (removeStop.Count() > 0)
                                {
                                    keepOo.Clear();
                                    foreach (SampleOrder oo in pendingOrders)
                                    {
                                        if (!removeStop.Contains(oo.refID))
                                        {
                                            keepOo.Add(oo);
                                        }
                                    }
                                    pendingOrders.Clear();
                                    foreach (SampleOrder oo in keepOo)
                                    {
                                        pendingOrders.Add(oo);
                                    }
                                }
                            }
                        }
                        // A price at or through the stop closes the whole position, which also
                        // clears every pending order.
                        if (position > 0 && CoffLast <= stopPrice)
                        {
                            closePosition();
                        }
                        else if (position < 0 && CoffLast >= stopPrice)
                        {
                            closePosition();
                        }
                    }

                    // Pending orders fill when the price trades strictly through them, buys below
                    // their price and sells above it, each at its own price. A snapshot is
                    // iterated because positionNotice clears and refills pendingOrders, which
                    // would break a foreach over the list itself; the filled refs are removed
                    // afterwards.
                    if (pendingOrders.Count > 0)
                    {
                        List<int> removeOo = new List<int>();
                        List<SampleOrder> keepOo = new List<SampleOrder>();
                        foreach (SampleOrder oo in pendingOrders)
                        {
                            keepOo.Add(oo);
                        }
                        foreach (SampleOrder oo in keepOo)
                        {
                            int pri = oo.Price;
                            int d = oo.Direction;
                            // 买的低，卖的高
                            if (d > 0 && CoffLast < pri || d < 0 && CoffLast > pri)
                            {
                                positionNotice(pri, d);
                                removeOo.Add(oo.refID);
                            }
                        }
                        if (removeOo.Count() > 0)
                        {
                            keepOo.Clear();
                            foreach (SampleOrder oo in pendingOrders)
                            {
                                if (!removeOo.Contains(oo.refID))
                                {
                                    keepOo.Add(oo);
                                }
                            }
                            pendingOrders.Clear();
                            foreach (SampleOrder oo in keepOo)
                            {
                                pendingOrders.Add(oo);
                            }
                        }
                    }

                    // Open profit is lots times the price move from cost times 10: long 2 at 4995
                    // with the price at 5001 gives 2 * 6 * 10 = 120; while flat it stays at the 0
                    // set by closePosition.
                    if (position != 0)
                    {
                        floatProfit = (int)(position * (CoffLast - avgCost) * 10);
                    }
                    // maxProfit tracks the peak of total profit and maxDrawdown the largest fall
                    // from it: a peak of 300 followed by a total of 120 records a drawdown of 180.
                    int TotalProfit = closeProfit + floatProfit;
                    if (TotalProfit > maxProfit)
                    {
                        maxProfit = TotalProfit;
                    }
                    int h = maxProfit - TotalProfit;
                    if (h > maxDrawdown)
                    {
                        maxDrawdown = h;
                    }

                    // The newest bar fades over the last two fifths of the bar: from tick 36 (3 *
                    // 60 / 5), alpha = 255 * (61 - tickCount) / 25, giving 255 at tick 36, 132 at
                    // 48 and 10 at 60; once tm3 has set it to 0, it stays 0 for the rest of the
                    // bar.
                    int gg;
                    if (currentAlpha > 0)
                    {
                        gg = 3 * ticksPerBar / 5;
                        if (tickCount >= gg)
                        {
                            currentAlpha = (int)(255 * ((ticksPerBar - tickCount + 1) / (double)(ticksPerBar - gg + 1)));
                        }
                    }

                    // Newest bar colour: red when above its open, cyan when below, grey when
                    // level, each with the fading alpha.
                    if (SampleBars.Last().ClosePrice > SampleBars.Last().OpenPrice)
                    {
                        currentColor = Color.FromArgb(currentAlpha, 255, 0, 0);
                    }
                    else if (SampleBars.Last().ClosePrice < SampleBars.Last().OpenPrice)
                    {
                        currentColor = Color.FromArgb(currentAlpha, 0, 255, 255);
                    }
                    else
                    {
                        currentColor = Color.FromArgb(currentAlpha, 120, 120, 120);
                    }

                    // Only the newest bar's move can widen the range here; the scale and the
                    // slot's open y are then recomputed so drawing stays inside the chart.
                    bool rangeChanged = false;
                    if (CoffLast > maxPrice)
                    {
                        rangeChanged = true;
                        maxPrice = CoffLast;
                    }
                    else if (CoffLast < minPrice)
                    {
                        rangeChanged = true;
                        minPrice = CoffLast;
                    }

                    if (rangeChanged)
                    {
                        updateScale();
                        lastOpenY = priceToY(SampleBars.Last().OpenPrice);
                        // If the bar is already homing, its vertical direction and speed are
                        // recomputed toward the moved target so it still lands on the slot within
                        // the remaining framesLeft frames.
                        if (isHoming && framesLeft > 0)
                        {
                            double upDown = lastOpenY - flyY;
                            double absUpDown = upDown;
                            if (absUpDown < 0)
                            {
                                absUpDown = -absUpDown;
                            }
                            if (upDown > 0)
                            {
                                dirY = 1;
                            }
                            else
                            {
                                dirY = -1;
                            }
                            speedY = absUpDown / framesLeft;
                        }
                    }

                    bool handled = false;

                    // Take profit at 1.5 times the initial risk: a long entered at 5000 has an
                    // initial stop of 4980, so it closes once the price reaches 5030, and the
                    // caption is placed at that price's y.
                    if (position != 0)
                    {
                        int sign;
                        if (position > 0)
                        {
                            sign = 1;
                        }
                        else
                        {
                            sign = -1;
                        }
                        if (sign * (CoffLast - avgCost) >= 1.5 * sign * (avgCost - initialStop))
                        {
                            closePosition();
                            handled = true;
                            takeProfitY = priceToY(CoffLast);
                        }
                    }

                    // Order chasing: the highest pending buy and the lowest pending sell are
                    // found; if the price has run 20 or more above that buy, or 20 or more below
                    // that sell, the order is cancelled and, when flat, replaced by an entry at
                    // the current price in the same direction.
                    if (!handled)
                    {
                        int Low1 = 0;
                        int Low1Ref = -1;
                        int High1 = 1000000;
                        int High1Ref = -1;
                        foreach (SampleOrder oo in pendingOrders)
                        {
                            if (oo.Direction > 0 && oo.Price > Low1)
                            {
                                Low1 = oo.Price;
                                Low1Ref = oo.refID;
                            }
                            else if (oo.Direction < 0 && oo.Price < High1)
                            {
                                High1 = oo.Price;
                                High1Ref = oo.refID;
                            }
                        }
                        if (Low1Ref >= 0 && CoffLast >= Low1 + 20)
                        {
                            if (position == 0)
                            {
                                positionNotice(CoffLast, 1);
                            }
                            List<SampleOrder> keepOo = new List<SampleOrder>();
                            foreach (SampleOrder oo in pendingOrders)
                            {
                                if (oo.refID != Low1Ref)
                                {
                                    keepOo.Add(oo);
                                }
                            }
                            pendingOrders.Clear();
                            foreach (SampleOrder oo in keepOo)
                            {
                                pendingOrders.Add(oo);
                            }
                            handled = true;
                        }
                        else if (High1Ref >= 0 && CoffLast <= High1 - 20)
                        {
                            if (position == 0)
                            {
                                positionNotice(CoffLast, -1);
                            }
                            List<SampleOrder> keepOo = new List<SampleOrder>();
                            foreach (SampleOrder oo in pendingOrders)
                            {
                                if (oo.refID != High1Ref)
                                {
                                    keepOo.Add(oo);
                                }
                            }
                            pendingOrders.Clear();
                            foreach (SampleOrder oo in keepOo)
                            {
                                pendingOrders.Add(oo);
                            }
                            handled = true;
                        }
                    }

                    // At tick 7 (60 / 8) of a bar, when nothing else was done this tick and the
                    // animation has begun, a coin flip decides whether placeRandomOrder runs.
                    if (!handled && animFrame > 0 && tickCount == ticksPerBar / 8)
                    {
                        int hold0 = NumberHelper.RandomBetween(0, 1);
                        if (hold0 == 0)
                        {
                            placeRandomOrder();
                        }
                    }
                    // Starts the very first animation at tick 12 (60 / 5); later bars start tm3
                    // themselves when they are created.
                    if (tickCount == ticksPerBar / 5 && animFrame <= 0)
                    {
                        animFrame = 0;
                        animEndFrame = 1000000;
                        tm3.Start();
                    }
                    // During the first 80 frames tm3 does not draw, so tm2 redraws here; after
                    // that tm3 redraws every frame.
                    if (animFrame < 80)
                    {
                        drawChart();
                    }
                }
            }
        }

        /// <summary>
        /// One animation frame every 25 ms: the animation stops at animEndFrame, and the first 80
        /// frames (2 seconds) pass without movement. After that the bar moves, bounces off the
        /// panel edges while fully visible, and once it fades either flies off or is steered home.
        /// </summary>
        private void tm3_Tick(object sender, EventArgs e)
        {
            // Ending the animation sets tickCount to ticksPerBar, so the next tm2 tick goes past
            // it and starts a new bar at once.
            if (animFrame >= animEndFrame)
            {
                tm3.Stop();
                tickCount = ticksPerBar;
                return;
            }
            animFrame = animFrame + 1;
            // framesLeft is floored at 0; tm2 skips retargeting a homing bar when it is 0.
            framesLeft--;
            if (framesLeft < 0)
            {
                framesLeft = 0;
            }

            if (animFrame < 80) // 小心空窗期
            {
                return;
            }
            // Alpha 0 means the bar has left the panel; only the chart is redrawn, where the now
            // solid ghost shows the bar in its slot.
            if (currentAlpha <= 0)
            {
                drawChart();
            }
            else
            {
                // The bar moves first, and the remaining distance to the slot is measured after;
                // while not homing both speeds start at 1.5 and are doubled together, so the bar
                // travels on a 45-degree diagonal.
                flyX = flyX + dirX * speedX;
                flyY = flyY + dirY * speedY;
                double distX = lastBarX - flyX;
                double distY = lastOpenY - flyY;
                double absX = Math.Abs(distX);
                double absY = Math.Abs(distY);
                // Once homing, the bar simply follows the straight path set up below.
                if (isHoming)
                {
                    drawChart();
                }
                else
                {
                    bool bounced = false;
                    // Right edge: a fully opaque bar bounces. A fading bar homes if the slot lies
                    // roughly on its diagonal, with the vertical distance in its direction between
                    // 0.66 and 1.33 times the horizontal one; otherwise, below alpha 160 it is let
                    // go and becomes alpha 0 once wholly past the edge, and from 160 up it still
                    // bounces.
                    if (flyX + barWidth > FormWidth)
                    {
                        bool reverse = false;
                        if (currentAlpha < 255)
                        {
                            double ratio = dirY * distY / absX;
                            if (ratio > 0.66 && ratio <= 1.33)
                            {
                                isHoming = true;
                            }
                            else
                            {
                                if (currentAlpha < 160)
                                {
                                    if (flyX > FormWidth)
                                    {
                                        currentAlpha = 0;
                                    }
                                    drawChart();
                                    return;
                                }
                                else
                                {
                                    reverse = true;
                                }
                            }
                        }
                        else
                        {
                            reverse = true;
                        }
                        if (reverse)
                        {
                            dirX = -1;
                            // Stepping back by twice the speed undoes this frame's move and takes
                            // one step the other way.
                            flyX = flyX - 2 * speedX;
                            bounced = true;
                        }
                    }
                    else if (flyX < 0)
                    {
                        // Left edge: the same rules apply, and the bar counts as gone once its
                        // right side is left of 0.
                        bool reverse = false;
                        if (currentAlpha < 255)
                        {
                            double ratio = dirY * distY / absX;
                            if (ratio > 0.66 && ratio <= 1.33)
                            {
                                isHoming = true;
                            }
                            else
                            {
                                if (currentAlpha < 160)
                                {
                                    if (flyX + barWidth < 0)
                                    {
                                        currentAlpha = 0;
                                    }
                                    drawChart();
                                    return;
                                }
                                else
                                {
                                    reverse = true;
                                }
                            }
                        }
                        else
                        {
                            reverse = true;
                        }
                        if (reverse)
                        {
                            dirX = 1;
                            flyX = flyX + 2 * speedX;
                            bounced = true;
                        }
                    }
                    // Vertical edge tests use the flying bar's high and low, not its open.
                    int flyHighY = priceToFlyY(SampleBars.Last().HighPrice);
                    int flyLowY = priceToFlyY(SampleBars.Last().LowPrice);

                    // Moving up: the bar counts as out at the top when its high is above the panel
                    // and its low is in the upper half; the same homing and let-go rules apply,
                    // using horizontal over vertical distance, and the bar is gone once even its
                    // low is above 0.
                    if (dirY < 0)
                    {
                        bool reverse = false;
                        if (currentAlpha < 255)
                        {
                            if (flyHighY < 0 && flyLowY < FormHeight / 2)
                            {
                                double ratio = dirX * distX / absY;
                                if (ratio > 0.66 && ratio <= 1.33)
                                {
                                    isHoming = true;
                                }
                                else
                                {
                                    if (currentAlpha < 160)
                                    {
                                        if (flyLowY < 0)
                                        {
                                            currentAlpha = 0;
                                        }
                                        drawChart();
                                        return;
                                    }
                                    else
                                    {
                                        reverse = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            reverse = true;
                        }
                        if (reverse)
                        {
                            if (flyHighY < 0 && flyLowY < FormHeight / 2)
                            {
                                dirY = 1; // 故意反转
                                flyY = flyY + 2 * speedY;
                            }
                            // bounced is set only in the frame the high first crosses the top, so
                            // the speeds double once per crossing, not on every frame spent beyond
                            // it.
                            if (prevHighY >= 0 && flyHighY < 0)
                            {
                                bounced = true;
                            }
                        }

                    }
                    else if (dirY > 0)
                    {
                        // Moving down mirrors the upward case: the bar is out when its low is
                        // below the panel and its high is in the lower half, and gone once its
                        // high is below the panel too.
                        bool reverse = false;
                        if (currentAlpha < 255)
                        {
                            if (flyLowY > FormHeight && flyHighY > FormHeight / 2)
                            {
                                double ratio = dirX * distX / absY;
                                if (ratio > 0.66 && ratio <= 1.33)
                                {
                                    isHoming = true;
                                }
                                else
                                {
                                    if (currentAlpha < 160)
                                    {
                                        if (flyHighY > FormHeight)
                                        {
                                            currentAlpha = 0;
                                        }
                                        drawChart();
                                        return;
                                    }
                                    else
                                    {
                                        reverse = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            reverse = true;
                        }
                        if (reverse)
                        {
                            if (flyLowY > FormHeight && flyHighY > FormHeight / 2)
                            {
                                dirY = -1;
                                flyY = flyY - 2 * speedY;
                            }
                            if (prevLowY <= FormHeight && flyLowY > FormHeight)
                            {
                                bounced = true;
                            }
                        }
                    }
                    // Homing budget: half the ticks left in the bar, converted to frames, 0.5 *
                    // (60 - tickCount) * 250 / 25, which is 50 frames at tick 50. Speeds are the
                    // remaining distances divided by it, so the bar reaches its slot at
                    // animEndFrame, which ends the animation; at tick 60 the budget is 0 and the
                    // speeds are left as they were.
                    if (isHoming)
                    {
                        framesLeft = 0.5 * (ticksPerBar - tickCount) * tm2.Interval / tm3.Interval;
                        animEndFrame = (int)Math.Ceiling(animFrame + framesLeft);
                        if (framesLeft > 0)
                        {
                            if (distX > 0)
                            {
                                dirX = 1;
                            }
                            else
                            {
                                dirX = -1;
                            }
                            speedX = absX / framesLeft;
                            if (distY > 0)
                            {
                                dirY = 1;
                            }
                            else
                            {
                                dirY = -1;
                            }
                            speedY = absY / framesLeft;
                        }
                    }
                    else if (bounced)
                    {
                        // After a bounce both speeds double while below 10 (1.5, 3, 6, 12), and
                        // the highlight step is re-randomised at most once every 160 frames.
                        if (speedX < 10)
                        {
                            speedX = speedX * 2;
                        }
                        if (speedY < 10)
                        {
                            speedY = speedY * 2;
                        }
                        if (animFrame - lastSpeedChange >= 160)
                        {
                            highlightStep = NumberHelper.RandomBetween(1, 5);
                            lastSpeedChange = animFrame;
                        }
                    }
                    // Stored for the edge-crossing test in the next frame.
                    prevHighY = flyHighY;
                    prevLowY = flyLowY;
                    drawChart();
                }
            }
        }

        /// <summary>
        /// Called from tm2_Tick at tick 7. It takes the last entry's direction, or a random one
        /// when there is none, then either enters at the last price or rests a limit order 10
        /// better than it.
        /// </summary>
        private void placeRandomOrder()
        {
            int s;
            if (lastDirection != 0)
            {
                s = lastDirection;
            }
            else
            {
                int hold = NumberHelper.RandomBetween(0, 1);
                if (hold == 1)
                {
                    s = 1;
                }
                else
                {
                    s = -1;
                }
            }
            int openNow = NumberHelper.RandomBetween(0, 1);
            int lastPrice = SampleBars.Last().ClosePrice;
            // A market entry is skipped while a held position shows an open profit.
            if (openNow == 1)
            {
                if (position != 0 && floatProfit > 0)
                {
                    return;
                }
                positionNotice(lastPrice, s);
            }
            else
            {
                // A buy rests 10 below the last price and a sell 10 above, then moves further away
                // one unit at a time until it is 28 pixels clear of every line. At scaleY 2, with
                // the cost line at 4992 and a buy from 5000, 4990 is only 4 pixels away, so the
                // price moves down to 4978, the first one 28 pixels clear.
                int orderPrice = lastPrice - s * 10;
                while (isNearExistingLine(orderPrice))
                {
                    orderPrice = orderPrice - s;
                }
                // The order must lie strictly inside the visible price range. While long it must
                // be above the stop and not above the average cost, and while short below the stop
                // and not below the cost; an order that fails any rule is dropped without notice.
                if (orderPrice > minPrice && orderPrice < maxPrice)
                {
                    if (position > 0)
                    {
                        if (stopPrice > 0 && orderPrice <= stopPrice)
                        {
                            return;
                        }
                        else if (orderPrice > avgCost)
                        {
                            return;
                        }
                    }
                    else if (position < 0)
                    {
                        if (stopPrice > 0 && orderPrice >= stopPrice)
                        {
                            return;
                        }
                        else if (orderPrice < avgCost)
                        {
                            return;
                        }
                    }

                    orderRefCounter++;
                    SampleOrder on = new SampleOrder();
                    on.refID = orderRefCounter;
                    on.Price = orderPrice;
                    on.Direction = s;
                    on.UnfilledQuantity = 1;
                    pendingOrders.Add(on);
                }
            }
        }

        /// <summary>
        /// Books a one-lot fill in direction d at price: it cancels pending orders in the other
        /// direction, folds the lot into the average cost and sets a fresh stop 20 away from the
        /// new cost. Long 1 at 5000 adding at 4990 gives avgCost (5000 + 4990) / 2 = 4995, position
        /// 2 and stop floor(4975) = 4975.
        /// </summary>
        private void positionNotice(int price, int d)
        {
            takeProfitY = 0; // 去掉止盈提示

            if (pendingOrders.Count > 0)
            {
                List<SampleOrder> keepOo = new List<SampleOrder>();
                foreach (SampleOrder oo in pendingOrders)
                {
                    if (oo.Direction == d)
                    {
                        keepOo.Add(oo);
                    }
                }
                pendingOrders.Clear();
                foreach (SampleOrder oo in keepOo)
                {
                    pendingOrders.Add(oo);
                }
            }

            int lots = position;
            if (lots < 0)
            {
                lots = -lots;
            }
            avgCost = (avgCost * lots + price) / (lots + 1);
            position = position + d;
            if (d > 0)
            {
                stopPrice = (int)Math.Floor(avgCost - 20);
                if (stopPrice < floorPrice)
                {
                    stopPrice = floorPrice;
                }
                // Trailing starts again from this fill's price.
                trailHigh = price;
            }
            else
            {
                stopPrice = (int)Math.Ceiling(avgCost + 20);
                if (stopPrice > ceilingPrice)
                {
                    stopPrice = ceilingPrice;
                }
                trailLow = price;

            }
            // initialStop fixes the risk that the take-profit in tm2_Tick is measured against.
            initialStop = stopPrice;
            lastDirection = d;
        }

        /// <summary>
        /// Closes the whole position at the newest close with profit = position * (close - avgCost)
        /// * 10, so 2 lots long at 4995 closed at 5010 give 300. The lots go into the win or loss
        /// tally (zero counts as a win), every pending order is cancelled, and the account returns
        /// to flat with no stop.
        /// </summary>
        private void closePosition()
        {
            closeCount++;
            int lots = position;
            if (lots < 0)
            {
                lots = -lots;
            }
            int profit = (int)(position * (SampleBars.Last().ClosePrice - avgCost) * 10);
            if (profit >= 0)
            {
                winLots += lots;
                winAmount += profit;
            }
            else
            {
                lossLots += lots;
                lossAmount -= profit;
            }
            closeProfit += profit;
            floatProfit = 0;
            pendingOrders.Clear();
            position = 0;
            avgCost = 0;
            stopPrice = 0;
            initialStop = 0;
            // lastDirection is negated, so the next random trade goes the other way.
            lastDirection = -lastDirection;
        }

        /// <summary>
        /// True when the price's y lies within 28 pixels, either side, of the cost line, the stop
        /// line or any pending order line; avgCost and stopPrice are 0 when flat, so those two
        /// lines are checked only while a position is held.
        /// </summary>
        private bool isNearExistingLine(int price)
        {
            int minGap = 28;
            int y = priceToY(price);
            if (avgCost > 0)
            {
                int gap = y - priceToY(avgCost);
                if (gap < minGap && gap > -minGap)
                {
                    return true;
                }
            }
            if (stopPrice > 0)
            {
                int gap = y - priceToY(stopPrice);
                if (gap < minGap && gap > -minGap)
                {
                    return true;
                }
            }
            if (pendingOrders.Count > 0)
            {
                foreach (SampleOrder oo in pendingOrders)
                {
                    int gap = y - priceToY(oo.Price);
                    if (gap < minGap && gap > -minGap)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The hand cursor marks the label as clickable only while AccountFilter holds text.
        /// </summary>
        private void labelWarn_MouseEnter(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(IndicatorCalculator.AccountFilter))
            {
                this.Cursor = Cursors.Hand;
            }
        }

        private void labelWarn_MouseLeave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(IndicatorCalculator.AccountFilter))
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Opens AccountFilter with the shell only when it parses as an absolute http or https URI;
        /// any other text, and any failure to start, is ignored.
        /// </summary>
        private void labelWarn_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(IndicatorCalculator.AccountFilter))
            {
                try
                {
                    Uri link;
                    if (Uri.TryCreate(IndicatorCalculator.AccountFilter, UriKind.Absolute, out link)
                        && (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(link.AbsoluteUri);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Sends the first-launch record until a send succeeds: CmpRcd is written True only after
        /// SendRecordText returns true, so a failed send is tried again on a later start that
        /// fetches the help file.
        /// </summary>
        private void recordFirstLaunch()
        {
            string openStr = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Info", "CmpRcd");
            if (String.IsNullOrEmpty(openStr) || !openStr.Equals("True"))
            {
                bool success = IndicatorCalculator.SendRecordText(
                    "ctpSampleFirstLunch$" + IndicatorCalculator.RetryCount + " " + IndicatorCalculator.ClientTag + " CTPUI2.1");
                if (success)
                {
                    FileUtil.WriteIniValue(IndicatorCalculator.AppIniFile, "Info", "CmpRcd", "True");
                }
            }
        }

        /// <summary>
        /// Stops tm and tm2, hides this form and shows the login form. On the first entry of the
        /// run, while IsDirty is still false, the timeCorrect warning is shown unless
        /// TimeCorrectWarnForbidden holds a value other than empty or False, or a warning form is
        /// already open.
        /// </summary>
        private void btnStartSimple_Click(object sender, EventArgs e)
        {
            tm.Stop();
            tm2.Stop();

            this.Visible = false;
            IndicatorCalculator.LoginForm = new FormLogin();
            IndicatorCalculator.LoginForm.Show();

            if (!IndicatorCalculator.IsDirty)
            {
                IndicatorCalculator.IsDirty = true;
                bool obForbidden;
                string obForbStr = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Bool", "TimeCorrectWarnForbidden");
                if (String.IsNullOrEmpty(obForbStr) || obForbStr.Equals("False"))
                {
                    obForbidden = false;
                }
                else
                {
                    obForbidden = true;
                }
                if (!obForbidden)
                {
                    if (IndicatorCalculator.WarnForm == null)
                    {
                        IndicatorCalculator.WarnForm = new FormWarn("timeCorrect");
                        IndicatorCalculator.WarnForm.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the simple entry, except that the login form stays hidden and
        /// FormLogin.entryFormChartOffline is called; whether it worked is judged by
        /// IndicatorCalculator.ChartForm being set.
        /// </summary>
        private void btnStartK_Click(object sender, EventArgs e)
        {
            // 进入K线版
            tm.Stop();
            tm2.Stop();

            this.Visible = false;
            IndicatorCalculator.LoginForm = new FormLogin();
            IndicatorCalculator.LoginForm.Visible = false;
            IndicatorCalculator.IsLoginFormActive = false;
            FormLogin.entryFormChartOffline();
            if (IndicatorCalculator.ChartForm == null)
            {
                // Every window is hidden by now: end the program rather than leave it running unseen.
                Application.Exit();
                return;
            }

            if (!IndicatorCalculator.IsDirty)
            {
                IndicatorCalculator.IsDirty = true;
                bool obForbidden;
                string obForbStr = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Bool", "TimeCorrectWarnForbidden");
                if (String.IsNullOrEmpty(obForbStr) || obForbStr.Equals("False"))
                {
                    obForbidden = false;
                }
                else
                {
                    obForbidden = true;
                }
                if (!obForbidden)
                {
                    if (IndicatorCalculator.WarnForm == null)
                    {
                        IndicatorCalculator.WarnForm = new FormWarn("timeCorrect");
                        IndicatorCalculator.WarnForm.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Closing this form runs FormStart_FormClosing, which ends the whole process.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e) // 退出按钮
        {
            this.Close();
        }

        /// <summary>
        /// Killing the current process ends every form and the download thread along with it.
        /// </summary>
        private void FormStart_FormClosing(object sender, FormClosingEventArgs e)
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Releases the designer components when disposing explicitly, then lets the base Form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the panel is 528 x 468 on black, the two start buttons start disabled
        /// until tm_Tick enables them, and labelWarn starts with the wait text that tm_Tick later
        /// replaces.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel = new System.Windows.Forms.PictureBox();
            this.btnStartK = new System.Windows.Forms.Button();
            this.btnStartSimple = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.labelWarn = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.panel)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.Color.Black;
            this.panel.Location = new System.Drawing.Point(12, 12);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(528, 468);
            this.panel.TabIndex = 665;
            this.panel.TabStop = false;
            // 
            // btnStartK
            // 
            this.btnStartK.BackColor = System.Drawing.Color.Wheat;
            this.btnStartK.Enabled = false;
            this.btnStartK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnStartK.Font = new System.Drawing.Font("宋体", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnStartK.ForeColor = System.Drawing.Color.Black;
            this.btnStartK.Location = new System.Drawing.Point(236, 503);
            this.btnStartK.Name = "kBtn";
            this.btnStartK.Size = new System.Drawing.Size(131, 31);
            this.btnStartK.TabIndex = 735;
            this.btnStartK.Text = "进入K线版示范";
            this.btnStartK.UseVisualStyleBackColor = false;
            this.btnStartK.Click += new System.EventHandler(this.btnStartK_Click);
            // 
            // btnStartSimple
            // 
            this.btnStartSimple.BackColor = System.Drawing.Color.LightYellow;
            this.btnStartSimple.Enabled = false;
            this.btnStartSimple.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnStartSimple.Font = new System.Drawing.Font("宋体", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnStartSimple.ForeColor = System.Drawing.Color.Black;
            this.btnStartSimple.Location = new System.Drawing.Point(91, 503);
            this.btnStartSimple.Name = "simpleBtn";
            this.btnStartSimple.Size = new System.Drawing.Size(131, 31);
            this.btnStartSimple.TabIndex = 736;
            this.btnStartSimple.Text = "进入简洁版示范";
            this.btnStartSimple.UseVisualStyleBackColor = false;
            this.btnStartSimple.Click += new System.EventHandler(this.btnStartSimple_Click);
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.Color.Lavender;
            this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnExit.Font = new System.Drawing.Font("宋体", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnExit.ForeColor = System.Drawing.Color.Black;
            this.btnExit.Location = new System.Drawing.Point(381, 503);
            this.btnExit.Name = "exitBtn";
            this.btnExit.Size = new System.Drawing.Size(80, 31);
            this.btnExit.TabIndex = 737;
            this.btnExit.Text = "退 出";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // labelWarn
            // 
            this.labelWarn.AutoSize = true;
            this.labelWarn.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelWarn.ForeColor = System.Drawing.Color.DimGray;
            this.labelWarn.Location = new System.Drawing.Point(207, 549);
            this.labelWarn.Name = "showHelpNumber";
            this.labelWarn.Size = new System.Drawing.Size(143, 12);
            this.labelWarn.TabIndex = 738;
            this.labelWarn.Text = "稍候，程序正在启动 ……";
            this.labelWarn.Click += new System.EventHandler(this.labelWarn_Click);
            this.labelWarn.MouseEnter += new System.EventHandler(this.labelWarn_MouseEnter);
            this.labelWarn.MouseLeave += new System.EventHandler(this.labelWarn_MouseLeave);
            // 
            // FormStart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightGray;
            this.ClientSize = new System.Drawing.Size(552, 578);
            this.Controls.Add(this.labelWarn);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnStartSimple);
            this.Controls.Add(this.btnStartK);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "FormStart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Hello, CTP !";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormStart_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.panel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
