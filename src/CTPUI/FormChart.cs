/*
 * Declares the state, shared callbacks, Windows Forms controls and native imports of the FormChart
 * window, without any method bodies. The private flags and counters are per instance and start at
 * false or zero. The delegate fields and the invoker Label are static, so every FormChart instance
 * reads and writes the same values, and each delegate stays null until some code assigns it. The
 * two extern methods send calls into a native library that the runtime loads only when one of them
 * is first called.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace CTPUI
{
    public partial class FormChart : Form
    {
        /// <summary>
        /// Each flag and counter here is initialized to its type's default value, so a new form
        /// starts with every flag false and every number zero.
        /// </summary>
        private bool accountSwitchAllowed = false;
        private bool isLoginInProgress = false;
        private bool isBusy = false;
        /// <summary>
        /// Held as a double, unlike the int fields that follow, so it can store fractional values.
        /// </summary>
        private double cursorPrice = 0;
        private int labelTop = 0;
        private int dayBeginIndex = 0;
        private int dragStartX = 0;
        private int dragStartY = 0;
        private int lastMouseX = 0;
        private int lastMouseY = 0;
        private int activeTabIndex = 0;

        #region
        /// <summary>
        /// These callbacks are static fields, so assigning one replaces it for every FormChart
        /// instance. Calling one while it is still null throws a NullReferenceException. A delegate
        /// bound to an instance method also keeps that instance reachable for as long as the field
        /// refers to it.
        /// </summary>
        public static del_SaveAccounts saveAccountsCallback;

        public static del_EnableAccList enableAccListCallback;

        public static del_EnableLoginBtn enableLoginBtnCallback;

        public static del_EnablePrdBtn enablePrdBtnCallback;

        public static del_BeforeLogin startLoginCallback;

        public static del_ControlTimer1 controlTimer1Callback;

        public static del_Report reportCallback;

        public static del_DivideBarsPanel divideBarsPanelCallback;

        public static del_DivideLinePanel divideLinePanelCallback;

        public static del_UpdateIns updateInsCallback;

        public static del_UpdateFormChartText updateFormChartTextCallback;

        public static del_UpdateBackhandImage updateBackhandImageCallback;

        public static del_UpdateTriggerReport updateTriggerReportCallback;

        public static del_UpdateFloatProfit updateFloatProfitCallback;

        public static del_UpdateCloseProfit updateCloseProfitCallback;

        public static del_Active activeCallback;

        public static del_ShowWarns showWarnsCallback;

        /// <summary>
        /// Static, so a single Label is shared by all instances. Like any Windows Forms control, it
        /// should only be touched from the thread that created its handle; other threads must go
        /// through Invoke or BeginInvoke.
        /// </summary>
        public static Label invoker;

        /// <summary>
        /// Has no initializer, so it stays null until it is assigned.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// These are Windows Forms timers, so their Tick events run on the UI thread through the
        /// message loop. A handler that blocks therefore delays painting and input.
        /// </summary>
        private Timer refreshTimer;
        private Timer reportTimer;
        private Timer controlTimer;
        private CheckBox autoLoginCheckBox;
        private CheckBox ctpLogDirectory;
        private ComboBox accountComboBox2;
        private TextBox accountDataDirectory;
        private Button InstrumentButton;
        private Label statusLabel3;
        private Button availableButton;
        private Button cancelButton;
        private Label accountLabel;
        private Label passwordLabel;
        private Button startButton;
        private PictureBox logoPictureBox;
        private PictureBox backhandPictureBox;
        private PictureBox chartPictureBox;
        private PictureBox indicatorPictureBox;
        private PictureBox selectedMarket;
        private PictureBox floatProfitPictureBox;
        private PictureBox showHidePictureBox;
        private PictureBox selectedUser;
        private PictureBox barPictureBox;
        private PictureBox linePictureBox;
        private PictureBox divideLinePictureBox;
        private Button zoomInButton;
        private Button zoomOutButton;
        private Button nextPageButton;
        private Button previousPageButton;
        private Button refreshButton;
        private Button exitButton;
        private Label timeLabel;
        private Label priceLabel;
        private Label volumeLabel;
        private Label profitLabel;
        private PictureBox chartBox;
        private Label insLabel;
        private Label triggerLabel;
        private Button buyButton;
        private Button sellButton;
        private ComboBox periodComboBox;
        private Label hintLabel;
        private Label ctrlLabel;
        private Label isRandomLoginPending;
        private Label closeLabel;
        private Button LockButton;
        private Button modifyAccountButton;
        private Button applySettingsButton;
        private Button loginButton;
        private CheckBox gridCheckBox;
        private TextBox passwordTextBox;
        private Label searchLabel;
        private ComboBox accountComboBox;
        private Label statusLabel2;
        private Button colorButton;
        private Label sizeLabel;
        private Button moveUpButton;
        private Button detailButton;
        private ContextMenuStrip chartContextMenu;
        private ToolStripMenuItem openMenuItem;
        private ToolStripMenuItem closeMenuItem;
        private ToolStripMenuItem copyMenuItem;
        private ToolStripMenuItem pasteMenuItem;
        private ToolStripMenuItem deleteMenuItem;
        private ToolStripMenuItem latestProfit;
        private ToolStripMenuItem exportMenuItem;
        private ToolStripMenuItem importMenuItem;
        private ToolStripMenuItem menuProducts;
        private ToolStripMenuItem saveMenuItem;
        private ToolStripMenuItem undoMenuItem;
        private ToolStripMenuItem instrumentMenu;
        private ToolStripMenuItem accountMenu;
        private ToolStripMenuItem gridMenuItem;
        private ToolStripMenuItem zoomMenuItem;
        private ToolStripMenuItem lineStyleMenuItem;
        private ToolStripMenuItem colorStyleMenuItem;
        private ToolStripMenuItem fontMenuItem;
        private ToolStripMenuItem timeframeMenuItem;
        private ToolStripMenuItem minuteMenuItem;
        private ToolStripMenuItem hourMenuItem;
        private ToolStripMenuItem dayMenuItem;
        private ToolStripMenuItem weekMenuItem;
        private ToolStripMenuItem monthMenuItem;
        private ToolStripMenuItem indicatorMenuItem;
        private ToolStripMenuItem addLineMenuItem;
        private ToolStripMenuItem removeLineMenuItem;
        private ToolStripMenuItem alertMenuItem;
        private ToolStripMenuItem wrIndicatorMenuItem;
        private ToolStripMenuItem positionMenuItem;
        private ToolStripMenuItem accountMenuItem;
        private ToolStripMenuItem loginMenuItem;
        private ToolStripMenuItem logoutMenuItem;
        private ToolStripMenuItem helpMenuItem;
        private ToolStripMenuItem aboutMenuItem;
        private ToolStripMenuItem supportMenuItem;
        private ToolStripMenuItem feedbackMenuItem;
        private ToolStripMenuItem updateMenuItem;
        private ToolStripMenuItem settingsMenuItem;
        private ToolStripMenuItem toolsMenuItem;
        private ToolStripTextBox buyPriceBox;
        private ToolStripMenuItem filterMenuItem;
        private ToolStripMenuItem sortMenuItem;
        private ToolStripMenuItem groupMenuItem;
        private ToolStripTextBox noteToolStripTextBox;
        private ToolStripMenuItem tagMenuItem;
        private ToolStripMenuItem commentMenuItem;
        private ToolStripMenuItem shareMenuItem;
        private ToolStripMenuItem favoriteMenuItem;
        private ToolStripMenuItem historyMenuItem;
        private ToolStripTextBox limitPriceBox;
        private ToolStripMenuItem priceAlertMenuItem;
        private ToolStripMenuItem volumeAlertMenuItem;
        private ToolStripMenuItem timeAlertMenuItem;
        private ToolStripTextBox priceTextBox;
        private ToolStripMenuItem stopLossMenuItem;
        private ToolStripMenuItem takeProfitMenuItem;
        private ToolStripMenuItem trailingStopMenuItem;
        private ToolStripMenuItem breakEvenOneTickMenuItem;
        private ToolStripMenuItem limitOrderMenuItem;
        private ToolStripMenuItem lotMenuItem;
        private ToolStripMenuItem cancelOrderMenuItem;
        private ToolStripMenuItem tickSizeMenu;
        private ToolStripMenuItem closePositionMenuItem;
        private ToolStripMenuItem reversePositionMenuItem;
        private Label altLabel;
        private Label statusLabel;

        /// <summary>
        /// The native library is located only on the first call, not when the class loads. If the
        /// DLL is missing, the call throws DllNotFoundException; if the export is missing, it
        /// throws EntryPointNotFoundException. The two doubles are passed by value and an int is
        /// returned, so no buffers are marshaled.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F029")]
        private extern static int F029(double first, double second);

        /// <summary>
        /// Public, unlike F029, so code outside this class can call the native export directly. All
        /// five arguments are ints passed by value, so the call copies no managed memory that the
        /// native side could keep.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F066")]
        public extern static int F066(int index, int time, int tdBegin, int dayBegin, int dayEnd);
        #endregion

    }
}
