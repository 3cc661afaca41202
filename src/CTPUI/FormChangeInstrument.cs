/*
 * Lets the user replace a product's main contract by typing only the numeric suffix. The product
 * ID comes from the "JustSet" section of the pending-note INI file, and the typed digits are
 * appended to it. On confirm, the combined code is checked against the active contract list and
 * alias resolution. If it passes, the product-info INI file, the shared dictionaries and arrays in
 * IndicatorCalculator, the chart, the quote subscription and, when shown, the detail view are all
 * updated in that order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.ServiceModel;
using App.Config;
using TechnicalIndicators;
using CtpMarketData;

namespace CTPUI
{
    public class FormChangeInstrument : Form
    {
        /// <summary>
        /// Shared label whose Invoke runs the chart callback on the thread that owns it; if it is
        /// null when a chart refresh is needed, the exception is caught in OnConfirmClick and shown
        /// in a message box.
        /// </summary>
        public static Label invoker;
        /// <summary>
        /// Static, so every new instance overwrites it in the constructor and OnConfirmClick always
        /// uses the most recently read product.
        /// </summary>
        private static string myProductID = string.Empty;
        private System.ComponentModel.IContainer components = null;
        private Label label2;
        private TextBox input;
        private Button confirmBtn;
        private Label label1;
        public FormChangeInstrument()
        {
            InitializeComponent();
            // Placed relative to the values in ScreenWidth and ScreenHeight, e.g. 1920 - Width - 100
            // on the x axis.
            Location = new Point(IndicatorCalculator.ScreenWidth - Width - 100, IndicatorCalculator.ScreenHeight - Height - 200);
            // The product to change is the one last stored under section "JustSet", key "Name";
            // label2 only displays it.
            myProductID = FileUtil.ReadIniValue(IndicatorCalculator.PendingNoteD, "JustSet", "Name");
            label2.Text = myProductID;
        }
        private void OnConfirmClick(object a, EventArgs b)
        {
            try
            {
                // The input is treated as a suffix, e.g. product "ab" plus input "123" gives
                // "ab123".
                string text = myProductID + input.Text;
                // The code is accepted only if it is an active main contract and its alias
                // resolves back to the same product; otherwise nothing is changed and the form
                // still closes.
                if (IndicatorCalculator.ActiveMainContracts.Contains(text) && FileUtil.ResolveAlias(text).Equals(myProductID))
                {
                    IndicatorCalculator.LogOrder("更改" + myProductID + "的主力合约为" + text + " -------------------");
                    int idx = 0;
                    // INI sections "0" to "2" are searched, and only the first whose ProductID
                    // matches gets the new MainInstrumentID; if none match, nothing is written.
                    for (idx = 0; idx < 3; idx++)
                    {
                        if (!myProductID.Equals(FileUtil.ReadIniValue(IndicatorCalculator.ProductInfoFile, idx.ToString(), "ProductID")))
                        {
                            continue;
                        }
                        FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, idx.ToString(), "MainInstrumentID", text);
                        break;
                    }
                    // Marks the product's new contract as accepted in the shared per-product
                    // lookups.
                    IndicatorCalculator.ContractCodes[myProductID] = text;
                    IndicatorCalculator.AcceptFlags[myProductID] = true;
                    IndicatorCalculator.LogState("main[" + myProductID + "]赋值为" + text + "\r\nmainGet[" + myProductID + "]赋值为true");
                    // Finds the slot (0–2) showing this product, reinitialises it and subscribes
                    // to quotes for the new contract; the chart is redrawn only if the chart form
                    // is active.
                    for (int i = 0; i < 3; i++)
                    {
                        string productID = IndicatorCalculator.InstrumentCodes[i];
                        if (productID.Equals(myProductID))
                        {
                            IndicatorCalculator.ContractNames[i] = text;
                            IndicatorCalculator.InitializeInstrument(i);
                            if (IndicatorCalculator.IsChartFormActive)
                            {
                                invoker.Invoke(FormChart.updateInsCallback, i);
                            }
                            MarketDataHandler.SubscribeQuote(text);
                            break;
                        }
                    }
                    // 如果更新ID的产品就是详情界面选定的产品，则将详情界面的所有信息都进行相应的更新
                    if (IndicatorCalculator.FirstInstrumentCode.Equals(myProductID) && IndicatorCalculator.DetailVisible)
                    {
                        FormDetail.updateInformationCallback.Invoke();
                        FormDetail.updatePriceListCallback.Invoke();
                        FormDetail.updateOrderListCallback.Invoke(IndicatorCalculator.AutoQuotaEnabled[myProductID]);
                        FormDetail.updatePositionListCallback.Invoke(IndicatorCalculator.AutoQuotaEnabled[myProductID]);
                        FormDetail.updatePrepareLotsCallback.Invoke();
                    }
                }
            } catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached on success, on a rejected code and after an error, so the dialog always
            // closes after one attempt.
            Close();
        }
        private void OnFormClosed(object a, FormClosedEventArgs b)
        {
            // Clears IndicatorCalculator's reference so it no longer points at the closed form.
            IndicatorCalculator.ChangeInstrumentForm = null;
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
            label2 = new Label();
            input = new TextBox();
            confirmBtn = new Button();
            label1 = new Label();
            SuspendLayout();
            // 
            // ID
            // 
            label2.AutoSize = true;
            label2.Location = new Point(103, 29);
            label2.Name = "ID";
            label2.Size = new Size(0, 12);
            label2.TabIndex = 15;
            // 
            // input
            // 
            input.Location = new Point(91, 91);
            input.Name = "input";
            input.Size = new Size(43, 21);
            input.TabIndex = 14;
            // 
            // confirmBtn
            // 
            confirmBtn.Location = new Point(91, 130);
            confirmBtn.Name = "button1";
            confirmBtn.Size = new Size(43, 22);
            confirmBtn.TabIndex = 12;
            confirmBtn.Text = "确认";
            confirmBtn.UseVisualStyleBackColor = true;
            confirmBtn.Click += new EventHandler(OnConfirmClick);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(27, 59);
            label1.Name = "label1";
            label1.Size = new Size(185, 12);
            label1.TabIndex = 13;
            label1.Text = "更换主力合约为（只需要填数字）";
            // 
            // FormChangeInstrument
            // 
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(239, 181);
            Controls.Add(label2);
            Controls.Add(input);
            Controls.Add(confirmBtn);
            Controls.Add(label1);
            Name = "FormChangeInstrument";
            StartPosition = FormStartPosition.Manual;
            Text = "更换主力合约";
            FormClosed += new FormClosedEventHandler(OnFormClosed);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
