/*
 * Declares delegate types nested in the partial FormDetail form; each returns void, and only the
 * order-list and position-list delegates take a bool argument.
 */
using System.Windows.Forms;


namespace CTPUI
{
    public partial class FormDetail : Form
    {
        public delegate void del_UpdateBackhand();
        public delegate void del_UpdateOrderList(bool vir);
        public delegate void del_UpdatePositionList(bool vir);
        public delegate void del_UpdatePriceList();
        public delegate void del_UpdatePrepareLots();
        public delegate void del_UpdateLotLimit();
        public delegate void del_UpdateInformation();
    }
}
