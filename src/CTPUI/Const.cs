/*
 * Holds program-wide constants: native library names, a table of holiday dates, menu captions for
 * main-chart and sub-chart indicators, a palette of 37 colors and warning texts. getTradeTimes
 * maps an integer ID to a session layout with every time written as an hhmmss integer.
 * getBrightColors picks seven entries from a palette passed in. Neither method reads shared state:
 * each call builds and returns a new object.
 */
using System.Collections.Generic;
using System.Drawing;

namespace CTPUI
{
    public class Const
    {
        public const string dllPath1 = "CTP.dll";

        /// <summary>
        /// Used as the DllImport library name in FormSupply, and attribute arguments must be
        /// compile-time constants, so this has to stay const.
        /// </summary>
        public const string dllPath2 = "msvcq110.dll";

        /// <summary>
        /// Entries are yyyymmdd integers in ascending order, so they can be compared numerically
        /// with other dates in the same form.
        /// </summary>
        public static int[] holidays = new int[] { 20160101, 20160103, 20160207, 20160213, 20160402, 20160404, 20160430, 20160502, 20160609, 20160611, 20160915, 20160917, 20161001, 20161007, 20170101, 20170103, 20170207, 20170213 };

        /// <summary>
        /// Index 0 is the menu heading, indices 1 and 2 are the edit and add/remove actions, and
        /// the six indicator names follow from index 3.
        /// </summary>
        public static string[] mainIndsStrs = new string[] { "主图指标：", "[编辑指标]", "[增删指标]", "MA 移动平均线", "EMA 指数平滑移动平均线", "BOLL 布林带", "BBIBOLL BBI布林带", "ENE 轨道线", "BBI 多空线" };

        /// <summary>
        /// Same layout as mainIndsStrs, except that add and delete are separate actions at indices
        /// 2 and 3, so indicator names start at index 4.
        /// </summary>
        public static string[] indsStrs = new string[]
        {
                "副图指标：","[编辑指标]","[增加指标]","[删除指标]","PROFIT 资金曲线","VOL 成交量","KDJ 随机指标",
                "MACD 指数平滑异同均线","ARBR 人气意愿指标","ASI 振荡升降指标","ATR 均幅指标","BIAS 乖离率",
                "CCI 顺势指标","CR 中间意愿指标","DMA 平行线差","DMI 趋向指标","OBV 能量潮指标","PSY 心理线",
                "ROC 变动率","RSI 相对强弱指标","VR 交易量指标","WR 威廉指标"
        };

        /// <summary>
        /// Holds 37 colors, indices 0 to 36. getBrightColors relies on positions 2 to 6, 29 and 30,
        /// so reordering or shortening this array changes its output.
        /// </summary>
        public static Color[] pickColorValues = new Color[] { Color.FromArgb(255, 0, 0), Color.FromArgb(255, 160, 0), Color.FromArgb(255, 255, 0), Color.FromArgb(160, 255, 0),
                Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 160), Color.FromArgb(0, 255, 255), Color.FromArgb(0, 160, 255), Color.FromArgb(0, 0, 255), Color.FromArgb(160, 0, 0),
                Color.FromArgb(200, 100, 0), Color.FromArgb(200, 200, 0), Color.FromArgb(100, 200, 0), Color.FromArgb(0, 160, 0), Color.FromArgb(0, 160, 100), Color.FromArgb(0, 200, 200),
                Color.FromArgb(0, 100, 200), Color.FromArgb(160, 0, 160), Color.FromArgb(200, 0, 200), Color.FromArgb(255, 0, 255), Color.FromArgb(120, 60, 40), Color.FromArgb(160, 100, 0),
                Color.FromArgb(140, 140, 0), Color.FromArgb(100, 120, 0), Color.FromArgb(40, 100, 100), Color.FromArgb(80, 60, 120), Color.FromArgb(60, 60, 60), Color.FromArgb(120, 120, 120),
                Color.FromArgb(160, 160, 160), Color.FromArgb(200, 200, 200), Color.FromArgb(255, 255, 255), Color.FromArgb(160, 100, 100), Color.FromArgb(200, 160, 160), Color.FromArgb(200, 200, 100),
                Color.FromArgb(200, 220, 120), Color.FromArgb(140, 200, 220), Color.FromArgb(240, 160, 255)
        };

