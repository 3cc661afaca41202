/*
 * Shows a small topmost prompt whose text, extra controls and OK action depend on a string key
 * passed to the constructor. OK runs the key's action, either clearing the log backup file or
 * invoking a login, buy or sell callback on another form through the shared invoker label, and
 * then closes. Cancel only closes. The "don't show again" checkbox writes a per-key True/False
 * flag to the app INI file's "Bool" section. Closing clears IndicatorCalculator.WarnForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
    public class FormWarn : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label4;
        private Button okBtn;
        private Button cancelBtn;
        private CheckBox forbidCheck;
        /// <summary>
        /// Shared label used to marshal OK actions onto the thread owning the login or chart form;
        /// it is needed only for the four login and chart keys.
        /// </summary>
        public static Label invoker;
        private string myParam = string.Empty;
        private PictureBox pictureBox1;
        public FormWarn(string typeParam)
        {
            InitializeComponent();
            // Placed near the screen's lower right while the login form is active, otherwise
            // centred on the screen.
            if (IndicatorCalculator.IsLoginFormActive)
            {
                Location = new Point(IndicatorCalculator.ScreenWidth - Width - 315, IndicatorCalculator.ScreenHeight - Height - 550);
            }
            else
            {
                Location = new Point(IndicatorCalculator.ScreenWidth / 2 - Width / 2, IndicatorCalculator.ScreenHeight / 2 - Height / 2);
            }
            try
            {
                // A missing or unreadable icon file is ignored and leaves the picture blank; the
                // picture is shown only for "systemError".
                pictureBox1.BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\e0.png");
            } catch
            {
            }
            myParam = typeParam;
            // A key matching none of these branches leaves the label empty, with only OK and
            // Cancel shown.
            if (myParam.Equals("backupClear"))
            {
                label4.Text = "日志占用空间过多，是否清空？";
            } else if (myParam.Equals("loginBuy") || myParam.Equals("loginShort"))
            {
                forbidCheck.Visible = true;
                label4.Text = "K线窗口有更快捷的下单方法\r\n\r\n点“打开K线图”按钮就看见了";
            } else if (myParam.Equals("loginLogin") || myParam.Equals("chartLogin"))
            {
                forbidCheck.Visible = true;
                label4.Text = "这是公用账户\r\n\r\n如果卡，是因为同时登录的人多\r\n\r\n这时最好使用你自己的账户\r\n\r\n实盘CTP账户，或在www.simnow.com.cn\r\n\r\n几分钟申请一个CTP测试账户";
            } else if (myParam.Equals("timeCorrect")) { 
                forbidCheck.Visible = true;
                label4.Text = "登录前，确保你的电脑的时间准确\r\n\r\n要求是，与北京时间的误差不超过3秒\r\n\r\n百度搜索“北京时间”，就可看到北京时间\r\n\r\n这种校准要定期做\r\n\r\n因为电脑时间每个月都会产生几秒的偏移";
            } else if (myParam.Equals("systemError"))
            {
                pictureBox1.Visible = true;
                // The message text comes from the native buffer, not from a fixed string.
                label4.Text = FileUtil.ReadNativeBuffer();
            }
        }
        private void OnOkClick(object a, EventArgs b)
        {
            // "timeCorrect" and "systemError" have no action here, so OK just closes for them,
            // like Cancel.
            if (myParam.Equals("backupClear"))
            {
                // Clears the backup log only if the file exists, so a missing file is not an
                // error.
                if (System.IO.File.Exists(IndicatorCalculator.LogBackupFile))
                {
                    FileUtil.ClearTextFile(IndicatorCalculator.LogBackupFile);
                }
            }
            else if (myParam.Equals("loginBuy"))
            {
                invoker.Invoke(FormLogin.buyCallback);
            }
            else if (myParam.Equals("loginShort"))
            {
                invoker.Invoke(FormLogin.sellShortCallback);
            }
            else if (myParam.Equals("loginLogin"))
            {
                invoker.Invoke(FormLogin.startLoginCallback);
            }
            else if (myParam.Equals("chartLogin"))
            {
                invoker.Invoke(FormChart.startLoginCallback);
            }
            Close();
        }
        private void OnForbidCheckChanged(object a, EventArgs b)
        {
            // Buy and short share one suppression key, and the two login variants share another,
            // so ticking either hides both.
            string boolConfigType = string.Empty;
            if (myParam.Equals("loginBuy") || myParam.Equals("loginShort"))
            {
                boolConfigType = "DealWarnForbidden";
            }
            else if (myParam.Equals("loginLogin") || myParam.Equals("chartLogin"))
            {
                boolConfigType = "LoginWarnForbidden";
            }
            else if (myParam.Equals("timeCorrect"))
            {
                boolConfigType = "TimeCorrectWarnForbidden";
            }
            // Keys without a checkbox map to nothing and write no setting.
            if (!string.IsNullOrEmpty(boolConfigType))
            {
                // Every toggle rewrites the value, so unticking before closing restores "False".
                if (forbidCheck.Checked)
                {
                    FileUtil.WriteIniValue(IndicatorCalculator.AppIniFile, "Bool", boolConfigType, "True");
                }
                else
                {
                    FileUtil.WriteIniValue(IndicatorCalculator.AppIniFile, "Bool", boolConfigType, "False");
                }
            }
        }
        private void OnCancelClick(object a, EventArgs b)
        {
            Close();
        }
        private void OnFormClosing(object a, FormClosingEventArgs b)
        {
            // Runs on FormClosing, for both OK and Cancel, so the shared reference is cleared
            // before the form is gone.
            IndicatorCalculator.WarnForm = null;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The checkbox and icon start hidden, and the constructor shows them per key after this
        /// runs.
        /// </summary>
        private void InitializeComponent()
        {
            label4 = new Label();
            okBtn = new Button();
            cancelBtn = new Button();
            forbidCheck = new CheckBox();
            pictureBox1 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // warn
            // 
            label4.AutoSize = true;
            label4.Location = new Point(49, 42);
            label4.Name = "warn";
            label4.Size = new Size(0, 12);
            label4.TabIndex = 0;
            // 
            // okBtn
            // 
            okBtn.Location = new Point(63, 207);
            okBtn.Name = "okBtn";
            okBtn.Size = new Size(75, 23);
            okBtn.TabIndex = 1;
            okBtn.Text = "确 定";
            okBtn.UseVisualStyleBackColor = true;
            okBtn.Click += new EventHandler(OnOkClick);
            // 
            // cancelBtn
            // 
            cancelBtn.Location = new Point(144, 207);
            cancelBtn.Name = "cancelBtn";
            cancelBtn.Size = new Size(75, 23);
            cancelBtn.TabIndex = 2;
            cancelBtn.Text = "取 消";
            cancelBtn.UseVisualStyleBackColor = true;
            cancelBtn.Click += new EventHandler(OnCancelClick);
            // 
            // forbidCheck
            // 
            forbidCheck.AutoSize = true;
            forbidCheck.ForeColor = Color.Black;
            forbidCheck.Location = new Point(32, 174);
            forbidCheck.Name = "forbidCheck";
            forbidCheck.Size = new Size(228, 16);
            forbidCheck.TabIndex = 699;
            forbidCheck.Text = "我知道了，别烦我了，下次别出这个了";
            forbidCheck.UseVisualStyleBackColor = true;
            forbidCheck.Visible = false;
            forbidCheck.CheckedChanged += new EventHandler(OnForbidCheckChanged);
            // 
            // pic
            // 
            pictureBox1.Location = new Point(9, 38);
            pictureBox1.Name = "pic";
            pictureBox1.Size = new Size(34, 34);
            pictureBox1.TabIndex = 700;
            pictureBox1.TabStop = false;
            pictureBox1.Visible = false;
            // 
            // FormWarn
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(284, 262);
            Controls.Add(pictureBox1);
            Controls.Add(forbidCheck);
            Controls.Add(cancelBtn);
            Controls.Add(okBtn);
            Controls.Add(label4);
            Name = "FormWarn";
            StartPosition = FormStartPosition.Manual;
            Text = "提示";
            TopMost = true;
            FormClosing += new FormClosingEventHandler(OnFormClosing);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
