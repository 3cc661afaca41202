using System.Windows.Forms;

namespace CTPUI
{
    public class FormMarginFee : Form
    {
        public static Label invoker;
        private int panelIndex;
        public FormMarginFee(int panel)
        {
            panelIndex = panel;
        }
    }
}
