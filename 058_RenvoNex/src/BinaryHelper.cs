/*
 * Static helpers for byte-level encoding, bit counting, stream copying and comparison, file-time
 * conversion and culture-aware string parsing. No state is kept beyond the file-time epoch
 * constant, and the private constructor stops instances. Multi-byte writers emit the least
 * significant byte first, and string writers store one byte per char. The stream helpers start
 * from each stream's current position, so callers set Position first; only ReadAllBytes rewinds.
 * The TryParse methods report failure through a false return rather than an exception.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

internal class BinaryHelper {
	/// <summary>
	/// Added to a file-time value to get DateTime ticks and subtracted on the way back, so the two
	/// conversions are inverses; a negative result is rejected on either side.
	/// </summary>
	private const long FileTimeEpochTicks = 504911232000000000L;

	private BinaryHelper() {
	}

    public static int GetFileLength(string path) {
        using (Stream stream = File.OpenRead(path)) {
            return (int)stream.Length;
        }
    }

    /// <summary>
    /// Reinterprets the bits as unsigned so the shifts are logical, then casts back; a negative
    /// input keeps its bit pattern.
    /// </summary>
    public static int ReverseBytes(int value) {
        return (int) ReverseBytes((uint) value);
    }

    /// <summary>
    /// Moves each of the four bytes to its mirrored position, e.g. 0x11223344 becomes 0x44332211.
    /// </summary>
    public static uint ReverseBytes(uint value) {
        return (value & 255u) << 24 | (value & 65280u) << 8 | (value & 16711680u) >> 8 | (value & 4278190080u) >> 24;
    }

    public static short ReverseBytes(short value) {
        return (short) ReverseBytes((ushort) value);
    }

    public static ushort ReverseBytes(ushort value) {
        return (ushort) (((value & 255) << 8) | ((value & 65280) >> 8));
    }

    /// <summary>
    /// Writes the low byte first (little-endian) into buffer[offset] through buffer[offset+3];
    /// 0x01020304 yields 04 03 02 01. The buffer needs four free bytes from offset.
    /// </summary>
    public static void WriteInt32ToBuffer(int value, byte[] buffer, int offset) {
        for (int i = 0; i < 4; i++) {
            buffer[offset + i] = (byte) value;
            value >>= 8;
        }
    }

    /// <summary>
    /// Same little-endian order as WriteInt32ToBuffer, one WriteByte call per byte.
    /// </summary>
    public static void WriteUInt32ToStream(uint value, Stream stream) {
        for (int i = 0; i < 4; i++) {
            stream.WriteByte((byte) value);
            value >>= 8;
        }
    }

    /// <summary>
    /// Stores one byte per char by keeping only its low 8 bits, so characters above 255 lose their
    /// high byte; the buffer needs value.Length bytes from offset, and no length prefix or
    /// terminator is written.
    /// </summary>
    public static void WriteStringToBuffer(string value, byte[] buffer, int offset) {
        int position = 0;
        char[] chars = value.ToCharArray();
        for (int i = 0; i < chars.Length; i++) {
            char ch = chars[i];
            buffer[offset + position] = (byte) ch;
            position++;
        }
    }

    public static void WriteStringToStream(string value, Stream stream) {
        char[] chars = value.ToCharArray();
        for (int i = 0; i < chars.Length; i++) {
            char ch = chars[i];
            stream.WriteByte((byte) ch);
        }
    }

    /// <summary>
    /// With set true the mask bits are ORed in, otherwise they are cleared with AND NOT; value 6
    /// with mask 2 gives 6 or 4.
    /// </summary>
    public static int ApplyBitMask(int value, int mask, bool set) {
        if (set) {
            return value | mask;
        }
        return value & ~mask;
    }

    /// <summary>
    /// Parallel bit count: each step adds neighbouring fields of doubling width (1, 2, 4, 8, 16
    /// bits) until one field holds the total; 11 (binary 1011) returns 3.
    /// </summary>
    public static int CountSetBits(uint value) {
        value = (value & 1431655765u) + (value >> 1 & 1431655765u);
        value = (value & 858993459u) + (value >> 2 & 858993459u);
        value = (value & 252645135u) + (value >> 4 & 252645135u);
        value = (value & 16711935u) + (value >> 8 & 16711935u);
        value = (value & 65535u) + (value >> 16 & 65535u);
        return (int)value;
    }

    /// <summary>
    /// Same field-summing scheme widened to 64 bits with one extra 32-bit step; the result is at
    /// most 64, so the int cast loses nothing.
    /// </summary>
    public static int CountSetBits(ulong value) {
        value = (value & 6148914691236517205uL) + (value >> 1 & 6148914691236517205uL);
        value = (value & 3689348814741910323uL) + (value >> 2 & 3689348814741910323uL);
        value = (value & 1085102592571150095uL) + (value >> 4 & 1085102592571150095uL);
        value = (value & 71777214294589695uL) + (value >> 8 & 71777214294589695uL);
        value = (value & 281470681808895uL) + (value >> 16 & 281470681808895uL);
        value = (value & 4294967295uL) + (value >> 32 & 4294967295uL);
        return (int)value;
    }

    public static bool IsOdd(long value) {
        return !((value & 1L) == 0L);
    }

    /// <summary>
    /// Truncating division plus one whenever a remainder exists, so positive inputs round up: 10
    /// and 4 give 2 remainder 2, hence 3, while 12 and 4 give 3 unchanged.
    /// </summary>
    public static int FloorQuotient(long value, int divisor) {
        long quotient = value / divisor;
        if (value % divisor != 0L) {
            quotient++;
        }
        return (int) quotient;
    }

    /// <summary>
    /// Multiplies the quotient back, so a positive value moves up to the next multiple: 10 and 4
    /// give 3 * 4 = 12; exact multiples are returned as they are.
    /// </summary>
    public static int RoundDownToMultiple(long value, int multiple) {
        return FloorQuotient(value, multiple) * multiple;
    }

    /// <summary>
    /// Moves the position to that multiple, first growing the stream when the target lies past its
    /// end, so later writes start aligned; position 10 with alignment 4 extends a shorter stream to
    /// length 12.
    /// </summary>
    public static void AlignStreamPosition(Stream stream, int alignment) {
        int position = RoundDownToMultiple(stream.Position, alignment);
        if (stream.Length < position) {
            stream.SetLength(position);
        }
        stream.Position = position;
    }

    /// <summary>
    /// A missing first file throws while a missing second file just returns false; both files are
    /// opened read-only and closed before returning.
    /// </summary>
    public static bool FilesAreEqual(string fileName1, string fileName2) {
        if (!File.Exists(fileName1)) {
            throw new FileNotFoundException(string.Format("File is not found: {0}", fileName1));
        }
        if (!File.Exists(fileName2)) {
            return false;
        }
        using (FileStream stream1 = new FileStream(fileName1, FileMode.Open, FileAccess.Read)) {
            using (FileStream stream2 = new FileStream(fileName2, FileMode.Open, FileAccess.Read)) {
                return StreamsAreEqual(stream1, stream2);
            }
        }
    }

    /// <summary>
    /// Compares lengths first, then byte by byte from each stream's current position until the
    /// first stream ends, so streams read earlier must be rewound by the caller.
    /// </summary>
    public static bool StreamsAreEqual(Stream stream1, Stream stream2) {
        if (stream1.Length != stream2.Length) {
            return false;
        }
        while (stream1.Position < stream1.Length) {
            if (stream1.ReadByte() != stream2.ReadByte()) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Copies from the current source position to its end in 4096-byte chunks, stopping when Read
    /// returns 0; the destination is neither flushed nor rewound.
    /// </summary>
    public static void CopyStream(Stream srcStream, Stream dstStream) {
        if (srcStream == null) {
            throw new ArgumentNullException("srcStream");
        }
        if (dstStream == null) {
            throw new ArgumentNullException("dstStream");
        }
        byte[] buffer = new byte[4096];
        int read;
        while ((read = srcStream.Read(buffer, 0, buffer.Length)) != 0) {
            dstStream.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// The array is sized from Length and wrapped in a fixed-size MemoryStream, so the source must
    /// be seekable and must not yield more bytes than its reported length. Rewinding to 0 makes the
    /// copy start at the beginning regardless of earlier reads.
    /// </summary>
    public static byte[] ReadAllBytes(Stream srcStream) {
        if (srcStream == null) {
            throw new ArgumentNullException("srcStream");
        }
        byte[] bytes = new byte[srcStream.Length];
        using (MemoryStream memoryStream = new MemoryStream(bytes)) {
            srcStream.Position = 0L;
            CopyStream(srcStream, memoryStream);
        }
        return bytes;
    }

    /// <summary>
    /// Turns a null result from the manifest lookup into an exception naming the resource; the
    /// caller owns and disposes the returned stream.
    /// </summary>
    public static Stream GetEmbeddedResource(Assembly assembly, string resourceName) {
        Stream stream = assembly.GetManifestResourceStream(resourceName);
        if (stream == null) {
            throw new InvalidOperationException(string.Format("Cannot find resource '{0}'.", resourceName));
        }
        return stream;
    }

    public static Stream GetNoImageStream() {
        return GetEmbeddedResource(Assembly.GetExecutingAssembly(), "RenvoNex.Resources.NoImage.png");
    }

    /// <summary>
    /// Negative inputs throw before the epoch offset is added.
    /// </summary>
    public static DateTime FromFileTime(long fileTime) {
        if (fileTime < 0) {
            throw new ArgumentOutOfRangeException("fileTime");
        }
        long ticks = fileTime + FileTimeEpochTicks;
        return new DateTime(ticks);
    }

    /// <summary>
    /// Dates earlier than the epoch constant give a negative difference and throw.
    /// </summary>
    public static long ToFileTime(DateTime value) {
        long fileTime = value.Ticks - FileTimeEpochTicks;
        if (fileTime < 0L) {
            throw new ArgumentOutOfRangeException("value");
        }
        return fileTime;
    }

    /// <summary>
    /// Lists each public field returned by GetFields, printing its value twice, plainly and with
    /// the hexadecimal format, between "Start" and "End" lines built from the title.
    /// </summary>
    public static string DumpFields(object obj, string title) {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat("{0} Start\n", title);
        Type type = obj.GetType();
        FieldInfo[] fieldInfos = type.GetFields();
        for (int i = 0; i < fieldInfos.Length; i++) {
            FieldInfo fieldInfo = fieldInfos[i];
            stringBuilder.AppendFormat("{0}:{1}, 0x{2:X}\n", fieldInfo.Name, fieldInfo.GetValue(obj), fieldInfo.GetValue(obj));
        }
        stringBuilder.AppendFormat("{0} End", title);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Only null and "" count as empty; a whitespace-only string returns true.
    /// </summary>
    public static bool HasText(string value) {
        if (value != null) {
            return value != "";
        }
        return false;
    }

    /// <summary>
    /// NumberStyles.None admits digits only: "42" passes, while "-1", " 42", "1.5" and "" fail.
    /// </summary>
    public static bool IsNumeric(string value) {
        double result;
        return double.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out result);
    }

    public static void ThrowIfNull(string value, string paramName) {
        if (value == null) {
            throw new ArgumentNullException(paramName);
        }
    }

    public static void ThrowIfNullOrEmpty(string value, string paramName) {
        if (!HasText(value)) {
            throw new ArgumentException("The argument cannot be null or empty string.", paramName);
        }
    }

    /// <summary>
    /// The lower bound is checked first; an out-of-range value either throws or is pinned to the
    /// bound, e.g. 12 in [0, 10] gives 10 when not throwing.
    /// </summary>
    public static double Clamp(double value, double min, double max, bool throwIfOutOfRange) {
        if (value < min) {
            if (throwIfOutOfRange) {
                throw new ArgumentOutOfRangeException("value");
            }
            return min;
        }
        if (value > max) {
            if (throwIfOutOfRange) {
                throw new ArgumentOutOfRangeException("value");
            }
            return max;
        }
        return value;
    }

    public static bool TryParseDoubleInvariant(string value, out double result) {
        return TryParseDouble(value, CultureInfo.InvariantCulture, out result);
    }

    public static bool TryParseDouble(string value, out double result) {
        return TryParseDouble(value, CultureInfo.CurrentCulture, out result);
    }

    /// <summary>
    /// Allows surrounding whitespace, a leading sign and a decimal point but no thousands separator
    /// or exponent, so " -1.5 " parses while "1e3" and "1,000" fail.
    /// </summary>
    public static bool TryParseDouble(string value, CultureInfo culture, out double result) {
        return double.TryParse(value, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, culture, out result);
    }

    public static bool TryParseInt32Invariant(string value, out int result) {
        return TryParseInt32(value, CultureInfo.InvariantCulture, out result);
    }

    public static bool TryParseInt32(string value, out int result) {
	        return TryParseInt32(value, CultureInfo.CurrentCulture, out result);
	}

    /// <summary>
    /// Parses as a double with integer style, then range-checks before casting so "3000000000"
    /// fails instead of wrapping; result stays 0 on failure.
    /// </summary>
    public static bool TryParseInt32(string value, CultureInfo culture, out int result) {
        result = 0;
        double parsed;
        if (double.TryParse(value, NumberStyles.Integer, culture, out parsed) && parsed >= int.MinValue && parsed <= int.MaxValue) {
            result = (int) parsed;
            return true;
        }

        return false;
    }

    public static bool TryParseDateInvariant(string value, out DateTime result) {
        return TryParseDate(value, CultureInfo.InvariantCulture, out result);
    }

    public static bool TryParseDate(string value, out DateTime result) {
	        return TryParseDate(value, CultureInfo.CurrentCulture, out result);
	    }

    /// <summary>
    /// Any exception from DateTime.Parse, including one for null input, is caught, and failure
    /// leaves result at DateTime.MinValue.
    /// </summary>
    public static bool TryParseDate(string value, CultureInfo culture, out DateTime result) {
        bool success;
        try {
            result = DateTime.Parse(value, culture);
            success = true;
        }
        catch (Exception) {
            result = DateTime.MinValue;
            success = false;
        }

        return success;
    }

    /// <summary>
    /// At most two decimals with trailing zeros dropped and a dot separator: 3.14159 gives "3.14",
    /// 2.0 gives "2".
    /// </summary>
    public static string FormatDouble(double value) {
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Math.Round defaults to rounding halves to even, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public static int RoundToInt32(double value) {
        return (int) Math.Round(value);
    }

    /// <summary>
    /// Scales by 2^16 so the low 16 bits hold the fraction: 1.5 becomes 98304.
    /// </summary>
    public static int ToFixed16Dot16(double value) {
        return RoundToInt32(value * 65536);
    }

    /// <summary>
    /// True only for codes 128 through 255; ASCII characters return false.
    /// </summary>
    public static bool IsLatin1(char ch) {
        if (ch > 127) {
            return ch < 256;
        }

        return false;
    }

    /// <summary>
    /// Assumes IsHexDigit holds: digits subtract '0', while 'A'-'F' and 'a'-'f' map to 10-15, e.g.
    /// 'b' gives 11; other characters give meaningless values.
    /// </summary>
    public static int GetHexValue(char ch) {
        if (ch <= '9') {
            return ch - 48;
        }
        if (ch <= 'F') {
            return ch - 65 + 10;
        }
        return ch - 97 + 10;
    }

    public static bool IsHexDigit(char ch) {
        if (ch >= '0' && ch <= '9') {
            return true;
        }
        if (ch >= 'A' && ch <= 'F') {
            return true;
        }
        if (ch < 'a') {
            return false;
        }
        return ch <= 'f';
    }

    /// <summary>
    /// Case-insensitive comparison under the current culture; two nulls compare equal.
    /// </summary>
    public static bool EqualsIgnoreCase(string value1, string value2) {
        return string.Compare(value1, value2, true) == 0;
    }
}