        /// <summary>
        /// Times are hhmmss integers: 93000 is 09:30:00 and 233000 is 23:30:00. rests is read in
        /// start,end pairs, so { 113000, 130000 } is one break from 11:30 to 13:30. Any ID not
        /// listed falls through to the same layout as IDs 0 and 20.
        /// </summary>
        public static TradeTimes getTradeTimes(int ID)
        {
            TradeTimes a = new TradeTimes();
            if (ID == 0)
            {
                a.begin = 93000;//开始时间
                a.end = 150000;//结束时间
                a.tdBegin = 93000;//交易开始时间
                a.tdEnd = 150000;//交易结束时间
                a.wkBegin = 93000;//自然开始时间
                a.wkEnd = 150000;//自然结束时间，次日前为正，次日后为负
                a.rests = new int[] { 113000, 130000 };//休息开始时间;休息结束时间
            }
            else if (ID == 10)
            {
                a.begin = 90000;
                a.end = 150000;
                a.tdBegin = 90000;
                a.tdEnd = 150000;
                a.wkBegin = 90000;
                a.wkEnd = 150000;
                a.rests = new int[] { 101500, 103000, 113000, 133000 };//盘中休息
            }
            else if (ID == 11)
            {
                a.begin = 0;
                a.end = 240000;
                // A tdBegin later than tdEnd means the trading day starts in the evening and ends
                // the next afternoon; IDs 12, 13, 14 and 31 use the same arrangement.
                a.tdBegin = 210000;
                a.tdEnd = 150000;
                a.wkBegin = 90000;
                // A negative wkEnd marks an end after midnight, as the comment on ID 0 says, so
                // -23000 is 02:30:00 the next day; begin 0 and end 240000 span the whole clock
                // day.
                a.wkEnd = -23000;
                // Four break pairs: 02:30–09:00, 10:15–10:30, 11:30–13:30 and 15:00–21:00, which
                // leave open the night run from 21:00 to 02:30 plus the morning and afternoon
                // spans.
                a.rests = new int[] { 23000, 90000, 101500, 103000, 113000, 133000, 150000, 210000 };
            }
            else if (ID == 12)
            {
                a.begin = 90000;
                a.end = 233000;
                a.tdBegin = 210000;
                a.tdEnd = 150000;
                a.wkBegin = 90000;
                // Here the night part ends before midnight, so wkEnd stays positive and equals
                // end; ID 13 differs only in ending at 230000.
                a.wkEnd = 233000;
                a.rests = new int[] { 101500, 103000, 113000, 133000, 150000, 210000 };
            }
            else if (ID == 13)
            {
                a.begin = 90000;
                a.end = 230000;
                a.tdBegin = 210000;
                a.tdEnd = 150000;
                a.wkBegin = 90000;
                a.wkEnd = 230000;
                a.rests = new int[] { 101500, 103000, 113000, 133000, 150000, 210000 };
            }
            else if (ID == 14)
            {
                a.begin = 0;
                a.end = 240000;
                a.tdBegin = 210000;
                a.tdEnd = 150000;
                a.wkBegin = 90000;
                // Same as ID 11 except that the night part ends at 01:00:00, written -10000, and
                // the first break starts there.
                a.wkEnd = -10000;
                a.rests = new int[] { 10000, 90000, 101500, 103000, 113000, 133000, 150000, 210000 };
            }
            else if (ID == 20)
            {
                a.begin = 93000;
                a.end = 150000;
                a.tdBegin = 93000;
                a.tdEnd = 150000;
                a.wkBegin = 93000;
                a.wkEnd = 150000;
                a.rests = new int[] { 113000, 130000 };
            }
            else if (ID == 21)
            {
                a.begin = 91500;
                a.end = 151500;
                a.tdBegin = 91500;
                a.tdEnd = 151500;
                a.wkBegin = 91500;
                a.wkEnd = 151500;
                a.rests = new int[] { 113000, 130000 };
            }
            else if (ID == 30)
            {
                a.begin = 91500;
                a.end = 161500;
                a.tdBegin = 91500;
                a.tdEnd = 161500;
                a.wkBegin = 91500;
                a.wkEnd = 161500;
                a.rests = new int[] { 120000, 130000 };
            }
            else if (ID == 31)
            {
                a.begin = 91500;
                a.end = 234500;
                a.tdBegin = 170000;
                a.tdEnd = 161500;
                a.wkBegin = 91500;
                a.wkEnd = 234500;
                // The 16:15–17:00 gap between tdEnd and tdBegin is listed as a break as well as
                // the midday one.
                a.rests = new int[] { 120000, 130000, 161500, 170000 };
            }
            else
            {
                a.begin = 93000;
                a.end = 150000;
                a.tdBegin = 93000;
                a.tdEnd = 150000;
                a.wkBegin = 93000;
                a.wkEnd = 150000;
                a.rests = new int[] { 113000, 130000 };
            }
            return a;
        }

        /// <summary>
        /// Reads the array passed in, not the static field. With pickColorValues it returns, in
        /// order, yellow, yellow-green, green, green-cyan, cyan, light grey and white. An array
        /// shorter than 31 elements throws IndexOutOfRangeException at index 29 or 30.
        /// </summary>
        public static List<System.Drawing.Color> getBrightColors(System.Drawing.Color[] pickColorValues)//光谱色之亮色列表
        {
            List<System.Drawing.Color> list = new List<System.Drawing.Color>();
            int i = 2;
            while (i < 7)
            {
                list.Add(pickColorValues[i]);
                i++;
            }
            list.Add(pickColorValues[29]);
            list.Add(pickColorValues[30]);
            return list;
        }

        /// <summary>
        /// virWarn1 and virWarn2 read as the two halves of one sentence, with a number of days
        /// meant to sit between them.
        /// </summary>
        public static string virWarn1 = "刚拿到它才";
        public static string virWarn2 = "天就要用它做实盘啊？不行，你得再熟悉熟悉它。";
        public static string virWarn3 = "为防范风险，此软件实盘功能只在认可的范围内发布。\r\n请联系QQ100000001或登录区显示的网址索取源码。";
    }
}
