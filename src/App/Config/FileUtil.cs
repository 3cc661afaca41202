/*
 * Static helpers for Win32 INI access, wrappers over numbered native text routines, brace-wrapped
 * string dumps of collections, orders and positions, and gb2312 log files. ReadLastLines,
 * ReadLineRange and ReplaceLastLines share one backward scan: they read the file from its end in
 * 4096-byte blocks and count LF bytes, so they touch only the tail. AppendDealLog, CopyLinesToFile
 * and the fallback path of ReplaceLastLines all append through AppendLine. AppendLine,
 * ReplaceLastLines, AppendDealLog, WriteTextFile and ClearTextFile catch and discard every
 * exception, so a failed write leaves no trace.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CTPUI;
using TechnicalIndicators;
using System.IO;
using System.Runtime.CompilerServices;

namespace App.Config {
    class FileUtil {
        public static byte[] EmbeddedData = { 0x50, 0x4C, 0x41, 0x43, 0x45, 0x48, 0x4F, 0x4C, 0x44, 0x45, 0x52 };
        public FileUtil()
        {
        }
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder returnedValue, int size, string lpFileName);

        /// <summary>
        /// Uses a 255-character buffer and an empty default. A missing file, section or key yields
        /// "", and a longer value comes back cut to fit the buffer. The character count the native
        /// call returns is ignored.
        /// </summary>
        public static string ReadIniValue(string filePath, string section, string key)
        {
            var temp = new StringBuilder(255);
            int i = GetPrivateProfileString(section, key, string.Empty, temp, 255, filePath);
            return temp.ToString();
        }

        /// <summary>
        /// CharSet.Ansi makes strings and char arrays cross as ANSI bytes. Each StringBuilder
        /// passed in is marshalled as a writable buffer of its capacity.
        /// </summary>
        [DllImport("msvcq110.dll", EntryPoint = "F033", CharSet = CharSet.Ansi)]
        static extern void NativeTransformText(string input, StringBuilder output);

        [DllImport("msvcq110.dll", EntryPoint = "F055", CharSet = CharSet.Ansi)]
        static extern int NativeMeasureText(char[] input);

        [DllImport("msvcq110.dll", EntryPoint = "F032", CharSet = CharSet.Ansi)]
        static extern void NativeTransformUnitText(char[] input, StringBuilder output);

        [DllImport("msvcq110.dll", EntryPoint = "F077", CharSet = CharSet.Ansi)]
        static extern void NativeReadBuffer(StringBuilder output);

        [DllImport("msvcq110.dll", EntryPoint = "F031", CharSet = CharSet.Ansi)]
        static extern void NativeTransformShortText(char[] input, StringBuilder output);

        [DllImport("msvcq110.dll", EntryPoint = "F064", CharSet = CharSet.Ansi)]
        static extern void NativeTransformNameText(char[] input, StringBuilder output);

        [DllImport("msvcq110.dll", EntryPoint = "F051")]
        static extern int NativeIsCharMatch(char input);

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        static extern long WritePrivateProfileString(string section, string key, string value, string filePath);


        /// <summary>
        /// WritePrivateProfileString creates the file, section or key as needed. The result is
        /// ignored, so a failed write is silent.
        /// </summary>
        public static void WriteIniValue(string filePath, string section, string key, string value)
        {
            long i = WritePrivateProfileString(section, key, value, filePath);
        }

        /// <summary>
        /// A null key makes WritePrivateProfileString remove the whole section with all its keys.
        /// </summary>
        public static void DeleteIniSection(string filePath, string section)
        {
            long i = WritePrivateProfileString(section, null, null, filePath);
        }

        /// <summary>
        /// A null value removes only this key.
        /// </summary>
        public static void DeleteIniKey(string filePath, string section, string key)
        {
            long i = WritePrivateProfileString(section, key, null, filePath);
        }

        /// <summary>
        /// Null or empty input returns "m" without a native call. Otherwise the string itself goes
        /// to F033, not a NUL-terminated char array as in the sibling wrappers.
        /// </summary>
        public static string TransformText(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "m";
            }
            var temp = new StringBuilder(255);
            NativeTransformText(input, temp);
            return temp.ToString();
        }

        /// <summary>
        /// Returns 1 for null or empty input without a native call. Otherwise it appends a NUL so
        /// the native side can find the end, and returns the native int unchanged.
        /// </summary>
        public static int MeasureText(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return 1;
            }
            int temp = NativeMeasureText((input + "\0").ToCharArray());
            return temp;
        }

        /// <summary>
        /// Same shape as TransformShortText, but the fallback for empty input is the fixed text
        /// "分钟".
        /// </summary>
        public static string TransformUnitText(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "分钟";
            }
            var temp = new StringBuilder(255);
            NativeTransformUnitText((input + "\0").ToCharArray(), temp);
            return temp.ToString();
        }

        /// <summary>
        /// Takes no input and returns whatever the native routine writes into a fresh 255-capacity
        /// buffer.
        /// </summary>
        public static string ReadNativeBuffer()
        {
            var temp = new StringBuilder(255);
            NativeReadBuffer(temp);
            return temp.ToString();
        }

        public static string TransformShortText(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "m";
            }
            var temp = new StringBuilder(255);
            NativeTransformShortText((input + "\0").ToCharArray(), temp);
            return temp.ToString();
        }

        /// <summary>
        /// Null or empty input gives "未知". Otherwise the input plus a NUL goes to F064.
        /// </summary>
        public static string TransformNameText(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return "未知";
            }
            var temp = new StringBuilder(255);
            NativeTransformNameText((input + "\0").ToCharArray(), temp);
            return temp.ToString();
        }

        /// <summary>
        /// True only when the native result is exactly 1, so any other nonzero value gives false.
        /// ResolveAlias uses this as its stop test.
        /// </summary>
        public static bool IsCharMatch(char input)
        {
            if (NativeIsCharMatch(input) == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each entry is followed by a space inside "{ " and "}", and an empty list gives "{ }".
        /// Empty entries print as String.Empty, and that text is also written back into the
        /// caller's list. For example, ["a", ""] returns "{ a String.Empty }" and leaves the list
        /// as ["a", "String.Empty"].
        /// </summary>
        public static string FormatStringList(List<string> arr)
        {
            int len = arr.Count();
            var temp = "{ ";
            for (int i = 0; i < len; ++i)
            {
                if (arr[i].Equals(string.Empty))
                {
                    arr[i] = "String.Empty";
                }
                temp = temp + arr[i] + " ";
            }
            temp = temp + "}";
            return temp;
        }

        /// <summary>
        /// Same format as FormatStringList, and it likewise overwrites the empty entries of the
        /// caller's array.
        /// </summary>
        public static string FormatStringArray(string[] items)
        {
            int count = items.Length;
            var temp = "{ ";
            for (int i = 0; i < count; ++i)
            {
                if (items[i].Equals(string.Empty))
                {
                    items[i] = "String.Empty";
                }
                temp = temp + items[i] + " ";
            }
            temp = temp + "}";
            return temp;
        }

        public static string FormatIntList(List<int> items)
        {
            int count = items.Count();
            var temp = "{ ";
            for (int i = 0; i < count; ++i)
            {
                temp = temp + items[i].ToString() + " ";
            }
            temp = temp + "}";
            return temp;
        }

        public static string FormatIntArray(int[] items)
        {
            int count = items.Length;
            var temp = "{ ";
            for (int i = 0; i < count; ++i)
            {
                temp = temp + items[i].ToString() + " ";
            }
            temp = temp + "}";
            return temp;
        }

        /// <summary>
        /// ToString() follows the current culture, so the decimal separator can vary.
        /// </summary>
        public static string FormatDoubleList(List<double> items)
        {
            int count = items.Count();
            var temp = "{ ";
            for (int i = 0; i < count; ++i)
            {
                temp = temp + items[i].ToString() + " ";
            }
            temp = temp + "}";
            return temp;
        }

        public static string FormatDoubleArray(double[] items)
        {
            int count = items.Length;
            var temp = "{ ";
            for (int i = 0; i < count; ++i)
            {
                temp = temp + items[i].ToString() + " ";
            }
            temp = temp + "}";
            return temp;
        }

        /// <summary>
        /// Each pair prints as key-value plus a space, in enumeration order. Empty keys or values
        /// print as String.Empty, but the dictionary itself is left unchanged. For example,
        /// {"a":"", "":"1"} gives "{ a-String.Empty String.Empty-1 }".
        /// </summary>
        public static string FormatStringDictionary(Dictionary<string, string> dic)
        {
            var temp = "{ ";
            foreach (var key in dic.Keys)
            {
                var keyText = key;
                if (keyText.Equals(string.Empty))
                {
                    keyText = "String.Empty";
                }
                var valueText = dic[key];
                if (valueText.Equals(string.Empty))
                {
                    valueText = "String.Empty";
                }
                temp = temp + keyText + "-" + valueText + " ";
            }
            temp = temp + "}";
            return temp;
        }

        /// <summary>
        /// Only the key can be replaced by String.Empty, because the int value is always printed.
        /// </summary>
        public static string FormatIntDictionary(Dictionary<string, int> dic)
        {
            var temp = "{ ";
            foreach (var key in dic.Keys)
            {
                var keyText = key;
                if (keyText.Equals(string.Empty))
                {
                    keyText = "String.Empty";
                }
                var valueText = dic[key].ToString();
                temp = temp + keyText + "-" + valueText + " ";
            }
            temp = temp + "}";
            return temp;
        }

        public static string FormatDoubleDictionary(Dictionary<string, double> dic)
        {
            var temp = "{ ";
            foreach (var key in dic.Keys)
            {
                var keyText = key;
                if (keyText.Equals(string.Empty))
                {
                    keyText = "String.Empty";
                }
                var valueText = dic[key].ToString();
                temp = temp + keyText + "-" + valueText + " ";
            }
            temp = temp + "}";
            return temp;
        }

        /// <summary>
        /// Each order becomes its own inner brace block of unf, pri, d, tp and refID fields. The
        /// blocks are wrapped in one outer pair of braces, and an empty list gives "{ }".
        /// </summary>
        public static string FormatOrders(List<Order> info)
        {
            var temp = "{ ";
            foreach (var x in info)
            {
                var d = "{ ";
                d = d + "unf=" + x.Unfilled.ToString() + " ";
                d = d + "pri=" + x.Price.ToString() + " ";
                d = d + "d=" + x.Direction.ToString() + " ";
                d = d + "tp=" + x.OrderType.ToString() + " ";
                d = d + "refID=" + x.refID.ToString() + " ";
                d = d + "}";
                temp = temp + d + " ";
            }
            temp = temp + "}";
            return temp;
        }

        /// <summary>
        /// Uses the same nesting as FormatOrders, with day, pri and vol for each position.
        /// </summary>
        public static string FormatPositions(List<Position> info)
        {
            var temp = "{ ";
            foreach (var x in info)
            {
                var d = "{ ";
                d = d + "day=" + x.day.ToString() + " ";
                d = d + "pri=" + x.AveragePrice.ToString() + " ";
                d = d + "vol=" + x.Volume.ToString() + " ";
                d = d + "}";
                temp = temp + d + " ";
            }
            temp = temp + "}";
            return temp;
        }

        /// <summary>
        /// The path is a prefix chosen by useLongRecord, followed by name and "_Deal.txt". No
        /// separator is added, so the prefix must already end in one. Any exception is swallowed.
        /// </summary>
        public static void AppendDealLog(string name, string text, bool useLongRecord)
        {
            try
            {
                string path;
                if (useLongRecord)
                {
                    path = IndicatorCalculator.LongRecordDirectory + name + "_Deal.txt";
                }
                else
                {
                    path = IndicatorCalculator.PendingNoteC + name + "_Deal.txt";
                }
                FileUtil.AppendLine(path, text);
            }
            catch { }
        }

        /// <summary>
        /// Lines are counted from the end of the file. The scan stops at the LF just before the
        /// first wanted line. A final LF does not count as an empty line, because an LF is counted
        /// only after at least one byte has been passed. Returns "" when lineCount is below 1 or
        /// the file is missing or empty. Asking for more lines than exist returns the whole file.
        /// </summary>
        public static string ReadLastLines(string path, int lineCount)
        {
            if (lineCount <= 0)
            {
                return string.Empty;
            }
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                long len = fs.Length;
                if (len <= 0)
                {
                    return string.Empty;
                }
                var bytes = new byte[4096];
                int r;
                int newLineCount = 0;
                int blockCount = 0;
                int byteCount = 0;
                long end = 0;
                int padding, index;
                do
                {
                    // Block n covers the last 4096·n bytes, and the block that would pass the file
                    // start is clamped. For a 10000-byte file the ends are 4096, then 8192, then
                    // 12288 clamped to 10000 with padding 2288, so the third read takes the first
                    // 1808 bytes.
                    end = bytes.Length * ++blockCount;
                    padding = 0;
                    if (end > len)
                    {
                        padding = (int)(end - len);
                        end = len;
                    }
                    fs.Seek(-end, SeekOrigin.End);
                    r = fs.Read(bytes, 0, bytes.Length - padding);
                    // byteCount grows across blocks into the number of bytes after the LF that
                    // precedes the first wanted line. For "a\r\nb\r\nc\r\n" with lineCount 2, the
                    // last LF is skipped, the LF after a counts as 1 and the LF after a counts as
                    // 2… more precisely, the LF after b counts as 1 and the LF after a counts as 2
                    // and breaks the loop, leaving byteCount 6.
                    for (index = r - 1; index >= 0; --index)
                    {
                        if (bytes[index] == 10)
                        {
                            if (byteCount > 0)
                            {
                                ++newLineCount;
                            }
                            if (newLineCount >= lineCount)
                            {
                                break;
                            }
                        }
                        ++byteCount;
                    }
                } while (r >= bytes.Length && end < len && newLineCount < lineCount);
                // After several blocks the buffer holds only the earliest block, so the tail is
                // read again into one byteCount-sized buffer. With a single block, the tail
                // already sits at bytes[r - byteCount, r).
                if (blockCount > 1)
                {
                    bytes = new byte[byteCount];
                    fs.Seek(-byteCount, SeekOrigin.End);
                    r = fs.Read(bytes, 0, bytes.Length);
                }
                // In the example this returns "b\r\nc\r\n", with its line endings kept.
                return Encoding.GetEncoding("gb2312").GetString(bytes, r - byteCount, byteCount);
            }
        }

        /// <summary>
        /// The last lineCount lines, one array entry each. A missing or empty file gives an empty
        /// array.
        /// </summary>
        public static string[] ReadFileEntries(string path, int lineCount)
        {
            // Blank lines inside the tail are dropped as well.
            return ReadLastLines(path, lineCount).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The last lineCount lines, each split on the separator like ReadDelimitedLines.
        /// </summary>
        public static string[][] ReadLastLines(string path, int lineCount, char separator)
        {
            // An empty or missing file yields an empty outer array. ReadDelimitedLines instead
            // returns null for an empty file.
            return ReadFileEntries(path, lineCount).Select(line => line.Split(separator)).ToArray();
        }

        /// <summary>
        /// Returns the lines from startLine to endLine, counted from the end (1 is the last line),
        /// as one string in file order. The bounds may be given in either order. Returns "" for
        /// non-positive bounds, a missing or empty file, or too few lines.
        /// </summary>
        public static string ReadLineRange(string path, int startLine, int endLine)
        {
            if (startLine <= 0 || endLine <= 0)
            {
                return string.Empty;
            }
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                long len = fs.Length;
                if (len <= 0)
                {
                    return string.Empty;
                }
                int swap;
                if (startLine > endLine)
                {
                    swap = startLine;
                    startLine = endLine;
                    endLine = swap;
                }
                var bytes = new byte[4096];
                int r;
                int newLineCount = 0;
                int blockCount = 0;
                int rangeEnd = 0;
                int byteCount = 0;
                int newLineIndex1 = 0;
                long end = 0;
                int padding, index;
                do
                {
                    end = bytes.Length * ++blockCount;
                    padding = 0;
                    if (end > len)
                    {
                        padding = (int)(end - len);
                        end = len;
                    }
                    fs.Seek(-end, SeekOrigin.End);
                    r = fs.Read(bytes, 0, bytes.Length - padding);
                    for (index = r - 1; index >= 0; --index)
                    {
                        if (bytes[index] == 10)
                        {
                            if (byteCount > 0)
                            {
                                ++newLineCount;
                            }
                            // This fires on the LF that ends the lines after the range, and it
                            // stores byteCount + 1. For "a\r\nb\r\nc\r\n" with both bounds at 2,
                            // it fires at the LF after b while byteCount is 3, which gives 4.
                            if (newLineCount == startLine - 1)
                            {
                                newLineIndex1 = byteCount + 1;
                            }
                            // The LF before the endLine-th line from the end marks where the range
                            // starts. rangeEnd is the number of bytes from there to the end of the
                            // file, which is 6 in the example.
                            if (newLineCount >= endLine)
                            {
                                rangeEnd = byteCount;
                                break;
                            }
                        }
                        ++byteCount;
                    }
                } while (r >= bytes.Length && end < len && newLineCount < endLine);
                // When the scan reached the file start, the first line has no LF in front of it,
                // so it is counted here.
                if (r < bytes.Length || end >= len)
                {
                    if (newLineCount < endLine)
                    {
                        ++newLineCount;
                    }
                }
                if (newLineCount < startLine)
                {
                    return string.Empty;
                }
                // If the count is still short of endLine, the range runs to the file start and
                // covers every scanned byte.
                if (newLineCount < endLine)
                {
                    rangeEnd = byteCount;
                }
                // The buffer leaves out the newLineIndex1 - 1 bytes of the later lines. In the
                // example that is 6 - 3 = 3 bytes, read starting 6 bytes before the end, which
                // gives "b\r\n".
                if (startLine > 1)
                {
                    bytes = new byte[rangeEnd - (newLineIndex1 - 1)];
                }
                else
                {
                    bytes = new byte[rangeEnd];
                }
                fs.Seek(-rangeEnd, SeekOrigin.End);
                r = fs.Read(bytes, 0, bytes.Length);
                var ret = Encoding.GetEncoding("gb2312").GetString(bytes, 0, r);
                return ret;
            }
        }

        /// <summary>
        /// Cuts the last lineCount lines off in place with SetLength, then writes text in gb2312 at
        /// the new end. Null or empty text only removes lines, while other text gets a CRLF added.
        /// For example, "a\r\nb\r\nc\r\n" with lineCount 1 and text "x" becomes "a\r\nb\r\nx\r\n".
        /// </summary>
        public static void ReplaceLastLines(string path, string text, int lineCount)
        {
            try
            {
                // A missing file or a non-positive lineCount appends text instead, so nothing is
                // removed.
                if (!File.Exists(path) || lineCount <= 0)
                {
                    AppendLine(path, text);
                    return;
                }
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                {
                    long len = fs.Length;
                    // An empty file gets a CRLF even when text is empty.
                    if (len <= 0)
                    {
                        var head = Encoding.GetEncoding("gb2312").GetBytes((text ?? string.Empty) + "\r\n");
                        fs.Write(head, 0, head.Length);
                        return;
                    }
                    if (text == null)
                    {
                        text = string.Empty;
                    }
                    if (!text.Equals(string.Empty))
                    {
                        text += "\r\n";
                    }
                    var bytes = new byte[4096];
                    int r;
                    int newLineCount = 0;
                    int blockCount = 0;
                    int byteCount = 0;
                    long end = 0;
                    do
                    {
                        end = bytes.Length * ++blockCount;
                        int padding = 0;
                        if (end > len)
                        {
                            padding = (int)(end - len);
                            end = len;
                        }
                        fs.Seek(-end, SeekOrigin.End);
                        r = fs.Read(bytes, 0, bytes.Length - padding);
                        for (int index = r - 1; index >= 0; --index)
                        {
                            if (bytes[index] == 10)
                            {
                                if (byteCount > 0)
                                {
                                    ++newLineCount;
                                }
                                if (newLineCount >= lineCount)
                                {
                                    break;
                                }
                            }
                            ++byteCount;
                        }
                    } while (r >= bytes.Length && end < len && newLineCount < lineCount);
                    if (r < bytes.Length || end >= len)
                    {
                        if (newLineCount < lineCount)
                        {
                            ++newLineCount;
                        }
                    }
                    // byteCount is the length of the counted tail, computed by the same scan as
                    // ReadLastLines.
                    fs.SetLength(len - byteCount);
                    fs.Seek(0, SeekOrigin.End);
                    bytes = Encoding.GetEncoding("gb2312").GetBytes(text);
                    fs.Write(bytes, 0, bytes.Length);
                }
            }
            catch { }
        }

        /// <summary>
        /// A missing file is created by StreamWriter, which ends the line with WriteLine's own line
        /// ending. An existing file is opened for read-write while still allowing other readers,
        /// and CRLF is written at its end. A null line becomes an empty line.
        /// </summary>
        public static void AppendLine(string path, string line)
        {
            if (line == null)
            {
                line = string.Empty;
            }
            try
            {
                if (!File.Exists(path))
                {
                    using (var sw = new StreamWriter(path, true, Encoding.GetEncoding("gb2312")))
                    {
                        sw.WriteLine(line);
                    }
                    return;
                }
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                {
                    fs.Seek(0, SeekOrigin.End);
                    line += "\r\n";
                    var bytes = Encoding.GetEncoding("gb2312").GetBytes(line);
                    fs.Write(bytes, 0, bytes.Length);
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses File.WriteAllText's default UTF-8 encoding, not gb2312.
        /// </summary>
        public static void WriteTextFile(string path, string text)
        {
            try
            {
                File.WriteAllText(path, text);
            }
            catch { }
        }

        /// <summary>
        /// Empties the file, creating it if it does not exist.
        /// </summary>
        public static void ClearTextFile(string path)
        {
            try
            {
                File.WriteAllText(path, string.Empty);
            }
            catch { }
        }

        /// <summary>
        /// Each line becomes one row of fields split on separator. An empty file returns null. A
        /// missing file makes ReadAllLines throw, and nothing here catches it.
        /// </summary>
        public static string[][] ReadDelimitedLines(string path, char separator)
        {
            var texts = File.ReadAllLines(path, Encoding.GetEncoding("gb2312"));
            if (texts != null && texts.Length > 0)
            {
                int len = texts.Length;
                var arrs = new string[len][];
                for (int i = 0; i < len; ++i)
                {
                    string[] arr = texts[i].Split(separator);
                    arrs[i] = new string[arr.Length];
                    for (int j = 0; j < arr.Length; ++j)
                    {
                        arrs[i][j] = arr[j];
                    }
                }
                return arrs;
            }
            return null;
        }

        /// <summary>
        /// AppendLine reopens the target for every line, so a failure on the target is swallowed
        /// line by line. A missing source makes ReadAllLines throw.
        /// </summary>
        public static void CopyLinesToFile(string sourcePath, string targetPath)
        {
            var texts = File.ReadAllLines(sourcePath, Encoding.GetEncoding("gb2312"));
            if (texts != null && texts.Length > 0)
            {
                int len = texts.Length;
                for (int i = 0; i < len; ++i)
                {
                    AppendLine(targetPath, texts[i]);
                }
            }
        }

        /// <summary>
        /// Returns the length in bytes, or 0 when the file does not exist.
        /// </summary>
        public static long GetFileLength(string path, Encoding encoding)
        {
            if (!File.Exists(path))
            {
                return 0;
            }
            if (encoding == null)
            {
                encoding = Encoding.GetEncoding("gb2312");
            }
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return fs.Length;
            }
        }

        /// <summary>
        /// InstrumentNames wins when it holds code. Otherwise the result is the characters of code
        /// before the first one that IsCharMatch accepts. Null or empty code gives "".
        /// </summary>
        public static string ResolveAlias(string code)
        {
            var temp = string.Empty;
            if (!string.IsNullOrEmpty(code))
            {
                if (IndicatorCalculator.InstrumentNames.ContainsKey(code))
                {
                    temp = IndicatorCalculator.InstrumentNames[code];
                }
                else
                {
                    char[] chs = code.ToCharArray();
                    int len = chs.Length;
                    for (int i = 0; i < len; ++i)
                    {
                        if (FileUtil.IsCharMatch(chs[i]))
                        {
                            break;
                        }
                        temp = temp + chs[i].ToString();
                    }
                }
            }
            return temp;
        }

        /// <summary>
        /// Checks only the first three entries of InstrumentCodes and returns the first matching
        /// index, or -1 if none matches.
        /// </summary>
        public static int FindExchangeIndex(string code)
        {
            int index = -1;
            for (int i = 0; i < 3; ++i)
            {
                if (IndicatorCalculator.InstrumentCodes[i].Equals(code))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
    }
}
