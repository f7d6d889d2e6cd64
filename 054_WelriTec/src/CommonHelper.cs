using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;

internal class CommonHelper
{
    internal const int ZeroValue = 0;
    internal const int OneValue = 1;
    internal const int TwoValue = 2;
    internal const int ThreeValue = 3;
    internal const int FourValue = 4;

    public static readonly string DefaultText = "";

    private static readonly char[] SemicolonSeparator = new char[] { ';' };
    private static readonly char[] CommaSeparator = new char[] { ',' };
    private static readonly char[] HexDigits = {'0', '1', '2', '3', '4', '5', '6', '7',
            '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'};

    private CommonHelper()
    {
    }

    /// <summary>
    /// Writes the First 4 bytes of integer value in the buffer
    /// </summary>
    /// <param name="value">Integer value to be written</param>
    /// <param name="buffer">Destination buffer</param>
    /// <param name="startIndex">Start position in the buffer</param>
    public static void WriteIntToBuffer(int value, byte[] buffer, int startIndex)
    {
        for (int i = 0; i < 4; i++)
        {
            buffer[startIndex + i] = (byte)value;
            value >>= 8;
        }
    }

    /// <summary>
    /// Writes the first 4 bytes of uint value to stream
    /// </summary>
    /// <param name="value">Uint value to be written</param>
    /// <param name="stream">Output stream</param>
    public static void WriteUInt32(uint value, Stream stream)
    {
        for (int i = 0; i < 4; i++)
        {
            stream.WriteByte((byte)(value));
            value >>= 8;
        }
    }

    /// <summary>
    /// Writes the low byte of each character of the string to stream
    /// </summary>
    /// <param name="value">string to write</param>
    /// <param name="stream">Output stream</param>
    public static void WriteStringBytes(String value, Stream stream)
    {
        String tmp = value;
        for (int i = 0; i < tmp.Length; i++)
        {
            char ch = tmp[i];
            stream.WriteByte((byte)ch);
        }
    }

    /// <summary>
    /// Checks if lowest bit of input value is not zero
    /// </summary>
    /// <param name="value">Value to check</param>
    /// <returns>True if lowest bit is not zero, else false</returns>
    public static bool IsOdd(long value)
    {
        return ((value & 1) != 0);
    }
    /// <summary>
    /// Same as a/b but rounds "a" to upper int if divider is not round
    /// </summary>
    /// <param name="devidable">Object representing number that can be additionaly divided</param>
    /// <param name="divider">Object representing value by which current object should be divided</param>
    /// <returns>Returns ceiling rounded resulting value</returns>
    public static int DivideToInt(long devidable, int divider)
    {
        long v = devidable / divider;
        if ((devidable % divider) != 0)
            ++v;
        return (int)v;
    }
    /// <summary>
    /// Rounds object to the next integer value that is divisible by specified divider
    /// </summary>
    /// <param name="value">Value that should be rounded</param>
    /// <param name="divider">Int value that rounded value should be divisible by</param>
    /// <returns>Rounded value</returns>
    public static int RoundDownToMultiple(long value, int divider)
    { return DivideToInt(value, divider) * divider; }
    /// <summary>
    /// Moves the stream position up to the next multiple of the specified value,
    /// expanding the stream when it is shorter
    /// </summary>
    /// <param name="stream">Stream to expand</param>
    /// <param name="value">Value (bytes)</param>
    public static void ResizeStream(Stream stream, int value)
    {
        int newPosition = RoundDownToMultiple(stream.Position, value);
        if (stream.Length < newPosition)
        {
            stream.SetLength(newPosition);
        }
        stream.Position = newPosition;
    }
    /// <summary>
    /// Reads specified number of bytes from the specified stream. Stream position is not changed
    /// </summary>
    /// <param name="stream">Stream to read data</param>
    /// <param name="count">Number of bytes to read</param>
    /// <returns>Array of bytes</returns>
    public static byte[] PeekBytes(Stream stream, int count)
    {
        long curPos = stream.Position;
        byte[] tmp = new byte[count];
        stream.Read(tmp, 0, tmp.Length);
        stream.Position = curPos;
        return tmp;
    }
    /// <summary>
    /// Copies one stream to another
    /// </summary>
    /// <param name="srcStream">Source Stream</param>
    /// <param name="destStream">Destination stream</param>
    public static void CopyStream(Stream srcStream, Stream destStream)
    {
        if (srcStream == null)
            throw new ArgumentNullException(DefaultText);
        if (destStream == null)
            throw new ArgumentNullException(DefaultText);

        byte[] tmpBuffer = new byte[4096];

        int count;
        // Do until no more data is read...
        while ((count = srcStream.Read(tmpBuffer, 0, tmpBuffer.Length)) > 0)
        {
            destStream.Write(tmpBuffer, 0, count);
        }
    }

