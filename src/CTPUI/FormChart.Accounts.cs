/*
 * Runs the chart window's account, login and floating-profit controls, keeping their state in
 * shared IndicatorCalculator members. Account rows live in IndicatorCalculator.CsvRows, and
 * SelectedRowIndex marks the active row. RebuildAccountList rewrites the whole login INI file from
 * those rows and refills the combo box, then ApplySelectedAccount copies the active row into the
 * connection fields and derives the per-account folders and file paths. The selection and password
 * handlers write single INI keys whose section numbers match CsvRows indices, so rows and file
 * stay aligned. Each button creates its secondary form only while that form's shared slot is null.
 */
namespace CTPUI
{
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using App.Config;
    using Common;
    using TechnicalIndicators;

    /// <summary>
    /// FormChart 类
    /// </summary>
    public partial class FormChart : Form
    {

        /// <summary>
        /// 开启每笔持仓浮动盈亏展示
        /// </summary>
        private void UpdateFloatProfit(int index, double askPrice, double bidPrice, int reserved1, int reserved2, bool isInvoke)
        {
            // Any exception thrown in the body is swallowed, so a failed update leaves the label
            // and cached totals as they were.
            try
            {
                // An empty contract name at this index means there is nothing to show, so the
                // method returns before touching the label.
                string contractName = IndicatorCalculator.ContractNames[index];
                if (string.IsNullOrEmpty(contractName))
                    return;
                string instrument = IndicatorCalculator.InstrumentCodes[index];
                // A negative price rejects the whole quote.
                if (askPrice < 0.0 || bidPrice < 0.0)
                    return;
                // A zero side is replaced by that instrument's limit price: a zero bid takes the
                // lower limit, and a zero ask takes the upper limit. Because of the else-if, when
                // both are zero only the bid is replaced and the ask stays 0.
                if (bidPrice == 0.0)
                {
                    double lowerLimitPrice = IndicatorCalculator.LowerLimitPrice[instrument];
                    bidPrice = lowerLimitPrice;
                }
                else if (askPrice == 0.0)
                {
                    var upperLimitPrice = IndicatorCalculator.UpperLimitPrice;
                    askPrice = upperLimitPrice[instrument];
                }
                int multiplier = IndicatorCalculator.ContractMultiplier[instrument];
                int longVolume;
                double longPrice;
                int shortVolume;
                double shortPrice;
                // In auto-quota mode the volumes and prices come from the close-side values.
                // Otherwise they come from the position values.
                if (IndicatorCalculator.AutoQuotaEnabled[instrument])
                {
                    longVolume = IndicatorCalculator.CloseSellVolume[instrument];
                    longPrice = IndicatorCalculator.PrimaryBidPrice[instrument];
                    shortVolume = IndicatorCalculator.CloseBuyVolume[instrument];
                    shortPrice = IndicatorCalculator.DeltaValues[instrument];
                }
                else
                {
                    longVolume = IndicatorCalculator.LongPosition[instrument];
                    longPrice = IndicatorCalculator.LongCost[instrument];
                    shortVolume = IndicatorCalculator.BuyVolume[instrument];
                    shortPrice = IndicatorCalculator.GammaValues[instrument];
                }
                // Longs are valued at the bid and shorts at the ask. Example with multiplier 10: 2
                // long at 3500 with bid 3510 gives 2*((3510-3500)*10)=200. 1 short at 3520 with
                // ask 3512 gives 1*((3520-3512)*10)=80. The total is 280.
                double longProfit = NumberHelper.RoundDouble(longVolume * ((bidPrice - longPrice) * multiplier), 2);
                double shortProfit = NumberHelper.RoundDouble(shortVolume * ((shortPrice - askPrice) * multiplier), 2);
                double totalProfit = NumberHelper.Add(longProfit, shortProfit);
                // The total is cached per instrument in AlphaValues, which is what the
                // cross-contract sum below reads.
                if (IndicatorCalculator.AlphaValues[instrument] != totalProfit)
                {
                    IndicatorCalculator.AlphaValues[instrument] = totalProfit;
                }
                // The colour follows the sign. Zero prints the fixed text "0.00", while other
                // values use the default ToString, so 280 shows as "280". A NaN total matches none
                // of the branches and leaves the label unchanged.
                if (totalProfit > 0.0)
                {
                    floatProfits[index].ForeColor = Color.OrangeRed;
                    floatProfits[index].Text = totalProfit.ToString();
                }
                else if (totalProfit == 0.0)
                {
                    floatProfits[index].ForeColor = Color.Gray;
                    floatProfits[index].Text = "0.00";
                }
                else if (totalProfit < 0.0)
                {
                    floatProfits[index].ForeColor = Color.GreenYellow;
                    floatProfits[index].Text = totalProfit.ToString();
                }
                // Only in auto-quota mode is a combined close profit shown. It adds FeeRate to the
                // cached totals of the named, auto-quota slots. For example, totals of 280 and -50
                // give FeeRate + 230.
                if (IndicatorCalculator.AutoQuotaEnabled[instrument])
                {
                    double sum = 0.0;
                    // The loop covers slots 0 to 2 only, so contracts at higher indexes never
                    // enter the sum.
                    for (int i = 0; i < 3; i++)
                    {
                        string name = IndicatorCalculator.ContractNames[i];
                        string code = IndicatorCalculator.InstrumentCodes[i];
                        if (!string.IsNullOrEmpty(name) && IndicatorCalculator.AutoQuotaEnabled[code])
                        {
                            sum += IndicatorCalculator.AlphaValues[code];
                        }
                    }
                    double closeProfit = IndicatorCalculator.FeeRate + sum;
                    ShowCloseProfit(closeProfit);
                }
            }
            catch { }
        }

