/*
 * Context-menu, key and mouse handlers for a chart form with three panels. Each panel is matched
 * by index to an instrument code in IndicatorCalculator.InstrumentCodes. HandleContextMenuOpening
 * stores the name of the control that opened the menu in StatusText, and every menu handler after
 * it looks that name up among panels[0..2] to find the instrument it acts on. A panel uses either
 * the alternate layout (IsAltLayout true) or the bars layout, and most handlers branch on that
 * flag, showing a message box when the chosen indicator does not fit the layout. Main-indicator
 * changes go through SetMainIndicator, which saves the choice and recomputes values;
 * lower-indicator changes go through SetBarsIndicator, which uses lastMouseY to pick the slot.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using App.Config;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormChart : Form
    {
        /// <summary>
        /// Sets the with* flag for the key that went down and changes the cursor to match: Ctrl and
        /// Alt show the cross cursor, Shift shows the horizontal resize cursor, and F1 and F2 set
        /// their flag without touching the cursor. Other keys are ignored.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void HandleKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
            {
                withCtrl = true;
                this.Cursor = Cursors.Cross;
            } else if (e.KeyCode == Keys.ShiftKey || e.KeyValue == 16)
            {
                // KeyValue 16 is the numeric value of Keys.ShiftKey, so both tests in this
                // condition match the same Shift press.
                withShift = true;
                this.Cursor = Cursors.SizeWE;
            } else if (e.KeyCode == Keys.LMenu || e.KeyValue == 18)
            {
                // KeyValue 18 is the value of Keys.Menu, the generic Alt code, so this branch also
                // matches Alt when it is not reported as the left-Alt code Keys.LMenu.
                withAlt = true;
                this.Cursor = Cursors.Cross;
            } else if (e.KeyCode == Keys.F1)
            {
                withF1 = true;
            }
            else if (e.KeyCode == Keys.F2)
            {
                withF2 = true;
            }
        }

        /// <summary>
        /// Clears the Ctrl, F1 and F2 flags and restores the default cursor. withShift and withAlt
        /// keep whatever value HandleKeyDown gave them.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ResetModifierKeys()
        {
            withCtrl = false;
            withF1 = false;
            withF2 = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Acts only while IndicatorCalculator.IsConnected is true. A press inside colorButton,
        /// loginButton or detailButton then shows a message that refuses that action and returns,
        /// so no later check runs. When not connected, or when the press hits none of the three
        /// buttons, nothing happens.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            int x = e.Location.X;
            int y = e.Location.Y;
            if (IndicatorCalculator.IsConnected)
            {
                
				// Each hit test uses strict comparisons, so the edge pixels do not count: for a
				// button at X 100 with width 80, x from 101 to 179 matches, while 100 and 180 do
				// not.
				if(x > this.colorButton.Location.X && x < this.colorButton.Location.X + this.colorButton.Size.Width && y > this.colorButton.Location.Y && y < this.colorButton.Location.Y + this.colorButton.Size.Height) {
					MessageBox.Show("你已经登录了真实行情，就不能玩随机行情了");
					return;
				}
				if (x > this.loginButton.Location.X && x < this.loginButton.Location.X + this.loginButton.Size.Width && y > this.loginButton.Location.Y && y < this.loginButton.Location.Y + this.loginButton.Size.Height) {
                    MessageBox.Show("已经登录就不要重复登录了");
                    return;
                }
                if (x > this.detailButton.Location.X && x < this.detailButton.Location.X + this.detailButton.Size.Width && y > this.detailButton.Location.Y && y < this.detailButton.Location.Y + this.detailButton.Size.Height) {
                    MessageBox.Show("修改品种只能在登录以前进行");
                    return;
                }
            }
        }

        /// <summary>
        /// Saves state and writes a log line, then ends the process. The save and log calls come
        /// first because Kill ends the process at once.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            IndicatorCalculator.PeriodicSave();
            IndicatorCalculator.LogState("退出程序 -------------------");
            Process.GetCurrentProcess().Kill();
            Application.Exit();
        }

        /// <summary>
        /// Runs as a context menu opens. It stores the opening control's Name in StatusText, which
        /// the menu handlers below read to find their panel index. If that control is one of the
        /// three panels and its instrument differs from FirstInstrumentCode, the instrument becomes
        /// FirstInstrumentCode and NotifyDetailUpdate runs. The menu is not cancelled here.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void HandleContextMenuOpening(object sender, CancelEventArgs e)
        {
            StatusText = (sender as ContextMenuStrip).SourceControl.Name;
            for (int i = 0; i < 3; i ++)
            {
                // The same index i picks both panels[i] and InstrumentCodes[i], so the panel order
                // and the instrument order must stay in step.
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    // An empty slot means the panel has no instrument, so FirstInstrumentCode
                    // keeps its current value.
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    // The panel already shows the first instrument, so the loop ends without an
                    // update.
                    if (IndicatorCalculator.FirstInstrumentCode.Equals(instName))
                    {
                        break; //stop at this
                    }
                    IndicatorCalculator.FirstInstrumentCode = instName;
                    NotifyDetailUpdate();
                    return;
                }
            }
        }

        /// <summary>
        /// Opens the indicator editor for the panel under the menu. On the alternate layout, and on
        /// a bars panel with no main indicator, the editor opens with the shared "所有面板" target,
        /// passing "分时线" or "K线" respectively. Otherwise it opens for this instrument and its
        /// current main indicator name.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void EditPanelIndicator(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        FormDetail.openFormEditInd("所有面板", "分时线", false);
                        return;
                    }
                    // An empty name is what ClearMainIndicator stores through SetMainIndicator, so
                    // this branch covers a panel whose main indicator has been cleared.
                    string name = IndicatorCalculator.IndicatorTypes[instName];
                    if (string.IsNullOrEmpty(name))
                    {
                        FormDetail.openFormEditInd("所有面板", "K线", false);
                        return;
                    }
                    FormDetail.openFormEditInd(instName, name, false);
                    return;
                }
            }
        }
        
        /// <summary>
        /// Makes indName the main indicator of instrument selInstName on panel i. If the stored
        /// name already equals indName nothing happens, so choosing the same item again does not
        /// write the ini file or recompute. Otherwise it stores the name, sets the panel top, calls
        /// divideBarsPanel, saves the choice under key "BarsMainInd", recomputes the visible bars,
        /// and then calls ComputePriceRange and RefreshSymbol(i). An indName of string.Empty means
        /// no main indicator.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetMainIndicator(int i, string selInstName, string indName)
        {
            if (!IndicatorCalculator.IndicatorTypes[selInstName].Equals(indName))
            {
                IndicatorCalculator.IndicatorTypes[selInstName] = indName;
                // PanelTop is 19 with no main indicator and 32 with one. HitTestBarsIndex adds
                // PanelTop to every band position, so switching between the two states moves each
                // band by 13.
                if (indName.Equals(string.Empty))
                {
                    IndicatorCalculator.PanelTop[selInstName] = 19;
                } else {
                    IndicatorCalculator.PanelTop[selInstName] = 32;
                }
                divideBarsPanel(i);
                // The ini section is the instrument code, so each instrument keeps its own saved
                // main indicator.
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, selInstName, "BarsMainInd", indName);

                // When BarCounts2 is 0, the reset and the recomputation are skipped, but
                // ComputePriceRange and RefreshSymbol still run.
                if (IndicatorCalculator.BarCounts2[selInstName] > 0)
                {
                    // ExposureValues and LeverageValues are reset to 0.0 and 1E+6 only in this
                    // branch, and always before the first bar is recomputed.
                    IndicatorCalculator.ExposureValues[selInstName] = 0.0;
                    IndicatorCalculator.LeverageValues[selInstName] = 1E+6;
                    // The recomputation covers bars from VisibleStart up to, but not including,
                    // BarCounts2. For example, VisibleStart 10 and BarCounts2 250 recompute bars
                    // 10 through 249.
                    for (int j = IndicatorCalculator.VisibleStart[selInstName]; j < IndicatorCalculator.BarCounts2[selInstName]; j++)
                    {
                        IndicatorCalculator.ComputeIndicatorsAt(selInstName, j, false);
                    }
                }
                // These two calls run after any recomputation, and only when the main indicator
                // actually changed.
                IndicatorCalculator.ComputePriceRange(selInstName);
                IndicatorCalculator.RefreshSymbol(i);
            }
        }

        /// <summary>
        /// Clears the main indicator of the panel under the menu. On the alternate layout it turns
        /// CallFlags off, saves "False" under "LineWithMainInd" and refreshes, but only when the
        /// flag was on. On a bars panel it calls SetMainIndicator with an empty name, which also
        /// sets PanelTop to 19.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ClearMainIndicator(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        // Checking the flag first means that clearing twice writes the file only
                        // once.
                        if (IndicatorCalculator.CallFlags[instName])
                        {
                            IndicatorCalculator.CallFlags[instName] = false;
                            FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instName, "LineWithMainInd", "False");
                            
                            IndicatorCalculator.RefreshSymbol(i);
                        }
                        return;
                    }
                    SetMainIndicator(i, instName, string.Empty);
                    return;
                }
            }
        }

        /// <summary>
        /// The alternate-layout counterpart of ClearMainIndicator: it turns CallFlags on, saves
        /// "True" under "LineWithMainInd" and refreshes, doing nothing if the flag is already on. A
        /// bars panel gets a message instead, and no state changes.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void EnableLineWithMain(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        // The write and refresh happen only on an actual change, so repeated
                        // clicks cause no extra file writes.
                        if (!IndicatorCalculator.CallFlags[instName])
                        {
                            IndicatorCalculator.CallFlags[instName] = true;
                            FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, instName, "LineWithMainInd", "True");

                            IndicatorCalculator.RefreshSymbol(i);
                        }
                    } else
                    {
                        MessageBox.Show("此指标仅用于分时图");
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Makes "ma" the main indicator of a bars panel. An alternate-layout panel gets a message
        /// and keeps its state, because that layout's main chart has only its own line.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectMovingAverage(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图主图只有均价线指标");
                        return;
                    }
                    SetMainIndicator(i, instName, "ma");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectMovingAverage, with the key "ema".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectExponentialMovingAverage(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图主图只有均价线指标");
                        return;
                    }
                    SetMainIndicator(i, instName, "ema");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectMovingAverage, with the key "boll".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectBollinger(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图主图只有均价线指标");
                        return;
                    }
                    SetMainIndicator(i, instName, "boll");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectMovingAverage, with the key "bbiboll".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectBbiBoll(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图主图只有均价线指标");
                        return;
                    }
                    SetMainIndicator(i, instName, "bbiboll");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectMovingAverage, with the key "ene".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectEne(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图主图只有均价线指标");
                        return;
                    }
                    SetMainIndicator(i, instName, "ene");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectMovingAverage, with the key "bbi".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectBbi(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图主图只有均价线指标");
                        return;
                    }
                    SetMainIndicator(i, instName, "bbi");
                    return;
                }
            }
        }

        /// <summary>
        /// Adds one lower indicator to the panel under the menu. On the alternate layout it calls
        /// updateLineInd when PutFlags is off, and otherwise shows a message that only one is
        /// allowed. On a bars panel it walks Const.indsStrs from index 4 and adds the first entry
        /// whose key is not already among the instrument's IndicatorNames; if every key is already
        /// present, nothing is added.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AddBarsIndicator(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string selInstName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(selInstName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[selInstName])
                    {
                        if (!IndicatorCalculator.PutFlags[selInstName])
                        {
                            FormDetail.updateLineInd(selInstName, true);
                        } else
                        {
                            MessageBox.Show("分时图只能有一个副图指标");
                        }
                        return;
                    }

                    for (int j = 4, len = Const.indsStrs.Length; j < len;  j ++)
                    {
                        // The key is the first space-separated token of the entry, lowercased; for
                        // example, an entry "KDJ 9 3 3" gives "kdj".
                        string instName = Const.indsStrs[j].Split(' ')[0].ToLower();
                        bool result = true;
                        // Only the first IndicatorCounts names are compared. For example, a count
                        // of 2 with names "vol" and "macd" skips those two keys and adds the next
                        // key not in use.
                        for (int k =0; k < IndicatorCalculator.IndicatorCounts[selInstName]; k ++)
                        {
                            if (instName.Equals(IndicatorCalculator.IndicatorNames[selInstName][k]))
                            {
                                result = false;
                                break;
                            }
                        }
                        if (result)
                        {
                            FormDetail.addBarsInd(selInstName, instName);
                            // Breaking after the add limits each click to one new indicator.
                            break;
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Maps lastMouseY to the index of a lower indicator band for instName, or returns -1 when
        /// the instrument has no such indicators. Bands start at panelY = PanelTop +
        /// PriceAreaHeight + bottomMargin and are heightInd = topMarginInd + MomentumCounts tall.
        /// Example: PanelTop 32, PriceAreaHeight 200, bottomMargin 10 and heightInd 65 with three
        /// indicators give bands [0,307), [307,372) and [372, panelHeight + 1); a lastMouseY of 350
        /// returns 1.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private int HitTestBarsIndex(string instName)
        {
            int res = -1;
            for (int i = 0, n = IndicatorCalculator.IndicatorCounts[instName]; i < n; i ++)
            {
                int panelY = IndicatorCalculator.PanelTop[instName] + IndicatorCalculator.PriceAreaHeight[instName] + bottomMargin;
                int heightInd = topMarginInd + IndicatorCalculator.MomentumCounts[instName];
                
				// Band 0 starts at 0 rather than at panelY, and the last band runs to panelHeight
				// + 1. With at least one indicator the bands meet end to end, so -1 comes back
				// only for a y outside 0..panelHeight.
				int upperY= (i == 0) ? 0 : panelY + i * heightInd;
				int lowerY = (i == n -1) ? panelHeight + 1: panelY + (i + 1) * heightInd;
				// The upper bound is inclusive and the lower bound exclusive, so a y on a shared
				// boundary belongs to the band that starts there.
				if ( lastMouseY >= upperY && lastMouseY < lowerY)
				{
				    res = i;
					break;
				}
            }
            return res;
        }

        /// <summary>
        /// Chooses between adding and replacing, based on the band under lastMouseY. An index of -1
        /// adds indName as a new lower indicator; any other index replaces the indicator at that
        /// position through changeBarsInd.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetBarsIndicator(string selInstName, string indName)
        {
            int number = HitTestBarsIndex(selInstName);
            if (number < 0)
            {
                FormDetail.addBarsInd(selInstName, indName);
            } else
            {
                FormDetail.changeBarsInd(selInstName, number, indName);
            }
        }

        /// <summary>
        /// Sets "profit" as a lower indicator through SetBarsIndicator, either replacing the one
        /// under the mouse or adding a new one. An alternate-layout panel gets a message, since its
        /// lower chart only takes volume.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectProfit(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "profit");
                    return;
                }
            }
        }

        /// <summary>
        /// Volume is the one lower indicator the alternate layout accepts. There it calls
        /// updateLineInd when PutFlags is off and returns quietly when the flag is already on,
        /// without the message AddBarsIndicator shows. On a bars panel it passes "vol" to
        /// SetBarsIndicator.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectVolume(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string selInstName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(selInstName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[selInstName])
                    {
                        if (IndicatorCalculator.PutFlags[selInstName])
                        {
                            return;
                        }   
                        FormDetail.updateLineInd(selInstName, true);                        
                        return;
                    }
                    SetBarsIndicator(selInstName, "vol");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "kdj".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectKdj(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "kdj");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "macd".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectMacd(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "macd");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "arbr".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectArbr(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (this.StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "arbr");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "asi".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectAsi(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "asi");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "atr".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectAtr(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "atr");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "bias".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectBias(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "bias");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "cci".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectCci(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "cci");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "cr".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectCr(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "cr");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "dma".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectDma(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "dma");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "dmi".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectDmi(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "dmi");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "obv".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectObv(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "obv");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "psy".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectPsy(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "psy");
                    return;
                }
            }
        }

        /// <summary>
        /// Same steps as SelectProfit, with the key "roc".
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SelectRoc(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i ++)
            {
                if (StatusText.Equals(panels[i].Name))
                {
                    string instName = IndicatorCalculator.InstrumentCodes[i];
                    if (string.IsNullOrEmpty(instName))
                    {
                        return;
                    }
                    if (IndicatorCalculator.IsAltLayout[instName])
                    {
                        MessageBox.Show("分时图副图只有成交量指标");
                        return;
                    }
                    SetBarsIndicator(instName, "roc");
                    return;
                }
            }
        }

    }
}
