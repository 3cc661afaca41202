using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using App.Config;
using Xunit;
using IC = TechnicalIndicators.IndicatorCalculator;

namespace CTPUI.Tests
{
    [Collection("Program")]
    public class MarginFeeTests
    {
        // Opens the dialog for panel 0 holding SR / SR701 (one long lot list of 2 at 5500),
        // edits it as a user would, presses 确认, then closes the lots at 5510 through the
        // program's own fee calculation; returns the fee it charged.
        static double SaveAndClose(string dir, int day, string feeType, string fee, string rate)
        {
            TreatVars.initializeVars("SR");
            IC.ContractMultiplier["SR"] = 10;
            IC.ContractCodes["SR"] = "SR701";
            IC.InstrumentCodes[0] = "SR";
            IC.ContractNames[0] = "SR701";
            IC.ConfigFile = Path.Combine(dir, "Fee.ini");
            IC.AccountFile = Path.Combine(dir, "Account.ini");
            IC.LongPositions["SR701"] = new List<Position> { new Position { day = day, AveragePrice = 5500, Volume = 2 } };
            var form = new FormMarginFee(0);
            IC.MarginFeeForm = form;
            form.Show();
            // A null argument leaves the field as loaded from the files.
            if (feeType != null) ((ComboBox)form.Controls["feeTypeList"]).SelectedIndex = int.Parse(feeType);
            if (fee != null) form.Controls["feeInput"].Text = fee;
            if (rate != null) form.Controls["marginInput"].Text = rate;
            ((Button)form.Controls["confirmBtn"]).PerformClick();
            // Confirming closes the dialog and clears MarginFeeForm.
            Assert.Null(IC.MarginFeeForm);
            var calc = typeof(IC).GetMethod("CalculateProfitAndFee", BindingFlags.NonPublic | BindingFlags.Static);
            return ((double[])calc.Invoke(null, new object[] { "SR", -1, 2, 5500.0, 5510.0, false }))[1];
        }

        static T InTempDir<T>(System.Func<string, T> body)
        {
            string dir = Path.Combine(Path.GetTempPath(), "marginfee-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // The arrays are copied back in place, since other code holds the same array
            // instances.
            string[] codes = (string[])IC.InstrumentCodes.Clone(), names = (string[])IC.ContractNames.Clone();
            string cfg = IC.ConfigFile, acc = IC.AccountFile;
            int today = IC.CurrentDay;
            bool chart = IC.IsChartFormActive, detail = IC.DetailVisible;
            IC.IsChartFormActive = IC.DetailVisible = false;   // no chart or order book open here
            try { return body(dir); }
            finally
            {
                codes.CopyTo(IC.InstrumentCodes, 0);
                names.CopyTo(IC.ContractNames, 0);
                IC.ConfigFile = cfg;
                IC.AccountFile = acc;
                IC.CurrentDay = today;
                IC.IsChartFormActive = chart;
                IC.DetailVisible = detail;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SavingTheDialogChangesTheFeeTheProfitCalculationUses()
        {
            InTempDir(dir =>
            {
                // 开平各半, 3 per lot: half of 2 lots x 3 on opening and on closing.
                Assert.Equal(6.0, SaveAndClose(dir, 20161219, "1", "3", "10"), 6);
                // Combo index 1 is saved as HalfOpenClose.
                Assert.Equal("HalfOpenClose", FileUtil.ReadIniValue(IC.ConfigFile, "SR", "FeeType"));
                Assert.Equal("10", FileUtil.ReadIniValue(IC.AccountFile, "MarginRate", "SR701"));
                Assert.Equal(0.10, IC.MarginRate["SR"], 6);
                return 0;
            });
        }

        [Fact]
        public void DialogKeepsSavedValuesAndFreeCloseWaivesTodaysCloseFee()
        {
            InTempDir(dir =>
            {
                File.WriteAllText(Path.Combine(dir, "Fee.ini"), "[SR]\r\nFeeType=FreeClose\r\nFee=0.0001\r\n");
                File.WriteAllText(Path.Combine(dir, "Account.ini"), "[MarginRate]\r\nSR701=8\r\n");
                // Equal to the position's day, so the lot counts as opened today.
                IC.CurrentDay = 20161220;
                // Unchanged fields: the rate 0.0001 of 2 x 5500 x 10 on opening only, as the lot is today's.
                Assert.Equal(11.0, SaveAndClose(dir, 20161220, null, null, null), 6);
                Assert.Equal("FreeClose", FileUtil.ReadIniValue(IC.ConfigFile, "SR", "FeeType"));
                // The saved 8 is read as a percentage: 0.08.
                Assert.Equal(0.08, IC.MarginRate["SR"], 6);
                return 0;
            });
        }
    }
}