        /// <summary>
        /// A new products form is created only when the shared slot is empty, so a second click
        /// while it is set does nothing.
        /// </summary>
        private void OnProductsClick(object sender, System.EventArgs e)
        {
            if (IndicatorCalculator.ProductsForm == null)
            {
                IndicatorCalculator.ProductsForm = new FormProducts();
                IndicatorCalculator.ProductsForm.Show();
            }
        }

        private void OnReviewProductsClick(object sender, System.EventArgs e)
        {
            if (IndicatorCalculator.ReviewProductsForm == null)
            {
                IndicatorCalculator.ReviewProductsForm = new FormReviewProducts();
                IndicatorCalculator.ReviewProductsForm.Show();
            }
        }

        /// <summary>
        /// These controls are disabled together while a login runs, so the account cannot be
        /// changed mid-connection.
        /// </summary>
        private void SetAccountControlsEnabled(bool enabled)
        {
            accountComboBox.Enabled = enabled;
            LockButton.Enabled = enabled;
            modifyAccountButton.Enabled = enabled;
            applySettingsButton.Enabled = enabled;
            colorButton.Enabled = enabled;
        }

        /// <summary>
        /// Only loginButton is toggled here.
        /// </summary>
        private void SetProductsButtonEnabled(bool enabled)
        {
            loginButton.Enabled = enabled;
        }

        private void SetDetailButtonEnabled(bool enabled)
        {
            detailButton.Enabled = enabled;
        }

        /// <summary>
        /// A LoginWarnForbidden value that is non-empty and not exactly "False" skips the warning
        /// and logs in at once. Otherwise the warning form is opened instead, and no login starts
        /// here.
        /// </summary>
        private void OnLoginClick(object sender, System.EventArgs e)
        {
            IndicatorCalculator.LogOrder("点主窗口登录按钮 -------------------");
            string str = FileUtil.ReadIniValue(
                IndicatorCalculator.AppIniFile,
                "Bool",
                "LoginWarnForbidden"
            );
            // The comparison is case-sensitive, so "false" or "0" still count as forbidding the
            // warning. An empty or missing value shows it.
            bool flag = !string.IsNullOrEmpty(str) && !str.Equals("False");
            if (flag)
            {
                StartLogin();
                return;
            }
            if (IndicatorCalculator.WarnForm == null)
            {
                IndicatorCalculator.WarnForm = new FormWarn("chartLogin");
                IndicatorCalculator.WarnForm.Show();
            }
        }


        /// <summary>
        /// The controls are disabled and the refresh timer is started before the login callback is
        /// invoked, so the window cannot start a second login or change account meanwhile.
        /// </summary>
        private void StartLogin()
        {
            SetProductsButtonEnabled(false);
            SetAccountControlsEnabled(false);
            SetDetailButtonEnabled(false);
            colorButton.Enabled = false;
            refreshTimer.Start();
            invoker.Invoke(FormLogin.loginCallback);
        }

