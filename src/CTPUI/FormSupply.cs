/*
 * Turns a CSV exported by TB, as the form's labels call it, into this program's own CSV under
 * IndicatorCalculator.CsvDir. button4_Click picks the source file and enables the execute button.
 * button7_Click takes the instrument and period from a name like SR701(1分钟).csv and passes the
 * period through the native ConvertName. It then rewrites each row's date and time as yyyymmdd and
 * hhmmss, gives field 5 a sign from the bar's direction and appends the rows to the output file.
 * Closing the form clears IndicatorCalculator.SupplyForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
    public class FormSupply : System.Windows.Forms.Form
    {

        /// <summary>
        /// Binds entry point F063 in the library named by Const.dllPath2, with strings marshalled
        /// as ANSI; the native side writes into the StringBuilder passed in.
        /// </summary>
        [DllImport(Const.dllPath2, EntryPoint = "F063", CharSet = CharSet.Ansi)]
        extern static void ConvertNative(string a, StringBuilder s);

        /// <summary>
        /// Null or empty input returns "unknown" without calling native code; otherwise the result
        /// is whatever the native call wrote into the 255-capacity buffer.
        /// </summary>
        string ConvertName(string a)
        {
            if (string.IsNullOrEmpty(a))
                return "unknown";
            StringBuilder b = new StringBuilder(255);
            ConvertNative(a, b);
            return b.ToString();
        }

        public FormSupply()
        {
            this.InitializeComponent();
            // Puts the form's bottom-right corner at (ScreenWidth, ScreenHeight); StartPosition is
            // Manual, so this position is kept.
            this.Location = new System.Drawing.Point(IndicatorCalculator.ScreenWidth - this.Width, IndicatorCalculator.ScreenHeight - this.Height);
        }

        /// <summary>
        /// button7 starts disabled and is enabled only here after a file is chosen, so
        /// button7_Click never runs with the initial empty tbPath.
        /// </summary>
        private void button4_Click(object sender, System.EventArgs e)
        {
            this.openFileDialog1.InitialDirectory = IndicatorCalculator.CsvDir;
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.tbPath = this.openFileDialog1.FileName;
                this.label4.ForeColor = Color.Black;
                this.label4.Text = "已打开 " + this.tbPath;
                this.button7.Enabled = true;
            }
        }

        private void button7_Click(object sender, System.EventArgs e)
        {
            // Example: for "D:\tb\SR701(1分钟).csv", Split('(') gives "D:\tb\SR701" and "1分钟).csv";
            // only the second piece is searched for ')'.
            if (tbPath.Contains("("))
            {
                string[] ss2 = tbPath.Split('(');
                string p1 = ss2[1];
                if (p1.Contains(")"))
                {
                    // Only the text before the first ')' is converted, so in the example p1 is
                    // ConvertName("1分钟").
                    p1 = ConvertName(p1.Split(')')[0]);
                    string p2 = ss2[0];
                    // If there is no path separator before '(', the method ends without
                    // writing anything or showing a message. Mono's dialog gives '/' paths.
                    if (p2.Contains("\\") || p2.Contains("/"))
                    {
                        // The last path segment before '(' is the instrument, here "SR701", so the
                        // output is CsvDir + "SR701_" + p1 + ".csv".
                        p2 = p2.Split('\\', '/').Last();
                        string instrument = IndicatorCalculator.CsvDir + p2 + "_" + p1 + ".csv";
                        // The loop writes through FileUtil.AppendLine one row at a time, so
                        // removing earlier output first keeps the file to this run's rows.
                        if (File.Exists(instrument))
                        {
                            File.Delete(instrument);
                        }

                        this.progressBar1.Visible = true;
                        // Rows with four fields or fewer write nothing but still advance the
                        // progress bar.
                        string[][] array = FileUtil.ReadLastLines(tbPath, 800, ',');
                        int num2 = array.Length;
                        double p3 = num2;
                        // num3 holds field 1 from the first row of the current date and is used
                        // only to break ties in the sign rule below.
                        double num3 = 0.0;
                        string a = string.Empty;
                        for (int j = 0; j < num2; j++)
                        {
                            string[] array2 = array[j];
                            if (array2.Length > 4)
                            {
                                string value = array2[0];
                                string text2;
                                string str;
                                // "2016/1/5 9:30" splits into date "2016/1/5" and time "9:30". Two
                                // parts give "930"+"00" = "93000", and "9:30:15" gives "93015".
                                // Hours are not padded, which matches the hhmmss integers in
                                // Const.getTradeTimes.
                                if (value.Contains(' '))
                                {
                                    var ddate = value.Split(' ');
                                    text2 = ddate[0];
                                    str = ddate[1];
                                    if (str.Contains(':'))
                                    {
                                        string[] array3 = str.Split(':');
                                        if (array3.Length > 2)
                                        {
                                            str = array3[0] + array3[1] + array3[2];
                                        }
                                        else if (array3.Length == 2)
                                        {
                                            str = array3[0] + array3[1] + "00";
                                        }
                                    }
                                }
                                else
                                {
                                    text2 = value;
                                    // A value without a space has no time part, so the row gets
                                    // time "0".
                                    str = "0";
                                }
                                // Slashes are removed and one-digit months or days padded, so
                                // "2016/1/5" gives yyyymmdd "20160105".
                                if (text2.Contains('/'))
                                {
                                    string[] array4 = text2.Split('/');
                                    if (array4.Length > 2)
                                    {
                                        text2 = array4[0] + array4[1].PadLeft(2, '0') + array4[2].PadLeft(2, '0');
                                    }
                                }
                                // a holds the previous row's date, so this parse runs once per new
                                // date. If it fails, num3 keeps the previous date's value.
                                if (!text2.Equals(a))
                                {
                                    try
                                    {
                                        num3 = double.Parse(array2[1]);
                                    }
                                    catch
                                    {

                                    }
                                }
                                a = text2;
                                // Output begins date,time and then fields 1 to 4 unchanged; a
                                // signed field 5 and a copied field 6 may follow.
                                string text3 = string.Concat(new string[]
                                {
                                    text2,
                                    ",",
                                    str,
                                    ",",
                                    array2[1],
                                    ",",
                                    array2[2],
                                    ",",
                                    array2[3],
                                    ",",
                                    array2[4]
                                });
                                if (array2.Length > 5)
                                {
                                    double num4 = 0.0;
                                    try
                                    {
                                        num4 = double.Parse(array2[1]);
                                    }
                                    catch
                                    {

                                    }
                                    double num5 = 0.0;
                                    try
                                    {
                                        num5 = double.Parse(array2[4]);
                                    }
                                    catch
                                    {

                                    }
                                    string text4;
                                    // Field 5 gets a minus sign when field 4 is below field 1,
                                    // e.g. 4990 against 5000 writes "-" + field 5. If field 4 is
                                    // above, it is copied as is. Unparsable values count as 0.
                                    if (num5 > num4)
                                    {
                                        text4 = array2[5];
                                    }
                                    else if (num5 == num4)
                                    {
                                        // On a tie, the sign comes from comparing field 4 with
                                        // num3, the day's first field 1: equal or higher stays
                                        // positive.
                                        if (num5 >= num3)
                                        {
                                            text4 = array2[5];
                                        }
                                        else
                                        {
                                            text4 = "-" + array2[5];
                                        }
                                    }
                                    else
                                    {
                                        text4 = "-" + array2[5];
                                    }
                                    text3 = text3 + "," + text4;
                                }
                                if (array2.Length > 6)
                                {
                                    text3 = text3 + "," + array2[6];
                                }
                                FileUtil.AppendLine(instrument, text3);
                            }
                            // Scaled to progressBar1.Maximum of 380: after the last row (j+1)/p3
                            // is 1, giving 380. An empty file skips the loop, so p3 is never used
                            // as a divisor.
                            this.progressBar1.Value = Convert.ToInt32((double)(380.0 * (double)((j + 1) / (double)p3)));
                        }
                        this.label4.ForeColor = Color.DarkRed;
                        this.label4.Text = "执行完毕！";
                        this.progressBar1.Visible = false;
                        this.progressBar1.Value = 0;
                        return;
                    }
                }
                else
                {
                    // Shown when a '(' is found but no ')' follows it; nothing is deleted or
                    // written.
                    MessageBox.Show("TB导出文件的名称应该是“SR1601(1分钟).csv”这样的，\n现在没有找到“)”，无法往下进行");
                }
            }
            else
            {
                MessageBox.Show("TB导出文件的名称应该是“SR1601(1分钟).csv”这样的，\n现在没有找到“(”，无法往下进行");
            }
        }

        private void FormSupply_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clears the shared reference so it no longer points at this closed form.
            IndicatorCalculator.SupplyForm = null;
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
        /// progressBar1.Maximum of 380 must match the 380 factor in button7_Click, and button7
        /// starts disabled until button4_Click enables it.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label4 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.button7 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.label16 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(19, 262);
            this.progressBar1.Maximum = 380;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(321, 23);
            this.progressBar1.TabIndex = 31;
            this.progressBar1.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(17, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(329, 12);
            this.label4.TabIndex = 30;
            this.label4.Text = "若在品种设置中已勾选“跟随服务器”，" +
    "这一步就没有必要了";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(111, 195);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(131, 12);
            this.label13.TabIndex = 29;
            this.label13.Text = "转换为本软件同周期csv";
            // 
            // button7
            // 
            this.button7.Enabled = false;
            this.button7.Location = new System.Drawing.Point(129, 217);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(92, 23);
            this.button7.TabIndex = 28;
            this.button7.Text = "执行";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new System.EventHandler(this.button7_Click);
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(97, 52);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(160, 23);
            this.button4.TabIndex = 27;
            this.button4.Text = "打开TB导出的csv文件";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "csv Files (*.csv)|*.csv";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.ForeColor = System.Drawing.Color.DarkRed;
            this.label16.Location = new System.Drawing.Point(17, 92);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(323, 84);
            this.label16.TabIndex = 714;
            this.label16.Text = "注意：郑州商品，在转换前要把名称改为标准格式\r\n\r\n比如白糖的某一合约，TB导出的是“SR1701(1分钟)." +
    "csv”，\r\n\r\n你要把它改成“SR701(1分钟).csv”，\r\n\r\n因为“SR701”是交易所的标准写法。";
            // 
            // FormSupply
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(359, 315);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.button7);
            this.Controls.Add(this.button4);
            this.Name = "FormSupply";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "补充数据";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSupply_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label4;

        private System.Windows.Forms.Label label13;

        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        /// <summary>
        /// Empty until button4_Click stores the chosen file's full path.
        /// </summary>
        private string tbPath = string.Empty;
        private Label label16;
    }
}
