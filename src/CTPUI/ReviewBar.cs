/*
 * Plain data holders for the review charts, with no methods: ReviewBar keeps one bar's prices,
 * position figures, deals and indicator values, while SampleBar, SampleOrder and ChartSegment
 * carry smaller integer or mixed records. Every collection and array field is created along with
 * its object, so each new bar starts with its own empty dictionaries, its own deal list and its
 * own fixed-length arrays, shared with no other bar.
 */
using System.Collections.Generic;

namespace CTPUI
{
    //bar info class
    public class ReviewBar
    {
        public double OpenPrice, HighPrice, ClosePrice;//开盘价 最高价 收盘价 交易中除了OHLC没有其他数据来自合约行情

        /// <summary>
        /// Unlike OpenPrice, HighPrice and ClosePrice, which start at 0, the low starts at 1000000;
        /// mainL below and SampleBar.LowPrice use the same start value.
        /// </summary>
        public double LowPrice = 1000000;

        public DateAndTime dateTime = new DateAndTime();
        public int days;                                                //days 持仓天数
        public int vol;                                                 //vol 当前持有合约手数
        public double cost;                                             //cost 成本均价
        public double profit;
        public double maxProfit;
        public double maxReduce;
        public int winLots;
        public double winAmt;                                           //盈利亏损次数和均值
        public int lossLots;
        public double lossAmt;                                          //盈利亏损次数和均值
        public int TotalVolume;                                         //成交量 画量柱
        public double OpenInterest;                                     //持仓量
        public int OnBalanceVolume;
        public double AsiValue, mid;


        public double mainH;                                            //主图指标H和L
        public double mainL = 1000000;

        public Dictionary<string, double> IndicatorHigh = new Dictionary<string, double>();    //指定副图指标按需画线：E或D的前HH和前LL
        public Dictionary<string, double> IndicatorLow = new Dictionary<string, double>();
        public Dictionary<int, double> N_lastH = new Dictionary<int, double>();
        public Dictionary<int, double> N_lastL = new Dictionary<int, double>();

        public Dictionary<int, double> MovingAverageByPeriod = new Dictionary<int, double>();
        public Dictionary<int, double> EmaByPeriod = new Dictionary<int, double>();
        public List<Deal> deals = new List<Deal>();                 //成交
        /// <summary>
        /// Both arrays have exactly four slots, so writing index 4 or higher throws
        /// IndexOutOfRangeException.
        /// </summary>
        public double[] boll = new double[4];
        public int bollN;
        public double bollQ;
        public double[] bbiboll = new double[4];
        public int bbibollM;
        public double bbibollQ;
        public int CrPeriod;
        /// <summary>
        /// int[] keys compare by reference, not by contents, so a lookup with a new array such as
        /// new int[] {5, 10} misses an entry stored under a different array holding 5 and 10;
        /// callers must reuse the same array instance.
        /// </summary>
        public Dictionary<int[], double[]> EneBandsByParams = new Dictionary<int[], double[]>();   //UP LO
        public Dictionary<int[], double> BbiByParams = new Dictionary<int[], double>();


        public int[] kdjParams = new int[3];        //kdjParams
        public Dictionary<int, double> RsvByPeriod = new Dictionary<int, double>(); //kdj
        /// <summary>
        /// Start values differ per field: K and D begin at -1 but J at 1000000, so any check for an
        /// unset value must use that field's own start value.
        /// </summary>
        public double KValue = -1, DValue = -1, JValue = 1000000;
        public double sumRise = -1, sumFall = -1;
        public double CrValue = -1;
        public double macr0 = -1, macr1 = -1, macr2 = -1, macr3 = -1;
        public double CrLine0 = -1, CrLine1 = -1, CrLine2 = -1, CrLine3 = -1;

        /// <summary>
        /// Three slots, filled by index 0 to 2; a fourth parameter would need a larger array.
        /// </summary>
        public int[] macdParams = new int[3];       //macdParams->N1-N2,N3
        public double DiffLine = 1000000, SignalLine = 1000000, macd = 1000000;

        public int[] dmaParams = new int[3];        //dmaParams->N1,N2,N3
        public double dmadif = 1000000, DmaValue = 1000000;

        public Dictionary<int, double> WilliamsRByPeriod = new Dictionary<int, double>();
        public Dictionary<int, double> VolumeRatioByPeriod = new Dictionary<int, double>();

        public double TrueRange = -1;
        public Dictionary<int, double> AtrByPeriod = new Dictionary<int, double>();
        /// <summary>
        /// Same reference-keyed int[] rule as EneBandsByParams and BbiByParams.
        /// </summary>
        public Dictionary<int[], double[]> DmiByParams = new Dictionary<int[], double[]>();

        public Dictionary<int, double> MeanDeviationByPeriod = new Dictionary<int, double>();
        public Dictionary<int, double> CciByPeriod = new Dictionary<int, double>();
        public Dictionary<int, double> RocByPeriod = new Dictionary<int, double>();
        public Dictionary<int, double[]> RsiByPeriod = new Dictionary<int, double[]>();

        public Dictionary<int, double> N_bias = new Dictionary<int, double>();

        public Dictionary<int, double[]> N_arbr = new Dictionary<int, double[]>();
        public int[] psyParams = new int[2];
        public Dictionary<int, double> PsyByPeriod = new Dictionary<int, double>();
        public double psyma = -1;
    }

    //sample bar class
    public class SampleBar
    {
        /// <summary>
        /// Prices here are int rather than double as in ReviewBar; LowPrice again starts at 1000000
        /// while the other three start at 0.
        /// </summary>
        public int OpenPrice, HighPrice, LowPrice = 1000000, ClosePrice;       //Open High Low Close
    }

    //sample list
    public class SampleOrder
    {
        public int Price, Direction, UnfilledQuantity, refID;         //Direction 买1 卖-1
    }

    public class ChartSegment
    {
        public int date, time, V;
        public double ind, C;
    }
}