        /// <summary>
        /// In live mode this starts a random login. In backtest mode it stops the timer, saves,
        /// clears the connected and auto-save flags, and opens the random products form.
        /// </summary>
        private void OnRandomClick(object sender, System.EventArgs e)
        {
            IndicatorCalculator.LogOrder("点主窗口随机按钮 -------------------");
            SetProductsButtonEnabled(false);
            SetDetailButtonEnabled(false);
            bool isBacktest = IndicatorCalculator.IsBacktest;
            if (!isBacktest)
            {
                colorButton.Text = "修改随机品种";
                refreshTimer.Start();
                invoker.Invoke(FormLogin.randomLoginCallback);
                return;
            }
            // The timer callback receives false, and the refresh timer is stopped before
            // PeriodicSave, so no refresh runs during the save.
            invoker.Invoke(FormLogin.controlTimer2Callback, new object[] { false });
            refreshTimer.Stop();
            IndicatorCalculator.PeriodicSave();
            IndicatorCalculator.IsConnected = false;
            IndicatorCalculator.IsAutoSave = false;
            if (IndicatorCalculator.RandomProductsForm == null)
            {
                IndicatorCalculator.RandomProductsForm = new FormRandomProducts();
                IndicatorCalculator.RandomProductsForm.Show();
            }
        }

        /// <summary>
        /// Sections are numbered by CsvRows index, because later WriteIniValue calls address a row
        /// by that same number. The selected row's password is written only when gridCheckBox is
        /// checked, while unselected rows always keep their stored password.
        /// </summary>
        private void RebuildAccountList()
        {
            string loginIniFile = IndicatorCalculator.LoginIniFile;
            string text = string.Empty;
            accountComboBox.Items.Clear();
            string text2 = string.Empty;
            int count = IndicatorCalculator.CsvRows.Count;
            for (int i = 0; i < count; i++)
            {
                // Row 0 yields text such as "[0]\r\nSelected=1\r\nName=...", followed by Trade,
                // Market, Broker, User and Password lines.
                text += "[" + i.ToString() + "]\r\n";
                string text3 = (IndicatorCalculator.CsvRows[i]["Selected"]);
                text = text + "Selected=" + text3 + "\r\n";
                string text4 = (IndicatorCalculator.CsvRows[i]["Name"]);
                text = text + "Name=" + text4 + "\r\n";
                text = text + "Trade=" + IndicatorCalculator.CsvRows[i]["Trade"] + "\r\n";
                text = text + "Market=" + IndicatorCalculator.CsvRows[i]["Market"] + "\r\n";
                text = text + "Broker=" + IndicatorCalculator.CsvRows[i]["Broker"] + "\r\n";
                text = text + "User=" + IndicatorCalculator.CsvRows[i]["User"] + "\r\n";
                // Only the exact string "1" marks a selection. If several rows carry it, the last
                // one becomes text2 and the earlier ones appear nowhere in the combo box.
                bool flag = text3.Equals("1");
                if (flag)
                {
                    text2 = text4;
                    bool isChecked = gridCheckBox.Checked;
                    if (isChecked)
                    {
                        text = text + "Password=" + IndicatorCalculator.CsvRows[i]["Password"] + "\r\n";
                    }
                    else
                    {
                        text += "Password=\r\n";
                    }
                }
                else
                {
                    accountComboBox.Items.Add(text4);
                    text = text + "Password=" + IndicatorCalculator.CsvRows[i]["Password"] + "\r\n";
                }
            }
            // The file is emptied and then appended to, so afterwards it holds only the freshly
            // built text.
            bool flag2 = File.Exists(loginIniFile);
            if (flag2)
            {
                FileUtil.ClearTextFile(loginIniFile);
            }
            FileUtil.AppendLine(loginIniFile, text);
            bool flag3 = !string.IsNullOrEmpty(text2);
            if (flag3)
            {
                // The selected name is inserted at position 0, ahead of the other names, which
                // stay in row order.
                accountComboBox.Items.Insert(0, text2);
                accountComboBox.Text = text2;
            }
            else
            {
                // With no selected row, the first listed name is shown. With no rows at all, a
                // prompt asking to add an account is shown instead.
                bool flag4 = accountComboBox.Items.Count > 0;
                if (flag4)
                {
                    accountComboBox.Text = accountComboBox.Items[0].ToString();
                }
                else
                {
                    accountComboBox.Text = "请添加账户";
                }
            }
            // ApplySelectedAccount works from SelectedRowIndex, not from the combo text set above.
            ApplySelectedAccount();
        }

