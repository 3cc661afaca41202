/*
 * Builds a dialog for editing one indicator's numeric parameters and line colours for one
 * instrument. On save it writes them into IndicatorCalculator's shared tables and two ini files,
 * then recomputes the affected bars. The constructor turns each designer template control (one
 * label, text box and colour swatch) into a column, cloning it once per parameter or colour and
 * stacking the copies downward by a fixed step; a 37-swatch palette goes beneath them. Two indices
 * link the swatch sets: showColorIdxTmp is the indicator colour being edited, and showColorIdx is
 * the palette swatch with a border. Saving leaves the form open; closing clears
 * IndicatorCalculator.EditIndicatorForm.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using App.Config;
using Common;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormEditInd : Form
    {
        /// <summary>
        /// Shared by every instance and assigned from outside this class. Save in review mode calls
        /// its Invoke to run FormReview.refreshPanelCallback on the thread that owns this label, so
        /// it must be set before such a save reaches a refresh.
        /// </summary>
        public static Label invoker;
        /// <summary>
        /// Size of the palette array. The constructor's border search and both click handlers loop
        /// to the literal 37 rather than reading this field, so the two must change together.
        /// </summary>
        private int pickColorCount = 37;
        /// <summary>
        /// insID is the key into every per-instrument dictionary and the ini section name for
        /// parameters. Ind is matched case-sensitively against literal names in saveBtn_Click and
        /// defaultBtn_Click; a name no branch knows saves nothing and resets nothing.
        /// </summary>
        private string insID, Ind;
        /// <summary>
        /// One label is built per name and one text box per value. The two lengths are counted
        /// separately and are not checked against each other. Save reads text boxes by fixed index
        /// for each indicator, so paramValues must have at least as many entries as that branch
        /// reads, for example six for "bbiboll".
        /// </summary>
        private string[] paramNames;
        private double[] paramValues;
        private string[] colorNames;
        /// <summary>
        /// The constructor stores the caller's array reference, so palette clicks write straight
        /// into the caller's array. After defaultBtn_Click replaces it with a new array, edits no
        /// longer reach the caller's copy. Save reads colours by fixed index, so the array must be
        /// at least as long as the branch expects.
        /// </summary>
        private Color[] colorValues;
        private string tipText;
        /// <summary>
        /// When true, save recomputes FormReview's bar data and returns early. When false, it
        /// recomputes the live IndicatorCalculator.BarSeries.
        /// </summary>
        private bool review;

        /// <summary>
        /// Derived from the palette colours in the constructor. setPicBorder checks membership here
        /// and draws a grey frame on these colours and a white frame on all others, so the frame
        /// stays visible against the swatch.
        /// </summary>
        private List<Color> brightColors;

        /// <summary>
        /// Each count is 0 when its source array is null. The counts fix the lengths of the control
        /// arrays below and bound the constructor loops. colorCount also decides whether the click
        /// handlers touch the indicator's own swatches.
        /// </summary>
        private int paramCount, colorCount, itemCount, colorNameCount;
        /// <summary>
        /// In each control array, element 0 is the designer's template control and the remaining
        /// elements are created in the constructor. Index i of a text box array lines up with index
        /// i of paramValues, and index i of colorPicBox1 lines up with colorValues[i].
        /// </summary>
        private Label[] paramNameLabelArray, colorNameLabelArray;
        private TextBox[] paramTextBoxArray;
        private PictureBox[] colorPicBox1, colorPicBox2;
        /// <summary>
        /// showColorIdx indexes the palette array colorPicBox2 (0 to 36). showColorIdxTmp indexes
        /// the indicator's own swatches colorPicBox1 and is the colour a palette click overwrites.
        /// Both start at 0.
        /// </summary>
        private int showColorIdx, showColorIdxTmp;
        /// <summary>
        /// Palette source colours. The palette loop reads indices 0 to 36, so this array must hold
        /// at least 37 entries.
        /// </summary>
        private Color[] defaultColors = Const.pickColorValues;

        /// <summary>
        /// Any of the four arrays may be null; a null array counts as empty and hides its template
        /// control. Ind must not be null because it is upper-cased for the title. When colours
        /// exist, the constructor ends by outlining the first indicator colour and the first
        /// palette swatch that matches it.
        /// </summary>
        public FormEditInd(string insID, string Ind, string[] paramNames, double[] paramValues, string[] colorNames, Color[] colorValues, string tipText, bool review)
        {
            // Must run first: every step below reads the designer's template controls for size,
            // font and position.
            InitializeComponent();

            // Computed before any setPicBorder call. The first such call happens at the end of
            // this constructor.
            brightColors = Const.getBrightColors(defaultColors);

            this.insID = insID;
            this.Ind = Ind;
            this.paramNames = paramNames;
            this.paramValues = paramValues;
            this.colorNames = colorNames;
            this.colorValues = colorValues;
            this.tipText = tipText;
            this.review = review;

            // Builds the heading from the instrument and the upper-cased indicator name, for
            // example "boll" shows as "BOLL" inside the brackets.
            showTitle.Text = "编辑[" + this.insID + "]的[" + this.Ind.ToUpper() + "]指标";
            showTip.Text = this.tipText;

            if (this.paramNames == null)
                this.paramCount = 0;
            else
                this.paramCount = this.paramNames.Length;
            if (this.paramValues == null)
                this.itemCount = 0;
            else
                this.itemCount = this.paramValues.Length;
            if (this.colorNames == null)
                this.colorNameCount = 0;
            else
                this.colorNameCount = this.colorNames.Length;
            if (this.colorValues == null)
                this.colorCount = 0;
            else
                this.colorCount = this.colorValues.Length;
            // Zero-length arrays are allowed here. Each branch below tests its count before
            // touching element 0.
            this.paramNameLabelArray = new Label[this.paramCount];
            this.paramTextBoxArray = new TextBox[this.itemCount];
            this.colorNameLabelArray = new Label[this.colorNameCount];
            this.colorPicBox1 = new PictureBox[this.colorCount];
            // The palette array always has 37 slots, whether or not the indicator has colours of
            // its own.
            this.colorPicBox2 = new PictureBox[this.pickColorCount];

            // Row pitch shared by all four columns and the palette rows: four thirds of the text
            // box height, using integer division. With the designer's 24-pixel box, dy is 4*24/3 =
            // 32.
            int dy = 4 * showParamValue.Height / 3;
            // maxY will become the length of the tallest column. Starting at 1 makes the shift
            // (maxY - 1) * dy zero when no column has more than one row.
            int maxY = 1;
            if (this.paramCount > 0)
            {
                if (this.paramCount > maxY)
                    maxY = this.paramCount;
                // The template label becomes row 0, keeping its designer position. The rows after
                // it are placed relative to it.
                this.paramNameLabelArray[0] = showParamName;
                this.paramNameLabelArray[0].Text = this.paramNames[0];
                for (int i = 1; i < this.paramCount; i++)
                {
                    this.paramNameLabelArray[i] = new Label();
                    this.paramNameLabelArray[i].AutoSize = true;
                    this.paramNameLabelArray[i].Size = this.paramNameLabelArray[0].Size;
                    // Row i sits i pitches below the template. With dy = 32, the third label (i =
                    // 2) lands 64 pixels under the first.
                    this.paramNameLabelArray[i].Location = new Point(this.paramNameLabelArray[0].Location.X, this.paramNameLabelArray[0].Location.Y + i * dy);
                    this.paramNameLabelArray[i].Font = this.paramNameLabelArray[0].Font;
                    this.paramNameLabelArray[i].Text = this.paramNames[i];
                    // A runtime control appears only after it is added to the form's Controls
                    // collection.
                    this.Controls.Add(this.paramNameLabelArray[i]);
                }
            }
            else
            {
                // No parameter names, so the template label would only show its design-time text;
                // hiding it leaves the column empty.
                showParamName.Visible = false;
            }
            if (this.itemCount > 0)
            {
                if (this.itemCount > maxY)
                    maxY = this.itemCount;
                this.paramTextBoxArray[0] = showParamValue;
                // Shows the value with double.ToString under the current culture, so 26.0 appears
                // as "26" and a fractional width as, say, "2.5". Save parses it back with
                // int.Parse or double.Parse.
                this.paramTextBoxArray[0].Text = this.paramValues[0].ToString();
                // Tab order runs through the text boxes from index 0 down, because each copy gets
                // the template's index plus i.
                this.paramTextBoxArray[0].TabIndex = 0;
                for (int i = 1; i < this.itemCount; i++)
                {
                    this.paramTextBoxArray[i] = new TextBox();
                    this.paramTextBoxArray[i].Size = this.paramTextBoxArray[0].Size;
                    this.paramTextBoxArray[i].Location = new Point(this.paramTextBoxArray[0].Location.X, this.paramTextBoxArray[0].Location.Y + i * dy);
                    this.paramTextBoxArray[i].Font = this.paramTextBoxArray[0].Font;
                    this.paramTextBoxArray[i].Text = this.paramValues[i].ToString();
                    this.paramTextBoxArray[i].TabIndex = this.paramTextBoxArray[0].TabIndex + i;
                    this.Controls.Add(this.paramTextBoxArray[i]);
                }
            }
            else
            {
                // No values, so the template text box is hidden rather than left showing its
                // design-time text.
                showParamValue.Visible = false;
            }
            if (this.colorNameCount > 0)
            {
                if (this.colorNameCount > maxY)
                    maxY = this.colorNameCount;
                // The colour-name column follows the same clone-and-stack pattern as the parameter
                // names, anchored at the designer's colour label.
                this.colorNameLabelArray[0] = showColorName;
                this.colorNameLabelArray[0].Text = this.colorNames[0];
                for (int i = 1; i < this.colorNameCount; i++)
                {
                    this.colorNameLabelArray[i] = new Label();
                    this.colorNameLabelArray[i].AutoSize = true;
                    this.colorNameLabelArray[i].Size = this.colorNameLabelArray[0].Size;
                    this.colorNameLabelArray[i].Location = new Point(this.colorNameLabelArray[0].Location.X, this.colorNameLabelArray[0].Location.Y + i * dy);
                    this.colorNameLabelArray[i].Font = this.colorNameLabelArray[0].Font;
                    this.colorNameLabelArray[i].Text = this.colorNames[i];
                    this.Controls.Add(this.colorNameLabelArray[i]);
                }
            }
            else
            {
                // Hidden when there are no colour names, as with the other columns.
                showColorName.Visible = false;
            }
            if (this.colorCount > 0)
            {
                if (this.colorCount > maxY)
                    maxY = this.colorCount;
                // The template swatch shows colorValues[0]. Each copy below shows the colour with
                // the same index, so swatch i and colorValues[i] stay paired.
                this.colorPicBox1[0] = showColor;
                this.colorPicBox1[0].BackColor = this.colorValues[0];//显示当前某一种颜色
                for (int i = 1; i < this.colorCount; i++)
                {
                    this.colorPicBox1[i] = new PictureBox();
                    ((System.ComponentModel.ISupportInitialize)(this.colorPicBox1[i])).BeginInit();
                    this.colorPicBox1[i].Size = this.colorPicBox1[0].Size;
                    this.colorPicBox1[i].Location = new Point(this.colorPicBox1[0].Location.X, this.colorPicBox1[0].Location.Y + i * dy);
                    this.colorPicBox1[i].TabStop = false;
                    this.colorPicBox1[i].BackColor = this.colorValues[i];//显示当前某一种颜色
                    // Every indicator swatch shares one handler, which finds the clicked swatch by
                    // comparing sender against the array entries.
                    this.colorPicBox1[i].MouseClick += new MouseEventHandler(showColor_MouseClick);
                    this.Controls.Add(this.colorPicBox1[i]);
                    ((System.ComponentModel.ISupportInitialize)(this.colorPicBox1[i])).EndInit();
                }
            }
            else
            {
                // No colours, so the template swatch is hidden. The click handlers then skip the
                // indicator-swatch logic because colorCount is 0.
                showColor.Visible = false;
            }
            // The palette moves down by the extra height of the tallest column. With five
            // parameters and dy = 32, maxY = 5 gives dy2 = 4*32 = 128.
            int dy2 = (maxY - 1) * dy;
            if (dy2 > 0) pickColor.Location = new Point(pickColor.Location.X, pickColor.Location.Y + dy2);

            // Horizontal palette pitch: five quarters of a swatch width with integer division. A
            // 25-pixel swatch gives dx = 31.
            int dx = 5 * pickColor.Width / 4;
            // The designer's pickColor becomes palette swatch 0 and the anchor for every other
            // palette position.
            this.colorPicBox2[0] = pickColor;
            this.colorPicBox2[0].BackColor = this.defaultColors[0];
            for (int i = 1; i < this.pickColorCount; i++)
            {
                this.colorPicBox2[i] = new PictureBox();
                ((System.ComponentModel.ISupportInitialize)(this.colorPicBox2[i])).BeginInit();
                this.colorPicBox2[i].Size = this.colorPicBox2[0].Size;
                // Palette layout: the first row holds indices 0 to 8, the next two rows hold 11
                // each (9 to 19 and 20 to 30), and the last holds 31 to 36. For example, i = 25
                // lands in column 25 - 20 = 5 of the third row, at X + 5*dx and Y + 2*dy.
                if (i < 9)
                    this.colorPicBox2[i].Location = new Point(this.colorPicBox2[0].Location.X + i * dx, this.colorPicBox2[0].Location.Y);
                else if (i >= 9 && i < 20)
                    this.colorPicBox2[i].Location = new Point(this.colorPicBox2[0].Location.X + (i - 9) * dx, this.colorPicBox2[0].Location.Y + dy);
                else if (i >= 20 && i < 31)
                    this.colorPicBox2[i].Location = new Point(this.colorPicBox2[0].Location.X + (i - 20) * dx, this.colorPicBox2[0].Location.Y + 2 * dy);
                else
                    this.colorPicBox2[i].Location = new Point(this.colorPicBox2[0].Location.X + (i - 31) * dx, this.colorPicBox2[0].Location.Y + 3 * dy);
                this.colorPicBox2[i].TabStop = false;
                this.colorPicBox2[i].BackColor = this.defaultColors[i];
                // Every palette swatch shares pickColor_MouseClick, which matches the sender by
                // reference to find its index.
                this.colorPicBox2[i].MouseClick += new MouseEventHandler(pickColor_MouseClick);
                this.Controls.Add(this.colorPicBox2[i]);
                ((System.ComponentModel.ISupportInitialize)(this.colorPicBox2[i])).EndInit();
            }
            
            //添加/调整其他元素到界面上
            dy2 += 3 * dy;
            // dy2 now also covers the palette's three rows below its first. With dy2 = 128 and dy
            // = 32 it becomes 224, and the three buttons move down by that amount.
            this.cancelBtn.Location = new Point(cancelBtn.Location.X, cancelBtn.Location.Y + dy2);
            this.saveBtn.Location = new Point(saveBtn.Location.X, saveBtn.Location.Y + dy2);
            this.defaultBtn.Location = new Point(defaultBtn.Location.X, defaultBtn.Location.Y + dy2);
            // The form grows by the same amount, so the moved buttons stay inside it.
            this.Height += dy2;

            //设置调色板每个颜色的边框
            if (this.colorCount > 0)
            {
                // The first indicator colour starts out selected, matching the initial
                // showColorIdxTmp of 0.
                this.setPicBorder(this.colorPicBox1[0]);
                // Searches the palette for the first swatch whose colour matches the selected
                // indicator colour. The return only leaves the constructor, since this is its last
                // step. If nothing matches, showColorIdx stays 0 and no palette swatch gets a
                // border.
                for (int i = 0; i < 37; i++)//默认有37个颜色
                {
                    if(NumberHelper.ColorsEqual(this.colorPicBox2[i].BackColor, this.colorPicBox1[0].BackColor))
                    {
                        this.setPicBorder(this.colorPicBox2[i]);
                        this.showColorIdx = i;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Marks a swatch as selected by giving it an Image with a thin frame. The new bitmap
        /// starts fully transparent, so the swatch's BackColor still fills the box around and
        /// inside the frame. DeleteBorderPic undoes this by clearing Image.
        /// </summary>
        private void setPicBorder(PictureBox pb)
        {
            int PicWidth = pb.Width, PicHeight = pb.Height;//图片框的尺寸
            Color color = pb.BackColor;
            Color borderColor;
            // Colours in brightColors get a mid-grey frame so a white frame does not vanish on
            // them; all other colours get white.
            if (brightColors.Contains(color))
                borderColor = Color.FromArgb(160,160,160);
            else
                borderColor = Color.White;
            //创建图片并清空背景色
            Bitmap backgroundImage = new Bitmap(PicWidth, PicHeight);
            //创建画布
            Graphics backgroundGraph = Graphics.FromImage(backgroundImage);
            //绘制图像
            Pen borderPen = new Pen(borderColor, 1);
            // Draws a 1-pixel frame inset by 2 pixels. On a 25x25 swatch the width and height are
            // 20, so the edges fall at pixels 2 and 22, leaving a two-pixel margin on each side.
            // Max keeps the size at least 1 on very small boxes.
            backgroundGraph.DrawRectangle(borderPen, 2, 2, NumberHelper.Max(1, PicWidth - 5), NumberHelper.Max(1, PicHeight - 5));
            //显示图像
            pb.Image = backgroundImage;
            // Only the drawing surface is released here. The bitmap stays in use as the swatch's
            // Image.
            backgroundGraph.Dispose();
        }
        /// <summary>
        /// Clearing Image removes the frame and shows just the BackColor again.
        /// </summary>
        private void DeleteBorderPic(PictureBox pb)
        {
            pb.Image = null;
        }
        /// <summary>
        /// Formats a colour as decimal "R,G,B" without alpha for the ini files, for example
        /// (255,160,0) becomes "255,160,0".
        /// </summary>
        private string getpicColorValues(Color color)
        {
            return color.R.ToString() + "," + color.G.ToString() + "," + color.B.ToString();
        }
        /// <summary>
        /// Selects one of the indicator's own colours for editing. It first clears the frames on
        /// the previously selected indicator swatch and palette swatch, so only one of each carries
        /// a frame. Then it frames the clicked swatch and the first palette swatch with the same
        /// colour. If no palette colour matches, showColorIdx keeps its old value but no palette
        /// frame is drawn.
        /// </summary>
        private void showColor_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.colorCount > 0)
            {
                DeleteBorderPic(colorPicBox1[showColorIdxTmp]);
                DeleteBorderPic(colorPicBox2[showColorIdx]);
                for (int i = 0; i < this.colorCount; i++)
                {
                    if (sender == colorPicBox1[i])
                    {
                        // Later palette clicks write into colorValues at this index.
                        showColorIdxTmp = i;
                        setPicBorder(colorPicBox1[i]);
                        for (int j = 0; j < 37; j++)
                        {
                            if (NumberHelper.ColorsEqual(colorPicBox2[j].BackColor, colorPicBox1[i].BackColor))
                            {
                                setPicBorder(colorPicBox2[j]);
                                this.showColorIdx = j;
                                break;
                            }
                        }
                        // Stops after the clicked swatch is found; each sender matches at most one
                        // entry.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Applies a palette colour. The old palette frame is cleared and the clicked swatch
        /// framed. When the indicator has colours, the palette colour is copied into colorValues
        /// and the indicator swatch at showColorIdxTmp. Example: with indicator colour 1 selected,
        /// clicking palette swatch 4 sets colorValues[1] to defaultColors[4].
        /// </summary>
        private void pickColor_MouseClick(object sender, MouseEventArgs e)
        {
            DeleteBorderPic(colorPicBox2[showColorIdx]);
            for (int i = 0; i < 37; i++)
            {
                if (sender == colorPicBox2[i])
                {
                    this.showColorIdx = i;
                    setPicBorder(colorPicBox2[i]);
                    // Without indicator colours the click only moves the palette frame; there is
                    // no colour to write into.
                    if (this.colorCount <= 0) break;
                    // Writes into the array the constructor received, or the one defaultBtn_Click
                    // created, so the change is visible to whoever holds that array. It is
                    // persisted only when Save is pressed.
                    this.colorValues[showColorIdxTmp] = this.defaultColors[i];
                    colorPicBox1[showColorIdxTmp].BackColor = this.defaultColors[i];
                    // Redrawn after the colour change because the frame colour depends on the new
                    // BackColor: grey for bright colours, white otherwise.
                    setPicBorder(colorPicBox1[showColorIdxTmp]);
                    break;
                }
            }
        }
        /// <summary>
        /// Clears the shared EditIndicatorForm reference and closes. FormClosing clears it again,
        /// so every way of closing leaves it null.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            IndicatorCalculator.EditIndicatorForm = null;
            Close();
        }
        /// <summary>
        /// Two stages. First, Ind selects a branch that parses the text boxes, stores parameters in
        /// per-instrument tables and ini section insID, and stores colours in global tables and the
        /// "Colors" section. Second, it recomputes cached indicator values on review or live bars
        /// and refreshes the display. The form stays open after saving.
        /// </summary>
        private void saveBtn_Click(object sender, EventArgs e)
        {
            // MA takes five periods from boxes 0 to 4. Unlike most branches they are not clamped,
            // so an empty or invalid box, or a typed 0, is stored as 0, as the defaults do for the
            // last two.
            if (this.Ind.Equals("ma"))//默认值：5，10，30，0，0
            {
                for (int i = 0; i < 5; i++)
                {
                    int param = 0;
                    try
                    {
                        // int.Parse throws on empty text, spaces inside or decimals such as "5.5".
                        // The empty catch turns any such input into the preset 0.
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    // MaPeriods must already hold an array for insID, which is overwritten slot by
                    // slot rather than replaced.
                    IndicatorCalculator.MaPeriods[this.insID][i] = param;
                    // Periods go to ExpiredInfoPath under the instrument's section as "MA0" to
                    // "MA4". Colours go to ProductInfoFile under "Colors". The colour tables are
                    // indexed only by i, not by instrument, so a colour change applies to every
                    // instrument.
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "MA" + i.ToString(), param.ToString());
                    IndicatorCalculator.HeatColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "MAColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
                // Logs the five stored periods after all writes, so the log shows exactly what was
                // kept.
                IndicatorCalculator.LogState("maNs = " + IndicatorCalculator.MaPeriods[this.insID][0] + " " + IndicatorCalculator.MaPeriods[this.insID][1] + " " + IndicatorCalculator.MaPeriods[this.insID][2] + " " + IndicatorCalculator.MaPeriods[this.insID][3] + " " + IndicatorCalculator.MaPeriods[this.insID][4]);
            }
            else if (this.Ind.Equals("ema"))//默认值：5，10，30，0，0
            {
                // EMA is handled exactly like MA, including leaving 0 and unparsable values as 0.
                for (int i = 0; i < 5; i++)
                {
                    int param = 0;
                    try
                    {
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    IndicatorCalculator.EmaPeriods[this.insID][i] = param;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "EMA" + i.ToString(), param.ToString());
                    IndicatorCalculator.EmaColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "EMAColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
                IndicatorCalculator.LogState("emaNs = " + IndicatorCalculator.EmaPeriods[this.insID][0] + " " + IndicatorCalculator.EmaPeriods[this.insID][1] + " " + IndicatorCalculator.EmaPeriods[this.insID][2] + " " + IndicatorCalculator.EmaPeriods[this.insID][3] + " " + IndicatorCalculator.EmaPeriods[this.insID][4]);
            }
            else if (this.Ind.Equals("boll"))//默认值：26，2
            {
                // Period from box 0. Zero, negative or unparsable input becomes 1, so the stored
                // period is always at least 1.
                int boll_n = 0;
                try
                {
                    boll_n = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (boll_n <= 0) boll_n = 1;
                IndicatorCalculator.BollPeriod[this.insID] = boll_n;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "BollN", boll_n.ToString());

                double boll_p = 0;
                try
                {
                    // double.Parse follows the current culture's decimal separator. "2" gives 2.0,
                    // and anything unparsable falls back through 0 to 1 below.
                    boll_p = double.Parse(paramTextBoxArray[1].Text.ToString());
                }
                catch { }
                if (boll_p <= 0) boll_p = 1;
                IndicatorCalculator.BollWidth[this.insID] = boll_p;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "BollQ", boll_p.ToString());

                IndicatorCalculator.LogState("bollN = " + IndicatorCalculator.BollPeriod[this.insID] + " bollQ = " + IndicatorCalculator.BollWidth[this.insID]);

                // Three colours are saved, so colorValues needs at least three entries for "boll".
                for (int i = 0; i < 3; i++)
                {
                    IndicatorCalculator.BollColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "BollColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("bbiboll"))//默认值：3，6，12，24，11，6
            {
                // BBIBOLL reads six boxes: four periods from boxes 0 to 3, M from box 4 and the
                // width from box 5. Each is forced to at least 1.
                for (int i = 0; i < 4; i++)
                {
                    int param = 0;
                    try
                    {
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    if (param <= 0) param = 1;
                    IndicatorCalculator.BbiBollPeriods[this.insID][i] = param;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "BbibollN" + i.ToString(), param.ToString());
                }
                // M is stored per instrument in BbibollPeriod, separate from the four-element
                // BbiBollPeriods array.
                int m = 0;
                try
                {
                    m = int.Parse(paramTextBoxArray[4].Text.ToString());
                }
                catch { }
                if (m <= 0) m = 1;
                IndicatorCalculator.BbibollPeriod[this.insID] = m;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "BbibollM", m.ToString());

                // The width is parsed as a double, like the Bollinger width, and clamped to at
                // least 1.
                double k = 0;
                try
                {
                    k = double.Parse(paramTextBoxArray[5].Text.ToString());
                }
                catch { }
                if (k <= 0) k = 1;
                IndicatorCalculator.BbibollWidth[this.insID] = k;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "BbibollQ", k.ToString());

                IndicatorCalculator.LogState("bbibollNs = " + IndicatorCalculator.BbiBollPeriods[this.insID][0] + " " + IndicatorCalculator.BbiBollPeriods[this.insID][1] + " " + IndicatorCalculator.BbiBollPeriods[this.insID][2] + " " + IndicatorCalculator.BbiBollPeriods[this.insID][3] + " bbibollM = " + IndicatorCalculator.BbibollPeriod[this.insID] + " bbibollQ = " + IndicatorCalculator.BbibollWidth[this.insID]);

                for (int i = 0; i < 3; i++)
                {
                    IndicatorCalculator.BbiBollColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "BbibollColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("ene"))
            {
                // ENE reads N from box 0 and two more values from boxes 1 and 2. All three are
                // forced to at least 1.
                int n = 0;
                try
                {
                    n = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (n <= 0) n = 1;
                IndicatorCalculator.EnePeriod[this.insID] = n;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "EneN", n.ToString());

                for (int i = 1; i < 3; i++)
                {
                    int param = 0;
                    try
                    {
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    if (param <= 0) param = 1;
                    // Boxes 1 and 2 shift down one slot: box 1 goes to BucketRanges[insID][0] and
                    // ini key "EneParam0", box 2 to slot 1 and "EneParam1".
                    IndicatorCalculator.BucketRanges[this.insID][i - 1] = param;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "EneParam" + (i - 1).ToString(), param.ToString());
                }
                IndicatorCalculator.LogState("eneN = " + IndicatorCalculator.EnePeriod[this.insID] + " eneParams = " + IndicatorCalculator.BucketRanges[this.insID][0] + " " + IndicatorCalculator.BucketRanges[this.insID][1]);

                // ENE saves five colours, so colorValues must have five entries here.
                for (int i = 0; i < 5; i++)
                {
                    IndicatorCalculator.EnvelopeColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "EneColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("bbi"))//默认值：3，6，12，24
            {
                // BBI takes four periods, each forced to at least 1, and a single colour.
                for (int i = 0; i < 4; i++)
                {
                    int param = 0;
                    try
                    {
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    if (param <= 0) param = 1;
                    IndicatorCalculator.BbiPeriods[this.insID][i] = param;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "BbiParam" + i.ToString(), param.ToString());
                }
                IndicatorCalculator.LogState("bbiParams = " + IndicatorCalculator.BbiPeriods[this.insID][0] + " " + IndicatorCalculator.BbiPeriods[this.insID][1] + " " + IndicatorCalculator.BbiPeriods[this.insID][2] + " " + IndicatorCalculator.BbiPeriods[this.insID][3]);
                // One colour only, stored in IndicatorCalculator.BackColor and ini key "BbiColor".
                IndicatorCalculator.BackColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "BbiColor", getpicColorValues(this.colorValues[0]));
            }
            else if (this.Ind.Equals("K线"))
            {
                // Colour-only entry: three colours and no parameters are read, so no text boxes
                // are needed.
                for (int i = 0; i < 3; i++)
                {
                    IndicatorCalculator.WarningColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "BarColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("vol"))
            {
                // Colour-only entry with two colours. Later, in the recompute stage, "vol" is
                // skipped and only the display is refreshed.
                for (int i = 0; i < 2; i++)
                {
                    IndicatorCalculator.LineColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "VolColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("profit"))
            {
                // Single-colour entries such as this and the two below read no text boxes.
                IndicatorCalculator.ErrorColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "ProfitColor", getpicColorValues(this.colorValues[0]));
            }
            else if (this.Ind.Equals("obv"))
            {
                IndicatorCalculator.NoteColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "ObvColor", getpicColorValues(this.colorValues[0]));
            }
            else if (this.Ind.Equals("asi"))
            {
                IndicatorCalculator.AsiColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "AsiColor", getpicColorValues(this.colorValues[0]));
            }
            else if (this.Ind.Equals("arbr"))
            {
                // ARBR has one period, forced to at least 1, and two colours.
                int arbrN = 0;
                try
                {
                    arbrN = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (arbrN <= 0) arbrN = 1;
                IndicatorCalculator.ArbrPeriod[this.insID] = arbrN;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "ArbrN", arbrN.ToString());

                IndicatorCalculator.LogState("arbrN = " + IndicatorCalculator.ArbrPeriod[this.insID]);

                for (int i = 0; i < 2; i++)
                {
                    IndicatorCalculator.ArbrColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "ArbrColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("psy"))
            {
                // PSY takes two periods, each at least 1, and two colours.
                for (int i = 0; i < 2; i++)
                {
                    int param = 0;
                    try
                    {
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    if (param <= 0) param = 1;
                    IndicatorCalculator.PsyPeriods[this.insID][i] = param;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "PsyParam" + i.ToString(), param.ToString());
                }
                IndicatorCalculator.LogState("psyParams = " + IndicatorCalculator.PsyPeriods[this.insID][0] + " " + IndicatorCalculator.PsyPeriods[this.insID][1]);

                for (int i = 0; i < 2; i++)
                {
                    IndicatorCalculator.PsyColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "PsyColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("kdj"))
            {
                // KDJ's first parameter is forced to at least 1.
                int param = 0;
                try
                {
                    param = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (param <= 0) param = 1;
                IndicatorCalculator.KdjParams[this.insID][0] = param;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "KdjParam0", param.ToString());
                param = 0;
                try
                {
                    param = int.Parse(paramTextBoxArray[1].Text.ToString());
                }
                catch { }
                // The second and third KDJ parameters have a floor of 3, not 1. Typing "2" stores
                // 3, and an empty box parses to 0 and also becomes 3.
                if (param < 3) param = 3;
                IndicatorCalculator.KdjParams[this.insID][1] = param;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "KdjParam1", param.ToString());
                param = 0;
                try
                {
                    param = int.Parse(paramTextBoxArray[2].Text.ToString());
                }
                catch { }
                if (param < 3) param = 3;
                IndicatorCalculator.KdjParams[this.insID][2] = param;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "KdjParam2", param.ToString());

                IndicatorCalculator.LogState("kdjParams = " + IndicatorCalculator.KdjParams[this.insID][0] + " " + IndicatorCalculator.KdjParams[this.insID][1] + " " + IndicatorCalculator.KdjParams[this.insID][2]);

                for (int i = 0; i < 3; i++)
                {
                    IndicatorCalculator.BandColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "KdjColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("macd"))
            {
                // MACD's first parameter is forced to at least 1.
                int param = 0;
                try
                {
                    param = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (param <= 0) param = 1;
                IndicatorCalculator.CycleRanges[this.insID][0] = param;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "MacdParam0", param.ToString());
                param = 0;
                try
                {
                    param = int.Parse(paramTextBoxArray[1].Text.ToString());
                }
                catch { }
                // The second MACD parameter must exceed the first, which was just stored. With a
                // first value of 12 and a typed "10", the stored value becomes 13.
                if (param <= IndicatorCalculator.CycleRanges[this.insID][0]) param = IndicatorCalculator.CycleRanges[this.insID][0] + 1;
                IndicatorCalculator.CycleRanges[this.insID][1] = param;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "MacdParam1", param.ToString());
                param = 0;
                try
                {
                    param = int.Parse(paramTextBoxArray[2].Text.ToString());
                }
                catch { }
                // The third MACD parameter only needs to be at least 1.
                if (param <= 0) param = 1;
                IndicatorCalculator.CycleRanges[this.insID][2] = param;
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "MacdParam2", param.ToString());

                IndicatorCalculator.LogState("macdParams = " + IndicatorCalculator.CycleRanges[this.insID][0] + " " + IndicatorCalculator.CycleRanges[this.insID][1] + " " + IndicatorCalculator.CycleRanges[this.insID][2]);

                for (int i = 0; i < 4; i++)
                {
                    IndicatorCalculator.GradeColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "MacdColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("dma"))
            {
                // DMA takes three periods, each at least 1, and two colours.
                for (int i = 0; i < 3; i++)
                {
                    int param = 0;
                    try
                    {
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    if (param <= 0) param = 1;
                    IndicatorCalculator.DmaPeriods[this.insID][i] = param;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "DmaParam" + i.ToString(), param.ToString());
                }
                IndicatorCalculator.LogState("dmaParams = " + IndicatorCalculator.DmaPeriods[this.insID][0] + " " + IndicatorCalculator.DmaPeriods[this.insID][1] + " " + IndicatorCalculator.DmaPeriods[this.insID][2]);

                for (int i = 0; i < 2; i++)
                {
                    IndicatorCalculator.DmaColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "DmaColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("wr"))
            {
                // WR has one period, forced to at least 1, and one colour stored in
                // IndicatorCalculator.ForeColor.
                int wrN = 0;
                try
                {
                    wrN = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (wrN <= 0) wrN = 1;
                IndicatorCalculator.WrPeriod[this.insID] = wrN;
                IndicatorCalculator.LogState("wrN = " + IndicatorCalculator.WrPeriod[this.insID]);
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "WrN", wrN.ToString());

                IndicatorCalculator.ForeColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "WrColor", getpicColorValues(this.colorValues[0]));
            }
            else if (this.Ind.Equals("vr"))
            {
                // VR has one period, at least 1, stored in DipCounts under ini key "VrN".
                int vrN = 0;
                try
                {
                    vrN = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (vrN <= 0) vrN = 1;
                IndicatorCalculator.DipCounts[this.insID] = vrN;
                IndicatorCalculator.LogState("vrN = " + IndicatorCalculator.DipCounts[this.insID]);
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "VrN", vrN.ToString());

                IndicatorCalculator.SelectionColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "VrColor", getpicColorValues(this.colorValues[0]));
            }
            else if (this.Ind.Equals("cci"))
            {
                // CCI has one period, at least 1, and one colour.
                int cciN = 0;
                try
                {
                    cciN = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (cciN <= 0) cciN = 1;
                IndicatorCalculator.CciPeriods[this.insID] = cciN;
                IndicatorCalculator.LogState("cciN = " + IndicatorCalculator.CciPeriods[this.insID]);
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "CciN", cciN.ToString());

                IndicatorCalculator.CciColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "CciColor", getpicColorValues(this.colorValues[0]));
            }
            else if (this.Ind.Equals("roc"))
            {
                // ROC has one period, at least 1, and one colour stored in CursorColor.
                int rocN = 0;
                try
                {
                    rocN = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (rocN <= 0) rocN = 1;
                IndicatorCalculator.RocPeriods[this.insID] = rocN;
                IndicatorCalculator.LogState("rocN = " + IndicatorCalculator.RocPeriods[this.insID]);
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "RocN", rocN.ToString());

                IndicatorCalculator.CursorColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "RocColor", getpicColorValues(this.colorValues[0]));
            }
            else if (this.Ind.Equals("atr"))
            {
                // ATR has one period, at least 1, and one colour.
                int atrN = 0;
                try
                {
                    atrN = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (atrN <= 0) atrN = 1;
                IndicatorCalculator.AtrPeriod[this.insID] = atrN;
                IndicatorCalculator.LogState("atrN = " + IndicatorCalculator.AtrPeriod[this.insID]);
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "AtrN", atrN.ToString());

                IndicatorCalculator.AtrColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "AtrColor", getpicColorValues(this.colorValues[0]));
            }
            else if (this.Ind.Equals("dmi"))
            {
                // DMI takes two periods, each at least 1, and four colours.
                for (int i = 0; i < 2; i++)
                {
                    int param = 0;
                    try
                    {
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    if (param <= 0) param = 1;
                    IndicatorCalculator.DmiPeriods[this.insID][i] = param;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "DmiParam" + i.ToString(), param.ToString());
                }
                IndicatorCalculator.LogState("dmiParams = " + IndicatorCalculator.DmiPeriods[this.insID][0] + " " + IndicatorCalculator.DmiPeriods[this.insID][1]);

                for (int i = 0; i < 4; i++)
                {
                    IndicatorCalculator.DmiColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "DmiColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("rsi"))
            {
                // RSI is not clamped, like MA: empty, invalid or typed 0 is stored as 0, matching
                // the default third period of 0. Each period and colour is written in the same
                // loop pass.
                for (int i = 0; i < 3; i++)
                {
                    int param = 0;
                    try
                    {
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    IndicatorCalculator.RsiPeriods[this.insID][i] = param;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "Rsi" + i.ToString(), param.ToString());
                    IndicatorCalculator.BorderColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "RsiColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
                IndicatorCalculator.LogState("rsiNs = " + IndicatorCalculator.RsiPeriods[this.insID][0] + " " + IndicatorCalculator.RsiPeriods[this.insID][1] + " " + IndicatorCalculator.RsiPeriods[this.insID][2]);
            }
            else if (this.Ind.Equals("bias"))
            {
                // BIAS takes three periods, each at least 1, and three colours.
                for (int i = 0; i < 3; i++)
                {
                    int param = 0;
                    try
                    {
                        param = int.Parse(paramTextBoxArray[i].Text.ToString());
                    }
                    catch { }
                    if (param <= 0) param = 1;
                    IndicatorCalculator.BiasPeriods[this.insID][i] = param;
                    FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "Bias" + i.ToString(), param.ToString());
                }
                IndicatorCalculator.LogState("biasNs = " + IndicatorCalculator.BiasPeriods[this.insID][0] + " " + IndicatorCalculator.BiasPeriods[this.insID][1] + " " + IndicatorCalculator.BiasPeriods[this.insID][2]);

                for (int i = 0; i < 3; i++)
                {
                    IndicatorCalculator.BiasColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "BiasColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("cr"))
            {
                // CR has one period, at least 1, written under ini key "crN", and four colours.
                int crN = 0;
                try
                {
                    crN = int.Parse(paramTextBoxArray[0].Text.ToString());
                }
                catch { }
                if (crN <= 0) crN = 1;
                IndicatorCalculator.CrossCounts[this.insID] = crN;
                IndicatorCalculator.LogState("crN = " + IndicatorCalculator.CrossCounts[this.insID]);
                FileUtil.WriteIniValue(IndicatorCalculator.ExpiredInfoPath, this.insID, "crN", crN.ToString());

                for (int i = 0; i < 4; i++)
                {
                    IndicatorCalculator.CrColors[i] = this.colorValues[i];
                    FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "CrColor" + i.ToString(), getpicColorValues(this.colorValues[i]));
                }
            }
            else if (this.Ind.Equals("分时线"))
            {
                // The "分时线" entry takes four colours and no parameters. Each colour goes to its
                // own field and ini key, and colours 2 and 3 go into TrendColors slots 0 and 1.
                IndicatorCalculator.HeaderTextColor = this.colorValues[0];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "LineColor", getpicColorValues(this.colorValues[0]));

                IndicatorCalculator.LineMainIndColor = this.colorValues[1];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "LineMainIndColor", getpicColorValues(this.colorValues[1]));

                IndicatorCalculator.TrendColors[0] = this.colorValues[2];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "LineIndColor0", getpicColorValues(this.colorValues[2]));

                IndicatorCalculator.TrendColors[1] = this.colorValues[3];
                FileUtil.WriteIniValue(IndicatorCalculator.ProductInfoFile, "Colors", "LineIndColor1", getpicColorValues(this.colorValues[3]));
            }

            // Review mode updates only FormReview's data and returns before the live-series block,
            // so the live bars are not recomputed by this save.
            if (review)
            {
                // Tracks whether any review panel shows this instrument. When none does, the
                // "所有面板" case below gets its chance to refresh.
                bool insIDInFormReview = false;
                // Each review entry is resolved with FileUtil.ResolveAlias before it is compared
                // with insID. Matching uses the resolved name, but bar lookups still use the
                // entry's own key prdInReview.
                foreach (string prdInReview in FormReview.instrumentIds)
                    if (FileUtil.ResolveAlias(prdInReview).Equals(insID))
                    {
                        insIDInFormReview = true;
                        //隐藏原指标
                        int barsNumInReview = FormReview.barsN[prdInReview];
                        // Panels with no bars are skipped, so no recompute or refresh happens for
                        // them.
                        if (barsNumInReview > 0)
                        {
                            // The first branch handles the instrument's main indicator type from
                            // IndicatorTypes, recomputing through the main-indicator callbacks.
                            // The second handles indicators listed in IndicatorNames for that
                            // instrument, using the secondary-indicator callbacks. An indicator in
                            // neither gets no recompute or refresh here.
                            if (Ind.Equals(IndicatorCalculator.IndicatorTypes[insID]))
                            {
                                for (int j = 0; j < barsNumInReview; j++)
                                {
                                    if (Ind.Equals("boll"))
                                    {
                                        // Resets the Bollinger fields to zero and a fresh
                                        // four-element array before the supply callback runs for
                                        // this bar.
                                        FormReview.bars[prdInReview][j].bollN = 0;
                                        FormReview.bars[prdInReview][j].bollQ = 0;
                                        FormReview.bars[prdInReview][j].boll = new double[4];
                                    }
                                    else if (Ind.Equals("bbiboll"))
                                    {
                                        // Removes the entry keyed by the instrument's current
                                        // period array, the same array save just overwrote in
                                        // place.
                                        if (FormReview.bars[prdInReview][j].BbiByParams.ContainsKey(IndicatorCalculator.BbiBollPeriods[this.insID]))
                                            FormReview.bars[prdInReview][j].BbiByParams.Remove(IndicatorCalculator.BbiBollPeriods[this.insID]);
                                        FormReview.bars[prdInReview][j].bbibollM = 0;
                                        FormReview.bars[prdInReview][j].bbibollQ = 0;
                                        FormReview.bars[prdInReview][j].bbiboll = new double[4];
                                    }
                                    else if (Ind.Equals("ene"))
                                    {
                                        if (FormReview.bars[prdInReview][j].EneBandsByParams.ContainsKey(IndicatorCalculator.BucketRanges[this.insID]))
                                            FormReview.bars[prdInReview][j].EneBandsByParams.Remove(IndicatorCalculator.BucketRanges[this.insID]);
                                    }
                                    else if (Ind.Equals("bbi"))
                                    {
                                        if (FormReview.bars[prdInReview][j].BbiByParams.ContainsKey(IndicatorCalculator.BbiPeriods[this.insID]))
                                            FormReview.bars[prdInReview][j].BbiByParams.Remove(IndicatorCalculator.BbiPeriods[this.insID]);
                                    }
                                    // Called once per bar, in ascending bar order, after that
                                    // bar's cached values have been reset.
                                    FormReview.supplyMainIndDataCallback(prdInReview, j, false);
                                }
                                // Runs once after all bars have been resupplied.
                                FormReview.updateBarsMainHLPPCallback(prdInReview);
                                // Invoke runs the refresh callback synchronously on the thread
                                // that owns invoker, passing the panel index FormReview.getI
                                // returns.
                                invoker.Invoke(FormReview.refreshPanelCallback, FormReview.getI(prdInReview));//刷新显示
                            }
                            else if (IndicatorCalculator.IndicatorNames[this.insID].Contains(Ind))
                            {
                                // "vol" saves only colours, so its bar values are left alone and
                                // the panel is just refreshed below.
                                if (!Ind.Equals("vol"))
                                {
                                    for (int j = 0; j < barsNumInReview; j++)
                                    {
                                        if (Ind.Equals("dmi"))
                                        {
                                            if (FormReview.bars[prdInReview][j].DmiByParams.ContainsKey(IndicatorCalculator.DmiPeriods[this.insID]))
                                                FormReview.bars[prdInReview][j].DmiByParams.Remove(IndicatorCalculator.DmiPeriods[this.insID]);
                                        }
                                        else if (Ind.Equals("dma"))
                                        {
                                            // The DMA parameters reset to a new three-element
                                            // array, and the two values reset to 1e6, the same
                                            // values the live branch uses.
                                            FormReview.bars[prdInReview][j].dmaParams = new int[3];
                                            FormReview.bars[prdInReview][j].dmadif = 1e6;
                                            FormReview.bars[prdInReview][j].DmaValue = 1e6;
                                        }
                                        else if (Ind.Equals("kdj"))
                                        {
                                            // The KDJ reset uses -1 for K and D and 1e6 for J,
                                            // mirroring the live branch's KdjK, KdjD and KdjJ.
                                            FormReview.bars[prdInReview][j].kdjParams = new int[3];
                                            FormReview.bars[prdInReview][j].KValue = -1;
                                            FormReview.bars[prdInReview][j].DValue = -1;
                                            FormReview.bars[prdInReview][j].JValue = 1e6;
                                        }
                                        else if (Ind.Equals("macd"))
                                        {
                                            // The MACD reset uses 1e6 for all three values,
                                            // mirroring the live branch.
                                            FormReview.bars[prdInReview][j].macdParams = new int[3];
                                            FormReview.bars[prdInReview][j].DiffLine = 1e6;
                                            FormReview.bars[prdInReview][j].SignalLine = 1e6;
                                            FormReview.bars[prdInReview][j].macd = 1e6;
                                        }
                                        else if (Ind.Equals("cr"))
                                        {
                                            // Every CR field on the bar resets to -1, mirroring
                                            // the live branch.
                                            FormReview.bars[prdInReview][j].macr0 = -1;
                                            FormReview.bars[prdInReview][j].macr1 = -1;
                                            FormReview.bars[prdInReview][j].macr2 = -1;
                                            FormReview.bars[prdInReview][j].macr3 = -1;
                                            FormReview.bars[prdInReview][j].CrLine0 = -1;
                                            FormReview.bars[prdInReview][j].CrLine1 = -1;
                                            FormReview.bars[prdInReview][j].CrLine2 = -1;
                                            FormReview.bars[prdInReview][j].CrLine3 = -1;
                                        }
                                        else if (Ind.Equals("wr"))
                                        {
                                            // Clearing the whole per-period map drops every cached
                                            // period, not just the old one.
                                            FormReview.bars[prdInReview][j].WilliamsRByPeriod.Clear();
                                        }
                                        else if (Ind.Equals("vr"))
                                        {
                                            FormReview.bars[prdInReview][j].VolumeRatioByPeriod.Clear();
                                        }
                                        else if (Ind.Equals("atr"))
                                        {
                                            FormReview.bars[prdInReview][j].AtrByPeriod.Clear();
                                        }
                                        else if (Ind.Equals("cci"))
                                        {
                                            FormReview.bars[prdInReview][j].CciByPeriod.Clear();
                                        }
                                        else if (Ind.Equals("roc"))
                                        {
                                            FormReview.bars[prdInReview][j].RocByPeriod.Clear();
                                        }
                                        else if (Ind.Equals("rsi"))
                                        {
                                            FormReview.bars[prdInReview][j].RsiByPeriod.Clear();
                                        }
                                        else if (Ind.Equals("bias"))
                                        {
                                            FormReview.bars[prdInReview][j].N_bias.Clear();
                                        }
                                        else if (Ind.Equals("arbr"))
                                        {
                                            FormReview.bars[prdInReview][j].N_arbr.Clear();
                                        }
                                        else if (Ind.Equals("psy"))
                                        {
                                            FormReview.bars[prdInReview][j].PsyByPeriod.Clear();
                                            FormReview.bars[prdInReview][j].psyma = -1;
                                        }
                                        // Recomputes only the edited indicator for this bar,
                                        // passing both the review key and the instrument id.
                                        FormReview.supplyIndDataCallback(prdInReview, insID, j, Ind);
                                    }
                                    // Updates the indicator's cached range for the panel once all
                                    // bars are done.
                                    FormReview.updateBarsIndHLPPCallback(prdInReview, Ind);
                                }
                                // Refreshes the panel whether or not values were recomputed, so a
                                // colour-only "vol" change still shows.
                                invoker.Invoke(FormReview.refreshPanelCallback, FormReview.getI(prdInReview));//刷新显示
                            }
                        }
                    }
                // If no panel matched and insID is the literal "所有面板", every review panel among
                // the first three with a non-empty id is refreshed. FormReview.instrumentIds must
                // therefore hold at least three entries.
                if (!insIDInFormReview && insID.Equals("所有面板"))
                    for (int i = 0; i < 3; i++)
                        if (!string.IsNullOrEmpty(FormReview.instrumentIds[i]))
                            invoker.Invoke(FormReview.refreshPanelCallback, i);
                // Ends the save so the live-series block below never runs in review mode.
                return;
            }

            // The live path recomputes only when BarSeries holds the instrument. Otherwise an
            // insID of "所有面板" refreshes each of the first three panels whose ContractNames entry
            // is non-empty.
            if (IndicatorCalculator.BarSeries.ContainsKey(insID))
            {
                // The bar count comes from BarCounts2. A count of 0 skips both the recompute and
                // the refresh.
                int barsNum = IndicatorCalculator.BarCounts2[insID];
                if (barsNum > 0)
                {
                    // Same split as review mode: the instrument's main indicator type is
                    // recomputed through ComputeIndicatorsAt, and listed secondary indicators
                    // through ComputeIndicatorByName.
                    if (Ind.Equals(IndicatorCalculator.IndicatorTypes[insID]))
                    {
                        for (int j = 0; j < barsNum; j++)
                        {
                            if (Ind.Equals("boll"))
                            {
                                IndicatorCalculator.BarSeries[insID][j].bollN = 0;
                                IndicatorCalculator.BarSeries[insID][j].bollQ = 0;
                                IndicatorCalculator.BarSeries[insID][j].boll = new double[4];
                            }
                            else if (Ind.Equals("bbiboll"))
                            {
                                // Removes the BBI entry keyed by the instrument's period array,
                                // which save has just updated in place.
                                if (IndicatorCalculator.BarSeries[insID][j].BbiValuesByParams.ContainsKey(IndicatorCalculator.BbiBollPeriods[this.insID]))
                                    IndicatorCalculator.BarSeries[insID][j].BbiValuesByParams.Remove(IndicatorCalculator.BbiBollPeriods[this.insID]);
                                IndicatorCalculator.BarSeries[insID][j].bbibollM = 0;
                                IndicatorCalculator.BarSeries[insID][j].bbibollQ = 0;
                                IndicatorCalculator.BarSeries[insID][j].bbiboll = new double[4];
                            }
                            else if (Ind.Equals("ene"))
                            {
                                if (IndicatorCalculator.BarSeries[insID][j].EneValuesByParams.ContainsKey(IndicatorCalculator.BucketRanges[this.insID]))
                                    IndicatorCalculator.BarSeries[insID][j].EneValuesByParams.Remove(IndicatorCalculator.BucketRanges[this.insID]);
                            }
                            else if (Ind.Equals("bbi"))
                            {
                                if(IndicatorCalculator.BarSeries[insID][j].BbiValuesByParams.ContainsKey(IndicatorCalculator.BbiPeriods[this.insID]))
                                   IndicatorCalculator.BarSeries[insID][j].BbiValuesByParams.Remove(IndicatorCalculator.BbiPeriods[this.insID]);
                            }
                            // Recomputes the main indicators for bar j after its cached values are
                            // reset, going through the bars in ascending order.
                            IndicatorCalculator.ComputeIndicatorsAt(insID, j, false);
                        }
                        // Recomputes the price range once all bars are updated, then refreshes the
                        // display slot that FileUtil.FindExchangeIndex returns for the instrument.
                        IndicatorCalculator.ComputePriceRange(insID);
                        IndicatorCalculator.RefreshSymbol(FileUtil.FindExchangeIndex(insID));//刷新显示
                    }
                    else if (IndicatorCalculator.IndicatorNames[this.insID].Contains(Ind))
                    {
                        // "vol" skips recomputing bar data but still reaches the refresh below.
                        if (!Ind.Equals("vol"))
                        {
                            for (int j = 0; j < barsNum; j++)
                            {
                                if (Ind.Equals("dmi"))
                                {
                                    if (IndicatorCalculator.BarSeries[insID][j].DmiByParams.ContainsKey(IndicatorCalculator.DmiPeriods[this.insID]))
                                        IndicatorCalculator.BarSeries[insID][j].DmiByParams.Remove(IndicatorCalculator.DmiPeriods[this.insID]);
                                }
                                else if (Ind.Equals("dma"))
                                {
                                    // DMA values reset to 1e6 and its parameters to a fresh
                                    // three-element array, matching review mode.
                                    IndicatorCalculator.BarSeries[insID][j].dmaParams = new int[3];
                                    IndicatorCalculator.BarSeries[insID][j].dmadif = 1e6;
                                    IndicatorCalculator.BarSeries[insID][j].DmaValue = 1e6;
                                }
                                else if (Ind.Equals("kdj"))
                                {
                                    // The KDJ fields reset to -1, -1 and 1e6, matching the
                                    // review-mode reset of KValue, DValue and JValue.
                                    IndicatorCalculator.BarSeries[insID][j].kdjParams = new int[3];
                                    IndicatorCalculator.BarSeries[insID][j].KdjK = -1;
                                    IndicatorCalculator.BarSeries[insID][j].KdjD = -1;
                                    IndicatorCalculator.BarSeries[insID][j].KdjJ = 1e6;
                                }
                                else if (Ind.Equals("macd"))
                                {
                                    // The MACD reset sets all three values to 1e6, matching review
                                    // mode.
                                    IndicatorCalculator.BarSeries[insID][j].macdParams = new int[3];
                                    IndicatorCalculator.BarSeries[insID][j].MacdDif = 1e6;
                                    IndicatorCalculator.BarSeries[insID][j].MacdDea = 1e6;
                                    IndicatorCalculator.BarSeries[insID][j].macd = 1e6;
                                }
                                else if (Ind.Equals("cr"))
                                {
                                    IndicatorCalculator.BarSeries[insID][j].macr0 = -1;
                                    IndicatorCalculator.BarSeries[insID][j].macr1 = -1;
                                    IndicatorCalculator.BarSeries[insID][j].macr2 = -1;
                                    IndicatorCalculator.BarSeries[insID][j].macr3 = -1;
                                    IndicatorCalculator.BarSeries[insID][j].CrLine0 = -1;
                                    IndicatorCalculator.BarSeries[insID][j].CrLine1 = -1;
                                    IndicatorCalculator.BarSeries[insID][j].CrLine2 = -1;
                                    IndicatorCalculator.BarSeries[insID][j].CrLine3 = -1;
                                }
                                else if (Ind.Equals("wr"))
                                {
                                    // Clears all cached WR periods on the bar, like the other
                                    // per-period maps below.
                                    IndicatorCalculator.BarSeries[insID][j].WrByPeriod.Clear();
                                }
                                else if (Ind.Equals("vr"))
                                {
                                    IndicatorCalculator.BarSeries[insID][j].VrByPeriod.Clear();
                                }
                                else if (Ind.Equals("atr"))
                                {
                                    IndicatorCalculator.BarSeries[insID][j].AtrByPeriod.Clear();
                                }
                                else if (Ind.Equals("cci"))
                                {
                                    IndicatorCalculator.BarSeries[insID][j].CciByPeriod.Clear();
                                }
                                else if (Ind.Equals("roc"))
                                {
                                    IndicatorCalculator.BarSeries[insID][j].RocByPeriod.Clear();
                                }
                                else if (Ind.Equals("rsi"))
                                {
                                    IndicatorCalculator.BarSeries[insID][j].RsiByPeriod.Clear();
                                }
                                else if (Ind.Equals("bias"))
                                {
                                    IndicatorCalculator.BarSeries[insID][j].N_bias.Clear();
                                }
                                else if (Ind.Equals("arbr"))
                                {
                                    IndicatorCalculator.BarSeries[insID][j].N_arbr.Clear();
                                }
                                else if (Ind.Equals("psy"))
                                {
                                    IndicatorCalculator.BarSeries[insID][j].PsyByPeriod.Clear();
                                    IndicatorCalculator.BarSeries[insID][j].psyma = -1;
                                }
                                // Recomputes only the edited indicator for bar j.
                                IndicatorCalculator.ComputeIndicatorByName(insID, j, Ind);
                            }
                            // The indicator's range is updated once after the loop over all bars.
                            IndicatorCalculator.ComputeIndicatorRange(insID, Ind);
                        }
                        // Refreshes the display even when only colours changed, as for "vol".
                        IndicatorCalculator.RefreshSymbol(FileUtil.FindExchangeIndex(insID));//刷新显示
                    }
                }
            }
            else if (insID.Equals("所有面板"))
                for (int i = 0; i < 3; i++)
                    if (!string.IsNullOrEmpty(IndicatorCalculator.ContractNames[i]))
                        IndicatorCalculator.RefreshSymbol(i);
        }
        /// <summary>
        /// Refills the text boxes with fixed defaults and replaces colorValues with a new array.
        /// Nothing is saved until Save is pressed. Each branch writes fixed text box indices, so
        /// the form must have that many boxes, for example six for "bbiboll". An unknown Ind
        /// changes no values, but the swatches and frames are still redrawn.
        /// </summary>
        private void defaultBtn_Click(object sender, EventArgs e)
        {
            int[] ds;
            if (this.Ind.Equals("ma"))
            {
                // These are the same defaults the save branch notes for MA; the trailing zeros
                // leave the last two periods unused.
                ds = new int[] { 5, 10, 30, 0, 0 };
                for (int i = 0; i < 5; i++)
                    this.paramTextBoxArray[i].Text = ds[i].ToString();
                // A new array detaches the form from the caller's colour array, so later palette
                // clicks edit only this one.
                this.colorValues = new Color[] {
                    Color.FromArgb(255,0,0), 
                    Color.FromArgb(255,160,0), 
                    Color.FromArgb(255,255,0), 
                    Color.FromArgb(160,255,0), 
                    Color.FromArgb(0,160,255)
                };
            }
            else if (this.Ind.Equals("ema"))
            {
                ds = new int[] { 5, 10, 30, 0, 0 };
                for (int i = 0; i < 5; i++)
                    this.paramTextBoxArray[i].Text = ds[i].ToString();
                this.colorValues = new Color[] {
                    Color.FromArgb(255,0,0), 
                    Color.FromArgb(255,160,0), 
                    Color.FromArgb(255,255,0), 
                    Color.FromArgb(160,255,0), 
                    Color.FromArgb(0,160,255)
                };
            }
            else if (this.Ind.Equals("boll"))
            {
                // Default Bollinger settings: period 26 and width 2, with three colours.
                this.paramTextBoxArray[0].Text = "26";
                this.paramTextBoxArray[1].Text = "2";
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,0), 
                    Color.FromArgb(255,160,0), 
                    Color.FromArgb(160,255,0)
                };
            }
            else if (this.Ind.Equals("bbiboll"))
            {
                // BBIBOLL defaults: periods 3, 6, 12 and 24 in boxes 0 to 3, then M = 11 and width
                // = 6 in boxes 4 and 5.
                int[] ids = new int[] { 3, 6, 12, 24 };
                for (int i = 0; i < 4; i++)
                    this.paramTextBoxArray[i].Text = ids[i].ToString();
                this.paramTextBoxArray[4].Text = "11";
                this.paramTextBoxArray[5].Text = "6";
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,0),
                    Color.FromArgb(255,160,0),
                    Color.FromArgb(160,255,0)
                };
            }
            else if (this.Ind.Equals("ene"))
            {
                // ENE defaults: N = 26 and the two extra values 3 and 6, with five colours.
                this.paramTextBoxArray[0].Text = "26";
                this.paramTextBoxArray[1].Text = "3";
                this.paramTextBoxArray[2].Text = "6";
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,255,255), 
                    Color.FromArgb(255,160,0),
                    Color.FromArgb(255,0,0),
                    Color.FromArgb(255,255,0), 
                    Color.FromArgb(160,255,0) 
                };
            }
            else if (this.Ind.Equals("bbi"))
            {
                // BBI shares the four default periods with BBIBOLL but has a single white colour.
                int[] ids = new int[] { 3, 6, 12, 24 };
                for (int i = 0; i < 4; i++)
                    this.paramTextBoxArray[i].Text = ids[i].ToString();
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255)
                };
            }
            else if (this.Ind.Equals("K线"))
            {
                // Colour-only defaults: three colours and no text boxes touched.
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,0,0), 
                    Color.FromArgb(0,255,255),
                    Color.FromArgb(160,160,160)
                };
            }
            else if (this.Ind.Equals("vol"))
            {
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,0,0), 
                    Color.FromArgb(0,255,255)
                };
            }
            else if (this.Ind.Equals("profit"))
            {
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,0,0)
                };
            }
            else if (this.Ind.Equals("obv"))
            {
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,255,0)
                };
            }
            else if (this.Ind.Equals("asi"))
            {
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,255,255)
                };
            }
            else if (this.Ind.Equals("kdj"))
            {
                // KDJ defaults of 9, 3 and 3 already meet save's floor of 3 for the last two.
                ds = new int[] { 9, 3, 3 };
                for (int i = 0; i < 3; i++)
                    this.paramTextBoxArray[i].Text = ds[i].ToString();
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,255,255), 
                    Color.FromArgb(255,160,0),
                    Color.FromArgb(255,0,255)
                };
            }
            else if (this.Ind.Equals("arbr"))
            {
                this.paramTextBoxArray[0].Text = "26";
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255),
                    Color.FromArgb(255,255,0)
                };
            }
            else if (this.Ind.Equals("psy"))
            {
                ds = new int[] { 12, 6 };
                for (int i = 0; i < 2; i++)
                    this.paramTextBoxArray[i].Text = ds[i].ToString();
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255),
                    Color.FromArgb(255,255,0)
                };
            }
            else if (this.Ind.Equals("macd"))
            {
                // The MACD defaults 12 and 26 already meet save's rule that the second exceeds the
                // first.
                ds = new int[] { 12, 26, 9 };
                for (int i = 0; i < 3; i++)
                    this.paramTextBoxArray[i].Text = ds[i].ToString();
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,255,255), 
                    Color.FromArgb(255,160,0), 
                    Color.FromArgb(255,0,0), 
                    Color.FromArgb(0,255,255)
                };
            }
            else if (this.Ind.Equals("dma"))
            {
                // DMA defaults: 10, 50 and 6.
                ds = new int[] { 10, 50, 6 };
                for (int i = 0; i < 3; i++)
                    this.paramTextBoxArray[i].Text = ds[i].ToString();
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255), 
                    Color.FromArgb(255,255,0)
                };
            }
            else if (this.Ind.Equals("wr"))
            {
                // Single-period defaults: 14 for WR and CCI, 24 for VR, 12 for ROC and 26 for ATR
                // and CR.
                this.paramTextBoxArray[0].Text = "14";
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255)
                };
            }
            else if (this.Ind.Equals("vr"))
            {
                this.paramTextBoxArray[0].Text = "24";
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255)
                };
            }
            else if (this.Ind.Equals("cci"))
            {
                this.paramTextBoxArray[0].Text = "14";
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255)
                };
            }
            else if (this.Ind.Equals("roc"))
            {
                this.paramTextBoxArray[0].Text = "12";
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255)
                };
            }
            else if (this.Ind.Equals("atr"))
            {
                this.paramTextBoxArray[0].Text = "26";
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255)
                };
            }
            else if (this.Ind.Equals("dmi"))
            {
                // DMI defaults: 14 and 6, with four colours.
                ds = new int[] { 14, 6 };
                for (int i = 0; i < 2; i++)
                    this.paramTextBoxArray[i].Text = ds[i].ToString();
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,160,0), 
                    Color.FromArgb(160,255,0),
                    Color.FromArgb(255,255,255),
                    Color.FromArgb(160,160,160)
                };
            }
            else if (this.Ind.Equals("rsi"))
            {
                // The third RSI period defaults to 0, which save stores as is because RSI is not
                // clamped.
                ds = new int[] { 7, 14, 0 };
                for (int i = 0; i < 3; i++)
                    this.paramTextBoxArray[i].Text = ds[i].ToString();
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,255,255), 
                    Color.FromArgb(255,255,0),
                    Color.FromArgb(255,160,0)
                };
            }
            else if (this.Ind.Equals("bias"))
            {
                // BIAS defaults: 6, 12 and 24.
                ds = new int[] { 6, 12, 24 };
                for (int i = 0; i < 3; i++)
                    this.paramTextBoxArray[i].Text = ds[i].ToString();
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,255,255), 
                    Color.FromArgb(255,255,0),
                    Color.FromArgb(255,160,0)
                };
            }
            else if (this.Ind.Equals("cr"))
            {
                this.paramTextBoxArray[0].Text = "26";
                this.colorValues = new Color[] {
                    Color.FromArgb(255,255,255), 
                    Color.FromArgb(255,255,0),
                    Color.FromArgb(255,160,0),
                    Color.FromArgb(255,0,0)
                };
            }
            else if (this.Ind.Equals("分时线"))
            {
                // Four default colours for the "分时线" entry, in the order save maps to its four
                // fields.
                this.colorValues = new Color[] { 
                    Color.FromArgb(255,255,255), 
                    Color.FromArgb(255,255,0),
                    Color.FromArgb(255,0,0),
                    Color.FromArgb(0,255,255)
                };
            }

            //设置图片边框，隐藏原边框
            for (int i = 0; i < this.colorCount; i++)
            {
                // Loops over colorCount from construction, so the new default array must have at
                // least that many entries. Every frame is cleared here so that only the first
                // swatch gets one below.
                this.colorPicBox1[i].BackColor = this.colorValues[i];
                this.DeleteBorderPic(this.colorPicBox1[i]);
            }

            // Selection returns to the first indicator colour, as after construction.
            this.showColorIdxTmp = 0;
            this.setPicBorder(colorPicBox1[0]);

            // The old palette frame is cleared, then the first palette swatch matching colour 0 is
            // framed, using the same search as the constructor.
            this.DeleteBorderPic(colorPicBox2[this.showColorIdx]);
            for (int i = 0; i < 37; i++)
            {
                if (NumberHelper.ColorsEqual(colorPicBox2[i].BackColor, colorPicBox1[0].BackColor))
                {
                    setPicBorder(colorPicBox2[i]);
                    this.showColorIdx = i;
                    break;
                }
            }
        }
        /// <summary>
        /// Runs on every close path, including the title-bar close button, so the shared
        /// EditIndicatorForm reference never outlives the form.
        /// </summary>
        private void FormEditInd_FormClosing(object sender, FormClosingEventArgs e)
        {
            IndicatorCalculator.EditIndicatorForm = null;
        }
    }
}
