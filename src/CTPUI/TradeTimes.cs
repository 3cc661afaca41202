/*
 * Public integer fields with preset defaults, plus a rests array that starts out null.
 */
namespace CTPUI
{
    public class TradeTimes
	{
        public int begin;
        public int[] rests;
        public int end = 240000;
        public int wkBegin = 90000;
        public int wkEnd = -23000;
        public int tdBegin = 210000;
        public int tdEnd = 150000;
    }

}