        private void ApplySelectedAccount()
        {

            // With no account (index -1) nothing is copied and no paths change.
            if (IndicatorCalculator.SelectedRowIndex >= 0)
            {
                var rows = IndicatorCalculator.CsvRows;
                var index = IndicatorCalculator.SelectedRowIndex;

                IndicatorCalculator.TradeFrontAddress = rows[index]["Trade"];
                IndicatorCalculator.MarketFrontAddress = rows[index]["Market"];
                IndicatorCalculator.BrokerId = rows[index]["Broker"];
                IndicatorCalculator.UserId = rows[index]["User"];
                IndicatorCalculator.LoginPassword = rows[index]["Password"];
                // A non-empty stored password fills the password box and ticks the remember box.
                // An empty one clears both.
                bool flag = !string.IsNullOrEmpty(IndicatorCalculator.LoginPassword);
                if (flag)
                {
                    passwordTextBox.Text = IndicatorCalculator.LoginPassword;
                    gridCheckBox.Checked = true;
                }
                else
                {
                    passwordTextBox.Text = string.Empty;
                    gridCheckBox.Checked = false;
                }
                // PendingNoteC is IniDir followed by "Broker_User\".
                IndicatorCalculator.PendingNoteC = IndicatorCalculator.IniDir + IndicatorCalculator.BrokerId + "_" + IndicatorCalculator.UserId + "\\";
                // The CTP folder sits at the root of the program's drive; without drive letters (Mono on Linux) that is "/".
                string text = System.IO.Path.DirectorySeparatorChar == '/' ? "/" : "C:\\";
                // The drive is taken from BaseDir's first colon. With BaseDir "D:\App\", BrokerId
                // "B1" and UserId "U1", PendingNoteA becomes "D:\CTP\B1_U1\".
                if (IndicatorCalculator.BaseDir.Contains(":"))
                {
                    text = IndicatorCalculator.BaseDir.Split(new char[]
                    {
                        ':'
                    })[0] + ":\\";
                }
                IndicatorCalculator.PendingNoteA = string.Concat(new string[]
                {
                    text,
                    "CTP\\",
                    IndicatorCalculator.BrokerId,
                    "_",
                    IndicatorCalculator.UserId,
                    "\\"
                });
                // Both folders are created up front, because the file paths set below point inside
                // them.
                bool flag2 = !System.IO.Directory.Exists(IndicatorCalculator.PendingNoteC);
                if (flag2)
                {
                    System.IO.Directory.CreateDirectory(IndicatorCalculator.PendingNoteC);
                }
                bool flag3 = !System.IO.Directory.Exists(IndicatorCalculator.PendingNoteA);
                if (flag3)
                {
                    System.IO.Directory.CreateDirectory(IndicatorCalculator.PendingNoteA);
                }
                // Each folder has its own Account.ini: PendingNoteD is under PendingNoteC and
                // AccountFile is under PendingNoteA. Fee.ini also sits under PendingNoteA.
                IndicatorCalculator.PendingNoteD = IndicatorCalculator.PendingNoteC + "Account.ini";
                IndicatorCalculator.AccountFile = IndicatorCalculator.PendingNoteA + "Account.ini";
                IndicatorCalculator.LogTag = IndicatorCalculator.PendingNoteC + "DetectedOrders.txt";
                IndicatorCalculator.SelectedAccount = IndicatorCalculator.PendingNoteC + "DetectedTrades.txt";
                IndicatorCalculator.ConfigFile = IndicatorCalculator.PendingNoteA + "Fee.ini";
                // UpdateAccountProfit runs last, once every path names the new account's files.
                IndicatorCalculator.UpdateAccountProfit();
            }
        }

        private void OnAddAccountClick(object sender, System.EventArgs e)
        {
            ShowAddAccountForm();
        }

        private void OnModifyAccountClick(object sender, System.EventArgs e)
        {
            if (IndicatorCalculator.SelectedRowIndex >= 0)
            {
                ShowModifyAccountForm();
                return;
            }
            MessageBox.Show("尚无账户，请先添加账户");
        }

        private void OnDeleteAccountClick(object sender, System.EventArgs e)
        {
            if (IndicatorCalculator.SelectedRowIndex >= 0)
            {
                // After removal the first remaining row becomes selected. The rebuild then
                // rewrites the INI with renumbered sections, so file numbers match the shortened
                // list.
                IndicatorCalculator.CsvRows.RemoveAt(IndicatorCalculator.SelectedRowIndex);
                int count = IndicatorCalculator.CsvRows.Count;
                if (count > 0)
                {
                    IndicatorCalculator.SelectedRowIndex = 0;
                    IndicatorCalculator.CsvRows[0]["Selected"] = "1";
                }
                else
                {
                    // With the list empty, the index becomes -1, so the rebuild writes an empty
                    // file, shows the add-account prompt and skips ApplySelectedAccount's work.
                    IndicatorCalculator.SelectedRowIndex = -1;
                }
                RebuildAccountList();
                return;
            }
            MessageBox.Show("没有账户可删");
        }

        /// <summary>
        /// Adding and modifying share the AccountsForm slot, so while either form is open neither
        /// button opens another. The string argument is the only difference between the two calls.
        /// </summary>
        private void ShowAddAccountForm()
        {
            bool flag = IndicatorCalculator.AccountsForm == null;
            if (flag)
            {
                IndicatorCalculator.AccountsForm = new FormAccounts("添 加");
                IndicatorCalculator.AccountsForm.Show();
            }
        }

