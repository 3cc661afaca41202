using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace CTPUI
{
    public partial class FormLogin : Form
    {
        /// <summary>
        /// Control Name strings differ from field names; lookups by Name must use them.
        /// </summary>
        private void InitializeComponent()
        {
            this.loginBtn = new System.Windows.Forms.Button();
            this.accountTextBox = new System.Windows.Forms.TextBox();
            this.accountPanel = new System.Windows.Forms.Panel();
            this.helpButton = new System.Windows.Forms.Button();
            this.rememberPasswordCheckBox = new System.Windows.Forms.CheckBox();
            this.addAccountButton2 = new System.Windows.Forms.Button();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.infoLabel = new System.Windows.Forms.Label();
            this.exportButton = new System.Windows.Forms.Button();
            this.addAccountButton = new System.Windows.Forms.Button();
            this.accountLabel = new System.Windows.Forms.Label();
            this.accountCombo = new System.Windows.Forms.ComboBox();
            this.loadProgressBar = new System.Windows.Forms.ProgressBar();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.exchangeLabel = new System.Windows.Forms.Label();
            this.contractLabel = new System.Windows.Forms.Label();
            this.linkLabel6 = new System.Windows.Forms.Label();
            this.lessonLabel5 = new System.Windows.Forms.Label();
            this.hedgeLabel = new System.Windows.Forms.Label();
            this.exitLabel = new System.Windows.Forms.Label();
            this.logLabel = new System.Windows.Forms.Label();
            this.lessonLabel1 = new System.Windows.Forms.Label();
            this.dateLabel = new System.Windows.Forms.Label();
            this.askLabel = new System.Windows.Forms.Label();
            this.resetButton = new System.Windows.Forms.Button();
            this.refreshButton = new System.Windows.Forms.Button();
            this.clearButton = new System.Windows.Forms.Button();
            this.randomLoginButton = new System.Windows.Forms.Button();
            this.connectButton = new System.Windows.Forms.Button();
            this.sellShortButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.enterButton = new System.Windows.Forms.Button();
            this.submitButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.productButton = new System.Windows.Forms.Button();
            this.buyButton = new System.Windows.Forms.Button();
            this.priceTextBox = new System.Windows.Forms.TextBox();
            this.lotsUpDown = new System.Windows.Forms.NumericUpDown();
            this.accountListView = new System.Windows.Forms.ListView();
            this.accountColumn = new System.Windows.Forms.ColumnHeader();
            this.nameColumn = new System.Windows.Forms.ColumnHeader();
            this.quantityColumn = new System.Windows.Forms.ColumnHeader();
            this.priceColumn = new System.Windows.Forms.ColumnHeader();
            this.statusColumn = new System.Windows.Forms.ColumnHeader();
            this.timeColumn = new System.Windows.Forms.ColumnHeader();
            this.sideColumn = new System.Windows.Forms.ColumnHeader();
            this.orderIdColumn = new System.Windows.Forms.ColumnHeader();
            this.orderColumn = new System.Windows.Forms.ColumnHeader();
            this.profitColumn = new System.Windows.Forms.ColumnHeader();
            this.remarkColumn = new System.Windows.Forms.ColumnHeader();
            this.logListBox = new System.Windows.Forms.ListBox();
            this.orderList = new System.Windows.Forms.ListBox();
            this.accountSelector = new System.Windows.Forms.ComboBox();
            this.modifyButton = new System.Windows.Forms.Button();
            this.priceLabel = new System.Windows.Forms.Label();
            this.dateLabel2 = new System.Windows.Forms.Label();
            this.intervalNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.autoSaveCheckBox = new System.Windows.Forms.CheckBox();
            this.buyRadioButton = new System.Windows.Forms.RadioButton();
            this.formalModeRadio = new System.Windows.Forms.RadioButton();
            this.pauseButton = new System.Windows.Forms.Button();
            this.resumeButton = new System.Windows.Forms.Button();
            this.exitButton = new System.Windows.Forms.Button();
            this.logoutButton = new System.Windows.Forms.Button();
            this.balanceLabel = new System.Windows.Forms.Label();
            this.marginLabel = new System.Windows.Forms.Label();
            this.equityLabel = new System.Windows.Forms.Label();
            this.availableLabel = new System.Windows.Forms.Label();
            this.frozenLabel = new System.Windows.Forms.Label();
            this.profitLabel = new System.Windows.Forms.Label();
            this.totalAssetLabel = new System.Windows.Forms.Label();
            this.feeLabel = new System.Windows.Forms.Label();
            this.riskLabel = new System.Windows.Forms.Label();
            this.lastPriceLabel = new System.Windows.Forms.Label();
            this.highLabel = new System.Windows.Forms.Label();
            this.lowLabel = new System.Windows.Forms.Label();
            this.accountLabel2 = new System.Windows.Forms.Label();
            this.closeLabel = new System.Windows.Forms.Label();
            this.bidLabel = new System.Windows.Forms.Label();
            this.noticeLabel = new System.Windows.Forms.Label();
            this.accountPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lotsUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.intervalNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // loginBtn
            // 
            this.loginBtn.Location = new System.Drawing.Point(310, 39);
            this.loginBtn.Name = "loginBtn";
            this.loginBtn.Size = new System.Drawing.Size(59, 23);
            this.loginBtn.TabIndex = 0;
            this.loginBtn.Text = "登 录";
            // Mono paints a visual-style button in its panel's black, hiding the black caption: use the button face.
            this.loginBtn.BackColor = System.Drawing.SystemColors.Control;
            this.loginBtn.UseVisualStyleBackColor = true;
            this.loginBtn.Click += new System.EventHandler(this.OnLoginClick);
            // 
            // accountTextBox
            // 
            this.accountTextBox.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.accountTextBox.ForeColor = System.Drawing.Color.DarkRed;
            this.accountTextBox.Location = new System.Drawing.Point(125, 491);
            this.accountTextBox.Name = "inputInsID";
            this.accountTextBox.Size = new System.Drawing.Size(59, 22);
            this.accountTextBox.TabIndex = 7;
            this.accountTextBox.TextChanged += new System.EventHandler(this.OnInstrumentEntered);
            // 
            // accountPanel
            // 
            this.accountPanel.BackColor = System.Drawing.Color.Black;
            this.accountPanel.Controls.Add(this.helpButton);
            this.accountPanel.Controls.Add(this.rememberPasswordCheckBox);
            this.accountPanel.Controls.Add(this.addAccountButton2);
            this.accountPanel.Controls.Add(this.passwordTextBox);
            this.accountPanel.Controls.Add(this.infoLabel);
            this.accountPanel.Controls.Add(this.exportButton);
            this.accountPanel.Controls.Add(this.addAccountButton);
            this.accountPanel.Controls.Add(this.accountLabel);
            this.accountPanel.Controls.Add(this.accountCombo);
            this.accountPanel.Controls.Add(this.loginBtn);
            this.accountPanel.Location = new System.Drawing.Point(0, 0);
            this.accountPanel.Name = "panel1";
            this.accountPanel.Size = new System.Drawing.Size(571, 83);
            this.accountPanel.TabIndex = 9;
            // 
            // helpButton
            // 
            this.helpButton.BackColor = System.Drawing.Color.Silver;
            this.helpButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.helpButton.Location = new System.Drawing.Point(375, 10);
            this.helpButton.Name = "randomLoginBtn";
            this.helpButton.Size = new System.Drawing.Size(173, 23);
            this.helpButton.TabIndex = 37;
            this.helpButton.Text = "在没有登录时，玩随机行情";
            this.helpButton.UseVisualStyleBackColor = false;
            this.helpButton.Click += new System.EventHandler(this.OnSimulatedMarketClick);
            // 
            // rememberPasswordCheckBox
            // 
            this.rememberPasswordCheckBox.AutoSize = true;
            this.rememberPasswordCheckBox.ForeColor = System.Drawing.Color.White;
            this.rememberPasswordCheckBox.Location = new System.Drawing.Point(240, 43);
            this.rememberPasswordCheckBox.Name = "savePassword";
            this.rememberPasswordCheckBox.Size = new System.Drawing.Size(48, 16);
            this.rememberPasswordCheckBox.TabIndex = 35;
            this.rememberPasswordCheckBox.Text = "保存";
            this.rememberPasswordCheckBox.UseVisualStyleBackColor = true;
            this.rememberPasswordCheckBox.CheckedChanged += new System.EventHandler(this.OnRememberPasswordChanged);
            // 
            // addAccountButton2
            // 
            this.addAccountButton2.BackColor = System.Drawing.Color.Gray;
            this.addAccountButton2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.addAccountButton2.Location = new System.Drawing.Point(505, 39);
            this.addAccountButton2.Name = "deleteAccBtn";
            this.addAccountButton2.Size = new System.Drawing.Size(43, 23);
            this.addAccountButton2.TabIndex = 14;
            this.addAccountButton2.Text = "删除";
            this.addAccountButton2.UseVisualStyleBackColor = false;
            this.addAccountButton2.Click += new System.EventHandler(this.OnDeleteAccountClick);
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.BackColor = System.Drawing.Color.Silver;
            this.passwordTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.passwordTextBox.Location = new System.Drawing.Point(175, 41);
            this.passwordTextBox.Name = "inputPassword";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(56, 21);
            this.passwordTextBox.TabIndex = 34;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.OnPasswordTextChanged);
            // 
            // infoLabel
            // 
            this.infoLabel.AutoSize = true;
            this.infoLabel.ForeColor = System.Drawing.Color.White;
            this.infoLabel.Location = new System.Drawing.Point(142, 44);
            this.infoLabel.Name = "pwLabel";
            this.infoLabel.Size = new System.Drawing.Size(29, 12);
            this.infoLabel.TabIndex = 36;
            this.infoLabel.Text = "密码";
            // 
            // exportButton
            // 
            this.exportButton.BackColor = System.Drawing.Color.DarkGray;
            this.exportButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.exportButton.Location = new System.Drawing.Point(456, 39);
            this.exportButton.Name = "editAccBtn";
            this.exportButton.Size = new System.Drawing.Size(43, 23);
            this.exportButton.TabIndex = 13;
            this.exportButton.Text = "编辑";
            this.exportButton.UseVisualStyleBackColor = false;
            this.exportButton.Click += new System.EventHandler(this.OnEditAccountClick);
            // 
            // addAccountButton
            // 
            this.addAccountButton.BackColor = System.Drawing.Color.Silver;
            this.addAccountButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.addAccountButton.Location = new System.Drawing.Point(375, 39);
            this.addAccountButton.Name = "addAccBtn";
            this.addAccountButton.Size = new System.Drawing.Size(75, 23);
            this.addAccountButton.TabIndex = 12;
            this.addAccountButton.Text = "添加账户";
            this.addAccountButton.UseVisualStyleBackColor = false;
            this.addAccountButton.Click += new System.EventHandler(this.OnAddAccountClick);
            // 
            // accountLabel
            // 
            this.accountLabel.AutoSize = true;
            this.accountLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.accountLabel.ForeColor = System.Drawing.Color.Silver;
            this.accountLabel.Location = new System.Drawing.Point(12, 15);
            this.accountLabel.Name = "showStatus";
            this.accountLabel.Size = new System.Drawing.Size(293, 12);
            this.accountLabel.TabIndex = 11;
            this.accountLabel.Text = "点“登录”按钮进入下面选择的账户，或者也可以——";
            // 
            // accountCombo
            // 
            this.accountCombo.BackColor = System.Drawing.Color.Orange;
            this.accountCombo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.accountCombo.FormattingEnabled = true;
            this.accountCombo.Location = new System.Drawing.Point(14, 41);
            this.accountCombo.Name = "accList";
            this.accountCombo.Size = new System.Drawing.Size(121, 20);
            this.accountCombo.TabIndex = 0;
            this.accountCombo.SelectedIndexChanged += new System.EventHandler(this.OnAccountComboChanged);
            this.accountCombo.Click += new System.EventHandler(this.OnAccountListEmptyCheck);
            // 
            // loadProgressBar
            // 
            this.loadProgressBar.Location = new System.Drawing.Point(125, 99);
            this.loadProgressBar.Name = "progressBar";
            this.loadProgressBar.Size = new System.Drawing.Size(432, 20);
            this.loadProgressBar.TabIndex = 25;
            // 
            // buttonPanel
            // 
            this.buttonPanel.BackColor = System.Drawing.Color.LightGray;
            this.buttonPanel.Controls.Add(this.exchangeLabel);
            this.buttonPanel.Controls.Add(this.contractLabel);
            this.buttonPanel.Controls.Add(this.linkLabel6);
            this.buttonPanel.Controls.Add(this.lessonLabel5);
            this.buttonPanel.Controls.Add(this.hedgeLabel);
            this.buttonPanel.Controls.Add(this.exitLabel);
            this.buttonPanel.Controls.Add(this.logLabel);
            this.buttonPanel.Controls.Add(this.lessonLabel1);
            this.buttonPanel.Controls.Add(this.dateLabel);
            this.buttonPanel.Controls.Add(this.askLabel);
            this.buttonPanel.Controls.Add(this.resetButton);
            this.buttonPanel.Controls.Add(this.refreshButton);
            this.buttonPanel.Controls.Add(this.clearButton);
            this.buttonPanel.Controls.Add(this.buyButton);
            this.buttonPanel.Controls.Add(this.randomLoginButton);
            this.buttonPanel.Controls.Add(this.connectButton);
            this.buttonPanel.Controls.Add(this.sellShortButton);
            this.buttonPanel.Controls.Add(this.closeButton);
            this.buttonPanel.Controls.Add(this.enterButton);
            this.buttonPanel.Controls.Add(this.submitButton);
            this.buttonPanel.Controls.Add(this.cancelButton);
            this.buttonPanel.Controls.Add(this.productButton);
            this.buttonPanel.Location = new System.Drawing.Point(0, 83);
            this.buttonPanel.Name = "panel2";
            this.buttonPanel.Size = new System.Drawing.Size(107, 630);
            this.buttonPanel.TabIndex = 26;
            // 
            // exchangeLabel
            // 
            this.exchangeLabel.AutoSize = true;
            this.exchangeLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.exchangeLabel.ForeColor = System.Drawing.Color.Blue;
            this.exchangeLabel.Location = new System.Drawing.Point(15, 582);
            this.exchangeLabel.Name = "linkLabel8";
            this.exchangeLabel.Size = new System.Drawing.Size(29, 12);
            this.exchangeLabel.TabIndex = 728;
            this.exchangeLabel.Text = "……";
            // 
            // contractLabel
            // 
            this.contractLabel.AutoSize = true;
            this.contractLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.contractLabel.ForeColor = System.Drawing.Color.Blue;
            this.contractLabel.Location = new System.Drawing.Point(15, 561);
            this.contractLabel.Name = "linkLabel7";
            this.contractLabel.Size = new System.Drawing.Size(65, 12);
            this.contractLabel.TabIndex = 727;
            this.contractLabel.Text = "让短炒更快";
            // 
            // linkLabel6
            // 
            this.linkLabel6.AutoSize = true;
            this.linkLabel6.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.linkLabel6.ForeColor = System.Drawing.Color.Blue;
            this.linkLabel6.Location = new System.Drawing.Point(15, 540);
            this.linkLabel6.Name = "linkLabel6";
            this.linkLabel6.Size = new System.Drawing.Size(65, 12);
            this.linkLabel6.TabIndex = 726;
            this.linkLabel6.Text = "程序化策略";
            // 
            // lessonLabel5
            // 
            this.lessonLabel5.AutoSize = true;
            this.lessonLabel5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lessonLabel5.ForeColor = System.Drawing.Color.Blue;
            this.lessonLabel5.Location = new System.Drawing.Point(15, 519);
            this.lessonLabel5.Name = "linkLabel5";
            this.lessonLabel5.Size = new System.Drawing.Size(65, 12);
            this.lessonLabel5.TabIndex = 725;
            this.lessonLabel5.Text = "主副图指标";
            // 
            // hedgeLabel
            // 
            this.hedgeLabel.AutoSize = true;
            this.hedgeLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.hedgeLabel.ForeColor = System.Drawing.Color.Blue;
            this.hedgeLabel.Location = new System.Drawing.Point(15, 498);
            this.hedgeLabel.Name = "linkLabel4";
            this.hedgeLabel.Size = new System.Drawing.Size(77, 12);
            this.hedgeLabel.TabIndex = 724;
            this.hedgeLabel.Text = "怎样处理成交";
            // 
            // exitLabel
            // 
            this.exitLabel.AutoSize = true;
            this.exitLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.exitLabel.ForeColor = System.Drawing.Color.Blue;
            this.exitLabel.Location = new System.Drawing.Point(15, 477);
            this.exitLabel.Name = "linkLabel3";
            this.exitLabel.Size = new System.Drawing.Size(77, 12);
            this.exitLabel.TabIndex = 723;
            this.exitLabel.Text = "怎样处理报单";
            // 
            // logLabel
            // 
            this.logLabel.AutoSize = true;
            this.logLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.logLabel.ForeColor = System.Drawing.Color.Blue;
            this.logLabel.Location = new System.Drawing.Point(15, 456);
            this.logLabel.Name = "linkLabel2";
            this.logLabel.Size = new System.Drawing.Size(71, 12);
            this.logLabel.TabIndex = 722;
            this.logLabel.Text = "怎样生成K线";
            // 
            // lessonLabel1
            // 
            this.lessonLabel1.AutoSize = true;
            this.lessonLabel1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lessonLabel1.ForeColor = System.Drawing.Color.Blue;
            this.lessonLabel1.Location = new System.Drawing.Point(15, 435);
            this.lessonLabel1.Name = "linkLabel1";
            this.lessonLabel1.Size = new System.Drawing.Size(71, 12);
            this.lessonLabel1.TabIndex = 721;
            this.lessonLabel1.Text = "CTP软件流程";
            // 
            // dateLabel
            // 
            this.dateLabel.AutoSize = true;
            this.dateLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dateLabel.ForeColor = System.Drawing.Color.Blue;
            this.dateLabel.Location = new System.Drawing.Point(15, 414);
            this.dateLabel.Name = "linkLabel0";
            this.dateLabel.Size = new System.Drawing.Size(59, 12);
            this.dateLabel.TabIndex = 720;
            this.dateLabel.Text = "什么叫CTP";
            this.dateLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnQuoteLabelMouseDown);
            this.dateLabel.MouseEnter += new System.EventHandler(this.OnQuoteLabelMouseEnter);
            this.dateLabel.MouseLeave += new System.EventHandler(this.OnQuoteLabelMouseLeave);
            this.dateLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnQuoteLabelMouseUp);
            // 
            // askLabel
            // 
            this.askLabel.AutoSize = true;
            this.askLabel.ForeColor = System.Drawing.Color.DimGray;
            this.askLabel.Location = new System.Drawing.Point(14, 380);
            this.askLabel.Name = "linkLabel";
            this.askLabel.Size = new System.Drawing.Size(65, 24);
            this.askLabel.TabIndex = 719;
            this.askLabel.Text = "此示范软件\r\n帮助你了解";
            // 
            // resetButton
            // 
            this.resetButton.Location = new System.Drawing.Point(14, 345);
            this.resetButton.Name = "clearBtn";
            this.resetButton.Size = new System.Drawing.Size(75, 23);
            this.resetButton.TabIndex = 416;
            this.resetButton.Text = "清 仓";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.OnPlaceLimitOrdersClick);
            // 
            // refreshButton
            // 
            this.refreshButton.Location = new System.Drawing.Point(14, 316);
            this.refreshButton.Name = "keep1";
            this.refreshButton.Size = new System.Drawing.Size(75, 23);
            this.refreshButton.TabIndex = 415;
            this.refreshButton.Text = "平推保1";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.OnPlaceOrderClick);
            // 
            // clearButton
            // 
            this.clearButton.BackColor = System.Drawing.Color.Gold;
            this.clearButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.clearButton.Location = new System.Drawing.Point(14, 13);
            this.clearButton.Name = "entryBtn";
            this.clearButton.Size = new System.Drawing.Size(75, 36);
            this.clearButton.TabIndex = 30;
            this.clearButton.Text = "打开K线图";
            this.clearButton.UseVisualStyleBackColor = false;
            this.clearButton.Click += new System.EventHandler(this.OnEnterClick);
            // 
            // buyButton
            // 
            this.buyButton.Location = new System.Drawing.Point(14, 113);
            this.buyButton.Name = "addCsvBtn";
            this.buyButton.Size = new System.Drawing.Size(75, 23);
            this.buyButton.TabIndex = 29;
            this.buyButton.Text = "补数据";
            this.buyButton.UseVisualStyleBackColor = true;
            this.buyButton.Click += new System.EventHandler(this.OnSupplyClick);
            // 
            // randomLoginButton
            // 
            this.randomLoginButton.BackColor = System.Drawing.Color.Pink;
            this.randomLoginButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.randomLoginButton.Location = new System.Drawing.Point(14, 55);
            this.randomLoginButton.Name = "reviewBtn";
            this.randomLoginButton.Size = new System.Drawing.Size(75, 23);
            this.randomLoginButton.TabIndex = 28;
            this.randomLoginButton.Text = "复盘研究";
            this.randomLoginButton.UseVisualStyleBackColor = false;
            this.randomLoginButton.Click += new System.EventHandler(this.OnReviewProductsClick);
            // 
            // connectButton
            // 
            this.connectButton.Location = new System.Drawing.Point(14, 84);
            this.connectButton.Name = "prdBtn";
            this.connectButton.Size = new System.Drawing.Size(75, 23);
            this.connectButton.TabIndex = 27;
            this.connectButton.Text = "修改品种";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new System.EventHandler(this.OnProductsClick);
            // 
            // sellShortButton
            // 
            this.sellShortButton.Location = new System.Drawing.Point(14, 142);
            this.sellShortButton.Name = "entryB";
            this.sellShortButton.Size = new System.Drawing.Size(75, 23);
            this.sellShortButton.TabIndex = 28;
            this.sellShortButton.Text = "买 开";
            this.sellShortButton.UseVisualStyleBackColor = true;
            this.sellShortButton.Click += new System.EventHandler(this.OnBuyClick);
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(14, 287);
            this.closeButton.Name = "keep0";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 414;
            this.closeButton.Text = "平推保0";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.OnCancelAllClick);
            // 
            // enterButton
            // 
            this.enterButton.Location = new System.Drawing.Point(14, 171);
            this.enterButton.Name = "entryS";
            this.enterButton.Size = new System.Drawing.Size(75, 23);
            this.enterButton.TabIndex = 29;
            this.enterButton.Text = "卖 开";
            this.enterButton.UseVisualStyleBackColor = true;
            this.enterButton.Click += new System.EventHandler(this.OnSellClick);
            // 
            // submitButton
            // 
            this.submitButton.Location = new System.Drawing.Point(14, 229);
            this.submitButton.Name = "backhand";
            this.submitButton.Size = new System.Drawing.Size(75, 23);
            this.submitButton.TabIndex = 413;
            this.submitButton.Text = "反 手";
            this.submitButton.UseVisualStyleBackColor = true;
            this.submitButton.Click += new System.EventHandler(this.OnReversePositionClick);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(14, 200);
            this.cancelButton.Name = "close";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 412;
            this.cancelButton.Text = "平 仓";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.OnCloseClick);
            // 
            // productButton
            // 
            this.productButton.Location = new System.Drawing.Point(14, 258);
            this.productButton.Name = "cancel";
            this.productButton.Size = new System.Drawing.Size(75, 23);
            this.productButton.TabIndex = 30;
            this.productButton.Text = "撤 单";
            this.productButton.UseVisualStyleBackColor = true;
            this.productButton.Click += new System.EventHandler(this.OnCancelOrdersClick);
            // 
            // priceTextBox
            // 
            this.priceTextBox.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.priceTextBox.Location = new System.Drawing.Point(190, 491);
            this.priceTextBox.Name = "inputPrice";
            this.priceTextBox.Size = new System.Drawing.Size(54, 22);
            this.priceTextBox.TabIndex = 27;
            // 
            // lotsUpDown
            // 
            this.lotsUpDown.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lotsUpDown.Location = new System.Drawing.Point(264, 491);
            this.lotsUpDown.Name = "inputLot";
            this.lotsUpDown.Size = new System.Drawing.Size(52, 22);
            this.lotsUpDown.TabIndex = 31;
            this.lotsUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // accountListView
            // 
            this.accountListView.AllowColumnReorder = true;
            this.accountListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.accountColumn,
            this.nameColumn,
            this.quantityColumn,
            this.priceColumn,
            this.statusColumn,
            this.timeColumn,
            this.sideColumn,
            this.orderIdColumn,
            this.orderColumn,
            this.profitColumn,
            this.remarkColumn});
            this.accountListView.GridLines = true;
            this.accountListView.Location = new System.Drawing.Point(125, 135);
            this.accountListView.Name = "table";
            this.accountListView.Size = new System.Drawing.Size(432, 180);
            this.accountListView.TabIndex = 37;
            this.accountListView.UseCompatibleStateImageBehavior = false;
            this.accountListView.View = System.Windows.Forms.View.Details;
            this.accountListView.SelectedIndexChanged += new System.EventHandler(this.OnInstrumentSelected);
            // 
            // accountColumn
            // 
            this.accountColumn.Text = "合约";
            // 
            // nameColumn
            // 
            this.nameColumn.Text = "最新价";
            // 
            // quantityColumn
            // 
            this.quantityColumn.Text = "卖一价";
            // 
            // priceColumn
            // 
            this.priceColumn.Text = "买一价";
            // 
            // statusColumn
            // 
            this.statusColumn.Text = "卖一量";
            // 
            // timeColumn
            // 
            this.timeColumn.Text = "买一量";
            // 
            // sideColumn
            // 
            this.sideColumn.Text = "涨停价";
            // 
            // orderIdColumn
            // 
            this.orderIdColumn.Text = "跌停价";
            // 
            // orderColumn
            // 
            this.orderColumn.Text = "今开价";
            // 
            // profitColumn
            // 
            this.profitColumn.Text = "成交量";
            // 
            // remarkColumn
            // 
            this.remarkColumn.Text = "持仓量";
            // 
            // logListBox
            // 
            this.logListBox.BackColor = System.Drawing.SystemColors.Control;
            this.logListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.logListBox.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.logListBox.ForeColor = System.Drawing.Color.Gray;
            this.logListBox.FormattingEnabled = true;
            this.logListBox.Items.AddRange(new object[] {
            "持仓-------------"});
            this.logListBox.Location = new System.Drawing.Point(400, 457);
            this.logListBox.Name = "positionList";
            this.logListBox.Size = new System.Drawing.Size(157, 65);
            this.logListBox.TabIndex = 409;
            this.logListBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnClosePositionMouseUp);
            // 
            // orderList
            // 
            this.orderList.BackColor = System.Drawing.SystemColors.Control;
            this.orderList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.orderList.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.orderList.ForeColor = System.Drawing.Color.Gray;
            this.orderList.FormattingEnabled = true;
            this.orderList.Items.AddRange(new object[] {
            "挂单-------------"});
            this.orderList.Location = new System.Drawing.Point(400, 385);
            this.orderList.Name = "orderList";
            this.orderList.Size = new System.Drawing.Size(157, 65);
            this.orderList.TabIndex = 408;
            this.orderList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnCancelOrderMouseUp);
            // 
            // accountSelector
            // 
            this.accountSelector.FormattingEnabled = true;
            this.accountSelector.Location = new System.Drawing.Point(125, 382);
            this.accountSelector.Name = "strgList";
            this.accountSelector.Size = new System.Drawing.Size(120, 20);
            this.accountSelector.TabIndex = 410;
            this.accountSelector.Text = "程序化示范策略";
            // 
            // modifyButton
            // 
            this.modifyButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.modifyButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.modifyButton.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.modifyButton.ForeColor = System.Drawing.Color.White;
            this.modifyButton.Location = new System.Drawing.Point(294, 381);
            this.modifyButton.Name = "strgStartBtn";
            this.modifyButton.Size = new System.Drawing.Size(65, 20);
            this.modifyButton.TabIndex = 37;
            this.modifyButton.Text = "Start->";
            this.modifyButton.UseVisualStyleBackColor = false;
            this.modifyButton.Click += new System.EventHandler(this.OnStartStrategyClick);
            // 
            // priceLabel
            // 
            this.priceLabel.AutoSize = true;
            this.priceLabel.Location = new System.Drawing.Point(246, 496);
            this.priceLabel.Name = "label1";
            this.priceLabel.Size = new System.Drawing.Size(17, 12);
            this.priceLabel.TabIndex = 415;
            this.priceLabel.Text = "×";
            // 
            // dateLabel2
            // 
            this.dateLabel2.AutoSize = true;
            this.dateLabel2.Location = new System.Drawing.Point(208, 543);
            this.dateLabel2.Name = "label2";
            this.dateLabel2.Size = new System.Drawing.Size(53, 12);
            this.dateLabel2.TabIndex = 416;
            this.dateLabel2.Text = "偏离盘口";
            // 
            // intervalNumericUpDown
            // 
            this.intervalNumericUpDown.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.intervalNumericUpDown.Location = new System.Drawing.Point(264, 539);
            this.intervalNumericUpDown.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this.intervalNumericUpDown.Name = "inputDev";
            this.intervalNumericUpDown.Size = new System.Drawing.Size(52, 22);
            this.intervalNumericUpDown.TabIndex = 417;
            this.intervalNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // autoSaveCheckBox
            // 
            this.autoSaveCheckBox.AutoSize = true;
            this.autoSaveCheckBox.Location = new System.Drawing.Point(127, 542);
            this.autoSaveCheckBox.Name = "devCheck";
            this.autoSaveCheckBox.Size = new System.Drawing.Size(66, 16);
            this.autoSaveCheckBox.TabIndex = 418;
            this.autoSaveCheckBox.Text = "挂/追单";
            this.autoSaveCheckBox.UseVisualStyleBackColor = true;
            this.autoSaveCheckBox.CheckedChanged += new System.EventHandler(this.OnManualInputCheckChanged);
            // 
            // buyRadioButton
            // 
            this.buyRadioButton.AutoSize = true;
            this.buyRadioButton.Location = new System.Drawing.Point(128, 411);
            this.buyRadioButton.Name = "radioButton1";
            this.buyRadioButton.Size = new System.Drawing.Size(47, 16);
            this.buyRadioButton.TabIndex = 421;
            this.buyRadioButton.Text = "实盘";
            this.buyRadioButton.UseVisualStyleBackColor = true;
            this.buyRadioButton.CheckedChanged += new System.EventHandler(this.OnTrialModeChanged);
            // 
            // formalModeRadio
            // 
            this.formalModeRadio.AutoSize = true;
            this.formalModeRadio.Checked = true;
            this.formalModeRadio.Location = new System.Drawing.Point(181, 411);
            this.formalModeRadio.Name = "radioButton2";
            this.formalModeRadio.Size = new System.Drawing.Size(47, 16);
            this.formalModeRadio.TabIndex = 422;
            this.formalModeRadio.TabStop = true;
            this.formalModeRadio.Text = "仿真";
            this.formalModeRadio.UseVisualStyleBackColor = true;
            // 
            // pauseButton
            // 
            this.pauseButton.BackColor = System.Drawing.Color.LightGray;
            this.pauseButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.pauseButton.Location = new System.Drawing.Point(306, 408);
            this.pauseButton.Name = "strgAddBtn";
            this.pauseButton.Size = new System.Drawing.Size(22, 23);
            this.pauseButton.TabIndex = 423;
            this.pauseButton.Text = "增";
            this.pauseButton.UseVisualStyleBackColor = false;
            this.pauseButton.Visible = false;
            this.pauseButton.Click += new System.EventHandler(this.OnAddStrategyClick);
            // 
            // resumeButton
            // 
            this.resumeButton.BackColor = System.Drawing.Color.LightGray;
            this.resumeButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.resumeButton.Location = new System.Drawing.Point(337, 408);
            this.resumeButton.Name = "strgDeleteBtn";
            this.resumeButton.Size = new System.Drawing.Size(22, 23);
            this.resumeButton.TabIndex = 424;
            this.resumeButton.Text = "删";
            this.resumeButton.UseVisualStyleBackColor = false;
            this.resumeButton.Visible = false;
            this.resumeButton.Click += new System.EventHandler(this.OnDeleteStrategyClick);
            // 
            // exitButton
            // 
            this.exitButton.BackColor = System.Drawing.Color.DarkGray;
            this.exitButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.exitButton.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exitButton.ForeColor = System.Drawing.Color.Black;
            this.exitButton.Location = new System.Drawing.Point(251, 381);
            this.exitButton.Name = "strgLogBtn";
            this.exitButton.Size = new System.Drawing.Size(37, 20);
            this.exitButton.TabIndex = 425;
            this.exitButton.Text = "Log";
            this.exitButton.UseVisualStyleBackColor = false;
            this.exitButton.Click += new System.EventHandler(this.OnProcessInfoClick);
            // 
            // logoutButton
            // 
            this.logoutButton.Location = new System.Drawing.Point(234, 408);
            this.logoutButton.Name = "strgSetBtn";
            this.logoutButton.Size = new System.Drawing.Size(64, 23);
            this.logoutButton.TabIndex = 417;
            this.logoutButton.Text = "参数设置";
            this.logoutButton.UseVisualStyleBackColor = true;
            this.logoutButton.Visible = false;
            this.logoutButton.Click += new System.EventHandler(this.OnStrategyHelpClick);
            // 
            // balanceLabel
            // 
            this.balanceLabel.BackColor = System.Drawing.Color.Silver;
            this.balanceLabel.ForeColor = System.Drawing.Color.Gray;
            this.balanceLabel.Location = new System.Drawing.Point(127, 475);
            this.balanceLabel.Name = "line1";
            this.balanceLabel.Size = new System.Drawing.Size(255, 1);
            this.balanceLabel.TabIndex = 663;
            // 
            // marginLabel
            // 
            this.marginLabel.BackColor = System.Drawing.Color.Silver;
            this.marginLabel.ForeColor = System.Drawing.Color.Gray;
            this.marginLabel.Location = new System.Drawing.Point(382, 373);
            this.marginLabel.Name = "line2";
            this.marginLabel.Size = new System.Drawing.Size(1, 190);
            this.marginLabel.TabIndex = 660;
            // 
            // equityLabel
            // 
            this.equityLabel.AutoSize = true;
            this.equityLabel.Location = new System.Drawing.Point(322, 495);
            this.equityLabel.Name = "label3";
            this.equityLabel.Size = new System.Drawing.Size(17, 12);
            this.equityLabel.TabIndex = 666;
            this.equityLabel.Text = "手";
            // 
            // availableLabel
            // 
            this.availableLabel.AutoSize = true;
            this.availableLabel.Location = new System.Drawing.Point(322, 543);
            this.availableLabel.Name = "label4";
            this.availableLabel.Size = new System.Drawing.Size(17, 12);
            this.availableLabel.TabIndex = 667;
            this.availableLabel.Text = "跳";
            // 
            // frozenLabel
            // 
            this.frozenLabel.AutoSize = true;
            this.frozenLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.frozenLabel.Location = new System.Drawing.Point(127, 520);
            this.frozenLabel.Name = "label7";
            this.frozenLabel.Size = new System.Drawing.Size(191, 12);
            this.frozenLabel.TabIndex = 705;
            this.frozenLabel.Text = "合约代码\u3000\u3000下单价\u3000\u3000 下单手数";
            // 
            // profitLabel
            // 
            this.profitLabel.AutoSize = true;
            this.profitLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.profitLabel.Location = new System.Drawing.Point(127, 580);
            this.profitLabel.Name = "label8";
            this.profitLabel.Size = new System.Drawing.Size(425, 12);
            this.profitLabel.TabIndex = 706;
            this.profitLabel.Text = "挂单就是下了单不马上成交，等市价回来再成交；追单则反之，就是要立刻成交";
            // 
            // totalAssetLabel
            // 
            this.totalAssetLabel.AutoSize = true;
            this.totalAssetLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.totalAssetLabel.Location = new System.Drawing.Point(127, 596);
            this.totalAssetLabel.Name = "label10";
            this.totalAssetLabel.Size = new System.Drawing.Size(419, 12);
            this.totalAssetLabel.TabIndex = 707;
            this.totalAssetLabel.Text = "选了“挂/追单”之后，上面的“下单价”就无效了，程序自动在盘口寻找价格";
            // 
            // feeLabel
            // 
            this.feeLabel.AutoSize = true;
            this.feeLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.feeLabel.Location = new System.Drawing.Point(127, 612);
            this.feeLabel.Name = "label11";
            this.feeLabel.Size = new System.Drawing.Size(347, 12);
            this.feeLabel.TabIndex = 708;
            this.feeLabel.Text = "“偏离盘口”为0时，就在盘口上下单（买一价买，或卖一价卖）";
            // 
            // riskLabel
            // 
            this.riskLabel.AutoSize = true;
            this.riskLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.riskLabel.Location = new System.Drawing.Point(127, 628);
            this.riskLabel.Name = "label12";
            this.riskLabel.Size = new System.Drawing.Size(431, 12);
            this.riskLabel.TabIndex = 709;
            this.riskLabel.Text = "“偏离盘口”为正时，离开盘口下单（比如为2时，在买三价买，或在卖三价卖）";
            // 
            // lastPriceLabel
            // 
            this.lastPriceLabel.AutoSize = true;
            this.lastPriceLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.lastPriceLabel.Location = new System.Drawing.Point(127, 644);
            this.lastPriceLabel.Name = "label13";
            this.lastPriceLabel.Size = new System.Drawing.Size(395, 12);
            this.lastPriceLabel.TabIndex = 710;
            this.lastPriceLabel.Text = "“偏离盘口”为负时，是追单（比如为2时，在买三价卖，或在卖三价买）";
            // 
            // highLabel
            // 
            this.highLabel.AutoSize = true;
            this.highLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.highLabel.Location = new System.Drawing.Point(401, 527);
            this.highLabel.Name = "label14";
            this.highLabel.Size = new System.Drawing.Size(89, 12);
            this.highLabel.TabIndex = 711;
            this.highLabel.Text = "双击持仓或挂单";
            // 
            // lowLabel
            // 
            this.lowLabel.AutoSize = true;
            this.lowLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.lowLabel.Location = new System.Drawing.Point(401, 545);
            this.lowLabel.Name = "label15";
            this.lowLabel.Size = new System.Drawing.Size(101, 12);
            this.lowLabel.TabIndex = 712;
            this.lowLabel.Text = "可快速平仓或撤单";
            // 
            // accountLabel2
            // 
            this.accountLabel2.AutoSize = true;
            this.accountLabel2.ForeColor = System.Drawing.Color.DarkRed;
            this.accountLabel2.Location = new System.Drawing.Point(127, 324);
            this.accountLabel2.Name = "label16";
            this.accountLabel2.Size = new System.Drawing.Size(383, 12);
            this.accountLabel2.TabIndex = 713;
            this.accountLabel2.Text = "登录前显示历史行情，登录后显示实时行情，点左边黄色按钮查看K线图";
            // 
            // closeLabel
            // 
            this.closeLabel.AutoSize = true;
            this.closeLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.closeLabel.Location = new System.Drawing.Point(127, 340);
            this.closeLabel.Name = "label17";
            this.closeLabel.Size = new System.Drawing.Size(257, 12);
            this.closeLabel.TabIndex = 714;
            this.closeLabel.Text = "从中选择某一合约，下面要操作的就是这一合约";
            // 
            // bidLabel
            // 
            this.bidLabel.AutoSize = true;
            this.bidLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.bidLabel.ForeColor = System.Drawing.Color.DeepPink;
            this.bidLabel.Location = new System.Drawing.Point(127, 676);
            this.bidLabel.Name = "showHelpNumber";
            this.bidLabel.Size = new System.Drawing.Size(131, 12);
            this.bidLabel.TabIndex = 717;
            this.bidLabel.Text = "源码提供：QQ123456789";
            this.bidLabel.Visible = false;
            this.bidLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnLinkMouseClick);
            this.bidLabel.MouseEnter += new System.EventHandler(this.OnLinkMouseEnter);
            this.bidLabel.MouseLeave += new System.EventHandler(this.OnLinkMouseLeave);
            // 
            // noticeLabel
            // 
            this.noticeLabel.AutoSize = true;
            this.noticeLabel.ForeColor = System.Drawing.Color.DarkRed;
            this.noticeLabel.Location = new System.Drawing.Point(127, 438);
            this.noticeLabel.Name = "label5";
            this.noticeLabel.Size = new System.Drawing.Size(185, 12);
            this.noticeLabel.TabIndex = 703;
            this.noticeLabel.Text = "建议先仿真测试，没有问题再实盘";
            // 
            // FormLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(571, 708);
            this.Controls.Add(this.bidLabel);
            this.Controls.Add(this.closeLabel);
            this.Controls.Add(this.accountLabel2);
            this.Controls.Add(this.lowLabel);
            this.Controls.Add(this.highLabel);
            this.Controls.Add(this.lastPriceLabel);
            this.Controls.Add(this.riskLabel);
            this.Controls.Add(this.feeLabel);
            this.Controls.Add(this.totalAssetLabel);
            this.Controls.Add(this.profitLabel);
            this.Controls.Add(this.frozenLabel);
            this.Controls.Add(this.noticeLabel);
            this.Controls.Add(this.availableLabel);
            this.Controls.Add(this.equityLabel);
            this.Controls.Add(this.marginLabel);
            this.Controls.Add(this.balanceLabel);
            this.Controls.Add(this.logoutButton);
            this.Controls.Add(this.exitButton);
            this.Controls.Add(this.resumeButton);
            this.Controls.Add(this.pauseButton);
            this.Controls.Add(this.formalModeRadio);
            this.Controls.Add(this.buyRadioButton);
            this.Controls.Add(this.autoSaveCheckBox);
            this.Controls.Add(this.intervalNumericUpDown);
            this.Controls.Add(this.dateLabel2);
            this.Controls.Add(this.priceLabel);
            this.Controls.Add(this.modifyButton);
            this.Controls.Add(this.accountSelector);
            this.Controls.Add(this.logListBox);
            this.Controls.Add(this.orderList);
            this.Controls.Add(this.accountListView);
            this.Controls.Add(this.lotsUpDown);
            this.Controls.Add(this.priceTextBox);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.loadProgressBar);
            this.Controls.Add(this.accountPanel);
            this.Controls.Add(this.accountTextBox);
            this.Name = "FormLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CTPUI 2.1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.accountPanel.ResumeLayout(false);
            this.accountPanel.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lotsUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.intervalNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
