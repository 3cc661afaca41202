/*
 * Three form helpers that work mostly through static IndicatorCalculator members. LoadSettings
 * takes the product-code and account filters from the first line of the file named by
 * InterestRateFile and shows the product code in accountLabel. ApplyLayout sizes the window from
 * the stored screen size and saves label and chart offsets into fields. CheckProfitChanges copies
 * current values into stored ones when they differ by at least 0.01, writes them to INI files,
 * logs them, and refreshes the title once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using TechnicalIndicators;
using App.Config;
using Common;

namespace CTPUI
{
    /// <summary>
    /// 图表窗口
    /// </summary>
    public partial class FormChart : Form
    {
        #region 内部函数
        #region 界面函数
        /// <summary>
        /// 读取品种和账户过滤设置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSettings()
        {
            if (File.Exists(IndicatorCalculator.InterestRateFile))
            {
                string[] lines = File.ReadAllLines(IndicatorCalculator.InterestRateFile, Encoding.GetEncoding("gb2312"));
                string logText = string.Empty;
                //获取第一行
                if (lines != null && lines.Length > 0)
                {
                    logText = lines[0];
                }
                // An empty first line leaves both filters and the label unchanged.
                if (!string.IsNullOrEmpty(logText))
                {
                    string[] items;
                    // Only the text before the first '#' is used. For example, "IF,12345#x" gives
                    // items[0] = "IF,12345", which splits into datas = ["IF", "12345"].
                    if (logText.Contains("#"))
                        items = logText.Split('#');
                    else
                        items = new string[] { logText };

                    string[] datas;
                    string line1 = items[0];
                    if (line1.Contains(","))
                        datas = line1.Split(',');
                    else
                        datas = new string[] { line1 };

                    IndicatorCalculator.ProductCodeFilter = datas[0];
                    // "empty" clears the label, but ProductCodeFilter keeps the literal "empty".
                    // AccountFilter, by contrast, is turned into an empty string.
                    if (!IndicatorCalculator.ProductCodeFilter.Equals("empty"))
                        accountLabel.Text = IndicatorCalculator.ProductCodeFilter;
                    else
                        accountLabel.Text = string.Empty;

                    //获取账户
                    if (datas.Length > 1)
                    {
                        // This is only set when the first segment holds a comma. Otherwise the
                        // previous AccountFilter value is kept.
                        IndicatorCalculator.AccountFilter = datas[1];
                        if (IndicatorCalculator.AccountFilter.Equals("empty"))
                            IndicatorCalculator.AccountFilter = string.Empty;
                    }
                }
            }
            else
            {
                accountLabel.Text = "源码提供：QQ000000";
            }
        }

        /// <summary>
        /// 调整窗口位置和大小
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyLayout()
        {
            // Tab indexes above 6 take the full ScreenWidth width; lower ones are 444 pixels
            // narrower.
            if (activeTabIndex > 6)
                this.Width = IndicatorCalculator.ScreenWidth;
            else
                this.Width = IndicatorCalculator.ScreenWidth - 444;
            this.Height = IndicatorCalculator.ScreenHeight;
            this.Location = new Point(0, 0);

            // These offsets come from the designer positions of the controls. For example, a label
            // at Y = 20 and a chart at Y = 60 give dayBeginIndex = 40.
            labelTop = passwordLabel.Location.Y;
            dayBeginIndex = chartBox.Location.Y - labelTop;
            leftWidth = chartBox.Location.X;
            // The password label is stretched only in the wide layout. It keeps its size when the
            // tab index is 6 or less.
            if (activeTabIndex > 6)
                passwordLabel.Width = IndicatorCalculator.ScreenWidth - sideWidth;
        }
        #endregion
        #region 辅助检查函数
        /// <summary>
        /// 检查盈亏是否有变化
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckProfitChanges()
        {
            bool needUpdate = false;
            // Index 0 gates the AccountFile update and index 1 gates the VirtualAccountFile
            // update. Each update runs only when its flag is false.
            bool[] ret = IndicatorCalculator.HasPositions();
            if (ret[0] == false)
            {
                // The absolute difference is compared with 0.01. For example, a stored 1000.00
                // against an equity of 1000.005 gives 0.005, so nothing is written or logged.
                double diff = NumberHelper.Subtract(IndicatorCalculator.MaxPositionValue, IndicatorCalculator.Equity);
                if (diff < 0)
                    diff = 0 - diff;
                if (diff >= 0.01)//盈亏变动最低单位
                {
                    IndicatorCalculator.MaxPositionValue = IndicatorCalculator.Equity;
                    FileUtil.WriteIniValue(IndicatorCalculator.AccountFile, "Profit", "Available", IndicatorCalculator.MaxPositionValue.ToString());
                    IndicatorCalculator.LogState("available = " + IndicatorCalculator.MaxPositionValue.ToString());
                    needUpdate = true;
                }
            }

            if (ret[1] == false)
            {
                double diff = NumberHelper.Subtract(IndicatorCalculator.ChartValue, IndicatorCalculator.MaxLossLimit);
                if (diff < 0)
                    diff = 0 - diff;
                if (diff >= 0.01)//盈亏变动最低单位
                {
                    IndicatorCalculator.ChartValue = IndicatorCalculator.MaxLossLimit;
                    FileUtil.WriteIniValue(IndicatorCalculator.VirtualAccountFile, "Profit", "Available", IndicatorCalculator.ChartValue.ToString());
                    IndicatorCalculator.LogState("virAvailable = " + IndicatorCalculator.ChartValue.ToString());
                    needUpdate = true;
                }
            }

            // The title is refreshed once, even when both values changed.
            if (needUpdate)
            {
                UpdateFormTitle();
            }
        }
        #endregion
        #endregion
    }
}
