/*
 * Runs the chart form's account calibration, its timer-driven start-up and countdown logic, a
 * clickable link, the title and status text, and keyboard chart navigation. All of these read and
 * write the shared static state in TechnicalIndicators.IndicatorCalculator. The poll tick waits
 * until every active product has a contract code. It then stops refreshTimer, starts reportTimer
 * outside backtest mode, and fits the per-slot control arrays to the product count. The
 * trading-window check enables controlTimer when the clock value enters one of two windows; the
 * countdown tick then shows the time left, may liquidate positions, and disables controlTimer once
 * the value leaves both windows.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;

namespace CTPUI
{
    public partial class FormChart : Form
    {
        #region 设置 MakeCorrection
        /// <summary>
        /// Overwrites the funds or closed-profit figure of the live (实盘) or simulated (仿真) account
        /// with the number typed into accountDataDirectory. The text of accountComboBox2 chooses
        /// both the account and the field: 资金 means funds and 平盈 means closed profit. If the text
        /// matches neither account word, nothing happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCalibrateClick(object sender, EventArgs e)
        {
            string accountType = accountComboBox2.Text;
            // double.MinValue is a sentinel. It survives only when double.Parse throws, so the
            // check below returns after the warning box without changing any state.
            double value = double.MinValue;
            try
            {
                value = double.Parse(accountDataDirectory.Text);
            }
            catch
            {
                // The message asks for a number.
                MessageBox.Show("必须填数字!");
            }

            if (value == double.MinValue)
            {
                return;
            }

            // The value is normalized with RoundDouble(value, 2) once. That same value and its
            // ToString text feed both the in-memory field and the INI entries, so the two stay
            // identical.
            value = Common.NumberHelper.RoundDouble(value, 2);
            string valueText = value.ToString();
            if (accountType.Contains("实盘"))
            {
                // 有持仓不能修改资金
                bool canCalibrate = true;
                // Calibration is refused if any of the three slots that has a contract name has a
                // long position, a buy volume, or a non-empty FinishedOrders list. Slots with an
                // empty contract name are skipped.
                for (int p = 0; p < 3; ++p)
                {
                    string contractName = TechnicalIndicators.IndicatorCalculator.ContractNames[p];
                    if (string.IsNullOrEmpty(contractName)) continue;
                    string instrumentCode = TechnicalIndicators.IndicatorCalculator.InstrumentCodes[p];
                    // The live branch checks only slots whose AutoQuotaEnabled is false. The
                    // simulation branch below checks only slots where it is true.
                    if (TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[instrumentCode]) continue;
                    if (TechnicalIndicators.IndicatorCalculator.LongPosition[instrumentCode] > 0 || TechnicalIndicators.IndicatorCalculator.BuyVolume[instrumentCode] > 0 || (TechnicalIndicators.IndicatorCalculator.FinishedOrders.ContainsKey(contractName) && TechnicalIndicators.IndicatorCalculator.FinishedOrders[contractName].Count > 0))
                    {
                        canCalibrate = false;
                        break;
                    }
                }

                if (canCalibrate)
                {
                    if (accountType.Contains("资金"))
                    {
                        // Live funds set MaxPositionValue and Equity to the same value and write
                        // it to both Available and Equity under Profit in AccountFile. Available
                        // lots are then recomputed before the title is rebuilt.
                        TechnicalIndicators.IndicatorCalculator.MaxPositionValue = value;
                        TechnicalIndicators.IndicatorCalculator.Equity = value;
                        App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.AccountFile, "Profit", "Available", valueText);
                        App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.AccountFile, "Profit", "Equity", valueText);
                        TechnicalIndicators.IndicatorCalculator.UpdateAvailableLots();
                        UpdateFormTitle();
                    }
                    else if (accountType.Contains("平盈"))
                    {
                        // Live closed profit is stored in ClosedProfit, written as CloseProfit,
                        // and also shown in statusLabel3 through ShowCloseProfit.
                        TechnicalIndicators.IndicatorCalculator.ClosedProfit = value;
                        App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.AccountFile, "Profit", "CloseProfit", valueText);
                        ShowCloseProfit(value);
                        UpdateFormTitle();
                    }
                }
                else
                {
                    // The message says calibration is allowed only when the live account has no
                    // positions and no pending orders.
                    MessageBox.Show("只能在实盘没有持仓、没有挂单时校正" + accountType);
                }
            }
            else if (accountType.Contains("仿真"))
            {
                // The simulation is blocked by a positive CloseSellVolume or CloseBuyVolume, or by
                // a non-empty LongOrdersByContract list, on any named slot with auto-quota
                // enabled.
                bool canCalibrate = true;
                for (int p = 0; p < 3; ++p)
                {
                    string contractName = TechnicalIndicators.IndicatorCalculator.ContractNames[p];
                    if (string.IsNullOrEmpty(contractName)) continue;
                    string instrumentCode = TechnicalIndicators.IndicatorCalculator.InstrumentCodes[p];
                    if (!TechnicalIndicators.IndicatorCalculator.AutoQuotaEnabled[instrumentCode]) continue;
                    if (TechnicalIndicators.IndicatorCalculator.CloseSellVolume[instrumentCode] > 0 || TechnicalIndicators.IndicatorCalculator.CloseBuyVolume[instrumentCode] > 0 || (TechnicalIndicators.IndicatorCalculator.LongOrdersByContract.ContainsKey(contractName) && TechnicalIndicators.IndicatorCalculator.LongOrdersByContract[contractName].Count > 0))
                    {
                        canCalibrate = false;
                        break;
                    }
                }

                if (canCalibrate)
                {
                    if (accountType.Contains("资金"))
                    {
                        // Simulation funds go into ChartValue and MaxLossLimit and are written to
                        // VirtualAccountFile. These two fields, with FeeRate, are the figures
                        // UpdateFormTitle prints, so the title shows the new value at once.
                        TechnicalIndicators.IndicatorCalculator.ChartValue = value;
                        TechnicalIndicators.IndicatorCalculator.MaxLossLimit = value;
                        App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.VirtualAccountFile, "Profit", "Available", valueText);
                        App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.VirtualAccountFile, "Profit", "Equity", valueText);
                        TechnicalIndicators.IndicatorCalculator.UpdateAvailableLots();
                        UpdateFormTitle();
                    }
                    else if (accountType.Contains("平盈"))
                    {
                        // Simulation closed profit is kept in FeeRate and written as CloseProfit.
                        // Unlike the live branch, statusLabel3 is left as it was.
                        TechnicalIndicators.IndicatorCalculator.FeeRate = value;
                        App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.VirtualAccountFile, "Profit", "CloseProfit", valueText);
                        UpdateFormTitle();
                    }
                }
                else
                {
                    MessageBox.Show("只能在仿真没有持仓、没有挂单时校正" + accountType);
                }
            }
        }

        /// <summary>
        /// Saves the checkbox state as the literal text True or False under Controls/Intraday in
        /// ProductInfoFile. The same checkbox decides whether OnCountdownTimerTick liquidates
        /// automatically.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnIntradayCheckedChanged(object sender, EventArgs e)
        {
            if (ctpLogDirectory.Checked)
            {
                App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.ProductInfoFile, "Controls", "Intraday", "True");
            }
            else
            {
                App.Config.FileUtil.WriteIniValue(TechnicalIndicators.IndicatorCalculator.ProductInfoFile, "Controls", "Intraday", "False");
            }
        }
        #endregion

        #region SetQuoteTimerRunning
        /// <summary>
        /// Starts or stops refreshTimer. OnPollTimerTick also stops this timer once contract data
        /// is complete.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetQuoteTimerRunning(bool active)
        {
            if (active)
            {
                refreshTimer.Start();
            }
            else
            {
                refreshTimer.Stop();
            }
        }
        #endregion
        
        #region OnPollTimerTick
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPollTimerTick(object sender, EventArgs e)
        {
            // Nothing happens until both IsAutoSave and IsConnected are true, so ticks before that
            // point leave the form untouched.
            if (TechnicalIndicators.IndicatorCalculator.IsAutoSave && TechnicalIndicators.IndicatorCalculator.IsConnected)
            {
                // 检查是否所有合约信息都已获取
                bool allReady = true;
                int orderCount = TechnicalIndicators.IndicatorCalculator.ActiveProductIds.Count;
                // Every id in ActiveProductIds must map to a non-empty ContractCodes entry. One
                // missing or empty entry puts off the whole set-up to a later tick. With no active
                // ids, the loop passes at once.
                for (int p = 0; p < orderCount; ++p)
                {
                    if (!TechnicalIndicators.IndicatorCalculator.ContractCodes.ContainsKey(TechnicalIndicators.IndicatorCalculator.ActiveProductIds[p]) || string.IsNullOrEmpty(TechnicalIndicators.IndicatorCalculator.ContractCodes[TechnicalIndicators.IndicatorCalculator.ActiveProductIds[p]]))
                    {
                        allReady = false;
                        break;
                    }
                }

                if (allReady)
                {
                    // In backtest mode reportTimer is not started. Instead, the status bar and
                    // sizeLabel show that Ctrl+Up and Ctrl+Down change the speed, which
                    // OnFormKeyUp handles.
                    refreshTimer.Stop();
                    CheckProfitChanges();
                    if (!TechnicalIndicators.IndicatorCalculator.IsBacktest)
                    {
                        this.reportTimer.Start();
                    }
                    else
                    {
                        SetStatusText("你已经进入随机市场");
                        sizeLabel.Text = "Ctrl ↑ 加速，Ctrl ↓ 减速";
                    }

                    int previousCount;
                    // activeTabIndex is the number of panel slots currently on the form. When
                    // there are fewer products than that, the controls of the surplus slots are
                    // removed, starting at NumberHelper.Max(orderCount, 1). For example,
                    // activeTabIndex 3 with one product removes slots 1 and 2 and leaves
                    // activeTabIndex at 1.
                    if (orderCount < activeTabIndex)
                    {
                        previousCount = Common.NumberHelper.Max(orderCount, 1);
                        for (int p = previousCount; p < activeTabIndex; ++p)
                        {
                            Controls.Remove(panels[p]);
                            Controls.Remove(closeProfits[p]);
                            Controls.Remove(floatProfits[p]);
                            Controls.Remove(BackhandPictures[p]);
                            Controls.Remove(LinePictures[p]);
                            Controls.Remove(ReducePictures[p]);
                            Controls.Remove(EnlargePictures[p]);
                            Controls.Remove(HidePictures[p]);
                            Controls.Remove(PanelTitleLabels[p]);
                            Controls.Remove(ImageBaseLabels[p]);
                            Controls.Remove(ScaleButtons[p]);
                            Controls.Remove(ZoomButtons[p]);
                            Controls.Remove(InfoButtons[p]);
                            Controls.Remove(AccountButtons[p]);
                            Controls.Remove(PanelButtons[p]);
                            Controls.Remove(RefreshButtons[p]);
                            Controls.Remove(ControlButtons[p]);
                            Controls.Remove(ProfitLabels[p]);
                            Controls.Remove(PriceLabels[p]);
                            Controls.Remove(PanelPictures[p]);
                            Controls.Remove(ClosePanelPictures[p]);
                            Controls.Remove(FloatPanelPictures[p]);
                            Controls.Remove(PanelLogos[p]);
                            Controls.Remove(PanelHeaders[p]);
                            Controls.Remove(PanelFooters[p]);
                            Controls.Remove(ProductCombos[p]);
                            Controls.Remove(StartStopButtons[p]);
                        }
                        activeTabIndex = previousCount;
                        // The form is repainted so the removed controls disappear before the
                        // layout is applied again.
                        Refresh();
                    }
                    else
                    {
                        // Otherwise previousCount keeps the old slot count, which is passed on to
                        // AddPanels, and the slot count becomes orderCount.
                        previousCount = activeTabIndex;
                        activeTabIndex = orderCount;
                    }

                    // The layout is applied after the slot count has been settled, so it uses the
                    // final activeTabIndex.
                    ApplyLayout();

                    if (activeTabIndex > 0)
                    {
                        // The first slot's button mirrors PositionFlags for InstrumentCodes[0]. A
                        // set flag shows "● Stop" on dark cyan; an unset flag or an empty code
                        // shows "Start->" on RGB (192, 0, 0). A non-empty code is also stored as
                        // FirstInstrumentCode, the instrument the arrow keys scroll.
                        string instrumentCode = TechnicalIndicators.IndicatorCalculator.InstrumentCodes[0];
                        if (string.IsNullOrEmpty(instrumentCode))
                        {
                            StartStopButtons[0].Text = "Start->";
                            StartStopButtons[0].BackColor = Color.FromArgb(192, 0, 0);
                        }
                        else
                        {
                            TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode = instrumentCode;
                            if (TechnicalIndicators.IndicatorCalculator.PositionFlags[instrumentCode])
                            {
                                StartStopButtons[0].Text = "● Stop";
                                StartStopButtons[0].BackColor = Color.DarkCyan;
                            }
                            else
                            {
                                StartStopButtons[0].Text = "Start->";
                                StartStopButtons[0].BackColor = Color.FromArgb(192, 0, 0);
                            }
                        }
                        // AddPanels receives the slot count that was in place before this tick, or
                        // the trimmed count.
                        AddPanels(previousCount);
                    }
                }
            }
        }
        #endregion
        #region OnTradingWindowCheck
        /// <summary>
        /// Tests the value from ReadDefaultValue against two windows: from 145500 up to endTime,
        /// and from 112500 up to 113000. Entering either window while controlTimer is off saves the
        /// last prices, turns accountLabel into a blank red 12-point display and starts
        /// controlTimer. It then returns without recomputing available lots.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTradingWindowCheck(object sender, EventArgs e)
        {
            double now = Common.NumberHelper.ReadDefaultValue();
            // Because of the !controlTimer.Enabled test, this runs once per entry into a window.
            // OnCountdownTimerTick clears Enabled only after the value leaves both windows.
            if (now >= 145500 && now < endTime && (!controlTimer.Enabled))
            {
                TechnicalIndicators.IndicatorCalculator.SaveLastPrices();
                accountLabel.ForeColor = Color.Red;
                accountLabel.Font = new Font("宋体", 12);
                accountLabel.Text = string.Empty;
                controlTimer.Enabled = true;
                controlTimer.Start();
                return;
            }
            else if (now >= 112500 && now < 113000 && (!controlTimer.Enabled))
            {
                TechnicalIndicators.IndicatorCalculator.SaveLastPrices();
                accountLabel.ForeColor = Color.Red;
                accountLabel.Font = new Font("宋体", 12);
                accountLabel.Text = string.Empty;
                controlTimer.Enabled = true;
                controlTimer.Start();
                return;
            }
            // Outside the windows, or while the countdown is already running, available lots are
            // recomputed on each call.
            TechnicalIndicators.IndicatorCalculator.UpdateAvailableLots();
        }
        #endregion
        #region OnCountdownTimerTick
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCountdownTimerTick(object sender, EventArgs e)
        {
            double now = Common.NumberHelper.ReadDefaultValue();
            bool inCountdown = false;
            int remainingSeconds = 0;
            // The 112500 window is tested first, and its countdown target is 113000.
            if (now >= 112500 && now < 113000)
            {
                inCountdown = true;
                // The F029 result is divided by 1000 with integer division, so any remainder is
                // dropped.
                remainingSeconds = F029(now, 113000) / 1000;
            }
            else if (now >= 145500 && now < endTime)
            {
                // 自动平仓
                if (ctpLogDirectory.Checked)
                {
                    // When the Intraday checkbox is ticked, each named slot is liquidated once, as
                    // soon as now reaches that instrument's TurnoverValues entry. ReadyFlags is
                    // set right afterwards, so later ticks skip the slot. Slots with an empty
                    // contract name never reach the ReadyFlags lookup.
                    for (int p = 0; p < 3; ++p)
                    {
                        string contractName = TechnicalIndicators.IndicatorCalculator.ContractNames[p];
                        string instrumentCode = TechnicalIndicators.IndicatorCalculator.InstrumentCodes[p];
                        if (!string.IsNullOrEmpty(contractName))
                        {
                            if (!TechnicalIndicators.IndicatorCalculator.ReadyFlags[instrumentCode])
                            {
                                if (now >= TechnicalIndicators.IndicatorCalculator.TurnoverValues[instrumentCode])
                                {
                                    this.LiquidatePositions(p);
                                    TechnicalIndicators.IndicatorCalculator.ReadyFlags[instrumentCode] = true;
                                }
                            }
                        }
                    }
                }

                inCountdown = true;
                // In the second window the countdown runs to endTime rather than to a fixed value.
                remainingSeconds = F029(now, endTime) / 1000;
            }
            if (inCountdown)
            {
                // For example, 125 remaining seconds gives seconds 5 and minutes (125 - 5) / 60 =
                // 2, displayed as "2 分 5 秒".
                int seconds = remainingSeconds % 60;
                int minutes = (remainingSeconds - seconds) / 60;
                accountLabel.Text = minutes + " 分 " + seconds + " 秒";
            }
            else
            {
                // Leaving both windows undoes what OnTradingWindowCheck set up. The timer is
                // stopped and disabled, accountLabel returns to yellow 9.5-point text, and
                // LoadSettings runs. Because Enabled is then false, this happens only once per
                // window.
                if (controlTimer.Enabled)
                {
                    controlTimer.Stop();
                    controlTimer.Enabled = false;
                    accountLabel.ForeColor = Color.Yellow;
                    accountLabel.Font = new Font("宋体", 9.5f);
                    LoadSettings();
                }
            }
        }
        #endregion

        #region 预警指令条子

        /// <summary>
        /// The hand cursor appears only when AccountFilter holds a value; OnLinkMouseLeave restores
        /// the default under the same condition.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLinkMouseEnter(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(TechnicalIndicators.IndicatorCalculator.AccountFilter))
            {
                this.Cursor = Cursors.Hand;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLinkMouseLeave(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(TechnicalIndicators.IndicatorCalculator.AccountFilter))
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Passes the AccountFilter string to Process.Start. Any exception from the call is
        /// discarded, so a failed start gives no message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLinkClicked(object sender, MouseEventArgs e)
        {
            if (!string.IsNullOrEmpty(TechnicalIndicators.IndicatorCalculator.AccountFilter))
            {
                try
                {
                    Process.Start(TechnicalIndicators.IndicatorCalculator.AccountFilter);
                }
                catch
                {
                }
            }
        }

        #endregion

        #region CloseProfit
        /// <summary>
        /// Positive profit is shown in orange-red and negative in green-yellow, each as
        /// profit.ToString(), so 12.5 shows as "12.5". Zero shows the fixed text "0.00". NaN
        /// matches no branch and leaves the label unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowCloseProfit(double profit)
        {
            if (profit > 0)
            {
                statusLabel3.ForeColor = Color.OrangeRed;
                statusLabel3.Text = profit.ToString();
                
            }
            else if (profit == 0)
            {
                statusLabel3.ForeColor = Color.Gray;
                statusLabel3.Text = "0.00";
            }
            else if (profit < 0)
            {
                statusLabel3.ForeColor = Color.GreenYellow;
                statusLabel3.Text = profit.ToString();
            }
        }
        #endregion

        #region UpdateFormTitle
        /// <summary>
        /// The title lists MaxLossLimit, FeeRate and ChartValue, the same fields the simulation
        /// calibration writes. It labels them close equity, close net profit and available funds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateFormTitle()
        {
            // While disconnected, the title shows only the not-logged-in text (尚未登录) and none of
            // the figures.
            if (TechnicalIndicators.IndicatorCalculator.IsConnected)
            {
                this.Text = "CTPUI 2.1 - 仿真：平仓权益 " + TechnicalIndicators.IndicatorCalculator.MaxLossLimit + " 元 ｜ 平仓净利 " + TechnicalIndicators.IndicatorCalculator.FeeRate + " 元 ｜ 可用资金 " + TechnicalIndicators.IndicatorCalculator.ChartValue + " 元";
            }
            else
            {
                this.Text = "CTPUI 2.1 - 尚未登录";
            }
        }
        #endregion

        #region 键盘事件
        /// <summary>
        /// Releasing Ctrl, Shift or Alt clears the matching modifier flag that the arrow branches
        /// read, and resets the cursor. Raw key values 16 and 18 are also accepted for Shift and
        /// Alt. F1 and F2 clear their own flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFormKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
            {
                withCtrl = false;
                Cursor = Cursors.Default;
            }
            else if (e.KeyCode == Keys.ShiftKey || e.KeyValue == 16)
            {
                withShift = false;
                Cursor = Cursors.Default;
            }
            else if (e.KeyCode == Keys.LMenu || e.KeyValue == 18)
            {
                withAlt = false;
                Cursor = Cursors.Default;
            }
            else if (e.KeyCode == Keys.F1)
            {
                withF1 = false;
            }
            else if (e.KeyCode == Keys.F2)
            {
                withF2 = false;
            }
            else if (e.KeyCode == Keys.Right)
            {
                // Right arrow moves the view of FirstInstrumentCode towards later bars. It does
                // nothing when no code is set or when IsAltLayout is on for that code.
                string code = TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode;
                if (string.IsNullOrEmpty(code))
                {
                    return;
                }
                if (TechnicalIndicators.IndicatorCalculator.IsAltLayout[code])
                {
                    return;
                }

                // VisibleStart is used as the first visible bar and VisibleEnd as the last.
                // Scrolling is refused when either one is negative or when they are out of order.
                if (TechnicalIndicators.IndicatorCalculator.VisibleStart[code] < 0 || TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] < 0)
                {
                    return;
                }

                if (TechnicalIndicators.IndicatorCalculator.VisibleStart[code] > TechnicalIndicators.IndicatorCalculator.VisibleEnd[code])
                {
                    return;
                }

                // The step is negative, so subtracting it moves VisibleEnd forward: 1 bar with no
                // modifier, 10 with Ctrl and 50 with Shift. Ctrl wins when both are held.
                int step;
                if (withCtrl)
                {
                    step = -10;
                }
                else if (withShift)
                {
                    step = -50;
                }
                else
                {
                    step = -1;
                }
                TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] -= step;

                // VisibleEnd is capped at the last bar index, BarCounts2 - 1. For example, with
                // 200 bars and the end at 195, Shift gives 245, which is cut back to 199.
                if (TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] > TechnicalIndicators.IndicatorCalculator.BarCounts2[code] - 1)
                {
                    TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] = TechnicalIndicators.IndicatorCalculator.BarCounts2[code] - 1;
                }
                // When the visible span would grow past VisibleBarCount bars, the start is pulled
                // forward. For example, last 150 with 100 bars visible gives start 51.
                if ((TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] - TechnicalIndicators.IndicatorCalculator.VisibleStart[code]) > (TechnicalIndicators.IndicatorCalculator.VisibleBarCount[code] - 1))
                {
                    TechnicalIndicators.IndicatorCalculator.VisibleStart[code] = (TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] - TechnicalIndicators.IndicatorCalculator.VisibleBarCount[code] + 1);
                }

                // Once the window has moved, the price range and each indicator's range are
                // recomputed for the new span, and then RefreshSymbol redraws with the exchange
                // index. Exchange index 0 also refreshes the modifier hints.
                int exchangeIndex = App.Config.FileUtil.FindExchangeIndex(code);
                if (exchangeIndex == 0)
                {
                    UpdateModifierHints();
                }
                TechnicalIndicators.IndicatorCalculator.ComputePriceRange(code);
                // The indicator loop runs over the first IndicatorCounts[code] entries of
                // IndicatorNames[code].
                for (int p = 0; p < TechnicalIndicators.IndicatorCalculator.IndicatorCounts[code]; ++p)
                {
                    string indicatorName = TechnicalIndicators.IndicatorCalculator.IndicatorNames[code][p];
                    TechnicalIndicators.IndicatorCalculator.ComputeIndicatorRange(code, indicatorName);
                }

                TechnicalIndicators.IndicatorCalculator.RefreshSymbol(exchangeIndex);
            }
            else if (e.KeyCode == Keys.Left)
            {
                string code = TechnicalIndicators.IndicatorCalculator.FirstInstrumentCode;
                if (string.IsNullOrEmpty(code))
                {
                    return;
                }
                if (TechnicalIndicators.IndicatorCalculator.IsAltLayout[code])
                {
                    return;
                }

                if (TechnicalIndicators.IndicatorCalculator.VisibleStart[code] < 0 || TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] < 0)
                {
                    return;
                }

                if (TechnicalIndicators.IndicatorCalculator.VisibleStart[code] > TechnicalIndicators.IndicatorCalculator.VisibleEnd[code])
                {
                    return;
                }

                // Left arrow shifts both ends back by 1 bar, 10 with Ctrl or 50 with Shift, with
                // Ctrl taking priority.
                int step;
                if (withCtrl)
                {
                    step = 10;
                }
                else if (withShift)
                {
                    step = 50;
                }
                else
                {
                    step = 1;
                }
                // previousStart keeps the old first bar, so indicators can be filled in for the
                // bars newly exposed on the left.
                int previousStart = TechnicalIndicators.IndicatorCalculator.VisibleStart[code];
                TechnicalIndicators.IndicatorCalculator.VisibleStart[code] -= step;
                // The start is clamped at 0, and the end is then kept from falling below the
                // start. For example, start 5 and end 104 with Ctrl give start 0 and end 94, and
                // bars 0 to 4 then get their indicators computed.
                if (TechnicalIndicators.IndicatorCalculator.VisibleStart[code] < 0)
                {
                    TechnicalIndicators.IndicatorCalculator.VisibleStart[code] = 0;
                }

                TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] -= step;
                if (TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] < TechnicalIndicators.IndicatorCalculator.VisibleStart[code])
                {
                    TechnicalIndicators.IndicatorCalculator.VisibleEnd[code] = TechnicalIndicators.IndicatorCalculator.VisibleStart[code];
                }
                if (TechnicalIndicators.IndicatorCalculator.VisibleStart[code] < previousStart)
                {
                    // For each newly visible bar, ComputeIndicatorsAt runs with false first, then
                    // each named indicator runs through ComputeIndicatorByName, in list order.
                    for (int p = TechnicalIndicators.IndicatorCalculator.VisibleStart[code]; p < previousStart; ++p)
                    {
                        TechnicalIndicators.IndicatorCalculator.ComputeIndicatorsAt(code, p, false);
                        for (int k = 0; k < TechnicalIndicators.IndicatorCalculator.IndicatorCounts[code]; ++k)
                        {
                            TechnicalIndicators.IndicatorCalculator.ComputeIndicatorByName(code, p, TechnicalIndicators.IndicatorCalculator.IndicatorNames[code][k]);
                        }
                    }
                }

                int exchangeIndex = App.Config.FileUtil.FindExchangeIndex(code);
                if (exchangeIndex == 0)
                {
                    UpdateModifierHints();
                }
                TechnicalIndicators.IndicatorCalculator.ComputePriceRange(code);
                for (int p = 0; p < TechnicalIndicators.IndicatorCalculator.IndicatorCounts[code]; ++p)
                {
                    string indicatorName = TechnicalIndicators.IndicatorCalculator.IndicatorNames[code][p];
                    TechnicalIndicators.IndicatorCalculator.ComputeIndicatorRange(code, indicatorName);
                }

                TechnicalIndicators.IndicatorCalculator.RefreshSymbol(exchangeIndex);
            }
            else if (e.KeyCode == Keys.Up)
            {
                // In backtest mode with Ctrl, Up cuts PollIntervalMs to 80% with truncation and a
                // floor of 50. For example, 100 becomes 80, and 60 becomes 48, which is raised to
                // 50. The new value is passed through invoker to
                // FormLogin.changeTimer2IntvCallback.
                if (TechnicalIndicators.IndicatorCalculator.IsBacktest && withCtrl)
                {
                    TechnicalIndicators.IndicatorCalculator.PollIntervalMs = (int)(0.8 * TechnicalIndicators.IndicatorCalculator.PollIntervalMs);
                    if (TechnicalIndicators.IndicatorCalculator.PollIntervalMs < 50)
                    {
                        TechnicalIndicators.IndicatorCalculator.PollIntervalMs = 50;
                    }
                    invoker.Invoke(FormLogin.changeTimer2IntvCallback, TechnicalIndicators.IndicatorCalculator.PollIntervalMs);
                }
                else
                {
                    // Without that combination, Up enlarges the scale of each of the three slots
                    // that has an instrument code.
                    for (int i = 0; i < 3; ++i)
                    {
                        if (!string.IsNullOrEmpty(TechnicalIndicators.IndicatorCalculator.InstrumentCodes[i]))
                        {
                            this.EnlargeScale(i);
                        }
                    }
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                // Down raises the interval to 120% with truncation and a ceiling of 2000. For
                // example, 1000 becomes 1200, and 1800 becomes 2160, which is cut to 2000.
                if (TechnicalIndicators.IndicatorCalculator.IsBacktest && withCtrl)
                {
                    TechnicalIndicators.IndicatorCalculator.PollIntervalMs = (int)(1.2 * TechnicalIndicators.IndicatorCalculator.PollIntervalMs);
                    if (TechnicalIndicators.IndicatorCalculator.PollIntervalMs > 2000)
                    {
                        TechnicalIndicators.IndicatorCalculator.PollIntervalMs = 2000;
                    }
                    invoker.Invoke(FormLogin.changeTimer2IntvCallback, TechnicalIndicators.IndicatorCalculator.PollIntervalMs);
                }
                else
                {
                    // Without backtest and Ctrl, Down reduces the scale of each slot that has an
                    // instrument code.
                    for (int i = 0; i < 3; ++i)
                    {
                        if (!string.IsNullOrEmpty(TechnicalIndicators.IndicatorCalculator.InstrumentCodes[i]))
                        {
                            this.ReduceScale(i);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
