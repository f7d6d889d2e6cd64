/*
 * A static toolbox of low-level helpers used across the library: little-endian integer writes,
 * stream copying, peeking and alignment, argument checks, character and hex classification, hex
 * formatting, and assorted string, size and file-listing helpers. The methods are independent
 * apart from small chains such as ReadFileBytes into ReadAllBytesFromStream into CopyStream, and
 * CeilingDivide into RoundUpToMultiple into AlignStreamLength. Shared state is limited to
 * read-only static fields filled once by the static constructor. Exception messages, resource
 * names and format strings all come from BookmarkStart.b with a per-call integer key.
 */
using System;
using Spire;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.OMath;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Utilities;
using WelriTec.Interface;
using WelriTec.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;

using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Web;
using System.Windows.Forms;

internal class Utilities
{
    internal const int ZeroMode = 0;

    internal const int OneMode = 1;

    internal const int TwoMode = 2;

    internal const int ThreeMode = 3;

    internal const int FourMode = 4;

    public static readonly string DefaultString;

    private static readonly char[] SemicolonSeparators;

    private static readonly char[] CommaSeparators;

    private static readonly char[] HexDigits;

    /// <summary>
    /// The private constructor blocks instances, so members are reached only through the class
    /// name.
    /// </summary>
    private Utilities()
    {
    }

    /// <summary>
    /// Writes the low byte first, so 0x12345678 at offset 0 fills buffer[0..3] with 78 56 34 12;
    /// the caller must ensure offset + 4 fits the buffer.
    /// </summary>
    public static void WriteInt32ToBuffer(int value, byte[] buffer, int offset)
    {
        for (int i = 0; i < 4; i++)
        {
            buffer[offset + i] = (byte)value;
            value >>= 8;
        }
    }

    /// <summary>
    /// Same little-endian order as WriteInt32ToBuffer, but emitted one byte at a time to the
    /// stream's current position.
    /// </summary>
    public static void WriteUInt32ToStream(uint value, Stream stream)
    {
        for (int i = 0; i < 4; i++)
        {
            stream.WriteByte((byte)value);
            value >>= 8;
        }
    }

    /// <summary>
    /// Emits one byte per char by keeping only the low 8 bits, so 'A' becomes 0x41 while any char
    /// above U+00FF loses its high byte.
    /// </summary>
    public static void WriteCharsToStream(string text, Stream stream)
    {
        for (int i = 0; i < text.Length; i++)
        {
            char value = text[i];
            stream.WriteByte((byte)value);
        }
    }

    public static bool IsOddNumber(long value)
    {
        // Tests the lowest bit, which also holds for negatives in two's complement: -3 & 1 is 1.
        return (value & 1) != 0;
    }

    /// <summary>
    /// Rounds the quotient up for a non-negative value and positive divisor: 10 / 4 gives 2 with
    /// remainder 2, so 3 is returned; a zero divisor throws DivideByZeroException.
    /// </summary>
    public static int CeilingDivide(long value, int divisor)
    {
        long quotient = value / divisor;
        if (value % divisor != 0)
        {
            quotient++;
        }
        return (int)quotient;
    }

    public static int RoundUpToMultiple(long value, int multiple)
    {
        // Example: value 10 with multiple 4 gives CeilingDivide 3, so 12 is returned.
        return CeilingDivide(value, multiple) * multiple;
    }

    /// <summary>
    /// Pads the stream so the next write starts on an alignment boundary: position 10 with
    /// alignment 4 moves to 12, extending the length first only when the stream is shorter.
    /// </summary>
    public static void AlignStreamLength(Stream stream, int alignment)
    {
        int alignedPosition = RoundUpToMultiple(stream.Position, alignment);
        if (stream.Length < alignedPosition)
        {
            stream.SetLength(alignedPosition);
        }
        stream.Position = alignedPosition;
    }

    /// <summary>
    /// Returns count bytes from the current position and then restores that position, so the next
    /// read is unaffected; a single Read call is made, and any bytes it does not deliver stay zero.
    /// </summary>
    public static byte[] PeekBytes(Stream stream, int count)
    {
        long position = stream.Position;
        byte[] array = new byte[count];
        stream.Read(array, 0, array.Length);
        stream.Position = position;
        return array;
    }

