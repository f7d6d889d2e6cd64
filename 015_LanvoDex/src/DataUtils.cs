/// <summary>
/// Static helpers for writing little-endian integers, copying and reading streams, checking
/// arguments, testing characters and strings, formatting hex and listing files. A private
/// constructor prevents instances. The only state is read-only static data set once by the static
/// constructor: the uppercase hex digit table and the two separator arrays. ReadAllBytes,
/// ReadFileBytes, ReadSourceBytes, ToMemoryStream and CopyFileToStream all reach CopyStream, which
/// moves data in 4096-byte chunks. Character tests build on each other: HexDigitValue uses
/// ToAlphabetIndex, IsAsciiLetterOrDigit joins IsAsciiLetter and IsAsciiDigit, and BytesToHexString
/// formats each byte through ByteToHexChars.
/// </summary>
internal class DataUtils
{
    internal const int IndexZero = 0;
    internal const int IndexOne = 1;
    internal const int IndexTwo = 2;
    internal const int IndexThree = 3;
    internal const int IndexFour = 4;
    public static readonly string LookupText;
    private static readonly char[] SemicolonSeparators;
    private static readonly char[] CommaSeparators;
    private static readonly char[] HexChars;

    static DataUtils()
    {
        LookupText = LanvoDex.Actions.PdfNamedAction.b("", 9);
        SemicolonSeparators = new char[] { ';' };
        CommaSeparators = new char[] { ',' };
        // The table is indexed by a nibble value from 0 to 15, so ByteToHexChars always yields
        // uppercase letters.
        HexChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
    }

    private DataUtils()
    {
    }

    public static void WriteInt32ToBuffer(int value, byte[] buffer, int offset)
    {
        // Writes little-endian, least significant byte first: 0x01020304 becomes 04 03 02 01 at
        // buffer[offset..offset+3], so the buffer must hold offset+4 bytes.
        for (int i = 0; i < 4; i++)
        {
            buffer[offset + i] = (byte)(value & 255);
            value = value >> 8;
        }
    }

    public static void WriteUInt32ToStream(uint value, System.IO.Stream stream)
    {
        for (int i = 0; i < 4; i++)
        {
            // Same little-endian order as WriteInt32ToBuffer, one WriteByte call per byte.
            stream.WriteByte((byte)(value & 255));
            value = value >> 8;
        }
    }

    public static void WriteAsciiToStream(string text, System.IO.Stream stream)
    {
        foreach (char ch in text)
        {
            // The cast keeps only the low eight bits of each char and writes one byte per char.
            stream.WriteByte((byte)ch);
        }
    }

    public static bool IsOddValue(long value)
    {
        return (value & 1) != 0;
    }

    public static int QuotientOf(long value, int divisor)
    {
        // Integer division truncates, and a nonzero remainder adds one: QuotientOf(10, 4) gives 2,
        // remainder 2, result 3, while QuotientOf(8, 4) stays 2.
        long quotient = value / divisor;
        if (value % divisor != 0)
        {
            quotient++;
        }
        return (int)quotient;
    }

    public static int RoundDownToMultiple(long value, int divisor)
    {
        // Goes through QuotientOf, so RoundDownToMultiple(10, 4) is 3 * 4 = 12 and
        // RoundDownToMultiple(8, 4) stays 8.
        return QuotientOf(value, divisor) * divisor;
    }

    public static void AlignStreamPosition(System.IO.Stream stream, int alignment)
    {
        // Position 10 with alignment 4 gives 12; when the stream is only 10 long, it is extended
        // to 12 before moving there.
        int position = RoundDownToMultiple(stream.Position, alignment);
        if (stream.Length < position)
        {
            stream.SetLength(position);
        }
        stream.Position = position;
    }

    public static byte[] PeekBytes(System.IO.Stream stream, int count)
    {
        long position = stream.Position;
        byte[] buffer = new byte[count];
        // The return value of Read is ignored, so any bytes it did not fill remain zero; restoring
        // the position afterwards makes this a peek.
        stream.Read(buffer, 0, buffer.Length);
        stream.Position = position;
        return buffer;
    }

