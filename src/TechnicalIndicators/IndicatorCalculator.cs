/*
 * Prepares per-product chart data at startup in two ways: it passes static settings to a native
 * library through P/Invoke, and it tops up local CSV bar files from a SOAP web service.
 * OnProductsSelected runs the sequence. First, InitInstruments passes each product's sessions and
 * bar settings to native code by list position. Next, LoadWebData scans the tail of each matching
 * CSV file for the last trustworthy bar and asks the server for the rows after it. Then main
 * contracts and instrument ids are loaded, and a market connection is requested when
 * MarketFrontAddress is long enough. Static collections keyed by product id, such as BarPeriods,
 * ContractYear, BatchCounts and TradeSessions, are read by indexer for every active product.
 * Progress text reaches the user through UiInvoker, whose Invoke runs the chart or login form's
 * report callback on the UI thread.
 */
namespace TechnicalIndicators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Windows.Forms;
    using CTPUI;
    using System.IO;
    using App.Config;
    using Common;

    internal partial class IndicatorCalculator
    {
        /// <summary>
        /// Control used only for its Invoke method: every status message in the methods below goes
        /// through it, so the FormChart or FormLogin report callbacks run on the thread that owns
        /// this label. It has to be assigned before OnProductsSelected or LoadWebData post a
        /// message, because they call Invoke on it directly. Invoke waits for the callback to
        /// finish, so a busy UI thread also holds up the caller.
        /// </summary>
        public static Label UiInvoker;

        /// <summary>
        /// 获得计算机名称接口函数
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetComputerName", CharSet = CharSet.Ansi)]
        private static extern bool GetComputerName(IntPtr lpBuffer, ref int nSize);

        /// <summary>
        /// Bindings to exports of a native library, chosen by entry point. Where the methods below
        /// call a binding that takes an index, they pass either a product's position in
        /// ActiveProductIds (from InitInstruments) or FileUtil.FindExchangeIndex for the product.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F052")]
        public static extern int CalcSessionSlots(int index, double time, int contractYear, int batchCount);

        /// <summary>
        /// With CharSet.Ansi the char[] reaches native code as single-byte characters in the system
        /// code page; MeasureTextSpan appends '\0' first so the native side receives a terminated
        /// string.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F073", CharSet = CharSet.Ansi)]
        private static extern int FormatCharBuffer(int index, char[] period);

        [DllImport("msvcq110.dll", EntryPoint = "F037")]
        private static extern void ResetSessionState(int index, int day, double time, int contractYear, int batchCount, int weekBegin, int weekEnd);

        /// <summary>
        /// ReadSortedTimes passes a fresh 10-element buffer here and reads it back afterwards; an
        /// int[] is blittable, so the runtime pins it and the native writes land directly in the
        /// managed array.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F038")]
        private static extern void F038(int index, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] int[] times);

        /// <summary>
        /// Called once per product from InitInstruments with the bar period as a '\0'-terminated
        /// char array plus the product's bar size, bar count, contract year and batch count.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F058")]
        public static extern void F058(int index, char[] period, int barSize, int barCount, int contractYear, int batchCount);

        /// <summary>
        /// LoadWebData uses this to turn two (day, time) points into a count that it compares with
        /// multiples of the MeasureTextSpan result. More than 5 spans marks a gap, fewer than 2
        /// spans means the file is current, and 28800 or more makes the local file be cleared
        /// before merging.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F039")]
        private static extern int CalcTradingSeconds(int index, int startDay, int startTime, int endDay, int endTime, int contractYear, int batchCount, int weekBegin, int weekEnd);

        /// <summary>
        /// LoadRestPeriods passes the product's rests array with its length, or null with a count
        /// of 0 when the product has no rest entries.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F056")]
        public static extern void FillIntArray(int index, int[] values, int count);

        [DllImport("msvcq110.dll", EntryPoint = "F023")]
        public static extern double Max(double a, double b);

        /// <summary>
        /// InitInstruments calls this for each slot with -1 in all three state arguments, after the
        /// slot's bar settings have gone to F058.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F059")]
        public static extern void InitInstrumentSlot(int index, int state1, int state2, int state3);

        [DllImport("msvcq110.dll", EntryPoint = "F062", CharSet = CharSet.Ansi)]
        private static extern int CompareText(char[] left, char[] right);

        [DllImport("msvcq110.dll", EntryPoint = "F022")]
        public static extern int Min(int a, int b);

        [DllImport("msvcq110.dll", EntryPoint = "F078")]
        private static extern int CalcCrossingCount(int index, int length, double threshold, char[] period, bool flag);

        [DllImport("msvcq110.dll", EntryPoint = "F067")]
        private static extern int CalcSignalRank(int index, int length, double threshold, char[] period, bool flag, int contractYear, int batchCount, int weekBegin, int weekEnd);

        /// <summary>
        /// StringBuilder marshaling hands native code a buffer sized by the builder's capacity, so
        /// a caller has to create the builder with enough room for the whole text.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F007", CharSet = CharSet.Ansi)]
        private static extern void FillNativeText(StringBuilder buffer);

        /// <summary>
        /// InitInstruments divides this result by 60 with integer division and stores at least 1 in
        /// DayBarCounts.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F057")]
        public static extern int CalcDaySlots(int index, int contractYear, int batchCount, int weekBegin, int weekEnd, char[] period);

        [DllImport("msvcq110.dll", EntryPoint = "F074")]
        private static extern int CalcOffsetMinutes(int index, double time, int contractYear, int batchCount, int weekBegin, int weekEnd);

        /// <summary>
        /// IsValidTick accepts a time only when this returns exactly 1; any other value rejects it.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F060")]
        private static extern int CheckPriceTick(int index, double time, int contractYear, int batchCount);

        /// <summary>
        /// 获取计算机名称
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadComputerName2()
        {
            // GetComputerName takes the buffer capacity through size and overwrites it with the
            // name's length. That length is not needed here, because PtrToStringAnsi copies up to
            // the first '\0'. CharSet.Ansi makes the runtime bind the ANSI export, which is why
            // the text is read back as ANSI. The buffer is unmanaged, so FreeHGlobal has to run
            // after the copy and before returning.
            IntPtr buffer = Marshal.AllocHGlobal(128);
            int size = 128;
            GetComputerName(buffer, ref size);
            string name = Marshal.PtrToStringAnsi(buffer);
            Marshal.FreeHGlobal(buffer);
            return name;
        }

        /// <summary>
        /// 对文件名（品种）进行限定
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string SanitizeName(string name)
        {
            // Removes every '$' and then every '#' by splitting on the character and joining the
            // pieces back without it; for example "ab$c#d" becomes "abcd". A name made only of
            // these characters, such as "$#", ends up empty and is replaced with "unnamed". A null
            // name throws NullReferenceException at the first Contains call, before the empty
            // check is reached.
            if (name.Contains("$"))
            {
                string text = name;
                char[] separator = new char[] { '$' };
                string[] array = text.Split(separator);
                name = string.Empty;
                for (int i = array.Length, j = 0; j < i; j++)
                {
                    name += array[j];
                }
            }
            if (name.Contains("#"))
            {
                string text = name;
                char[] separator = new char[] { '#' };
                string[] array = text.Split(separator);
                name = string.Empty;
                for (int i = array.Length, j = 0; j < i; j++)
                {
                    name += array[j];
                }
            }
            if (string.IsNullOrEmpty(name))
            {
                name = "unnamed";
            }
            return name;
        }

        /// <summary>
        /// 合约名能否直接作为文件名的一部分
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsPlainFileName(string name)
        {
            // True only for a non-empty name that is not "." or ".." and contains none of the
            // characters Path.GetInvalidFileNameChars reports, a set that includes '/'.
            // LoadWebData applies this test to the contract id returned by the server before
            // joining that id into a CSV path under CsvDir.
            return !string.IsNullOrEmpty(name) && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && name != "." && name != "..";
        }

        /// <summary>
        /// 得到云服务器web服务的实例，并记录文本
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SendRecordText(string text)
        {
            // Builds a new client from the "WebFunctionsSoap" endpoint configuration on each call
            // and succeeds only when setText returns exactly "0"; a null reply or any other reply
            // gives false. Exceptions from creating the client or from the call are logged through
            // LogState and also give false, so callers get one boolean for every outcome.
            IndicatorCalculator.LogOrder("recordOnWeb -------------------");
            try
            {
                CTPUI.ServiceReference1.WebFunctionsSoapClient client = new CTPUI.ServiceReference1.WebFunctionsSoapClient("WebFunctionsSoap");
                string result = client.setText(text);
                if (result != null && result.Equals("0"))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                IndicatorCalculator.LogState(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// 确定操作品种之后要做的事
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnProductsSelected()
        {
            // The numbered steps run in this order on the calling thread. LoadWebData can wait on
            // web requests and on UiInvoker.Invoke before the market connection below is
            // requested.
            IndicatorCalculator.LogState("afterSlctPrds（确定操作品种之后要做的事）-------------------");
            // 1、确定品种
            IndicatorCalculator.InitInstruments();
            // 2、连接数据服务器
            IndicatorCalculator.LoadWebData();
            // 3、记录新增品种到变量
            IndicatorCalculator.LoadSavedMainContracts();
            // 4、从内存中把合约的开市关市时间加载
            // 合约可能处在不能交易的时间段，因此possibleInsID应该是一部分可能性较大
            IndicatorCalculator.AssignInstrumentIds();
            // The connection is requested only when MarketFrontAddress has a Length of at least 2.
            // The status message goes to the chart form when it is active, otherwise to the login
            // form when that one is active. When both flags are false no message is shown, but
            // ConnectMarket is still called.
            if (IndicatorCalculator.MarketFrontAddress.Length >= 2)
            {
                IndicatorCalculator.LogOrder("请求连接行情服务器  -------------------");
                // 5、如果是实时的，请求连接行情服务器
                if (IndicatorCalculator.IsChartFormActive)
                {
                    Label label = IndicatorCalculator.UiInvoker;
                    FormChart.del_Report reportCallback = FormChart.reportCallback;
                    object[] args = new object[]
                    {
                        "请求连接行情服务器，若无反应，请检查账户信息、是否在可登录时间"
                    };
                    label.Invoke(reportCallback, args);
                }
                else if (IndicatorCalculator.IsLoginFormActive)
                {
                    Label label = IndicatorCalculator.UiInvoker;
                    FormLogin.del_Report reportCallback2 = FormLogin.reportCallback;
                    object[] args = new object[]
                    {
                        "请求连接行情服务器，若无反应，请检查账户信息、是否在可登录时间"
                    };
                    label.Invoke(reportCallback2, args);
                }
                CtpBridge.CtpApi.ConnectMarket();//请求行情服务器
            }
        }

        /// <summary>
        /// Looks up the product code held in slot index, then passes that product's rests array and
        /// its length to native code; a null array is sent with a count of 0 instead of being read.
        /// InstrumentCodes[index] must already be set, as InitInstruments does just before calling
        /// this, and TradeSessions must hold that code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadRestPeriods(int index)
        {
            string text = IndicatorCalculator.InstrumentCodes[index];
            int num;
            if (IndicatorCalculator.TradeSessions[text].rests == null)
            {
                num = 0;
            }
            else
            {
                num = IndicatorCalculator.TradeSessions[text].rests.Length;
            }
            IndicatorCalculator.FillIntArray(index, IndicatorCalculator.TradeSessions[text].rests, num);
        }

        /// <summary>
        /// Skips the native call for null or empty text. LoadWebData uses the result as the bar
        /// span: it divides trading-second counts from CalcTradingSeconds by it and compares those
        /// counts with multiples of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int MeasureTextSpan(int index, string period)
        {
            if (string.IsNullOrEmpty(period))
            {
                return 0;
            }
            return IndicatorCalculator.FormatCharBuffer(index, (period + "\0").ToCharArray());
        }

        /// <summary>
        /// 分配品种
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitInstruments()
        {
            IndicatorCalculator.LogState("getInsIDs（分配品种）");
            // Becomes true when any active product id is exactly "T" or "TF". FormChart.endTime is
            // overwritten after the loop only when no such product is present; otherwise it keeps
            // its earlier value.
            bool flag = false;
            // Product j of ActiveProductIds takes native slot j. Every later native call for a
            // product uses this index, except the CSV scan, which uses FileUtil.FindExchangeIndex
            // instead.
            for (int i = IndicatorCalculator.ActiveProductIds.Count, j = 0; j < i; j++)
            {
                string text = IndicatorCalculator.ActiveProductIds[j];
                // The slot has to be filled before LoadRestPeriods(j), which reads the product
                // back from InstrumentCodes[j].
                IndicatorCalculator.InstrumentCodes[j] = text;
                if (text.Equals("T") || text.Equals("TF"))
                {
                    flag = true;
                }
                IndicatorCalculator.LoadRestPeriods(j);
                // The native result is divided by 60 with integer division, then raised to at
                // least 1: a return of 59 gives 0 and is stored as 1, and a return of 270 gives 4.
                // Every per-product collection read here and below (ContractYear, BatchCounts,
                // TradeSessions, BarPeriods, BarSizes, BarCounts, IndicatorTypes) must already
                // hold this product id.
                IndicatorCalculator.DayBarCounts[text] = IndicatorCalculator.CalcDaySlots(j, IndicatorCalculator.ContractYear[text], IndicatorCalculator.BatchCounts[text], IndicatorCalculator.TradeSessions[text].wkBegin, IndicatorCalculator.TradeSessions[text].wkEnd, IndicatorCalculator.BarPeriods[text].ToCharArray()) / 60;
                if (IndicatorCalculator.DayBarCounts[text] < 1)
                {
                    IndicatorCalculator.DayBarCounts[text] = 1;
                }
                IndicatorCalculator.LogState("dayMs[" + text + "] = " + IndicatorCalculator.DayBarCounts[text].ToString());
                IndicatorCalculator.F058(j, (IndicatorCalculator.BarPeriods[text] + "\0").ToCharArray(), IndicatorCalculator.BarSizes[text], IndicatorCalculator.BarCounts[text], IndicatorCalculator.ContractYear[text], IndicatorCalculator.BatchCounts[text]);
                IndicatorCalculator.InitInstrumentSlot(j, -1, -1, -1);
                // Only the first product in list order is recorded, and only while IsAutoSave and
                // IsConnected are both false; once FirstInstrumentCode is non-empty, later
                // products leave it unchanged.
                if (!IndicatorCalculator.IsAutoSave && !IndicatorCalculator.IsConnected && string.IsNullOrEmpty(IndicatorCalculator.FirstInstrumentCode))
                {
                    IndicatorCalculator.FirstInstrumentCode = text;
                }
                // The panel top offset depends only on whether the product's indicator type is
                // empty: 19 when it is, 32 when it is not.
                if (string.IsNullOrEmpty(IndicatorCalculator.IndicatorTypes[text]))
                {
                    IndicatorCalculator.PanelTop[text] = 19;
                }
                else
                {
                    IndicatorCalculator.PanelTop[text] = 32;
                }
            }
            if (!flag)
            {
                FormChart.endTime = 150000.0;
            }
        }

        /// <summary>
        /// 判断是否工作时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsValidTick(int index, double time)
        {
            // Maps the slot index back to a product id to read its contract year and batch count.
            // In LoadWebData the index comes from FileUtil.FindExchangeIndex, so the product held
            // in InstrumentCodes at that index supplies these settings.
            string text = IndicatorCalculator.InstrumentCodes[index];
            return IndicatorCalculator.CheckPriceTick(index, time, IndicatorCalculator.ContractYear[text], IndicatorCalculator.BatchCounts[text]) == 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int[] ReadSortedTimes(int index)
        {
            // Reads up to 10 times from native code and keeps only the strictly increasing run at
            // the front. It stops at the first value not greater than the one before, and the
            // first value must exceed -1. For example [300, 900, 1500, 0, …] yields [300, 900,
            // 1500], and an all-zero buffer yields [0]. LoadWebData treats the results as
            // boundaries that a same-day step between two CSV rows may cross.
            int[] array = new int[10];
            IndicatorCalculator.F038(index, array);
            List<int> list = new List<int>();
            int num = -1;
            for (int i = 0; i < 10; i++)
            {
                int num2 = array[i];
                if (num2 <= num)
                {
                    break;
                }
                list.Add(num2);
                num = num2;
            }
            return list.ToArray();
        }

        /// <summary>
        /// 对于跟随服务器的品种，连接数据服务器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadWebData()
        {
            IndicatorCalculator.LogState("readWeb（对于跟随服务器的品种，连接数据服务器）");
            // Returns before any work when IsDataServerPaused is set, so neither the layout nor
            // any request is touched.
            if (IndicatorCalculator.IsDataServerPaused)
            {
                IndicatorCalculator.LogState("补数据服务器暂停服务）");
                return;
            }
            // Counts all active products, not only those that follow the server; this count later
            // decides the panel layout.
            int num = IndicatorCalculator.ActiveProductIds.Count;
            if (num <= 0)
            {
                return;
            }
            bool flag = false;
            // When the FCEL value in the app ini is missing or "False", flag makes the selection
            // loop below skip the products whose FileUtil.FindExchangeIndex is 0. Any other text
            // leaves every following product eligible.
            string fcel = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Info", "FCEL");
            if (string.IsNullOrEmpty(fcel) || fcel.Equals("False"))
            {
                IndicatorCalculator.LogState("还没见过主窗口提示，不补第一个品种的数据）");
                flag = true;
            }
            // 数据服务器用
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
            Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
            // Only sections "0" to "2" of the product ini are read; if a ProductID repeats, the
            // main contract from the highest-numbered section wins.
            for (int i = 0; i < 3; i++)
            {
                string text = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "ProductID");
                string text2 = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "MainInstrumentID");
                if (!string.IsNullOrEmpty(text2) && IndicatorCalculator.ActiveMainContracts.Contains(text2))
                {
                    if (!dictionary3.ContainsKey(text))
                    {
                        dictionary3.Add(text, text2);
                    }
                    else
                    {
                        dictionary3[text] = text2;
                    }
                }
            }
            bool flag2 = false;
            foreach (string text3 in IndicatorCalculator.ActiveProductIds)
            {
                // A product is queued only when FollowWebFlags holds true for it. Each queued
                // product starts with a drop count of 0 and a request with no segments. A product
                // id listed twice in ActiveProductIds makes Add throw.
                if (IndicatorCalculator.FollowWebFlags.ContainsKey(text3) && IndicatorCalculator.FollowWebFlags[text3])
                {
                    if (!flag || FileUtil.FindExchangeIndex(text3) != 0)
                    {
                        dictionary.Add(text3, text3 + "#" + IndicatorCalculator.BarPeriods[text3]);
                        dictionary2.Add(text3, 0);
                        flag2 = true;
                    }
                }
            }
            // When no product was queued, nothing is requested and the layout is not changed.
            if (!flag2)
            {
                return;
            }
            // With up to 6 products the detail form is set to 444 wide. The free screen width is
            // split into 1 column for up to 3 products, 2 for up to 6, and 3 for more. For
            // example, ScreenWidth 1920, sideWidth 100 and formDetailWidth 444 leave 1376, so 5
            // products give columns 688 wide. The left and split widths are taken from that to
            // give panelWidth, and the margins are taken from panelWidth to give diagramWidth.
            if (num <= 6)
            {
                FormChart.formDetailWidth = 444;
            }
            int num2 = IndicatorCalculator.ScreenWidth - FormChart.sideWidth - FormChart.formDetailWidth;
            // 至多分3格
            int num4;
            if (num <= 3)
            {
                num4 = num2;
            }
            else if (num <= 6)
            {
                num4 = num2 / 2;
            }
            else
            {
                num4 = num2 / 3;
            }
            FormChart.panelWidth = num4 - FormChart.leftWidth - FormChart.splitWidth;
            FormChart.diagramWidth = FormChart.panelWidth - FormChart.leftMargin - FormChart.rightMargin;
            // num6 is Ceiling(1.0 × 1.4) = 2, so num7 is diagramWidth / 2 rounded down: a
            // diagramWidth of 601 gives (601 − 1) / 2 = 300. num7, at least 2, is how many lines
            // are read from the end of each CSV file, so a wider diagram reads more lines.
            double num5 = 1.0;
            int num6 = (int)Math.Ceiling(num5 * 1.4);
            int num7 = (FormChart.diagramWidth - FormChart.diagramWidth % num6) / num6;
            // 至少设2
            if (num7 < 2)
            {
                num7 = 2;
            }
            // Only the top level of CsvDir is listed, and only paths containing both ".csv" and a
            // backslash are considered. GetFiles order decides which file of a product is
            // processed last. That matters because each file can rewrite dictionary2 for its
            // product and add a segment to its request.
            string[] files = Directory.GetFiles(IndicatorCalculator.CsvDir);
            foreach (string text4 in files)
            {
                // 得到品种号
                if (text4.Contains(".csv") && text4.Contains("\\"))
                {
                    char[] separator = new char[]
                    {
                        '\\'
                    };
                    // The file stem must look like "contract_period". The contract part is mapped
                    // to a product with ResolveAlias, and only files whose period exactly matches
                    // the product's bar period are scanned. Periods containing "tick" or "s"
                    // (case-insensitive) are skipped. Path.GetFileName first: under Mono's IOMAP
                    // the listed names end in "\/name.csv".
                    string text5 = Path.GetFileName(text4).Replace(".csv", string.Empty).Split(separator).Last<string>();
                    if (text5.Contains("_"))
                    {
                        char[] separator2 = new char[]
                        {
                            '_'
                        };
                        // Only the first two '_' pieces are used: piece 0 is the contract id and
                        // piece 1 the period, even when the stem has more underscores. Files whose
                        // contract maps to a product that was never queued, or was removed below,
                        // are skipped.
                        string[] array2 = text5.Split(separator2);
                        string text6 = array2[0];
                        string text7 = FileUtil.ResolveAlias(text6);
                        if (dictionary.ContainsKey(text7))
                        {
                            string text8 = array2[1];
                            if (!text8.ToLower().Contains("tick") && !text8.ToLower().Contains("s") && text8.Equals(IndicatorCalculator.BarPeriods[text7]))
                            {
                                // Returns at most num7 lines from the end of the file, each split
                                // on commas; a null or empty result skips the file.
                                string[][] array3 = FileUtil.ReadLastLines(text4, num7, ',');
                                if (array3 != null)
                                {
                                    int num8 = array3.Length;
                                    if (num8 > 0)
                                    {
                                        // Scan state: flag3 marks that a gap was found. num9 and
                                        // num10 are the day and time of the last accepted row, 0
                                        // and -1 before any row is accepted. num11 is that row's
                                        // position in array3.
                                        bool flag3 = false;
                                        int num9 = 0;
                                        double num10 = -1.0;
                                        int num11 = -1;
                                        // Native data for the product comes through the slot from
                                        // FileUtil.FindExchangeIndex. num14 is the bar span from
                                        // MeasureTextSpan, and num15 is the square root of num14 /
                                        // 60: a span of 60 gives 1 and a span of 300 gives about
                                        // 2.236. num15 scales the price-jump limit below.
                                        int num12 = FileUtil.FindExchangeIndex(text7);
                                        int[] array4 = IndicatorCalculator.ReadSortedTimes(num12);
                                        int num13 = array4.Length;
                                        int num14 = IndicatorCalculator.MeasureTextSpan(num12, text8);
                                        double num15 = Math.Sqrt(num14 / 60.0);
                                        for (int j = 0; j < num8; j++)
                                        {
                                            string[] array5 = array3[j];
                                            // Rows with 5 or fewer fields are ignored and leave
                                            // the scan state unchanged.
                                            if (array5 != null && array5.Length > 5)
                                            {
                                                // （1）日数
                                                string s = array5[0];
                                                int num17 = 0;
                                                try
                                                {
                                                    num17 = int.Parse(s);
                                                }
                                                catch
                                                {
                                                }
                                                // A day that fails to parse stays 0 and is rejected,
                                                // as is any day earlier than the last accepted one;
                                                // equal days go on to the time check.
                                                if (num17 > 0 && num17 >= num9)
                                                {
                                                    // （2）时间
                                                    string s2 = array5[1];
                                                    double num18 = -1.0;
                                                    try
                                                    {
                                                        num18 = double.Parse(s2);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    // The time must parse to a value from 0 up to but
                                                    // not including 240000 and be accepted by
                                                    // IsValidTick for the slot; otherwise the row is
                                                    // skipped.
                                                    if (num18 >= 0.0 && num18 < 240000.0 && IndicatorCalculator.IsValidTick(num12, num18))
                                                    {
                                                        // Given the day check above, a row is used only if
                                                        // it falls on a later day, or on the same day at a
                                                        // later time. A repeated or older timestamp is
                                                        // skipped without updating num9 and num10.
                                                        if (num17 > num9 || num18 > num10)
                                                        {
                                                            // Gap tests start only once a row has been accepted
                                                            // and the current row is not the first line read.
                                                            // flag4 records that a time-based test ran, which
                                                            // rules out the price test.
                                                            if (j > 0 && num9 > 0)
                                                            {
                                                                if (num10 >= 0.0)
                                                                {
                                                                    bool flag4 = false;
                                                                    // 多天数据中存在本文件处理的段，本文件可能重复包含别的文件
                                                                    if (num17 == num9)
                                                                    {
                                                                        // Same day: the time test runs only if a native
                                                                        // boundary lies after the last accepted time and at
                                                                        // or before this row's time. The trading seconds
                                                                        // between the two rows are divided by the bar span
                                                                        // with integer division. With a span of 60, 420
                                                                        // seconds gives 7 and marks a gap, while 300 gives 5
                                                                        // and does not. Only the first crossed boundary is
                                                                        // examined.
                                                                        for (int k = 0; k < num13; k++)
                                                                        {
                                                                            int num19 = array4[k];
                                                                            if (num10 < num19 && num18 >= num19)
                                                                            {
                                                                                flag4 = true;
                                                                                int num20 = IndicatorCalculator.CalcTradingSeconds(num12, num9, (int)num10, num17, (int)num18, IndicatorCalculator.ContractYear[text7], IndicatorCalculator.BatchCounts[text7], IndicatorCalculator.TradeSessions[text7].wkBegin, IndicatorCalculator.TradeSessions[text7].wkEnd);
                                                                                if (num20 / num14 <= 5)
                                                                                {
                                                                                    break;
                                                                                }
                                                                                flag3 = true;
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                    // 前期反复周期过长
                                                                    else if (num14 < 3600)
                                                                    {
                                                                        flag4 = true;
                                                                        int num21 = IndicatorCalculator.CalcTradingSeconds(num12, num9, (int)num10, num17, (int)num18, IndicatorCalculator.ContractYear[text7], IndicatorCalculator.BatchCounts[text7], IndicatorCalculator.TradeSessions[text7].wkBegin, IndicatorCalculator.TradeSessions[text7].wkEnd);
                                                                        if (num21 / num14 > 5)
                                                                        {
                                                                            flag3 = true;
                                                                        }
                                                                    }
                                                                    // Price test: field 5 of the line just before (j −
                                                                    // 1, which need not be the last accepted row) is
                                                                    // compared with field 2 of this row. The limit is
                                                                    // num15 × 0.002 × previous; with previous 4000 and
                                                                    // num15 = 1 the limit is 8, so 4010 differs by 10
                                                                    // and marks a gap. A previous value that fails to
                                                                    // parse, or is not above 0, skips the test. A
                                                                    // current value that fails to parse counts as 0, so
                                                                    // it differs by the whole previous value.
                                                                    if (!flag4 && !flag3)
                                                                    {
                                                                        double num22 = 0.0;
                                                                        try
                                                                        {
                                                                            num22 = double.Parse(array3[j - 1][5]);
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                        if (num22 > 0.0)
                                                                        {
                                                                            double num23 = 0.0;
                                                                            try
                                                                            {
                                                                                num23 = double.Parse(array5[2]);
                                                                            }
                                                                            catch
                                                                            {
                                                                            }
                                                                            if (NumberHelper.Abs(num23 - num22) >= num15 * 0.002 * num22)
                                                                            {
                                                                                flag3 = true;
                                                                            }
                                                                        }
                                                                    }
                                                                    // On a gap, the request gains a segment naming this
                                                                    // file's contract with the day and time of the last
                                                                    // accepted row before the gap. The segment is joined
                                                                    // by '#' when it is the product's first and by ','
                                                                    // after that. For example "P#m5" becomes
                                                                    // "P#m5#C_d_t" and then "P#m5#C_d_t,C2_d2_t2".
                                                                    if (flag3)
                                                                    {
                                                                        if (dictionary[text7].Equals(text7 + "#" + IndicatorCalculator.BarPeriods[text7]))
                                                                        {
                                                                            dictionary[text7] = dictionary[text7] + "#";
                                                                        }
                                                                        else
                                                                        {
                                                                            dictionary[text7] = dictionary[text7] + ",";
                                                                        }
                                                                        dictionary[text7] = string.Concat(new string[]
                                                                        {
                                                                            dictionary[text7],
                                                                            text6,
                                                                            "_",
                                                                            num9.ToString(),
                                                                            "_",
                                                                            num10.ToString()
                                                                        });
                                                                        // The drop count is the number of lines from j − 1
                                                                        // to the end: with 300 lines read and a gap at j =
                                                                        // 250 it is 300 − 250 + 1 = 51. The break ends this
                                                                        // file's scan at its first gap. The final step below
                                                                        // can still drop the product, but it will not add
                                                                        // another segment.
                                                                        dictionary2[text7] = num8 - j + 1;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                            // Each accepted row becomes the reference point for
                                                            // the next row's checks.
                                                            num9 = num17;
                                                            num10 = num18;
                                                            num11 = j;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // After the scan, a file with a valid last accepted row is
                                        // handled in one of two ways. If it is the main contract
                                        // saved in the product ini, and fewer than two bar spans
                                        // of trading seconds lie between that row and day
                                        // ErrorCount at time MaxTimeOfDay, the product is dropped
                                        // from the requests altogether. Later files for that
                                        // product are then skipped by the ContainsKey test above.
                                        if (num9 > 0 && num10 >= 0.0 && num10 < 240000.0)
                                        {
                                            if (dictionary3.ContainsKey(text7) && dictionary3[text7].Equals(text6) && IndicatorCalculator.CalcTradingSeconds(FileUtil.FindExchangeIndex(text7), num9, (int)num10, IndicatorCalculator.ErrorCount, IndicatorCalculator.MaxTimeOfDay, IndicatorCalculator.ContractYear[text7], IndicatorCalculator.BatchCounts[text7], IndicatorCalculator.TradeSessions[text7].wkBegin, IndicatorCalculator.TradeSessions[text7].wkEnd) < 2 * num14)
                                            {
                                                dictionary.Remove(text7);
                                                dictionary2.Remove(text7);
                                            }
                                            // 最后一段程序未检测
                                            else if (!flag3)
                                            {
                                                // Without a gap, the segment names the last accepted
                                                // row, and the drop count covers that row to the
                                                // end: 300 lines with the last accepted row at 299
                                                // give 300 − 299 = 1.
                                                if (dictionary[text7].Equals(text7 + "#" + IndicatorCalculator.BarPeriods[text7]))
                                                {
                                                    dictionary[text7] = dictionary[text7] + "#";
                                                }
                                                else
                                                {
                                                    dictionary[text7] = dictionary[text7] + ",";
                                                }
                                                dictionary[text7] = string.Concat(new string[]
                                                {
                                                    dictionary[text7],
                                                    text6,
                                                    "_",
                                                    num9.ToString(),
                                                    "_",
                                                    num10.ToString()
                                                });
                                                dictionary2[text7] = num8 - num11;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Each product still queued gets its own request, status message and result message. A
            // failure is caught per product, so the remaining products are still requested.
            foreach (string text11 in dictionary.Keys)
            {
                // 1、将服务器返回的csv的文件名传过去
                // 请求云服务器数据
                string text12 = IndicatorCalculator.ClientTag + " CTPUI2.1#" + dictionary[text11];
                object[] array6;
                // The message goes to the login form whenever the chart form is not active;
                // IsLoginFormActive is not checked here.
                if (IndicatorCalculator.IsChartFormActive)
                {
                    Label label = IndicatorCalculator.UiInvoker;
                    FormChart.del_Report reportCallback = FormChart.reportCallback;
                    array6 = new object[]
                    {
                        "从服务器补" + text11 + "数据，若长时间无反应，请重启程序"
                    };
                    label.Invoke(reportCallback, array6);
                }
                else
                {
                    Label label = IndicatorCalculator.UiInvoker;
                    FormLogin.del_Report reportCallback2 = FormLogin.reportCallback;
                    array6 = new object[]
                    {
                        "从服务器补" + text11 + "数据，若长时间无反应，请重启程序"
                    };
                    label.Invoke(reportCallback2, array6);
                }
                // 请求数据
                string text13 = text11 + "向服务器发消息";
                IndicatorCalculator.LogOrder(text13);
                try
                {
                    // 发送服务请求
                    CTPUI.ServiceReference1.WebFunctionsSoapClient webFunctionsSoapClient = new CTPUI.ServiceReference1.WebFunctionsSoapClient("WebFunctionsSoap");
                    // 得到服务器的csv
                    string text14 = webFunctionsSoapClient.getCSV(text12);
                    // A usable reply has the form "contract_rows" and only the first two '_'
                    // pieces are read, so text after a second '_' is not part of array7[1]. Rows
                    // are separated by '#' and fields by ','.
                    if (text14 != null && text14.Contains("_"))
                    {
                        char[] separator = new char[]
                        {
                            '_'
                        };
                        string[] array7 = text14.Split(separator);
                        string text15 = array7[0];
                        // The returned contract is used only if IsPlainFileName accepts it and
                        // ResolveAlias maps it back to this product; otherwise nothing is written
                        // and the mismatch is reported.
                        if (IndicatorCalculator.IsPlainFileName(text15) && FileUtil.ResolveAlias(text15).Equals(text11))
                        {
                            string text16 = array7[1];
                            if (text16.Contains(","))
                            {
                                // The server's contract becomes the product's main contract in
                                // ContractCodes, and AcceptFlags is set; entries are added or
                                // overwritten.
                                if (!IndicatorCalculator.ContractCodes.ContainsKey(text11))
                                {
                                    IndicatorCalculator.ContractCodes.Add(text11, text15);
                                }
                                else
                                {
                                    IndicatorCalculator.ContractCodes[text11] = text15;
                                }
                                if (!IndicatorCalculator.AcceptFlags.ContainsKey(text11))
                                {
                                    IndicatorCalculator.AcceptFlags.Add(text11, true);
                                }
                                else
                                {
                                    IndicatorCalculator.AcceptFlags[text11] = true;
                                }
                                string[] logParts = new string[7];
                                logParts[0] = "服务器指定主力合约，main[";
                                logParts[1] = text11;
                                logParts[2] = "]赋值为";
                                logParts[3] = text15;
                                logParts[4] = "，mainGet[";
                                logParts[5] = text11;
                                logParts[6] = "]赋值为true";
                                IndicatorCalculator.LogState(string.Concat(logParts));
                                // Saves the new main contract in the first ini section from 0 to 2
                                // whose ProductID matches, and clears its
                                // MainInstrumentPreOpenInt; with no match the ini is left
                                // unchanged.
                                for (int i = 0; i < 3; i++)
                                {
                                    string productId = FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "ProductID");
                                    if (productId.Equals(text11))
                                    {
                                        FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "MainInstrumentID", text15);
                                        FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, i.ToString(), "MainInstrumentPreOpenInt", string.Empty);
                                        break;
                                    }
                                }
                                // CsvDir is joined by plain concatenation, so it must already end
                                // with a directory separator. The file name follows the same
                                // contract_period pattern that the scan reads.
                                string path = string.Concat(new string[]
                                {
                                    IndicatorCalculator.CsvDir,
                                    text15,
                                    "_",
                                    IndicatorCalculator.BarPeriods[text11],
                                    ".csv"
                                });
                                // num25 and num26 recover the day and time this request sent for
                                // the returned contract; they stay 0 and -1 when no segment
                                // matches. The request must split into more than three '#' pieces,
                                // which means at least one segment. For example, in "tag
                                // X#P#m5#C1_d1_t1,C2_d2_t2" each ',' piece is split on '_', and
                                // its first part is cut to its last '#' field, giving C1 and then
                                // C2. The first one equal to the returned contract supplies the
                                // day and time.
                                int num25 = 0;
                                double num26 = -1.0;
                                if (text12.Contains("#"))
                                {
                                    char[] separator4 = new char[]
                                    {
                                        '#'
                                    };
                                    if (text12.Split(separator4).Length > 3)
                                    {
                                        string[] array10;
                                        if (text12.Contains(","))
                                        {
                                            char[] separator5 = new char[]
                                            {
                                                ','
                                            };
                                            array10 = text12.Split(separator5);
                                        }
                                        else
                                        {
                                            array10 = new string[]
                                            {
                                                text12
                                            };
                                        }
                                        string[] array11 = array10;
                                        for (int l = 0; l < array11.Length; l++)
                                        {
                                            string text17 = array11[l];
                                            if (text17.Contains("_"))
                                            {
                                                char[] separator6 = new char[]
                                                {
                                                    '_'
                                                };
                                                string[] array12 = text17.Split(separator6);
                                                string text18 = array12[0];
                                                if (text18.Contains("#"))
                                                {
                                                    char[] separator7 = new char[]
                                                    {
                                                        '#'
                                                    };
                                                    text18 = text18.Split(separator7).Last<string>();
                                                }
                                                if (text18.Equals(text15))
                                                {
                                                    // A matching piece with fewer than three '_' fields
                                                    // ends the search and keeps the defaults.
                                                    if (array12.Length <= 2)
                                                    {
                                                        break;
                                                    }
                                                    try
                                                    {
                                                        num25 = int.Parse(array12[1]);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    try
                                                    {
                                                        num26 = double.Parse(array12[2]);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                // num27 and num28 are the day and time in the first two fields of
                                // the first server row. They stay at int.MaxValue and
                                // double.MaxValue when that row has fewer than two fields or a
                                // field fails to parse, and the comparison below then treats the
                                // server data as later.
                                string[] array13;
                                if (text16.Contains("#"))
                                {
                                    char[] separator8 = new char[]
                                    {
                                        '#'
                                    };
                                    array13 = text16.Split(separator8);
                                }
                                else
                                {
                                    array13 = new string[]
                                    {
                                        text16
                                    };
                                }
                                int num27 = 2147483647;
                                double num28 = 1.7976931348623157E+308;
                                string[] array14 = array13[0].Split(new char[]
                                {
                                    ','
                                });
                                if (array14.Length > 1)
                                {
                                    try
                                    {
                                        num27 = int.Parse(array14[0]);
                                    }
                                    catch
                                    {
                                    }
                                    try
                                    {
                                        num28 = double.Parse(array14[1]);
                                    }
                                    catch
                                    {
                                    }
                                }
                                // 服务器返回的csv尾部位置
                                int num29 = dictionary2[text11];
                                // 已下载的数据从服务器末尾出发，花的时间、间隔日数，csv新增长度
                                if (num27 > num25 || (num27 == num25 && num28 > num26))
                                {
                                    if (num25 > 0 && num26 >= 0.0 && num27 > 0 && num28 >= 0.0 && IndicatorCalculator.CalcTradingSeconds(FileUtil.FindExchangeIndex(text11), num25, (int)num26, num27, (int)num28, IndicatorCalculator.ContractYear[text11], IndicatorCalculator.BatchCounts[text11], IndicatorCalculator.TradeSessions[text11].wkBegin, IndicatorCalculator.TradeSessions[text11].wkEnd) >= 28800)
                                    {
                                        FileUtil.ClearTextFile(path);
                                        // 重新请求
                                        num29 = 0;
                                    }
                                    else
                                    {
                                        num29--;
                                        if (num29 < 0)
                                        {
                                            num29 = 0;
                                        }
                                    }
                                }
                                // Server rows are joined again with CRLF between them and no
                                // trailing line break before being merged.
                                string text19 = string.Empty;
                                int num33 = array13.Length;
                                for (int l = 0; l < num33; l++)
                                {
                                    text19 += array13[l];
                                    if (l < num33 - 1)
                                    {
                                        text19 += "\r\n";
                                    }
                                }
                                // 把服务器返回的csv写入本地，已有csv收缩num29行后写入csv，即丢弃尾部num29行后写入新数据
                                FileUtil.ReplaceLastLines(path, text19, num29);
                                // Set only after a successful merge; the other outcomes report a
                                // message but leave this flag unchanged.
                                IndicatorCalculator.BackfillCompleted[text11] = true;
                                // 已连接上，而且获得了数据
                                text13 = text11 + "从服务器补数据完毕";
                            }
                            else
                            {
                                text13 = text11 + "从服务器得到的数据缺乏逗号，不是行情数据";
                            }
                        }
                        else
                        {
                            text13 = text11 + "从服务器得到的主力合约是" + text15 + "，它并非" + text11 + "的合约";
                        }
                    }
                    // 服务请求没有返回数据，可能云服务器今天尚未提供数据
                    else if (text14 == null)
                    {
                        text13 = text11 + "从服务器得到的数据为空";
                    }
                    else
                    {
                        text13 = text11 + "从服务器得到的数据未指定主力合约";
                    }
                    // The outcome text is logged and shown on the active form; in the success case
                    // it was set just after the merge.
                    IndicatorCalculator.LogOrder(text13);
                    if (IndicatorCalculator.IsChartFormActive)
                    {
                        Label label = IndicatorCalculator.UiInvoker;
                        FormChart.del_Report reportCallback = FormChart.reportCallback;
                        array6 = new object[]
                        {
                            text13
                        };
                        label.Invoke(reportCallback, array6);
                    }
                    else
                    {
                        Label label = IndicatorCalculator.UiInvoker;
                        FormLogin.del_Report reportCallback2 = FormLogin.reportCallback;
                        array6 = new object[]
                        {
                            text13
                        };
                        label.Invoke(reportCallback2, array6);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the client, the reply parsing or the file writes lands
                    // here; the message is shown and logged, and the loop moves on to the next
                    // product.
                    string message = ex.Message;
                    text13 = message + "（从服务器补数据报错）";
                    if (IndicatorCalculator.IsChartFormActive)
                    {
                        Label label = IndicatorCalculator.UiInvoker;
                        FormChart.del_Report reportCallback = FormChart.reportCallback;
                        array6 = new object[]
                        {
                            text13
                        };
                        label.Invoke(reportCallback, array6);
                    }
                    else
                    {
                        Label label = IndicatorCalculator.UiInvoker;
                        FormLogin.del_Report reportCallback2 = FormLogin.reportCallback;
                        array6 = new object[]
                        {
                            text13
                        };
                        label.Invoke(reportCallback2, array6);
                    }
                    IndicatorCalculator.LogOrder(text13);
                }
            }
        }
    }
}
