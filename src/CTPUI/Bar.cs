/*
 * Holds one price bar: its trading date, time, open, high, low, close, volume and open interest,
 * plus per-bar caches of indicator results keyed by period, by string or by parameter arrays. The
 * class has no methods, so any code that fills or reads the caches works on these public fields
 * directly. Several fields start at a sentinel instead of zero, so a stored zero can be told apart
 * from a value never set. Low, mainL, KdjJ and the MACD and DMA values start at 1e+6. KdjK, KdjD,
 * the CR fields, TrueRange and psyma start at -1.
 */
using System.Collections.Generic;

namespace CTPUI
{
    public class Bar
    {
        public int date;//交易日

        public double time;

        public double Open;

        public double High;

        /// <summary>
        /// Starts at 1e+6 while High starts at 0, so a running minimum seeded from this field is
        /// replaced by the first lower price, and a running maximum seeded from High by the first
        /// higher one.
        /// </summary>
        public double Low = 1e+6;

        public double Close;

        public int Volume;

        public double OpenInterest;

        public int OnBalanceVolume;

        public double AccumulativeSwingIndex;

        public double profit;

        //多日最高，最低
        public double mainH;

        /// <summary>
        /// Same 1e+6 start as Low, for the multi-day low that pairs with mainH.
        /// </summary>
        public double mainL = 1e+6;

        /// <summary>
        /// Keyed by a string, unlike the period-keyed dictionaries below; IndicatorLows uses the
        /// same keys in the same way.
        /// </summary>
        public Dictionary<string, double> IndicatorHighs = new Dictionary<string, double>();

        public Dictionary<string, double> IndicatorLows = new Dictionary<string, double>();

        public Dictionary<int, double> N_lastH = new Dictionary<int, double>();

        public Dictionary<int, double> N_lastL = new Dictionary<int, double>();

        public Dictionary<int, double> MovingAverageByPeriod = new Dictionary<int, double>();

        public Dictionary<int, double> ExponentialMovingAverageByPeriod = new Dictionary<int, double>();

        public List<Deal> strgDeals = new List<Deal>();

        public int bollN;

        public double bollQ;

        /// <summary>
        /// Fixed at four elements and kept beside bollN and bollQ; bbiboll below has the same
        /// four-slot shape.
        /// </summary>
        public double[] boll = new double[4];

        public int bbibollM;

        public double bbibollQ;

        public double[] bbiboll = new double[4];

        /// <summary>
        /// Keys are int arrays, and a Dictionary compares arrays by reference. A lookup only
        /// succeeds with the same array instance that stored the value, not with another array
        /// holding equal numbers. BbiValuesByParams and DmiByParams follow the same rule.
        /// </summary>
        public Dictionary<int[], double[]> EneValuesByParams = new Dictionary<int[], double[]>();

        public Dictionary<int[], double> BbiValuesByParams = new Dictionary<int[], double>();

        public int[] kdjParams = new int[3];

        public Dictionary<int, double> RsvByPeriod = new Dictionary<int, double>();

        /// <summary>
        /// K and D start at -1, while KdjJ starts at 1e+6.
        /// </summary>
        public double KdjK = -1;

        public double KdjD = -1;

        public double KdjJ = 1e+6;

        public double sumRise = -1;

        public double sumFall = -1;

        public double CrValue = -1;

        public double macr0 = -1;

        public double macr1 = -1;

        public double macr2 = -1;

        public double macr3 = -1;

        public double CrLine0 = -1;

        public double CrLine1 = -1;

        public double CrLine2 = -1;

        public double CrLine3 = -1;

        //需要的参数也写在这里
        public int[] macdParams = new int[3];

        public double MacdDif = 1e+6;

        public double MacdDea = 1e+6;

        public double macd = 1e+6;

        public int CrPeriod;

        public double mid;

        //需要的参数也写在这里
        public int[] dmaParams = new int[3];

        public double dmadif = 1e+6;

        public double DmaValue = 1e+6;

        public Dictionary<int, double> WrByPeriod = new Dictionary<int, double>();

        public Dictionary<int, double> VrByPeriod = new Dictionary<int, double>();

        public double TrueRange = -1;

        public Dictionary<int, double> AtrByPeriod = new Dictionary<int, double>();

        public Dictionary<int[], double[]> DmiByParams = new Dictionary<int[], double[]>();

        public Dictionary<int, double> MdByPeriod = new Dictionary<int, double>();

        public Dictionary<int, double> CciByPeriod = new Dictionary<int, double>();

        public Dictionary<int, double> RocByPeriod = new Dictionary<int, double>();

        /// <summary>
        /// Each period maps to an array of values rather than a single number, as N_arbr does
        /// below.
        /// </summary>
        public Dictionary<int, double[]> RsiByPeriod = new Dictionary<int, double[]>();

        public Dictionary<int, double> N_bias = new Dictionary<int, double>();

        public Dictionary<int, double[]> N_arbr = new Dictionary<int, double[]>();

        //需要的参数也写在这里
        public int[] psyParams = new int[2];

        public Dictionary<int, double> PsyByPeriod = new Dictionary<int, double>();

        public double psyma = -1;
    }
}