    public static void CopyStream(System.IO.Stream source, System.IO.Stream destination)
    {
        if (source == null)
        {
            throw new System.ArgumentNullException(spr2769.jfd(249, 19));
        }
        if (destination == null)
        {
            throw new System.ArgumentNullException(spr2769.jfd(268, 19));
        }
        byte[] buffer = new byte[4096];
        int read;
        // Copies from the source's current position to its end, writing at the destination's
        // current position; neither stream is rewound or closed.
        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            destination.Write(buffer, 0, read);
        }
    }

    public static System.IO.MemoryStream ToMemoryStream(System.IO.Stream stream)
    {
        System.IO.MemoryStream memoryStream = stream as System.IO.MemoryStream;
        if (memoryStream != null)
        {
            // An existing MemoryStream is returned as the same instance, not a copy.
            return memoryStream;
        }
        // The copy starts at the source's current position, and the new stream is left positioned
        // at its end.
        memoryStream = new System.IO.MemoryStream((int)stream.Length);
        CopyStream(stream, memoryStream);
        return memoryStream;
    }

    public static byte[] ReadAllBytes(System.IO.Stream stream)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException(spr2769.jfd(287, 11));
        }
        // The buffer is sized from Length, and the MemoryStream wraps it without growing, so the
        // copied bytes land directly in the returned array.
        byte[] data = new byte[(int)stream.Length];
        using (System.IO.MemoryStream target = new System.IO.MemoryStream(data))
        {
            // Rewinding makes the result hold the whole stream no matter where its position was.
            stream.Position = 0;
            CopyStream(stream, target);
            return data;
        }
    }

    public static void CopyFileToStream(string path, System.IO.Stream destination)
    {
        // The using block closes the file after the copy; the destination stays open.
        using (System.IO.Stream source = System.IO.File.OpenRead(path))
        {
            CopyStream(source, destination);
        }
    }

    public static byte[] ReadFileBytes(string path)
    {
        using (System.IO.Stream source = System.IO.File.OpenRead(path))
        {
            return ReadAllBytes(source);
        }
    }

    public static System.IO.Stream CreateInputStream()
    {
        return CultureHelper.CurrentCultureName(spr2769.jfd(307, 7));
    }

    public static byte[] ReadSourceBytes()
    {
        // The stream from CreateInputStream is disposed once its bytes are read.
        using (System.IO.Stream source = CreateInputStream())
        {
            return ReadAllBytes(source);
        }
    }

    public static string DumpFields(object target, string title)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.AppendFormat(spr2769.jfd(314, 19), title);
        // GetFields with no flags returns only public fields; each field's value is passed twice
        // to the format string.
        System.Reflection.FieldInfo[] fields = target.GetType().GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            builder.AppendFormat(spr2769.jfd(333, 19), field.Name, field.GetValue(target), field.GetValue(target));
        }
        builder.AppendFormat(spr2769.jfd(352, 19), title);
        return builder.ToString();
    }

    public static bool IsNonEmpty(string text)
    {
        if (text != null)
        {
            return text.Length > 0;
        }
        return false;
    }

    public static string TruncateWithEllipsis(string text, int maxLength)
    {
        // A null or empty text, or a non-positive limit, yields an empty string.
        if (maxLength <= 0 || !IsNonEmpty(text))
        {
            return string.Empty;
        }
        if (maxLength >= text.Length)
        {
            return text;
        }
        // When the limit is too short to hold the appended marker, the text is cut plainly;
        // otherwise the cut leaves room for the marker at the end.
        if (maxLength <= spr2769.jfd(371, 4).Length)
        {
            return text.Substring(0, maxLength);
        }
        return text.Substring(0, maxLength - spr2769.jfd(376, 4).Length) + spr2769.jfd(381, 4);
    }

    public static string NullToEmpty(string text)
    {
        if (text != null)
        {
            return text;
        }
        return "";
    }

    public static void RequireNonEmpty(string value, string paramName)
    {
        if (IsNonEmpty(value))
        {
            return;
        }
        throw new System.ArgumentException(spr2769.jfd(393, 5), paramName);
    }

    public static void RequireNotNull(object value, string paramName)
    {
        if (value == null)
        {
            throw new System.ArgumentNullException(paramName);
        }
    }

    public static void RequireInRange(int value, int min, int max, string paramName)
    {
        if (value >= min && value <= max)
        {
            return;
        }
        // Both bounds are inclusive: with min 1 and max 10, both 1 and 10 pass.
        throw new System.ArgumentOutOfRangeException(paramName, string.Format(spr2769.jfd(394, 6), min, max));
    }

    public static void RequirePositive(int value, string paramName)
    {
        // Zero fails along with negative values.
        if (value > 0)
        {
            return;
        }
        throw new System.ArgumentOutOfRangeException(paramName, spr2769.jfd(415, 5));
    }

    public static double ClampValue(double value, double lowerBound, double upperFallback, double upperBound, double lowerFallback, bool throwIfOutside, string paramName)
    {
        double result;
        // Below lowerBound returns lowerFallback and above upperBound returns upperFallback,
        // unless throwIfOutside is set; bounds 0..10 with value -1 return lowerFallback. Values
        // equal to a bound pass through unchanged.
        if (value < lowerBound)
        {
            if (throwIfOutside)
            {
                throw new System.ArgumentOutOfRangeException(paramName);
            }
            result = lowerFallback;
        }
        else if (value > upperBound)
        {
            if (throwIfOutside)
            {
                throw new System.ArgumentOutOfRangeException(paramName);
            }
            result = upperFallback;
        }
        else
        {
            result = value;
        }
        return result;
    }

    public static int TruncateToInt(double value)
    {
        // The cast to long truncates toward zero (3.9 becomes 3, -3.9 becomes -3), and the cast to
        // int keeps the low 32 bits of that long.
        long truncated = (long)value;
        return (int)truncated;
    }

    public static bool IsAsciiOnly(string text)
    {
        foreach (char ch in text)
        {
            // Anything above 127 is non-ASCII; an empty string counts as ASCII-only.
            if (ch > 127)
            {
                return false;
            }
        }
        return true;
    }

    public static bool ContainsText(string text, string value, bool ignoreCase)
    {
        if (ignoreCase)
        {
            // ToUpper and IndexOf(string) both use the current culture, so matches can vary with
            // culture settings; an empty value always matches at index 0.
            text = text.ToUpper();
            value = value.ToUpper();
        }
        return text.IndexOf(value) >= 0;
    }

    public static bool IsAllSpaces(string text)
    {
        // An empty string returns true here and in IsAllWhiteSpace.
        foreach (char ch in text)
        {
            if (ch != ' ')
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsAllWhiteSpace(string text)
    {
        foreach (char ch in text)
        {
            if (!char.IsWhiteSpace(ch))
            {
                return false;
            }
        }
        return true;
    }

    public static bool ContainsWhiteSpace(string text)
    {
        foreach (char ch in text)
        {
            if (char.IsWhiteSpace(ch))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsWhiteSpaceCode(int code)
    {
        switch (code)
        {
            // Tab, line feed, carriage return and space; other whitespace such as form feed
            // returns false.
            case 9:
            case 10:
            case 13:
            case 32:
                return true;
        }
        return false;
    }

    public static int HexDigitValue(char digit)
    {
        int value;
        // Characters above '9' are treated as letters: 'a' or 'A' maps to 0 + 10 = 10, and 'G'
        // maps to 16, which fails the range check below.
        if (digit > '9')
        {
            value = ToAlphabetIndex(digit) + 10;
        }
        else
        {
            value = digit - '0';
        }
        // A character below '0' gives a negative value and is rejected here; a character between
        // '9' and 'A', such as ':', is already rejected inside ToAlphabetIndex.
        if (value < 0 || value > 15)
        {
            throw new System.ArgumentOutOfRangeException(spr2769.jfd(453, 19));
        }
        return value;
    }

    public static int ToAlphabetIndex(char letter)
    {
        // Characters up to 'Z' are measured from 'A', later ones from 'a', so 'c' gives 2 and '['
        // gives a negative value that throws.
        int index = letter - (letter <= 'Z' ? 'A' : 'a');
        if (index < 0 || index > 25)
        {
            throw new System.ArgumentOutOfRangeException(spr2769.jfd(472, 1));
        }
        return index;
    }

    public static bool IsAsciiLetter(int code)
    {
        // Accepts 'a'..'z' (97..122) or 'A'..'Z' (65..90), checked as character codes.
        if (code >= 97 && code <= 122)
        {
            return true;
        }
        if (code >= 65)
        {
            return code <= 90;
        }
        return false;
    }

    public static bool IsAsciiLetterOrDigit(int code)
    {
        if (IsAsciiLetter(code))
        {
            return true;
        }
        return IsAsciiDigit(code);
    }

    public static bool IsHexDigit(char ch)
    {
        if (ch >= '0' && ch <= '9')
        {
            return true;
        }
        if (ch >= 'A' && ch <= 'F')
        {
            return true;
        }
        // Lowercase 'a'..'f' are accepted as well as uppercase.
        if (ch >= 'a')
        {
            return ch <= 'f';
        }
        return false;
    }

    public static bool IsAllDigits(string text)
    {
        // An empty string returns true here and in IsAllHexDigits.
        foreach (char ch in text)
        {
            if (!IsAsciiDigit((int)ch))
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsAllHexDigits(string text)
    {
        foreach (char ch in text)
        {
            if (!IsHexDigit(ch))
            {
                return false;
            }
        }
        return true;
    }

    public static string BytesToHexString(byte[] data, int offset, int count, bool reverse)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(count * 2);
        int step;
        if (reverse)
        {
            step = -1;
            // Reverse mode starts at the last byte and walks backwards: {0x12, 0xAB} gives "12AB"
            // forward and "AB12" reversed.
            offset += count - 1;
        }
        else
        {
            step = 1;
        }
        for (int i = 0; i < count; i++)
        {
            builder.Append(ByteToHexChars(data[offset]));
            offset += step;
        }
        return builder.ToString();
    }

    public static char[] ByteToHexChars(byte value)
    {
        // The high nibble comes first: 0xAB gives 'A' then 'B'.
        return new char[] { HexChars[value >> 4 & 15], HexChars[value & 15] };
    }

    public static string BytesToHex(byte[] data)
    {
        return BytesToHexString(data, 0, data.Length, false);
    }

    public static bool AreStringsEqual(string first, string second)
    {
        return SubstringMatcher.uyo(first, second);
    }

    public static bool SizesAlmostEqual(System.Drawing.SizeF first, System.Drawing.SizeF second, bool compareRotated, double tolerance)
    {
        // With compareRotated set, each width is compared with the other size's height, so 10x20
        // matches 20x10 within the tolerance.
        if (compareRotated)
        {
            return System.Math.Abs(first.Width - second.Height) <= tolerance
                && System.Math.Abs(first.Height - second.Width) <= tolerance;
        }
        return System.Math.Abs(first.Width - second.Width) <= tolerance
            && System.Math.Abs(first.Height - second.Height) <= tolerance;
    }

    public static bool[] ByteToBoolArray(byte value)
    {
        bool[] bits = new bool[8];
        for (int i = 0; i < bits.Length; i++)
        {
            // Index 0 holds the least significant bit: 5 gives true, false, true, then five
            // falses.
            bits[i] = (value & 1 << i) != 0;
        }
        return bits;
    }

    public static byte[] GuidToMixedEndianBytes(System.Guid guid)
    {
        // ToByteArray stores the first three Guid fields little-endian; reversing those 4, 2 and 2
        // byte runs puts them in the order they appear in the Guid's text form.
        byte[] bytes = guid.ToByteArray();
        System.Array.Reverse(bytes, 0, 4);
        System.Array.Reverse(bytes, 4, 2);
        System.Array.Reverse(bytes, 6, 2);
        return bytes;
    }

    public static char[] GetListSeparators()
    {
        char decimalSeparator = FormattingHelper.DecimalSeparatorChar();
        // When the decimal separator is a comma, a semicolon separates list items so numbers stay
        // unambiguous; the static arrays themselves are returned, not copies.
        if (decimalSeparator == ',')
        {
            return SemicolonSeparators;
        }
        return CommaSeparators;
    }

    public static bool CanReadBytes(System.IO.BinaryReader reader, int count)
    {
        // Compares against the bytes remaining after the current position, so it needs a seekable
        // base stream.
        return count <= reader.BaseStream.Length - reader.BaseStream.Position;
    }

    public static System.Drawing.PointF OffsetPoint(System.Drawing.PointF point, System.Drawing.SizeF offset)
    {
        return new System.Drawing.PointF(point.X + offset.Width, point.Y + offset.Height);
    }

    public static bool IsAsciiDigit(int code)
    {
        // Accepts codes 48..57, the ASCII digits '0'..'9' only.
        if (code >= 48)
        {
            return code <= 57;
        }
        return false;
    }

    public static System.Collections.Specialized.StringCollection ListFiles(string path, bool recursive)
    {
        System.Collections.Specialized.StringCollection files = new System.Collections.Specialized.StringCollection();
        if (recursive)
        {
            AddFilesRecursive(files, path);
        }
        else
        {
            files.AddRange(System.IO.Directory.GetFiles(path));
        }
        return files;
    }

    private static void AddFilesRecursive(System.Collections.Specialized.StringCollection files, string path)
    {
        // Depth first: a directory's own files are added before those of its subdirectories.
        files.AddRange(System.IO.Directory.GetFiles(path));
        foreach (string directory in System.IO.Directory.GetDirectories(path))
        {
            AddFilesRecursive(files, directory);
        }
    }

    public static void LogException(System.Exception exception)
    {
    }

    public static bool ContainsChar(char[] chars, char value)
    {
        foreach (char ch in chars)
        {
            if (value == ch)
            {
                return true;
            }
        }
        return false;
    }

    public static string TrimTrailingDigits(string text)
    {
        // Scans from the end and keeps everything up to and including the last digit: "abc12xy"
        // gives "abc12"; text with no digit is returned unchanged.
        for (int i = text.Length - 1; i >= 0; i--)
        {
            if (char.IsDigit(text[i]))
            {
                return text.Substring(0, i + 1);
            }
        }
        return text;
    }

    public static System.Uri CreateUriOrNull(string text)
    {
        if (!IsNonEmpty(text))
        {
            return null;
        }
        try
        {
            // A relative or malformed string throws UriFormatException, which becomes null, just
            // as null or empty text does.
            return new System.Uri(text);
        }
        catch (System.UriFormatException)
        {
            return null;
        }
    }

    public static void DisposeStream(System.IO.MemoryStream stream)
    {
        stream.Dispose();
    }

    public static string ReverseString(string text)
    {
        // Reverses UTF-16 code units one by one.
        char[] chars = text.ToCharArray();
        System.Array.Reverse(chars);
        return new string(chars);
    }

    public static string TransformEachChar(string text)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (int code in new CharEnumerable(text))
        {
            // A zero code ends the conversion, so anything after it is dropped.
            if (code == 0)
            {
                break;
            }
            builder.Append(CharConverter.tfz(code));
        }
        return builder.ToString();
    }

    internal static string GetDefaultValue()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 15);
    }
}
