using System.Windows.Forms;

namespace CTPUI
{
    // Only the type is used (IndicatorCalculator.VarsForm); nothing opens this window.
    public class FormVars : Form
    {
    }
}
