using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using App.Config;
using TechnicalIndicators;
using Xunit;

namespace CTPUI.Tests
{
    [Collection("Program")]
    public class StartTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "ctpui-start-" + Guid.NewGuid().ToString("N"));

        public StartTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void IniRoundTripWithChineseTextOnDisk()
        {
            string ini = dir + "\\Set.ini";   // the program joins its paths with backslashes
            FileUtil.WriteIniValue(ini, "Colors", "crN", "螺纹钢");
            FileUtil.WriteIniValue(ini, "Colors", "other", "1");
            // Section and key are matched without regard to case.
            Assert.Equal("螺纹钢", FileUtil.ReadIniValue(ini, "colors", "CrN"));
            byte[] bytes = File.ReadAllBytes(Path.Combine(dir, "Set.ini"));
            // Stored as GB2312 with CRLF line ends, keeping the case the keys were written in.
            Assert.Equal("[Colors]\r\ncrN=螺纹钢\r\nother=1\r\n", Encoding.GetEncoding("gb2312").GetString(bytes));
            FileUtil.DeleteIniKey(ini, "Colors", "crN");
            Assert.Equal("", FileUtil.ReadIniValue(ini, "Colors", "crN"));
            FileUtil.DeleteIniSection(ini, "Colors");
            Assert.Equal("", FileUtil.ReadIniValue(ini, "Colors", "other"));
            // A deleted key, a deleted section and a missing file all read as "".
            Assert.Equal("", FileUtil.ReadIniValue(dir + "\\missing.ini", "Colors", "other"));
        }

        [Fact]
        public void SilencedWarningIsSavedInAppIni()
        {
            string saved = IndicatorCalculator.AppIniFile;
            IndicatorCalculator.AppIniFile = dir + "\\App.ini";
            try
            {
                using (var warn = new FormWarn("timeCorrect"))
                {
                    CheckBox forbid = warn.Controls.OfType<CheckBox>().Single();
                    forbid.Checked = true;
                    // Saved as soon as the box changes, while the form is still open.
                    Assert.Equal("True", FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Bool", "TimeCorrectWarnForbidden"));
                    forbid.Checked = false;
                    Assert.Equal("False", FileUtil.ReadIniValue(IndicatorCalculator.AppIniFile, "Bool", "TimeCorrectWarnForbidden"));
                }
            }
            finally
            {
                IndicatorCalculator.AppIniFile = saved;
            }
        }

        [Fact]
        public void LogLinesAreTimestampedAndAppended()
        {
            string saved = IndicatorCalculator.LogFile;
            IndicatorCalculator.LogFile = Path.Combine(dir, "Log.txt");
            try
            {
                IndicatorCalculator.LogOrder("程序启动 -------------------");
                IndicatorCalculator.LogState("main[SR]赋值为SR701");
                string[] lines = File.ReadAllLines(Path.Combine(dir, "Log.txt"), Encoding.GetEncoding("gb2312"));
                // Two calls give two lines, each appended.
                Assert.Equal(2, lines.Length);
                Assert.EndsWith(" main[SR]赋值为SR701", lines[1]);
                // The first 19 characters of each line are a date and time.
                Assert.True(DateTime.TryParse(lines[0].Substring(0, 19), out _));
            }
            finally
            {
                IndicatorCalculator.LogFile = saved;
            }
        }
    }
}
