/*
 * A WinForms dialog that adds or edits one CTP account row (name, trade and market server
 * addresses, broker code, user code) in the shared list IndicatorCalculator.CsvRows. The
 * constructor takes a mode string, shows it on the confirm button and, in edit mode, loads the row
 * at SelectedRowIndex into the text boxes. On confirm, the fields are checked in order. The row is
 * then inserted or updated, and the save callback of the active form runs through the static
 * invoker label before the dialog closes. Closing clears the shared AccountsForm reference.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace CTPUI {

  public class FormAccounts : Form {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void InitializeComponent() {
      label6 = new System.Windows.Forms.Label();
      saveBtn = new System.Windows.Forms.Button();
      inputName = new System.Windows.Forms.TextBox();
      label1 = new System.Windows.Forms.Label();
      inputUser = new System.Windows.Forms.TextBox();
      inputBroker = new System.Windows.Forms.TextBox();
      inputMarket = new System.Windows.Forms.TextBox();
      inputTrade = new System.Windows.Forms.TextBox();
      label5 = new System.Windows.Forms.Label();
      label4 = new System.Windows.Forms.Label();
      label3 = new System.Windows.Forms.Label();
      label2 = new System.Windows.Forms.Label();
      label7 = new System.Windows.Forms.Label();
      label8 = new System.Windows.Forms.Label();
      label10 = new System.Windows.Forms.Label();
      label11 = new System.Windows.Forms.Label();
      label9 = new System.Windows.Forms.Label();
      label12 = new System.Windows.Forms.Label();
      label13 = new System.Windows.Forms.Label();
      label14 = new System.Windows.Forms.Label();
      label15 = new System.Windows.Forms.Label();
      label16 = new System.Windows.Forms.Label();
      label17 = new System.Windows.Forms.Label();
      label18 = new System.Windows.Forms.Label();
      label19 = new System.Windows.Forms.Label();
      label21 = new System.Windows.Forms.Label();
      label22 = new System.Windows.Forms.Label();
      label23 = new System.Windows.Forms.Label();
      label24 = new System.Windows.Forms.Label();
      label25 = new System.Windows.Forms.Label();
      label26 = new System.Windows.Forms.Label();
      label27 = new System.Windows.Forms.Label();
      label28 = new System.Windows.Forms.Label();
      label29 = new System.Windows.Forms.Label();
      label30 = new System.Windows.Forms.Label();
      SuspendLayout();
      // 
      // label6
      // 
      label6.AutoSize = true;
      label6.ForeColor = System.Drawing.Color.DarkRed;
      label6.Location = new System.Drawing.Point(20, 307);
      label6.Name = "label6";
      label6.Size = new System.Drawing.Size(335, 12);
      label6.TabIndex = 23;
      label6.Text = "在快期登录界面上点“代理/测速”，你就能看到上述两个地址";
      // 
      // saveBtn
      // 
      saveBtn.Location = new System.Drawing.Point(151, 577);
      saveBtn.Name = "saveBtn";
      saveBtn.Size = new System.Drawing.Size(74, 30);
      saveBtn.TabIndex = 17;
      saveBtn.Text = "确  认";
      saveBtn.UseVisualStyleBackColor = true;
      saveBtn.Click += new System.EventHandler(saveBtn_Click);
      // 
      // inputName
      // 
      inputName.Location = new System.Drawing.Point(119, 199);
      inputName.Name = "inputName";
      inputName.Size = new System.Drawing.Size(223, 21);
      inputName.TabIndex = 12;
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Location = new System.Drawing.Point(19, 202);
      label1.Name = "label1";
      label1.Size = new System.Drawing.Size(101, 12);
      label1.TabIndex = 18;
      label1.Text = "名称（可随便写）";
      // 
      // inputUser
      // 
      inputUser.Location = new System.Drawing.Point(119, 524);
      inputUser.Name = "inputUser";
      inputUser.Size = new System.Drawing.Size(223, 21);
      inputUser.TabIndex = 16;
      // 
      // inputBroker
      // 
      inputBroker.Location = new System.Drawing.Point(119, 455);
      inputBroker.Name = "inputBroker";
      inputBroker.Size = new System.Drawing.Size(223, 21);
      inputBroker.TabIndex = 15;
      // 
      // inputMarket
      // 
      inputMarket.Location = new System.Drawing.Point(119, 261);
      inputMarket.Name = "inputMarket";
      inputMarket.Size = new System.Drawing.Size(223, 21);
      inputMarket.TabIndex = 14;
      inputMarket.Text = "tcp://";
      // 
      // inputTrade
      // 
      inputTrade.Location = new System.Drawing.Point(119, 230);
      inputTrade.Name = "inputTrade";
      inputTrade.Size = new System.Drawing.Size(223, 21);
      inputTrade.TabIndex = 13;
      inputTrade.Text = "tcp://";
      // 
      // label5
      // 
      label5.AutoSize = true;
      label5.Location = new System.Drawing.Point(68, 527);
      label5.Name = "label5";
      label5.Size = new System.Drawing.Size(41, 12);
      label5.TabIndex = 22;
      label5.Text = "客户号";
      // 
      // label4
      // 
      label4.AutoSize = true;
      label4.Location = new System.Drawing.Point(32, 458);
      label4.Name = "label4";
      label4.Size = new System.Drawing.Size(77, 12);
      label4.TabIndex = 21;
      label4.Text = "经纪公司代码";
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new System.Drawing.Point(20, 264);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(89, 12);
      label3.TabIndex = 20;
      label3.Text = "行情服务器地址";
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(20, 233);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(89, 12);
      label2.TabIndex = 19;
      label2.Text = "交易服务器地址";
      // 
      // label7
      // 
      label7.AutoSize = true;
      label7.ForeColor = System.Drawing.Color.DarkRed;
      label7.Location = new System.Drawing.Point(20, 343);
      label7.Name = "label7";
      label7.Size = new System.Drawing.Size(149, 12);
      label7.TabIndex = 24;
      label7.Text = "tcp://203.0.113.89:36205";
      // 
      // label8
      // 
      label8.AutoSize = true;
      label8.ForeColor = System.Drawing.Color.DarkRed;
      label8.Location = new System.Drawing.Point(20, 396);
      label8.Name = "label8";
      label8.Size = new System.Drawing.Size(365, 12);
      label8.TabIndex = 25;
      label8.Text = "通常结尾为205的是交易服务器地址，结尾为213的是行情服务器地址";
      // 
      // label10
      // 
      label10.AutoSize = true;
      label10.ForeColor = System.Drawing.Color.DarkRed;
      label10.Location = new System.Drawing.Point(20, 482);
      label10.Name = "label10";
      label10.Size = new System.Drawing.Size(257, 12);
      label10.TabIndex = 27;
      label10.Text = "该代码在快期上查不到，需向你开户的公司查询";
      // 
      // label11
      // 
      label11.AutoSize = true;
      label11.ForeColor = System.Drawing.Color.DarkRed;
      label11.Location = new System.Drawing.Point(20, 551);
      label11.Name = "label11";
      label11.Size = new System.Drawing.Size(269, 12);
      label11.TabIndex = 28;
      label11.Text = "这就是你在快期上登录的用户代码（或者说账号）";
      // 
      // label9
      // 
      label9.AutoSize = true;
      label9.ForeColor = System.Drawing.Color.DarkRed;
      label9.Location = new System.Drawing.Point(20, 289);
      label9.Name = "label9";
      label9.Size = new System.Drawing.Size(359, 12);
      label9.TabIndex = 29;
      label9.Text = "你有CTP账户，那么你应该有快期（没有就从开户公司的网站下载）";
      // 
      // label12
      // 
      label12.AutoSize = true;
      label12.ForeColor = System.Drawing.Color.DarkRed;
      label12.Location = new System.Drawing.Point(20, 360);
      label12.Name = "label12";
      label12.Size = new System.Drawing.Size(149, 12);
      label12.TabIndex = 30;
      label12.Text = "tcp://203.0.113.89:36213";
      // 
      // label13
      // 
      label13.AutoSize = true;
      label13.ForeColor = System.Drawing.Color.DarkRed;
      label13.Location = new System.Drawing.Point(20, 325);
      label13.Name = "label13";
      label13.Size = new System.Drawing.Size(185, 12);
      label13.TabIndex = 31;
      label13.Text = "把地址填入上面的空白，格式是：";
      // 
      // label14
      // 
      label14.AutoSize = true;
      label14.ForeColor = System.Drawing.Color.DarkRed;
      label14.Location = new System.Drawing.Point(20, 378);
      label14.Name = "label14";
      label14.Size = new System.Drawing.Size(389, 12);
      label14.TabIndex = 32;
      label14.Text = "只是叫你照着这个格式填，不要照抄这些数字哦，数字以你快期里的为准";
      // 
      // label15
      // 
      label15.AutoSize = true;
      label15.ForeColor = System.Drawing.Color.DarkRed;
      label15.Location = new System.Drawing.Point(20, 414);
      label15.Name = "label15";
      label15.Size = new System.Drawing.Size(197, 12);
      label15.TabIndex = 33;
      label15.Text = "交易地址、行情地址，不要搞颠倒了";
      // 
      // label16
      // 
      label16.AutoSize = true;
      label16.ForeColor = System.Drawing.Color.DarkRed;
      label16.Location = new System.Drawing.Point(20, 432);
      label16.Name = "label16";
      label16.Size = new System.Drawing.Size(245, 12);
      label16.TabIndex = 34;
      label16.Text = "当然，搞错了也不会爆炸，只是让你登不了录";
      // 
      // label17
      // 
      label17.AutoSize = true;
      label17.ForeColor = System.Drawing.Color.DarkRed;
      label17.Location = new System.Drawing.Point(20, 500);
      label17.Name = "label17";
      label17.Size = new System.Drawing.Size(323, 12);
      label17.TabIndex = 35;
      label17.Text = "你就问他们：我要用自制的CTP登录，BrokerID应该怎么填？";
      // 
      // label18
      // 
      label18.AutoSize = true;
      label18.ForeColor = System.Drawing.Color.DimGray;
      label18.Location = new System.Drawing.Point(177, 343);
      label18.Name = "label18";
      label18.Size = new System.Drawing.Size(173, 12);
      label18.TabIndex = 36;
      label18.Text = "在快期上，地址和端口是分开的";
      // 
      // label19
      // 
      label19.AutoSize = true;
      label19.ForeColor = System.Drawing.Color.DimGray;
      label19.Location = new System.Drawing.Point(177, 360);
      label19.Name = "label19";
      label19.Size = new System.Drawing.Size(317, 12);
      label19.TabIndex = 37;
      label19.Text = "现在你要用冒号把它们连起来，而且前面少不了“tcp://”";
      // 
      // label21
      // 
      label21.AutoSize = true;
      label21.ForeColor = System.Drawing.Color.DimGray;
      label21.Location = new System.Drawing.Point(16, 41);
      label21.Name = "label21";
      label21.Size = new System.Drawing.Size(365, 12);
      label21.TabIndex = 39;
      label21.Text = "由于公用的CTP仿真账户经常卡断，建议你填写自己的CTP实盘账户。";
      // 
      // label22
      // 
      label22.AutoSize = true;
      label22.ForeColor = System.Drawing.Color.DimGray;
      label22.Location = new System.Drawing.Point(16, 73);
      label22.Name = "label22";
      label22.Size = new System.Drawing.Size(317, 12);
      label22.TabIndex = 40;
      label22.Text = "在首页或盘口页面中勾选“仿真”，就绝对不会影响实盘。";
      // 
      // label23
      // 
      label23.AutoSize = true;
      label23.ForeColor = System.Drawing.Color.DimGray;
      label23.Location = new System.Drawing.Point(16, 105);
      label23.Name = "label23";
      label23.Size = new System.Drawing.Size(305, 12);
      label23.TabIndex = 41;
      label23.Text = "交回报都不是来自交易所的，而是来自一个虚拟的模块。";
      // 
      // label24
      // 
      label24.AutoSize = true;
      label24.ForeColor = System.Drawing.Color.DimGray;
      label24.Location = new System.Drawing.Point(16, 121);
      label24.Name = "label24";
      label24.Size = new System.Drawing.Size(317, 12);
      label24.TabIndex = 42;
      label24.Text = "但如果勾选“实盘”或取消“仿真”，交易就会是真实的。";
      // 
      // label25
      // 
      label25.AutoSize = true;
      label25.ForeColor = System.Drawing.Color.DimGray;
      label25.Location = new System.Drawing.Point(16, 57);
      label25.Name = "label25";
      label25.Size = new System.Drawing.Size(455, 12);
      label25.TabIndex = 43;
      label25.Text = "你不用担心实盘出错，在实盘之前，你完全可以利用此CTP账户进行多次的仿真测试。";
      // 
      // label26
      // 
      label26.AutoSize = true;
      label26.ForeColor = System.Drawing.Color.DimGray;
      label26.Location = new System.Drawing.Point(16, 89);
      label26.Name = "label26";
      label26.Size = new System.Drawing.Size(455, 12);
      label26.TabIndex = 44;
      label26.Text = "这时，你的CTP账户并不会产生真正的交易，它只用来接收行情，所有的下单回报、成";
      // 
      // label27
      // 
      label27.AutoSize = true;
      label27.ForeColor = System.Drawing.Color.DimGray;
      label27.Location = new System.Drawing.Point(16, 137);
      label27.Name = "label27";
      label27.Size = new System.Drawing.Size(257, 12);
      label27.TabIndex = 45;
      label27.Text = "如果你实在担心测试影响实盘，还有两个办法：";
      // 
      // label28
      // 
      label28.AutoSize = true;
      label28.ForeColor = System.Drawing.Color.DimGray;
      label28.Location = new System.Drawing.Point(16, 153);
      label28.Name = "label28";
      label28.Size = new System.Drawing.Size(431, 12);
      label28.TabIndex = 46;
      label28.Text = "1. 打开快期对照，快期反映的是实盘，你勾选“仿真”时，快期绝不会有动静。";
      // 
      // label29
      // 
      label29.AutoSize = true;
      label29.ForeColor = System.Drawing.Color.DimGray;
      label29.Location = new System.Drawing.Point(16, 169);
      label29.Name = "label29";
      label29.Size = new System.Drawing.Size(329, 12);
      label29.TabIndex = 47;
      label29.Text = "2. 在测试阶段清空CTP账户上的资金（虽然这完全没必要）。";
      // 
      // label30
      // 
      label30.AutoSize = true;
      label30.ForeColor = System.Drawing.Color.DimGray;
      label30.Location = new System.Drawing.Point(16, 25);
      label30.Name = "label30";
      label30.Size = new System.Drawing.Size(101, 12);
      label30.TabIndex = 48;
      label30.Text = "关于测试的提示：";
      // 
      // FormAccounts
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(501, 636);
      Controls.Add(label30);
      Controls.Add(label29);
      Controls.Add(label28);
      Controls.Add(label27);
      Controls.Add(label26);
      Controls.Add(label25);
      Controls.Add(label24);
      Controls.Add(label23);
      Controls.Add(label22);
      Controls.Add(label21);
      Controls.Add(label19);
      Controls.Add(label18);
      Controls.Add(label17);
      Controls.Add(label16);
      Controls.Add(label15);
      Controls.Add(label14);
      Controls.Add(label13);
      Controls.Add(label12);
      Controls.Add(label9);
      Controls.Add(label11);
      Controls.Add(label10);
      Controls.Add(label8);
      Controls.Add(label7);
      Controls.Add(label6);
      Controls.Add(saveBtn);
      Controls.Add(inputName);
      Controls.Add(label1);
      Controls.Add(inputUser);
      Controls.Add(inputBroker);
      Controls.Add(inputMarket);
      Controls.Add(inputTrade);
      Controls.Add(label5);
      Controls.Add(label4);
      Controls.Add(label3);
      Controls.Add(label2);
      Name = "FormAccounts";
      StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      Text = "账户信息";
      FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormAccounts_FormClosing);
      ResumeLayout(false);
      PerformLayout();
    }
    /// <summary>
    /// A shared label whose Invoke runs the login or chart save callback on that label's UI thread.
    /// It must be assigned before a save reaches the callback step.
    /// </summary>
    public static Label invoker;
    private System.ComponentModel.IContainer components = null;
    private Label label6;
    private Button saveBtn;
    private TextBox inputName;
    private Label label1;
    private TextBox inputUser;
    private TextBox inputBroker;
    private TextBox inputMarket;
    private TextBox inputTrade;
    private Label label5;
    private Label label4;
    private Label label3;
    private Label label2;
    private Label label7;
    private Label label8;
    private Label label10;
    private Label label11;
    private Label label9;
    private Label label12;
    private Label label13;
    private Label label14;
    private Label label15;
    private Label label16;
    private Label label17;
    private Label label18;
    private Label label19;
    private Label label21;
    private Label label22;
    private Label label23;
    private Label label24;
    private Label label25;
    private Label label26;
    private Label label27;
    private Label label28;
    private Label label29;
    private Label label30;
    /// <summary>
    /// Compared literally, including the embedded space, against "添 加" and "修 改". Any other value
    /// makes confirm only validate and close.
    /// </summary>
    private System.String actionType = string.Empty;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public FormAccounts(string typeParam) {
      // Layout runs first so that Width and Height are known when the position is computed.
      InitializeComponent();
      // Places the dialog 100 pixels left of and above the point given by ScreenWidth and
      // ScreenHeight, less its own size.
      Location = new System.Drawing.Point(TechnicalIndicators.IndicatorCalculator.ScreenWidth - Width-100, TechnicalIndicators.IndicatorCalculator.ScreenHeight - Height-100);
      actionType = typeParam;
      saveBtn.Text = actionType;
      // Edit mode requires SelectedRowIndex to point at an existing row holding all five keys.
      if (actionType.Equals("修 改")) {
        inputName.Text = TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["Name"];
        inputTrade.Text = TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["Trade"];
        inputMarket.Text = TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["Market"];
        inputBroker.Text = TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["Broker"];
        inputUser.Text = TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["User"];
      }
    }
    /// <summary>
    /// Stops at the first empty field, shows its message and leaves the dialog open.
    /// Whitespace-only text counts as filled.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void saveBtn_Click(System.Object sender, System.EventArgs e) {
      System.String name = inputName.Text;
      if(String.IsNullOrEmpty(name)) {
        MessageBox.Show("需填写名称"); return;
      }
      System.String trade = inputTrade.Text;
      if(String.IsNullOrEmpty(trade)) {
        MessageBox.Show("需填写交易服务器地址"); return;
      }
      System.String market = inputMarket.Text;
      if(String.IsNullOrEmpty(market)) {
        MessageBox.Show("需填写行情服务器地址"); return;
      }
      System.String broker = inputBroker.Text;
      if(String.IsNullOrEmpty(broker)) {
        MessageBox.Show("需填写经纪公司代码"); return;
      }
      System.String user = inputUser.Text;
      if(String.IsNullOrEmpty(user)) {
        MessageBox.Show("需填写客户号"); return;
      }

      if (actionType.Equals("添 加")) {
        var accounts = TechnicalIndicators.IndicatorCalculator.CsvRows;
        // Unmarks every row flagged "1", so the new row becomes the only selected one. This
        // assumes each row has a "Selected" key.
        for(int index=0;index<accounts.Count;index++){
          var account = accounts[index];
          if(account["Selected"].Equals("1")) {
            account["Selected"] = "0";
          }
        }
        {
          var account = new Dictionary<System.String, System.String>();
          account.Add("Name", name);
          account.Add("Selected", "1");
          account.Add("Trade", trade);
          account.Add("Market", market);
          account.Add("Broker", broker);
          account.Add("User", user);
          // New rows start with an empty password; edit mode never touches this key.
          account.Add("Password", String.Empty);
          // Inserting at the front shifts existing rows. With 3 rows, the old row 0 becomes row 1,
          // and index 0 now names the new row.
          TechnicalIndicators.IndicatorCalculator.CsvRows.Insert(0, account);
          TechnicalIndicators.IndicatorCalculator.SelectedRowIndex = 0;
          // The login form is checked first, so if both flags are set only its callback runs. If
          // neither is set, no callback runs.
          if(TechnicalIndicators.IndicatorCalculator.IsLoginFormActive) {
            invoker.Invoke(FormLogin.saveAccountsCallback);
          } else if(TechnicalIndicators.IndicatorCalculator.IsChartFormActive) {
            invoker.Invoke(CTPUI.FormChart.saveAccountsCallback);
          }
        }
      } else if (actionType.Equals("修 改")) {
        // Overwrites the five edited fields in place and keeps the row's Selected and Password
        // values.
        TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["Name"] = name;
        TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["Trade"] = trade;
        TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["Market"] = market;
        TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["Broker"] = broker;
        TechnicalIndicators.IndicatorCalculator.CsvRows[TechnicalIndicators.IndicatorCalculator.SelectedRowIndex]["User"] = user;
        if(TechnicalIndicators.IndicatorCalculator.IsLoginFormActive) {
          invoker.Invoke(FormLogin.saveAccountsCallback);
        } else if(TechnicalIndicators.IndicatorCalculator.IsChartFormActive) {
          invoker.Invoke(CTPUI.FormChart.saveAccountsCallback);
        }
      }
      // Raises FormClosing, which clears the shared dialog reference.
      Close();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void FormAccounts_FormClosing(System.Object sender, System.Windows.Forms.FormClosingEventArgs e) {
      // Runs on every close, whether by confirm or by the window's close button.
      TechnicalIndicators.IndicatorCalculator.AccountsForm = null;
    }
    /// <summary>
    /// components is never assigned, so only the base disposal does work here.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] protected override void Dispose(bool disposing) {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }
  }

}
