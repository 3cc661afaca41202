/*
 * Pairs a date-and-time value with a deal record of type, lot, direction, price and profit.
 */
namespace CTPUI
{
    public class DateTimeDeal
    {
        /// <summary>
        /// Both fields start as new instances rather than null.
        /// </summary>
        public DateAndTime dateTime = new DateAndTime();
        public Deal deal = new Deal();
    }
    public class Deal
    {
        public string type = string.Empty;
        public int lot;
        public string direction = string.Empty;
        public double price;
        public double profit;
    }
}
