/*
 * Numeric, text-formatting and colour helpers for the UI, together with bindings to native
 * exports. Decimal rounding works on digit strings instead of floating-point arithmetic.
 * ExpandExponent turns exponent notation into plain digits, RoundDecimalString rounds those digits
 * with manual carries, and RoundDouble parses the result back to a double. DivideAndRound,
 * FormatChineseUnit and FormatWithAdaptivePrecision are built on that chain. The three
 * multiple-rounding helpers hand their final product to the native Multiply.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Common {
    /// <summary>
    /// 函数类
    /// </summary>
    internal class NumberHelper
    {
        /// <summary>
        /// Native exports bound by entry-point name. Within this class, Multiply finishes the three
        /// multiple-rounding helpers, and the two private bindings are reached only through
        /// SplitIntoFourInts and ParseDoubleOrZero.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F006")]
        public extern static double ReadDefaultValue();

        [DllImport("msvcq110.dll", EntryPoint = "F008")]
        public extern static int GetErrorCode();

        [DllImport("msvcq110.dll", EntryPoint = "F010")]
        public extern static double Add(double p0, double p1);

        [DllImport("msvcq110.dll", EntryPoint = "F011")]
        public extern static double Subtract(double p0, double p1);

        [DllImport("msvcq110.dll", EntryPoint = "F012")]
        public extern static double Multiply(double p0, double p1);

        [DllImport("msvcq110.dll", EntryPoint = "F019")]
        public extern static int GetAbsoluteInt(int p0);

        [DllImport("msvcq110.dll", EntryPoint = "F020")]
        public extern static double Abs(double p0);

        [DllImport("msvcq110.dll", EntryPoint = "F021")]
        public extern static int Max(int p0, int p1);

        [DllImport("msvcq110.dll", EntryPoint = "F024")]
        public extern static double Min(double p0, double p1);

        [DllImport("msvcq110.dll", EntryPoint = "F025")]
        public extern static int WeightSum(int p0);

        [DllImport("msvcq110.dll", EntryPoint = "F026")]
        public extern static int TruncateToInt(double p0);

        /// <summary>
        /// The caller owns the output buffer. SplitIntoFourInts passes a StringBuilder with
        /// capacity 255, which the marshaller exposes to the native side as an ANSI character
        /// buffer and reads back after the call.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F036", CharSet = CharSet.Ansi)]
        static extern void FormatSplitParts(double p0, StringBuilder p1);

        /// <summary>
        /// Receives a char array; ParseDoubleOrZero appends a NUL character before converting, so
        /// the native side gets a terminated sequence.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F049")]
        static extern double ParseDoubleNative(Char[] p0);

        [DllImport("msvcq110.dll", EntryPoint = "F079")]
        public extern static double AddSeconds(double p0, double p1);

        [DllImport("msvcq110.dll", EntryPoint = "F050")]
        public extern static int GetSign(int p0);

        [DllImport("msvcq110.dll", EntryPoint = "F080")]
        public extern static int AddDays(int p0, int p1);


        /// <summary>
        /// Process-wide and null until assigned, so any user must assign it first or check for
        /// null.
        /// </summary>
        public static Label StatusLabel = null;

        /// <summary>
        /// Returns an integer from the closed range between a and b, whichever order they are given
        /// in. For example, RandomBetween(5, 2) swaps to a = 2, b = 5 and returns one of 2, 3, 4 or
        /// 5.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int RandomBetween(int a, int b)
        {
            if (a > b)
            {
                int t = b;
                b = a;
                a = t;
            }
            // A fresh generator is seeded from a new GUID's hash on every call, so calls made in
            // quick succession do not share a clock-derived seed.
            Random r = new Random(Guid.NewGuid().GetHashCode());
            // Random.Next treats its upper bound as exclusive, so b + 1 makes b itself reachable.
            return r.Next(a, b + 1);
        }

        /// <summary>
        /// Adds 14 separate draws of -1, 0 or 1, so the result lies in -14..14. For example, eight
        /// 1s, two -1s and four 0s give 6.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int SumRandomSteps()
        {
            int x = 0;
            Random r = new Random(Guid.NewGuid().GetHashCode());
            for (int i = 0; i < 14; i++)
            {
                x += RandomBetween(-1, 1);
            }
            return x;
        }

        /// <summary>
        /// Folds that sum to its magnitude, giving a value from 0 to 14.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int GetRandomOffset()
        {
            int x = SumRandomSteps();
            if (x < 0)
            {
                x = -x;
            }
            return x;
        }

        /// <summary>
        /// Divides a by b and rounds to d decimal places through the string-based RoundDouble; with
        /// b equal to 1 the division is skipped. Example: a = 123456789, b = 100000000, d = 2 gives
        /// 1.23456789, rounded to 1.23. A negative d rounds to tens, hundreds and so on.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double DivideAndRound(double a, double b, int d)
        {
            double v = 0L;
            if (b == 1)
            {
                v = a;
            }
            else
            {
                v = a / b;
            }
            v = RoundDouble(v, d);
            return v;
        }

        /// <summary>
        /// Rewrites the default ToString text of a double without exponent notation, so
        /// RoundDecimalString can work on plain digits; text without an E is returned as is. The
        /// mantissa is split into the whole part w and the fraction digits v (k of them), and the
        /// exponent q decides where the point goes. Examples: 1.23E+5 gives 123000, 1.2345E+2 gives
        /// 123.45, 1.5E-3 gives 0.0015.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static string ExpandExponent(double a)
        {
            string r = a.ToString();
            if (r.Contains("E"))
            {
                string[] t = r.Split('E');
                string x = t[0];
                string w = string.Empty;
                string v = string.Empty;
                if (x.Contains("."))
                {
                    string[] y = x.Split('.');
                    w = y[0];
                    v = y[1];
                }
                else
                {
                    w = x;
                }
                int k = 0;
                if (!string.IsNullOrEmpty(v))
                {
                    k = v.Length;
                }

                string d = t[1];
                int q = 0;
                try
                {
                    // int.Parse accepts signed texts such as +05 or -03; if the exponent still
                    // fails to parse, the unchanged ToString text is returned.
                    q = int.Parse(d);
                }
                catch
                {
                    return r;
                }
                // A zero exponent leaves w followed by its fraction, if there is one.
                if (q == 0)
                {
                    if (!string.IsNullOrEmpty(v))
                    {
                        v = "." + v;
                    }
                }
                else if (q > 0)
                {
                    // Positive exponent: the first q fraction digits move before the point, or
                    // zeros are appended when there are fewer than q. With exactly q digits, v is
                    // already the whole tail and no point remains.
                    if (k > q)
                    {
                        v = v.Substring(0, q) + "." + v.Substring(q);
                    }
                    else if (k < q)
                    {
                        for (int i = 0; i < q - k; i++)
                        {
                            v += "0";
                        }
                    }
                }
                else
                {
                    // Negative exponent: the sign is held aside while q - 1 zeros and then "0."
                    // are prepended to the whole part, and the fraction digits follow. For
                    // example, -2.5E-2 becomes -0.025.
                    q = -q;
                    string f = string.Empty;
                    if (w.Contains("-"))
                    {
                        f = "-";
                        w = w.Replace("-", string.Empty);
                    }
                    for (int i = 0; i < q; i++)
                    {
                        if (i < q - 1)
                        {
                            w = "0" + w;
                        }
                        else
                        {
                            w = "0." + w;
                        }
                    }
                    w = f + w;
                }
                r = w + v;
            }
            return r;
        }

        // 隅上取整（金额为正则靠近无穷大，为负则靠近0）
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double CeilingToMultiple(double a, double b)
        {
            // Counts how many steps of size b fit in a, rounds that count up and passes b and the
            // count to the native Multiply. For a = 10.3 and b = 0.5, the quotient 20.6 becomes
            // 21. A zero b yields an infinite or NaN count.
            double x = System.Math.Ceiling(a / b);
            return Multiply(b, x);
        }

        // 角上取整（金额为正则靠近0，为负则靠近无穷大）
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double FloorToMultiple(double a, double b)
        {
            // Same scheme, rounding the count down: a = 10.3 and b = 0.5 give Multiply(0.5, 20).
            double x = System.Math.Floor(a / b);
            return Multiply(b, x);
        }

        // 四舍五入取整
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double RoundToMultiple(double a, double b)
        {
            // Same scheme with Math.Round, whose default rounds halves to even: a count of 20.5
            // becomes 20 and 21.5 becomes 22.
            double x = System.Math.Round(a / b);
            return Multiply(b, x);
        }

        // 人为处理浮点数精度
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string MatchDecimalPlaces(double a, double b)
        {
            // Formats a to the number of decimal places shown in b, capped at 3, by truncating or
            // padding a's fraction. Zero or negative a yields an empty string. A non-positive b,
            // or a b whose text has no fractional part, returns a's plain text.
            if (a <= 0)
            {
                return string.Empty;
            }
            if (a > 0 && b <= 0)
            {
                return a.ToString();
            }
            string t = b.ToString();
            if (!t.Contains("."))
            {
                return a.ToString();
            }
            string[] v = t.Split('.');
            if (v.Length < 2 || string.IsNullOrEmpty(v[1]))
            {
                return a.ToString();
            }
            // Example: b = 0.0001 has four decimal digits, which are capped to 3.
            int d = v[1].Length;
            if (d > 3)
            {
                d = 3;
            }
            string x = a.ToString();
            string y = string.Empty;
            string z = string.Empty;
            if (!x.Contains("."))
            {
                y = x;
            }
            else
            {
                string[] k = x.Split('.');
                y = k[0];
                z = k[1];
            }

            // q is the gap between the target digit count and a's fraction digits. a = 12.5 with b
            // = 0.01 gives q = 1 and 12.50. a = 3.14159 with b = 0.001 gives q = -2 and 3.141, cut
            // rather than rounded. a = 7 with two places gives 7.00.
            int q = d;
            if (!string.IsNullOrEmpty(z))
            {
                q = q - z.Length;
            }
            if (q > 0)
            {
                for (int i = 0; i < q; i++)
                {
                    z += "0";
                }
            }
            else if (q < 0)
            {
                z = z.Substring(0, d);
            }
            return y + "." + z;
        }

        // 数值转换（1亿，1万）
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string FormatChineseUnit(double a, int d)
        {
            // Picks the unit by magnitude. An absolute value of at least 100000000 is expressed in
            // 亿 and one of at least 10000 in 万; anything smaller keeps its value. Each path rounds
            // to d places through DivideAndRound.
            string k = string.Empty;
            if (a >= 100000000 || a <= -100000000)
            {
                a = NumberHelper.DivideAndRound(a, 100000000, d);
                k = "亿";
            }
            else if (a >= 10000 || a <= -10000)
            {
                a = NumberHelper.DivideAndRound(a, 10000, d);
                k = "万";
            }
            else
            {
                a = NumberHelper.DivideAndRound(a, 1, d);
                k = "";
            }

            // 将计算得到的数格式化为字符串，小数位不足时在后面补0
            string value_temp = a.ToString();
            // The rounded value is rebuilt as text with exactly d decimal places: fraction digits
            // are copied up to d, then padded with zeros.
            string valueString = "";
            string valueDecimal = "";
            if (value_temp.Contains("."))
            {
                value_temp = value_temp.Replace(".", "_");
                string[] rate_arr = value_temp.Split('_');
                if (rate_arr.Length > 0)
                {
                    valueString = rate_arr[0];
                    if (d > 0 && rate_arr.Length > 1)
                    {
                        string Decimal = rate_arr[1];
                        char[] chars = Decimal.ToCharArray();
                        for (int i = 0, length = chars.Length; i < length && i < d; i++)
                        {
                            string temp = chars[i].ToString();
                            if (temp.Equals(""))
                            {
                                valueDecimal = valueDecimal + "0";
                            }
                            else
                            {
                                valueDecimal = valueDecimal + temp;
                            }
                        }
                    }
                }
            }
            else
            {
                valueString = value_temp;
                if (d > 0)
                {
                    valueDecimal = "";
                }
            }
            // An empty whole part, or one that is only a minus sign, is normalised to 0.
            if (valueString.Equals("") || valueString.Equals("-"))
            {
                valueString = "0";
            }
            // Examples: 123456789 with d = 2 gives 1.23亿. 20000 with d = 2 divides to 2, whose
            // text has no point, so the fraction starts as 0 and pads to 2.00万. With d of 0 or
            // less, only the whole part and unit are returned: 15000 rounds 1.5 to 2, giving 2万.
            if (d > 0)
            {
                if (valueDecimal.Equals(""))
                {
                    valueDecimal = "0";
                }
                int c = valueDecimal.Length;
                if (c < d)
                {
                    for (int i = c; i < d; i++)
                    {
                        valueDecimal = valueDecimal + "0";
                    }
                }
                return valueString + "." + valueDecimal + k;
            }
            else
            {
                return valueString + k;
            }
        }

        // 按位四舍五入，结果为字符串（b为负时舍入到整数位）
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string RoundDecimalString(double a, int b)
        {
            // Rounds half-up on the decimal digit text rather than with floating-point arithmetic,
            // so 2.675 with b = 2 gives 2.68 from its shown digits. The sign is removed first and
            // prefixed again at the end, so halves round away from zero: -2.5 with b = 0 gives -3.
            string k = string.Empty;
            if (a < 0)
            {
                k = "-";
                a = -a;
            }
            int label1, label2, i;
            // Digits come from ExpandExponent, so very large or very small values still split at a
            // point into whole and fraction parts.
            string intStr = ExpandExponent(a);
            string intString = string.Empty;
            string decimalString = string.Empty;
            int intLen = 0;
            int decimalLen = 0;
            if (intStr.Contains("."))
            {
                string[] p = intStr.Split('.');
                intString = p[0];
                decimalString = p[1];
            }
            else
            {
                intString = intStr;
            }
            if (!string.IsNullOrEmpty(intString))
            {
                intLen = intString.Length;
            }
            if (!string.IsNullOrEmpty(decimalString))
            {
                decimalLen = decimalString.Length;
            }
            // Positive b keeps b fraction digits. A value with b or fewer fraction digits is
            // returned unchanged and unpadded, so 1.5 with b = 2 stays 1.5.
            if (b > 0)
            {
                if (decimalLen > b)
                {
                    char[] chars = decimalString.ToCharArray();
                    int[] tmpInt = new int[decimalLen];
                    for (int i1 = 0; i1 < decimalLen; i1++)
                    {
                        tmpInt[i1] = 0;
                        try
                        {
                            tmpInt[i1] = int.Parse(chars[i1].ToString());
                        }
                        catch
                        {
                        }
                    }
                    // The digit after the last kept one decides. An increment carries leftwards,
                    // and a carry out of the first fraction digit moves into the whole part.
                    int nextInt = tmpInt[b];
                    if (nextInt >= 5)
                    {
                        tmpInt[b - 1]++;
                        label1 = b - 1;
                        for (; label1 >= 0; label1--)
                        {
                            if (tmpInt[label1] < 10)
                            {
                                break;
                            }
                            tmpInt[label1] -= 10;
                            if (label1 > 0)
                            {
                                tmpInt[label1 - 1]++;
                            }
                            else
                            {
                                if (intLen > 0)
                                {
                                    char[] chars2 = intString.ToCharArray();
                                    int[] tmpInt2 = new int[intLen];
                                    for (int i2 = 0; i2 < intLen; i2++)
                                    {
                                        tmpInt2[i2] = 0;
                                        try
                                        {
                                            tmpInt2[i2] = int.Parse(chars2[i2].ToString());
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // The carry walks the whole-part digits only down to index 1,
                                    // so the first digit may reach 10. Its ToString writes two
                                    // characters and lengthens the number: 9.995 with b = 2 gives
                                    // 10.00, and 99.995 gives 100.00.
                                    tmpInt2[intLen - 1]++;
                                    label2 = intLen - 1;
                                    for (; label2 >= 1; label2--)
                                    {
                                        if (tmpInt2[label2] < 10)
                                        {
                                            break;
                                        }
                                        tmpInt2[label2] -= 10;
                                        tmpInt2[label2 - 1]++;
                                    }
                                    intString = string.Empty;
                                    for (i = 0; i < intLen; i++)
                                    {
                                        intString += tmpInt2[i].ToString();
                                    }
                                }
                            }

                        }
                    }
                    // Only the first b digits are written back, so the rounded tail is dropped.
                    decimalString = string.Empty;
                    for (i = 0; i < b; i++)
                    {
                        decimalString += tmpInt[i].ToString();
                    }
                }
                if (string.IsNullOrEmpty(decimalString))
                {
                    intStr = k + intString;
                }
                else
                {
                    intStr = k + intString + "." + decimalString;
                }
            }
            else if (b < 0)
            {
                // Negative b rounds the whole part to the 10^|b| place and ignores the fraction
                // entirely.
                b = -b;
                char[] chars = intString.ToCharArray();
                int[] tmpInt = new int[intLen];

                for (int i1 = 0; i1 < intLen; i1++)
                {
                    tmpInt[i1] = 0;
                    try
                    {
                        tmpInt[i1] = int.Parse(chars[i1].ToString());
                    }
                    catch
                    {
                    }
                }

                if (intLen > b)
                {
                    // Example: 12355 with b = -2 looks at the 5 at index 3, increments index 2 and
                    // zero-fills the last two places, giving 12400; 12345 gives 12300. The carry
                    // loop checks every digit down to index 1, leaving a leading 10 to print as
                    // two digits.
                    int nextInt = tmpInt[intLen - b];
                    if (nextInt >= 5)
                    {
                        tmpInt[intLen - b - 1]++;
                        for (label1 = intLen - b - 1; label1 >= 1; label1--)
                        {

                            if (tmpInt[label1] >= 10)
                            {
                                tmpInt[label1] -= 10;
                                tmpInt[label1 - 1]++;
                            }
                        }
                    }
                    intString = string.Empty;
                    for (i = 0; i < intLen; i++)
                    {
                        if (i < intLen - b)
                        {
                            intString += tmpInt[i].ToString();
                        }
                        else
                        {
                            intString += "0";
                        }
                    }

                }
                else if (intLen == b)
                {
                    // When |b| equals the digit count, the result is either 1 followed by that
                    // many zeros or 0: 567 with b = -3 gives 1000, and 432 gives 0.
                    int nextInt = tmpInt[0];
                    if (nextInt >= 5)
                    {
                        intString = "1";
                        for (i = 0; i < intLen; i++)
                        {
                            intString += "0";
                        }
                    }
                    else
                    {
                        intString = "0";
                    }
                }
                else
                {
                    // A whole part with fewer digits than |b| rounds to 0.
                    intString = "0";
                }
                intStr = k + intString;
            }
            else
            {
                //b=0 整数
                char[] chars = intString.ToCharArray();
                int[] tmpInt = new int[intLen];

                for (int i1 = 0; i1 < intLen; i1++)
                {
                    tmpInt[i1] = 0;
                    try
                    {
                        tmpInt[i1] = int.Parse(chars[i1].ToString());
                    }
                    catch
                    {
                    }
                }


                // Only the first fraction digit is examined, so 9.5 becomes 10 through the same
                // leading-digit carry. A value without fraction digits passes through unchanged.
                if (!string.IsNullOrEmpty(decimalString))
                {
                    int nextInt = 0;
                    try
                    {
                        nextInt = int.Parse(decimalString[0].ToString());
                    }
                    catch
                    {
                    }
                    if (nextInt >= 5)
                    {
                        tmpInt[intLen - 1]++;
                        for (label1 = intLen - 1; label1 >= 1; label1--)
                        {
                            if (tmpInt[label1] >= 10)
                            {
                                tmpInt[label1] -= 10;
                                tmpInt[label1 - 1]++;
                            }
                        }
                    }
                    intString = string.Empty;
                    for (i = 0; i < intLen; i++)
                    {
                        intString += tmpInt[i].ToString();
                    }
                }


                intStr = k + intString;
            }
            return intStr;
        }

        //四舍五入（a：数字，b：保留小数后的位数
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double RoundDouble(double a, int b)
        {
            // Parses the rounded text back to a double; text that fails to parse makes the result
            // 0 instead of throwing.
            string t = RoundDecimalString(a, b);
            double p = 0;
            try
            {
                p = double.Parse(t);
            }
            catch
            {

            }
            return p;
        }

        // 按最小变动单位决定保留位数并格式化
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string FormatWithAdaptivePrecision(double a, double b)
        {
            string c;
            double t = b;
            // Decimal places follow the size of b: below 0.001 gives 5, below 0.01 gives 4, below
            // 0.1 gives 3, below 1 gives 2, below 10 gives 1, otherwise 0. Because every test is
            // strict, b = 0.01 falls into the 3-place band, so a = 3.14159 becomes 3.142.
            if (t < 0.001)
            {
                c = RoundDecimalString(a, 5);
            }
            else if (t < 0.01)
            {
                c = RoundDecimalString(a, 4);
            }
            else if (t < 0.1)
            {
                c = RoundDecimalString(a, 3);
            }
            else if (t < 1)
            {
                c = RoundDecimalString(a, 2);
            }
            else if (t < 10)
            {
                c = RoundDecimalString(a, 1);
            }
            else
            {
                c = RoundDecimalString(a, 0);
            }

            return c;
        }

        // 浮点数分解，提取整数和小数
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int[] SplitIntoFourInts(double a)
        {
            // The native routine writes text into a 255-character buffer, which is split on
            // commas; text without commas is a single field. At most the first four fields become
            // the result, and each failing or absent field stays 0.
            StringBuilder p = new StringBuilder(255);
            FormatSplitParts(a, p);
            string t = p.ToString();
            int[] i = new int[4];
            i[0] = 0;
            i[1] = 0;
            i[2] = 0;
            i[3] = 0;
            if (!string.IsNullOrEmpty(t))
            {
                string[] s;
                if (t.Contains(","))
                {
                    s = t.Split(',');
                }
                else
                {
                    s = new string[] { t };
                }
                int x = s.Length;
                if (x > 4)
                {
                    x = 4;
                }
                for (int y = 0; y < x; y++)
                {
                    int j = 0;
                    try
                    {
                        j = int.Parse(s[y]);
                    }
                    catch
                    {
                    }
                    i[y] = j;
                }
            }
            return i;
        }

        // 字符串转数值
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ParseDoubleOrZero(string a)
        {
            // Null or empty input returns 0 without calling the native parser.
            if (string.IsNullOrEmpty(a))
            {
                return 0;
            }
            return ParseDoubleNative((a + "\0").ToCharArray());
        }

        // 判断颜色是否相等
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool ColorsEqual(System.Drawing.Color a, System.Drawing.Color b)
        {
            // Only red, green and blue are compared and alpha is ignored, so colours that differ
            // only in transparency count as equal.
            if (a.R != b.R)
            {
                return false;
            }
            if (a.G != b.G)
            {
                return false;
            }
            if (a.B != b.B)
            {
                return false;
            }
            return true;
        }

        // 判断第一个颜色是否比第二个暗
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsDarkerThan(System.Drawing.Color a, System.Drawing.Color b)
        {
            // Compares HSL lightness from Color.GetBrightness, so the channel mix matters: pure
            // red (0.5) counts as darker than a grey of 128 (about 0.502).
            return a.GetBrightness() < b.GetBrightness();
        }

        // 判断是否是灰度颜色
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool IsGrayShade(System.Drawing.Color a)
        {
            // All three channels must be equal and below 255, so black counts as grey but white
            // does not; alpha is ignored.
            return (a.R == a.G && a.G == a.B && a.B < 255);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void ShowSystemErrorWarning()
        {
            // Creates and shows the warning form only while the shared WarnForm slot is empty;
            // later calls do nothing until the slot is null again.
            if (TechnicalIndicators.IndicatorCalculator.WarnForm == null)
            {
                TechnicalIndicators.IndicatorCalculator.WarnForm = new CTPUI.FormWarn("systemError");
                TechnicalIndicators.IndicatorCalculator.WarnForm.Show();
            }
        }
    }
}