    /// <summary>
    /// Copies from each stream's current position in 4096-byte chunks until Read returns 0; neither
    /// stream is rewound or closed here.
    /// </summary>
    public static void CopyStream(Stream source, Stream destination)
    {
        int key = 17;
        if (source == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", key));
        }
        if (destination == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", key));
        }
        byte[] array = new byte[4096];
        int read;
        while ((read = source.Read(array, 0, array.Length)) > 0)
        {
            destination.Write(array, 0, read);
        }
    }

    /// <summary>
    /// A MemoryStream argument is returned as the same instance rather than a copy; otherwise the
    /// capacity is presized from Length and copying starts at the source's current position,
    /// leaving the new stream positioned at its end.
    /// </summary>
    public static MemoryStream ToMemoryStream(Stream stream)
    {
        if (stream is MemoryStream)
        {
            return (MemoryStream)stream;
        }
        MemoryStream memoryStream = new MemoryStream((int)stream.Length);
        CopyStream(stream, memoryStream);
        return memoryStream;
    }

    /// <summary>
    /// The buffer is sized from Length and the source rewound to 0, so the stream must be seekable;
    /// the wrapping MemoryStream cannot grow, so a source yielding more than Length bytes makes the
    /// write throw.
    /// </summary>
    public static byte[] ReadAllBytesFromStream(Stream stream)
    {
        int key = 3;
        if (stream == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", key));
        }
        byte[] buffer = new byte[(int)stream.Length];
        using (MemoryStream memoryStream = new MemoryStream(buffer))
        {
            stream.Position = 0L;
            CopyStream(stream, memoryStream);
        }
        return buffer;
    }

    /// <summary>
    /// The file handle is closed by the using block even when copying throws.
    /// </summary>
    public static void CopyFileToStream(string path, Stream destination)
    {
        using (Stream stream = File.OpenRead(path))
        {
            CopyStream(stream, destination);
        }
    }

    public static byte[] ReadFileBytes(string path)
    {
        using (Stream stream = File.OpenRead(path))
        {
            return ReadAllBytesFromStream(stream);
        }
    }

    /// <summary>
    /// The resource name comes from BookmarkStart.b and is resolved by
    /// CultureHelper.OpenEmbeddedResource; the caller owns and must dispose the returned stream.
    /// </summary>
    public static Stream OpenResourceStream()
    {
        int key = 0;
        return CultureHelper.OpenEmbeddedResource(BookmarkStart.b("", key));
    }

    public static byte[] ReadResourceBytes()
    {
        using (Stream stream = OpenResourceStream())
        {
            return ReadAllBytesFromStream(stream);
        }
    }

    /// <summary>
    /// Type.GetFields without binding flags lists public fields only; a format string is applied
    /// once before the fields, once per field and once after, so the result nests the field lines
    /// between two entries that carry name.
    /// </summary>
    public static string ReflectFieldsToString(object target, string name)
    {
        int key = 16;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat(BookmarkStart.b("", key), name);
        Type type = target.GetType();
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo fieldInfo in fields)
        {
            stringBuilder.AppendFormat(BookmarkStart.b("", key), fieldInfo.Name, fieldInfo.GetValue(target), fieldInfo.GetValue(target));
        }
        stringBuilder.AppendFormat(BookmarkStart.b("", key), name);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Null and "" both yield false, so callers can treat the two alike.
    /// </summary>
    public static bool IsNonEmptyString(string value)
    {
        if (value != null)
        {
            return value.Length > 0;
        }
        return false;
    }

