/*
 * Sets up an offline simulated market that needs no trading account, and finishes a contract query
 * once polling shows the count has stopped growing. EnterSimulatedMarket points the shared static
 * IndicatorCalculator paths at random-market folders, trims large CSV files and loads a virtual
 * account. It then restores the saved random date and time and builds up to three products (ranA,
 * ranB, ranC) with their bars, segments, orders, positions and net profit, before starting
 * blinkTimer. While IsLocked is set, OnPollTimerTick waits for RecordCount to hold steady, then
 * unlocks, loads profit and records the trading day.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ServiceModel;


using IndicatorCalculator = TechnicalIndicators.IndicatorCalculator;
using NumberHelper = Common.NumberHelper;
using FileUtil = App.Config.FileUtil;


namespace CTPUI
{
    public partial class FormLogin : Form
    {
		#region 无账户进入模拟市场

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		private void EnterSimulatedMarket()
		{
			IndicatorCalculator.LogOrder("无账户进入模拟市场 -------------------");
			IndicatorCalculator.IsConnected = true;
			IndicatorCalculator.IsAutoSave = true;
			IndicatorCalculator.IsBacktest = true;
			// Order matters here: VirtualAccountFile is built from LongRecordDirectory, so that
			// line must follow this one. Each folder path ends in a backslash so file names can be
			// appended directly.
			IndicatorCalculator.CsvDir = IndicatorCalculator.BaseDir + "csvRandom\\";
			IndicatorCalculator.IniDirectory = IndicatorCalculator.IniDir + "marketRandom\\";
			IndicatorCalculator.LongRecordDirectory = IndicatorCalculator.IniDir + "virtualRandom\\";
			IndicatorCalculator.VirtualAccountFile = IndicatorCalculator.LongRecordDirectory + "Account.ini";
            IndicatorCalculator.ExpiredInfoPath = IndicatorCalculator.IniDir + "randomProducts.ini";
			// Creating the folders on first run keeps Directory.GetFiles below from throwing on a
			// missing CsvDir.
			if (!Directory.Exists(IndicatorCalculator.CsvDir))
			{
				Directory.CreateDirectory(IndicatorCalculator.CsvDir);
			}
			if (!Directory.Exists(IndicatorCalculator.IniDirectory))
			{
				Directory.CreateDirectory(IndicatorCalculator.IniDirectory);
			}
			if (!Directory.Exists(IndicatorCalculator.LongRecordDirectory))
			{
				Directory.CreateDirectory(IndicatorCalculator.LongRecordDirectory);
			}
			string[] randomFiles = Directory.GetFiles(IndicatorCalculator.CsvDir);
			FileInfo fileInfo;
			string line = "";
			foreach(string file in randomFiles)
			{
				fileInfo = new FileInfo(file);
				// Only files above 150000 bytes are cut back to their last 1440 lines; a
				// 200000-byte file shrinks, a 100000-byte file is left alone.
				if (fileInfo.Length > 150000)
				{
					line = FileUtil.ReadLastLines(file, 1440);
					FileUtil.WriteTextFile(file, line);
				}
			}

			// 虚拟账号
			IndicatorCalculator.ChartValue = 1000000.0;
			// The loss limit equals the whole virtual balance of 1000000.0, and fees are zero.
			IndicatorCalculator.MaxLossLimit = IndicatorCalculator.ChartValue;
			IndicatorCalculator.FeeRate = 0.0;
			IndicatorCalculator.LoadVirtualProfitFromConfig();
			if (IndicatorCalculator.IsChartFormActive)
			{
				// The chart text is refreshed through invoker only when the chart form is open.
				FormLogin.invoker.Invoke(FormChart.updateFormChartTextCallback);
			}
			int[] stats = new int[20];
			for (int k = 0; k < 20; k ++)
			{
				stats[k] = 0;
			}
			// SetHolidays gets a zero-filled 20-element array together with its length.
			SetHolidays(stats, 20);
			string key = FileUtil.ReadIniValue(IndicatorCalculator.VirtualAccountFile, "Account", "RandomDate");
			// A missing or non-numeric RandomDate makes int.Parse throw; the exception is
			// swallowed and RandomDateValue keeps its previous value.
			try
			{
				IndicatorCalculator.RandomDateValue = int.Parse(key);
			}
			catch (Exception ex)
			{
			}
			key = FileUtil.ReadIniValue(IndicatorCalculator.VirtualAccountFile, "Account", "RandomTime");
			try
			{
				IndicatorCalculator.RandomTimeValue = double.Parse(key);
			}
			catch (Exception ex)
			{
			}
			// A date of zero or below, or a negative time, falls back to the NumberHelper
			// defaults, with the time rounded down.
			if (IndicatorCalculator.RandomDateValue <= 0 || IndicatorCalculator.RandomTimeValue < 0)
			{
				IndicatorCalculator.RandomDateValue = NumberHelper.GetErrorCode();
				IndicatorCalculator.RandomTimeValue = Math.Floor(NumberHelper.ReadDefaultValue());
			}
			IndicatorCalculator.CurrentDay = IndicatorCalculator.RandomDateValue;
			IndicatorCalculator.ErrorCount = IndicatorCalculator.RandomDateValue;
			// The cast truncates, so a time of 93000.7 gives 93000.
			IndicatorCalculator.MaxTimeOfDay = (int) IndicatorCalculator.RandomTimeValue;
			// Clearing first keeps a repeated entry from adding duplicate product ids.
			IndicatorCalculator.ActiveProductIds.Clear();
			{
				string varSelectStr, configFile, account;
				for (int i = 0; i < 3; i ++)
				{
					// Sections are named "0", "1" and "2". A product stays in use unless Use is
					// exactly "False"; a missing value counts as in use.
					varSelectStr = FileUtil.ReadIniValue(IndicatorCalculator.RandomSetIniFile, i.ToString(), "Use");
					bool varUse = true;
					if (!string.IsNullOrEmpty(varSelectStr) && varSelectStr.Equals("False"))
					{
						varUse = false;
					}
					if (varUse)
					{
						// The account name depends on the section index, not on list position, so
						// disabling section 1 leaves ranA and ranC.
						if (i == 0)
						{
							account = "ranA";
						}else if (i == 1)
						{
							account = "ranB";
						}else
						{
							account = "ranC";
						}
						// add
						IndicatorCalculator.ActiveProductIds.Add(account);
				
						// initialize
						TreatVars.initializeVars(account);
						
						// assign
						TreatVars.assignVars(account, i, true);
						// No instrument query fills randomProducts.ini: a missing MinMove/Multiple
						// gets the offline chart's defaults (tick 1, multiplier 10), kept for review.
						if (IndicatorCalculator.UnitSize[account] <= 0)
						{
							IndicatorCalculator.UnitSize[account] = 1;
							// The default is also written to ExpiredInfoPath so the next start
							// reads it back.
							FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, account, "MinMove", "1");
						}
						if (IndicatorCalculator.ContractMultiplier[account] <= 0)
						{
							IndicatorCalculator.ContractMultiplier[account] = 10;
							FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, account, "Multiple", "10");
						}
					}
				}
				// All three slots are blanked so a disabled product leaves no stale code behind.
				for (int i = 0; i < 3; i ++)
				{
					IndicatorCalculator.InstrumentCodes[i]= string.Empty;
					IndicatorCalculator.ContractNames[i] = string.Empty;
				}
				string inputAccount, investorID;
				int[] indsVars;
				string indStr;
				string indVarStr = "";
				int count = IndicatorCalculator.ActiveProductIds.Count;
				// Here i is the position in ActiveProductIds, so with ranB disabled, ranC fills
				// slot 1. The code and the name are both the account string.
				for (int i = 0; i < count; i ++)
				{
					inputAccount = IndicatorCalculator.ActiveProductIds[i];
					investorID = inputAccount;
					IndicatorCalculator.InstrumentCodes[i] = inputAccount;
					IndicatorCalculator.ContractNames[i] = investorID;
					// Adding or overwriting keeps exactly one entry per account name.
					if (!IndicatorCalculator.ContractCodes.ContainsKey(inputAccount))
					{
						IndicatorCalculator.ContractCodes.Add(inputAccount, investorID);
					}
					else
					{
						IndicatorCalculator.ContractCodes[inputAccount] = investorID;
					}
					
					indsVars = new int[20];
					for (int j = 0; j < indsVars.Length; j ++)
					{
						indsVars[j] = 0;
					}
	                IndicatorCalculator.FillIntArray(i, indsVars, 20);
	                
					// Integer division by 60 drops the remainder: 3599 gives 59, and 59 gives 0,
					// which the next check raises to 1.
					IndicatorCalculator.DayBarCounts[inputAccount] = IndicatorCalculator.CalcDaySlots(i, IndicatorCalculator.ContractYear[inputAccount], IndicatorCalculator.BatchCounts[inputAccount], IndicatorCalculator.TradeSessions[inputAccount].wkBegin, IndicatorCalculator.TradeSessions[inputAccount].wkEnd, IndicatorCalculator.BarPeriods[inputAccount].ToCharArray()) / 60;
					
					if (IndicatorCalculator.DayBarCounts[inputAccount] < 1)
					{
						IndicatorCalculator.DayBarCounts[inputAccount] = 1;
					}
					// The period string gets a trailing NUL character before it is converted to a
					// char array.
					IndicatorCalculator.F058(i, (IndicatorCalculator.BarPeriods[inputAccount] + "\0").ToCharArray(), IndicatorCalculator.BarSizes[inputAccount], IndicatorCalculator.BarCounts[inputAccount], IndicatorCalculator.ContractYear[inputAccount], IndicatorCalculator.BatchCounts[inputAccount]);

					IndicatorCalculator.InitInstrumentSlot(i, -1, -1, -1);
					
					// The panel top offset is 19 without an indicator type and 32 with one.
					if (String.IsNullOrEmpty(IndicatorCalculator.IndicatorTypes[inputAccount]))
					{
						IndicatorCalculator.PanelTop[inputAccount] = 19;
					}
					else
					{
						IndicatorCalculator.PanelTop[inputAccount] = 32;
					}
					IndicatorCalculator.UpperLimitPrice[inputAccount] = NumberHelper.Multiply(2.0, IndicatorCalculator.ReturnValues[inputAccount]);
					// With ReturnValues 100, the lower limit starts from 40 before it is rounded
					// to UnitSize.
					IndicatorCalculator.LowerLimitPrice[inputAccount] = NumberHelper.RoundToMultiple(0.4 * IndicatorCalculator.ReturnValues[inputAccount], IndicatorCalculator.UnitSize[inputAccount]);
					int length = Const.indsStrs.Length;
					// Entries from index 4 onward are keyed by their first space-separated word in
					// lower case, so "MACD 12 26" becomes "macd". The max starts at -1000000 and
					// the min at 1000000, so the first real value replaces both.
					for (int j = 4; j < length; j ++)
					{
						indStr = Const.indsStrs[j];
						indVarStr = indStr.Split(' ')[0].ToLower();
						IndicatorCalculator.MaxIndicatorValues[inputAccount][indVarStr] = -1000000.0;
						IndicatorCalculator.MinIndicatorValues[inputAccount][indVarStr] = 1000000.0;
					}
					// The bar counters start over, as InitializeInstrument sets them on the live path, so
					// a restart with a changed period reads its new bars through fresh indexes.
					IndicatorCalculator.VisibleStart[inputAccount] = -1;
					IndicatorCalculator.VisibleEnd[inputAccount] = -1;
					IndicatorCalculator.AttemptCounts[inputAccount] = -1;
					IndicatorCalculator.AutoQuotaEnabled[inputAccount] = true;
					// The product in slot 0 becomes FirstInstrumentCode.
					if(i == 0)
					{
						IndicatorCalculator.FirstInstrumentCode = inputAccount;
					}
					
					// Bars and segments are created before the saved order and position info is
					// loaded for the same account.
					IndicatorCalculator.CreateBars(i, investorID, inputAccount);
					IndicatorCalculator.CreateSegs(investorID, inputAccount);
					IndicatorCalculator.LoadOrderInfo(investorID, true);
					IndicatorCalculator.LoadPositionInfo(investorID, inputAccount, true);
					
					// Each account has its own trade file, for example ranA_Trade.ini in the
					// virtual folder.
					configFile = IndicatorCalculator.LongRecordDirectory + investorID + "_Trade.ini";

					double dddd = 0.0;
					string profit = FileUtil.ReadIniValue(configFile, "Profit", "NetProfit");
					try
					{
						// NetProfit is rounded to two decimals; a missing or bad value leaves 0.0
						// in HalfLifeValues.
						dddd = NumberHelper.RoundDouble(double.Parse(profit), 2);
					}
					catch (Exception ex)
					{
						
					}
					IndicatorCalculator.HalfLifeValues[inputAccount] = dddd;
				}

	            FormChart.endTime = 240000;
				
				// The timer starts only after every product is built; the main window opens only
				// while the login form is active.
				blinkTimer.Start();
                if (IndicatorCalculator.IsLoginFormActive)
				{
					EnterMainWindow();
				}
			}
		}
		#endregion
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		private void OnPollTimerTick(object a, EventArgs b)
		{
			if (IndicatorCalculator.IsLocked)
			{
				// Each tick where RecordCount has grown only stores the new count and returns, so
				// finishing waits for a tick with no growth.
				if (IndicatorCalculator.RecordCount > connectAttempts)
				{
					connectAttempts = IndicatorCalculator.RecordCount;
					return;
				}
				SetRefreshTimer(false);

                if (!IndicatorCalculator.IsChartFormActive)
                {
                    SetProgress(0);
                }


				// IsLocked is cleared so the later steps run once per query.
				IndicatorCalculator.IsReviewed = true;
				IndicatorCalculator.IsLocked = false;
				IndicatorCalculator.LogOrder("查询合约完毕，已查询到" + IndicatorCalculator.RecordCount.ToString() + "个合约");
				IndicatorCalculator.IsConnected = true;
				IndicatorCalculator.LoadProfitFromConfig();
				if (IndicatorCalculator.IsChartFormActive)
				{
					FormLogin.invoker.Invoke(FormChart.updateFormChartTextCallback);
				}
				// The current day is saved as LastLoginTradingDay before expired records are
				// cleaned up.
				FileUtil.WriteIniValue(IndicatorCalculator.AccountFile, "Account", "LastLoginTradingDay", IndicatorCalculator.CurrentDay.ToString());
				IndicatorCalculator.CleanupExpiredRecords();
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
		private void SetPollInterval(int v)
		{
			// This changes the period of blinkTimer, the same timer that EnterSimulatedMarket
			// starts.
			blinkTimer.Interval = v;
		}
    }
}
