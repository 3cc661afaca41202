using System;
using System.Drawing;
using System.Windows.Forms;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
    /// <summary>
    /// Dialog that edits one product's fee type and fee, and one contract's margin rate. It saves
    /// them to the ini files and refreshes the open views.
    /// </summary>
    public class FormMarginFee : Form
    {
        /// <summary>
        /// Control used to run the chart callback on its owning thread through Control.Invoke. It
        /// must be set before the chart callback runs.
        /// </summary>
        public static Label invoker;
        // FeeType values as CalculateProfitAndFee reads them: HalfOpenClose halves the fee,
        // FreeClose waives the close-today fee, anything else is the normal fee.
        private static readonly string[] feeTypes = { "Normal", "HalfOpenClose", "FreeClose" };
        private int panelIndex;
        private string productID;
        private string instrumentID;
        private System.ComponentModel.IContainer components = null;
        private Label IDLabel;
        private Label feeTypeLabel;
        private ComboBox feeTypeList;
        private Label feeLabel;
        private TextBox feeInput;
        private Label feeHint;
        private Label marginLabel;
        private TextBox marginInput;
        private Button confirmBtn;
        /// <summary>
        /// The panel index picks both the product code and the contract name, so it must be valid
        /// for both lists.
        /// </summary>
        public FormMarginFee(int panel)
        {
            InitializeComponent();
            Location = new Point(IndicatorCalculator.ScreenWidth - Width - 100, IndicatorCalculator.ScreenHeight - Height - 200);
            panelIndex = panel;
            productID = IndicatorCalculator.InstrumentCodes[panel];
            instrumentID = IndicatorCalculator.ContractNames[panel];
            IDLabel.Text = "品种：" + productID + "    合约：" + instrumentID;
            // Fee.ini is keyed by product; [MarginRate] of Account.ini by contract, in percent.
            feeTypeList.SelectedIndex = Math.Max(0, Array.IndexOf(feeTypes, FileUtil.ReadIniValue(IndicatorCalculator.ConfigFile, productID, "FeeType")));
            string fee = FileUtil.ReadIniValue(IndicatorCalculator.ConfigFile, productID, "Fee");
            // A missing fee is shown as 0 instead of an empty box.
            feeInput.Text = string.IsNullOrEmpty(fee) ? "0" : fee;
            string rate = FileUtil.ReadIniValue(IndicatorCalculator.AccountFile, "MarginRate", instrumentID);
            // With no saved rate, the in-memory fraction is shown as a percent. For example, 0.12
            // is shown as 12.
            marginInput.Text = string.IsNullOrEmpty(rate) ? Math.Round(IndicatorCalculator.MarginRate[productID] * 100, 4).ToString() : rate;
        }
        private void OnConfirmClick(object a, EventArgs b)
        {
            double fee, rate;
            // A zero margin rate would divide by zero in UpdateAvailableLots.
            if (!double.TryParse(feeInput.Text, out fee) || !double.TryParse(marginInput.Text, out rate) || fee < 0 || rate <= 0)
            {
                MessageBox.Show("请输入正确的手续费与保证金率");
                return;
            }
            // SelectedIndex maps into feeTypes, so the combo items must stay in the same order as
            // feeTypes. DropDownList plus the constructor's Math.Max keep the index from being -1.
            FileUtil.WriteIniValue(IndicatorCalculator.ConfigFile, productID, "FeeType", feeTypes[feeTypeList.SelectedIndex]);
            FileUtil.WriteIniValue(IndicatorCalculator.ConfigFile, productID, "Fee", fee.ToString());
            FileUtil.WriteIniValue(IndicatorCalculator.AccountFile, "MarginRate", instrumentID, rate.ToString());
            IndicatorCalculator.LogOrder("设置" + productID + "的手续费类型为" + feeTypes[feeTypeList.SelectedIndex] + "，手续费为" + fee + "，" + instrumentID + "的保证金率为" + rate + "%");
            // Same scaling as InitializeInstrument; the new rate then sizes the available lots.
            IndicatorCalculator.MarginRate[productID] = rate * 0.01;
            IndicatorCalculator.UpdateAvailableLots();
            // The other views are refreshed only when they are showing.
            if (IndicatorCalculator.IsChartFormActive)
            {
                invoker.Invoke(FormChart.updateCloseProfitCallback, panelIndex);
            }
            if (IndicatorCalculator.FirstInstrumentCode.Equals(productID) && IndicatorCalculator.DetailVisible)
            {
                FormDetail.updatePrepareLotsCallback.Invoke();
            }
            Close();
        }
        private void OnFormClosed(object a, FormClosedEventArgs b)
        {
            // Clears the shared reference so a new instance can be opened later.
            IndicatorCalculator.MarginFeeForm = null;
        }
        // 释放
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            IDLabel = new Label();
            feeTypeLabel = new Label();
            feeTypeList = new ComboBox();
            feeLabel = new Label();
            feeInput = new TextBox();
            feeHint = new Label();
            marginLabel = new Label();
            marginInput = new TextBox();
            confirmBtn = new Button();
            SuspendLayout();
            IDLabel.AutoSize = true;
            IDLabel.Location = new Point(20, 20);
            IDLabel.Name = "IDLabel";
            feeTypeLabel.AutoSize = true;
            feeTypeLabel.Location = new Point(20, 55);
            feeTypeLabel.Name = "feeTypeLabel";
            feeTypeLabel.Text = "手续费类型：";
            feeTypeList.DropDownStyle = ComboBoxStyle.DropDownList;
            feeTypeList.Items.AddRange(new object[] { "普通", "开平各半", "免平今" });
            feeTypeList.Location = new Point(110, 51);
            feeTypeList.Name = "feeTypeList";
            feeTypeList.Size = new Size(100, 20);
            feeLabel.AutoSize = true;
            feeLabel.Location = new Point(20, 90);
            feeLabel.Name = "feeLabel";
            feeLabel.Text = "手续费：";
            feeInput.Location = new Point(110, 86);
            feeInput.Name = "feeInput";
            feeInput.Size = new Size(100, 21);
            feeHint.AutoSize = true;
            feeHint.Location = new Point(20, 115);
            feeHint.Name = "feeHint";
            feeHint.Text = "（小于0.1为成交额的比例，否则为每手金额）";
            marginLabel.AutoSize = true;
            marginLabel.Location = new Point(20, 145);
            marginLabel.Name = "marginLabel";
            marginLabel.Text = "保证金率(%)：";
            marginInput.Location = new Point(110, 141);
            marginInput.Name = "marginInput";
            marginInput.Size = new Size(100, 21);
            confirmBtn.Location = new Point(110, 180);
            confirmBtn.Name = "confirmBtn";
            confirmBtn.Size = new Size(60, 23);
            confirmBtn.Text = "确认";
            confirmBtn.UseVisualStyleBackColor = true;
            confirmBtn.Click += new EventHandler(OnConfirmClick);
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(300, 220);
            Controls.Add(IDLabel);
            Controls.Add(feeTypeLabel);
            Controls.Add(feeTypeList);
            Controls.Add(feeLabel);
            Controls.Add(feeInput);
            Controls.Add(feeHint);
            Controls.Add(marginLabel);
            Controls.Add(marginInput);
            Controls.Add(confirmBtn);
            Name = "FormMarginFee";
            StartPosition = FormStartPosition.Manual;
            Text = "设置手续费与保证金";
            FormClosed += new FormClosedEventHandler(OnFormClosed);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
