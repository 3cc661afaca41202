using System;
using System.Windows.Forms;
using System.Drawing;
using TechnicalIndicators;

namespace CTPUI
{
    /// <summary>
    /// Per-panel picture and label handlers: each finds its panel by the sender's slot in the
    /// control array that the designer (slot 0) and AddPanels (slots 1, 2) fill.
    /// </summary>
    public partial class FormChart : Form
    {
        // 盘口窗口显示时，按当前选定合约刷新它的全部信息
        private void NotifyDetailUpdate()
        {
            // The six callbacks run only while the detail window is shown. A change made while it
            // is hidden is not pushed to it here.
            if (!IndicatorCalculator.DetailVisible)
            {
                return;
            }
            FormDetail.updateInformationCallback();
            FormDetail.updatePriceListCallback();
            FormDetail.updateLotLimitCallback();
            // The order list and the position list both take the AutoQuotaEnabled value for
            // FirstInstrumentCode, so that code must be a key there whenever the window is
            // visible.
            FormDetail.updateOrderListCallback(IndicatorCalculator.AutoQuotaEnabled[IndicatorCalculator.FirstInstrumentCode]);
            FormDetail.updatePositionListCallback(IndicatorCalculator.AutoQuotaEnabled[IndicatorCalculator.FirstInstrumentCode]);
            FormDetail.updatePrepareLotsCallback();
        }

        // 选定面板i的合约为盘口窗口的合约
        private void SelectPanel(int i)
        {
            // A negative index means the sender is not in the array searched, and it is handled
            // like an empty slot. Picking the instrument that is already current returns early, so
            // the window is not refreshed again.
            string instrument = i < 0 ? null : IndicatorCalculator.InstrumentCodes[i];
            if (string.IsNullOrEmpty(instrument) || IndicatorCalculator.FirstInstrumentCode.Equals(instrument))
            {
                return;
            }
            // FirstInstrumentCode changes before the refresh, so every callback reads the new
            // instrument.
            IndicatorCalculator.FirstInstrumentCode = instrument;
            NotifyDetailUpdate();
        }

        // The context-menu handlers act on the panel named in StatusText.
        private bool PointMenuAt(int i)
        {
            // When the sender was not found, StatusText is left alone and the menu handler is not
            // called.
            if (i < 0)
            {
                return false;
            }
            StatusText = panels[i].Name;
            return true;
        }

        /// <summary>
        /// A single click on either profit label makes that panel's instrument the detail window's
        /// instrument.
        /// </summary>
        private void SelectCloseProfit(object sender, EventArgs e)
        {
            SelectPanel(Array.IndexOf(closeProfits, sender));
        }

        private void SelectFloatProfit(object sender, EventArgs e)
        {
            SelectPanel(Array.IndexOf(floatProfits, sender));
        }

        // 双击平仓盈亏：设置手续费与保证金
        private void OpenMarginFee(object sender, MouseEventArgs e)
        {
            if (PointMenuAt(Array.IndexOf(closeProfits, sender)))
            {
                OnMarginFeeClick(sender, e);
            }
        }

        // 单品种平仓盈亏
        private void UpdateCloseProfitLabel(int index)
        {
            // Any exception here, such as a missing key, leaves the label's previous text and
            // colour in place.
            try
            {
                string instrument = IndicatorCalculator.InstrumentCodes[index];
                // A slot with no contract name keeps its label unchanged.
                if (string.IsNullOrEmpty(IndicatorCalculator.ContractNames[index]))
                {
                    return;
                }
                // Rounding comes before the sign test. 0.004 becomes 0.00 and shows gray, while
                // -0.006 becomes -0.01 and shows green-yellow.
                double profit = Common.NumberHelper.RoundDouble(IndicatorCalculator.HalfLifeValues[instrument], 2);
                closeProfits[index].ForeColor = profit > 0.0 ? Color.OrangeRed : profit < 0.0 ? Color.GreenYellow : Color.Gray;
                // Only zero is padded to two decimals, so 1.5 shows as "1.5", not "1.50".
                closeProfits[index].Text = profit == 0.0 ? "0.00" : profit.ToString();
            }
            catch { }
        }

        // 反手
        private void SelectBackhand(object sender, MouseEventArgs e)
        {
            int i = Array.IndexOf(BackhandPictures, sender);
            if (i >= 0 && !string.IsNullOrEmpty(IndicatorCalculator.InstrumentCodes[i]))
            {
                IndicatorCalculator.ToggleReverse(i, IndicatorCalculator.InstrumentCodes[i]);
            }
        }

        /// <summary>
        /// On MouseLeave the picture is reloaded from the current AllowReopen state, so it reflects
        /// a toggle made by the click.
        /// </summary>
        private void ToggleBackhandImage(object sender, EventArgs e)
        {
            int i = Array.IndexOf(BackhandPictures, sender);
            if (i >= 0)
            {
                RefreshBackhandImage(i);
            }
        }

        private void RefreshBackhandImage(int i)
        {
            string instrument = IndicatorCalculator.InstrumentCodes[i];
            // An instrument missing from AllowReopen shows the off image.
            bool on = !string.IsNullOrEmpty(instrument) && IndicatorCalculator.AllowReopen.ContainsKey(instrument) && IndicatorCalculator.AllowReopen[instrument];
            LoadPicture(BackhandPictures[i], on ? "backhand_1" : "backhand_0");
        }

        // 分时/K线切换（单个面板）
        private void ToggleBarLine(object sender, MouseEventArgs e)
        {
            if (PointMenuAt(Array.IndexOf(LinePictures, sender)))
            {
                OnToggleChartTypeClick2(sender, e);
            }
        }

