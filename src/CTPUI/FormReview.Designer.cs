#pragma warning disable 109

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CTPUI
{
partial class FormReview
{
	private void LayoutReviewPanels()
	{
		int panelCount = TechnicalIndicators.IndicatorCalculator.ExcludedCodes.Count;
		int screenHeight = TechnicalIndicators.IndicatorCalculator.ScreenHeight - colorTop - titleTop;
		int rows;
		int cols;

		rows = 1;
		if (panelCount > 4 || panelCount == 3)
			rows = 3;
		else if (panelCount > 1)
			rows = 2;

		chartHeight = screenHeight / rows - emptyRow - fixWidth;
		panels[0].Height = chartHeight;

		int screenWidth = this.Width - leftTitle;
		cols = 1;
		if (panelCount <= 3)
			cols = 1;
		else if (panelCount <= 6)
			cols = 2;
		else
			cols = 3;

		PlotWidth = screenWidth / cols - deltaWidth;
		panels[0].Width = PlotWidth;
		valueLabels[0].Width = PlotWidth;
		chartWidth = PlotWidth - FormChart.leftMargin - FormChart.rightMargin;
		visibleBarCount = (chartWidth - chartWidth % barSpacing) / barSpacing;
		if (visibleBarCount < 2) visibleBarCount = 2;

		for (int i = 1; i < panelCount; i++)
		{
			int dx = 0; // the width difference of different columns
			int dy = 0; // the height difference of different rows
			if (panelCount > 6)
			{
				if (i == 1 || i == 4 || i == 7)
					dx = screenWidth / cols;
				else if (i == 2 || i == 5 || i == 8)
					dx = 2 * screenWidth / cols;

				if (i >= 3 && i <= 5)
					dy = screenHeight / rows;
				else if (i >= 6 && i <= 8)
					dy = 2 * screenHeight / rows;
			}
			else if (panelCount > 3 && panelCount <= 6)
			{
				if (i == 1 || i == 3 || i == 5)
					dx = screenWidth / cols;

				if (i == 2 || i == 3)
					dy = screenHeight / rows;
				else if (i == 4 || i == 5)
					dy = 2 * screenHeight / rows;
			}
			else if (panelCount <= 3)
			{
				dy = i * screenHeight / rows;
			}
			panels[i] = new PictureBox();
			((System.ComponentModel.ISupportInitialize)(panels[i])).BeginInit();
			panels[i].Size = panels[0].Size;
			panels[i].Location = new System.Drawing.Point(panels[0].Location.X + dx, panels[0].Location.Y + dy);
			panels[i].TabStop = false;
			panels[i].MouseDown += new System.Windows.Forms.MouseEventHandler(OnChartMouseDown);
			panels[i].MouseUp += new System.Windows.Forms.MouseEventHandler(OnChartMouseUp);
			panels[i].MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(OnClearDealsClick);
			this.Controls.Add(panels[i]);
			((System.ComponentModel.ISupportInitialize)(panels[i])).EndInit();

			summaryLabels[i] = new Label();
			summaryLabels[i].Size = summaryLabels[0].Size;
			summaryLabels[i].Location = new System.Drawing.Point(summaryLabels[0].Location.X + dx, summaryLabels[0].Location.Y + dy);
			summaryLabels[i].Text = summaryLabels[0].Text;
			summaryLabels[i].ForeColor = summaryLabels[0].ForeColor;
			this.Controls.Add(summaryLabels[i]);

			showInss[i] = new Label();
			showInss[i].AutoSize = true;
			showInss[i].Text = string.Empty;
			showInss[i].Font = showInss[0].Font;
			showInss[i].Size = showInss[0].Size;
			showInss[i].Location = new System.Drawing.Point(showInss[0].Location.X + dx, showInss[0].Location.Y + dy);
			showInss[i].ForeColor = showInss[0].ForeColor;
			this.Controls.Add(showInss[i]);

			showDates[i] = new Label();
			showDates[i].AutoSize = true;
			showDates[i].Text = string.Empty;
			showDates[i].Size = showDates[0].Size;
			showDates[i].Location = new System.Drawing.Point(showDates[0].Location.X + dx, showDates[0].Location.Y + dy);
			showDates[i].ForeColor = showDates[0].ForeColor;
			this.Controls.Add(showDates[i]);

			showTimes[i] = new Label();
			showTimes[i].AutoSize = true;
			showTimes[i].Text = string.Empty;
			showTimes[i].Size = showTimes[0].Size;
			showTimes[i].Location = new System.Drawing.Point(showTimes[0].Location.X + dx, showTimes[0].Location.Y + dy);
			showTimes[i].ForeColor = showTimes[0].ForeColor;
			this.Controls.Add(showTimes[i]);

			showCosts[i] = new Label();
			showCosts[i].AutoSize = true;
			showCosts[i].Text = string.Empty;
			showCosts[i].Size = showCosts[0].Size;
			showCosts[i].Location = new System.Drawing.Point(showCosts[0].Location.X + dx, showCosts[0].Location.Y + dy);
			showCosts[i].ForeColor = showCosts[0].ForeColor;
			this.Controls.Add(showCosts[i]);

			showVols[i] = new Label();
			showVols[i].AutoSize = true;
			showVols[i].Text = string.Empty;
			showVols[i].Size = showVols[0].Size;
			showVols[i].Location = new System.Drawing.Point(showVols[0].Location.X + dx, showVols[0].Location.Y + dy);
			showVols[i].ForeColor = showVols[0].ForeColor;
			this.Controls.Add(showVols[i]);

			showFloats[i] = new Label();
			showFloats[i].AutoSize = true;
			showFloats[i].Text = string.Empty;
			showFloats[i].Size = showFloats[0].Size;
			showFloats[i].Location = new System.Drawing.Point(showFloats[0].Location.X + dx, showFloats[0].Location.Y + dy);
			showFloats[i].ForeColor = showFloats[0].ForeColor;
			this.Controls.Add(showFloats[i]);

			unitLabels[i] = new Label();
			unitLabels[i].Size = unitLabels[0].Size;
			unitLabels[i].Location = new System.Drawing.Point(unitLabels[0].Location.X + dx, unitLabels[0].Location.Y + dy);
			unitLabels[i].Text = unitLabels[0].Text;
			unitLabels[i].ForeColor = unitLabels[0].ForeColor;
			this.Controls.Add(unitLabels[i]);

			quantityInputs[i] = new NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(quantityInputs[i])).BeginInit();
			quantityInputs[i].Size = quantityInputs[0].Size;
			quantityInputs[i].Location = new System.Drawing.Point(quantityInputs[0].Location.X + dx, quantityInputs[0].Location.Y + dy);
			quantityInputs[i].BackColor = quantityInputs[0].BackColor;
			quantityInputs[i].BorderStyle = quantityInputs[0].BorderStyle;
			quantityInputs[i].ForeColor = quantityInputs[0].ForeColor;
			quantityInputs[i].Maximum = quantityInputs[0].Maximum;
			quantityInputs[i].TextAlign = quantityInputs[0].TextAlign;
			quantityInputs[i].Value = new decimal(new int[] { 1, 0, 0, 0 });
			this.Controls.Add(quantityInputs[i]);
			((System.ComponentModel.ISupportInitialize)(quantityInputs[i])).EndInit();

			coverButtons[i] = new Button();
			coverButtons[i].Size = coverButtons[0].Size;
			coverButtons[i].Location = new System.Drawing.Point(coverButtons[0].Location.X + dx, coverButtons[0].Location.Y + dy);
			coverButtons[i].Text = coverButtons[0].Text;
			coverButtons[i].BackColor = coverButtons[0].BackColor;
			coverButtons[i].FlatStyle = coverButtons[0].FlatStyle;
			coverButtons[i].UseVisualStyleBackColor = true;
			coverButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(HandleCoverClick);
			this.Controls.Add(coverButtons[i]);

			clearButtons[i] = new Button();
			clearButtons[i].Size = clearButtons[0].Size;
			clearButtons[i].Location = new System.Drawing.Point(clearButtons[0].Location.X + dx, clearButtons[0].Location.Y + dy);
			clearButtons[i].Text = clearButtons[0].Text;
			clearButtons[i].ForeColor = clearButtons[0].ForeColor;
			clearButtons[i].BackColor = clearButtons[0].BackColor;
			clearButtons[i].FlatStyle = clearButtons[0].FlatStyle;
			clearButtons[i].UseVisualStyleBackColor = true;
			clearButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(HandleSellClick);
			this.Controls.Add(clearButtons[i]);

			addButtons[i] = new Button();
			addButtons[i].Size = addButtons[0].Size;
			addButtons[i].Location = new System.Drawing.Point(addButtons[0].Location.X + dx, addButtons[0].Location.Y + dy);
			addButtons[i].Text = addButtons[0].Text;
			addButtons[i].ForeColor = addButtons[0].ForeColor;
			addButtons[i].UseVisualStyleBackColor = true;
			addButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(HandleBuyClick);
			this.Controls.Add(addButtons[i]);

			removeButtons[i] = new Button();
			removeButtons[i].Size = removeButtons[0].Size;
			removeButtons[i].Location = new System.Drawing.Point(removeButtons[0].Location.X + dx, removeButtons[0].Location.Y + dy);
			removeButtons[i].Text = removeButtons[0].Text;
			removeButtons[i].ForeColor = removeButtons[0].ForeColor;
			removeButtons[i].UseVisualStyleBackColor = true;
			removeButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(HandleShortClick);
			this.Controls.Add(removeButtons[i]);

			clearButtons3[i] = new Button();
			clearButtons3[i].Size = clearButtons3[0].Size;
			clearButtons3[i].Location = new System.Drawing.Point(clearButtons3[0].Location.X + dx, clearButtons3[0].Location.Y + dy);
			clearButtons3[i].Text = clearButtons3[0].Text;
			clearButtons3[i].ForeColor = clearButtons3[0].ForeColor;
			clearButtons3[i].UseVisualStyleBackColor = true;
			clearButtons3[i].MouseClick += new System.Windows.Forms.MouseEventHandler(HandleClearClick);
			this.Controls.Add(clearButtons3[i]);

			moveDownButtons[i] = new Button();
			moveDownButtons[i].Size = moveDownButtons[0].Size;
			moveDownButtons[i].Location = new System.Drawing.Point(moveDownButtons[0].Location.X + dx, moveDownButtons[0].Location.Y + dy);
			moveDownButtons[i].Text = moveDownButtons[0].Text;
			moveDownButtons[i].ForeColor = moveDownButtons[0].ForeColor;
			moveDownButtons[i].UseVisualStyleBackColor = true;
			moveDownButtons[i].MouseClick += new System.Windows.Forms.MouseEventHandler(HandleResetClick);
			this.Controls.Add(moveDownButtons[i]);

			clearButtons2[i] = new Button();
			clearButtons2[i].Size = clearButtons2[0].Size;
			clearButtons2[i].Location = new System.Drawing.Point(clearButtons2[0].Location.X + dx, clearButtons2[0].Location.Y + dy);
			clearButtons2[i].Text = clearButtons2[0].Text;
			clearButtons2[i].ForeColor = clearButtons2[0].ForeColor;
			clearButtons2[i].UseVisualStyleBackColor = true;
			clearButtons2[i].MouseClick += new System.Windows.Forms.MouseEventHandler(HandleFinishClick);
			this.Controls.Add(clearButtons2[i]);

			valueLabels[i] = new Label();
			valueLabels[i].Size = valueLabels[0].Size;
			valueLabels[i].Location = new System.Drawing.Point(valueLabels[0].Location.X + dx, valueLabels[0].Location.Y + dy);
			valueLabels[i].BackColor = valueLabels[0].BackColor;
			valueLabels[i].ForeColor = valueLabels[0].ForeColor;
			this.Controls.Add(valueLabels[i]);
		}

		int ib = 0;
		foreach (string ins in TechnicalIndicators.IndicatorCalculator.ExcludedCodes)
		{
			instrumentIds[ib] = ins;
			showInss[ib].Text = ins;
			string insID = App.Config.FileUtil.ResolveAlias(ins);
			bool isRandom = insID.Contains("ran");
			string section = TechnicalIndicators.IndicatorCalculator.ProductInfoFile;
			if (isRandom) section = TechnicalIndicators.IndicatorCalculator.RandomSetIniFile;
			for (int ips = 0; ips < 3; ips++)
			{
				string productID;
				if (isRandom)
				{
					if (ips == 0)
						productID = "ranA";
					else if (ips == 1)
						productID = "ranB";
					else
						productID = "ranC";
				}
				else
				{
					productID = App.Config.FileUtil.ReadIniValue(section, ips.ToString(), "ProductID");
				}

				if (productID.Equals(insID))
				{
					string sLot = App.Config.FileUtil.ReadIniValue(section, ips.ToString(), "Lot");
					if (string.IsNullOrEmpty(sLot))
						break;
					try
					{
						quantityInputs[ib].Value = int.Parse(sLot);
						break;
					}
					catch
					{
						break;
					}
				}
			}
			if (!firstVisibleIndex.ContainsKey(ins))
				firstVisibleIndex.Add(ins, 0);
			else firstVisibleIndex[ins] = 0;

			if (!currentIndex.ContainsKey(ins))
				currentIndex.Add(ins, 0);
			else currentIndex[ins] = 0;

			if (!highPrice.ContainsKey(ins))
				highPrice.Add(ins, 0);
			else highPrice[ins] = 0;

			if (!lowByInd.ContainsKey(ins))
				lowByInd.Add(ins, 1_000_000);
			else lowByInd[ins] = 1_000_000;


			if (!highByInd.ContainsKey(ins))
				highByInd.Add(ins, 1);
			else highByInd[ins] = 1;

			if (!selectedBarIndex.ContainsKey(ins))
				selectedBarIndex.Add(ins, -1);
			else selectedBarIndex[ins] = -1;

			if (!crossPrices.ContainsKey(ins))
				crossPrices.Add(ins, 0);
			else crossPrices[ins] = 0;

			
			if (!bars.ContainsKey(ins))
				bars.Add(ins, new List<ReviewBar>());
			else bars[ins].Clear();

			if (!barsN.ContainsKey(ins))
				barsN.Add(ins, 0);
			else barsN[ins] = 0;

			if (!clearPending.ContainsKey(ins))
				clearPending.Add(ins, false);
			else clearPending[ins] = false;

			if (!TechnicalIndicators.IndicatorCalculator.IndicatorTypes.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.IndicatorTypes.Add(insID, "");
			if (!TechnicalIndicators.IndicatorCalculator.MaPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.MaPeriods.Add(insID, new int[] { 5, 10, 30, 0, 0 });
			if (!TechnicalIndicators.IndicatorCalculator.EmaPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.EmaPeriods.Add(insID, new int[] { 5, 10, 30, 0, 0 });
			if (!TechnicalIndicators.IndicatorCalculator.BollPeriod.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.BollPeriod.Add(insID, 26);
			if (!TechnicalIndicators.IndicatorCalculator.BollWidth.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.BollWidth.Add(insID, 2);
			if (!TechnicalIndicators.IndicatorCalculator.BbiBollPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.BbiBollPeriods.Add(insID, new int[] { 3, 6, 12, 24 });
			if (!TechnicalIndicators.IndicatorCalculator.BbibollPeriod.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.BbibollPeriod.Add(insID, 11);
			if (!TechnicalIndicators.IndicatorCalculator.BbibollWidth.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.BbibollWidth.Add(insID, 6);
			if (!TechnicalIndicators.IndicatorCalculator.EnePeriod.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.EnePeriod.Add(insID, 26);
			if (!TechnicalIndicators.IndicatorCalculator.BucketRanges.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.BucketRanges.Add(insID, new int[] { 3, 6 });
			if (!TechnicalIndicators.IndicatorCalculator.BbiPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.BbiPeriods.Add(insID, new int[] { 3, 6, 12, 24 });

			if (!TechnicalIndicators.IndicatorCalculator.IndicatorNames.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.IndicatorNames.Add(insID, new List<string>());
			if (!TechnicalIndicators.IndicatorCalculator.IndicatorCounts.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.IndicatorCounts.Add(insID, 0);
			if (!TechnicalIndicators.IndicatorCalculator.KdjParams.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.KdjParams.Add(insID, new int[] { 9, 3, 3 });
			if (!TechnicalIndicators.IndicatorCalculator.CrossCounts.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.CrossCounts.Add(insID, 26);
			if (!TechnicalIndicators.IndicatorCalculator.CycleRanges.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.CycleRanges.Add(insID, new int[] { 12, 26, 9 });
			if (!TechnicalIndicators.IndicatorCalculator.DmaPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.DmaPeriods.Add(insID, new int[] { 10, 50, 6 });
			if (!TechnicalIndicators.IndicatorCalculator.ArbrPeriod.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.ArbrPeriod.Add(insID, 26);
			if (!TechnicalIndicators.IndicatorCalculator.PsyPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.PsyPeriods.Add(insID, new int[] { 12, 6 });

			if (!TechnicalIndicators.IndicatorCalculator.WrPeriod.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.WrPeriod.Add(insID, 14);
			if (!TechnicalIndicators.IndicatorCalculator.DipCounts.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.DipCounts.Add(insID, 24);
			if (!TechnicalIndicators.IndicatorCalculator.AtrPeriod.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.AtrPeriod.Add(insID, 26);
			if (!TechnicalIndicators.IndicatorCalculator.DmiPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.DmiPeriods.Add(insID, new int[] { 14, 6 });
			if (!TechnicalIndicators.IndicatorCalculator.CciPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.CciPeriods.Add(insID, 14);

			if (!TechnicalIndicators.IndicatorCalculator.RocPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.RocPeriods.Add(insID, 12);
			if (!TechnicalIndicators.IndicatorCalculator.RsiPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.RsiPeriods.Add(insID, new int[] { 7, 14, 0 });
			if (!TechnicalIndicators.IndicatorCalculator.BiasPeriods.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.BiasPeriods.Add(insID, new int[] { 6, 12, 24 });

			if (!TopOffsets.ContainsKey(ins))
				TopOffsets.Add(ins, 0);
			else TopOffsets[ins] = 0;

			if (!RowHeights.ContainsKey(ins))
				RowHeights.Add(ins, 0);
			else RowHeights[ins] = 0;

			if (!IndicatorScales.ContainsKey(ins))
				IndicatorScales.Add(ins, new Dictionary<string, double>());

			if (!indicatorLow.ContainsKey(ins))
				indicatorLow.Add(ins, new Dictionary<string, double>());

			if (!IndicatorFormats.ContainsKey(ins))
				IndicatorFormats.Add(ins, new Dictionary<string, double>());
			else IndicatorFormats[ins].Clear();


			if (!TechnicalIndicators.IndicatorCalculator.PanelTop.ContainsKey(insID))
				TechnicalIndicators.IndicatorCalculator.PanelTop.Add(insID, 19);

			string iFile;
			if (isRandom)
				iFile = TechnicalIndicators.IndicatorCalculator.IniDir + "randomProducts.ini";
			else iFile = TechnicalIndicators.IndicatorCalculator.IniDir + "Products.ini";

			string sMainInds = App.Config.FileUtil.ReadIniValue(iFile, insID, "BarsMainInd");
			if (sMainInds != null)
				TechnicalIndicators.IndicatorCalculator.IndicatorTypes[insID] = sMainInds;

			if (!string.IsNullOrEmpty(TechnicalIndicators.IndicatorCalculator.IndicatorTypes[insID]))
				TechnicalIndicators.IndicatorCalculator.PanelTop[insID] = 32;

			for (int i = 0; i < 5; i++)
			{
				try
				{
					TechnicalIndicators.IndicatorCalculator.MaPeriods[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "MA" + i.ToString()));
				}
				catch { }

				try
				{
					TechnicalIndicators.IndicatorCalculator.EmaPeriods[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "EMA" + i.ToString()));
				}
				catch { }

			}
			for (int i = 0; i < 4; i++)
			{
				try
				{
					TechnicalIndicators.IndicatorCalculator.BbiBollPeriods[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "BbibollN" + i.ToString()));
				}
				catch { }
				try
				{
					TechnicalIndicators.IndicatorCalculator.BbiPeriods[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "BbiParam" + i.ToString()));
				}
				catch { }
			}

			for (int i = 0; i < 3; i++)
			{
				try
				{
					TechnicalIndicators.IndicatorCalculator.KdjParams[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "KdjParam" + i.ToString()));
				}
				catch { }

				try
				{
					TechnicalIndicators.IndicatorCalculator.CycleRanges[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "MacdParam" + i.ToString()));
				}
				catch { }

				try
				{
					TechnicalIndicators.IndicatorCalculator.DmaPeriods[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "DmaParam" + i.ToString()));
				}
				catch { }

				try
				{
					TechnicalIndicators.IndicatorCalculator.RsiPeriods[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "Rsi" + i.ToString()));
				}
				catch { }

				try
				{
					TechnicalIndicators.IndicatorCalculator.BiasPeriods[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "Bias" + i.ToString()));
				}
				catch { }
			}

			for (int i = 0; i < 2; i++)
			{
				try
				{
					TechnicalIndicators.IndicatorCalculator.BucketRanges[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "EneParam" + i.ToString()));
				}
				catch { }

				try
				{
					TechnicalIndicators.IndicatorCalculator.PsyPeriods[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "PsyParam" + i.ToString()));
				}
				catch { }

				try
				{
					TechnicalIndicators.IndicatorCalculator.DmiPeriods[insID][i] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "DmiParam" + i.ToString()));
				}
				catch { }
			}

			try
			{
				TechnicalIndicators.IndicatorCalculator.BollPeriod[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "BollN"));
			}
			catch { }
			try
			{
				TechnicalIndicators.IndicatorCalculator.BollWidth[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "BollQ"));
			}
			catch { }

			try
			{
				TechnicalIndicators.IndicatorCalculator.BbibollPeriod[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "BbibollM"));
			}
			catch { }

			try
			{
				TechnicalIndicators.IndicatorCalculator.BbibollWidth[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "BbibollQ"));
			}
			catch { }

			try
			{
				TechnicalIndicators.IndicatorCalculator.EnePeriod[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "EneN"));
			}
			catch { }
			try
			{
				TechnicalIndicators.IndicatorCalculator.CrossCounts[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "CrN"));
			}
			catch { }


			if (TechnicalIndicators.IndicatorCalculator.IndicatorNames[insID].Count > 0)
			{
				TechnicalIndicators.IndicatorCalculator.IndicatorNames[insID].Clear();
				TechnicalIndicators.IndicatorCalculator.IndicatorCounts[insID] = 0;

			}
			for (int i = 0; i < 3; i++)
			{
				string sInd = App.Config.FileUtil.ReadIniValue(iFile, insID, "BarsInd" + i.ToString());
				if (!string.IsNullOrEmpty(sInd))
				{
					TechnicalIndicators.IndicatorCalculator.IndicatorNames[insID].Add(sInd);
					TechnicalIndicators.IndicatorCalculator.IndicatorCounts[insID] = TechnicalIndicators.IndicatorCalculator.IndicatorCounts[insID] + 1;
				}
			}

			try
			{
				TechnicalIndicators.IndicatorCalculator.ArbrPeriod[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "ArbrN"));
			}
			catch { }
			try
			{
				TechnicalIndicators.IndicatorCalculator.WrPeriod[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "WrN"));
			}
			catch { }
			try
			{
				TechnicalIndicators.IndicatorCalculator.DipCounts[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "VrN"));
			}
			catch { }
			try
			{
				TechnicalIndicators.IndicatorCalculator.AtrPeriod[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "AtrN"));
			}
			catch { }
			try
			{
				TechnicalIndicators.IndicatorCalculator.CciPeriods[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "CciN"));
			}
			catch { }

			try
			{
				TechnicalIndicators.IndicatorCalculator.RocPeriods[insID] = int.Parse(App.Config.FileUtil.ReadIniValue(iFile, insID, "RocN"));
			}
			catch { }

			if (IndicatorScales[ins].Count > 0)
				IndicatorScales[ins].Clear();
			if (indicatorLow[ins].Count > 0)
				indicatorLow[ins].Clear();

			for (int i = 4, n = Const.indsStrs.Length; i < n; i++)
			{
				string id = Const.indsStrs[i].Split(' ')[0].ToLower();
				IndicatorScales[ins].Add(id, -1_000_000d);
				indicatorLow[ins].Add(id, 1_000_000d);
			}
			if (ib == 0)
			{
				selectedId = ins;
				idLabel.Text = selectedId;
			}
			divideBarsPanel(ib);
			LoadSymbolData(ins);

			ib += 1;
		}
		currentDateTime = new DateAndTime();
		ib = 0;
		foreach (string ins in instrumentIds)
		{
			if (!string.IsNullOrEmpty(ins) && barsN[ins] > 0)
			{
				DateAndTime ct = bars[ins][0].dateTime;
				if (IsAtOrAfter(ct, currentDateTime))
				{
					currentDateTime = ct;
				}
			}
		}

		if (currentDateTime.date <= 0)
		{
			MessageBox.Show("当前所有合约都没有K线记录，无法复盘");
			return;
		}
		cursorTimeLabel.Text = currentDateTime.date.ToString() + " " + timeString(currentDateTime.time);

		ib = 0;
		foreach (string ins in instrumentIds)
		{
			if (!string.IsNullOrEmpty(ins))
			{
				bool found = false;
				for (int i = 0; i < barsN[ins]; i++)
				{
					DateAndTime edt = bars[ins][i].dateTime;
					if (IsAtOrAfter(edt, currentDateTime))
					{
						currentIndex[ins] = i;
						found = true;
						break;
					}
				}
				if (!found && barsN[ins] > 0) // bars date is earlier than it date
				{
					currentIndex[ins] = barsN[ins] - 1;
				}

				firstVisibleIndex[ins] = currentIndex[ins] - visibleBarCount + 1;
				if (firstVisibleIndex[ins] < 0)
					firstVisibleIndex[ins] = 0;

				if (ib == 0)
				{
					if (chartWidth - (currentIndex[ins] - firstVisibleIndex[ins] + 1) * barSpacing >= loadingLabel.Width + 20)
						SetLoadingVisible(true);
					else
						SetLoadingVisible(false);
				}

				reloadChart(ib);
				ShowInstrumentSummary(ins);
			}
			ib += 1;
		}

		BuildPortfolioBars();
		ShowPrimarySummary();
	}
}
}