    /// <summary>
    /// Returns <see cref="MemoryStream"/> with copy of the of collection data
    /// </summary>
    /// <param name="srcStream">Source stream</param>
    /// <returns>MemoryStream value</returns>
    public static MemoryStream ToMemoryStream(Stream srcStream)
    {
        if (srcStream is MemoryStream)
        {
            return (MemoryStream)srcStream;
        }

        MemoryStream destStream = new MemoryStream((int)srcStream.Length);
        CopyStream(srcStream, destStream);
        return destStream;
    }

    /// <summary>
    /// Returns byte[] buffer from specified stream
    /// </summary>
    /// <param name="srcStream">Source stream</param>
    /// <returns>Resulting byte[] value</returns>
    public static byte[] ReadAllBytes(Stream srcStream)
    {
        if (srcStream == null)
            throw new ArgumentNullException(DefaultText);

        byte[] buffer = new byte[(int)srcStream.Length];

        using (MemoryStream destStream = new MemoryStream(buffer))
        {
            srcStream.Position = 0;
            CopyStream(srcStream, destStream);
            return buffer;
        }
    }

    /// <summary>
    /// Loads file content to the specified structure
    /// </summary>
    /// <param name="fileName">File name</param>
    /// <param name="stream">Destination stream</param>
    public static void CopyFileToStream(String fileName, Stream stream)
    {
        using (Stream fileStream = File.OpenRead(fileName))
            CopyStream(fileStream, stream);
    }

    /// <summary>
    /// Reads file content to the byte[] buffer
    /// </summary>
    /// <param name="fileName">File name</param>
    /// <returns>File contents</returns>
    public static byte[] ReadFileBytes(String fileName)
    {
        using (Stream fileStream = File.OpenRead(fileName))
            return ReadAllBytes(fileStream);
    }

    public static Stream GetResourceStream()
    {
        return CultureHelper.OpenEmbeddedResource("tmp");
    }

    public static byte[] GetResourceBytes()
    {
        using (Stream tmpStream = GetResourceStream())
            return ReadAllBytes(tmpStream);
    }

    /// <summary>
    /// Return text dump of the object
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="objName"></param>
    /// <returns></returns>
    public static string DumpFields(object obj, String objName)
    {
        StringBuilder ret = new StringBuilder();

        ret.AppendFormat("{0}@@@", objName);

        Type objType = obj.GetType();
        FieldInfo[] fields = objType.GetFields();

        foreach (FieldInfo inf in fields)
        {
            ret.AppendFormat("{0}={1}???{1}@@@", inf.Name, inf.GetValue(obj), inf.GetValue(obj));
        }

        ret.AppendFormat("{0}!!!", objName);

        return ret.ToString();
    }

    public static bool IsNotNullOrEmpty(String value)
    {
        if (value != null)
            return value.Length > 0;

        return false;
    }

    public static String TruncateWithEllipsis(String text, int length)
    {
        if (IsNotNullOrEmpty(text) && length > 0)
        {
            if (length <= "...".Length && length < text.Length)
                return text.Substring(0, length);
            else if (length < text.Length)
                return text.Substring(0, length - "...".Length) + "...";
            else
                return text;
        }

        return string.Empty;
    }

    public static string NullToEmpty(string str)
    {
        return str ?? "";
    }

    ///<summary>	
    ///	Throws Argumentexcepption when value is null or empty string
    ///</summary>
    /// <param name="value"></param>
    /// <param name="paramName"></param>
    public static void ThrowIfNullOrEmpty(String value, string paramName)
    {
        if (!IsNotNullOrEmpty(value))
            throw new ArgumentException("value cannot null", paramName);
    }

    /// <summary>
    /// Throws Argumentnullexception if value is null
    /// </summary>
    /// <param name="value"></param>
    /// <param name="paramName"></param>
    public static void ThrowIfNull(Object value, String paramName)
    {
        if (value == null)
            throw new ArgumentNullException(paramName);
    }

    public static void ValidateRange(int val, int minVal, int maxVal, string paramName)
    {
        if ((val < minVal) || (val > maxVal))
            throw new ArgumentOutOfRangeException(
                paramName,
                String.Format("Value should be from {0} to {1}",
                minVal, maxVal));

    }

    public static void ValidatePositive(int val, String paramName)
    {
        if (val <= 0)
            throw new ArgumentOutOfRangeException(paramName, "Value should be positive");

    }

    public static double ClampDouble(double value,
        double min, double minResult, double max, double maxResult, bool strict, String paramName)
    {
        if (value < min)
        {
            if (strict)
                throw new ArgumentOutOfRangeException(paramName);

            return minResult;
        }
        else if (value > max)
        {
            if (strict)
                throw new ArgumentOutOfRangeException(paramName);

            return maxResult;
        }

        return value;
    }

