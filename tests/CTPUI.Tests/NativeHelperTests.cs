using System.Reflection;
using App.Config;
using TechnicalIndicators;
using Xunit;

namespace CTPUI.Tests
{
    // msvcq110 through the program's own declarations, marshalled as the program calls them.
    [Collection("Program")]
    public class NativeHelperTests
    {
        /// <summary>
        /// The period goes to the native call as a NUL-terminated char array.
        /// </summary>
        static int NewBar(int slot, int date, double time, string period, bool hasBars, TradeTimes t)
        {
            MethodInfo f067 = typeof(IndicatorCalculator).GetMethod("CalcSignalRank", BindingFlags.NonPublic | BindingFlags.Static);
            return (int)f067.Invoke(null, new object[] { slot, date, time, (period + "\0").ToCharArray(), hasBars, t.begin, t.end, t.wkBegin, t.wkEnd });
        }

        /// <summary>
        /// Loads the session's rest times, period and session bounds into the slot before it is
        /// used.
        /// </summary>
        static TradeTimes Slot(int slot, int id, string period)
        {
            TradeTimes t = Const.getTradeTimes(id);
            IndicatorCalculator.FillIntArray(slot, t.rests, t.rests.Length);
            IndicatorCalculator.F058(slot, (period + "\0").ToCharArray(), t.tdBegin, t.tdEnd, t.begin, t.end);
            IndicatorCalculator.InitInstrumentSlot(slot, -1, -1, -1);
            return t;
        }

        [Fact]
        public void TradingSecondsOfADayWithANightSession()
        {
            TradeTimes t = Slot(5, 11, "m1");
            Assert.Equal(33300, IndicatorCalculator.CalcDaySlots(5, t.begin, t.end, t.wkBegin, t.wkEnd, "m1".ToCharArray()));
        }

        [Fact]
        public void NewBarsAcrossTheMorningBreak()
        {
            TradeTimes t = Slot(6, 10, "m5");
            Assert.Equal(1, NewBar(6, 20161017, 101000, "m5", false, t));   // no bars yet
            // Fractional seconds still fall inside the bar that opened at 10:10.
            Assert.Equal(0, NewBar(6, 20161017, 101459.5, "m5", true, t));
            Assert.Equal(0, NewBar(6, 20161017, 102000, "m5", true, t));    // in the break: joins the bar before it
            Assert.Equal(1, NewBar(6, 20161017, 103000, "m5", true, t));
            Assert.Equal(0, NewBar(6, 20161017, 103400, "m5", true, t));
            Assert.Equal(1, NewBar(6, 20161017, 103500, "m5", true, t));

            t = Slot(7, 10, "m1");
            Assert.Equal(1, NewBar(7, 20161017, 103000, "m1", true, t));
            Assert.Equal(1, NewBar(7, 20161017, 103100, "m1", true, t));
            Assert.Equal(0, NewBar(7, 20161017, 103059, "m1", true, t));    // a late tick folds in
        }

        [Fact]
        public void PeriodTextToMinutesAndBack()
        {
            // The unit text plus the number gives the period code.
            string period = FileUtil.TransformText("分钟") + 15;
            Assert.Equal("m15", period);
            Assert.Equal(15, FileUtil.MeasureText(period));
            Assert.Equal("分钟", FileUtil.TransformUnitText(period));
            Assert.Equal("h", FileUtil.TransformText("小时"));
            Assert.Equal("15分钟", FileUtil.TransformNameText(period));
        }

        [Fact]
        public void TradingDayStepsOverTheNationalHoliday()
        {
            FormLogin.setHolidays();
            // 2016-09-30 after the close: the next trading day is 2016-10-10, after the 10-01..07 holiday
            Assert.Equal(20161010, IndicatorCalculator.CalcSessionSlots(20160930, 160000, 90000, 150000));
            // Both routines must give the same next trading day.
            Assert.Equal(20161010, FormLogin.F053(20160930));
        }

        [Fact]
        public void DaysBetweenTwoDates()
        {
            Assert.Equal(3, FormLogin.F054(20161017, 20161020));
            Assert.Equal(366, FormLogin.F054(20160101, 20170101));
            // A date with month 13 gives 0.
            Assert.Equal(0, FormLogin.F054(20161399, 20161020));
        }
    }
}
