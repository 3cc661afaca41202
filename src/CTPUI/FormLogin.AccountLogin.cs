/*
 * Handles the login window's account list: choosing, adding, editing and deleting saved accounts,
 * and storing or clearing each account's password in memory and in the login ini file. All state
 * is kept in static members of IndicatorCalculator, with SelectedRowIndex pointing at the active
 * row of CsvRows, or -1 when there is none. Picking an account runs LoadAccountSettings, which
 * copies that row's addresses and credentials and derives the per-account folders and file paths.
 * Clicking login either shows the warning form or goes straight to ResetLoginForm, which locks the
 * controls and calls ValidateAndConnect. ValidateAndConnect checks the credentials, deletes stale
 * files, resets the session counters and then asks CtpApi for a trade connection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using App.Config;
using CtpBridge;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormLogin : Form
    {
        public static void setHolidays()
        {
            // A null holiday array is passed with a count of 0, so the count is always 0 or the
            // array's length.
            int nHoliday = (Const.holidays == null) ? 0 : Const.holidays.Length;
            SetHolidays(Const.holidays, nHoliday);
        }

        private void LoadAccountSettings()
        {
            // With no selected row nothing is changed, and the previous addresses, credentials and
            // paths stay in place.
            if (IndicatorCalculator.SelectedRowIndex >= 0)
            {
                IndicatorCalculator.TradeFrontAddress = IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Trade"];
                IndicatorCalculator.MarketFrontAddress = IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Market"];
                IndicatorCalculator.BrokerId = IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Broker"];
                IndicatorCalculator.UserId = IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["User"];
                IndicatorCalculator.LoginPassword = IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Password"];
                // Only a password saved in the row ticks the remember box, so a row with an empty
                // Password opens with an empty box and the box unticked.
                if (!string.IsNullOrEmpty(IndicatorCalculator.LoginPassword))
                {
                    passwordTextBox.Text = IndicatorCalculator.LoginPassword;
                    rememberPasswordCheckBox.Checked = true;
                }
                else
                {
                    passwordTextBox.Text = string.Empty;
                    rememberPasswordCheckBox.Checked = false;
                }
                // The CTP folder sits at the root of the program's drive; without drive letters (Mono on Linux) that is "/".
                string DIR = Path.DirectorySeparatorChar == '/' ? "/" : @"C:\";
                // On Windows the drive letter comes from BaseDir: "D:\Trade\" splits at ':' into
                // "D", giving "D:\". Without a ':' the default from the line above is kept.
                if (IndicatorCalculator.BaseDir.Contains(":"))
                    DIR = IndicatorCalculator.BaseDir.Split(':')[0] + @":\";
                // Both per-account folders are named broker_user. For example, broker "9999" and
                // user "123456" give IniDir + "9999_123456\" here and DIR + "CTP\9999_123456\" on
                // the next line.
                IndicatorCalculator.PendingNoteC = IndicatorCalculator.IniDir + IndicatorCalculator.BrokerId + "_" + IndicatorCalculator.UserId + @"\";
                IndicatorCalculator.PendingNoteA = DIR + @"CTP\" + IndicatorCalculator.BrokerId + "_" + IndicatorCalculator.UserId + @"\";
                // The folders are created now so that the paths derived below, and the directory
                // scan in ValidateAndConnect, point at folders that exist.
                if (!Directory.Exists(IndicatorCalculator.PendingNoteC))
                    Directory.CreateDirectory(IndicatorCalculator.PendingNoteC);
                if (!Directory.Exists(IndicatorCalculator.PendingNoteA))
                    Directory.CreateDirectory(IndicatorCalculator.PendingNoteA);
                // Account.ini is named in both folders, the detected orders and trades files go in
                // PendingNoteC, and Fee.ini goes in PendingNoteA.
                IndicatorCalculator.PendingNoteD = IndicatorCalculator.PendingNoteC + "Account.ini";
                IndicatorCalculator.AccountFile = IndicatorCalculator.PendingNoteA + "Account.ini";
                IndicatorCalculator.LogTag = IndicatorCalculator.PendingNoteC + "DetectedOrders.txt";
                IndicatorCalculator.SelectedAccount = IndicatorCalculator.PendingNoteC + "DetectedTrades.txt";
                IndicatorCalculator.ConfigFile = IndicatorCalculator.PendingNoteA + "Fee.ini";
                // Runs last, once every path for the new account has been set.
                IndicatorCalculator.UpdateAccountProfit();
            }
        }

        private void OnAddAccountClick(object sender, EventArgs e)
        {
            ShowAddAccountForm();
        }

        private void OnEditAccountClick(object sender, EventArgs e)
        {
            // With no selected row the edit form is not opened, and a message asks the user to add
            // an account first.
            if (IndicatorCalculator.SelectedRowIndex >= 0)
            {
                ShowEditAccountForm();
                return;
            }
            MessageBox.Show("尚无账户，请先添加账户");
        }

        private void OnDeleteAccountClick(object sender, EventArgs e)
        {
            if (IndicatorCalculator.SelectedRowIndex >= 0)
            {
                IndicatorCalculator.CsvRows.RemoveAt(IndicatorCalculator.SelectedRowIndex);
                // After a delete the first remaining row becomes the selection, whatever row was
                // removed. Its Selected flag is set here, and the rows are then saved to file by
                // SaveAccounts.
                if (IndicatorCalculator.CsvRows.Count > 0)
                {
                    IndicatorCalculator.SelectedRowIndex = 0;
                    IndicatorCalculator.CsvRows[0]["Selected"] = "1";
                }
                else
                {
                    IndicatorCalculator.SelectedRowIndex = -1;
                }
                SaveAccounts();
                return;
            }
            MessageBox.Show("没有账户可删");
        }

        private void ShowAddAccountForm()
        {
            // A second click while the accounts form is still referenced does nothing, so only one
            // add or edit form exists at a time.
            if (IndicatorCalculator.AccountsForm == null)
            {
                IndicatorCalculator.AccountsForm = new FormAccounts("添 加");
                IndicatorCalculator.AccountsForm.Show();
            }
        }

        private void ShowEditAccountForm()
        {
            if (IndicatorCalculator.AccountsForm == null)
            {
                IndicatorCalculator.AccountsForm = new FormAccounts("修 改");
                IndicatorCalculator.AccountsForm.Show();
            }
        }

        private void OnAccountComboChanged(object sender, EventArgs e)
        {
            // The accountsInitialized guard keeps combo changes made while the list is being
            // filled from writing to the file. Once it is set, SelectedRowIndex must be a valid
            // row, because it is indexed before any check.
            if (accountsInitialized)
            {
                // The old row is unmarked in memory and in LoginIniFile, whose section name is the
                // row index as text, e.g. "2".
                IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Selected"] = "0";
                FileUtil.WriteIniValue(IndicatorCalculator.LoginIniFile, IndicatorCalculator.SelectedRowIndex.ToString(), "Selected", "0");
                string name = accountCombo.SelectedItem.ToString();
                int count = IndicatorCalculator.CsvRows.Count;
                // The first row whose Name matches wins, so duplicate names always select the
                // earlier row. If no row matches, SelectedRowIndex keeps its old value and
                // LoadAccountSettings is not called.
                for (int i = 0; i < count; i++)
                {
                    if (IndicatorCalculator.CsvRows[i]["Name"].Equals(name))
                    {
                        IndicatorCalculator.SelectedRowIndex = i;
                        IndicatorCalculator.CsvRows[i]["Selected"] = "1";
                        FileUtil.WriteIniValue(IndicatorCalculator.LoginIniFile, i.ToString(), "Selected", "1");
                        LoadAccountSettings();
                        return;
                    }
                }
            }
        }

        private void OnAccountListEmptyCheck(object sender, EventArgs e)
        {
            if (accountCombo.Items.Count <= 0)
            {
                ShowAddAccountForm();
            }
        }

        private void OnPasswordTextChanged(object sender, EventArgs e)
        {
            // LoginPassword always follows the text box, so a typed password is used for this
            // login even when it is not remembered. The row and the ini file change only while the
            // remember box is ticked.
            if (accountInfoInitialized && IndicatorCalculator.SelectedRowIndex >= 0)
            {
                string password = passwordTextBox.Text;
                if (rememberPasswordCheckBox.Checked)
                {
                    IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Password"] = password;
                    FileUtil.WriteIniValue(IndicatorCalculator.LoginIniFile, IndicatorCalculator.SelectedRowIndex.ToString(), "Password", password);
                }
                IndicatorCalculator.LoginPassword = password;
            }
        }

        private void OnRememberPasswordChanged(object sender, EventArgs e)
        {
            // Ticking the box stores the current text as the row's password in memory and in the
            // ini file, and unticking it writes an empty password to both.
            if (isTimerPaused && IndicatorCalculator.SelectedRowIndex >= 0)
            {
                if (rememberPasswordCheckBox.Checked)
                {
                    string password = passwordTextBox.Text;
                    IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Password"] = password;
                    FileUtil.WriteIniValue(IndicatorCalculator.LoginIniFile, IndicatorCalculator.SelectedRowIndex.ToString(), "Password", password);
                    return;
                }
                IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Password"] = string.Empty;
                FileUtil.WriteIniValue(IndicatorCalculator.LoginIniFile, IndicatorCalculator.SelectedRowIndex.ToString(), "Password", string.Empty);
            }
        }

        private void OnProductsClick(object sender, EventArgs e)
        {
            // Like the account forms, the products form is created only while no instance is
            // referenced.
            if (IndicatorCalculator.ProductsForm == null)
            {
                IndicatorCalculator.ProductsForm = new FormProducts();
                IndicatorCalculator.ProductsForm.Show();
            }
        }

        private void OnLoginClick(object sender, EventArgs e)
        {
            IndicatorCalculator.LogOrder("点登录窗口登录按钮 -------------------");
            bool ButtonOn;
            string sCell = FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Bool", "LoginWarnForbidden");
            // Only a missing value or the exact text "False" keeps the warning. Any other value,
            // including "false" in lower case, skips the warning form and starts the login at
            // once.
            if (string.IsNullOrEmpty(sCell) || sCell.Equals("False"))
            {
                ButtonOn = false;
            }
            else
            {
                ButtonOn = true;
            }
            if (ButtonOn)
            {
                ResetLoginForm();
                return;
            }
            if (IndicatorCalculator.WarnForm == null)
            {
                IndicatorCalculator.WarnForm = new FormWarn("loginLogin");
                IndicatorCalculator.WarnForm.Show();
            }
        }

        private void ResetLoginForm()
        {
            // The controls are turned off before validation, and every failed check in
            // ValidateAndConnect turns them back on through EnableLoginControls.
            SetLoginButtonEnabled(false);
            SetAccountControlsEnabled(false);
            helpButton.Visible = false;
            SetProductButtonEnabled(false);
            SetConnectButtonEnabled(false);
            accountListView.Items.Clear();
            accountTextBox.Text = string.Empty;
            ValidateAndConnect();
        }

        private void ValidateAndConnect()
        {
            // The checks run in order (account, broker, user, password), and the first failure
            // logs the reason, shows a message and stops before any file is deleted or any state
            // is reset.
            if (IndicatorCalculator.SelectedRowIndex < 0)
            {
                IndicatorCalculator.LogState("缺账户");
                MessageBox.Show("请先添加账户");
                EnableLoginControls();
                return;
            }
            if (string.IsNullOrEmpty(IndicatorCalculator.BrokerId))
            {
                IndicatorCalculator.LogState("缺经纪商代码");
                MessageBox.Show("缺经纪商代码，请点“编辑”按钮检查");
                EnableLoginControls();
                return;
            }
            if (string.IsNullOrEmpty(IndicatorCalculator.UserId))
            {
                IndicatorCalculator.LogState("缺用户代码");
                MessageBox.Show("缺用户代码，请点“编辑”按钮检查");
                EnableLoginControls();
                return;
            }
            if (string.IsNullOrEmpty(IndicatorCalculator.LoginPassword))
            {
                IndicatorCalculator.LogState("缺密码");
                MessageBox.Show("还没有填密码");
                EnableLoginControls();
                return;
            }
            List<string> DeleteList = new List<string>();
            //查找文件夹，去掉大于30天的文件
            string[] Files = Directory.GetFiles(IndicatorCalculator.PendingNoteC);
            // Only files for which ReadFileEntries returns null or no entries are candidates, and
            // only those whose last write is more than 30 whole days ago are deleted. An age of 30
            // days and 23 hours truncates to 30 and is kept.
            foreach (string file in Files)
            {
                string[] strFileName = FileUtil.ReadFileEntries(file, 1);
                if (strFileName == null || strFileName.Length < 1)
                {
                    FileInfo fi = new FileInfo(file);
                    DateTime mod_date = fi.LastWriteTime;
                    DateTime Currentdate = DateTime.Now;
                    TimeSpan s = Currentdate.Subtract(mod_date);
                    int days = s.Days;
                    if (days > 30)
                    {
                        DeleteList.Add(file);
                    }
                }
            }
            // The same age rule is applied to LongRecordDirectory, and its matches go into the
            // same list.
            Files = Directory.GetFiles(IndicatorCalculator.LongRecordDirectory);
            foreach (string file in Files)
            {
                string[] strFileName = FileUtil.ReadFileEntries(file, 1);
                if (strFileName == null || strFileName.Length < 1)
                {
                    FileInfo fi = new FileInfo(file);
                    DateTime mod_date = fi.LastWriteTime;
                    DateTime Currentdate = DateTime.Now;
                    TimeSpan s = Currentdate.Subtract(mod_date);
                    int days = s.Days;
                    if (days > 30)
                    {
                        DeleteList.Add(file);
                    }
                }
            }
            // Deletion waits until both scans are done, so the directories are not changed while
            // they are being listed.
            foreach (string file in DeleteList)
            {
                File.Delete(file);
            }
            // The profit settings are reloaded and the session counters, flags and lists are
            // cleared, so a new connection starts without data from an earlier session.
            IndicatorCalculator.LoadVirtualProfitFromConfig();
            IndicatorCalculator.IsAutoSave = false;
            IndicatorCalculator.IsConnected = false;
            IndicatorCalculator.BarCount = 0;
            IndicatorCalculator.DealCount = 0;
            lastQuoteCount = 0;
            IndicatorCalculator.ScrollOffset = 0;
            IndicatorCalculator.IsReviewed = false;
            IndicatorCalculator.IsLocked = false;
            connectAttempts = 0;
            IndicatorCalculator.RecordCount = 0;
            IndicatorCalculator.ProductCodes.Clear();
            IndicatorCalculator.AccountNames.Clear();
            // Only the codes in PlannedCodes are removed from ContractCodes, and any other entries
            // are kept.
            foreach (string instrument in IndicatorCalculator.PlannedCodes)
                if (IndicatorCalculator.ContractCodes.ContainsKey(instrument))
                    IndicatorCalculator.ContractCodes.Remove(instrument);
            IndicatorCalculator.ActiveProductIds.Clear();
            IndicatorCalculator.ChangedCodes.Clear();
            // Only the first three slots are cleared, so InstrumentCodes and ContractNames must
            // each hold at least three elements.
            for (int i = 0; i < 3; i++)
            {
                IndicatorCalculator.InstrumentCodes[i] = string.Empty;
                IndicatorCalculator.ContractNames[i] = string.Empty;
            }
            IndicatorCalculator.LogLines.Clear();
            IndicatorCalculator.FirstInstrumentCode = string.Empty;
            FormChart.endTime = 151500d;
            // A trade address shorter than two characters skips the connect request, and the
            // controls turned off by ResetLoginForm then stay off.
            if (IndicatorCalculator.TradeFrontAddress.Length >= 2)
            {
                IndicatorCalculator.LogOrder("请求连接交易服务器 -------------------");
                // The status text goes to the chart window through invoker when that window is
                // active, otherwise to this form's status when it is active. ConnectTrade is
                // called in either case.
                if (IndicatorCalculator.IsChartFormActive)
                    invoker.Invoke(FormChart.reportCallback, "请求连接交易服务器，若无反应，请检查账户信息、是否在可登录时间");
                else if (IndicatorCalculator.IsLoginFormActive)
                    SetStatusText("请求连接交易服务器，若无反应，请检查账户信息、是否在可登录时间");
                CtpApi.ConnectTrade();
            }
        }

        // A login refused before connecting gives back, in the window whose 登录 was clicked, the
        // controls that the click turned off.
        private void EnableLoginControls()
        {
            // In the chart window only the login button, the account list and the product button
            // are restored through invoker callbacks. On this form the connect button is
            // re-enabled as well and the help button is shown again.
            if (IndicatorCalculator.IsChartFormActive)
            {
                invoker.Invoke(FormChart.enableLoginBtnCallback, true);
                invoker.Invoke(FormChart.enableAccListCallback, true);
                invoker.Invoke(FormChart.enablePrdBtnCallback, true);
                return;
            }
            SetLoginButtonEnabled(true);
            SetAccountControlsEnabled(true);
            helpButton.Visible = true;
            SetProductButtonEnabled(true);
            SetConnectButtonEnabled(true);
        }

        private void OnSimulatedMarketClick(object sender, EventArgs e)
        {
            // Unlike ResetLoginForm, this keeps the account controls enabled and disables the help
            // button instead of hiding it. The account list and text box are still cleared before
            // the simulated market starts.
            SetLoginButtonEnabled(false);
            helpButton.Enabled = false;
            SetProductButtonEnabled(false);
            SetConnectButtonEnabled(false);
            accountListView.Items.Clear();
            accountTextBox.Text = string.Empty;
            EnterSimulatedMarket();
        }
    }
}
