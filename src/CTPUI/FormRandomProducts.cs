/*
 * Edits settings for three product slots, labelled ranA, ranB and ranC, stored in RandomSetIniFile
 * under sections "0", "1" and "2". InitializeComponent builds only slot 0's controls. The
 * constructor clones them into slots 1 and 2 side by side, then loads each slot's Lot, Use and
 * TimeIntv values from the ini. Clicking modify writes all three sections back, runs two callbacks
 * through the static invoker and closes the form. Closing any other way takes a separate path in
 * FormClosing. invoker must be assigned before modify is clicked or the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
	public class FormRandomProducts : Form
	{
		/// <summary>
		/// Set only by modify_Click, so FormClosing can tell a save-and-close from any other close.
		/// </summary>
		private bool closedSuccess;

		/// <summary>
		/// Every callback this form runs goes through this control's Invoke.
		/// </summary>
		public static Label invoker;

		private ComboBox timeIntvUnitList;

		private NumericUpDown timeIntvValueAdjust;

		private Label timeIntvLabel;

		private Button modify;

		private Label IDLabel;

		private NumericUpDown lotAdjust;

		private Label lotLabel;

		private CheckBox useCheck;

		/// <summary>
		/// Each array holds one entry per slot. Index 0 holds the designer controls, indexes 1 and
		/// 2 hold the constructor's copies, and the index doubles as the ini section name.
		/// </summary>
		private Label[] IDLabel_up = new Label[3];

		private Label[] lotLabel_up = new Label[3];

		private NumericUpDown[] lotAdjust_up = new NumericUpDown[3];

		private CheckBox[] useCheck_up = new CheckBox[3];

		private Label[] timeIntvLabel_up = new Label[3];

		private NumericUpDown[] timeIntvValueAdjust_up = new NumericUpDown[3];

		private ComboBox[] timeIntvUnitList_up = new ComboBox[3];

		private IContainer components;

		public FormRandomProducts()
		{
			InitializeComponent();
			// The window is placed so that its right edge sits at ScreenWidth and its top 389 pixels
			// above ScreenHeight.
			Location = new System.Drawing.Point(IndicatorCalculator.ScreenWidth - base.Width, IndicatorCalculator.ScreenHeight - 389);
			IDLabel_up[0] = IDLabel;
			lotLabel_up[0] = lotLabel;
			lotAdjust_up[0] = lotAdjust;
			useCheck_up[0] = useCheck;
			timeIntvLabel_up[0] = timeIntvLabel;
			timeIntvValueAdjust_up[0] = timeIntvValueAdjust;
			timeIntvUnitList_up[0] = timeIntvUnitList;
			// Horizontal spacing between slots. For example, IDLabel at x 10 is copied to x 304
			// for slot 1 and x 598 for slot 2, which fits inside the 880-pixel client width.
			int num = 294;
			for (int i = 1; i < 3; i++)
			{
				int num2 = 0;
				// The vertical offset is never changed, so all three slots share the same rows.
				int num3 = 0;
				if (i == 1)
				{
					num2 = num;
				}
				else if (i == 2)
				{
					num2 = num * 2;
				}
				IDLabel_up[i] = new Label();
				IDLabel_up[i].AutoSize = true;
				if (i == 1)
				{
					IDLabel_up[i].Text = "品种代码：ranB";
				}
				else
				{
					IDLabel_up[i].Text = "品种代码：ranC";
				}
				IDLabel_up[i].Size = IDLabel_up[0].Size;
				IDLabel_up[i].Location = new System.Drawing.Point(IDLabel_up[0].Location.X + num2, IDLabel_up[0].Location.Y + num3);
				base.Controls.Add(IDLabel_up[i]);
				lotLabel_up[i] = new Label();
				lotLabel_up[i].AutoSize = true;
				lotLabel_up[i].Text = lotLabel_up[0].Text;
				lotLabel_up[i].Size = lotLabel_up[0].Size;
				lotLabel_up[i].Location = new System.Drawing.Point(lotLabel_up[0].Location.X + num2, lotLabel_up[0].Location.Y + num3);
				base.Controls.Add(lotLabel_up[i]);
				lotAdjust_up[i] = new NumericUpDown();
				// BeginInit/EndInit defers checking until Minimum and Maximum are copied, so the
				// Value of 1 is checked against the template's range of 0 to 1000.
				lotAdjust_up[i].BeginInit();
				lotAdjust_up[i].Size = lotAdjust_up[0].Size;
				lotAdjust_up[i].Location = new System.Drawing.Point(lotAdjust_up[0].Location.X + num2, lotAdjust_up[0].Location.Y + num3);
				lotAdjust_up[i].Maximum = lotAdjust_up[0].Maximum;
				lotAdjust_up[i].Minimum = lotAdjust_up[0].Minimum;
				lotAdjust_up[i].TextAlign = lotAdjust_up[0].TextAlign;
				lotAdjust_up[i].Value = 1m;
				base.Controls.Add(lotAdjust_up[i]);
				lotAdjust_up[i].EndInit();
				useCheck_up[i] = new CheckBox();
				useCheck_up[i].AutoSize = useCheck_up[0].AutoSize;
				useCheck_up[i].Checked = useCheck_up[0].Checked;
				useCheck_up[i].CheckState = useCheck_up[0].CheckState;
				useCheck_up[i].Location = new System.Drawing.Point(useCheck_up[0].Location.X + num2, useCheck_up[0].Location.Y + num3);
				useCheck_up[i].Size = useCheck_up[0].Size;
				useCheck_up[i].ForeColor = useCheck_up[0].ForeColor;
				useCheck_up[i].Text = useCheck_up[0].Text;
				useCheck_up[i].UseVisualStyleBackColor = useCheck_up[0].UseVisualStyleBackColor;
				base.Controls.Add(useCheck_up[i]);
				timeIntvLabel_up[i] = new Label();
				timeIntvLabel_up[i].AutoSize = true;
				timeIntvLabel_up[i].Text = timeIntvLabel_up[0].Text;
				timeIntvLabel_up[i].Size = timeIntvLabel_up[0].Size;
				timeIntvLabel_up[i].Location = new System.Drawing.Point(timeIntvLabel_up[0].Location.X + num2, timeIntvLabel_up[0].Location.Y + num3);
				base.Controls.Add(timeIntvLabel_up[i]);
				timeIntvValueAdjust_up[i] = new NumericUpDown();
				timeIntvValueAdjust_up[i].BeginInit();
				timeIntvValueAdjust_up[i].Size = timeIntvValueAdjust_up[0].Size;
				timeIntvValueAdjust_up[i].Location = new System.Drawing.Point(timeIntvValueAdjust_up[0].Location.X + num2, timeIntvValueAdjust_up[0].Location.Y + num3);
				timeIntvValueAdjust_up[i].Minimum = timeIntvValueAdjust_up[0].Minimum;
				timeIntvValueAdjust_up[i].Maximum = timeIntvValueAdjust_up[0].Maximum;
				timeIntvValueAdjust_up[i].TextAlign = timeIntvValueAdjust_up[0].TextAlign;
				timeIntvValueAdjust_up[i].Value = 1m;
				base.Controls.Add(timeIntvValueAdjust_up[i]);
				timeIntvValueAdjust_up[i].EndInit();
				timeIntvUnitList_up[i] = new ComboBox();
				timeIntvUnitList_up[i].BackColor = timeIntvUnitList_up[0].BackColor;
				timeIntvUnitList_up[i].ForeColor = timeIntvUnitList_up[0].ForeColor;
				timeIntvUnitList_up[i].FormattingEnabled = true;
				// This list repeats the designer's unit list and must stay identical to it,
				// because the saved unit text has to read back the same way in every slot.
				timeIntvUnitList_up[i].Items.AddRange(new object[8]
				{
					"tick",
					"秒",
					"分钟",
					"小时",
					"日",
					"周",
					"月",
					"年"
				});
				timeIntvUnitList_up[i].Location = new System.Drawing.Point(timeIntvUnitList_up[0].Location.X + num2, timeIntvUnitList_up[0].Location.Y + num3);
				timeIntvUnitList_up[i].Size = timeIntvUnitList_up[0].Size;
				timeIntvUnitList_up[i].Text = "分钟";
				base.Controls.Add(timeIntvUnitList_up[i]);
			}
			// This loop covers slot 0 as well, so values from the ini override the designer
			// defaults.
			for (int j = 0; j < 3; j++)
			{
				decimal num4 = 1m;
				decimal num5 = 1m;
				string text = "分钟";
				try
				{
					// If the Lot value cannot be converted, the exception is swallowed and the
					// default of 1 is kept. A stored value must lie within lotAdjust's 0 to 1000
					// range to be assignable later.
					num4 = Convert.ToDecimal(FileUtil.ReadIniValue(IndicatorCalculator.RandomSetIniFile, j.ToString(), "Lot"));
				}
				catch
				{
				}
				bool flag = true;
				string text2 = FileUtil.ReadIniValue(IndicatorCalculator.RandomSetIniFile, j.ToString(), "Use");
				// A slot stays enabled unless its Use value is exactly "False". A missing or empty
				// value counts as enabled.
				if (!string.IsNullOrEmpty(text2) && text2.Equals("False"))
				{
					flag = false;
				}
				else
				{
					flag = true;
				}
				text2 = FileUtil.ReadIniValue(IndicatorCalculator.RandomSetIniFile, j.ToString(), "TimeIntv");
				// Both the interval count and the unit text are derived from the single stored
				// TimeIntv string.
				num5 = FileUtil.MeasureText(text2);
				text = FileUtil.TransformUnitText(text2);
				lotAdjust_up[j].Value = num4;
				useCheck_up[j].Checked = flag;
				timeIntvValueAdjust_up[j].Text = num5.ToString();
				timeIntvUnitList_up[j].Text = text;
			}
		}

		private void modify_Click(object sender, EventArgs e)
		{
			IndicatorCalculator.LogState("重新设置随机品种 -------------------");
			closedSuccess = true;
			// Section i is paired with the label text: 0 with ranA, 1 with ranB, 2 with ranC.
			for (int i = 0; i < 3; i++)
			{
				string text;
				if (i == 0)
				{
					text = "ranA";
				}
				else if (i == 1)
				{
					text = "ranB";
				}
				else
				{
					text = "ranC";
				}
				IndicatorCalculator.LogState("setPath[" + i + "] 品种" + text + " -------------------");
				if (useCheck_up[i].Checked)
				{
					FileUtil.WriteIniValue(IndicatorCalculator.RandomSetIniFile, i.ToString(), "Use", "True");
				}
				else
				{
					FileUtil.WriteIniValue(IndicatorCalculator.RandomSetIniFile, i.ToString(), "Use", "False");
				}
				int num = Convert.ToInt32(lotAdjust_up[i].Value);
				string text2 = num.ToString();
				FileUtil.WriteIniValue(IndicatorCalculator.RandomSetIniFile, i.ToString(), "Lot", text2);
				int num2 = Convert.ToInt32(timeIntvValueAdjust_up[i].Value);
				string text3 = timeIntvUnitList_up[i].Text;
				string value;
				// A tick interval is saved as the bare word "tick" and ignores the count.
				// Otherwise the converted unit is followed by the count, so a count of 5 produces
				// TransformText(unit) + "5".
				if (text3.Contains("tick"))
				{
					value = "tick";
				}
				else
				{
					value = FileUtil.TransformText(text3) + num2.ToString();
				}
				FileUtil.WriteIniValue(IndicatorCalculator.RandomSetIniFile, i.ToString(), "TimeIntv", value);
			}
			// Runs only after all three sections have been written.
			invoker.Invoke(FormLogin.randomLoginCallback);
			invoker.Invoke(FormChart.controlTimer1Callback, true);
			// Close raises FormClosing. Because closedSuccess is already true, the other-close
			// branch is skipped.
			Close();
		}

		private void FormRandomProducts_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Clears the shared reference on every close, whether or not the settings were saved.
			IndicatorCalculator.RandomProductsForm = null;
			if (!closedSuccess)
			{
				// When the form closes without saving, these flags are reset to true and the
				// second timer callback is invoked.
				IndicatorCalculator.IsConnected = true;
				IndicatorCalculator.IsAutoSave = true;
				invoker.Invoke(FormLogin.controlTimer2Callback, true);
			}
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
		/// Builds only slot 0's controls. The constructor copies their positions, sizes and ranges,
		/// so changes here move and resize all three slots.
		/// </summary>
		private void InitializeComponent()
		{
			timeIntvUnitList = new ComboBox();
			timeIntvValueAdjust = new NumericUpDown();
			timeIntvLabel = new Label();
			modify = new Button();
			IDLabel = new Label();
			lotAdjust = new NumericUpDown();
			lotLabel = new Label();
			useCheck = new CheckBox();
			((ISupportInitialize)timeIntvValueAdjust).BeginInit();
			((ISupportInitialize)lotAdjust).BeginInit();
			SuspendLayout();
			timeIntvUnitList.BackColor = Color.White;
			timeIntvUnitList.ForeColor = Color.Black;
			timeIntvUnitList.FormattingEnabled = true;
			timeIntvUnitList.Items.AddRange(new object[8]
			{
				"tick",
				"秒",
				"分钟",
				"小时",
				"日",
				"周",
				"月",
				"年"
			});
			timeIntvUnitList.Location = new System.Drawing.Point(122, 81);
			timeIntvUnitList.Name = "timeIntvUnitList";
			timeIntvUnitList.Size = new System.Drawing.Size(49, 20);
			timeIntvUnitList.TabIndex = 717;
			timeIntvUnitList.Text = "分钟";
			timeIntvValueAdjust.Location = new System.Drawing.Point(77, 80);
			timeIntvValueAdjust.Maximum = 1000m;
			timeIntvValueAdjust.Minimum = 1m;
			timeIntvValueAdjust.Name = "timeIntvValueAdjust";
			timeIntvValueAdjust.Size = new System.Drawing.Size(39, 21);
			timeIntvValueAdjust.TabIndex = 716;
			timeIntvValueAdjust.TextAlign = HorizontalAlignment.Center;
			timeIntvValueAdjust.Value = 1m;
			timeIntvLabel.AutoSize = true;
			timeIntvLabel.Location = new System.Drawing.Point(10, 84);
			timeIntvLabel.Name = "timeIntvLabel";
			timeIntvLabel.Size = new System.Drawing.Size(65, 12);
			timeIntvLabel.TabIndex = 715;
			timeIntvLabel.Text = "K线 周期：";
			modify.Location = new System.Drawing.Point(12, 12);
			modify.Name = "modify";
			modify.Size = new System.Drawing.Size(74, 26);
			modify.TabIndex = 714;
			modify.Text = "修 改";
			modify.UseVisualStyleBackColor = true;
			modify.Click += new EventHandler(modify_Click);
			IDLabel.AutoSize = true;
			IDLabel.Location = new System.Drawing.Point(10, 55);
			IDLabel.Name = "IDLabel";
			IDLabel.Size = new System.Drawing.Size(89, 12);
			IDLabel.TabIndex = 713;
			IDLabel.Text = "品种代码：ranA";
			lotAdjust.Location = new System.Drawing.Point(213, 51);
			lotAdjust.Maximum = 1000m;
			lotAdjust.Name = "lotAdjust";
			lotAdjust.Size = new System.Drawing.Size(56, 21);
			lotAdjust.TabIndex = 711;
			lotAdjust.TextAlign = HorizontalAlignment.Center;
			lotAdjust.Value = 1m;
			lotLabel.AutoSize = true;
			lotLabel.Location = new System.Drawing.Point(146, 55);
			lotLabel.Name = "lotLabel";
			lotLabel.Size = new System.Drawing.Size(65, 12);
			lotLabel.TabIndex = 710;
			lotLabel.Text = "默认手数：";
			useCheck.AutoSize = true;
			useCheck.Checked = true;
			useCheck.CheckState = CheckState.Checked;
			useCheck.ForeColor = Color.DarkRed;
			useCheck.Location = new System.Drawing.Point(190, 83);
			useCheck.Name = "useCheck";
			useCheck.Size = new System.Drawing.Size(84, 16);
			useCheck.TabIndex = 720;
			useCheck.Text = "启用该品种";
			useCheck.UseVisualStyleBackColor = true;
			AutoScaleDimensions = new SizeF(6f, 12f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(880, 122);
			Controls.Add(useCheck);
			Controls.Add(timeIntvUnitList);
			Controls.Add(timeIntvValueAdjust);
			Controls.Add(timeIntvLabel);
			Controls.Add(modify);
			Controls.Add(IDLabel);
			Controls.Add(lotAdjust);
			Controls.Add(lotLabel);
			Name = "FormRandomProducts";
			StartPosition = FormStartPosition.Manual;
			Text = "设置随机品种";
			FormClosing += new FormClosingEventHandler(FormRandomProducts_FormClosing);
			((ISupportInitialize)timeIntvValueAdjust).EndInit();
			((ISupportInitialize)lotAdjust).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
