/*
 * Static helpers for byte and stream I/O, string checks, hex conversion and argument validation.
 * Integers go out least significant byte first, and most stream helpers start from the stream's
 * current position. ReadAllBytes, ReadFileBytes and ReadDefaultBytes all copy through CopyStream.
 * The static constructor must fill HexDigits and the separator arrays before ByteToHexChars or
 * GetListSeparators can use them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Collections.Specialized;
using System.IO;
using System.Drawing;
internal class DataUtilities
{
internal const int KindZero = 0;
internal const int KindOne = 1;
internal const int KindTwo = 2;
internal const int KindThree = 3;
internal const int KindFour = 4;
public static readonly string DefaultText;
private static readonly char[] SemicolonSeparator;
private static readonly char[] CommaSeparator;
private static readonly char[] HexDigits;
/// <summary>
/// The private constructor stops instances being made, since every member is static.
/// </summary>
private DataUtilities()
{
}
/// <summary>
/// Writes four bytes starting at offset, least significant first: 0x01020304 becomes 04 03 02 01.
/// </summary>
public static void WriteInt32(int value, byte[] buffer, int offset)
{
for (int i = 0; i < 4; i++)
{
buffer[offset + i] = (byte)value;
value >>= 8;
}
}
public static void WriteUInt32(uint value, Stream stream)
{
for (int i = 0; i < 4; i++)
{
stream.WriteByte((byte)value);
value >>= 8;
}
}
/// <summary>
/// Each char is cast to byte, so only its low eight bits reach the stream.
/// </summary>
public static void WriteAsciiString(string text, Stream stream)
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
/// For a value of zero or more this rounds the quotient up, so 10 and 4 give 2 with remainder 2,
/// then 3. For a negative value, division truncates toward zero, so -5 and 2 give -2, then -1.
/// </summary>
public static int CountExactDivisions(long value, int divisor)
{
long count = value / divisor;
if (value % divisor != 0L)
{
count++;
}
return (int)count;
}
/// <summary>
/// Returns value rounded up to a multiple of alignment through CountExactDivisions, so 10 and 4
/// give 3 * 4 = 12.
/// </summary>
public static int AlignDown(long value, int alignment)
{
return CountExactDivisions(value, alignment) * alignment;
}
/// <summary>
/// Rounds the current position up to the alignment, grows the stream if it is shorter than that,
/// then seeks there.
/// </summary>
public static void ExtendStreamTo(Stream stream, int alignment)
{
int position = AlignDown(stream.Position, alignment);
if (stream.Length < position)
{
stream.SetLength(position);
}
stream.Position = position;
}
/// <summary>
/// The position is restored after the read, so the caller's next read starts at the same byte.
/// </summary>
public static byte[] PeekBytes(Stream stream, int count)
{
long position = stream.Position;
byte[] buffer = new byte[count];
stream.Read(buffer, 0, buffer.Length);
stream.Position = position;
return buffer;
}
/// <summary>
/// Copies from the source's current position in 4096-byte chunks until Read returns 0.
/// </summary>
public static void CopyStream(Stream source, Stream destination)
{
if (source == null)
{
throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
}
if (destination == null)
{
throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
}
byte[] buffer = new byte[0x1000];
for (int i = source.Read(buffer, 0, buffer.Length); i > 0; i = source.Read(buffer, 0, buffer.Length))
{
destination.Write(buffer, 0, i);
}
}
/// <summary>
/// A MemoryStream comes back as the same instance, so it shares its position with the caller. Any
/// other stream is copied from its current position into a new stream sized to its length.
/// </summary>
public static MemoryStream ToMemoryStream(Stream source)
{
if (source is MemoryStream)
{
return (MemoryStream)source;
}
MemoryStream stream = new MemoryStream((int)source.Length);
CopyStream(source, stream);
return stream;
}
/// <summary>
/// Rewinds the source to position 0 and copies into a MemoryStream that wraps the result array, so
/// the bytes land in place with no second copy.
/// </summary>
public static byte[] ReadAllBytes(Stream source)
{
if (source == null)
{
throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
}
byte[] buffer = new byte[(int)source.Length];
using (MemoryStream stream = new MemoryStream(buffer))
{
source.Position = 0L;
CopyStream(source, stream);
}
return buffer;
}
public static void CopyFileTo(string path, Stream destination)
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
return ReadAllBytes(stream);
}
}
public static Stream OpenDefaultStream()
{
return EnvironmentHelper.OpenEmbeddedResource(LanvoDex.Actions.PdfNamedAction.b("", 7));
}
public static byte[] ReadDefaultBytes()
{
using (Stream stream = OpenDefaultStream())
{
return ReadAllBytes(stream);
}
}
/// <summary>
/// Reads each public field by reflection and appends one formatted entry per field, between a
/// header and footer built from title.
/// </summary>
public static string FormatFields(object target, string title)
{
StringBuilder builder = new StringBuilder();
builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 0x12), title);
FieldInfo[] fields = target.GetType().GetFields();
foreach (FieldInfo info in fields)
{
builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 0x12), info.Name, info.GetValue(target), info.GetValue(target));
}
builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 0x12), title);
return builder.ToString();
}
public static bool IsNonEmpty(string text)
{
if (text != null)
{
return (text.Length > 0);
}
return false;
}
/// <summary>
/// When maxLength is longer than the suffix string, the text is cut to leave room for the suffix,
/// so the result is exactly maxLength chars long. When maxLength is shorter than or equal to the
/// suffix, a plain cut is used.
/// </summary>
public static string Truncate(string text, int maxLength)
{
if ((maxLength <= 0) || !IsNonEmpty(text))
{
return string.Empty;
}
if (maxLength >= text.Length)
{
return text;
}
if (maxLength <= LanvoDex.Actions.PdfNamedAction.b("", 15).Length)
{
return text.Substring(0, maxLength);
}
return (text.Substring(0, maxLength - LanvoDex.Actions.PdfNamedAction.b("", 15).Length) + LanvoDex.Actions.PdfNamedAction.b("", 15));
}
public static string NullToEmpty(string text)
{
if (text != null)
{
return text;
}
return "";
}
public static void ThrowIfEmpty(string value, string paramName)
{
if (!IsNonEmpty(value))
{
throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 4), paramName);
}
}
public static void ThrowIfNull(object value, string paramName)
{
if (value == null)
{
throw new ArgumentNullException(paramName);
}
}
public static void ThrowIfOutOfRange(int value, int min, int max, string paramName)
{
if ((value < min) || (value > max))
{
throw new ArgumentOutOfRangeException(paramName, string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), min, max));
}
}
public static void ThrowIfNotPositive(int value, string paramName)
{
if (value <= 0)
{
throw new ArgumentOutOfRangeException(paramName, LanvoDex.Actions.PdfNamedAction.b("", 0x11));
}
}
/// <summary>
/// Out-of-range input returns minResult or maxResult, or throws if throwOnError is set. NaN fails
/// both comparisons, so it comes back unchanged.
/// </summary>
public static double Clamp(double value, double min, double minResult, double max, double maxResult, bool throwOnError, string paramName)
{
if (value < min)
{
if (throwOnError)
{
throw new ArgumentOutOfRangeException(paramName);
}
return minResult;
}
if (value > max)
{
if (throwOnError)
{
throw new ArgumentOutOfRangeException(paramName);
}
return maxResult;
}
return value;
}
/// <summary>
/// Goes through long first, so the fraction is dropped toward zero and then the value is narrowed
/// to 32 bits.
/// </summary>
public static int ToInt32(double value)
{
return (int)((long)value);
}
public static bool IsAscii(string text)
{
foreach (char ch in text)
{
if (ch > '\x007f')
{
return false;
}
}
return true;
}
/// <summary>
/// Upper-casing both strings before IndexOf gives the case-insensitive match. An empty or null text
/// always returns false.
/// </summary>
public static bool ContainsText(string text, string value, bool ignoreCase)
{
if (!string.IsNullOrEmpty(text))
{
if (ignoreCase)
{
text = text.ToUpper();
value = value.ToUpper();
}
return (text.IndexOf(value) >= 0);
}
return false;
}
public static bool IsAllSpaces(string text)
{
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
/// <summary>
/// Tab, line feed, carriage return and space are true. Vertical tab, form feed and every other code
/// are false.
/// </summary>
public static bool IsWhiteSpaceCode(int code)
{
switch (code)
{
case 9: case 10: case 13: case 0x20:
return true;
case 11: case 12:
return false;
}
return false;
}
/// <summary>
/// Chars above '9' are read as letters, so 'b' gives 1 + 10 = 11 and 'G' gives 16, which throws.
/// Chars below '0' give a negative value, which also throws.
/// </summary>
public static int HexCharToValue(char c)
{
int value;
if (c > '9')
{
value = LetterIndex(c) + 10;
}
else
{
value = c - '0';
}
if ((value < 0) || (value > 15))
{
throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 1));
}
return value;
}
/// <summary>
/// Any char up to 'Z' is measured from 'A' and any later char from 'a'. Chars that fall between the
/// two ranges, such as ':' or '[', get an index outside 0 to 25 and throw.
/// </summary>
public static int LetterIndex(char c)
{
char ch;
if (c <= 'Z')
{
ch = 'A';
}
else
{
ch = 'a';
}
int index = c - ch;
if ((index < 0) || (index > 25))
{
throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 12));
}
return index;
}
public static bool IsAsciiLetter(int code)
{
return (((code >= 0x41) && (code <= 90)) || ((code >= 0x61) && (code <= 0x7a)));
}
public static bool IsAsciiLetterOrDigit(int code)
{
if (!IsAsciiLetter(code))
{
return IsDigit(code);
}
return true;
}
public static bool IsHexDigit(char c)
{
return ((((c >= '0') && (c <= '9')) || ((c >= 'A') && (c <= 'F'))) || ((c >= 'a') && (c <= 'f')));
}
public static bool IsAllDigits(string text)
{
foreach (char ch in text)
{
if (!IsDigit(ch))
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
/// <summary>
/// With reverse set, offset moves to the last byte and steps backward, so {0x12, 0xAB} gives "AB12"
/// rather than "12AB".
/// </summary>
public static string ToHexString(byte[] data, int offset, int count, bool reverse)
{
StringBuilder builder = new StringBuilder(count * 2);
int step = reverse ? -1 : 1;
if (reverse)
{
offset += count - 1;
}
int index = 0;
while (index < count)
{
builder.Append(ByteToHexChars(data[offset]));
offset += step;
index++;
}
return builder.ToString();
}
/// <summary>
/// Takes the high nibble first and then the low one, using the uppercase HexDigits table, so 0xAB
/// gives 'A', 'B'.
/// </summary>
public static char[] ByteToHexChars(byte value)
{
return new char[] { HexDigits[(value >> 4) & 15], HexDigits[value & 15] };
}
public static string ToHexString(byte[] data)
{
return ToHexString(data, 0, data.Length, false);
}
public static bool AreEqual(string first, string second)
{
return StringUtil.EqualsIgnoreCase(first, second);
}
/// <summary>
/// With rotated set, each width is compared with the other size's height, so a size seen at 90
/// degrees still matches.
/// </summary>
public static bool SizesApproximatelyEqual(SizeF first, SizeF second, bool rotated, double tolerance)
{
if (rotated)
{
return (Math.Abs(first.Width - second.Height) <= tolerance) && (Math.Abs(first.Height - second.Width) <= tolerance);
}
return (Math.Abs(first.Width - second.Width) <= tolerance) && (Math.Abs(first.Height - second.Height) <= tolerance);
}
/// <summary>
/// Index 0 holds the least significant bit, so 5 gives true, false, true and then five false
/// values.
/// </summary>
public static bool[] ToBoolArray(byte value)
{
bool[] flagArray = new bool[8];
for (int i = 0; i < flagArray.Length; i++)
{
flagArray[i] = (value & ((1) << i)) != 0;
}
return flagArray;
}
/// <summary>
/// Guid.ToByteArray stores the first three fields little-endian. Reversing the 4-, 2- and 2-byte
/// groups puts the bytes in big-endian field order.
/// </summary>
public static byte[] GuidToBytes(Guid guid)
{
byte[] b = guid.ToByteArray();
Array.Reverse(b, 0, 4);
Array.Reverse(b, 4, 2);
Array.Reverse(b, 6, 2);
return b;
}
/// <summary>
/// A comma decimal separator makes a semicolon the list separator, and every other separator gets a
/// comma, so lists of numbers stay unambiguous.
/// </summary>
public static char[] GetListSeparators()
{
switch (InvariantConvert.GetDecimalSeparatorChar())
{
case ',':
return SemicolonSeparator;
case '-': case '.':
return CommaSeparator;
}
return CommaSeparator;
}
/// <summary>
/// True when at least count bytes remain between the reader's position and the end of its stream.
/// </summary>
public static bool CanRead(BinaryReader reader, int count)
{
return (count <= (reader.BaseStream.Length - reader.BaseStream.Position));
}
public static PointF OffsetPoint(PointF point, SizeF offset)
{
return new PointF(point.X + offset.Width, point.Y + offset.Height);
}
public static bool IsDigit(int code)
{
if ((code >= 0x30) && (code <= 0x39))
{
return true;
}
return false;
}
/// <summary>
/// The recursive walk is depth-first: each directory's own files are added before those of its
/// subdirectories.
/// </summary>
public static StringCollection GetFilesList(string directory, bool recursive)
{
StringCollection strings = new StringCollection();
if (recursive)
{
AddFilesRecursive(strings, directory);
return strings;
}
strings.AddRange(Directory.GetFiles(directory));
return strings;
}
private static void AddFilesRecursive(StringCollection files, string directory)
{
files.AddRange(Directory.GetFiles(directory));
string[] directories = Directory.GetDirectories(directory);
foreach (string str in directories)
{
AddFilesRecursive(files, str);
}
}
public static void HandleException(Exception exception)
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
/// <summary>
/// Drops the chars after the last digit, so "ab12cd" gives "ab12". Text with no digit comes back
/// unchanged.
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
/// Empty or malformed text returns null. Only UriFormatException is caught.
/// </summary>
public static Uri TryCreateUri(string text)
{
if (!IsNonEmpty(text))
{
return null;
}
try
{
return new Uri(text);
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
public static string Reverse(string text)
{
char[] c = text.ToCharArray();
Array.Reverse(c);
return new string(c);
}
/// <summary>
/// Stops at the first code of 0, so anything after it is not included.
/// </summary>
public static string TransformChars(string text)
{
StringBuilder builder = new StringBuilder();
foreach (int code in new TextCodeEnumerator(text))
{
if (code == 0)
{
break;
}
builder.Append(CodePoints.FromCodePoint(code));
}
return builder.ToString();
}
internal static string GetLabel()
{
return LanvoDex.Actions.PdfNamedAction.b("", 13);
}
/// <summary>
/// HexDigits is uppercase, so every hex string built here uses 'A' to 'F'.
/// </summary>
static DataUtilities()
{
DefaultText = LanvoDex.Actions.PdfNamedAction.b("", 10);
SemicolonSeparator = new char[] { ';' };
CommaSeparator = new char[] { ',' };
HexDigits = new char[] { 
    '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
 };
}
}
