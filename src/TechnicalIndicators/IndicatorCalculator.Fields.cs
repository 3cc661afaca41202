/*
 * Holds the shared, process-wide state of the partial IndicatorCalculator class as public static
 * fields: file and folder paths built from the working directory, session counters and flags,
 * chart drawing colours, and many string-keyed dictionaries and lists. The initialisers run before
 * the type is first used, top to bottom in this file, so each path can build on the ones declared
 * above it. No field is readonly, so any code in the program can replace a value. Derived paths
 * are computed once and are not refreshed when the field they were built from is later reassigned.
 */
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace TechnicalIndicators
{
    internal partial class IndicatorCalculator
    {
        /// <summary>
        /// Computed once during type initialisation by passing the result of ReadComputerName2 to
        /// SanitizeName. An exception thrown by either call would surface as a
        /// TypeInitializationException and leave every static member of this class unusable for the
        /// rest of the process.
        /// </summary>
        public static string ClientTag = SanitizeName(ReadComputerName2());

        /// <summary>
        /// Reads the working directory only once and appends a backslash, so plain file names can
        /// be concatenated directly. For a working directory W, BaseDir is W\ and IniDir becomes
        /// W\ini\. Changing the working directory afterwards does not move any path built here.
        /// </summary>
        public static string BaseDir = Directory.GetCurrentDirectory() + "\\";

        /// <summary>
        /// Must stay below BaseDir, because initialisers in one file run in textual order. Moved
        /// above, it would read a null BaseDir, and string concatenation treats null as empty,
        /// leaving the relative path ini\ instead of W\ini\.
        /// </summary>
        public static string IniDir = IndicatorCalculator.BaseDir + "ini\\";

        /// <summary>
        /// Each of the following file fields is a fixed file name appended to IniDir, for example
        /// W\ini\InsPrd.ini here. Reassigning IniDir later leaves all of them pointing at the old
        /// folder.
        /// </summary>
        public static string InsPrdIniFile = IndicatorCalculator.IniDir + "InsPrd.ini";

        public static string LegalProductsFile = IndicatorCalculator.IniDir + "LegalProducts.txt";

        public static string LegalInstrumentsFile = IndicatorCalculator.IniDir + "LegalInstruments.txt";

        public static string AppIniFile = IndicatorCalculator.IniDir + "App.ini";

        public static string LoginIniFile = IndicatorCalculator.IniDir + "Login.ini";

        /// <summary>
        /// Resolves to the file Set.ini inside IniDir, whatever the field name suggests.
        /// </summary>
        public static string ProductInfoFile = IndicatorCalculator.IniDir + "Set.ini";

        public static string RandomSetIniFile = IndicatorCalculator.IniDir + "RandomSet.ini";

        public static string ReviewSetIniFile = IndicatorCalculator.IniDir + "ReviewSet.ini";

        /// <summary>
        /// Resolves to Products.ini inside IniDir.
        /// </summary>
        public static string ExpiredInfoPath = IndicatorCalculator.IniDir + "Products.ini";

        /// <summary>
        /// Resolves to PlannedProducts.ini inside IniDir.
        /// </summary>
        public static string OrderRecordPath = IndicatorCalculator.IniDir + "PlannedProducts.ini";

        public static string StrategiesIniFile = IndicatorCalculator.IniDir + "Strategies.ini";

        /// <summary>
        /// Unlike the ini files, both log files sit directly in BaseDir, giving W\Log.txt and
        /// W\LogBackup.txt.
        /// </summary>
        public static string LogFile = IndicatorCalculator.BaseDir + "Log.txt";

        public static string LogBackupFile = IndicatorCalculator.BaseDir + "LogBackup.txt";

        /// <summary>
        /// Ends with a backslash like BaseDir, so a file name can be appended without adding a
        /// separator.
        /// </summary>
        public static string CsvDir = IndicatorCalculator.BaseDir + "csv\\";

        /// <summary>
        /// Points at the market subfolder of IniDir, W\ini\market\, with a trailing separator.
        /// </summary>
        public static string IniDirectory = IndicatorCalculator.IniDir + "market\\";

        /// <summary>
        /// These fields start as empty strings rather than null, so string operations on them
        /// before they are assigned do not throw.
        /// </summary>
        public static string PendingNoteA = string.Empty;

        public static string AccountFile = string.Empty;

        public static string PendingNoteC = string.Empty;

        public static string PendingNoteD = string.Empty;

        /// <summary>
        /// Must come after IniDir and before VirtualAccountFile, which builds on it; the result is
        /// W\ini\virtual\.
        /// </summary>
        public static string LongRecordDirectory = IndicatorCalculator.IniDir + "virtual\\";

        /// <summary>
        /// Resolves to W\ini\virtual\Account.ini, computed once from LongRecordDirectory.
        /// </summary>
        public static string VirtualAccountFile = IndicatorCalculator.LongRecordDirectory + "Account.ini";

        public static string LogTag = string.Empty;

        public static string SelectedAccount = string.Empty;

        public static string ConfigFile = string.Empty;

        /// <summary>
        /// Resolves to intr.txt inside IniDir.
        /// </summary>
        public static string InterestRateFile = IndicatorCalculator.IniDir + "intr.txt";

        /// <summary>
        /// Both selection indexes start at -1, which is outside any zero-based row or column range,
        /// so they never match a real cell until assigned.
        /// </summary>
        public static int SelectedRowIndex = -1;

        public static int SelectedColumnIndex = -1;

        /// <summary>
        /// Each row is a dictionary from a column key to its text. The list starts empty; a
        /// separate empty list is created for the backup, so clearing one list object does not
        /// clear the other.
        /// </summary>
        public static List<Dictionary<string, string>> CsvRows = new List<Dictionary<string, string>>();

        public static List<Dictionary<string, string>> CsvRowsBackup = new List<Dictionary<string, string>>();

        /// <summary>
        /// The connection and login strings all start empty.
        /// </summary>
        public static string MarketFrontAddress = string.Empty;

        public static string TradeFrontAddress = string.Empty;

        public static string BrokerId = string.Empty;

        public static string UserId = string.Empty;

        public static string LoginPassword = string.Empty;

        /// <summary>
        /// The integer counters and indexes from here on start at zero.
        /// </summary>
        public static int FrontId = 0;

        public static int PositionCount = 0;

        public static int TradeCount = 0;

        public static int RetryCount = 0;

        public static int PageIndex = 0;

        public static int CurrentDay = 0;

        public static int ErrorCount = 0;

        public static int MaxTimeOfDay = 0;

        /// <summary>
        /// The screen size starts at zero; integer division by either value before it is set would
        /// throw DivideByZeroException.
        /// </summary>
        public static int ScreenWidth = 0;

        public static int ScreenHeight = 0;

        public static bool IsDirty = false;

        public static string ProductCodeFilter = string.Empty;

        public static string AccountFilter = string.Empty;

        /// <summary>
        /// Starts at 500, while TimeoutMs below starts at 2000, four times as large.
        /// </summary>
        public static int PollIntervalMs = 500;

        public static int RandomDateValue = 0;

        /// <summary>
        /// Starts at -1, unlike RandomDateValue and the other numeric defaults here, which start at
        /// zero.
        /// </summary>
        public static double RandomTimeValue = -1d;

        public static int TimeoutMs = 2000;

        public static int ScrollOffset = 0;

        /// <summary>
        /// All of these flags start false.
        /// </summary>
        public static bool IsChartVisible = false;

        public static bool IsDataServerPaused = false;

        public static bool IsAutoSave = false;

        public static bool IsConnected = false;

        public static bool IsBacktest = false;

        public static int DealStage = 0;

        public static int BarCount = 0;

        public static bool IsReviewed = false;

        public static bool IsLocked = false;

        public static int RecordCount = 0;

        public static bool IsLoginFormActive = false;

        public static bool IsChartFormActive = false;

        public static bool DetailVisible = false;

        /// <summary>
        /// Each list starts empty and holds plain strings; duplicates are not prevented by
        /// List&lt;string&gt;.
        /// </summary>
        public static List<string> ProductCodes = new List<string>();

        public static List<string> AccountNames = new List<string>();

        public static List<string> LegalProductIds = new List<string>();

        public static List<string> ActiveMainContracts = new List<string>();

        /// <summary>
        /// Every dictionary declared here uses the default string comparer, which is ordinal and
        /// case-sensitive, so keys that differ only in letter case are separate entries.
        /// </summary>
        public static Dictionary<string, string> InstrumentNames = new Dictionary<string, string>();

        public static List<string> ExcludedCodes = new List<string>();

        public static List<string> PlannedCodes = new List<string>();

        public static List<string> ActiveProductIds = new List<string>();

        /// <summary>
        /// These four values start at one million (1E+06), while ClosedProfit and FeeRate below
        /// start at zero.
        /// </summary>
        public static double MaxPositionValue = 1E+06;

        public static double ChartValue = 1E+06;

        public static double Equity = 1E+06;

        public static double MaxLossLimit = 1E+06;

        public static double ClosedProfit = 0.0;

        public static double FeeRate = 0.0;

        public static int DealCount = 0;

        public static List<string> ChangedCodes = new List<string>();

        /// <summary>
        /// A fixed array of three slots, each initialised to an empty string; valid indexes are 0
        /// to 2, and index 3 throws IndexOutOfRangeException.
        /// </summary>
        public static string[] InstrumentCodes = new string[]
        {
            string.Empty,
            string.Empty,
            string.Empty
        };

        /// <summary>
        /// Also three slots, matching InstrumentCodes in length, each starting as an empty string.
        /// </summary>
        public static string[] ContractNames = new string[]
        {
            string.Empty,
            string.Empty,
            string.Empty
        };

        /// <summary>
        /// Starts as an empty list of text lines.
        /// </summary>
        public static List<string> LogLines = new List<string>();

        public static string FirstInstrumentCode = string.Empty;

        public static bool IsSoundOn = false;

        public static int ActiveLegCount = 0;

        /// <summary>
        /// Color is a value type, so reading one of these fields and changing the copy never alters
        /// the stored colour.
        /// </summary>
        public static Color BuyColor = Color.DarkOrange;

        public static Color SellColor = Color.DarkSeaGreen;

        public static Color AlertColor = Color.Magenta;

        public static Color ChartLineColor = Color.Cyan;

        public static Color OrderMarkerColor = Color.White;

        /// <summary>
        /// Color.FromArgb with three arguments gives a fully opaque colour; (100, 100, 100) is a
        /// darker grey than the (160, 160, 160) used below.
        /// </summary>
        public static Color GridColor = Color.FromArgb(100, 100, 100);

        public static Color MutedColor = Color.FromArgb(160, 160, 160);

        /// <summary>
        /// Three slots, each equal to MutedColor, but stored in their own array, so replacing a
        /// slot leaves MutedColor unchanged.
        /// </summary>
        public static Color[] MutedColors = new Color[]
        {
            Color.FromArgb(160, 160, 160),
            Color.FromArgb(160, 160, 160),
            Color.FromArgb(160, 160, 160)
        };

        /// <summary>
        /// Index 0 is red, 1 is cyan and 2 is the (160, 160, 160) grey.
        /// </summary>
        public static Color[] WarningColors = new Color[]
        {
            Color.Red,
            Color.Cyan,
            Color.FromArgb(160, 160, 160)
        };

        public static Color AxisColor = Color.FromArgb(160, 160, 160);

        public static Color HeaderTextColor = Color.White;

        public static Color LineMainIndColor = Color.Yellow;

        /// <summary>
        /// Two entries, red then cyan; LineColors below holds the same pair in a separate array.
        /// </summary>
        public static Color[] TrendColors = new Color[]
        {
            Color.Red,
            Color.Cyan
        };

        /// <summary>
        /// Five entries ordered red, orange (255, 160, 0), yellow, yellow-green (160, 255, 0) and
        /// blue (0, 160, 255); valid indexes are 0 to 4.
        /// </summary>
        public static Color[] HeatColors = new Color[]
        {
            Color.Red,
            Color.FromArgb(255, 160, 0),
            Color.FromArgb(255, 255, 0),
            Color.FromArgb(160, 255, 0),
            Color.FromArgb(0, 160, 255)
        };

        /// <summary>
        /// Same five colours in the same order as HeatColors, but a separate array, so changes to
        /// one do not reach the other.
        /// </summary>
        public static Color[] EmaColors = new Color[]
        {
            Color.Red,
            Color.FromArgb(255, 160, 0),
            Color.FromArgb(255, 255, 0),
            Color.FromArgb(160, 255, 0),
            Color.FromArgb(0, 160, 255)
        };

        /// <summary>
        /// Three entries: yellow, orange and yellow-green; BbiBollColors below starts with
        /// identical values in its own array.
        /// </summary>
        public static Color[] BollColors = new Color[]
        {
            Color.Yellow,
            Color.FromArgb(255, 160, 0),
            Color.FromArgb(160, 255, 0)
        };

        public static Color[] BbiBollColors = new Color[]
        {
            Color.Yellow,
            Color.FromArgb(255, 160, 0),
            Color.FromArgb(160, 255, 0)
        };

        /// <summary>
        /// Five entries, so indexes 0 to 4 are valid.
        /// </summary>
        public static Color[] EnvelopeColors = new Color[]
        {
            Color.White,
            Color.FromArgb(255, 160, 0),
            Color.Red,
            Color.Yellow,
            Color.FromArgb(160, 255, 0)
        };

        public static Color BackColor = Color.White;

        public static Color[] LineColors = new Color[]
        {
            Color.Red,
            Color.Cyan
        };

        /// <summary>
        /// Three entries: white, orange and magenta.
        /// </summary>
        public static Color[] BandColors = new Color[]
        {
            Color.White,
            Color.FromArgb(255, 160, 0),
            Color.Magenta
        };

        /// <summary>
        /// Four entries, valid indexes 0 to 3.
        /// </summary>
        public static Color[] CrColors = new Color[]
        {
            Color.White,
            Color.Yellow,
            Color.FromArgb(255, 160, 0),
            Color.Red
        };

        /// <summary>
        /// Four entries; the last is cyan, whereas CrColors ends with red.
        /// </summary>
        public static Color[] GradeColors = new Color[]
        {
            Color.White,
            Color.FromArgb(255, 160, 0),
            Color.Red,
            Color.Cyan
        };

        /// <summary>
        /// DmaColors, ArbrColors and PsyColors each hold two entries, so only indexes 0 and 1 are
        /// valid.
        /// </summary>
        public static Color[] DmaColors = new Color[]
        {
            Color.White,
            Color.Red
        };

        public static Color[] ArbrColors = new Color[]
        {
            Color.White,
            Color.Yellow
        };

        public static Color[] PsyColors = new Color[]
        {
            Color.White,
            Color.Yellow
        };

        public static Color ForeColor = Color.White;

        public static Color SelectionColor = Color.White;

        public static Color AtrColor = Color.White;

        /// <summary>
        /// Four entries; the last is the same (160, 160, 160) grey used by MutedColor.
        /// </summary>
        public static Color[] DmiColors = new Color[]
        {
            Color.FromArgb(255, 160, 0),
            Color.FromArgb(160, 255, 0),
            Color.White,
            Color.FromArgb(160, 160, 160)
        };

        public static Color CciColor = Color.White;

        public static Color CursorColor = Color.White;

        public static Color NoteColor = Color.Yellow;

        /// <summary>
        /// Three entries; BiasColors below starts with the same three in a separate array.
        /// </summary>
        public static Color[] BorderColors = new Color[]
        {
            Color.White,
            Color.Yellow,
            Color.FromArgb(255, 160, 0)
        };

        public static Color[] BiasColors = new Color[]
        {
            Color.White,
            Color.Yellow,
            Color.FromArgb(255, 160, 0)
        };

        public static Color ErrorColor = Color.Red;

        public static Color AsiColor = Color.White;

        /// <summary>
        /// The string-keyed dictionaries from here on all start empty. Reading a missing key
        /// through the indexer throws KeyNotFoundException, Add with an existing key throws
        /// ArgumentException, and assigning through the indexer inserts or overwrites.
        /// </summary>
        public static Dictionary<string, bool> PositionFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> OrderFlags = new Dictionary<string, bool>();

        public static Dictionary<string, double> PositionValues = new Dictionary<string, double>();

        public static Dictionary<string, double> PriceLevels = new Dictionary<string, double>();

        public static Dictionary<string, int> StrategyPosition = new Dictionary<string, int>();

        public static Dictionary<string, double> MarginValues = new Dictionary<string, double>();

        public static Dictionary<string, int> DealSizes = new Dictionary<string, int>();

        public static Dictionary<string, string> ProductLabels = new Dictionary<string, string>();

        public static Dictionary<string, double> UnitSize = new Dictionary<string, double>();

        public static Dictionary<string, int> ContractMultiplier = new Dictionary<string, int>();

        public static Dictionary<string, double> MarginRate = new Dictionary<string, double>();

        public static Dictionary<string, int> LotCounts = new Dictionary<string, int>();

        /// <summary>
        /// AskPrice and BidPrice are separate dictionaries from BidPrices and PrimaryBidPrice
        /// below, so writing one never updates the others.
        /// </summary>
        public static Dictionary<string, double> AskPrice = new Dictionary<string, double>();

        public static Dictionary<string, double> BidPrice = new Dictionary<string, double>();

        public static Dictionary<string, int> AskVolume = new Dictionary<string, int>();

        public static Dictionary<string, int> BidVolume = new Dictionary<string, int>();

        public static Dictionary<string, double> ReturnValues = new Dictionary<string, double>();

        public static Dictionary<string, int> StreakCounts = new Dictionary<string, int>();

        public static Dictionary<string, double> VarianceValues = new Dictionary<string, double>();

        public static Dictionary<string, double> DrawdownValues = new Dictionary<string, double>();

        public static Dictionary<string, double> LastLowBreak = new Dictionary<string, double>();

        public static Dictionary<string, double> DayHigh = new Dictionary<string, double>();

        public static Dictionary<string, double> DayLow = new Dictionary<string, double>();

        public static Dictionary<string, double> HighPrices = new Dictionary<string, double>();

        public static Dictionary<string, double> LastShortPrice = new Dictionary<string, double>();

        public static Dictionary<string, double> MidPrices = new Dictionary<string, double>();

        public static Dictionary<string, double> BidPrices = new Dictionary<string, double>();

        /// <summary>
        /// These waiting flags start with no entries, so a key that was never set has no value at
        /// all rather than false; TryGetValue or ContainsKey distinguishes the two.
        /// </summary>
        public static Dictionary<string, bool> CoverWaiting = new Dictionary<string, bool>();

        public static Dictionary<string, bool> BuyWaiting = new Dictionary<string, bool>();

        public static Dictionary<string, bool> SellWaiting = new Dictionary<string, bool>();

        public static Dictionary<string, bool> ShortWaiting = new Dictionary<string, bool>();

        /// <summary>
        /// Each of these four maps stores one CTPUI.DealPackage per key; assigning again through
        /// the indexer replaces the earlier package for that key.
        /// </summary>
        public static Dictionary<string, CTPUI.DealPackage> BuyCloseDeals = new Dictionary<string, CTPUI.DealPackage>();

        public static Dictionary<string, CTPUI.DealPackage> BuyOpenDeals = new Dictionary<string, CTPUI.DealPackage>();

        public static Dictionary<string, CTPUI.DealPackage> SellCloseDeals = new Dictionary<string, CTPUI.DealPackage>();

        public static Dictionary<string, CTPUI.DealPackage> DealPackagesD = new Dictionary<string, CTPUI.DealPackage>();

        public static Dictionary<string, int> BarIndexes = new Dictionary<string, int>();

        public static Dictionary<string, int> SegmentIndexes = new Dictionary<string, int>();

        public static Dictionary<string, int> BuyTrigger = new Dictionary<string, int>();

        public static Dictionary<string, int> CloseBarIndexes = new Dictionary<string, int>();

        public static Dictionary<string, int> CoverLots = new Dictionary<string, int>();

        public static Dictionary<string, int> BuyLots = new Dictionary<string, int>();

        public static Dictionary<string, int> RoundCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> ShortLots = new Dictionary<string, int>();

        public static Dictionary<string, bool> AllowReopen = new Dictionary<string, bool>();

        public static Dictionary<string, bool> ApprovedFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> AutoQuotaEnabled = new Dictionary<string, bool>();

        public static Dictionary<string, bool> IsOrderBusy = new Dictionary<string, bool>();

        public static Dictionary<string, bool> AlertFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> ClosedFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> ActiveFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> PausedFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> LockedFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> ExpiredFlags = new Dictionary<string, bool>();

        public static Dictionary<string, double> TargetValues = new Dictionary<string, double>();

        public static Dictionary<string, double> StopValues = new Dictionary<string, double>();

        public static Dictionary<string, bool> WatchFlags = new Dictionary<string, bool>();

        public static Dictionary<string, double> EquityValues = new Dictionary<string, double>();

        public static Dictionary<string, double> CashValues = new Dictionary<string, double>();

        public static Dictionary<string, double> CoverPrice = new Dictionary<string, double>();

        public static Dictionary<string, bool> ScanFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> FilterFlags = new Dictionary<string, bool>();

        public static Dictionary<string, int> RankValues = new Dictionary<string, int>();

        public static Dictionary<string, bool> FollowWebFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> BackfillCompleted = new Dictionary<string, bool>();

        public static Dictionary<string, bool> LongFlags = new Dictionary<string, bool>();

        public static Dictionary<string, string> ContractCodes = new Dictionary<string, string>();

        public static Dictionary<string, double> AverageValues = new Dictionary<string, double>();

        public static Dictionary<string, bool> AcceptFlags = new Dictionary<string, bool>();

        public static Dictionary<string, double> DayOpen = new Dictionary<string, double>();

        public static Dictionary<string, int> DayVolume = new Dictionary<string, int>();

        public static Dictionary<string, double> UpperLimitPrice = new Dictionary<string, double>();

        public static Dictionary<string, double> LowerLimitPrice = new Dictionary<string, double>();

        public static Dictionary<string, double> RangeHigh = new Dictionary<string, double>();

        public static Dictionary<string, double> CommissionValues = new Dictionary<string, double>();

        public static Dictionary<string, bool> IsAboveRange = new Dictionary<string, bool>();

        public static Dictionary<string, double> BetaValues = new Dictionary<string, double>();

        public static Dictionary<string, int> RowCounts = new Dictionary<string, int>();

        public static Dictionary<string, double> ScoreValues = new Dictionary<string, double>();

        public static Dictionary<string, int> GroupCounts = new Dictionary<string, int>();

        public static Dictionary<string, double> WeightValues = new Dictionary<string, double>();

        public static Dictionary<string, double> RateValues = new Dictionary<string, double>();

        public static Dictionary<string, int> AvailableOpen = new Dictionary<string, int>();

        public static Dictionary<string, int> AvailableClose = new Dictionary<string, int>();

        public static Dictionary<string, string> BarPeriods = new Dictionary<string, string>();

        /// <summary>
        /// Maps a key to a CTPUI.TradeTimes value; the map starts empty.
        /// </summary>
        public static Dictionary<string, CTPUI.TradeTimes> TradeSessions = new Dictionary<string, CTPUI.TradeTimes>();

        public static Dictionary<string, int> ContractYear = new Dictionary<string, int>();

        public static Dictionary<string, int> BatchCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> BarSizes = new Dictionary<string, int>();

        public static Dictionary<string, int> BarCounts = new Dictionary<string, int>();

        public static Dictionary<string, double> TurnoverValues = new Dictionary<string, double>();

        public static Dictionary<string, int> DayBarCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> TradeSizes = new Dictionary<string, int>();

        public static Dictionary<string, int> Period = new Dictionary<string, int>();

        public static Dictionary<string, double> MarkerScale = new Dictionary<string, double>();

        /// <summary>
        /// Only the outer dictionary is created here. A key's bar list must be created and stored
        /// before bars can be appended to it.
        /// </summary>
        public static Dictionary<string, List<CTPUI.Bar>> BarSeries = new Dictionary<string, List<CTPUI.Bar>>();

        /// <summary>
        /// As with BarSeries, each key needs its own list created before segments are added.
        /// </summary>
        public static Dictionary<string, List<CTPUI.ChartSegment>> SegmentHistory = new Dictionary<string, List<CTPUI.ChartSegment>>();

        /// <summary>
        /// A separate dictionary from BarCounts above; the two hold independent values for the same
        /// key.
        /// </summary>
        public static Dictionary<string, int> BarCounts2 = new Dictionary<string, int>();

        public static Dictionary<string, int> VisibleStart = new Dictionary<string, int>();

        public static Dictionary<string, int> VisibleEnd = new Dictionary<string, int>();

        public static Dictionary<string, int> AttemptCounts = new Dictionary<string, int>();

        public static Dictionary<string, double> LiquidityValues = new Dictionary<string, double>();

        public static Dictionary<string, int> PanelTop = new Dictionary<string, int>();

        public static Dictionary<string, double> DepthValues = new Dictionary<string, double>();

        public static Dictionary<string, double> ImpactValues = new Dictionary<string, double>();

        public static Dictionary<string, int> BarWidth = new Dictionary<string, int>();

        public static Dictionary<string, int> BarCenterShift = new Dictionary<string, int>();

        public static Dictionary<string, int> VisibleBarCount = new Dictionary<string, int>();

        public static Dictionary<string, double> ExposureValues = new Dictionary<string, double>();

        public static Dictionary<string, double> LeverageValues = new Dictionary<string, double>();

        public static Dictionary<string, double> HedgeValues = new Dictionary<string, double>();

        public static Dictionary<string, string> IndicatorTypes = new Dictionary<string, string>();

        /// <summary>
        /// The period arrays are not sized here; each key's array length is whatever is stored for
        /// it, so indexing must respect the stored array's Length.
        /// </summary>
        public static Dictionary<string, int[]> MaPeriods = new Dictionary<string, int[]>();

        public static Dictionary<string, int[]> EmaPeriods = new Dictionary<string, int[]>();

        public static Dictionary<string, int> BollPeriod = new Dictionary<string, int>();

        public static Dictionary<string, double> BollWidth = new Dictionary<string, double>();

        public static Dictionary<string, int[]> BbiBollPeriods = new Dictionary<string, int[]>();

        /// <summary>
        /// Distinct from BbiBollPeriods above: identifiers are case-sensitive, and this one maps to
        /// a single int rather than an array.
        /// </summary>
        public static Dictionary<string, int> BbibollPeriod = new Dictionary<string, int>();

        public static Dictionary<string, double> BbibollWidth = new Dictionary<string, double>();

        public static Dictionary<string, int> EnePeriod = new Dictionary<string, int>();

        public static Dictionary<string, int[]> BucketRanges = new Dictionary<string, int[]>();

        public static Dictionary<string, int[]> BbiPeriods = new Dictionary<string, int[]>();

        /// <summary>
        /// Maps a key to a list of names; the inner lists are not created here.
        /// </summary>
        public static Dictionary<string, List<string>> IndicatorNames = new Dictionary<string, List<string>>();

        public static Dictionary<string, int> IndicatorCounts = new Dictionary<string, int>();

        public static Dictionary<string, int[]> KdjParams = new Dictionary<string, int[]>();

        public static Dictionary<string, int> CrossCounts = new Dictionary<string, int>();

        public static Dictionary<string, int[]> CycleRanges = new Dictionary<string, int[]>();

        public static Dictionary<string, int[]> DmaPeriods = new Dictionary<string, int[]>();

        public static Dictionary<string, int> ArbrPeriod = new Dictionary<string, int>();

        public static Dictionary<string, int[]> PsyPeriods = new Dictionary<string, int[]>();

        public static Dictionary<string, int> WrPeriod = new Dictionary<string, int>();

        public static Dictionary<string, int> DipCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> AtrPeriod = new Dictionary<string, int>();

        public static Dictionary<string, int[]> DmiPeriods = new Dictionary<string, int[]>();

        public static Dictionary<string, int> CciPeriods = new Dictionary<string, int>();

        public static Dictionary<string, int> RocPeriods = new Dictionary<string, int>();

        public static Dictionary<string, int[]> RsiPeriods = new Dictionary<string, int[]>();

        public static Dictionary<string, int[]> BiasPeriods = new Dictionary<string, int[]>();

        public static Dictionary<string, int> PriceAreaHeight = new Dictionary<string, int>();

        public static Dictionary<string, int> MomentumCounts = new Dictionary<string, int>();

        /// <summary>
        /// A two-level map: reading a value needs the outer key and then the inner key to be
        /// present, and each inner dictionary must be created before entries can be added.
        /// </summary>
        public static Dictionary<string, Dictionary<string, double>> MaxIndicatorValues = new Dictionary<string, Dictionary<string, double>>();

        public static Dictionary<string, Dictionary<string, double>> MinIndicatorValues = new Dictionary<string, Dictionary<string, double>>();

        /// <summary>
        /// Another two-level map with no inner dictionaries created at start.
        /// </summary>
        public static Dictionary<string, Dictionary<string, double>> IndustryWeights = new Dictionary<string, Dictionary<string, double>>();

        public static Dictionary<string, int[]> SectorRanges = new Dictionary<string, int[]>();

        public static Dictionary<string, int[]> RegionRanges = new Dictionary<string, int[]>();

        public static Dictionary<string, int[]> IndustryRanges = new Dictionary<string, int[]>();

        public static Dictionary<string, int[]> ClusterRanges = new Dictionary<string, int[]>();

        public static Dictionary<string, bool> OpenFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> CloseFlags = new Dictionary<string, bool>();

        public static Dictionary<string, double> AltUpperMarkerPrice = new Dictionary<string, double>();

        public static Dictionary<string, double> AltLowerMarkerPrice = new Dictionary<string, double>();

        public static Dictionary<string, double> BasisValues = new Dictionary<string, double>();

        public static Dictionary<string, double> ForwardValues = new Dictionary<string, double>();

        public static Dictionary<string, double> AltMarkerOffsetRatio = new Dictionary<string, double>();

        public static Dictionary<string, int> AltPriceAreaHeight = new Dictionary<string, int>();

        public static Dictionary<string, int> ExpiryCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> StrikeCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> AltLabelX = new Dictionary<string, int>();

        public static Dictionary<string, int> TenorCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> CouponCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> YieldCounts = new Dictionary<string, int>();

        public static Dictionary<string, bool> CallFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> PutFlags = new Dictionary<string, bool>();

        public static Dictionary<string, int> MaxPositions = new Dictionary<string, int>();

        public static Dictionary<string, int> BlockCounts = new Dictionary<string, int>();

        public static Dictionary<string, double> NoiseValues = new Dictionary<string, double>();

        public static Dictionary<string, int> SmoothCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> DepthCounts = new Dictionary<string, int>();

        public static Dictionary<string, int> WidthCounts = new Dictionary<string, int>();

        public static Dictionary<string, double> HalfLifeValues = new Dictionary<string, double>();

        public static Dictionary<string, double> AlphaValues = new Dictionary<string, double>();

        public static Dictionary<string, double> LongCost = new Dictionary<string, double>();

        public static Dictionary<string, double> GammaValues = new Dictionary<string, double>();

        public static Dictionary<string, int> LongPosition = new Dictionary<string, int>();

        public static Dictionary<string, int> BuyVolume = new Dictionary<string, int>();

        public static Dictionary<string, double> PrimaryBidPrice = new Dictionary<string, double>();

        public static Dictionary<string, double> DeltaValues = new Dictionary<string, double>();

        public static Dictionary<string, int> CloseSellVolume = new Dictionary<string, int>();

        public static Dictionary<string, int> CloseBuyVolume = new Dictionary<string, int>();

        public static Dictionary<string, bool> ReadyFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> IsAltLayout = new Dictionary<string, bool>();

        public static Dictionary<string, bool> DoneFlags = new Dictionary<string, bool>();

        public static Dictionary<string, bool> FailFlags = new Dictionary<string, bool>();

        public static Dictionary<string, double> AverageCostPrice = new Dictionary<string, double>();

        /// <summary>
        /// Maps a key to a list of CTPUI.Order; only the outer map exists at start.
        /// </summary>
        public static Dictionary<string, List<CTPUI.Order>> FinishedOrders = new Dictionary<string, List<CTPUI.Order>>();

        /// <summary>
        /// LongPositions, PositionsByAccount, LongPositions2 and LongYesterdayPositions are four
        /// independent maps of position lists; adding to one does not affect the others.
        /// </summary>
        public static Dictionary<string, List<CTPUI.Position>> LongPositions = new Dictionary<string, List<CTPUI.Position>>();

        public static Dictionary<string, List<CTPUI.Position>> PositionsByAccount = new Dictionary<string, List<CTPUI.Position>>();

        public static Dictionary<string, List<CTPUI.Order>> LongOrdersByContract = new Dictionary<string, List<CTPUI.Order>>();

        public static Dictionary<string, List<CTPUI.Position>> LongPositions2 = new Dictionary<string, List<CTPUI.Position>>();

        public static Dictionary<string, List<CTPUI.Position>> LongYesterdayPositions = new Dictionary<string, List<CTPUI.Position>>();

        public static Dictionary<string, double> ReserveValues = new Dictionary<string, double>();

        public static Dictionary<string, int> ReserveCounts = new Dictionary<string, int>();

        public static Dictionary<string, string> AliasLabels = new Dictionary<string, string>();

        public static Dictionary<string, bool> EnabledFlags = new Dictionary<string, bool>();

        /// <summary>
        /// The form references all start null; calling a member through one before it is assigned
        /// throws NullReferenceException, so each needs a null check before use.
        /// </summary>
        public static CTPUI.FormAccounts AccountsForm = null;

        public static CTPUI.FormProducts ProductsForm = null;

        public static CTPUI.FormRandomProducts RandomProductsForm = null;

        public static CTPUI.FormReviewProducts ReviewProductsForm = null;

        public static CTPUI.FormReview ReviewForm = null;

        public static CTPUI.FormLogin LoginForm = null;

        public static CTPUI.FormChart ChartForm = null;

        public static CTPUI.FormDetail DetailForm = null;

        public static CTPUI.FormSupply SupplyForm = null;

        public static CTPUI.FormMarginFee MarginFeeForm = null;

        public static CTPUI.FormChangeInstrument ChangeInstrumentForm = null;

        public static CTPUI.FormEditInd EditIndicatorForm = null;

        public static CTPUI.FormVars VarsForm = null;

        /// <summary>
        /// Like the other form fields, holds at most one instance at a time; assigning a new form
        /// replaces the reference without closing the previous one.
        /// </summary>
        public static CTPUI.FormWarn WarnForm = null;
    }
}
