/*
 * Gathers static helpers used across the program: little-endian byte writing, stream copying and
 * padding, argument checks, numeric rounding and clamping, character and hex classification, hex
 * formatting and file listing. Many stream helpers build on CopyStream, which moves data in
 * 4096-byte chunks until Read returns zero, so they consume the source from its current position.
 * Several string constants are produced at run time through PdfNamedAction.DecryptString instead
 * of literals. The class holds no mutable state; its static fields are set once in the static
 * constructor and then only read.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;

internal partial class CommonHelper
{
    internal const int CodeNone = 0;
    internal const int CodeOne = 1;
    internal const int CodeTwo = 2;
    internal const int CodeThree = 3;
    internal const int CodeFour = 4;

    public static readonly string ResourceName;

    private static readonly char[] SemicolonSeparators;
    private static readonly char[] CommaSeparators;
    private static readonly char[] HexChars;

    /// <summary>
    /// Runs once before any member is used and fills the readonly fields. HexChars is indexed by a
    /// nibble value 0..15, so it must keep exactly sixteen entries in this order, with uppercase
    /// letters.
    /// </summary>
    static CommonHelper()
    {
        ResourceName = LanvoDex.Actions.PdfNamedAction.DecryptString("", 19);
        SemicolonSeparators = new char[] { ';' };
        CommaSeparators = new char[] { ',' };
        HexChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
    }

    /// <summary>
    /// The private constructor keeps callers from creating instances.
    /// </summary>
    private CommonHelper()
    {
    }

    /// <summary>
    /// Writes the four bytes of value least significant first, starting at offset, so 0x01020304
    /// becomes 04 03 02 01. The buffer must have room for offset + 4 bytes.
    /// </summary>
    public static void WriteInt32Bytes(int value, byte[] buffer, int offset)
    {
        for (int i = 0; i < 4; i++)
        {
            buffer[offset + i] = (byte)value;
            value >>= 8;
        }
    }

    /// <summary>
    /// Same little-endian order as WriteInt32Bytes, but each byte goes straight to the stream in
    /// four single-byte writes.
    /// </summary>
    public static void WriteUInt32(uint value, Stream stream)
    {
        for (int i = 0; i < 4; i++)
        {
            stream.WriteByte((byte)value);
            value >>= 8;
        }
    }

    /// <summary>
    /// Each char is cast to byte, keeping only its low 8 bits, so characters above 255 lose their
    /// high byte rather than being encoded.
    /// </summary>
    public static void WriteStringBytes(string text, Stream stream)
    {
        foreach (char c in text)
        {
            stream.WriteByte((byte)c);
        }
    }

    public static bool IsOdd(long value)
    {
        return (value & 1L) != 0L;
    }

    /// <summary>
    /// Rounds the quotient up when there is a remainder, so 10 divided by 4 gives 2 and then 3.
    /// Intended for non-negative values; the result is narrowed to int.
    /// </summary>
    public static int CeilingDivide(long value, int divisor)
    {
        long result = value / divisor;
        if (value % divisor != 0L)
        {
            result++;
        }
        return (int)result;
    }

    /// <summary>
    /// Uses CeilingDivide, so value 10 and multiple 4 gives 3 * 4 = 12, and an exact multiple such
    /// as 8 stays 8.
    /// </summary>
    public static int RoundUpToMultiple(long value, int multiple)
    {
        return CeilingDivide(value, multiple) * multiple;
    }

    /// <summary>
    /// Moves the position forward to the next multiple of alignment, growing the stream with
    /// SetLength when that point lies past its end. For example, position 10 with alignment 4 moves
    /// to 12; position 12 stays 12.
    /// </summary>
    public static void PadStreamToAlignment(Stream stream, int alignment)
    {
        int alignedPosition = RoundUpToMultiple(stream.Position, alignment);
        if (stream.Length < alignedPosition)
        {
            stream.SetLength(alignedPosition);
        }
        stream.Position = alignedPosition;
    }

    /// <summary>
    /// Reads up to count bytes and then restores the original position, so the stream is left where
    /// it was. A single Read may return fewer bytes, in which case the rest of the buffer stays
    /// zero. The stream must be seekable.
    /// </summary>
    public static byte[] PeekBytes(Stream stream, int count)
    {
        long position = stream.Position;
        byte[] buffer = new byte[count];
        stream.Read(buffer, 0, buffer.Length);
        stream.Position = position;
        return buffer;
    }

    public static void CopyStream(Stream source, Stream destination)
    {
        if (source == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }
        if (destination == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));
        }
        byte[] buffer = new byte[4096];
        int read;
        while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
        {
            destination.Write(buffer, 0, read);
        }
    }

    /// <summary>
    /// An existing MemoryStream is returned as the same instance, not copied. Any other stream is
    /// copied from its current position into a new one sized by Length, which leaves the new stream
    /// positioned at its end.
    /// </summary>
    public static MemoryStream ToMemoryStream(Stream stream)
    {
        if (stream is MemoryStream)
        {
            return (MemoryStream)stream;
        }
        MemoryStream result = new MemoryStream((int)stream.Length);
        CopyStream(stream, result);
        return result;
    }

    /// <summary>
    /// The MemoryStream wraps the returned buffer itself at a fixed size, so copied bytes land
    /// directly in the array. The source is rewound to 0 first, which requires a seekable stream
    /// whose Length fits in an int.
    /// </summary>
    public static byte[] ReadAllStreamBytes(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }
        byte[] buffer = new byte[(int)stream.Length];
        using (MemoryStream memory = new MemoryStream(buffer))
        {
            stream.Position = 0L;
            CopyStream(stream, memory);
        }
        return buffer;
    }

    public static void CopyFileToStream(string path, Stream destination)
    {
        using (Stream file = File.OpenRead(path))
        {
            CopyStream(file, destination);
        }
    }

    /// <summary>
    /// The file is closed by the using block after its bytes are read into the array.
    /// </summary>
    public static byte[] ReadFileBytes(string path)
    {
        using (Stream file = File.OpenRead(path))
        {
            return ReadAllStreamBytes(file);
        }
    }

    public static Stream GetResourceStream()
    {
        return EnvironmentHelper.OpenEmbeddedResource(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
    }

    /// <summary>
    /// The resource stream is disposed once its bytes have been copied out.
    /// </summary>
    public static byte[] GetResourceBytes()
    {
        using (Stream resource = GetResourceStream())
        {
            return ReadAllStreamBytes(resource);
        }
    }

    /// <summary>
    /// Reflects over the target's public instance fields and reads each value through
    /// FieldInfo.GetValue, framing the list with the title before and after.
    /// </summary>
    public static string DumpFields(object target, string title)
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9), title);
        FieldInfo[] fields = target.GetType().GetFields();
        foreach (FieldInfo field in fields)
        {
            builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9), field.Name, field.GetValue(target), field.GetValue(target));
        }
        builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9), title);
        return builder.ToString();
    }

    public static bool IsNotNullOrEmpty(string value)
    {
        return value != null && value.Length > 0;
    }

    /// <summary>
    /// Returns an empty string for a non-positive limit or an empty input, and the text unchanged
    /// when it already fits. Otherwise, if the suffix is no longer than maxLength, the text is cut
    /// to maxLength minus the suffix length and the suffix is appended, so the result has exactly
    /// maxLength characters. A limit no longer than the suffix gets a plain cut.
    /// </summary>
    public static string Truncate(string text, int maxLength)
    {
        if (maxLength <= 0 || !IsNotNullOrEmpty(text))
        {
            return string.Empty;
        }
        if (maxLength >= text.Length)
        {
            return text;
        }
        if (maxLength <= LanvoDex.Actions.PdfNamedAction.DecryptString("", 1).Length)
        {
            return text.Substring(0, maxLength);
        }
        return text.Substring(0, maxLength - LanvoDex.Actions.PdfNamedAction.DecryptString("", 1).Length) + LanvoDex.Actions.PdfNamedAction.DecryptString("", 1);
    }

    public static string NullToEmpty(string value)
    {
        if (value == null)
        {
            return "";
        }
        return value;
    }

    /// <summary>
    /// Treats null and the empty string alike, both through IsNotNullOrEmpty.
    /// </summary>
    public static void ThrowIfNullOrEmpty(string value, string paramName)
    {
        if (!IsNotNullOrEmpty(value))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 13), paramName);
        }
    }

    public static void ThrowIfNull(object value, string paramName)
    {
        if (value == null)
        {
            throw new ArgumentNullException(paramName);
        }
    }

    public static void ThrowIfOutOfRange(int value, int minimum, int maximum, string paramName)
    {
        if (value < minimum || value > maximum)
        {
            throw new ArgumentOutOfRangeException(paramName, string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10), minimum, maximum));
        }
    }

    public static void ThrowIfNotPositive(int value, string paramName)
    {
        if (value <= 0)
        {
            throw new ArgumentOutOfRangeException(paramName, LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }
    }

    /// <summary>
    /// The bounds are inclusive: value equal to minimum or maximum is returned as is. NaN fails
    /// both comparisons and therefore passes through unchanged.
    /// </summary>
    public static double ClampToRange(double value, double minimum, double valueIfBelow, double maximum, double valueIfAbove, bool throwIfOutside, string paramName)
    {
        if (value < minimum)
        {
            if (throwIfOutside)
            {
                throw new ArgumentOutOfRangeException(paramName);
            }
            return valueIfBelow;
        }
        if (value > maximum)
        {
            if (throwIfOutside)
            {
                throw new ArgumentOutOfRangeException(paramName);
            }
            return valueIfAbove;
        }
        return value;
    }

    /// <summary>
    /// The cast to long truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
    /// </summary>
    public static int TruncateToInt(double value)
    {
        long truncated = (long)value;
        return (int)truncated;
    }

    public static bool IsAllAscii(string text)
    {
        foreach (char c in text)
        {
            if (c > 127)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// With ignoreCase both strings are upper-cased using the current culture before the
    /// culture-sensitive IndexOf. An empty search string always matches.
    /// </summary>
    public static bool ContainsText(string text, string search, bool ignoreCase)
    {
        if (ignoreCase)
        {
            text = text.ToUpper();
            search = search.ToUpper();
        }
        return text.IndexOf(search) >= 0;
    }

    /// <summary>
    /// An empty string returns true because the loop never finds a differing character;
    /// IsAllWhiteSpace behaves the same way.
    /// </summary>
    public static bool IsAllSpaces(string text)
    {
        foreach (char c in text)
        {
            if (c != ' ')
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsAllWhiteSpace(string text)
    {
        foreach (char c in text)
        {
            if (!char.IsWhiteSpace(c))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true as soon as any whitespace character is found, and false for text with none,
    /// including the empty string.
    /// </summary>
    public static bool HasNoWhiteSpace(string text)
    {
        foreach (char c in text)
        {
            if (char.IsWhiteSpace(c))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only tab (9), line feed (10), carriage return (13) and space (32) count; other control
    /// characters return false.
    /// </summary>
    public static bool IsWhiteSpaceCode(int code)
    {
        switch (code)
        {
            case 9:
            case 10:
            case 13:
            case 32:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Digits map through their code offset from 48, so '7' gives 7. Anything above '9' goes
    /// through LetterIndex plus 10, so 'a' or 'A' gives 10 and 'G' gives 16, which fails the 0..15
    /// check. Non-letters above '9' throw from LetterIndex itself.
    /// </summary>
    public static int HexDigitValue(char c)
    {
        int value = c > '9' ? LetterIndex(c) + 10 : c - 48;
        if (value < 0 || value > 15)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        }
        return value;
    }

    /// <summary>
    /// The offset is taken from 'A' (65) for characters up to 'Z' and from 'a' (97) otherwise, so
    /// both 'c' and 'C' give 2. Results outside 0..25 throw.
    /// </summary>
    public static int LetterIndex(char c)
    {
        int value = c - (c <= 'Z' ? 65 : 97);
        if (value < 0 || value > 25)
        {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7));
        }
        return value;
    }

    public static bool IsAsciiLetter(int code)
    {
        if (code >= 97 && code <= 122)
        {
            return true;
        }
        return code >= 65 && code <= 90;
    }

    /// <summary>
    /// Accepts any ASCII letter A to Z in either case, plus the decimal digits 0 to 9.
    /// </summary>
    public static bool IsLetterOrHexDigit(int code)
    {
        if (IsAsciiLetter(code))
        {
            return true;
        }
        return IsAsciiDigit(code);
    }

    public static bool IsHexDigit(char c)
    {
        if (c >= '0' && c <= '9')
        {
            return true;
        }
        if (c >= 'A' && c <= 'F')
        {
            return true;
        }
        return c >= 'a' && c <= 'f';
    }

    public static bool IsAllDigits(string text)
    {
        foreach (char c in text)
        {
            if (!IsAsciiDigit(c))
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsAllHexDigits(string text)
    {
        foreach (char c in text)
        {
            if (!IsHexDigit(c))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// With reverse the walk starts at the last byte and steps backwards, so bytes 0x12, 0x34 give
    /// "3412" instead of "1234". The offset and count must stay within data.
    /// </summary>
    public static string ToHexString(byte[] data, int offset, int count, bool reverse)
    {
        StringBuilder builder = new StringBuilder(count * 2);
        int step = reverse ? -1 : 1;
        if (reverse)
        {
            offset += count - 1;
        }
        for (int i = 0; i < count; i++)
        {
            builder.Append(ByteToHexChars(data[offset]));
            offset += step;
        }
        return builder.ToString();
    }

    /// <summary>
    /// Splits the byte into high and low nibbles, so 0xAB gives 'A' then 'B'.
    /// </summary>
    public static char[] ByteToHexChars(byte value)
    {
        return new char[] { HexChars[value >> 4 & 15], HexChars[value & 15] };
    }

    public static string ToHexString(byte[] data)
    {
        return ToHexString(data, 0, data.Length, false);
    }

    public static bool IsSameText(string first, string second)
    {
        return StringUtils.EqualsIgnoreCase(first, second);
    }

    /// <summary>
    /// With rotated, each width is compared to the other size's height, which lets a size match its
    /// swapped orientation within the tolerance.
    /// </summary>
    public static bool AreSizesApproximatelyEqual(SizeF first, SizeF second, bool rotated, double tolerance)
    {
        if (rotated)
        {
            return Math.Abs(first.Width - second.Height) <= tolerance
                && Math.Abs(first.Height - second.Width) <= tolerance;
        }
        return Math.Abs(first.Width - second.Width) <= tolerance
            && Math.Abs(first.Height - second.Height) <= tolerance;
    }

    /// <summary>
    /// Index 0 holds the least significant bit, so 0x05 gives true, false, true and then five false
    /// values.
    /// </summary>
    public static bool[] ByteToBits(byte value)
    {
        bool[] bits = new bool[8];
        for (int i = 0; i < bits.Length; i++)
        {
            bits[i] = (value & 1 << i) != 0;
        }
        return bits;
    }

    /// <summary>
    /// Guid.ToByteArray stores the first three fields little-endian. Reversing the 4-, 2- and
    /// 2-byte groups puts them in big-endian order, matching the guid's textual form.
    /// </summary>
    public static byte[] GuidToBytes(Guid value)
    {
        byte[] bytes = value.ToByteArray();
        Array.Reverse(bytes, 0, 4);
        Array.Reverse(bytes, 4, 2);
        Array.Reverse(bytes, 6, 2);
        return bytes;
    }

    /// <summary>
    /// A comma list separator would clash with a comma decimal separator, so a semicolon is chosen
    /// in that case. The shared static arrays are returned directly, so callers must not modify
    /// them.
    /// </summary>
    public static char[] GetSeparators()
    {
        char decimalSeparator = InvariantConvert.GetDecimalSeparator();
        if (decimalSeparator == ',')
        {
            return SemicolonSeparators;
        }
        return CommaSeparators;
    }

    /// <summary>
    /// Compares count with the bytes left between Position and Length, which requires a seekable
    /// base stream.
    /// </summary>
    public static bool CanRead(BinaryReader reader, int count)
    {
        return count <= reader.BaseStream.Length - reader.BaseStream.Position;
    }

    public static PointF AddSize(PointF point, SizeF size)
    {
        return new PointF(point.X + size.Width, point.Y + size.Height);
    }

    public static bool IsAsciiDigit(int code)
    {
        return code >= 48 && code <= 57;
    }

    /// <summary>
    /// The non-recursive branch lists only files directly inside folder.
    /// </summary>
    public static StringCollection GetFilePaths(string folder, bool recursive)
    {
        StringCollection paths = new StringCollection();
        if (recursive)
        {
            AddFilesRecursive(paths, folder);
        }
        else
        {
            paths.AddRange(Directory.GetFiles(folder));
        }
        return paths;
    }

    /// <summary>
    /// Depth-first: a folder's own files are added before those of its subfolders, which are
    /// visited in the order Directory.GetDirectories returns them.
    /// </summary>
    private static void AddFilesRecursive(StringCollection paths, string folder)
    {
        paths.AddRange(Directory.GetFiles(folder));
        string[] subFolders = Directory.GetDirectories(folder);
        foreach (string subFolder in subFolders)
        {
            AddFilesRecursive(paths, subFolder);
        }
    }

    public static void IgnoreException(Exception exception)
    {
    }

    public static bool ContainsChar(char[] chars, char value)
    {
        foreach (char c in chars)
        {
            if (value == c)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans from the end and keeps everything up to and including the last digit, so "ab12cd"
    /// becomes "ab12". Text with no digit at all is returned unchanged.
    /// </summary>
    public static string TrimTrailingDigits(string text)
    {
        for (int i = text.Length - 1; i >= 0; i--)
        {
            if (char.IsDigit(text[i]))
            {
                return text.Substring(0, i + 1);
            }
        }
        return text;
    }

    /// <summary>
    /// Null and empty strings give null without attempting a parse. Only UriFormatException is
    /// caught, and relative strings, which the single-argument Uri constructor rejects, also come
    /// back as null.
    /// </summary>
    public static Uri TryCreateUri(string value)
    {
        if (!IsNotNullOrEmpty(value))
        {
            return null;
        }
        try
        {
            return new Uri(value);
        }
        catch (UriFormatException)
        {
            return null;
        }
    }

    public static void DisposeStream(MemoryStream stream)
    {
        stream.Dispose();
    }

    /// <summary>
    /// Reverses UTF-16 code units, so a surrogate pair ends up in reversed order.
    /// </summary>
    public static string Reverse(string text)
    {
        char[] chars = text.ToCharArray();
        Array.Reverse(chars);
        return new string(chars);
    }

    /// <summary>
    /// Converts code points one at a time through CodePoints.FromCodePoint and stops at the first
    /// zero code point, dropping everything after it.
    /// </summary>
    public static string EncodeCharSequence(string text)
    {
        StringBuilder builder = new StringBuilder();
        foreach (int codePoint in new CodePointEnumerator(text))
        {
            if (codePoint == 0)
            {
                break;
            }
            builder.Append(CodePoints.FromCodePoint(codePoint));
        }
        return builder.ToString();
    }

    internal static string GetDefaultValue()
    {
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 18);
    }
}
