/*
 * Holds a trading date and a time, like Bar's first fields.
 */
namespace CTPUI
{
    public class DateAndTime
    {
        public int date;//交易日
        public double time;
    }
}
