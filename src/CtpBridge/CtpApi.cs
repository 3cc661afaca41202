/*
 * Bridges a native CTP trading library to the program through static P/Invoke entry points and the
 * callbacks that library calls back into, and drives the login sequence from those callbacks. On
 * the trading side, a front-connected event starts LoginTrade. The login reply then takes one of
 * two paths: on the day's first login it resets the day's local files and requests settlement
 * confirmation, whose reply queries every instrument; on a repeat login for the same trading day
 * it restores saved profit and re-selects products. On the market side, a front-connected event
 * starts LoginMarket, and the login reply unsubscribes inactive instruments. The handlers read and
 * write shared static state on IndicatorCalculator and reach the forms through UiLabel.Invoke.
 * Each error path clears the relevant connected flag and re-enables the login buttons of the
 * active form.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;

namespace CtpBridge
{
    /// <summary>
    /// Holds the marshalled record layouts, the callback delegate types with their registered
    /// instances, and thin wrappers that turn strings into terminated char arrays for the native
    /// calls.
    /// </summary>
    internal class CtpApi
    {
        /// <summary>
        /// Error part of a native response; ErrorId zero means success, which is the only thing
        /// IsError tests, and ErrorMsg is a fixed in-line buffer of 81 characters.
        /// </summary>
        public struct RspInfoField
        {
            public int ErrorId; [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 81)] public string ErrorMsg;
        }

        /// <summary>
        /// Instrument record delivered by the instrument query. The struct keeps the default
        /// sequential layout, so field order, types and SizeConst values have to match the native
        /// record exactly; changing one shifts every later field and garbles what the callback
        /// reads. OnRspQryInstrument uses only InstrumentId, ProductId, ExchangeId, PriceTick and
        /// VolumeMultiple.
        /// </summary>
        public struct InstrumentField
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)] public string InstrumentId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string ExchangeId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)] public string InstrumentName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)] public string ExchangeInstId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)] public string ProductId;
            /// <summary>
            /// char fields follow the struct's default character set, which marshals each one as a
            /// single byte in the native layout.
            /// </summary>
            public char ProductClass;
            public int DeliveryYear;
            public int DeliveryMonth;
            public int MaxMarketOrderVolume;
            public int MinMarketOrderVolume;
            public int MaxLimitOrderVolume;
            public int MinLimitOrderVolume;
            public int VolumeMultiple;
            public double PriceTick;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string CreateDate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string OpenDate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string ExpireDate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string StartDelivDate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string EndDelivDate;
            public char InstLifePhase;
            public int IsTrading;
            public char PositionType;
            public char PositionDateType;
            public double LongMarginRatio;
            public double ShortMarginRatio;
            public char MaxMarginSideAlgorithm;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)] public string UnderlyingInstrId;
            public double StrikePrice;
            public char OptionsType;
            public double UnderlyingMultiple;
            public char CombinationType;
        }

        /// <summary>
        /// Login reply shared by the trading and market logins; OnRspTdUserLogin reads TradingDay,
        /// FrontId, SessionId and MaxOrderRef, parsing the text fields with int.Parse where numbers
        /// are needed.
        /// </summary>
        public struct RspUserLoginField
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string TradingDay;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string LoginTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)] public string BrokerId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string UserId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)] public string SystemInfo;
            public int FrontId;
            public int SessionId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)] public string MaxOrderRef;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string ShfeTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string DceTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string CzceTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string FfexTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string IneTime;
        }

        /// <summary>
        /// Settlement confirmation record; the reply handler never reads its contents and checks
        /// only the accompanying error info.
        /// </summary>
        public struct SettlementInfoConfirmField
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)] public string BrokerId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 13)] public string InvestorId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string ConfirmDate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)] public string ConfirmTime;
        }

        /// <summary>
        /// Callback signatures the native side invokes; each ref parameter receives a native record
        /// by pointer, which is marshalled into the managed struct before the handler runs.
        /// </summary>
        public delegate void MdFrontConnectedHandler();
        public delegate void TdFrontConnectedHandler();
        /// <summary>
        /// Instrument and error callbacks carry one record plus isLast, while the login and
        /// settlement callbacks also carry error info.
        /// </summary>
        public delegate void QryInstrumentHandler(ref InstrumentField instrument, bool isLast);
        public delegate void TdErrorHandler(ref RspInfoField rspInfo, bool isLast);
        public delegate void MdErrorHandler(ref RspInfoField rspInfo, bool isLast);

        public delegate void MdUserLoginHandler(ref RspUserLoginField loginField, ref RspInfoField rspInfo, bool isLast);
        public delegate void TdUserLoginHandler(ref RspUserLoginField loginField, ref RspInfoField rspInfo, bool isLast);

        public delegate void SettlementConfirmHandler(ref SettlementInfoConfirmField confirmField, ref RspInfoField rspInfo, bool isLast);

        /// <summary>
        /// Any form control will do; handlers use it only as a target for Invoke, which runs form
        /// callbacks on the thread owning the control and waits for them to finish. It has to be
        /// assigned before any callback arrives, or the handler throws.
        /// </summary>
        public static Label UiLabel;

        /// <summary>
        /// Trading front connected: announces this on the active form and sends the trading login,
        /// whose reply arrives in OnRspTdUserLogin.
        /// </summary>
        private static void OnTdFrontConnected()
        {
            // Once IsConnected is true, a repeated connect event does nothing, so no second login
            // is sent.
            if (TechnicalIndicators.IndicatorCalculator.IsConnected)
                return;
            TechnicalIndicators.IndicatorCalculator.LogOrder("onTdFrontConnectedCallback（交易已连接）\r\n请求交易登录 -------------------");
            // The chart form takes priority; when neither form is active, only the log records the
            // event.
            if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                UiLabel.Invoke(CTPUI.FormChart.reportCallback, new object[] { "交易已连接，请求交易登录" });
            else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
                UiLabel.Invoke(CTPUI.FormLogin.reportCallback, new object[] { "交易已连接，请求交易登录" });
            LoginTrade();
        }
        /// <summary>
        /// Keeping the delegate in a static field keeps it reachable, so the garbage collector
        /// cannot free it while native code holds its function pointer; TdFrontConnected exposes
        /// the same instance for registration.
        /// </summary>
        private static TdFrontConnectedHandler tdFrontConnectedCallback = new TdFrontConnectedHandler(OnTdFrontConnected);
        public static TdFrontConnectedHandler TdFrontConnected = tdFrontConnectedCallback;
        /// <summary>
        /// Passing TdFrontConnected rather than a new delegate keeps the registered instance the
        /// one held in the static field; the same pairing applies to every Register method below.
        /// </summary>
        [DllImport("CTP.dll", EntryPoint = "?registerOnTdFrontConnected@@YGXP6GHXZ@Z", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterOnTdFrontConnected(TdFrontConnectedHandler handler); // 交易前置已连接

        /// <summary>
        /// A response counts as failed whenever ErrorId is non-zero; the message text is not
        /// consulted.
        /// </summary>
        private static bool IsError(RspInfoField rspInfo)
        {
            return rspInfo.ErrorId != 0;
        }
        /// <summary>
        /// Handles the trading login reply and acts only on the packet flagged isLast.
        /// </summary>
        private static void OnRspTdUserLogin(ref RspUserLoginField loginField, ref RspInfoField rspInfo, bool isLast)
        {
            if (isLast)
            {
                // On failure, the trading side is marked disconnected and the login controls are
                // re-enabled for a retry; the chart-form branch returns without touching the login
                // form's buttons.
                if (IsError(rspInfo))
                {
                    TechnicalIndicators.IndicatorCalculator.LogOrder("onRspTdUserLoginCallback（交易登录回报）：" + rspInfo.ErrorMsg);
                    TechnicalIndicators.IndicatorCalculator.IsConnected = false;
                    if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                    {
                        UiLabel.Invoke(CTPUI.FormChart.enableLoginBtnCallback, new object[] { true });
                        UiLabel.Invoke(CTPUI.FormChart.enablePrdBtnCallback, new object[] { true });
                        return;
                    }
                    else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
                    {
                        UiLabel.Invoke(CTPUI.FormLogin.enableLoginBtnCallback, new object[] { true });
                        UiLabel.Invoke(CTPUI.FormLogin.enablePrdBtnCallback, new object[] { true });
                        UiLabel.Invoke(CTPUI.FormLogin.enableEntryBtnCallback, new object[] { true });
                    }
                    return;
                }
                TechnicalIndicators.IndicatorCalculator.LogOrder("onRspTdUserLoginCallback（交易已登录）");
                try
                {
                    // If TradingDay does not parse, the exception is swallowed and CurrentDay
                    // keeps the value it held before.
                    TechnicalIndicators.IndicatorCalculator.CurrentDay = int.Parse(loginField.TradingDay);
                }
                catch { }
                // ErrorCount and MaxTimeOfDay come from NumberHelper, not from the reply, even
                // though the state log below labels them loginDate and loginTime.
                TechnicalIndicators.IndicatorCalculator.ErrorCount = Common.NumberHelper.GetErrorCode();
                // The value is floored before the int cast, so 12.9 becomes 12 and -0.5 becomes
                // -1; multiplying by 1 leaves it unchanged.
                TechnicalIndicators.IndicatorCalculator.MaxTimeOfDay = (int)(Math.Floor(Common.NumberHelper.ReadDefaultValue() * 1));
                TechnicalIndicators.IndicatorCalculator.FrontId = loginField.FrontId; // 前置编号
                TechnicalIndicators.IndicatorCalculator.PositionCount = loginField.SessionId; // 会话编号
                TechnicalIndicators.IndicatorCalculator.LogState("loginTradingDay = " + TechnicalIndicators.IndicatorCalculator.CurrentDay.ToString() +
                    "\r\nloginDate = " + TechnicalIndicators.IndicatorCalculator.ErrorCount.ToString() +
                    "\r\nloginTime = " + TechnicalIndicators.IndicatorCalculator.MaxTimeOfDay.ToString() +
                    "\r\nfrontID = " + TechnicalIndicators.IndicatorCalculator.FrontId.ToString() +
                    "\r\nsessionID = " + TechnicalIndicators.IndicatorCalculator.PositionCount.ToString());
                // The last trading day stored in the account file decides whether this is the
                // first login of the day; a missing or non-numeric value falls back to 0.
                string lastDayText = App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.AccountFile, "Account", "LastLoginTradingDay");
                int lastTradingDay;
                try
                {
                    lastTradingDay = int.Parse(lastDayText);
                }
                catch
                {
                    lastTradingDay = 0;
                }
                // IsChartVisible is true unless a positive stored day equals CurrentDay. A stored
                // 0 gives true; stored 7 with CurrentDay 7 gives false; stored 7 with CurrentDay 8
                // gives true.
                TechnicalIndicators.IndicatorCalculator.IsChartVisible = !(lastTradingDay > 0 && TechnicalIndicators.IndicatorCalculator.CurrentDay == lastTradingDay);
                if (TechnicalIndicators.IndicatorCalculator.IsChartVisible)
                {
                    // On the first login of the day, Ref is reset to 3 in both account files
                    // before the comparison with MaxOrderRef below, so that comparison can still
                    // raise it.
                    App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.AccountFile, "Order", "Ref", "3");
                    App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.VirtualAccountFile, "Order", "Ref", "3");
                    TechnicalIndicators.IndicatorCalculator.LogState("这是" + TechnicalIndicators.IndicatorCalculator.BrokerId + "_" + TechnicalIndicators.IndicatorCalculator.UserId + "账户在此交易日的首次登录，清空detectedOrders、detectedTrades，本地最大报单序号初始化为3");
                    App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.AccountFile, "Profit", "CloseProfit", "0");
                    App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.VirtualAccountFile, "Profit", "CloseProfit", "0");
                    // In PendingNoteC, files whose names contain _Trade.ini get Fee and NetProfit
                    // zeroed, and other files are left alone.
                    var files
                        = System.IO.Directory.GetFiles(TechnicalIndicators.IndicatorCalculator.PendingNoteC);
                    foreach (string file in files)
                        if (file.Contains("_Trade.ini"))
                        {
                            App.Config.FileUtil.WriteIniValue(file, "Profit", "Fee", "0");
                            App.Config.FileUtil.WriteIniValue(file, "Profit", "NetProfit", "0");
                        }
                    // In LongRecordDirectory the same zeroing applies to _Trade.ini files, and
                    // _Order.ini files are emptied; matching is by substring anywhere in the full
                    // path.
                    files = System.IO.Directory.GetFiles(TechnicalIndicators.IndicatorCalculator.LongRecordDirectory);
                    foreach (string file in files)
                        if (file.Contains("_Trade.ini"))
                        {
                            App.Config.FileUtil.WriteIniValue(file, "Profit", "Fee", "0");
                            App.Config.FileUtil.WriteIniValue(file, "Profit", "NetProfit", "0");
                        }
                        else if (file.Contains("_Order.ini"))
                            App.Config.FileUtil.ClearTextFile(file);
                    TechnicalIndicators.IndicatorCalculator.LogState("清空整个账户的当日平仓净利，清空各品种当日平仓净利、手续费、挂单记录");
                    // Files matching _prices.ini here, and _line.csv below, are emptied with
                    // ClearTextFile rather than deleted.
                    files = System.IO.Directory.GetFiles(TechnicalIndicators.IndicatorCalculator.IniDirectory);
                    foreach (string file in files)
                        if (file.Contains("_prices.ini"))
                            App.Config.FileUtil.ClearTextFile(file);
                    files = System.IO.Directory.GetFiles(TechnicalIndicators.IndicatorCalculator.CsvDir);
                    foreach (string file in files)
                        if (file.Contains("_line.csv"))
                            App.Config.FileUtil.ClearTextFile(file);
                    TechnicalIndicators.IndicatorCalculator.LogState("清空盘口记录、分时线记录");
                }
                else
                {
                    // On a repeat login the trading side is marked connected here and saved profit
                    // is reloaded instead of cleared; the first-login branch leaves IsConnected as
                    // it was.
                    TechnicalIndicators.IndicatorCalculator.IsConnected = true;
                    TechnicalIndicators.IndicatorCalculator.LoadProfitFromConfig();
                    if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                        UiLabel.Invoke(CTPUI.FormChart.updateFormChartTextCallback);
                }
                // The larger of the exchange's MaxOrderRef and the local Ref is kept in the
                // account file; a non-numeric MaxOrderRef counts as 3.
                string maxOrderRefText = loginField.MaxOrderRef;
                int exchangeRef;
                try
                {
                    exchangeRef = int.Parse(maxOrderRefText);
                }
                catch
                {
                    exchangeRef = 3;
                }
                int localRef;
                try
                {
                    // A missing or non-numeric local Ref is rewritten as 3 in the file before the
                    // comparison.
                    localRef = int.Parse(App.Config.FileUtil.ReadIniValue(TechnicalIndicators.IndicatorCalculator.AccountFile, "Order", "Ref"));
                }
                catch
                {
                    App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.AccountFile, "Order", "Ref", "3");
                    localRef = 3;
                }
                TechnicalIndicators.IndicatorCalculator.LogState("最大报单序号的本地记录为" + localRef.ToString() + "，交易所给的是" + exchangeRef.ToString());
                // With local 3 and exchange 15, 15 is stored; with local 20 and exchange 15, 20
                // stays; equal values keep the local one.
                if (localRef < exchangeRef)
                {
                    localRef = exchangeRef;
                    App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.AccountFile, "Order", "Ref", localRef.ToString());
                    TechnicalIndicators.IndicatorCalculator.LogState("交易所给的较大，依此修改本地记录");
                }
                else
                    TechnicalIndicators.IndicatorCalculator.LogState("本地记录并不比交易所给的小，因此本地记录不变");
                // On the first-login path the chain continues with settlement confirmation, whose
                // reply arrives in OnRspSettlementInfoConfirm.
                if (TechnicalIndicators.IndicatorCalculator.IsChartVisible)
                {
                    TechnicalIndicators.IndicatorCalculator.LogState("本交易日首次登录，请求结算确认 -------------------");
                    if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                        UiLabel.Invoke(CTPUI.FormChart.reportCallback, new object[] { "本交易日首次登录，准备结算确认，如无反应，可重启程序" });
                    else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
                        UiLabel.Invoke(CTPUI.FormLogin.reportCallback, new object[] { "本交易日首次登录，准备结算确认，如无反应，可重启程序" });
                    ConfirmSettlement();
                }
                else
                {
                    TechnicalIndicators.IndicatorCalculator.LogState("本交易日不是首次登录");
                    
                    // On a repeat login, PlannedCodes are filtered into ActiveProductIds, and
                    // OnProductsSelected then runs with that list in place; count is captured once
                    // before the loop starts.
                    var codes
                        = TechnicalIndicators.IndicatorCalculator.PlannedCodes;
                    int index, count;
                    for (count = codes.Count, index = 0; index < count; index++)
                    {
                        string code = codes[index];{
                            {
                                // A code is added only if it is pending and not already filtered,
                                // which keeps ActiveProductIds free of duplicates.
                                if (TechnicalIndicators.IndicatorCalculator.LegalProductIds.Contains(code)
                                    && !TechnicalIndicators.IndicatorCalculator.ActiveProductIds.Contains(code))
                                    TechnicalIndicators.IndicatorCalculator.ActiveProductIds.Add(code);
                            }
                        }
                    }
                    TechnicalIndicators.IndicatorCalculator.LogState("slctPrds = " + App.Config.FileUtil.FormatStringList(TechnicalIndicators.IndicatorCalculator.ActiveProductIds));
                    TechnicalIndicators.IndicatorCalculator.OnProductsSelected();
                }
            }
        }
        private static TdUserLoginHandler tdUserLoginCallback = new TdUserLoginHandler(OnRspTdUserLogin);
        public static TdUserLoginHandler TdUserLogin = tdUserLoginCallback;
        [DllImport("CTP.dll", EntryPoint = "?registerOnRspTdUserLogin@@YGXP6GHPAUCThostFtdcRspUserLoginField@@PAUCThostFtdcRspInfoField@@_N@Z@Z", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterOnRspTdUserLogin(TdUserLoginHandler handler);

        /// <summary>
        /// Handles the settlement confirmation reply on its last packet. Failure is treated like a
        /// failed trading login; success starts the query for all instruments, whose records arrive
        /// one by one in OnRspQryInstrument.
        /// </summary>
        private static void OnRspSettlementInfoConfirm(ref SettlementInfoConfirmField confirmField, ref RspInfoField rspInfo, bool isLast)
        {
            if (isLast)
            {
                if (IsError(rspInfo))
                {
                    TechnicalIndicators.IndicatorCalculator.LogOrder("onRspSettlementInfoConfirmCallback（结算确认回报）：" + rspInfo.ErrorMsg);
                    TechnicalIndicators.IndicatorCalculator.IsConnected = false;
                    if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                    {
                        UiLabel.Invoke(CTPUI.FormChart.enableLoginBtnCallback, new object[] { true });
                        UiLabel.Invoke(CTPUI.FormChart.enablePrdBtnCallback, new object[] { true });
                        return;
                    }
                    else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
                    {
                        UiLabel.Invoke(CTPUI.FormLogin.enableLoginBtnCallback, new object[] { true });
                        UiLabel.Invoke(CTPUI.FormLogin.enablePrdBtnCallback, new object[] { true });
                        UiLabel.Invoke(CTPUI.FormLogin.enableEntryBtnCallback, new object[] { true });
                    }
                    return;
                }
                // Passing "all" makes ReqQryInstrument send the query with every filter field
                // null.
                ReqQryInstrument("all");
                TechnicalIndicators.IndicatorCalculator.LogOrder("onRspSettlementInfoConfirmCallback（结算确认完毕）\r\n请求查询所有合约 -------------------");
                if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                    UiLabel.Invoke(CTPUI.FormChart.reportCallback, new object[] { "本交易日首次登录后结算确认完毕，正在查询所有合约……" });
                else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
                    UiLabel.Invoke(CTPUI.FormLogin.reportCallback, new object[] { "本交易日首次登录后结算确认完毕，准备查询所有合约" });
                // Timer1 on the login form is switched on whichever form is active, since this
                // call is outside the form checks above.
                UiLabel.Invoke(CTPUI.FormLogin.controlTimer1Callback, new object[] { true });
            }
        }
        private static SettlementConfirmHandler settlementConfirmCallback = new SettlementConfirmHandler(OnRspSettlementInfoConfirm);
        public static SettlementConfirmHandler SettlementConfirm = settlementConfirmCallback;
        [DllImport("CTP.dll", EntryPoint = "?registerOnRspSettlementInfoConfirm@@YGXP6GHPAUCThostFtdcSettlementInfoConfirmField@@PAUCThostFtdcRspInfoField@@_N@Z@Z", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterOnRspSettlementInfoConfirm(SettlementConfirmHandler handler);

        /// <summary>
        /// Registers each returned instrument with IndicatorCalculator by id, product, exchange,
        /// price tick and volume multiple; isLast is not consulted, so every packet is processed.
        /// </summary>
        private static void OnRspQryInstrument(ref InstrumentField instrument, bool isLast)
        {
            // While IsReviewed is true, instrument records are dropped without logging.
            if (!TechnicalIndicators.IndicatorCalculator.IsReviewed)
                {
                TechnicalIndicators.IndicatorCalculator.LogOrder("onRspQryInstrumentCallback（查询合约回报）" + instrument.InstrumentId);
                TechnicalIndicators.IndicatorCalculator.RegisterInstrument(instrument.InstrumentId, instrument.ProductId, instrument.ExchangeId, instrument.PriceTick, instrument.VolumeMultiple);
            }
        }
        private static QryInstrumentHandler qryInstrumentCallback = new QryInstrumentHandler(OnRspQryInstrument);
        public static QryInstrumentHandler QryInstrument = qryInstrumentCallback;
        [DllImport("CTP.dll", EntryPoint = "?registerOnRspQryInstrument@@YGXP6GHPAUCThostFtdcInstrumentField@@_N@Z@Z", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterOnRspQryInstrument(QryInstrumentHandler handler);

        /// <summary>
        /// Trading error after login: reported on the chart form if it is active, otherwise on the
        /// login form through a plain else. The trading side is then marked disconnected and the
        /// login controls are re-enabled. Unlike the login handlers, it acts on every packet.
        /// </summary>
        private static void OnRspTdError(ref RspInfoField rspInfo, bool isLast)
        {
            TechnicalIndicators.IndicatorCalculator.LogOrder("交易报错\r\n" + rspInfo.ErrorMsg);
            if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                UiLabel.Invoke(CTPUI.FormChart.reportCallback, new object[] { rspInfo.ErrorMsg + "（登录后交易报错）" });
            else
                UiLabel.Invoke(CTPUI.FormLogin.reportCallback, new object[] { rspInfo.ErrorMsg + "（登录后交易报错）" });
            TechnicalIndicators.IndicatorCalculator.IsConnected = false;
            if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
            {
                UiLabel.Invoke(CTPUI.FormChart.enableLoginBtnCallback, new object[] { true });
                UiLabel.Invoke(CTPUI.FormChart.enablePrdBtnCallback, new object[] { true });
                return;
            }
            else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
            {
                UiLabel.Invoke(CTPUI.FormLogin.enableLoginBtnCallback, new object[] { true });
                UiLabel.Invoke(CTPUI.FormLogin.enablePrdBtnCallback, new object[] { true });
                UiLabel.Invoke(CTPUI.FormLogin.enableEntryBtnCallback, new object[] { true });
            }
        }
        private static TdErrorHandler tdErrorCallback = new TdErrorHandler(OnRspTdError);
        public static TdErrorHandler TdError = tdErrorCallback;
        [DllImport("CTP.dll", EntryPoint = "?registerOnRspTdError@@YGXP6GHPAUCThostFtdcRspInfoField@@_N@Z@Z", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterOnRspTdError(TdErrorHandler handler);

        /// <summary>
        /// Market front connected: sends the market login, whose reply arrives in OnRspMdUserLogin.
        /// </summary>
        private static void OnMdFrontConnected()
        {
            // A successful market login sets IsAutoSave, so later connect events are ignored here.
            if (TechnicalIndicators.IndicatorCalculator.IsAutoSave)
                return;
            TechnicalIndicators.IndicatorCalculator.LogOrder("onMdFrontConnectedCallback（行情已连接）");
            // The status text appears only when ScrollOffset is below 1, and the nested else-if
            // belongs to the inner if; Timer3 and the login below run regardless.
            if (TechnicalIndicators.IndicatorCalculator.ScrollOffset < 1)
                if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                    UiLabel.Invoke(CTPUI.FormChart.reportCallback, new object[] { "交易已登录，行情已连接，准备行情登录" });
                else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
                    UiLabel.Invoke(CTPUI.FormLogin.reportCallback, new object[] { "交易已登录，行情已连接，准备行情登录" });
            UiLabel.Invoke(CTPUI.FormLogin.controlTimer3Callback, new object[] { true });
            LoginMarket();
        }
        private static MdFrontConnectedHandler mdFrontConnectedCallback = new MdFrontConnectedHandler(OnMdFrontConnected);
        public static MdFrontConnectedHandler MdFrontConnected = mdFrontConnectedCallback;
        [DllImport("CTP.dll", EntryPoint = "?registerOnMdFrontConnected@@YGXP6GHXZ@Z", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterOnMdFrontConnected(MdFrontConnectedHandler handler);

        /// <summary>
        /// Market login reply, handled on its last packet; failure clears IsAutoSave and re-enables
        /// the login controls in the same way as the trading handlers.
        /// </summary>
        private static void OnRspMdUserLogin(ref RspUserLoginField loginField, ref RspInfoField rspInfo, bool isLast)
        {
            if (isLast)
            {
                if (IsError(rspInfo))
                {
                    TechnicalIndicators.IndicatorCalculator.LogOrder("onRspMdUserLoginCallback（行情登录回报）：" + rspInfo.ErrorMsg);
                    TechnicalIndicators.IndicatorCalculator.IsAutoSave = false;
                    if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                    {
                        UiLabel.Invoke(CTPUI.FormChart.enableLoginBtnCallback, new object[] { true });
                        UiLabel.Invoke(CTPUI.FormChart.enablePrdBtnCallback, new object[] { true });
                        return;
                    }
                    else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
                    {
                        UiLabel.Invoke(CTPUI.FormLogin.enableLoginBtnCallback, new object[] { true });
                        UiLabel.Invoke(CTPUI.FormLogin.enablePrdBtnCallback, new object[] { true });
                        UiLabel.Invoke(CTPUI.FormLogin.enableEntryBtnCallback, new object[] { true });
                    }
                    return;
                }
                // IsAutoSave marks the market side logged in before inactive instruments are
                // unsubscribed.
                TechnicalIndicators.IndicatorCalculator.IsAutoSave = true;
                TechnicalIndicators.IndicatorCalculator.UnsubscribeInactiveInstruments();
                TechnicalIndicators.IndicatorCalculator.LogOrder("onRspMdUserLoginCallback（行情已登录）");
            }
        }
        private static MdUserLoginHandler mdUserLoginCallback = new MdUserLoginHandler(OnRspMdUserLogin);
        public static MdUserLoginHandler MdUserLogin = mdUserLoginCallback;
        [DllImport("CTP.dll", EntryPoint = "?registerOnRspMdUserLogin@@YGXP6GHPAUCThostFtdcRspUserLoginField@@PAUCThostFtdcRspInfoField@@_N@Z@Z", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterOnRspMdUserLogin(MdUserLoginHandler handler);

        /// <summary>
        /// Market error after login: follows the same pattern as OnRspTdError, but it clears
        /// IsAutoSave and reports only to a form marked active.
        /// </summary>
        private static void OnRspMdError(ref RspInfoField rspInfo, bool isLast)
        {
            TechnicalIndicators.IndicatorCalculator.LogOrder("行情报错\r\n" + rspInfo.ErrorMsg);
            if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
                UiLabel.Invoke(CTPUI.FormChart.reportCallback, new object[] { rspInfo.ErrorMsg + "（登录后行情报错）" });
            else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
                UiLabel.Invoke(CTPUI.FormLogin.reportCallback, new object[] { rspInfo.ErrorMsg + "（登录后行情报错）" });
            TechnicalIndicators.IndicatorCalculator.IsAutoSave = false;
            if (TechnicalIndicators.IndicatorCalculator.IsChartFormActive)
            {
                UiLabel.Invoke(CTPUI.FormChart.enableLoginBtnCallback, new object[] { true });
                UiLabel.Invoke(CTPUI.FormChart.enablePrdBtnCallback, new object[] { true });
                return;
            }
            else if (TechnicalIndicators.IndicatorCalculator.IsLoginFormActive)
            {
                UiLabel.Invoke(CTPUI.FormLogin.enableLoginBtnCallback, new object[] { true });
                UiLabel.Invoke(CTPUI.FormLogin.enablePrdBtnCallback, new object[] { true });
                UiLabel.Invoke(CTPUI.FormLogin.enableEntryBtnCallback, new object[] { true });
            }
        }
        private static MdErrorHandler mdErrorCallback = new MdErrorHandler(OnRspMdError);
        public static MdErrorHandler MdError = mdErrorCallback;
        [DllImport("CTP.dll", EntryPoint = "?registerOnRspMdError@@YGXP6GHPAUCThostFtdcRspInfoField@@_N@Z@Z", CallingConvention = CallingConvention.StdCall)]
        public static extern void RegisterOnRspMdError(MdErrorHandler handler);

        /// <summary>
        /// The native entry points take char arrays; the public wrappers append \0 so the native
        /// side receives a terminated string.
        /// </summary>
        [DllImport("CTP.dll", EntryPoint = "_connectTd")]
        private static extern void ConnectTdNative(char[] frontAddress);

        /// <summary>
        /// Starts the trading connection; its connected event arrives in OnTdFrontConnected.
        /// </summary>
        public static void ConnectTrade()
        {
            // The text in TradeFrontAddress is passed as the trading front address.
            ConnectTdNative((TechnicalIndicators.IndicatorCalculator.TradeFrontAddress + "\0").ToCharArray());
        }

        [DllImport("CTP.dll", EntryPoint = "_getTradingDay")]
        private static extern void GetTradingDayNative(StringBuilder tradingDay);

        /// <summary>
        /// Has the native side write the current trading day into a 255-character buffer and
        /// returns the text as written.
        /// </summary>
        public static string ReadTradingDay()
        {
            StringBuilder tradingDay = new StringBuilder(255);
            GetTradingDayNative(tradingDay);
            return tradingDay.ToString();
        }

        [DllImport("CTP.dll", EntryPoint = "_loginByTd")]
        private static extern void LoginByTdNative(
                char[] frontAddress, char[] brokerId, char[] userId, char[] password, char[] userProductInfo,
                char[] interfaceProductInfo, char[] protocolInfo, char[] macAddress, char[] oneTimePassword, char[] clientIp
            );

        /// <summary>
        /// Sends the trading login with BrokerId, UserId and LoginPassword from
        /// IndicatorCalculator. The front address and the product, protocol, MAC, one-time password
        /// and IP arguments are passed as null.
        /// </summary>
        public static void LoginTrade()
        {
            LoginByTdNative(
                null, (TechnicalIndicators.IndicatorCalculator.BrokerId + "\0").ToCharArray(), (TechnicalIndicators.IndicatorCalculator.UserId + "\0").ToCharArray(), (TechnicalIndicators.IndicatorCalculator.LoginPassword + "\0").ToCharArray(), null,
                null, null, null, null, null
            );
        }

        [DllImport("CTP.dll", EntryPoint = "_ReqSettlementInfoConfirm")]
        private static extern void ReqSettlementInfoConfirmNative(
            char[] brokerId, char[] investorId, char[] confirmDate, char[] confirmTime
            );

        /// <summary>
        /// Requests settlement confirmation with UserId as the investor id; confirm date and time
        /// are left null.
        /// </summary>
        public static void ConfirmSettlement()
        {
            ReqSettlementInfoConfirmNative((TechnicalIndicators.IndicatorCalculator.BrokerId + "\0").ToCharArray(), (TechnicalIndicators.IndicatorCalculator.UserId + "\0").ToCharArray(), null, null);
        }

        [DllImport("CTP.dll", EntryPoint = "_ReqQryInstrument")]
        private static extern void ReqQryInstrumentNative(char[] instrumentId, char[] exchangeId, char[] exchangeInstId, char[] productId);

        /// <summary>
        /// Passing "all" sends the query with every filter null, and any other text is sent as the
        /// instrument id; a null argument throws at the Equals call.
        /// </summary>
        public static void ReqQryInstrument(string instrumentId)
        {
            if (instrumentId.Equals("all"))
                ReqQryInstrumentNative(null, null, null, null);
            else
                ReqQryInstrumentNative((instrumentId + "\0").ToCharArray(), null, null, null);
        }

        [DllImport("CTP.dll", EntryPoint = "_connectMd")]
        private static extern void ConnectMdNative(char[] frontAddress);

        /// <summary>
        /// Starts the market-data connection; its connected event arrives in OnMdFrontConnected.
        /// </summary>
        public static void ConnectMarket()
        {
            // The text in MarketFrontAddress is passed as the market-data front address.
            ConnectMdNative((TechnicalIndicators.IndicatorCalculator.MarketFrontAddress + "\0").ToCharArray());
        }

        [DllImport("CTP.dll", EntryPoint = "_loginByMd")]
        private static extern void LoginByMdNative(
                char[] frontAddress, char[] brokerId, char[] userId, char[] password, char[] userProductInfo,
                char[] interfaceProductInfo, char[] protocolInfo, char[] macAddress, char[] oneTimePassword, char[] clientIp
            );

        /// <summary>
        /// Takes the same arguments as LoginTrade but uses the market-data entry point, and its
        /// reply arrives in OnRspMdUserLogin.
        /// </summary>
        public static void LoginMarket()
        {
            LoginByMdNative(
                null, (TechnicalIndicators.IndicatorCalculator.BrokerId + "\0").ToCharArray(), (TechnicalIndicators.IndicatorCalculator.UserId + "\0").ToCharArray(), (TechnicalIndicators.IndicatorCalculator.LoginPassword + "\0").ToCharArray(), null,
                null, null, null, null, null
            );
        }

        [DllImport("CTP.dll", EntryPoint = "_SubscribeMarketData")]
        private static extern void SubscribeMarketDataNative(char[] instrumentIds);

        /// <summary>
        /// The whole string goes to the native side as one terminated array.
        /// </summary>
        public static void SubscribeQuotes(string instrumentIds)
        {
            SubscribeMarketDataNative((instrumentIds + "\0").ToCharArray());
        }

        [DllImport("CTP.dll", EntryPoint = "_UnSubscribeMarketData")]
        private static extern void UnsubscribeMarketDataNative(char[] instrumentIds);

        /// <summary>
        /// Mirrors SubscribeQuotes for the unsubscribe entry point.
        /// </summary>
        public static void UnsubscribeQuotes(string instrumentIds)
        {
            UnsubscribeMarketDataNative((instrumentIds + "\0").ToCharArray());
        }

        /// <summary>
        /// Unlike the other imports, this one is public, uses Cdecl, and takes the array exactly as
        /// the caller builds it.
        /// </summary>
        [DllImport("CTP.dll", EntryPoint = "?setLogPath@@YAXPAD@Z", CallingConvention = CallingConvention.Cdecl)]
        public static extern void SetLogPath(char[] logPath);
    } // CtpApi
}
