/*
 * Declares the public delegate types of FormLogin and no instances or handlers. The signatures
 * cover adding, editing and removing rows keyed by an instrument ID string, switching controls and
 * timers on or off with a bool, reporting a string, and setting a progress value. The rest are
 * parameterless actions such as login, buy and sell short.
 */
using System.Windows.Forms;
namespace CTPUI
{
    public partial class FormLogin : Form
    {
        public delegate void del_AddLine(string insID, double C, double askP, double bidP, int askV, int bidV, double uppLmt, double lowLmt, double todayO, int todayV, double OI);
        public delegate void del_BeforeLogin();
        public delegate void del_Buy();
        /// <summary>
        /// Of the three timers, only timer 2 has a delegate that takes an interval.
        /// </summary>
        public delegate void del_ChangeTimer2Intv(int interval);
        public delegate void del_ControlTimer1(bool start);
        public delegate void del_ControlTimer2(bool start);
        public delegate void del_ControlTimer3(bool start);
        /// <summary>
        /// Takes the same parameters as del_AddLine except uppLmt, lowLmt and todayO.
        /// </summary>
        public delegate void del_EditTable(string insID, double C, double askP, double bidP, int askV, int bidV, int todayV, double OI);
        public delegate void del_EnableAccList(bool enable);
        public delegate void del_EnableEntryBtn(bool enable);
        public delegate void del_EnableLoginBtn(bool enable);
        public delegate void del_EnablePrdBtn(bool enable);
        public delegate void del_HideRandomLoginBtn();
        public delegate void del_Login();
        public delegate void del_RandomLogin();
        public delegate void del_RemoveLine(string insID);
        public delegate void del_Report(string str);
        public delegate void del_SaveAccounts();
        public delegate void del_SellShort();
        public delegate void del_SetProgressBar(int val);
        public delegate void del_UpdateInsInput();
        public delegate void del_UpdateOrderList(bool vir);
        public delegate void del_UpdatePositionList(bool vir);
    }
}