    /// <summary>
    /// Null, empty or a non-positive maxLength gives "", and text already within maxLength is
    /// returned unchanged.
    /// </summary>
    public static string TruncateWithEllipsis(string text, int maxLength)
    {
        int key = 12;
        if (maxLength <= 0)
        {
            return string.Empty;
        }
        if (!IsNonEmptyString(text))
        {
            return string.Empty;
        }
        if (maxLength >= text.Length)
        {
            return text;
        }
        // When maxLength cannot hold the suffix from BookmarkStart.b, the text is cut plainly
        // instead.
        if (maxLength <= BookmarkStart.b("", key).Length)
        {
            return text.Substring(0, maxLength);
        }
        // Keeps maxLength minus the suffix length characters and appends the suffix, so the result
        // is exactly maxLength long.
        return text.Substring(0, maxLength - BookmarkStart.b("", key).Length) + BookmarkStart.b("", key);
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
    /// Rejects both null and "" with an ArgumentException naming paramName.
    /// </summary>
    public static void ValidateNotEmpty(string value, string paramName)
    {
        int a = 10;
        if (!IsNonEmptyString(value))
        {
            throw new ArgumentException(BookmarkStart.b("", a), paramName);
        }
    }

    public static void ValidateNotNull(object value, string paramName)
    {
        if (value == null)
        {
            throw new ArgumentNullException(paramName);
        }
    }

    /// <summary>
    /// Both bounds are inclusive: value 5 passes for minimum 1 and maximum 5, while 6 throws with a
    /// message formatted from the two bounds.
    /// </summary>
    public static void ValidateRange(int value, int minimum, int maximum, string paramName)
    {
        int key = 7;
        if (value >= minimum && value <= maximum)
        {
            return;
        }
        throw new ArgumentOutOfRangeException(paramName, string.Format(BookmarkStart.b("", key), minimum, maximum));
    }

    /// <summary>
    /// Zero counts as invalid, not just negatives.
    /// </summary>
    public static void ValidatePositive(int value, string paramName)
    {
        int a = 9;
        if (value <= 0)
        {
            throw new ArgumentOutOfRangeException(paramName, BookmarkStart.b("", a));
        }
    }

    /// <summary>
    /// Out-of-range values either throw or are replaced by the fallback for the violated side:
    /// value 5 with maximum 3 and throwIfOutOfRange false returns maximumFallback. NaN fails both
    /// comparisons and is returned as is.
    /// </summary>
    public static double ComputeBoundedValue(double value, double minimum, double minimumFallback, double maximum, double maximumFallback, bool throwIfOutOfRange, string paramName)
    {
        if (value < minimum)
        {
            if (!throwIfOutOfRange)
            {
                return minimumFallback;
            }
            throw new ArgumentOutOfRangeException(paramName);
        }
        if (value > maximum)
        {
            if (!throwIfOutOfRange)
            {
                return maximumFallback;
            }
            throw new ArgumentOutOfRangeException(paramName);
        }
        return value;
    }

    /// <summary>
    /// The cast to long truncates toward zero, so 3.9 gives 3 and -3.9 gives -3.
    /// </summary>
    public static int TruncateToInt(double value)
    {
        long num = (long)value;
        return (int)num;
    }

    /// <summary>
    /// Every char must be at or below U+007F; an empty string returns true.
    /// </summary>
    public static bool IsAsciiOnly(string text)
    {
        foreach (char c in text)
        {
            if (c > '\u007f')
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Case folding uses culture-sensitive ToUpper on both strings; an empty search always matches,
    /// because IndexOf("") is 0.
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
    /// Only the space character counts, unlike IsAllWhitespace; an empty string returns true.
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

    public static bool IsAllWhitespace(string text)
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
    /// The exact negation of IsAllWhitespace, so an empty string returns false.
    /// </summary>
    public static bool HasNonWhitespace(string text)
    {
        foreach (char c in text)
        {
            if (!char.IsWhiteSpace(c))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Accepts only tab, line feed, carriage return and space, a narrower set than
    /// char.IsWhiteSpace.
    /// </summary>
    public static bool IsWhitespaceChar(int value)
    {
        switch (value)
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
    /// Digits map by subtracting '0' and letters through LetterIndex plus 10, so 'b' gives 11; 'G'
    /// gives 16 and any char below '0' gives a negative result, and both throw.
    /// </summary>
    public static int HexCharToValue(char value)
    {
        int key = 14;
        int result;
        if (value > '9')
        {
            result = LetterIndex(value) + 10;
        }
        else
        {
            result = value - '0';
        }
        if (result < 0 || result > 15)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", key));
        }
        return result;
    }

    /// <summary>
    /// Letters up to 'Z' are measured from 'A' and later ones from 'a', so 'c' gives 2; anything
    /// outside 0..25 throws, including the punctuation between 'Z' and 'a'.
    /// </summary>
    public static int LetterIndex(char value)
    {
        int key = 15;
        int start = value <= 'Z' ? 65 : 97;
        int result = value - start;
        if (result < 0 || result > 25)
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", key));
        }
        return result;
    }

    /// <summary>
    /// Accepts 'a'..'z' and 'A'..'Z' by code value only.
    /// </summary>
    public static bool IsAsciiLetter(int value)
    {
        if (value >= 97 && value <= 122)
        {
            return true;
        }
        if (value < 65)
        {
            return false;
        }
        return value <= 90;
    }

    public static bool IsAsciiAlphanumeric(int value)
    {
        if (!IsAsciiLetter(value))
        {
            return IsAsciiDigit(value);
        }
        return true;
    }

    /// <summary>
    /// Accepts 0-9, A-F and a-f; the first failing range check short-circuits the rest.
    /// </summary>
    public static bool IsHexDigit(char value)
    {
        if (value >= '0' && value <= '9')
        {
            return true;
        }
        if (value >= 'A' && value <= 'F')
        {
            return true;
        }
        if (value < 'a')
        {
            return false;
        }
        return value <= 'f';
    }

    /// <summary>
    /// An empty string passes, as do the other all-chars checks here.
    /// </summary>
    public static bool AllDigits(string text)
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

    public static bool AllHexDigits(string text)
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
    /// With reverse set, reading starts at the last byte of the range and walks backward, so bytes
    /// 01 02 03 give "030201"; each byte always yields two uppercase hex digits.
    /// </summary>
    public static string BytesToHexRange(byte[] data, int offset, int count, bool reverse)
    {
        StringBuilder stringBuilder = new StringBuilder(count * 2);
        int step = reverse ? -1 : 1;
        if (reverse)
        {
            offset += count - 1;
        }
        for (int i = 0; i < count; i++)
        {
            stringBuilder.Append(ByteToHexChars(data[offset]));
            offset += step;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// The high nibble is indexed first, so 0xAB gives 'A','B' and 0x05 gives '0','5'.
    /// </summary>
    public static char[] ByteToHexChars(byte value)
    {
        char[] array = new char[2];
        array[0] = HexDigits[(value >> 4) & 0xF];
        array[1] = HexDigits[value & 0xF];
        return array;
    }

    public static string BytesToHexString(byte[] data)
    {
        return BytesToHexRange(data, 0, data.Length, false);
    }

    public static bool IsSameValue(string first, string second)
    {
        return StringHelper.EqualsIgnoreCase(first, second);
    }

    /// <summary>
    /// With swapDimensions, width is compared against height and vice versa, so 100x50 matches
    /// 50x100; differences equal to the tolerance still count as equal.
    /// </summary>
    public static bool AreSizesApproximatelyEqual(SizeF first, SizeF second, bool swapDimensions, double tolerance)
    {
        if (swapDimensions)
        {
            return Math.Abs(first.Width - second.Height) <= tolerance && Math.Abs(first.Height - second.Width) <= tolerance;
        }
        return Math.Abs(first.Width - second.Width) <= tolerance && Math.Abs(first.Height - second.Height) <= tolerance;
    }

    /// <summary>
    /// Index 0 holds the least significant bit, so 5 gives true, false, true followed by five
    /// false.
    /// </summary>
    public static bool[] ByteToBits(byte value)
    {
        bool[] array = new bool[8];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = (value & (1 << i)) != 0;
        }
        return array;
    }

    /// <summary>
    /// Guid.ToByteArray stores its first three fields little-endian; reversing those 4-, 2- and
    /// 2-byte groups puts the bytes in the order of the hex digits in the Guid's text form.
    /// </summary>
    public static byte[] GuidToBytesLittleEndian(Guid value)
    {
        byte[] array = value.ToByteArray();
        Array.Reverse(array, 0, 4);
        Array.Reverse(array, 4, 2);
        Array.Reverse(array, 6, 2);
        return array;
    }

    /// <summary>
    /// A comma from NumberParser.adfg selects the semicolon array, any other char the comma array;
    /// the same static array instance is returned each time, so callers must not modify it.
    /// </summary>
    public static char[] GetListSeparators()
    {
        char c = NumberParser.adfg();
        if (c == ',')
        {
            return SemicolonSeparators;
        }
        return CommaSeparators;
    }

    /// <summary>
    /// Needs a stream that supports Length and Position.
    /// </summary>
    public static bool CanReadBytes(BinaryReader reader, int count)
    {
        return count <= reader.BaseStream.Length - reader.BaseStream.Position;
    }

    public static PointF OffsetPoint(PointF point, SizeF offset)
    {
        return new PointF(point.X + offset.Width, point.Y + offset.Height);
    }

    public static bool IsAsciiDigit(int value)
    {
        if (value >= 48)
        {
            return value <= 57;
        }
        return false;
    }

    /// <summary>
    /// Without recursion only the top directory's files are listed; with it, each directory's files
    /// come before those of its subdirectories, depth first.
    /// </summary>
    public static StringCollection GetFilePaths(string directory, bool recursive)
    {
        StringCollection stringCollection = new StringCollection();
        if (!recursive)
        {
            stringCollection.AddRange(Directory.GetFiles(directory));
        }
        else
        {
            AddFilesRecursive(stringCollection, directory);
        }
        return stringCollection;
    }

    private static void AddFilesRecursive(StringCollection files, string directory)
    {
        files.AddRange(Directory.GetFiles(directory));
        string[] array = Directory.GetDirectories(directory);
        foreach (string text in array)
        {
            AddFilesRecursive(files, text);
        }
    }

    /// <summary>
    /// The body is empty, so the exception is simply discarded.
    /// </summary>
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
    /// Scans from the end and keeps everything up to and including the last digit found, so
    /// "ab12cd" gives "ab12"; text with no digit comes back whole.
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
    /// new Uri(string) accepts only absolute URIs, so relative or malformed input as well as null
    /// or "" all yield null.
    /// </summary>
    public static Uri ToUriOrNull(string value)
    {
        if (IsNonEmptyString(value))
        {
            try
            {
                return new Uri(value);
            }
            catch (UriFormatException)
            {
                return null;
            }
        }
        return null;
    }

    public static void DisposeMemoryStream(MemoryStream stream)
    {
        stream.Dispose();
    }

    /// <summary>
    /// Reverses UTF-16 code units, so a surrogate pair ends up in swapped order.
    /// </summary>
    public static string ReverseString(string text)
    {
        char[] array = text.ToCharArray();
        Array.Reverse(array);
        return new string(array);
    }

    /// <summary>
    /// Builds the result from values produced by CodePointEnumerator, stopping at the first zero
    /// value; the finally block disposes the enumerator the way a foreach loop would.
    /// </summary>
    public static string ConvertCharsToString(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        IEnumerator enumerator = new CodePointEnumerator(text).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                int codePoint = (int)enumerator.Current;
                if (codePoint == 0)
                {
                    break;
                }
                stringBuilder.Append(CodePointConverter.FromCodePoint(codePoint));
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return stringBuilder.ToString();
    }

    internal static string GetDefaultValue()
    {
        int a = 4;
        return BookmarkStart.b("", a);
    }

    /// <summary>
    /// Runs once before first use and fills every static readonly field; HexDigits is indexed by
    /// nibble value, 0 to 15, and holds uppercase letters.
    /// </summary>
    static Utilities()
    {
        int c = 2;
        DefaultString = BookmarkStart.b("", c);
        SemicolonSeparators = new char[1] { ';' };
        CommaSeparators = new char[1] { ',' };
        HexDigits = new char[16]
        {
            '0',
            '1',
            '2',
            '3',
            '4',
            '5',
            '6',
            '7',
            '8',
            '9',
            'A',
            'B',
            'C',
            'D',
            'E',
            'F'
        };
    }
}