        private void ShowModifyAccountForm()
        {
            bool flag = IndicatorCalculator.AccountsForm == null;
            if (flag)
            {
                IndicatorCalculator.AccountsForm = new FormAccounts("修 改");
                IndicatorCalculator.AccountsForm.Show();
            }
        }

        private void OnAccountSelectionChanged(object sender, System.EventArgs e)
        {
            // The handler acts only while accountSwitchAllowed is set.
            if (accountSwitchAllowed)
            {
                var rows = IndicatorCalculator.CsvRows;
                var index = IndicatorCalculator.SelectedRowIndex;
                var loginIniFile = IndicatorCalculator.LoginIniFile;

                // The old row is cleared in memory and in the INI before the search.
                rows[index]["Selected"] = "0";
                FileUtil.WriteIniValue(loginIniFile, index.ToString(), "Selected", "0");
                string text = (accountComboBox.SelectedItem.ToString());
                int count = rows.Count;
                // The first row whose Name equals the chosen item wins, so duplicate names always
                // resolve to the earliest row. If nothing matches, no row ends up marked "1" and
                // SelectedRowIndex keeps its old value.
                for (int i = 0; i < count; i++)
                {
                    if (rows[i]["Name"].Equals(text))
                    {
                        IndicatorCalculator.SelectedRowIndex = i;
                        rows[i]["Selected"] = "1";
                        FileUtil.WriteIniValue(loginIniFile, i.ToString(), "Selected", "1");
                        ApplySelectedAccount();
                        return;
                    }
                }
            }
        }


        private void OnAccountDropDown(object sender, System.EventArgs e)
        {
            // Opening an empty list goes straight to the add-account form.
            int count = accountComboBox.Items.Count;
            bool flag = count <= 0;
            if (flag)
            {
                ShowAddAccountForm();
            }
        }

        private void OnPasswordTextChanged(object sender, System.EventArgs e)
        {
            // The handler acts only while isLoginInProgress is set and an account exists.
            if (isLoginInProgress && IndicatorCalculator.SelectedRowIndex >= 0)

            {
                string password = passwordTextBox.Text;

                // The typed password is persisted to the row and the INI only when the remember
                // box is checked. LoginPassword is updated either way, so the current session uses
                // what was typed.
                if (gridCheckBox.Checked)
                {
                    var rows = IndicatorCalculator.CsvRows;
                    var index = IndicatorCalculator.SelectedRowIndex;
                    var loginIniFile = IndicatorCalculator.LoginIniFile;

                    rows[index]["Password"] = password;
                    FileUtil.WriteIniValue(loginIniFile, index.ToString(), "Password", password);
                }
                IndicatorCalculator.LoginPassword = password;
            }
        }

        private void OnRememberPasswordChanged(object sender, System.EventArgs e)
        {
            // Ticking the box stores the current password text. Unticking clears the stored
            // password in both the row and the INI but leaves LoginPassword as it is.
            if (isBusy && IndicatorCalculator.SelectedRowIndex >= 0)
            {
                if (gridCheckBox.Checked)
                {
                    string text = passwordTextBox.Text;
                    var rows = IndicatorCalculator.CsvRows;
                    var loginIniFile = IndicatorCalculator.LoginIniFile;
                    var index = IndicatorCalculator.SelectedRowIndex;

                    rows[index]["Password"] = text;
                    FileUtil.WriteIniValue(loginIniFile, index.ToString(), "Password", text);
                    return;
                }
                IndicatorCalculator.CsvRows[IndicatorCalculator.SelectedRowIndex]["Password"] = string.Empty;
                FileUtil.WriteIniValue(
                    IndicatorCalculator.LoginIniFile,
                    IndicatorCalculator.SelectedRowIndex.ToString(),
                    "Password",
                    string.Empty
                );
            }
        }


        private void SetStatusText(string text)
        {
            statusLabel2.Text = text;
        }

        /// <summary>
        /// The detail form opens only when none is set. Otherwise the user is told it is already
        /// open.
        /// </summary>
        private void OnDetailClick(object sender, System.EventArgs e)
        {
            if (IndicatorCalculator.DetailForm == null)
            {
                IndicatorCalculator.DetailForm = new FormDetail();
                IndicatorCalculator.DetailForm.Show();
                // The new FormDetail has set DetailVisible, so this refreshes all of it.
                NotifyDetailUpdate();
                return;
            }
            MessageBox.Show("盘口窗口已经打开");
        }
    }
}