    public static int DoubleToInt32(double val)
    {
        return (int)(long)val;
    }

    public static bool IsAscii(string str)
    {
        foreach (char ch in str)
        {
            // should be in 0..127 range
            if (ch > 127)
                return false;
        }

        return true;
    }

    ///<summary>
    ///	Checks whether the first string contains the second one
    ///</summary>
    /// <param name="str1"></param>
    /// <param name="str2"></param>
    /// <param name="ignoreCase"></param>
    /// <returns></returns>
    public static bool ContainsText(string str1, string str2, bool ignoreCase)
    {
        if (ignoreCase)
        {
            str1 = str1.ToUpper();
            str2 = str2.ToUpper();
        }

        return str1.IndexOf(str2) >= 0;
    }

    /// <summary>
    /// Returns true when the string contains a space character.
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool HasSpaceCharacter(string str)
    {
        foreach (char ch in str)
        {
            if (ch == ' ')
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when all chars of the string are white space.
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static bool IsAllWhiteSpace(string str)
    {
        foreach (char ch in str)
        {
            if (!char.IsWhiteSpace(ch))
                return false;
        }

        return true;
    }

    public static bool HasNonWhiteSpace(string str)
    {
        foreach (char ch in str)
        {
            if (char.IsWhiteSpace(ch))
                return true;
        }

        return false;
    }

    public static bool IsWhiteSpaceCode(int value)
    {
        switch (value)
        {
            case ' ':
            case '\t':
            case '\n':
            case '\r':
                return true;
            default:
                return false;
        }
    }

    public static int HexCharToInt(char ch)
    {
        int ret;

        if (ch >= 'a' && ch <= 'f')
            ret = (ch - 'a') + 10;
        else if (ch >= 'A' && ch <= 'F')
            ret = (ch - 'A') + 10;
        else if (ch >= '0' && ch <= '9')
            ret = (ch - '0');
        else
            throw new ArgumentOutOfRangeException(DefaultText);

        return ret;
    }

    public static int AlphabetIndex(char ch)
    {
        int ret;

        if (ch >= 'a' && ch <= 'z')
            ret = (ch - 'a');
        else if (ch >= 'A' && ch <= 'Z')
            ret = (ch - 'A');
        else
            throw new ArgumentOutOfRangeException(DefaultText);

        return ret;
    }

    public static bool IsAsciiLetter(int val)
    {
        if ((val >= (int)'a') && (val <= (int)'z'))
            return true;
        else if ((val >= (int)'A') && (val <= (int)'Z'))
            return true;

        return false;
    }

    public static bool IsAsciiLetterOrDigit(int val)
    {
        if (IsAsciiLetter(val) || IsAsciiDigit(val))
            return true;

        return false;
    }

    public static bool IsHexDigit(char ch)
    {
        if ((ch >= '0') && (ch <= '9'))
            return true;
        else if ((ch >= 'a') && (ch <= 'f'))
            return true;
        else if ((ch >= 'A') && (ch <= 'F'))
            return true;

        return false;
    }

    public static bool IsAllAsciiDigits(string str)
    {
        foreach (char ch in str)
        {
            if (IsAsciiDigit(ch))
                continue;

            return false;
        }

        return true;
    }

    public static bool IsAllHexDigits(string str)
    {
        foreach (char ch in str)
        {
            if (IsHexDigit(ch))
                continue;

            return false;
        }

        return true;
    }

    public static string BytesToHexString(byte[] buf, int index, int length, bool reverseOrder)
    {
        int delta;

        // In reverse order the array is walked from the last byte to the first
        if (reverseOrder)
        {
            index += length - 1;
            delta = -1;
        }
        else
            delta = 1;

        StringBuilder ret = new StringBuilder(length * 2);

        for (int i = 0; i < length; ++i)
        {
            ret.Append(ByteToHexChars(buf[index]));
            index += delta;
        }
        return ret.ToString();
    }

    public static char[] ByteToHexChars(byte aChar)
    {
        char[] ret = new char[2];

        ret[0] = HexDigits[(aChar >> 4) & 0x0F];
        ret[1] = HexDigits[aChar & 0x0F];

        return ret;
    }

    public static string BytesToHexString(byte[] buf)
    {
        return BytesToHexString(buf, 0, buf.Length, false);
    }

    /// <summary>
    /// Compares two strings
    /// </summary>
    /// <param name="str1"></param>
    /// <param name="str2"></param>
    /// <returns></returns>
    public static bool MatchesText(string str1, string str2)
    {
        return StringHelper.EqualsIgnoreCase(str1, str2);
    }

    public static bool SizesAreEqual(SizeF size1,
        SizeF size2, bool inverse, double tolerance)
    {
        // Compare straight dimensions
        if (!inverse &&
            (Math.Abs(size1.Width - size2.Width) <= tolerance)
            &&
            (Math.Abs(size1.Height - size2.Height) <= tolerance)
            )
            return true;

        // Check inverse values
        if (inverse &&
            (Math.Abs(size1.Width - size2.Height) <= tolerance) &&
            (Math.Abs(size1.Height - size2.Width) <= tolerance))
            return true;

        return false;
    }

    public static bool[] ToBoolArray(byte val)
    {
        bool[] ret = new bool[8];

        for (int i = 0; i < ret.Length; i++)
        {
            ret[i] = ((val & (1 << i)) != 0);
        }

        return ret;
    }

    /// <summary>
    /// Returns GUID array
    /// </summary>
    /// <param name="value">GUID value</param>
    /// <returns>ByteArray of value</returns>
    public static Byte[] GuidToBytes(Guid value)
    {
        Byte[] ret = value.ToByteArray();
        // Need to reverse 4 bytes, 2 bytes and 2 bytes
        Array.Reverse(ret, 0, 4);
        Array.Reverse(ret, 4, 2);
        Array.Reverse(ret, 6, 2);

        return ret;
    }

    public static char[] GetListSeparators()
    {
        switch (sprẬ.GetDecimalSeparatorChar())
        {
            case ',':
                return SemicolonSeparator;
            case '.':
            case '-':
                return CommaSeparator;
            default:
                return CommaSeparator;
        }
    }

    public static bool CanReadBytes(BinaryReader reader, int count)
    {
        return (count <= (reader.BaseStream.Length - reader.BaseStream.Position));
    }

    public static PointF OffsetPoint(PointF pt, SizeF val)
    {
        return new PointF(pt.X + val.Width, pt.Y + val.Height);
    }

    /// <summary>
    /// Returns true when char is one of decimal number digits
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    public static bool IsAsciiDigit(int val)
    {
        if (val >= '0')
            return val <= '9';

        return false;
    }

    public static StringCollection GetFiles(string basePath, bool recursive)
    {
        StringCollection sc = new StringCollection();
        if (recursive)
            GetFilesRecursive(sc, basePath);
        else
            sc.AddRange(Directory.GetFiles(basePath));

        return sc;
    }

    private static void GetFilesRecursive(StringCollection sc, string basePath)
    {
        sc.AddRange(Directory.GetFiles(basePath));

        string[] dirs = Directory.GetDirectories(basePath);

        foreach (var item in dirs)
            GetFilesRecursive(sc, item);
    }

    public static void LogException(Exception exception)
    {
    }

    /// <summary>
    /// Searchs a character in the array
    /// </summary>
    /// <param name="arr">Array to search in</param>
    /// <param name="aChar">Char to find</param>
    /// <returns>True if char exists in the array, else false</returns>
    public static bool ContainsChar(char[] arr, char aChar)
    {
        foreach (char ch in arr)
        {
            if (aChar == ch)
                return true;
        }

        return false;
    }

    public static string TrimTrailingDigits(string source)
    {
        for (int i = source.Length - 1; i >= 0; i--)
        {
            if (!char.IsDigit(source[i]))
            {
                return source.Substring(0, i + 1);
            }
        }
        return source;
    }

    public static Uri ToUri(String str)
    {
        if (IsNotNullOrEmpty(str))
        {
            try
            {
                return new Uri(str);
            }
            catch (UriFormatException)
            {
                // do nothing
            }
        }

        return null;
    }

    public static void DisposeStream(MemoryStream target)
    {
        target.Dispose();
    }

    /// <summary>
    /// C#-specific function that reverses
    /// the character sequence of a string
    /// </summary>
    /// <param name="str">String to reverse</param>
    /// <remarks>"abcd" -> "dcba"</remarks>
    /// <returns>Resulting string</returns>
    public static String ReverseString(String str)
    {
        char[] tmp = str.ToCharArray();
        Array.Reverse(tmp);
        return new String(tmp);
    }

    /// <summary>
    /// Rebuilds the string from its code points, stopping at the first null character.
    /// </summary>
    /// <param name="str">Source string</param>
    /// <returns>Resulting string</returns>
    public static String TransformChars(String str)
    {
        StringBuilder retVal = new StringBuilder();

        foreach (int chInt in new CodePointEnumerator(str))
        {
            if (chInt == 0)
                break;

            retVal.Append(CodePointConverter.FromCodePoint(chInt));
        }

        return retVal.ToString();
    }

    internal static string GetDefaultLabel()
    {
        return "";
    }
}
