/*
 * Static helpers for little-endian byte output, stream copying and alignment, character and string
 * tests, hex conversion and argument checks, with no instance state. The only shared state is the
 * read-only separator and hex tables, which the static constructor fills once before any member
 * runs. Most stream paths run through CopyStream: StreamToBytes rewinds the source and copies it
 * into a buffer sized from Length, and the file and resource readers open a stream, hand it to
 * StreamToBytes and dispose it. Hex output goes through ByteToHexChars and its table, and
 * HexDigitValue relies on LetterIndex for values above nine.
 */
using System;
using System.IO;

class Utilities2 {
    internal const int ModeZero = 0;
    internal const int ModeOne = 1;
    internal const int ModeTwo = 2;
    internal const int ModeThree = 3;
    internal const int ModeFour = 4;
    public static readonly string DefaultValue;
    private static readonly char[] SemicolonSeparators;
    private static readonly char[] CommaSeparators;
    private static readonly char[] HexDigits;
    /// <summary>
    /// The private constructor stops anyone creating an instance, since every member is static.
    /// </summary>
    private Utilities2() {
    }
    static Utilities2() {
        DefaultValue = WelriTec.BookmarkStart.b("", 16);
        SemicolonSeparators = new char[1] { ';' };
        CommaSeparators = new char[1] { ',' };
        // Upper-case letters here make every hex string built by ByteToHexChars and BytesToHex
        // upper-case.
        HexDigits = new char[16] {
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
            'A', 'B', 'C', 'D', 'E', 'F',
        };
    }
    /// <summary>
    /// Writes the four bytes least significant first, so 0x12345678 at offset 0 becomes 78 56 34
    /// 12; the buffer needs at least offset + 4 bytes.
    /// </summary>
    public static void WriteInt32ToBuffer(int value, byte[] buffer, int offset) {
        for (int index = 0; index < 4; index++) {
            buffer[offset + index] = (byte)value;
            value >>= 8;
        }
    }
    /// <summary>
    /// Uses the same low-byte-first order as WriteInt32ToBuffer, one WriteByte call per byte.
    /// </summary>
    public static void WriteUInt32ToStream(uint value, Stream stream) {
        for (int index = 0; index < 4; index++) {
            stream.WriteByte((byte)value);
            value >>= 8;
        }
    }
    /// <summary>
    /// Each char is cast to byte, keeping only its low eight bits, so a char above U+00FF does not
    /// survive the write.
    /// </summary>
    public static void WriteAsciiString(string text, Stream stream) {
        foreach (char value in text) {
            stream.WriteByte((byte)value);
        }
    }
    public static bool IsOdd(long value) {
        return (value & 1L) != 0;
    }
    /// <summary>
    /// Rounds a division up when there is a remainder: 10 and 4 give 2 with remainder 2, so the
    /// result is 3, while 8 and 4 give 2. A zero divisor throws DivideByZeroException.
    /// </summary>
    public static int CeilingDivide(long value, int divisor) {
        long quotient = value / divisor;
        if (value % divisor != 0L) {
            quotient++;
        }
        return (int)quotient;
    }
    /// <summary>
    /// Rounds up to the next multiple by way of CeilingDivide: 10 and 4 give 3 times 4, which is
    /// 12, and an exact multiple such as 8 stays 8.
    /// </summary>
    public static int RoundUpToMultiple(long value, int multiple) {
        return CeilingDivide(value, multiple) * multiple;
    }
    /// <summary>
    /// Moves the position forward to the next alignment boundary, so position 10 with alignment 4
    /// goes to 12. If the stream is shorter than that, it is lengthened first so the new position
    /// lies inside it.
    /// </summary>
    public static void AlignStreamPosition(Stream stream, int alignment) {
        int position = RoundUpToMultiple(stream.Position, alignment);
        if (stream.Length < position) {
            stream.SetLength(position);
        }
        stream.Position = position;
    }
    /// <summary>
    /// Reads from the current position into a new array of count bytes, then seeks back, so the
    /// caller's position is the same after the call. The stream must support seeking.
    /// </summary>
    public static byte[] ReadBytesPreservingPosition(Stream stream, int count) {
        long position = stream.Position;
        byte[] array = new byte[count];
        stream.Read(array, 0, array.Length);
        stream.Position = position;
        return array;
    }
    /// <summary>
    /// Copies from each stream's current position in 4096-byte chunks until Read returns 0. Neither
    /// stream is rewound, flushed or closed.
    /// </summary>
    public static void CopyStream(Stream source, Stream destination) {
        if (source == null) {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 16));
        }
        if (destination == null) {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 16));
        }
        byte[] array = new byte[4096];
        int read;
        while ((read = source.Read(array, 0, array.Length)) > 0) {
            destination.Write(array, 0, read);
        }
    }
    /// <summary>
    /// A MemoryStream argument comes back as the same instance with its position untouched. Any
    /// other stream is copied from its current position into a new MemoryStream, which is left
    /// positioned at its end.
    /// </summary>
    public static MemoryStream ToMemoryStream(Stream stream) {
        if (stream is MemoryStream) {
            return (MemoryStream)stream;
        }
        MemoryStream memoryStream = new MemoryStream((int)stream.Length);
        CopyStream(stream, memoryStream);
        return memoryStream;
    }
    public static byte[] StreamToBytes(Stream stream) {
        if (stream == null) {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 8));
        }
        // The array is sized from Length and wrapped by a MemoryStream that writes straight into
        // it, so after the copy the same array holds the bytes.
        byte[] buffer = new byte[(int)stream.Length];
        using (MemoryStream target = new MemoryStream(buffer)) {
            // Rewinding first means the whole stream is copied, whatever position the caller left
            // it at.
            stream.Position = 0L;
            CopyStream(stream, target);
        }
        return buffer;
    }
    public static void CopyFileToStream(string path, Stream destination) {
        // The file is opened read-only and closed by the using block even if the copy throws.
        using (Stream source = File.OpenRead(path)) {
            CopyStream(source, destination);
        }
    }
    public static byte[] ReadFileBytes(string path) {
        using (Stream source = File.OpenRead(path)) {
            return StreamToBytes(source);
        }
    }
    public static Stream GetResourceStream() {
        return CultureHelper.OpenEmbeddedResource(WelriTec.BookmarkStart.b("", 15));
    }
    public static byte[] ReadResourceBytes() {
        // The resource stream is disposed once its bytes have been read.
        using (Stream source = GetResourceStream()) {
            return StreamToBytes(source);
        }
    }
    /// <summary>
    /// Lists the type's public fields between two lines that both use the title. Reading the field
    /// values through reflection needs a non-null target.
    /// </summary>
    public static string FormatFields(object target, string title) {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("", 8), title);
        Type type = target.GetType();
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo fieldInfo in fields) {
            stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("", 8), fieldInfo.Name, fieldInfo.GetValue(target), fieldInfo.GetValue(target));
        }
        stringBuilder.AppendFormat(WelriTec.BookmarkStart.b("", 8), title);
        return stringBuilder.ToString();
    }
    /// <summary>
    /// True only for a non-null string of at least one character.
    /// </summary>
    public static bool HasText(string text) {
        if (text != null) {
            return text.Length > 0;
        }
        return false;
    }
    /// <summary>
    /// A null or empty text and a maxLength of zero or less both give an empty string, and text
    /// that already fits comes back unchanged. Longer text is cut to exactly maxLength characters:
    /// when maxLength exceeds the appended string's length s, 10 - s characters are kept and the
    /// string is appended for maxLength 10, otherwise the text is simply cut.
    /// </summary>
    public static string TruncateWithSuffix(string text, int maxLength) {
        int key = 12;
        if (HasText(text)) {
            if (maxLength > 0) {
                if (maxLength < text.Length) {
                    if (maxLength > WelriTec.BookmarkStart.b("", key).Length) {
                        return text.Substring(0, maxLength - WelriTec.BookmarkStart.b("", key).Length) + WelriTec.BookmarkStart.b("", key);
                    }
                    return text.Substring(0, maxLength);
                }
                return text;
            }
            return string.Empty;
        }
        return string.Empty;
    }
    public static string NullToEmpty(string text) {
        if (text == null) {
            return "";
        }
        return text;
    }
    public static void ThrowIfEmpty(string text, string paramName) {
        int key = 12;
        if (!HasText(text)) {
            throw new ArgumentException(WelriTec.BookmarkStart.b("", key), paramName);
        }
    }
    public static void ThrowIfNull(object value, string paramName) {
        if (value == null) {
            throw new ArgumentNullException(paramName);
        }
    }
    /// <summary>
    /// Both bounds are inclusive, so value equal to minimum or maximum passes. Both failures use
    /// the same message, formatted with the minimum and maximum.
    /// </summary>
    public static void ThrowIfOutOfRange(int value, int minimum, int maximum, string paramName) {
        int key = 19;
        if (value < minimum) {
            throw new ArgumentOutOfRangeException(paramName, string.Format(WelriTec.BookmarkStart.b("", key), minimum, maximum));
        }
        if (value > maximum) {
            throw new ArgumentOutOfRangeException(paramName, string.Format(WelriTec.BookmarkStart.b("", key), minimum, maximum));
        }
    }
    public static void ThrowIfNotPositive(int value, string paramName) {
        int key = 7;
        if (value <= 0) {
            throw new ArgumentOutOfRangeException(paramName, WelriTec.BookmarkStart.b("", key));
        }
    }
    /// <summary>
    /// Bounds are inclusive, and an out-of-range value maps to minimumResult or maximumResult
    /// rather than to the bound itself. NaN fails both comparisons and so comes back as NaN.
    /// </summary>
    public static double ClampToRange(double value, double minimum, double minimumResult, double maximum, double maximumResult, bool throwIfOutOfRange, string paramName) {
        double result;
        if (value < minimum) {
            if (throwIfOutOfRange) {
                throw new ArgumentOutOfRangeException(paramName);
            }
            result = minimumResult;
        }
        else if (value > maximum) {
            if (throwIfOutOfRange) {
                throw new ArgumentOutOfRangeException(paramName);
            }
            result = maximumResult;
        }
        else {
            result = value;
        }
        return result;
    }
    /// <summary>
    /// The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
    /// </summary>
    public static int DoubleToInt32(double value) {
        long truncated = (long)value;
        return (int)truncated;
    }
    /// <summary>
    /// True when every char is at most U+007F; an empty string gives true.
    /// </summary>
    public static bool IsAscii(string text) {
        char[] array = text.ToCharArray();
        int index = 0;
        while (index < array.Length) {
            char c = array[index];
            if (c > '\u007f') {
                return false;
            }
            index++;
        }
        return true;
    }
    /// <summary>
    /// Upper-casing both strings with the current culture gives the case-insensitive match. An
    /// empty value always counts as found, since IndexOf returns 0 for it.
    /// </summary>
    public static bool ContainsText(string text, string value, bool ignoreCase) {
        if (ignoreCase) {
            text = text.ToUpper();
            value = value.ToUpper();
        }
        return text.IndexOf(value) >= 0;
    }
    /// <summary>
    /// Only U+0020 counts here, so a tab gives false; an empty string gives true.
    /// </summary>
    public static bool IsOnlySpaces(string text) {
        char[] array = text.ToCharArray();
        for (int index = 0; index < array.Length; index++) {
            char c = array[index];
            if (c != ' ') {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Uses char.IsWhiteSpace, so tabs, line breaks and Unicode spaces all count; an empty string
    /// gives true.
    /// </summary>
    public static bool IsAllWhiteSpace(string text) {
        char[] array = text.ToCharArray();
        int index = 0;
        while (index < array.Length) {
            char c = array[index];
            if (!char.IsWhiteSpace(c)) {
                return false;
            }
            index++;
        }
        return true;
    }
    public static bool HasNonWhiteSpace(string text) {
        char[] array = text.ToCharArray();
        int index = 0;
        while (index < array.Length) {
            char c = array[index];
            if (char.IsWhiteSpace(c)) {
                return true;
            }
            index++;
        }
        return false;
    }
    /// <summary>
    /// Accepts only tab (9), line feed (10), carriage return (13) and space (32).
    /// </summary>
    public static bool IsWhiteSpaceChar(int value) {
        switch (value) {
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
    /// Any char above '9' goes through LetterIndex, so 'A' and 'a' both give 10 and 'F' gives 15.
    /// 'G' gives 16 and throws here, chars between '9' and 'A' throw inside LetterIndex, and chars
    /// below '0' come out negative and throw.
    /// </summary>
    public static int HexDigitValue(char c) {
        int value;
        if (c > '9') {
            value = LetterIndex(c) + 10;
        }
        else {
            value = c - 48;
        }
        if (value < 0 || value > 15) {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 5));
        }
        return value;
    }
    public static int LetterIndex(char c) {
        // Chars above 'Z' are measured from 'a' (97), the rest from 'A' (65), so 'c' and 'C' both
        // give 2. '[' is above 'Z', gives -6 and throws.
        int start = ((c > 'Z') ? 97 : 65);
        int index = c - start;
        if (index < 0 || index > 25) {
            throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 1));
        }
        return index;
    }
    /// <summary>
    /// True for 'a'-'z' (97-122) or 'A'-'Z' (65-90) only.
    /// </summary>
    public static bool IsAsciiLetter(int value) {
        if (value < 97 || value > 122) {
            return value <= 90 && value >= 65;
        }
        return true;
    }
    public static bool IsAsciiLetterOrDigit(int value) {
        return IsAsciiLetter(value) || IsAsciiDigit(value);
    }
    /// <summary>
    /// Accepts 0-9, a-f and A-F.
    /// </summary>
    public static bool IsHexDigit(char c) {
        if (c < 'A' || c > 'F') {
            if (c < 'a' || c > 'f') {
                if (c < '0' || c > '9') {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Uses IsAsciiDigit, so only '0'-'9' pass, not other Unicode digits; an empty string gives
    /// true.
    /// </summary>
    public static bool IsAllDigits(string text) {
        char[] array = text.ToCharArray();
        for (int index = 0; index < array.Length; index++) {
            char c = array[index];
            if (!IsAsciiDigit(c)) {
                return false;
            }
        }
        return true;
    }
    public static bool IsAllHexDigits(string text) {
        char[] array = text.ToCharArray();
        int index = 0;
        while (index < array.Length) {
            if (!IsHexDigit(array[index])) {
                return false;
            }
            index++;
        }
        return true;
    }
    /// <summary>
    /// With reverse set, the walk starts at the last byte of the range and steps backward, so bytes
    /// 01 AB give "AB01" instead of "01AB". The range must lie inside the array.
    /// </summary>
    public static string BytesToHex(byte[] bytes, int offset, int count, bool reverse) {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(count * 2);
        int step = 1;
        if (reverse) {
            step = -1;
            offset += count - 1;
        }
        for (int index = 0; index < count; index++) {
            stringBuilder.Append(ByteToHexChars(bytes[offset]));
            offset += step;
        }
        return stringBuilder.ToString();
    }
    /// <summary>
    /// The high nibble comes first, so 0xAB gives 'A' then 'B'.
    /// </summary>
    public static char[] ByteToHexChars(byte value) {
        return new char[2]
        {
            HexDigits[(value >> 4) & 0xF],
            HexDigits[value & 0xF]
        };
    }
    public static string BytesToHexString(byte[] bytes) {
        return BytesToHex(bytes, 0, bytes.Length, false);
    }
    public static bool AreEqual(string first, string second) {
        return StringHelper.EqualsIgnoreCase(first, second);
    }
    /// <summary>
    /// With swapDimensions set, each width is compared with the other size's height, which matches
    /// a size turned by 90 degrees. The tolerance is inclusive.
    /// </summary>
    public static bool SizesApproximatelyEqual(System.Drawing.SizeF first, System.Drawing.SizeF second, bool swapDimensions, double tolerance) {
        if (swapDimensions) {
            return Math.Abs(first.Width - second.Height) <= tolerance && Math.Abs(first.Height - second.Width) <= tolerance;
        }
        return Math.Abs(first.Width - second.Width) <= tolerance && Math.Abs(first.Height - second.Height) <= tolerance;
    }
    /// <summary>
    /// Element i holds bit i, least significant first, so 0x05 gives true, false, true and then
    /// false for the rest.
    /// </summary>
    public static bool[] ByteToBits(byte value) {
        bool[] array = new bool[8];
        for (int i = 0; i < array.Length; i++) {
            array[i] = ((value & (1 << i)) != 0);
        }
        return array;
    }
    /// <summary>
    /// Guid.ToByteArray stores the first three fields little-endian. Reversing those 4, 2 and 2
    /// bytes puts all 16 bytes in the order of the text form, so 00112233-4455-... gives 00 11 22
    /// 33 44 55 and so on.
    /// </summary>
    public static byte[] GuidToMixedEndianBytes(Guid guid) {
        byte[] array = guid.ToByteArray();
        Array.Reverse(array, 0, 4);
        Array.Reverse(array, 4, 2);
        Array.Reverse(array, 6, 2);
        return array;
    }
    /// <summary>
    /// Return a list of possible list separators.
    /// </summary>
    public static char[] GetListSeparators() {
        // A comma decimal separator gets semicolons, so list items never clash with decimal
        // numbers. The shared static arrays are returned, so changing one changes it for every
        // caller.
        char c = ValueConverter2.GetDecimalSeparatorChar();
        if (c == ',') {
            return SemicolonSeparators;
        }
        return CommaSeparators;
    }
    /// <summary>
    /// Compares count with the bytes left after the base stream's position, which needs a seekable
    /// stream; a count of 0 is true even at the end.
    /// </summary>
    public static bool CanRead(BinaryReader reader, int count) {
        return count <= reader.BaseStream.Length - reader.BaseStream.Position;
    }
    public static System.Drawing.PointF OffsetPoint(System.Drawing.PointF point, System.Drawing.SizeF offset) {
        return new System.Drawing.PointF(point.X + offset.Width, point.Y + offset.Height);
    }
    /// <summary>
    /// True for 48-57, the codes of '0'-'9'.
    /// </summary>
    public static bool IsAsciiDigit(int value) {
        if (value >= 48) {
            return value <= 57;
        }
        return false;
    }
    /// <summary>
    /// Without recursion only the top directory's files are listed. With it, each directory's own
    /// files come before those of its subdirectories, depth first. Directory exceptions reach the
    /// caller.
    /// </summary>
    public static System.Collections.Specialized.StringCollection GetFileList(string directory, bool recursive) {
        System.Collections.Specialized.StringCollection stringCollection = new System.Collections.Specialized.StringCollection();
        if (!recursive) {
            stringCollection.AddRange(Directory.GetFiles(directory));
            return stringCollection;
        }
        AddFilesRecursive(stringCollection, directory);
        return stringCollection;
    }
    private static void AddFilesRecursive(System.Collections.Specialized.StringCollection files, string directory) {
        files.AddRange(Directory.GetFiles(directory));
        string[] directories = Directory.GetDirectories(directory);
        foreach (string subdirectory in directories) {
            AddFilesRecursive(files, subdirectory);
        }
    }
    /// <summary>
    /// The exception is taken and discarded; the method does nothing.
    /// </summary>
    public static void IgnoreException(Exception exception) {
    }
    /// <summary>
    /// Stops at the first match; an empty array gives false.
    /// </summary>
    public static bool ContainsChar(char[] chars, char value) {
        bool result = false;
        char[] array = chars;
        for (int index = 0; index < array.Length; index++) {
            char c = array[index];
            if (value == c) {
                result = true;
                break;
            }
        }
        return result;
    }
    public static string TrimTrailingDigits(string text) {
        int index = text.Length - 1;
        while (true) {
            if (index >= 0) {
                if (char.IsDigit(text[index])) {
                    break;
                }
                index--;
                continue;
            }
            return text;
        }
        return text.Substring(0, index + 1);
    }
    /// <summary>
    /// Null or empty text gives null without trying to parse. Text the Uri constructor rejects,
    /// relative paths among it, also gives null; only UriFormatException is caught.
    /// </summary>
    public static Uri TryCreateUri(string text) {
        if (HasText(text)) {
            try {
                return new Uri(text);
            }
            catch (UriFormatException) {
                return null;
            }
        }
        return null;
    }
    public static void DisposeMemoryStream(MemoryStream stream) {
        stream.Dispose();
    }
    /// <summary>
    /// Reverses UTF-16 code units, so a surrogate pair comes out with its two halves swapped.
    /// </summary>
    public static string ReverseString(string text) {
        char[] array = text.ToCharArray();
        Array.Reverse(array);
        return new string(array);
    }
    public static string ConvertCharsToHex(string text) {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // Each item is unboxed to an int code point, and the loop ends at the first zero, so
        // nothing after it reaches the output.
        foreach (object current in new CodePointEnumerator(text)) {
            int codePoint = (int)current;
            if (codePoint == 0) {
                break;
            }
            stringBuilder.Append(CodePointConverter.FromCodePoint(codePoint));
        }
        return stringBuilder.ToString();
    }
    internal static string GetDefaultString() {
        return WelriTec.BookmarkStart.b("", 12);
    }
}
