using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace CTPUI
{
    public partial class FormChart : Form
    {
/// <summary>
/// Designer layout; many field names differ from control Name strings, so event wiring follows
/// fields, not names.
/// </summary>
private void InitializeComponent()
{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CTPUI.FormChart));
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.reportTimer = new System.Windows.Forms.Timer(this.components);
            this.controlTimer = new System.Windows.Forms.Timer(this.components);
            this.autoLoginCheckBox = new System.Windows.Forms.CheckBox();
            this.ctpLogDirectory = new System.Windows.Forms.CheckBox();
            this.accountComboBox2 = new System.Windows.Forms.ComboBox();
            this.accountDataDirectory = new System.Windows.Forms.TextBox();
            this.InstrumentButton = new System.Windows.Forms.Button();
            this.statusLabel3 = new System.Windows.Forms.Label();
            this.availableButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.accountLabel = new System.Windows.Forms.Label();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.startButton = new System.Windows.Forms.Button();
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.backhandPictureBox = new System.Windows.Forms.PictureBox();
            this.chartPictureBox = new System.Windows.Forms.PictureBox();
            this.indicatorPictureBox = new System.Windows.Forms.PictureBox();
            this.selectedMarket = new System.Windows.Forms.PictureBox();
            this.floatProfitPictureBox = new System.Windows.Forms.PictureBox();
            this.showHidePictureBox = new System.Windows.Forms.PictureBox();
            this.selectedUser = new System.Windows.Forms.PictureBox();
            this.barPictureBox = new System.Windows.Forms.PictureBox();
            this.linePictureBox = new System.Windows.Forms.PictureBox();
            this.divideLinePictureBox = new System.Windows.Forms.PictureBox();
            this.zoomInButton = new System.Windows.Forms.Button();
            this.zoomOutButton = new System.Windows.Forms.Button();
            this.nextPageButton = new System.Windows.Forms.Button();
            this.previousPageButton = new System.Windows.Forms.Button();
            this.refreshButton = new System.Windows.Forms.Button();
            this.exitButton = new System.Windows.Forms.Button();
            this.timeLabel = new System.Windows.Forms.Label();
            this.priceLabel = new System.Windows.Forms.Label();
            this.volumeLabel = new System.Windows.Forms.Label();
            this.profitLabel = new System.Windows.Forms.Label();
            this.chartBox = new System.Windows.Forms.PictureBox();
            this.chartContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.latestProfit = new System.Windows.Forms.ToolStripMenuItem();
            this.exportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProducts = new System.Windows.Forms.ToolStripMenuItem();
            this.saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reversePositionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.accountMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.positionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closePositionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.accountMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.gridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lineStyleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.colorStyleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fontMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timeframeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.minuteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hourMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dayMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.weekMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.monthMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.indicatorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addLineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeLineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wrIndicatorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loginMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logoutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.supportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.feedbackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buyPriceBox = new System.Windows.Forms.ToolStripTextBox();
            this.filterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noteToolStripTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.tagMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shareMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.favoriteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.historyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.limitPriceBox = new System.Windows.Forms.ToolStripTextBox();
            this.priceAlertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.volumeAlertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timeAlertMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.priceTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.stopLossMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.takeProfitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trailingStopMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.breakEvenOneTickMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.limitOrderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lotMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelOrderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tickSizeMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.instrumentMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.insLabel = new System.Windows.Forms.Label();
            this.triggerLabel = new System.Windows.Forms.Label();
            this.buyButton = new System.Windows.Forms.Button();
            this.sellButton = new System.Windows.Forms.Button();
            this.periodComboBox = new System.Windows.Forms.ComboBox();
            this.hintLabel = new System.Windows.Forms.Label();
            this.ctrlLabel = new System.Windows.Forms.Label();
            this.isRandomLoginPending = new System.Windows.Forms.Label();
            this.closeLabel = new System.Windows.Forms.Label();
            this.LockButton = new System.Windows.Forms.Button();
            this.modifyAccountButton = new System.Windows.Forms.Button();
            this.applySettingsButton = new System.Windows.Forms.Button();
            this.loginButton = new System.Windows.Forms.Button();
            this.gridCheckBox = new System.Windows.Forms.CheckBox();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.searchLabel = new System.Windows.Forms.Label();
            this.accountComboBox = new System.Windows.Forms.ComboBox();
            this.statusLabel2 = new System.Windows.Forms.Label();
            this.colorButton = new System.Windows.Forms.Button();
            this.sizeLabel = new System.Windows.Forms.Label();
            this.moveUpButton = new System.Windows.Forms.Button();
            this.detailButton = new System.Windows.Forms.Button();
            this.altLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backhandPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.indicatorPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedMarket)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.floatProfitPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.showHidePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.divideLinePictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartBox)).BeginInit();
            this.chartContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // refreshTimer
            // 
            this.refreshTimer.Enabled = true;
            this.refreshTimer.Interval = 500;
            this.refreshTimer.Tick += new System.EventHandler(this.OnPollTimerTick);
            // 
            // reportTimer
            // 
            this.reportTimer.Enabled = true;
            this.reportTimer.Interval = 60000;
            this.reportTimer.Tick += new System.EventHandler(this.OnTradingWindowCheck);
            // 
            // controlTimer
            // 
            this.controlTimer.Interval = 1000;
            this.controlTimer.Tick += new System.EventHandler(this.OnCountdownTimerTick);
            // 
            // ftCheck
            // 
            this.autoLoginCheckBox.AutoSize = true;
            this.autoLoginCheckBox.ForeColor = System.Drawing.Color.DarkGray;
            this.autoLoginCheckBox.Location = new System.Drawing.Point(515, 45);
            this.autoLoginCheckBox.Name = "ftCheck";
            this.autoLoginCheckBox.Size = new System.Drawing.Size(48, 16);
            this.autoLoginCheckBox.TabIndex = 698;
            this.autoLoginCheckBox.Text = "虚挂";
            this.autoLoginCheckBox.UseVisualStyleBackColor = true;
            // 
            // dayendCheck
            // 
            this.ctpLogDirectory.AutoSize = true;
            this.ctpLogDirectory.Checked = true;
            this.ctpLogDirectory.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ctpLogDirectory.ForeColor = System.Drawing.Color.DarkGray;
            this.ctpLogDirectory.Location = new System.Drawing.Point(565, 45);
            this.ctpLogDirectory.Name = "dayendCheck";
            this.ctpLogDirectory.Size = new System.Drawing.Size(48, 16);
            this.ctpLogDirectory.TabIndex = 697;
            this.ctpLogDirectory.Text = "日内";
            this.ctpLogDirectory.UseVisualStyleBackColor = true;
            this.ctpLogDirectory.CheckedChanged += new System.EventHandler(this.OnIntradayCheckedChanged);
            // 
            // correctList
            // 
            this.accountComboBox2.BackColor = System.Drawing.Color.SlateGray;
            this.accountComboBox2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.accountComboBox2.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.accountComboBox2.FormattingEnabled = true;
            this.accountComboBox2.Items.AddRange(new object[] {
            "仿真资金",
            "仿真平盈",
            "实盘资金",
            "实盘平盈"});
            this.accountComboBox2.Location = new System.Drawing.Point(105, 42);
            this.accountComboBox2.Name = "correctList";
            this.accountComboBox2.Size = new System.Drawing.Size(74, 20);
            this.accountComboBox2.TabIndex = 695;
            this.accountComboBox2.Text = "仿真资金";
            // 
            // correctNum
            // 
            this.accountDataDirectory.BackColor = System.Drawing.Color.SlateGray;
            this.accountDataDirectory.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.accountDataDirectory.ForeColor = System.Drawing.Color.AliceBlue;
            this.accountDataDirectory.Location = new System.Drawing.Point(184, 42);
            this.accountDataDirectory.Name = "correctNum";
            this.accountDataDirectory.Size = new System.Drawing.Size(76, 21);
            this.accountDataDirectory.TabIndex = 694;
            // 
            // correctButton
            // 
            this.InstrumentButton.BackColor = System.Drawing.Color.LightSlateGray;
            this.InstrumentButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.InstrumentButton.ForeColor = System.Drawing.Color.AliceBlue;
            this.InstrumentButton.Location = new System.Drawing.Point(264, 42);
            this.InstrumentButton.Name = "correctButton";
            this.InstrumentButton.Size = new System.Drawing.Size(42, 21);
            this.InstrumentButton.TabIndex = 693;
            this.InstrumentButton.Text = "校正";
            this.InstrumentButton.UseVisualStyleBackColor = false;
            this.InstrumentButton.Click += new System.EventHandler(this.OnCalibrateClick);
            // 
            // showProfit
            // 
            this.statusLabel3.AutoSize = true;
            this.statusLabel3.Font = new System.Drawing.Font("宋体", 12F);
            this.statusLabel3.ForeColor = System.Drawing.Color.Red;
            this.statusLabel3.Location = new System.Drawing.Point(614, 45);
            this.statusLabel3.Name = "showProfit";
            this.statusLabel3.Size = new System.Drawing.Size(0, 16);
            this.statusLabel3.TabIndex = 692;
            // 
            // clearBtn
            // 
            this.availableButton.BackColor = System.Drawing.Color.AliceBlue;
            this.availableButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.availableButton.Location = new System.Drawing.Point(309, 42);
            this.availableButton.Name = "clearBtn";
            this.availableButton.Size = new System.Drawing.Size(87, 21);
            this.availableButton.TabIndex = 691;
            this.availableButton.Text = "清 仓";
            this.availableButton.UseVisualStyleBackColor = false;
            this.availableButton.Click += new System.EventHandler(this.ResetStrategyState);
            // 
            // toggerLineBar
            // 
            this.cancelButton.BackColor = System.Drawing.Color.LightSteelBlue;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cancelButton.Location = new System.Drawing.Point(5, 42);
            this.cancelButton.Name = "toggerLineBar";
            this.cancelButton.Size = new System.Drawing.Size(43, 21);
            this.cancelButton.TabIndex = 690;
            this.cancelButton.Text = "分时";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.OnToggleChartTypeClick);
            // 
            // timeWarn
            // 
            this.accountLabel.AutoSize = true;
            this.accountLabel.Font = new System.Drawing.Font("宋体", 9.5F);
            this.accountLabel.ForeColor = System.Drawing.Color.Yellow;
            this.accountLabel.Location = new System.Drawing.Point(694, 47);
            this.accountLabel.Name = "timeWarn";
            this.accountLabel.Size = new System.Drawing.Size(0, 13);
            this.accountLabel.TabIndex = 687;
            this.accountLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnLinkClicked);
            this.accountLabel.MouseEnter += new System.EventHandler(this.OnLinkMouseEnter);
            this.accountLabel.MouseLeave += new System.EventHandler(this.OnLinkMouseLeave);
            // 
            // label1
            // 
            this.passwordLabel.BackColor = System.Drawing.Color.Silver;
            this.passwordLabel.ForeColor = System.Drawing.Color.Gray;
            this.passwordLabel.Location = new System.Drawing.Point(0, 74);
            this.passwordLabel.Name = "label1";
            this.passwordLabel.Size = new System.Drawing.Size(940, 1);
            this.passwordLabel.TabIndex = 686;
            // 
            // cancel
            // 
            this.startButton.ForeColor = System.Drawing.Color.RoyalBlue;
            this.startButton.Location = new System.Drawing.Point(213, 84);
            this.startButton.Name = "cancel";
            this.startButton.Size = new System.Drawing.Size(48, 23);
            this.startButton.TabIndex = 685;
            this.startButton.Text = "撤单";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnSelectSymbolClick);
            // 
            // name6
            // 
            this.logoPictureBox.Location = new System.Drawing.Point(0, 183);
            this.logoPictureBox.Name = "name6";
            this.logoPictureBox.Size = new System.Drawing.Size(11, 13);
            this.logoPictureBox.TabIndex = 684;
            this.logoPictureBox.TabStop = false;
            this.logoPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SelectCodeSlot6);
            this.logoPictureBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ToggleCodeSlotSelection);
            // 
            // name5
            // 
            this.backhandPictureBox.Location = new System.Drawing.Point(0, 170);
            this.backhandPictureBox.Name = "name5";
            this.backhandPictureBox.Size = new System.Drawing.Size(11, 13);
            this.backhandPictureBox.TabIndex = 683;
            this.backhandPictureBox.TabStop = false;
            this.backhandPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SelectCodeSlot5);
            this.backhandPictureBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ToggleCodeSlotSelection);
            // 
            // name4
            // 
            this.chartPictureBox.Location = new System.Drawing.Point(0, 157);
            this.chartPictureBox.Name = "name4";
            this.chartPictureBox.Size = new System.Drawing.Size(11, 13);
            this.chartPictureBox.TabIndex = 682;
            this.chartPictureBox.TabStop = false;
            this.chartPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SelectCodeSlot4);
            this.chartPictureBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ToggleCodeSlotSelection);
            // 
            // name3
            // 
            this.indicatorPictureBox.Location = new System.Drawing.Point(0, 144);
            this.indicatorPictureBox.Name = "name3";
            this.indicatorPictureBox.Size = new System.Drawing.Size(11, 13);
            this.indicatorPictureBox.TabIndex = 681;
            this.indicatorPictureBox.TabStop = false;
            this.indicatorPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SelectCodeSlot3);
            this.indicatorPictureBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ToggleCodeSlotSelection);
            // 
            // name2
            // 
            this.selectedMarket.Location = new System.Drawing.Point(0, 131);
            this.selectedMarket.Name = "name2";
            this.selectedMarket.Size = new System.Drawing.Size(11, 13);
            this.selectedMarket.TabIndex = 680;
            this.selectedMarket.TabStop = false;
            this.selectedMarket.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SelectCodeSlot2);
            this.selectedMarket.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.ToggleCodeSlotSelection);
            // 
            // name1
            // 
            this.floatProfitPictureBox.Location = new System.Drawing.Point(0, 118);
            this.floatProfitPictureBox.Name = "name1";
            this.floatProfitPictureBox.Size = new System.Drawing.Size(11, 13);
            this.floatProfitPictureBox.TabIndex = 679;
            this.floatProfitPictureBox.TabStop = false;
            this.floatProfitPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SelectCodeSlot1);
            this.floatProfitPictureBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.SelectInstrument);
            // 
            // show_hide
            // 
            this.showHidePictureBox.Location = new System.Drawing.Point(0, 289);
            this.showHidePictureBox.Name = "show_hide";
            this.showHidePictureBox.Size = new System.Drawing.Size(11, 21);
            this.showHidePictureBox.TabIndex = 678;
            this.showHidePictureBox.TabStop = false;
            this.showHidePictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ToggleVisibility);
            this.showHidePictureBox.MouseEnter += new System.EventHandler(this.RefreshVisibilityActive);
            this.showHidePictureBox.MouseLeave += new System.EventHandler(this.RefreshVisibilityInactive);
            // 
            // reduce
            // 
            this.selectedUser.Location = new System.Drawing.Point(0, 268);
            this.selectedUser.Name = "reduce";
            this.selectedUser.Size = new System.Drawing.Size(11, 21);
            this.selectedUser.TabIndex = 677;
            this.selectedUser.TabStop = false;
            this.selectedUser.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnReduceButtonMouseUp);
            this.selectedUser.MouseEnter += new System.EventHandler(this.OnReduceButtonMouseEnter);
            this.selectedUser.MouseLeave += new System.EventHandler(this.OnReduceButtonMouseLeave);
            this.selectedUser.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnReduceButtonMouseDown);
            // 
            // enlarge
            // 
            this.barPictureBox.Location = new System.Drawing.Point(0, 247);
            this.barPictureBox.Name = "enlarge";
            this.barPictureBox.Size = new System.Drawing.Size(11, 21);
            this.barPictureBox.TabIndex = 676;
            this.barPictureBox.TabStop = false;
            this.barPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnEnlargeButtonMouseUp);
            this.barPictureBox.MouseEnter += new System.EventHandler(this.OnEnlargeButtonMouseEnter);
            this.barPictureBox.MouseLeave += new System.EventHandler(this.OnEnlargeButtonMouseLeave);
            this.barPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnEnlargeButtonMouseDown);
            // 
            // line_bar
            // 
            this.linePictureBox.Location = new System.Drawing.Point(0, 226);
            this.linePictureBox.Name = "line_bar";
            this.linePictureBox.Size = new System.Drawing.Size(11, 21);
            this.linePictureBox.TabIndex = 675;
            this.linePictureBox.TabStop = false;
            this.linePictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ToggleBarLine);
            this.linePictureBox.MouseEnter += new System.EventHandler(this.ShowLineBarImage);
            this.linePictureBox.MouseLeave += new System.EventHandler(this.ResetLineBarImage);
            // 
            // backhand
            // 
            this.divideLinePictureBox.Location = new System.Drawing.Point(0, 205);
            this.divideLinePictureBox.Name = "backhand";
            this.divideLinePictureBox.Size = new System.Drawing.Size(11, 21);
            this.divideLinePictureBox.TabIndex = 674;
            this.divideLinePictureBox.TabStop = false;
            this.divideLinePictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.SelectBackhand);
            this.divideLinePictureBox.MouseEnter += new System.EventHandler(this.HandleNoOpEvent);
            this.divideLinePictureBox.MouseLeave += new System.EventHandler(this.ToggleBackhandImage);
            // 
            // keep1
            // 
            this.zoomInButton.Location = new System.Drawing.Point(82, 84);
            this.zoomInButton.Name = "keep1";
            this.zoomInButton.Size = new System.Drawing.Size(35, 23);
            this.zoomInButton.TabIndex = 673;
            this.zoomInButton.Text = "保1";
            this.zoomInButton.UseVisualStyleBackColor = true;
            this.zoomInButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnCancelOpposingOrdersClick);
            // 
            // keep0
            // 
            this.zoomOutButton.Location = new System.Drawing.Point(47, 84);
            this.zoomOutButton.Name = "keep0";
            this.zoomOutButton.Size = new System.Drawing.Size(35, 23);
            this.zoomOutButton.TabIndex = 672;
            this.zoomOutButton.Text = "保0";
            this.zoomOutButton.UseVisualStyleBackColor = true;
            this.zoomOutButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnCancelOrdersClick);
            // 
            // entryS
            // 
            this.nextPageButton.ForeColor = System.Drawing.Color.DarkCyan;
            this.nextPageButton.Location = new System.Drawing.Point(165, 84);
            this.nextPageButton.Name = "entryS";
            this.nextPageButton.Size = new System.Drawing.Size(48, 23);
            this.nextPageButton.TabIndex = 671;
            this.nextPageButton.Text = "卖开";
            this.nextPageButton.UseVisualStyleBackColor = true;
            this.nextPageButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnAddShortClick);
            // 
            // entryB
            // 
            this.previousPageButton.ForeColor = System.Drawing.Color.Red;
            this.previousPageButton.Location = new System.Drawing.Point(117, 84);
            this.previousPageButton.Name = "entryB";
            this.previousPageButton.Size = new System.Drawing.Size(48, 23);
            this.previousPageButton.TabIndex = 670;
            this.previousPageButton.Text = "买开";
            this.previousPageButton.UseVisualStyleBackColor = true;
            this.previousPageButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnAddLongClick);
            // 
            // backhandNow
            // 
            this.refreshButton.BackColor = System.Drawing.Color.MediumSlateBlue;
            this.refreshButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.refreshButton.ForeColor = System.Drawing.Color.White;
            this.refreshButton.Location = new System.Drawing.Point(309, 84);
            this.refreshButton.Name = "backhandNow";
            this.refreshButton.Size = new System.Drawing.Size(48, 23);
            this.refreshButton.TabIndex = 669;
            this.refreshButton.Text = "反手";
            this.refreshButton.UseVisualStyleBackColor = false;
            this.refreshButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnReverseClick);
            // 
            // closeNow
            // 
            this.exitButton.BackColor = System.Drawing.Color.Yellow;
            this.exitButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.exitButton.Location = new System.Drawing.Point(261, 84);
            this.exitButton.Name = "closeNow";
            this.exitButton.Size = new System.Drawing.Size(48, 23);
            this.exitButton.TabIndex = 668;
            this.exitButton.Text = "平仓";
            this.exitButton.UseVisualStyleBackColor = false;
            this.exitButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnCloseClick);
            // 
            // showSingleFloatProfit
            // 
            this.timeLabel.AutoSize = true;
            this.timeLabel.ForeColor = System.Drawing.Color.Gray;
            this.timeLabel.Location = new System.Drawing.Point(618, 89);
            this.timeLabel.Name = "showSingleFloatProfit";
            this.timeLabel.Size = new System.Drawing.Size(0, 12);
            this.timeLabel.TabIndex = 667;
            this.timeLabel.Click += new System.EventHandler(this.SelectFloatProfit);
            // 
            // showSingleCloseProfit
            // 
            this.priceLabel.AutoSize = true;
            this.priceLabel.ForeColor = System.Drawing.Color.Gray;
            this.priceLabel.Location = new System.Drawing.Point(554, 89);
            this.priceLabel.Name = "showSingleCloseProfit";
            this.priceLabel.Size = new System.Drawing.Size(0, 12);
            this.priceLabel.TabIndex = 666;
            this.priceLabel.Click += new System.EventHandler(this.SelectCloseProfit);
            this.priceLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OpenMarginFee);
            // 
            // showTriggerS
            // 
            this.volumeLabel.AutoSize = true;
            this.volumeLabel.ForeColor = System.Drawing.Color.GreenYellow;
            this.volumeLabel.Location = new System.Drawing.Point(5, 97);
            this.volumeLabel.Name = "showTriggerS";
            this.volumeLabel.Size = new System.Drawing.Size(0, 12);
            this.volumeLabel.TabIndex = 661;
            this.volumeLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnDownLabelMouseDown);
            // 
            // line4
            // 
            this.profitLabel.BackColor = System.Drawing.Color.Silver;
            this.profitLabel.ForeColor = System.Drawing.Color.Gray;
            this.profitLabel.Location = new System.Drawing.Point(12, 113);
            this.profitLabel.Name = "line4";
            this.profitLabel.Size = new System.Drawing.Size(1, 270);
            this.profitLabel.TabIndex = 663;
            // 
            // panel
            // 
            this.chartBox.ContextMenuStrip = this.chartContextMenu;
            this.chartBox.Location = new System.Drawing.Point(13, 114);
            this.chartBox.Name = "panel";
            this.chartBox.Size = new System.Drawing.Size(450, 270);
            this.chartBox.TabIndex = 664;
            this.chartBox.TabStop = false;
            this.chartBox.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnPanelMouseDown);
            this.chartBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnPanelMouseDown2);
            this.chartBox.MouseLeave += new System.EventHandler(this.OnPanelMouseLeave);
            this.chartBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnPanelMouseMove);
            this.chartBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnPanelMouseUp);
            // 
            // chartContextMenu
            // 
            this.chartContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openMenuItem,
            this.undoMenuItem,
            this.loginMenuItem,
            this.logoutMenuItem,
            this.helpMenuItem,
            this.aboutMenuItem,
            this.supportMenuItem,
            this.feedbackMenuItem,
            this.commentMenuItem,
            this.stopLossMenuItem,
            this.takeProfitMenuItem,
            this.trailingStopMenuItem,
            this.breakEvenOneTickMenuItem,
            this.limitOrderMenuItem,
            this.lotMenuItem,
            this.cancelOrderMenuItem,
            this.tickSizeMenu});
            this.chartContextMenu.Name = "panelMenu";
            this.chartContextMenu.Size = new System.Drawing.Size(248, 378);
            this.chartContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.HandleContextMenuOpening);
            // 
            // openMenuItem
            // 
            this.openMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyMenuItem,
            this.closeMenuItem,
            this.pasteMenuItem,
            this.deleteMenuItem,
            this.latestProfit,
            this.exportMenuItem,
            this.importMenuItem,
            this.menuProducts,
            this.saveMenuItem});
            this.openMenuItem.Name = "主图指标toolStripMenuItem";
            this.openMenuItem.Size = new System.Drawing.Size(247, 22);
            this.openMenuItem.Text = "主图指标";
            // 
            // 删除主图指标ToolStripMenuItem
            // 
            this.copyMenuItem.Name = "删除主图指标ToolStripMenuItem";
            this.copyMenuItem.Size = new System.Drawing.Size(215, 22);
            this.copyMenuItem.Text = "× 删除指标";
            this.copyMenuItem.Click += new System.EventHandler(this.ClearMainIndicator);
            // 
            // 编辑主图指标ToolStripMenuItem
            // 
            this.closeMenuItem.Name = "编辑主图指标ToolStripMenuItem";
            this.closeMenuItem.Size = new System.Drawing.Size(215, 22);
            this.closeMenuItem.Text = "● 编辑指标";
            this.closeMenuItem.Click += new System.EventHandler(this.EditPanelIndicator);
            // 
            // 分时图均价线ToolStripMenuItem
            // 
            this.pasteMenuItem.Name = "分时图均价线ToolStripMenuItem";
            this.pasteMenuItem.Size = new System.Drawing.Size(215, 22);
            this.pasteMenuItem.Text = "分时图均价线";
            this.pasteMenuItem.Click += new System.EventHandler(this.EnableLineWithMain);
            // 
            // mA移动平均线ToolStripMenuItem
            // 
            this.deleteMenuItem.Name = "mA移动平均线ToolStripMenuItem";
            this.deleteMenuItem.Size = new System.Drawing.Size(215, 22);
            this.deleteMenuItem.Text = "MA 移动平均线";
            this.deleteMenuItem.Click += new System.EventHandler(this.SelectMovingAverage);
            // 
            // eMA指数平滑移动平均线ToolStripMenuItem
            // 
            this.latestProfit.Name = "eMA指数平滑移动平均线ToolStripMenuItem";
            this.latestProfit.Size = new System.Drawing.Size(215, 22);
            this.latestProfit.Text = "EMA 指数平滑移动平均线";
            this.latestProfit.Click += new System.EventHandler(this.SelectExponentialMovingAverage);
            // 
            // bOLL布林带ToolStripMenuItem
            // 
            this.exportMenuItem.Name = "bOLL布林带ToolStripMenuItem";
            this.exportMenuItem.Size = new System.Drawing.Size(215, 22);
            this.exportMenuItem.Text = "BOLL 布林带";
            this.exportMenuItem.Click += new System.EventHandler(this.SelectBollinger);
            // 
            // bBIBOLLBBI布林带ToolStripMenuItem
            // 
            this.importMenuItem.Name = "bBIBOLLBBI布林带ToolStripMenuItem";
            this.importMenuItem.Size = new System.Drawing.Size(215, 22);
            this.importMenuItem.Text = "BBIBOLL BBI布林带";
            this.importMenuItem.Click += new System.EventHandler(this.SelectBbiBoll);
            // 
            // eNE轨道线ToolStripMenuItem
            // 
            this.menuProducts.Name = "eNE轨道线ToolStripMenuItem";
            this.menuProducts.Size = new System.Drawing.Size(215, 22);
            this.menuProducts.Text = "ENE 轨道线";
            this.menuProducts.Click += new System.EventHandler(this.SelectEne);
            // 
            // bBI多空线ToolStripMenuItem
            // 
            this.saveMenuItem.Name = "bBI多空线ToolStripMenuItem";
            this.saveMenuItem.Size = new System.Drawing.Size(215, 22);
            this.saveMenuItem.Text = "BBI 多空线";
            this.saveMenuItem.Click += new System.EventHandler(this.SelectBbi);
            // 
            // 副图指标ToolStripMenuItem
            // 
            this.undoMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.reversePositionMenuItem,
            this.accountMenuItem,
            this.positionMenuItem,
            this.closePositionMenuItem,
            this.accountMenu,
            this.gridMenuItem,
            this.zoomMenuItem,
            this.lineStyleMenuItem,
            this.colorStyleMenuItem,
            this.fontMenuItem,
            this.timeframeMenuItem,
            this.minuteMenuItem,
            this.hourMenuItem,
            this.dayMenuItem,
            this.weekMenuItem,
            this.monthMenuItem,
            this.indicatorMenuItem,
            this.addLineMenuItem,
            this.removeLineMenuItem,
            this.alertMenuItem,
            this.wrIndicatorMenuItem});
            this.undoMenuItem.Name = "副图指标ToolStripMenuItem";
            this.undoMenuItem.Size = new System.Drawing.Size(247, 22);
            this.undoMenuItem.Text = "副图指标";
            // 
            // 增加副图指标ToolStripMenuItem
            // 
            this.reversePositionMenuItem.Name = "增加副图指标ToolStripMenuItem";
            this.reversePositionMenuItem.Size = new System.Drawing.Size(213, 22);
            this.reversePositionMenuItem.Text = "√ 增加指标";
            this.reversePositionMenuItem.Click += new System.EventHandler(this.AddBarsIndicator);
            // 
            // 删除副图指标ToolStripMenuItem1
            // 
            this.accountMenuItem.Name = "删除副图指标ToolStripMenuItem1";
            this.accountMenuItem.Size = new System.Drawing.Size(213, 22);
            this.accountMenuItem.Text = "× 删除指标";
            this.accountMenuItem.Click += new System.EventHandler(this.OnRemoveIndicatorClick);
            // 
            // 编辑副图指标ToolStripMenuItem1
            // 
            this.positionMenuItem.Name = "编辑副图指标ToolStripMenuItem1";
            this.positionMenuItem.Size = new System.Drawing.Size(213, 22);
            this.positionMenuItem.Text = "● 编辑指标";
            this.positionMenuItem.Click += new System.EventHandler(this.OnEditIndicatorClick);
            // 
            // pROFIT资金曲线ToolStripMenuItem
            // 
            this.closePositionMenuItem.Name = "pROFIT资金曲线ToolStripMenuItem";
            this.closePositionMenuItem.Size = new System.Drawing.Size(213, 22);
            this.closePositionMenuItem.Text = "PROFIT 资金曲线";
            this.closePositionMenuItem.Click += new System.EventHandler(this.SelectProfit);
            // 
            // vOL成交量ToolStripMenuItem
            // 
            this.accountMenu.Name = "vOL成交量ToolStripMenuItem";
            this.accountMenu.Size = new System.Drawing.Size(213, 22);
            this.accountMenu.Text = "VOL 成交量";
            this.accountMenu.Click += new System.EventHandler(this.SelectVolume);
            // 
            // kDJ随机指标ToolStripMenuItem
            // 
            this.gridMenuItem.Name = "kDJ随机指标ToolStripMenuItem";
            this.gridMenuItem.Size = new System.Drawing.Size(213, 22);
            this.gridMenuItem.Text = "KDJ 随机指标";
            this.gridMenuItem.Click += new System.EventHandler(this.SelectKdj);
            // 
            // mACD指数平滑异同均线ToolStripMenuItem
            // 
            this.zoomMenuItem.Name = "mACD指数平滑异同均线ToolStripMenuItem";
            this.zoomMenuItem.Size = new System.Drawing.Size(213, 22);
            this.zoomMenuItem.Text = "MACD 指数平滑异同均线";
            this.zoomMenuItem.Click += new System.EventHandler(this.SelectMacd);
            // 
            // aRBR人气意愿指标ToolStripMenuItem
            // 
            this.lineStyleMenuItem.Name = "aRBR人气意愿指标ToolStripMenuItem";
            this.lineStyleMenuItem.Size = new System.Drawing.Size(213, 22);
            this.lineStyleMenuItem.Text = "ARBR 人气意愿指标";
            this.lineStyleMenuItem.Click += new System.EventHandler(this.SelectArbr);
            // 
            // aSI振荡升降指标ToolStripMenuItem
            // 
            this.colorStyleMenuItem.Name = "aSI振荡升降指标ToolStripMenuItem";
            this.colorStyleMenuItem.Size = new System.Drawing.Size(213, 22);
            this.colorStyleMenuItem.Text = "ASI 振荡升降指标";
            this.colorStyleMenuItem.Click += new System.EventHandler(this.SelectAsi);
            // 
            // aTR均幅指标ToolStripMenuItem
            // 
            this.fontMenuItem.Name = "aTR均幅指标ToolStripMenuItem";
            this.fontMenuItem.Size = new System.Drawing.Size(213, 22);
            this.fontMenuItem.Text = "ATR 均幅指标";
            this.fontMenuItem.Click += new System.EventHandler(this.SelectAtr);
            // 
            // bIAS乖离率ToolStripMenuItem
            // 
            this.timeframeMenuItem.Name = "bIAS乖离率ToolStripMenuItem";
            this.timeframeMenuItem.Size = new System.Drawing.Size(213, 22);
            this.timeframeMenuItem.Text = "BIAS 乖离率";
            this.timeframeMenuItem.Click += new System.EventHandler(this.SelectBias);
            // 
            // cCI顺势指标ToolStripMenuItem
            // 
            this.minuteMenuItem.Name = "cCI顺势指标ToolStripMenuItem";
            this.minuteMenuItem.Size = new System.Drawing.Size(213, 22);
            this.minuteMenuItem.Text = "CCI 顺势指标";
            this.minuteMenuItem.Click += new System.EventHandler(this.SelectCci);
            // 
            // cR中间意愿指标ToolStripMenuItem
            // 
            this.hourMenuItem.Name = "cR中间意愿指标ToolStripMenuItem";
            this.hourMenuItem.Size = new System.Drawing.Size(213, 22);
            this.hourMenuItem.Text = "CR 中间意愿指标";
            this.hourMenuItem.Click += new System.EventHandler(this.SelectCr);
            // 
            // dMA平行线差ToolStripMenuItem
            // 
            this.dayMenuItem.Name = "dMA平行线差ToolStripMenuItem";
            this.dayMenuItem.Size = new System.Drawing.Size(213, 22);
            this.dayMenuItem.Text = "DMA 平行线差";
            this.dayMenuItem.Click += new System.EventHandler(this.SelectDma);
            // 
            // dMI趋向指标ToolStripMenuItem
            // 
            this.weekMenuItem.Name = "dMI趋向指标ToolStripMenuItem";
            this.weekMenuItem.Size = new System.Drawing.Size(213, 22);
            this.weekMenuItem.Text = "DMI 趋向指标";
            this.weekMenuItem.Click += new System.EventHandler(this.SelectDmi);
            // 
            // oBV能量潮指标ToolStripMenuItem
            // 
            this.monthMenuItem.Name = "oBV能量潮指标ToolStripMenuItem";
            this.monthMenuItem.Size = new System.Drawing.Size(213, 22);
            this.monthMenuItem.Text = "OBV 能量潮指标";
            this.monthMenuItem.Click += new System.EventHandler(this.SelectObv);
            // 
            // pSY心理线ToolStripMenuItem
            // 
            this.indicatorMenuItem.Name = "pSY心理线ToolStripMenuItem";
            this.indicatorMenuItem.Size = new System.Drawing.Size(213, 22);
            this.indicatorMenuItem.Text = "PSY 心理线";
            this.indicatorMenuItem.Click += new System.EventHandler(this.SelectPsy);
            // 
            // rOC变动率ToolStripMenuItem
            // 
            this.addLineMenuItem.Name = "rOC变动率ToolStripMenuItem";
            this.addLineMenuItem.Size = new System.Drawing.Size(213, 22);
            this.addLineMenuItem.Text = "ROC 变动率";
            this.addLineMenuItem.Click += new System.EventHandler(this.SelectRoc);
            // 
            // rSI相对强弱指标ToolStripMenuItem
            // 
            this.removeLineMenuItem.Name = "rSI相对强弱指标ToolStripMenuItem";
            this.removeLineMenuItem.Size = new System.Drawing.Size(213, 22);
            this.removeLineMenuItem.Text = "RSI 相对强弱指标";
            this.removeLineMenuItem.Click += new System.EventHandler(this.OnRsiMenuClick);
            // 
            // vR交易量指标ToolStripMenuItem
            // 
            this.alertMenuItem.Name = "vR交易量指标ToolStripMenuItem";
            this.alertMenuItem.Size = new System.Drawing.Size(213, 22);
            this.alertMenuItem.Text = "VR 交易量指标";
            this.alertMenuItem.Click += new System.EventHandler(this.OnVrMenuClick);
            // 
            // wR威廉指标ToolStripMenuItem
            // 
            this.wrIndicatorMenuItem.Name = "wR威廉指标ToolStripMenuItem";
            this.wrIndicatorMenuItem.Size = new System.Drawing.Size(213, 22);
            this.wrIndicatorMenuItem.Text = "WR 威廉指标";
            this.wrIndicatorMenuItem.Click += new System.EventHandler(this.OnWrMenuClick);
            // 
            // 编辑K线颜色ToolStripMenuItem
            // 
            this.loginMenuItem.Name = "编辑K线颜色ToolStripMenuItem";
            this.loginMenuItem.Size = new System.Drawing.Size(247, 22);
            this.loginMenuItem.Text = "编辑K线颜色";
            this.loginMenuItem.Click += new System.EventHandler(this.OnOpenKLineClick);
            // 
            // 编辑分时线颜色ToolStripMenuItem
            // 
            this.logoutMenuItem.Name = "编辑分时线颜色ToolStripMenuItem";
            this.logoutMenuItem.Size = new System.Drawing.Size(247, 22);
            this.logoutMenuItem.Text = "编辑分时线颜色";
            this.logoutMenuItem.Click += new System.EventHandler(this.OnOpenTimeLineClick);
            // 
            // 放大ToolStripMenuItem
            // 
            this.helpMenuItem.Name = "放大ToolStripMenuItem";
            this.helpMenuItem.Size = new System.Drawing.Size(247, 22);
            this.helpMenuItem.Text = "放大K线\u3000\u3000\u3000\u3000\u3000↑ 键";
            this.helpMenuItem.Click += new System.EventHandler(this.OnSwitchPanelClick);
            // 
            // 缩小ToolStripMenuItem
            // 
            this.aboutMenuItem.Name = "缩小ToolStripMenuItem";
            this.aboutMenuItem.Size = new System.Drawing.Size(247, 22);
            this.aboutMenuItem.Text = "缩小K线\u3000\u3000\u3000\u3000\u3000↓ 键";
            this.aboutMenuItem.Click += new System.EventHandler(this.OnPanelFocusClick);
            // 
            // 分时K线切换ToolStripMenuItem
            // 
            this.supportMenuItem.Name = "分时K线切换ToolStripMenuItem";
            this.supportMenuItem.Size = new System.Drawing.Size(247, 22);
            this.supportMenuItem.Text = "分时/K线切换";
            this.supportMenuItem.Click += new System.EventHandler(this.OnToggleChartTypeClick2);
            // 
            // 条件单ToolStripMenuItem
            // 
            this.feedbackMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateMenuItem,
            this.filterMenuItem,
            this.tagMenuItem});
            this.feedbackMenuItem.Name = "条件单ToolStripMenuItem";
            this.feedbackMenuItem.Size = new System.Drawing.Size(247, 22);
            this.feedbackMenuItem.Text = "条件单\u3000\u3000\u3000\u3000Ctrl+单击";
            // 
            // 条件买ToolStripMenuItem
            // 
            this.updateMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsMenuItem,
            this.buyPriceBox});
            this.updateMenuItem.Name = "条件买ToolStripMenuItem";
            this.updateMenuItem.Size = new System.Drawing.Size(301, 22);
            this.updateMenuItem.Text = "买（按盘口窗口中设置的手数）";
            // 
            // 条件买触发价ToolStripMenuItem
            // 
            this.settingsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolsMenuItem});
            this.settingsMenuItem.Name = "条件买触发价ToolStripMenuItem";
            this.settingsMenuItem.Size = new System.Drawing.Size(208, 22);
            this.settingsMenuItem.Text = "涨到下面填写的价格触发";
            // 
            // 条件买确定ToolStripMenuItem
            // 
            this.toolsMenuItem.Name = "条件买确定ToolStripMenuItem";
            this.toolsMenuItem.Size = new System.Drawing.Size(100, 22);
            this.toolsMenuItem.Text = "确定";
            this.toolsMenuItem.Click += new System.EventHandler(this.OnBuyConditionalOrderClick);
            // 
            // textBoxTriB
            // 
            this.buyPriceBox.Name = "textBoxTriB";
            this.buyPriceBox.Size = new System.Drawing.Size(100, 23);
            // 
            // 条件卖ToolStripMenuItem
            // 
            this.filterMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sortMenuItem,
            this.noteToolStripTextBox});
            this.filterMenuItem.Name = "条件卖ToolStripMenuItem";
            this.filterMenuItem.Size = new System.Drawing.Size(301, 22);
            this.filterMenuItem.Text = "卖（按盘口窗口中设置的手数）";
            // 
            // 条件卖触发价ToolStripMenuItem
            // 
            this.sortMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.groupMenuItem});
            this.sortMenuItem.Name = "条件卖触发价ToolStripMenuItem";
            this.sortMenuItem.Size = new System.Drawing.Size(208, 22);
            this.sortMenuItem.Text = "跌到下面填写的价格触发";
            // 
            // 条件卖确定ToolStripMenuItem
            // 
            this.groupMenuItem.Name = "条件卖确定ToolStripMenuItem";
            this.groupMenuItem.Size = new System.Drawing.Size(100, 22);
            this.groupMenuItem.Text = "确定";
            this.groupMenuItem.Click += new System.EventHandler(this.OnSellConditionalOrderClick);
            // 
            // textBoxTriS
            // 
            this.noteToolStripTextBox.Name = "textBoxTriS";
            this.noteToolStripTextBox.Size = new System.Drawing.Size(100, 23);
            // 
            // 条件注1
            // 
            this.tagMenuItem.Font = new System.Drawing.Font("楷体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tagMenuItem.Name = "条件注1";
            this.tagMenuItem.Size = new System.Drawing.Size(301, 22);
            this.tagMenuItem.Text = "注：如需反手，在盘口窗口中勾选“反手”";
            // 
            // 挂单ToolStripMenuItem
            // 
            this.commentMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.shareMenuItem,
            this.priceAlertMenuItem});
            this.commentMenuItem.Name = "挂单ToolStripMenuItem";
            this.commentMenuItem.Size = new System.Drawing.Size(247, 22);
            this.commentMenuItem.Text = "挂单\u3000\u3000\u3000Ctrl+Shift+单击";
            // 
            // 挂买ToolStripMenuItem
            // 
            this.shareMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.favoriteMenuItem,
            this.limitPriceBox});
            this.shareMenuItem.Name = "挂买ToolStripMenuItem";
            this.shareMenuItem.Size = new System.Drawing.Size(256, 22);
            this.shareMenuItem.Text = "买挂（按盘口窗口中设置的手数）";
            // 
            // 买挂价ToolStripMenuItem
            // 
            this.favoriteMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.historyMenuItem});
            this.favoriteMenuItem.Name = "买挂价ToolStripMenuItem";
            this.favoriteMenuItem.Size = new System.Drawing.Size(184, 22);
            this.favoriteMenuItem.Text = "挂于下面填写的价格";
            // 
            // 买挂确定ToolStripMenuItem
            // 
            this.historyMenuItem.Name = "买挂确定ToolStripMenuItem";
            this.historyMenuItem.Size = new System.Drawing.Size(100, 22);
            this.historyMenuItem.Text = "下单";
            this.historyMenuItem.Click += new System.EventHandler(this.OnPlaceLimitBuyClick);
            // 
            // textBoxOrdB
            // 
            this.limitPriceBox.Name = "textBoxOrdB";
            this.limitPriceBox.Size = new System.Drawing.Size(100, 23);
            // 
            // 挂卖ToolStripMenuItem
            // 
            this.priceAlertMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.volumeAlertMenuItem,
            this.priceTextBox});
            this.priceAlertMenuItem.Name = "挂卖ToolStripMenuItem";
            this.priceAlertMenuItem.Size = new System.Drawing.Size(256, 22);
            this.priceAlertMenuItem.Text = "卖挂（按盘口窗口中设置的手数）";
            // 
            // 卖挂价ToolStripMenuItem
            // 
            this.volumeAlertMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.timeAlertMenuItem});
            this.volumeAlertMenuItem.Name = "卖挂价ToolStripMenuItem";
            this.volumeAlertMenuItem.Size = new System.Drawing.Size(184, 22);
            this.volumeAlertMenuItem.Text = "挂于下面填写的价格";
            // 
            // 卖挂确定ToolStripMenuItem
            // 
            this.timeAlertMenuItem.Name = "卖挂确定ToolStripMenuItem";
            this.timeAlertMenuItem.Size = new System.Drawing.Size(100, 22);
            this.timeAlertMenuItem.Text = "下单";
            this.timeAlertMenuItem.Click += new System.EventHandler(this.OnManualSellClick);
            // 
            // textBoxOrdS
            // 
            this.priceTextBox.Name = "textBoxOrdS";
            this.priceTextBox.Size = new System.Drawing.Size(100, 23);
            // 
            // 反手ToolStripMenuItem
            // 
            this.stopLossMenuItem.Name = "反手ToolStripMenuItem";
            this.stopLossMenuItem.Size = new System.Drawing.Size(247, 22);
            this.stopLossMenuItem.Text = "反手\u3000\u3000\u3000Ctrl+Shift+Alt+单击";
            this.stopLossMenuItem.Click += new System.EventHandler(this.OnReverseClick);
            // 
            // 平仓ToolStripMenuItem
            // 
            this.takeProfitMenuItem.Name = "平仓ToolStripMenuItem";
            this.takeProfitMenuItem.Size = new System.Drawing.Size(247, 22);
            this.takeProfitMenuItem.Text = "平仓";
            this.takeProfitMenuItem.Click += new System.EventHandler(this.OnFlatClick);
            // 
            // 保0ToolStripMenuItem
            // 
            this.trailingStopMenuItem.Name = "保0ToolStripMenuItem";
            this.trailingStopMenuItem.Size = new System.Drawing.Size(247, 22);
            this.trailingStopMenuItem.Text = "平推保0（毛利为0）";
            this.trailingStopMenuItem.Click += new System.EventHandler(this.OnCancelBuyOrdersClick);
            // 
            // 保1ToolStripMenuItem
            // 
            this.breakEvenOneTickMenuItem.Name = "保1ToolStripMenuItem";
            this.breakEvenOneTickMenuItem.Size = new System.Drawing.Size(247, 22);
            this.breakEvenOneTickMenuItem.Text = "平推保1（毛利为1跳）";
            this.breakEvenOneTickMenuItem.Click += new System.EventHandler(this.OnCancelSellOrdersClick);
            // 
            // 撤单ToolStripMenuItem
            // 
            this.limitOrderMenuItem.Name = "撤单ToolStripMenuItem";
            this.limitOrderMenuItem.Size = new System.Drawing.Size(247, 22);
            this.limitOrderMenuItem.Text = "撤单\u3000\u3000\u3000\u3000\u3000双击走势图";
            this.limitOrderMenuItem.Click += new System.EventHandler(this.OnMoveToNextPanelClick);
            // 
            // 删条件单ToolStripMenuItem
            // 
            this.lotMenuItem.Name = "删条件单ToolStripMenuItem";
            this.lotMenuItem.Size = new System.Drawing.Size(247, 22);
            this.lotMenuItem.Text = "删条件单\u3000\u3000\u3000双击走势图";
            this.lotMenuItem.Click += new System.EventHandler(this.OnSwitchPanelClick2);
            // 
            // 换合约ToolStripMenuItem
            // 
            this.cancelOrderMenuItem.Name = "换合约ToolStripMenuItem";
            this.cancelOrderMenuItem.Size = new System.Drawing.Size(247, 22);
            this.cancelOrderMenuItem.Text = "换合约";
            this.cancelOrderMenuItem.Click += new System.EventHandler(this.OnChangeInstrumentClick);
            // 
            // 手续费ToolStripMenuItem
            // 
            this.tickSizeMenu.Name = "手续费ToolStripMenuItem";
            this.tickSizeMenu.Size = new System.Drawing.Size(247, 22);
            this.tickSizeMenu.Text = "设置手续费与保证金";
            this.tickSizeMenu.Click += new System.EventHandler(this.OnMarginFeeClick);
            // 
            // 更换为ToolStripMenuItem
            // 
            this.instrumentMenu.Name = "更换为ToolStripMenuItem";
            this.instrumentMenu.Size = new System.Drawing.Size(32, 19);
            // 
            // showTriggerB
            // 
            this.insLabel.AutoSize = true;
            this.insLabel.ForeColor = System.Drawing.Color.OrangeRed;
            this.insLabel.Location = new System.Drawing.Point(5, 81);
            this.insLabel.Name = "showTriggerB";
            this.insLabel.Size = new System.Drawing.Size(0, 12);
            this.insLabel.TabIndex = 660;
            this.insLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnUpLabelMouseDown);
            // 
            // line1
            // 
            this.triggerLabel.BackColor = System.Drawing.Color.Silver;
            this.triggerLabel.ForeColor = System.Drawing.Color.Gray;
            this.triggerLabel.Location = new System.Drawing.Point(0, 113);
            this.triggerLabel.Name = "line1";
            this.triggerLabel.Size = new System.Drawing.Size(462, 1);
            this.triggerLabel.TabIndex = 662;
            // 
            // openDetail
            // 
            this.buyButton.BackColor = System.Drawing.Color.LightSlateGray;
            this.buyButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buyButton.Location = new System.Drawing.Point(51, 42);
            this.buyButton.Name = "openDetail";
            this.buyButton.Size = new System.Drawing.Size(50, 21);
            this.buyButton.TabIndex = 702;
            this.buyButton.Text = "盘 口";
            this.buyButton.UseVisualStyleBackColor = false;
            this.buyButton.Click += new System.EventHandler(this.OnDetailClick);
            // 
            // strgStartBtn
            // 
            this.sellButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.sellButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.sellButton.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sellButton.ForeColor = System.Drawing.Color.White;
            this.sellButton.Location = new System.Drawing.Point(482, 85);
            this.sellButton.Name = "strgStartBtn";
            this.sellButton.Size = new System.Drawing.Size(65, 20);
            this.sellButton.TabIndex = 703;
            this.sellButton.Text = "Start->";
            this.sellButton.UseVisualStyleBackColor = false;
            this.sellButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.OnStrategyToggleClick);
            // 
            // strgList
            // 
            this.periodComboBox.FormattingEnabled = true;
            this.periodComboBox.Location = new System.Drawing.Point(359, 85);
            this.periodComboBox.Name = "strgList";
            this.periodComboBox.Size = new System.Drawing.Size(120, 20);
            this.periodComboBox.TabIndex = 704;
            this.periodComboBox.Text = "程序化示范策略";
            // 
            // warn
            // 
            this.hintLabel.AutoSize = true;
            this.hintLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.hintLabel.ForeColor = System.Drawing.Color.White;
            this.hintLabel.Location = new System.Drawing.Point(56, 164);
            this.hintLabel.Name = "warn";
            this.hintLabel.Size = new System.Drawing.Size(347, 156);
            this.hintLabel.TabIndex = 719;
            this.hintLabel.Text = resources.GetString("warn.Text");
            // 
            // warn2
            // 
            this.ctrlLabel.AutoSize = true;
            this.ctrlLabel.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ctrlLabel.ForeColor = System.Drawing.Color.Gold;
            this.ctrlLabel.Location = new System.Drawing.Point(54, 160);
            this.ctrlLabel.Name = "warn2";
            this.ctrlLabel.Size = new System.Drawing.Size(53, 19);
            this.ctrlLabel.TabIndex = 720;
            this.ctrlLabel.Text = "Ctrl";
            // 
            // warn3
            // 
            this.isRandomLoginPending.AutoSize = true;
            this.isRandomLoginPending.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.isRandomLoginPending.ForeColor = System.Drawing.Color.Gold;
            this.isRandomLoginPending.Location = new System.Drawing.Point(229, 160);
            this.isRandomLoginPending.Name = "warn3";
            this.isRandomLoginPending.Size = new System.Drawing.Size(64, 19);
            this.isRandomLoginPending.TabIndex = 721;
            this.isRandomLoginPending.Text = "Shift";
            // 
            // warn4
            // 
            this.closeLabel.AutoSize = true;
            this.closeLabel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.closeLabel.ForeColor = System.Drawing.Color.Gold;
            this.closeLabel.Location = new System.Drawing.Point(55, 186);
            this.closeLabel.Name = "warn4";
            this.closeLabel.Size = new System.Drawing.Size(116, 16);
            this.closeLabel.TabIndex = 722;
            this.closeLabel.Text = "Ctrl + Shift";
            // 
            // deleteAccBtn
            // 
            this.LockButton.BackColor = System.Drawing.Color.Gray;
            this.LockButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.LockButton.Location = new System.Drawing.Point(104, 12);
            this.LockButton.Name = "deleteAccBtn";
            this.LockButton.Size = new System.Drawing.Size(50, 20);
            this.LockButton.TabIndex = 725;
            this.LockButton.Text = "删账户";
            this.LockButton.UseVisualStyleBackColor = false;
            this.LockButton.Click += new System.EventHandler(this.OnDeleteAccountClick);
            // 
            // editAccBtn
            // 
            this.modifyAccountButton.BackColor = System.Drawing.Color.DarkGray;
            this.modifyAccountButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.modifyAccountButton.Location = new System.Drawing.Point(157, 12);
            this.modifyAccountButton.Name = "editAccBtn";
            this.modifyAccountButton.Size = new System.Drawing.Size(50, 20);
            this.modifyAccountButton.TabIndex = 726;
            this.modifyAccountButton.Text = "改账户";
            this.modifyAccountButton.UseVisualStyleBackColor = false;
            this.modifyAccountButton.Click += new System.EventHandler(this.OnModifyAccountClick);
            // 
            // addAccBtn
            // 
            this.applySettingsButton.BackColor = System.Drawing.Color.Silver;
            this.applySettingsButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.applySettingsButton.Location = new System.Drawing.Point(210, 12);
            this.applySettingsButton.Name = "addAccBtn";
            this.applySettingsButton.Size = new System.Drawing.Size(50, 20);
            this.applySettingsButton.TabIndex = 727;
            this.applySettingsButton.Text = "加账户";
            this.applySettingsButton.UseVisualStyleBackColor = false;
            this.applySettingsButton.Click += new System.EventHandler(this.OnAddAccountClick);
            // 
            // loginBtn
            // 
            this.loginButton.Location = new System.Drawing.Point(510, 11);
            this.loginButton.Name = "loginBtn";
            this.loginButton.Size = new System.Drawing.Size(42, 23);
            this.loginButton.TabIndex = 728;
            this.loginButton.Text = "登录";
            // Mono paints a visual-style button in its panel's black, hiding the black caption: use the button face.
            this.loginButton.BackColor = System.Drawing.SystemColors.Control;
            this.loginButton.UseVisualStyleBackColor = true;
            this.loginButton.Click += new System.EventHandler(this.OnLoginClick);
            // 
            // savePassword
            // 
            this.gridCheckBox.AutoSize = true;
            this.gridCheckBox.ForeColor = System.Drawing.Color.White;
            this.gridCheckBox.Location = new System.Drawing.Point(348, 14);
            this.gridCheckBox.Name = "savePassword";
            this.gridCheckBox.Size = new System.Drawing.Size(48, 16);
            this.gridCheckBox.TabIndex = 730;
            this.gridCheckBox.Text = "保存";
            this.gridCheckBox.UseVisualStyleBackColor = true;
            this.gridCheckBox.CheckedChanged += new System.EventHandler(this.OnRememberPasswordChanged);
            // 
            // inputPassword
            // 
            this.passwordTextBox.BackColor = System.Drawing.Color.Silver;
            this.passwordTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.passwordTextBox.Location = new System.Drawing.Point(297, 12);
            this.passwordTextBox.Name = "inputPassword";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(46, 21);
            this.passwordTextBox.TabIndex = 729;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.OnPasswordTextChanged);
            // 
            // pwLabel
            // 
            this.searchLabel.AutoSize = true;
            this.searchLabel.ForeColor = System.Drawing.Color.White;
            this.searchLabel.Location = new System.Drawing.Point(264, 16);
            this.searchLabel.Name = "pwLabel";
            this.searchLabel.Size = new System.Drawing.Size(29, 12);
            this.searchLabel.TabIndex = 731;
            this.searchLabel.Text = "密码";
            // 
            // accList
            // 
            this.accountComboBox.BackColor = System.Drawing.Color.Orange;
            this.accountComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.accountComboBox.FormattingEnabled = true;
            this.accountComboBox.Location = new System.Drawing.Point(399, 12);
            this.accountComboBox.Name = "accList";
            this.accountComboBox.Size = new System.Drawing.Size(107, 20);
            this.accountComboBox.TabIndex = 732;
            this.accountComboBox.SelectedIndexChanged += new System.EventHandler(this.OnAccountSelectionChanged);
            this.accountComboBox.Click += new System.EventHandler(this.OnAccountDropDown);
            // 
            // showStatus
            // 
            this.statusLabel2.AutoSize = true;
            this.statusLabel2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.statusLabel2.ForeColor = System.Drawing.Color.Orange;
            this.statusLabel2.Location = new System.Drawing.Point(555, 16);
            this.statusLabel2.Name = "showStatus";
            this.statusLabel2.Size = new System.Drawing.Size(233, 12);
            this.statusLabel2.TabIndex = 733;
            this.statusLabel2.Text = "玩随机行情不需要登录，真实行情必须登录";
            // 
            // randomLoginBtn
            // 
            this.colorButton.BackColor = System.Drawing.Color.Wheat;
            this.colorButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.colorButton.Location = new System.Drawing.Point(399, 42);
            this.colorButton.Name = "randomLoginBtn";
            this.colorButton.Size = new System.Drawing.Size(107, 21);
            this.colorButton.TabIndex = 734;
            this.colorButton.Text = "玩随机行情";
            this.colorButton.UseVisualStyleBackColor = false;
            this.colorButton.Click += new System.EventHandler(this.OnRandomClick);
            // 
            // warn7
            // 
            this.sizeLabel.AutoSize = true;
            this.sizeLabel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.sizeLabel.ForeColor = System.Drawing.Color.Silver;
            this.sizeLabel.Location = new System.Drawing.Point(683, 89);
            this.sizeLabel.Name = "warn7";
            this.sizeLabel.Size = new System.Drawing.Size(137, 12);
            this.sizeLabel.TabIndex = 723;
            this.sizeLabel.Text = "双击左边灰字设手续费率";
            // 
            // reviewBtn
            // 
            this.moveUpButton.BackColor = System.Drawing.Color.Wheat;
            this.moveUpButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.moveUpButton.Location = new System.Drawing.Point(5, 12);
            this.moveUpButton.Name = "reviewBtn";
            this.moveUpButton.Size = new System.Drawing.Size(43, 20);
            this.moveUpButton.TabIndex = 736;
            this.moveUpButton.Text = "复盘";
            this.moveUpButton.UseVisualStyleBackColor = false;
            this.moveUpButton.Click += new System.EventHandler(this.OnReviewProductsClick);
            // 
            // prdBtn
            // 
            this.detailButton.BackColor = System.Drawing.Color.DarkGray;
            this.detailButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.detailButton.Location = new System.Drawing.Point(51, 12);
            this.detailButton.Name = "prdBtn";
            this.detailButton.Size = new System.Drawing.Size(50, 20);
            this.detailButton.TabIndex = 735;
            this.detailButton.Text = "改品种";
            this.detailButton.UseVisualStyleBackColor = false;
            this.detailButton.Click += new System.EventHandler(this.OnProductsClick);
            // 
            // warn5
            // 
            this.altLabel.AutoSize = true;
            this.altLabel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.altLabel.ForeColor = System.Drawing.Color.Gold;
            this.altLabel.Location = new System.Drawing.Point(55, 209);
            this.altLabel.Name = "warn5";
            this.altLabel.Size = new System.Drawing.Size(35, 16);
            this.altLabel.TabIndex = 738;
            this.altLabel.Text = "Alt";
            // 
            // warn6
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.statusLabel.ForeColor = System.Drawing.Color.Gold;
            this.statusLabel.Location = new System.Drawing.Point(200, 209);
            this.statusLabel.Name = "warn6";
            this.statusLabel.Size = new System.Drawing.Size(98, 16);
            this.statusLabel.TabIndex = 739;
            this.statusLabel.Text = "Ctrl + Alt";
            // 
            // FormChart
            // 
            this.AcceptButton = this.loginButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(947, 953);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.altLabel);
            this.Controls.Add(this.moveUpButton);
            this.Controls.Add(this.detailButton);
            this.Controls.Add(this.colorButton);
            this.Controls.Add(this.statusLabel2);
            this.Controls.Add(this.accountComboBox);
            this.Controls.Add(this.gridCheckBox);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.searchLabel);
            this.Controls.Add(this.loginButton);
            this.Controls.Add(this.applySettingsButton);
            this.Controls.Add(this.modifyAccountButton);
            this.Controls.Add(this.LockButton);
            this.Controls.Add(this.sizeLabel);
            this.Controls.Add(this.closeLabel);
            this.Controls.Add(this.isRandomLoginPending);
            this.Controls.Add(this.ctrlLabel);
            this.Controls.Add(this.hintLabel);
            this.Controls.Add(this.sellButton);
            this.Controls.Add(this.periodComboBox);
            this.Controls.Add(this.buyButton);
            this.Controls.Add(this.autoLoginCheckBox);
            this.Controls.Add(this.ctpLogDirectory);
            this.Controls.Add(this.accountComboBox2);
            this.Controls.Add(this.accountDataDirectory);
            this.Controls.Add(this.InstrumentButton);
            this.Controls.Add(this.statusLabel3);
            this.Controls.Add(this.availableButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.accountLabel);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.logoPictureBox);
            this.Controls.Add(this.backhandPictureBox);
            this.Controls.Add(this.chartPictureBox);
            this.Controls.Add(this.indicatorPictureBox);
            this.Controls.Add(this.selectedMarket);
            this.Controls.Add(this.floatProfitPictureBox);
            this.Controls.Add(this.showHidePictureBox);
            this.Controls.Add(this.selectedUser);
            this.Controls.Add(this.barPictureBox);
            this.Controls.Add(this.linePictureBox);
            this.Controls.Add(this.divideLinePictureBox);
            this.Controls.Add(this.zoomInButton);
            this.Controls.Add(this.zoomOutButton);
            this.Controls.Add(this.nextPageButton);
            this.Controls.Add(this.previousPageButton);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.exitButton);
            this.Controls.Add(this.timeLabel);
            this.Controls.Add(this.priceLabel);
            this.Controls.Add(this.volumeLabel);
            this.Controls.Add(this.profitLabel);
            this.Controls.Add(this.chartBox);
            this.Controls.Add(this.insLabel);
            this.Controls.Add(this.triggerLabel);
            this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.KeyPreview = true;
            this.Name = "FormChart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "FormChart";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HandleFormClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleKeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnFormKeyUp);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.HandleMouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backhandPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.indicatorPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedMarket)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.floatProfitPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.showHidePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.divideLinePictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chartBox)).EndInit();
            this.chartContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

}

	}
}
