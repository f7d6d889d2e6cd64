/*
 * Static helpers for byte order, little-endian writes, bit and rounding arithmetic, stream and
 * file comparison and copying, embedded resources, tick offsets, and parsing and formatting
 * numbers and dates. Several build on each other. AlignStreamPosition uses RoundUpToMultiple,
 * which uses DivideRoundUp. FilesAreEqual opens both files and passes them to StreamsAreEqual.
 * ToByteArray rewinds the source and uses CopyStream. Each parse helper without a culture argument
 * calls the culture-taking overload with either the current culture or, in the "2" variants, the
 * invariant culture.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

internal class EmailUtilities
{
    private const long FileTimeEpochTicks = 504911232000000000;

    private EmailUtilities() {}

    public static int GetFileSize(string fileName)
    {
        // The finally block disposes the stream even when reading Length throws. The long length
        // is narrowed to int.
        FileStream fs = File.OpenRead(fileName);
        try
        {
            return (int)fs.Length;
        }
        finally
        {
            if (fs != null)
                fs.Dispose();
        }
    }

    public static int ReverseBytes(int value)
    {
        return (int)ReverseUInt32((uint)value);
    }

    public static uint ReverseUInt32(uint value)
    {
        // Swaps the outer and inner byte pairs. For example, 0x11223344 becomes 0x44332211.
        return ((value & 0x000000FF) << 24) |
                ((value & 0x0000FF00) << 8)|
                ((value & 0x00FF0000) >> 8) |
                ((value & 0xFF000000) >> 24);
    }

    public static short ReverseBytes(short value)
    {
        // Goes through ushort, so the sign bit is treated as an ordinary bit. For example, 0x1234
        // becomes 0x3412.
        return (short)ReverseBytes((ushort)value);
    }

    public static ushort ReverseBytes(ushort value)
    {
        return (ushort)((((value & 0x00FF)) << 8) |
                        (((value & 0xFF00)) >> 8));
    }

    public static void WriteInt32ToBytes(int value, byte[] buffer, int offset)
    {            
        // Writes little-endian, least significant byte first. For example, 0x01020304 becomes 04
        // 03 02 01. The buffer must have room at offset through offset+3.
        for (int i = 0; i < 4; ++i)
        {
            buffer[offset + i] = (byte)value;
            value >>= 8;
        }
    }

    public static void WriteUInt32ToStream(uint value, Stream stream)
    {
        for (int i = 0; i < 4; ++i)
        {
            stream.WriteByte((byte)value);
            value >>= 8;
        }
    }

    public static void WriteStringToBytes(string text, byte[] buffer, int offset)
    {
        char[] value = text.ToCharArray();
        for (int i = 0; i < value.Length; ++i)
        {
            char c = value[i];
            buffer[offset + i] = (byte)c; // Note: Loss conversion is allowed.
        }
    }

    public static void WriteStringToStream(string text, Stream stream)
    {
        char[] value = text.ToCharArray();
        for (int i = 0; i < value.Length; ++i)
        {
            char c = value[i];
            stream.WriteByte((byte)c); // Note: Loss conversion is allowed.
        }
    }

    public static int ApplyFlag(int value, int flag, bool set)
    {
        // Example: value 0b1010 with flag 0b0010 gives 0b1010 when set and 0b1000 when cleared.
        if (set)
            return (value | flag);
        else
            return value & ~flag;
    }

    public static int CountSetBits(uint value)
    {
        // Parallel bit count: each step adds neighbouring fields of width 1, 2, 4, 8 and then 16.
        // Example: 0xFF becomes 0xAA, then 0x44, then 0x08, which is 8 bits.
        value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
        value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
        value = (value & 0x0F0F0F0F) + ((value >> 4) & 0x0F0F0F0F);
        value = (value & 0x00FF00FF) + ((value >> 8) & 0x00FF00FF);
        value = (value & 0x0000FFFF) + ((value >> 16) & 0x0000FFFF);
        return (int)value;
    }

    public static int CountSetBits(ulong value)
    {
        const ulong x01 = 0x5555555555555555;
        const ulong x02 = 0x3333333333333333;
        const ulong x04 = 0x0F0F0F0F0F0F0F0F;
        const ulong x08 = 0x00FF00FF00FF00FF;
        const ulong x10 = 0x0000FFFF0000FFFF;
        const ulong x20 = 0x00000000FFFFFFFF;

        // The same field summing as the uint version, with a sixth step for the 32-bit halves. The
        // count is at most 64, so it fits in int.
        value = (value & x01) + ((value >> 1) & x01);
        value = (value & x02) + ((value >> 2) & x02);
        value = (value & x04) + ((value >> 4) & x04);
        value = (value & x08) + ((value >> 8) & x08);
        value = (value & x10) + ((value >> 16) & x10);
        value = (value & x20) + ((value >> 32) & x20);
        return (int)value;
    }

    public static bool IsOdd(long value)
    {
        // Testing only the low bit works for negatives too: -3 & 1 is 1.
        return ((value & 1) != 0) ? true : false;
    }

    public static int DivideRoundUp(long value, int divisor)
    {
        // Example: 10 divided by 4 gives 2 with remainder 2, so the result is 3. A divisor of 0
        // throws DivideByZeroException.
        long r = value / divisor;
        if (value % divisor != 0)
            r += 1;
        return (int)r;
    }

    public static int RoundUpToMultiple(long value, int multiple)
    {
        // Example: 10 with multiple 4 gives 3 * 4 = 12.
        return DivideRoundUp(value, multiple) * multiple;
    }

    public static void AlignStreamPosition(Stream stream, int alignment)
    {
        // Example: position 10 with alignment 4 gives 12. A 10-byte stream is lengthened to 12
        // before seeking, so the padding lies inside the stream.
        int newLength = RoundUpToMultiple(stream.Position, alignment);
        if (stream.Length < newLength)
        {
            stream.SetLength(newLength);
        }
        stream.Position = newLength;
    }

    public static bool FilesAreEqual(string fileName1, string fileName2)
    {
        // The checks are asymmetric: a missing first file throws, while a missing second file just
        // returns false.
        if (File.Exists(fileName1) == false)
        {
            throw new FileNotFoundException(
                string.Format("File is not found: {0}", fileName1));
        }

        if (File.Exists(fileName2) == false)
        {
            return false;
        }

        using (FileStream fs1 = new FileStream(fileName1, FileMode.Open, FileAccess.Read))
        {
            using (FileStream fs2 = new FileStream(fileName2, FileMode.Open, FileAccess.Read))
            {
                return StreamsAreEqual(fs1, fs2);
            }
        }
    }

    public static bool StreamsAreEqual(Stream stream1, Stream stream2)
    {
        // Comparing lengths first avoids a byte loop when sizes differ. The loop reads from each
        // stream's current position, is driven by stream1, and leaves both positions advanced.
        if (stream1.Length != stream2.Length)
        {
            return false;
        }
        while (stream1.Position < stream1.Length)
        {
            if (stream1.ReadByte() != stream2.ReadByte())
            {
                return false;
            }                
        }
        return true;
    }

    public static void CopyStream(Stream srcStream, Stream dstStream)
    {
        if (srcStream == null)
        {
            throw new ArgumentNullException("srcStream");
        }
        if (dstStream == null)
        {
            throw new ArgumentNullException("dstStream");
        }

        // Copies in 4 KB chunks from the source's current position until Read returns 0, which
        // signals end of stream.
        byte[] array = new byte[4 * 1024];
        int variable = 0;
        while ((variable = srcStream.Read(array, 0, array.Length)) != 0)
        {
            dstStream.Write(array, 0, variable);
        }
    }

    public static byte[] ToByteArray(Stream srcStream)
    {
        byte[] result;
        if (srcStream == null)
        {
            throw new ArgumentNullException("srcStream");
        }

        // The MemoryStream wraps the fixed array and cannot grow, so the copy fills exactly Length
        // bytes. Rewinding to 0 copies the whole content whatever the prior position was.
        result = new byte[srcStream.Length];
        using (MemoryStream ms = new MemoryStream(result))
        {
            srcStream.Position = 0;
            CopyStream(srcStream, ms);
            return result;
        }
    }

    public static Stream GetEmbeddedStream(Assembly assembly, string resourceName)
    {
        // GetManifestResourceStream returns null for an unknown name; this turns that into an
        // exception. The caller must dispose the returned stream.
        Stream stream = assembly.GetManifestResourceStream(resourceName);
        if (stream == null)
        {
            throw new InvalidOperationException(
                string.Format("Cannot find resource '{0}'.", resourceName));
        }
        return stream;
    }

    public static Stream GetNoImageStream()
    {
        // The name must be the full manifest resource name within the executing assembly.
        return GetEmbeddedStream(Assembly.GetExecutingAssembly(),
            "RenvoNex.Resources.NoImage.png");
    }

    public static DateTime FromFileTime(long fileTime)
    {
        // Negative input is rejected. Adding the offset maps 0 to a DateTime whose Ticks equal
        // that offset, and ToFileTime subtracts the same offset to reverse it.
        if (fileTime < 0)
        {
            throw new ArgumentOutOfRangeException("fileTime");
        }

        long number = fileTime + 504911232000000000;
        return new DateTime(number);
    }

    public static long ToFileTime(DateTime value)
    {
        // DateTime.Kind is ignored; only Ticks are used. Dates whose ticks fall below the offset
        // throw.
        long duration = (value.Ticks - 504911232000000000);
        if (duration < 0)
        {
            throw new ArgumentOutOfRangeException("value");
        }
        return duration;
    }        
    
    public static string DumpFields(object obj, string title)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("{0} Start\n", title);
        Type T = obj.GetType();
        // GetFields() with no arguments returns public fields only. Each field is written as
        // "name:value, 0x" followed by the same value under the X format, one line per field,
        // between the Start and End lines.
        FieldInfo[] fields = T.GetFields();
        FieldInfo fi;
        for (int i = 0; i < fields.Length; ++i)
        {
            fi = fields[i];
            sb.AppendFormat("{0}:{1}, 0x{2:X}\n", fi.Name, fi.GetValue(obj), fi.GetValue(obj));
        }
        sb.AppendFormat("{0} End", title);
        return sb.ToString();
    }

    public static bool HasText(string value)
    {
        if (value != null)
        {
            // Only null and "" count as empty; "  " returns true.
            return (value != "") ? true : false;
        }
        return false;
    }

    /// <summary>
    /// Tests whether the specified string is numeric.
    /// it is aliked double.TryParse().
    /// </summary>
    /// <param name="value">String to test.</param>
    /// <returns>True if value is numeric; otherwise, false.</returns>
    public static bool IsNumeric(string value)
    {
        double temp;
        // Float plus AllowThousands under the invariant culture accepts "1,234.5" and "1e3". The
        // TryParseDouble overloads reject both.
        return double.TryParse(value,
            System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
            System.Globalization.CultureInfo.InvariantCulture,
            out temp);
    }

    public static void ArgumentNotNull(string value, string paramName)
    {
        if (value == null)
        {
            throw new ArgumentNullException(paramName);
        }        
    }

    public static void ArgumentNotEmpty(string value, string paramName)
    {
        // Uses HasText, so a whitespace-only string passes.
        if (HasText(value) == false)
        {
            throw new ArgumentException(
                "The argument cannot be null or empty string.", paramName);
        }
    }

    public static double Clamp(double value, double min, double max, bool throwIfOutOfRange)
    {
        // Example: 5 with range 0 to 3 returns 3, or throws when asked to. NaN fails both
        // comparisons and is returned unchanged.
        if (value < min)
        {
            if (throwIfOutOfRange)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            return min;
        }

        if (value > max)
        {
            if (throwIfOutOfRange)
            {
                throw new ArgumentOutOfRangeException("value");
            }
            return max;
        }
        return value;
    }

    public static bool TryParseDouble2(string text, out double result)
    {
        return TryParseDouble(text, System.Globalization.CultureInfo.InvariantCulture, out result);
    }

    public static bool TryParseDouble(string text, out double result)
    {
        return TryParseDouble(text, System.Globalization.CultureInfo.CurrentCulture, out result);
    }

    public static bool TryParseDouble(string text, System.Globalization.CultureInfo culture, out double result)
    {
        // Allows only whitespace, a sign and a decimal point. " -2.5 " parses, but "1,000" and
        // "1e3" fail.
        return double.TryParse(text,
            System.Globalization.NumberStyles.AllowLeadingWhite |
            System.Globalization.NumberStyles.AllowTrailingWhite |
            System.Globalization.NumberStyles.AllowLeadingSign |
            System.Globalization.NumberStyles.AllowDecimalPoint, culture, out result);
    }

    public static bool TryParseInt322(string text, out int result)
    {
        return TryParseInt32(text, System.Globalization.CultureInfo.InvariantCulture, out result);
    }

    public static bool TryParseInt32(string text, out int result)
    {
        return TryParseInt32(text, System.Globalization.CultureInfo.CurrentCulture, out result);
    }

    public static bool TryParseInt32(string text, System.Globalization.CultureInfo culture, out int value)
    {
        value = 0;
        double result;            
        // Parsed as double and then truncated; integer text outside int range returns false.
        if (double.TryParse(text, System.Globalization.NumberStyles.Integer, culture, out result) && result >= int.MinValue && result <= int.MaxValue)
        {
            value = (int)result;
            return true;
        }
        return false;            
    }

    public static bool TryParseDate2(string text, out DateTime result)
    {
        return TryParseDate(text, System.Globalization.CultureInfo.InvariantCulture, out result);
    }

    public static bool TryParseDate(string text, out DateTime result)
    {
        return TryParseDate(text, System.Globalization.CultureInfo.CurrentCulture, out result);
    }        
    
    public static bool TryParseDate(string text, System.Globalization.CultureInfo culture, out DateTime result)
    {                        
        try
        {
            // Any parse failure, including null text, is caught and reported as false with
            // DateTime.MinValue.
            result = DateTime.Parse(text, culture);
            return true;;
        }
        catch (Exception)
        {
            result = DateTime.MinValue;
            return false;
        }
    }

    public static string FormatDouble(double value)
    {
        // At most two decimals, rounded, with a dot separator. For example, 3.14159 gives "3.14"
        // and 2.0 gives "2".
        return value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static int RoundToInt32(double value)
    {
        // Math.Round defaults to round-half-to-even: 2.5 gives 2 and 3.5 gives 4.
        return (int)Math.Round(value);
    }

    public static int ToFixedPoint16(double value)
    {
        // Scales by 2^16. Example: 1.5 gives 98304.
        return RoundToInt32(value * 65536);
    }

    public static bool IsLatin1Extended(char c)
    {
        // True for 0x80 through 0xFF.
        return (c > 0x7F && c < 0x100) ? true : false;
    }

    public static int GetHexValue(char c)
    {
        // The char must already be a hex digit (see IsHexDigit). 'B' and 'b' both give 11.
        if (c <= '9')
            return c - '0';
        if (c <= 'F')
            return c - 'A' + 10;
        return c - 'a' + 10;
    }

    public static bool IsHexDigit(char c)
    {
        if (c >= '0' && c <= '9')
            return true;
        else if(c >= 'A' && c <= 'F')
            return true; 
        else if (c >= 'a' && c <= 'f')
                return true;
        return false;
    }

    public static bool EqualsIgnoreCase(string value1, string value2)
    {
        // The case-insensitive comparison uses the current culture. Two nulls compare equal.
        return string.Compare(value1, value2, true) == 0;
    }
}
