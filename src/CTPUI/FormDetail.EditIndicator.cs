/*
 * Opens one editor window for the parameters and colours of a single indicator on a single
 * product. The static method turns the indicator key into four arrays that line up in pairs:
 * parameter labels with their current values, read from IndicatorCalculator's per-product tables,
 * and colour labels with the current colours, read from its shared colour fields. It also builds a
 * hint text and passes everything to a new FormEditInd. The form is stored in
 * IndicatorCalculator.EditIndicatorForm before it is shown, and that static reference is what
 * stops a second editor from opening. Each label chain must be changed together with its matching
 * value chain, because the form gets them as separate arrays that are paired only by index.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using TechnicalIndicators;

namespace CTPUI
{
    public partial class FormDetail : Form
    {
        #region 修改指标
        /// <summary>
        /// The attribute keeps the JIT from inlining this method into its callers. A key that
        /// matches none of the branches below still opens a form, with every array null and the
        /// default hint followed by the deletion note.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void openFormEditInd(String prdID, String ind, Boolean review)
        {
            // 不要打开两个窗口
            if (IndicatorCalculator.EditIndicatorForm != null || String.IsNullOrEmpty(prdID) || String.IsNullOrEmpty(ind)) return;

            // 各个指标的参数名（参数个数和数值见后面）
            String[] inds_N = new String[] { "arbr", "wr", "vr", "cci", "roc", "atr", "cr" };
            // This stays null for K线, 分时线, profit, vol, obv and asi, which have colours but no
            // numeric parameters, and values stays null for the same six keys.
            String[] pattern = null;
            // These seven keys share the single label N, and the value chain below reads one
            // scalar for each of them from that indicator's own table.
            if (inds_N.Contains(ind))
            {
                // One label here means exactly one value further down, for example arbr gets
                // ArbrPeriod[prdID].
                pattern = new String[] { "N" };
            }
            else if (ind.Equals("ma") || ind.Equals("ema"))
            {
                // ma and ema get five period labels, matched to indices 0 to 4 of MaPeriods or
                // EmaPeriods.
                pattern = new String[] { "N1", "N2", "N3", "N4", "N5" };
            }
            else if (ind.Equals("boll"))
            {
                // For boll, N is paired with BollPeriod and Q with BollWidth, in that order.
                pattern = new String[] { "N", "Q" };
            }
            else if (ind.Equals("bbiboll"))
            {
                // For bbiboll, the four periods come from BbiBollPeriods[0..3], M from
                // BbibollPeriod and Q from BbibollWidth, so this label order must match the value
                // order further down.
                pattern = new String[] { "N1", "N2", "N3", "N4", "M", "Q" };
            }
            else if (ind.Equals("ene"))
            {
                // For ene, N is EnePeriod, and M1 and M2 are BucketRanges[0] and BucketRanges[1].
                pattern = new String[] { "N", "M1", "M2" };
            }
            else if (ind.Equals("bbi"))
            {
                pattern = new String[] { "N1", "N2", "N3", "N4" };
            }
            else if (ind.Equals("kdj"))
            {
                // kdj uses the same three label names as ene, but its values come from KdjParams,
                // and its hint later asks for M1 and M2 of at least 3.
                pattern = new String[] { "N", "M1", "M2" };
            }
            else if (ind.Equals("psy") || ind.Equals("dmi"))
            {
                // psy and dmi each have two parameters, read from index 0 and 1 of their own
                // per-product arrays.
                pattern = new String[] { "N", "M" };
            }
            else if (ind.Equals("macd") || ind.Equals("dma"))
            {
                // For macd, N1, N2 and M are CycleRanges[0], [1] and [2]; the hint later asks for
                // N2 > N1.
                pattern = new String[] { "N1", "N2", "M" };
            }
            else if (ind.Equals("rsi") || ind.Equals("bias"))
            {
                pattern = new String[] { "N1", "N2", "N3" };
            }

            // 各个指标的参数值
            Double[] values = null;
            // Each branch indexes a per-product table with prdID, so the values shown are this
            // product's settings. The branch must give as many numbers as the label branch above
            // gives names for the same key, or the labels and values shift against each other.
            if (ind.Equals("ma"))
            {
                values = new Double[] {
                    IndicatorCalculator.MaPeriods[prdID][0], 
                    IndicatorCalculator.MaPeriods[prdID][1], 
                    IndicatorCalculator.MaPeriods[prdID][2], 
                    IndicatorCalculator.MaPeriods[prdID][3], 
                    IndicatorCalculator.MaPeriods[prdID][4]
                };
            }
            else if (ind.Equals("ema"))
            {
                values = new Double[] {
                    IndicatorCalculator.EmaPeriods[prdID][0],
                    IndicatorCalculator.EmaPeriods[prdID][1],
                    IndicatorCalculator.EmaPeriods[prdID][2],
                    IndicatorCalculator.EmaPeriods[prdID][3], 
                    IndicatorCalculator.EmaPeriods[prdID][4]
                };
            }
            else if (ind.Equals("boll"))
            {
                // Two scalars per product, the period and the band width, labelled N and Q above.
                values = new Double[] {
                    IndicatorCalculator.BollPeriod[prdID], 
                    IndicatorCalculator.BollWidth[prdID]
                };
            }
            else if (ind.Equals("bbiboll"))
            {
                // These six values mix one array and two scalar tables, in the order N1 to N4, M,
                // Q.
                values = new Double[] {
                    IndicatorCalculator.BbiBollPeriods[prdID][0],
                    IndicatorCalculator.BbiBollPeriods[prdID][1],
                    IndicatorCalculator.BbiBollPeriods[prdID][2],
                    IndicatorCalculator.BbiBollPeriods[prdID][3], 
                    IndicatorCalculator.BbibollPeriod[prdID], 
                    IndicatorCalculator.BbibollWidth[prdID]
                };
            }
            else if (ind.Equals("ene"))
            {
                // The M1 and M2 values are read from BucketRanges, a table whose name does not
                // follow the indicator key.
                values = new Double[] {
                    IndicatorCalculator.EnePeriod[prdID], 
                    IndicatorCalculator.BucketRanges[prdID][0], 
                    IndicatorCalculator.BucketRanges[prdID][1]
                };
            }
            else if (ind.Equals("bbi"))
            {
                values = new Double[] {
                    IndicatorCalculator.BbiPeriods[prdID][0],
                    IndicatorCalculator.BbiPeriods[prdID][1],
                    IndicatorCalculator.BbiPeriods[prdID][2], 
                    IndicatorCalculator.BbiPeriods[prdID][3]
                };
            }
            else if (ind.Equals("kdj"))
            {
                values = new Double[] {
                    IndicatorCalculator.KdjParams[prdID][0],
                    IndicatorCalculator.KdjParams[prdID][1],
                    IndicatorCalculator.KdjParams[prdID][2]
                };
            }
            else if (ind.Equals("arbr"))
            {
                // Single-parameter indicators keep a scalar per product, not an array, so the
                // value is wrapped in a one-element array here.
                values = new Double[] { IndicatorCalculator.ArbrPeriod[prdID] };
            }
            else if (ind.Equals("psy"))
            {
                values = new Double[] {
                    IndicatorCalculator.PsyPeriods[prdID][0], 
                    IndicatorCalculator.PsyPeriods[prdID][1]
                };
            }
            else if (ind.Equals("macd"))
            {
                // The three macd numbers are read from CycleRanges rather than from a table named
                // after macd.
                values = new Double[] {
                    IndicatorCalculator.CycleRanges[prdID][0],
                    IndicatorCalculator.CycleRanges[prdID][1], 
                    IndicatorCalculator.CycleRanges[prdID][2]
                };
            }
            else if (ind.Equals("dma"))
            {
                values = new Double[] {
                    IndicatorCalculator.DmaPeriods[prdID][0],
                    IndicatorCalculator.DmaPeriods[prdID][1],
                    IndicatorCalculator.DmaPeriods[prdID][2]
                };
            }
            else if (ind.Equals("wr"))
            {
                values = new Double[] { IndicatorCalculator.WrPeriod[prdID] };
            }
            else if (ind.Equals("vr"))
            {
                // The single N for vr comes from DipCounts.
                values = new Double[] { IndicatorCalculator.DipCounts[prdID] };
            }
            else if (ind.Equals("cci"))
            {
                values = new Double[] { IndicatorCalculator.CciPeriods[prdID] };
            }
            else if (ind.Equals("roc"))
            {
                values = new Double[] { IndicatorCalculator.RocPeriods[prdID] };
            }
            else if (ind.Equals("atr"))
            {
                values = new Double[] { IndicatorCalculator.AtrPeriod[prdID] };
            }
            else if (ind.Equals("dmi"))
            {
                values = new Double[] { 
                    IndicatorCalculator.DmiPeriods[prdID][0], 
                    IndicatorCalculator.DmiPeriods[prdID][1]
                };
            }
            else if (ind.Equals("rsi"))
            {
                // For rsi a period of 0 is allowed; the hint set below says it means that RSI line
                // is not wanted.
                values = new Double[] {
                    IndicatorCalculator.RsiPeriods[prdID][0],
                    IndicatorCalculator.RsiPeriods[prdID][1],
                    IndicatorCalculator.RsiPeriods[prdID][2]
                };
            }
            else if (ind.Equals("bias"))
            {
                values = new Double[] {
                    IndicatorCalculator.BiasPeriods[prdID][0], 
                    IndicatorCalculator.BiasPeriods[prdID][1], 
                    IndicatorCalculator.BiasPeriods[prdID][2]
                };
            }
            else if (ind.Equals("cr"))
            {
                // The single N for cr comes from CrossCounts.
                values = new Double[] { IndicatorCalculator.CrossCounts[prdID] };
            }

            // 各个指标的参数颜色名
            String[] pattern_c = null;
            // Colour labels exist for 26 keys, six more than the parameter labels, because the
            // chart types without parameters can also be recoloured. The nine keys listed here
            // each get the one generic label 指标颜色.
            String[] inds_c = new String[] { "profit", "bbi", "obv", "asi", "wr", "vr", "cci", "roc", "atr" };
            // bbi is in this list, so it gets a single colour even though it has four period
            // parameters.
            if (inds_c.Contains(ind))
            {
                pattern_c = new String[] { "指标颜色" };
            }
            else if (ind.Equals("ma") || ind.Equals("ema"))
            {
                pattern_c = new String[] { "均线1颜色", "均线2颜色", "均线3颜色", "均线4颜色", "均线5颜色" };
            }
            else if (ind.Equals("boll") || ind.Equals("bbiboll"))
            {
                // boll and bbiboll share the same three band labels, but their colours are read
                // from separate fields below.
                pattern_c = new String[] { " 中轨颜色 ", " 上轨颜色", " 下轨颜色" };
            }
            else if (ind.Equals("ene"))
            {
                // ene has five colour labels (the middle band and two upper and two lower bands)
                // but only three parameters.
                pattern_c = new String[] { " 中轨颜色", "上轨1颜色", "上轨2颜色", "下轨1颜色", "下轨2颜色" };
            }
            else if (ind.Equals("K线"))
            {
                pattern_c = new String[] { " 阳线颜色", " 阴线颜色", " 星线颜色" };
            }
            else if (ind.Equals("vol"))
            {
                pattern_c = new String[] { " 阳量颜色", " 阴量颜色" };
            }
            else if (ind.Equals("kdj"))
            {
                pattern_c = new String[] { "\u3000K颜色", "\u3000D颜色", "\u3000J颜色" };
            }
            else if (ind.Equals("arbr"))
            {
                pattern_c = new String[] { " AR颜色", " BR颜色" };
            }
            else if (ind.Equals("psy"))
            {
                pattern_c = new String[] { " PSY颜色", " PSYMA颜色" };
            }
            else if (ind.Equals("macd"))
            {
                // macd gets four colours, the two lines plus separate rising and falling bar
                // colours, against its three parameters.
                pattern_c = new String[] { " 快线颜色", " 慢线颜色", " 阳柱颜色", " 阴柱颜色" };
            }
            else if (ind.Equals("dma"))
            {
                pattern_c = new String[] { " DIF颜色", " DMA颜色" };
            }
            else if (ind.Equals("dmi"))
            {
                // dmi has four colour labels but only the two parameters N and M.
                pattern_c = new String[] { " HDI颜色", " LDI颜色", " ADX颜色", "ADXR颜色" };
            }
            else if (ind.Equals("rsi"))
            {
                pattern_c = new String[] { " RSI1颜色", " RSI2颜色", " RSI3颜色" };
            }
            else if (ind.Equals("bias"))
            {
                pattern_c = new String[] { "BIAS1颜色", "BIAS2颜色", "BIAS3颜色" };
            }
            else if (ind.Equals("cr"))
            {
                pattern_c = new String[] { "\u3000CR1颜色", "\u3000CR2颜色", "\u3000CR3颜色", "\u3000CR4颜色" };
            }
            else if (ind.Equals("分时线"))
            {
                // 分时线 pairs two line colours with two volume-bar colours.
                pattern_c = new String[] { "分时线颜色", "均价线颜色", "\u3000阳量颜色", "\u3000阴量颜色" };
            }

            // 各个指标的参数颜色值
            Color[] colors = null;
            // The colour reads below do not use prdID, so the colours an indicator shows are the
            // same whatever product opened the editor.
            if (ind.Equals("ma"))
            {
                // ma takes HeatColors[0..4]; index 0 goes with the label 均线1颜色, and so on.
                colors = new Color[] {
                    IndicatorCalculator.HeatColors[0], IndicatorCalculator.HeatColors[1],
                    IndicatorCalculator.HeatColors[2], IndicatorCalculator.HeatColors[3],
                    IndicatorCalculator.HeatColors[4]
                };
            }
            else if (ind.Equals("ema"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.EmaColors[0], IndicatorCalculator.EmaColors[1], 
                    IndicatorCalculator.EmaColors[2], IndicatorCalculator.EmaColors[3], 
                    IndicatorCalculator.EmaColors[4]
                };
            }
            else if (ind.Equals("boll"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.BollColors[0], 
                    IndicatorCalculator.BollColors[1], 
                    IndicatorCalculator.BollColors[2]
                };
            }
            else if (ind.Equals("bbiboll"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.BbiBollColors[0], IndicatorCalculator.BbiBollColors[1], 
                    IndicatorCalculator.BbiBollColors[2]
                };
            }
            else if (ind.Equals("ene"))
            {
                colors = new Color[] {
                    IndicatorCalculator.EnvelopeColors[0], IndicatorCalculator.EnvelopeColors[1], 
                    IndicatorCalculator.EnvelopeColors[2], IndicatorCalculator.EnvelopeColors[3], 
                    IndicatorCalculator.EnvelopeColors[4]
                };
            }
            else if (ind.Equals("bbi"))
            {
                // bbi's single colour comes from BackColor.
                colors = new Color[] { IndicatorCalculator.BackColor };
            }
            else if (ind.Equals("K线"))
            {
                // K线 reads its rising, falling and doji candle colours from WarningColors[0..2].
                colors = new Color[] { 
                    IndicatorCalculator.WarningColors[0], IndicatorCalculator.WarningColors[1], IndicatorCalculator.WarningColors[2]
                };
            }
            else if (ind.Equals("vol"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.LineColors[0], IndicatorCalculator.LineColors[1]
                };
            }
            else if (ind.Equals("profit"))
            {
                // profit, obv and asi each read a single scalar colour field.
                colors = new Color[] { IndicatorCalculator.ErrorColor };
            }
            else if (ind.Equals("obv"))
            {
                colors = new Color[] { IndicatorCalculator.NoteColor };
            }
            else if (ind.Equals("asi"))
            {
                colors = new Color[] { IndicatorCalculator.AsiColor };
            }
            else if (ind.Equals("kdj"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.BandColors[0], 
                    IndicatorCalculator.BandColors[1], 
                    IndicatorCalculator.BandColors[2]
                };
            }
            else if (ind.Equals("arbr"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.ArbrColors[0], IndicatorCalculator.ArbrColors[1]
                };
            }
            else if (ind.Equals("psy"))
            {
                colors = new Color[] {
                     IndicatorCalculator.PsyColors[0], IndicatorCalculator.PsyColors[1]
                };
            }
            else if (ind.Equals("macd"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.GradeColors[0], IndicatorCalculator.GradeColors[1], 
                    IndicatorCalculator.GradeColors[2], IndicatorCalculator.GradeColors[3]
                };
            }
            else if (ind.Equals("dma"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.DmaColors[0], IndicatorCalculator.DmaColors[1]
                };
            }
            else if (ind.Equals("wr"))
            {
                colors = new Color[] { IndicatorCalculator.ForeColor };
            }
            else if (ind.Equals("vr"))
            {
                colors = new Color[] { IndicatorCalculator.SelectionColor };
            }
            else if (ind.Equals("cci"))
            {
                colors = new Color[] { IndicatorCalculator.CciColor };
            }
            else if (ind.Equals("roc"))
            {
                colors = new Color[] { IndicatorCalculator.CursorColor };
            }
            else if (ind.Equals("atr"))
            {
                colors = new Color[] { IndicatorCalculator.AtrColor };
            }
            else if (ind.Equals("dmi"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.DmiColors[0], IndicatorCalculator.DmiColors[1],
                    IndicatorCalculator.DmiColors[2], IndicatorCalculator.DmiColors[3]
                };
            }
            else if (ind.Equals("rsi"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.BorderColors[0], IndicatorCalculator.BorderColors[1],
                    IndicatorCalculator.BorderColors[2]
                };
            }
            else if (ind.Equals("bias"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.BiasColors[0], IndicatorCalculator.BiasColors[1],
                    IndicatorCalculator.BiasColors[2]
                };
            }
            else if (ind.Equals("cr"))
            {
                colors = new Color[] { 
                    IndicatorCalculator.CrColors[0], IndicatorCalculator.CrColors[1],
                    IndicatorCalculator.CrColors[2],
                    IndicatorCalculator.CrColors[3]
                };
            }
            else if (ind.Equals("分时线"))
            {
                // 分时线 combines the two scalar fields HeaderTextColor and LineMainIndColor with
                // TrendColors[0] and [1], in the same order as its labels.
                colors = new Color[] {
                    IndicatorCalculator.HeaderTextColor, 
                    IndicatorCalculator.LineMainIndColor,
                    IndicatorCalculator.TrendColors[0],
                    IndicatorCalculator.TrendColors[1]
                };
            }

            // 提示
            String hint = "要求所有参数 > 0";
            // These are the same seven keys as inds_N, the indicators whose only parameter is N.
            String[] inds_hint_1 = new String[] { "arbr", "wr", "vr", "cci", "roc", "atr", "cr" };
            if (inds_hint_1.Contains(ind))
            {
                hint = "要求 N > 0";
            }
            else if (ind.Equals("kdj"))
            {
                // For kdj the text becomes the requirement, then a blank line, then the deletion
                // note.
                hint = "要求 N > 0，M1、M2 >= 3";
            }
            else if (ind.Equals("macd"))
            {
                hint = "要求所有参数 > 0，N2 > N1";
            }
            else if (ind.Equals("rsi"))
            {
                // For rsi this replaces the positivity rule, because zero is a valid value here.
                hint = "参数为0\r\n\r\n表示不要这条RSI线";
            }
            // These are the six keys without parameters. The hint is emptied for them. Every other
            // key, including an unmatched one, gets two line breaks so the next sentence starts a
            // new paragraph.
            String[] inds_hint_2 = new String[6] { "K线", "分时线", "profit", "vol", "obv", "asi" };
            if (inds_hint_2.Contains(ind)) hint = String.Empty;
            else hint += "\r\n\r\n";
            // Worked cases: K线 and 分时线 end with an empty hint, vol ends with only the deletion
            // sentence, and boll ends with "要求所有参数 > 0", a blank line and the deletion sentence.
            if (!ind.Equals("K线") && !ind.Equals("分时线"))
            {
                hint += "不需要此指标，可回刚才菜单删除";
            }

            // 编辑窗口
            IndicatorCalculator.EditIndicatorForm = new FormEditInd(prdID, ind,
                pattern, values, pattern_c, colors, hint, review);
            // The reference is assigned before Show, so the guard at the top blocks a second call
            // at once. Another editor can open only after this reference is set back to null.
            IndicatorCalculator.EditIndicatorForm.Show();
        }
        #endregion
    }
}
