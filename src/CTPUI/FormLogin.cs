using System;
using System.Windows.Forms;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace CTPUI
{
    public partial class FormLogin : Form
    {
        /// <summary>
        /// Every native routine is resolved by export name from msvcq110.dll on first call. If the
        /// DLL or the entry point is missing, the first call throws at that point rather than at
        /// startup.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F053")]
        public static extern int F053(int today);

        /// <summary>
        /// The arrays are passed as pointers to their first element, and the native side sees only
        /// count. So count must never exceed the length of either array, or the routine reads or
        /// writes past the end.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F061")]
        private static extern int F061(int[] values, int[] results, int count);

        [DllImport("msvcq110.dll", EntryPoint = "F054")]
        public static extern int F054(int date1, int date2);

        /// <summary>
        /// Only count is passed with the array, so count must not exceed values.Length.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F040")]
        private static extern void SetHolidays(int[] ranges, int count);

        /// <summary>
        /// With CharSet.Ansi, the separator is marshalled as a single ANSI byte and the output text
        /// is converted from ANSI. A non-ANSI character would not survive that conversion. The
        /// caller must set the StringBuilder's capacity to at least the longest text the routine
        /// writes, because the native side writes into a buffer of that size.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F027", CharSet = CharSet.Ansi)]
        private static extern void F027(int code, char separator, StringBuilder output);

        private bool accountsInitialized;
        private bool accountInfoInitialized;
        private bool isTimerPaused;
        private bool autoSelect;
        private Timer clockTimer;
        private Timer blinkTimer;
        private Timer heartbeatTimer;
        private int heartbeatTick;
        private int connectAttempts;
        private int lastQuoteCount;
        /// <summary>
        /// These static fields hold the only shown references to the delegates. While native or
        /// other code may still invoke one, it must stay assigned so it is not collected. Being
        /// static, they are shared by every FormLogin instance, and the last assignment wins.
        /// </summary>
        public static Label invoker;
        public static del_SaveAccounts saveAccountsCallback;
        public static del_EnableAccList enableAccListCallback;
        public static del_Report reportCallback;
        public static del_SetProgressBar setProgressBarCallback;
        public static del_AddLine addLineCallback;
        public static del_RemoveLine removeLineCallback;
        public static del_EditTable editTableCallback;
        public static del_UpdateInsInput updateInsInputCallback;
        public static del_UpdateOrderList updateOrderListCallback;
        public static del_UpdatePositionList updatePositionListCallback;
        public static del_ControlTimer1 controlTimer1Callback;
        public static del_ControlTimer2 controlTimer2Callback;
        public static del_ControlTimer3 controlTimer3Callback;
        public static del_HideRandomLoginBtn hideRandomLoginBtnCallback;
        public static del_EnableLoginBtn enableLoginBtnCallback;
        public static del_EnablePrdBtn enablePrdBtnCallback;
        public static del_EnableEntryBtn enableEntryBtnCallback;
        public static del_BeforeLogin startLoginCallback;
        public static del_Login loginCallback;
        public static del_RandomLogin randomLoginCallback;
        public static del_ChangeTimer2Intv changeTimer2IntvCallback;
        public static del_Buy buyCallback;
        public static del_SellShort sellShortCallback;
        private IContainer components;
        private Button loginBtn;
        private TextBox accountTextBox;
        private Panel accountPanel;
        private Button addAccountButton;
        private Label accountLabel;
        private ComboBox accountCombo;
        private Button addAccountButton2;
        private Button exportButton;
        private CheckBox rememberPasswordCheckBox;
        private TextBox passwordTextBox;
        private Label infoLabel;
        private ProgressBar loadProgressBar;
        private Panel buttonPanel;
        private Button connectButton;
        private Button randomLoginButton;
        private Button buyButton;
        private TextBox priceTextBox;
        private Button sellShortButton;
        private Button enterButton;
        private Button productButton;
        private NumericUpDown lotsUpDown;
        private ListView accountListView;
        private ColumnHeader accountColumn;
        private ColumnHeader nameColumn;
        private ColumnHeader quantityColumn;
        private ColumnHeader priceColumn;
        private ColumnHeader statusColumn;
        private ColumnHeader timeColumn;
        private ColumnHeader sideColumn;
        private ColumnHeader orderIdColumn;
        private ColumnHeader orderColumn;
        private ColumnHeader profitColumn;
        private ColumnHeader remarkColumn;
        private Button clearButton;
        private ListBox logListBox;
        private ListBox orderList;
        private ComboBox accountSelector;
        private Button modifyButton;
        private Button cancelButton;
        private Button submitButton;
        private Button closeButton;
        private Label priceLabel;
        private Label dateLabel2;
        private NumericUpDown intervalNumericUpDown;
        private CheckBox autoSaveCheckBox;
        private Button resetButton;
        private Button refreshButton;
        private RadioButton buyRadioButton;
        private RadioButton formalModeRadio;
        private Button pauseButton;
        private Button resumeButton;
        private Button exitButton;
        private Button logoutButton;
        private Label balanceLabel;
        private Label marginLabel;
        private Label equityLabel;
        private Label availableLabel;
        private Label frozenLabel;
        private Label profitLabel;
        private Label totalAssetLabel;
        private Label feeLabel;
        private Label riskLabel;
        private Label lastPriceLabel;
        private Label highLabel;
        private Label lowLabel;
        private Label accountLabel2;
        private Label closeLabel;
        private Label bidLabel;
        private Label askLabel;
        private Label dateLabel;
        private Label lessonLabel1;
        private Label exchangeLabel;
        private Label contractLabel;
        private Label statusLabel;
        private Label lessonLabel5;
        private Label hedgeLabel;
        private Label exitLabel;
        private Label logLabel;
        private Button helpButton;
        private Label noticeLabel;


    }
}
