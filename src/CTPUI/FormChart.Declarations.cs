/*
 * Static state shared with FormChart's other parts. It holds per-slot profit labels and chart
 * panels, modifier-key flags, layout sizes in pixels and a closing time value. It also declares
 * the delegate types FormChart's callbacks use to run UI updates from other threads or forms. The
 * arrays have three entries, one per instrument slot, matching the three slots
 * FormChangeInstrument walks through.
 */
using System.Windows.Forms;

namespace CTPUI
{
    public partial class FormChart : Form
    {
        /// <summary>
        /// Indexed by instrument slot 0–2; entries are null until assigned elsewhere.
        /// </summary>
        public static Label[] closeProfits = new Label[3];
        public static Label[] floatProfits = new Label[3];
        /// <summary>
        /// Static flags, so every instance and every caller sees the same key state.
        /// </summary>
        public static bool withCtrl = false;
        public static bool withShift = false;
        public static bool withAlt = false;
        public static bool withF1 = false;
        public static bool withF2 = false;
        public static bool needLog = false;
        /// <summary>
        /// Layout sizes in pixels; the zero-valued ones start unset and are expected to be computed
        /// before drawing.
        /// </summary>
        public static int panelHeight = 0;
        public static int topMarginInd = 16;
        public static int bottomMargin = 10;
        public static int formDetailWidth = 0;
        public static int sideWidth = 20;
        public static int leftWidth = 0;
        public static int splitWidth = 20;
        public static int panelWidth = 0;
        public static int leftMargin = 40;
        public static int rightMargin = 0;
        public static int diagramWidth = 0;
        public static string lastPtText = string.Empty;
        public static double endTime = 151500;
        public static PictureBox[] panels = new PictureBox[3];
        /// <summary>
        /// Signatures for cross-form and cross-thread callbacks, invoked via Control.Invoke, as
        /// FormChangeInstrument and FormWarn do.
        /// </summary>
        public delegate void del_BeforeLogin();
        public delegate void del_EnableLoginBtn(bool enable);
        public delegate void del_EnablePrdBtn(bool enable);
        public delegate void del_UpdateFloatProfit(int index, double askPrice, double bidPrice, int askVolume, int bidVolume, bool mstLg);
        public delegate void del_UpdateCloseProfit(int index);
        public delegate void del_UpdateFormChartText();
        public delegate void del_ControlTimer1(bool start);
        public delegate void del_UpdateTriggerReport(int index);
        public delegate void del_Report(string str);
        public delegate void del_SaveAccounts();
        public delegate void del_EnableAccList(bool enable);
        /// <summary>
        /// Takes the slot index 0–2, the same kind of argument FormChangeInstrument passes along
        /// with updateInsCallback.
        /// </summary>
        public delegate void del_UpdateIns(int index);
        public delegate void del_UpdateBackhandImage(int index);
        public delegate void del_DivideLinePanel(int index);
        public delegate void del_DivideBarsPanel(int index);
        public delegate void del_Active();
        public delegate void del_ShowWarns();
    }
}