        private void ShowLineBarImage(object sender, EventArgs e)
        {
            SetLineBarImage(Array.IndexOf(LinePictures, sender), "_1");
        }

        private void ResetLineBarImage(object sender, EventArgs e)
        {
            SetLineBarImage(Array.IndexOf(LinePictures, sender), "_0");
        }

        private void SetLineBarImage(int i, string state)
        {
            if (i < 0)
            {
                return;
            }
            string instrument = IndicatorCalculator.InstrumentCodes[i];
            // A missing IsAltLayout key counts as false. An alt-layout panel under the mouse gets
            // "bar_1", and a normal one gets "line_1".
            bool alt = !string.IsNullOrEmpty(instrument) && IndicatorCalculator.IsAltLayout.ContainsKey(instrument) && IndicatorCalculator.IsAltLayout[instrument];
            LoadPicture(LinePictures[i], (alt ? "bar" : "line") + state);
        }

        // 隐藏/显示面板的走势图
        private void ToggleVisibility(object sender, MouseEventArgs e)
        {
            int i = Array.IndexOf(HidePictures, sender);
            string instrument = i < 0 ? null : IndicatorCalculator.InstrumentCodes[i];
            // Only instruments already in DoneFlags can be toggled, because the key is never added
            // here.
            if (string.IsNullOrEmpty(instrument) || !IndicatorCalculator.DoneFlags.ContainsKey(instrument))
            {
                return;
            }
            // The flag is flipped before ClearPanel and RefreshSymbol, so both run after the new
            // value is stored.
            IndicatorCalculator.DoneFlags[instrument] = !IndicatorCalculator.DoneFlags[instrument];
            IndicatorCalculator.ClearPanel(i);
            IndicatorCalculator.RefreshSymbol(i);
        }

        private void RefreshVisibilityActive(object sender, EventArgs e)
        {
            int i = Array.IndexOf(HidePictures, sender);
            if (i >= 0)
            {
                LoadPicture(HidePictures[i], "hide_1");
            }
        }

        private void RefreshVisibilityInactive(object sender, EventArgs e)
        {
            int i = Array.IndexOf(HidePictures, sender);
            if (i >= 0)
            {
                LoadPicture(HidePictures[i], "hide_0");
            }
        }

        // name1..name6：面板左边竖排的合约代码，每格一个字符
        private void LoadCodeImages(int a)
        {
            // Box k shows character k of the contract name. A name longer than six characters is
            // cut after the sixth, and a shorter one leaves the remaining boxes blank. A null name
            // counts as empty and clears every box.
            PictureBox[][] slots = { PanelPictures, ClosePanelPictures, FloatPanelPictures, PanelLogos, PanelHeaders, PanelFooters };
            string code = IndicatorCalculator.ContractNames[a] ?? string.Empty;
            for (int k = 0; k < slots.Length; k++)
            {
                // Boxes of a slot that has not been created yet are skipped.
                PictureBox box = slots[k][a];
                if (box == null)
                {
                    continue;
                }
                Bitmap image = new Bitmap(box.Width, box.Height);
                using (Graphics g = Graphics.FromImage(image))
                using (Font font = new Font("Arial", 8f))
                {
                    if (k < code.Length)
                    {
                        g.DrawString(code[k].ToString(), font, Brushes.Gray, -1f, 0f);
                    }
                }
                // The old image is disposed only after the new one is assigned, so the box never
                // holds a disposed image.
                Image old = box.Image;
                box.Image = image;
                old?.Dispose();
            }
        }

        private void SelectCodeSlot1(object sender, MouseEventArgs e) { SelectPanel(Array.IndexOf(PanelPictures, sender)); }
        private void SelectCodeSlot2(object sender, MouseEventArgs e) { SelectPanel(Array.IndexOf(ClosePanelPictures, sender)); }
        private void SelectCodeSlot3(object sender, MouseEventArgs e) { SelectPanel(Array.IndexOf(FloatPanelPictures, sender)); }
        private void SelectCodeSlot4(object sender, MouseEventArgs e) { SelectPanel(Array.IndexOf(PanelLogos, sender)); }
        private void SelectCodeSlot5(object sender, MouseEventArgs e) { SelectPanel(Array.IndexOf(PanelHeaders, sender)); }
        private void SelectCodeSlot6(object sender, MouseEventArgs e) { SelectPanel(Array.IndexOf(PanelFooters, sender)); }

        // 双击合约代码：换合约
        private void SelectInstrument(object sender, MouseEventArgs e)
        {
            if (PointMenuAt(Array.IndexOf(PanelPictures, sender)))
            {
                OnChangeInstrumentClick(sender, e);
            }
        }

        private void ToggleCodeSlotSelection(object sender, MouseEventArgs e)
        {
            // PanelPictures is left out because its double click goes to SelectInstrument. The
            // first array that holds the sender wins.
            PictureBox[][] slots = { ClosePanelPictures, FloatPanelPictures, PanelLogos, PanelHeaders, PanelFooters };
            foreach (PictureBox[] slot in slots)
            {
                if (PointMenuAt(Array.IndexOf(slot, sender)))
                {
                    OnChangeInstrumentClick(sender, e);
                    return;
                }
            }
        }

        /// <summary>
        /// A missing or unreadable file is ignored and the box keeps its previous background. For
        /// "hide_1" the path is BaseDir + "img\hide_1.png".
        /// </summary>
        private static void LoadPicture(PictureBox box, string name)
        {
            try
            {
                box.BackgroundImage = Image.FromFile(IndicatorCalculator.BaseDir + "img\\" + name + ".png");
            }
            catch
            {
            }
        }
    }
}
