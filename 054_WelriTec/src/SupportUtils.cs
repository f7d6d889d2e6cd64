/*
 * Static helpers for binary stream I/O, integer and range arithmetic, argument checks, string and
 * character tests, hex formatting and file listing. No instance can be created, and nothing here
 * keeps mutable state. The character-array fields are shared, read-only lookups, and SeekOrExtend
 * depends on RoundDownToMultiple and DivideExact for its alignment step. Several stream helpers go
 * through CopyStream, which reads from the source's current position until Read returns zero.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using WelriTec;

internal class SupportUtils
{
	internal const int Level0 = 0;
	internal const int Level1 = 1;
	internal const int Level2 = 2;
	internal const int Level3 = 3;
	internal const int Level4 = 4;

	public static readonly string Placeholder = "####";

	private static readonly char[] SemicolonSeparators = new char[] { ';' };
	private static readonly char[] CommaSeparators = new char[] { ',' };
	private static readonly char[] HexDigits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

	private SupportUtils() {}

	#region Byte and Stream Utility

	/// <summary>
	/// Writes the least significant byte first into four consecutive slots, so 0x12345678 becomes
	/// 78 56 34 12 starting at offset; the caller must leave room for offset+3.
	/// </summary>
	public static void WriteInt32LE(int value, byte[] buffer, int offset)
	{
		for (int i = 0; i < 4; i++)
		{
			buffer[offset + i] = (byte)((value >> 8*i) & 0xff);
		}
	}
	public static void WriteUInt32LE(uint value, Stream strm)
	{
		for (int i = 0; i < 4; i++)
		{
			strm.WriteByte((byte)((value >> 8*i) & 0xff));
		}
	}

	/// <summary>
	/// Each UTF-16 char is cast to byte, so only its low 8 bits are written and no encoding is
	/// applied.
	/// </summary>
	public static void WriteAsciiString(string @string, Stream strm)
	{
		for (int i=0; i<@string.Length; i++)
		{
			char ch = @string[i];
			strm.WriteByte((byte)ch);
		}
	}

	/// <summary>
	/// The position is rounded up, not down, to a multiple of alignment, for example 10 with
	/// alignment 4 gives 12. The stream is lengthened first when that point lies past its end.
	/// </summary>
	public static void SeekOrExtend(Stream stream, int alignment)
	{
		int position = RoundDownToMultiple(stream.Position, alignment);
		if (stream.Length < position)
		{
			stream.SetLength(position);
		}
		stream.Position = position;
	}

	public static byte[] PeekBytes(Stream stream, int count)
	{
		long position = stream.Position;
		byte[] bytes = new byte[count];
		stream.Read(bytes, 0, bytes.Length);
		stream.Position = position;
		return bytes;
	}

	public static void CopyStream(Stream source, Stream destination)
	{
		if (source == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 0));
		}
		if (destination == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 0));
		}
		byte[] buffer = new byte[4096];
		int read;
		while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			destination.Write(buffer, 0, read);
		}
	}

	/// <summary>
	/// A MemoryStream argument comes back as the same instance with its position unchanged. A copy
	/// is filled from the source's current position and is left positioned at its end, so callers
	/// must rewind it before reading.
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
	/// The source must support Length, Position and seeking. The target array is sized from Length
	/// and wrapped in a fixed-size MemoryStream, so a source yielding more bytes than Length makes
	/// the write throw.
	/// </summary>
	public static byte[] ReadAllBytesFromStream(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 18));
		}
		byte[] bytes = new byte[(int)stream.Length];
		using (MemoryStream buffer = new MemoryStream(bytes))
		{
			stream.Position = 0L;
			CopyStream(stream, buffer);
		}
		return bytes;
	}

	public static void CopyFileTo(string path, Stream destination)
	{
		using (Stream file = File.OpenRead(path))
		{
			CopyStream(file, destination);
		}
	}

	public static byte[] ReadFileBytes(string path)
	{
		using (Stream file = File.OpenRead(path))
		{
			return ReadAllBytesFromStream(file);
		}
	}

	public static Stream OpenResourceStream()
	{
		return CultureHelper.OpenEmbeddedResource(BookmarkStart.b("", 13));
	}

	public static byte[] ReadResourceBytes()
	{
		using (Stream resource = OpenResourceStream())
		{
			return ReadAllBytesFromStream(resource);
		}
	}

	/// <summary>
	/// True when at least count bytes lie between the position and the end, for example length 10,
	/// position 6, count 4 gives true.
	/// </summary>
	public static bool HasRemainingBytes(BinaryReader reader, int count)
	{
		return count <= reader.BaseStream.Length - reader.BaseStream.Position;
	}

	public static void DisposeStream(MemoryStream stream)
	{
		stream.Dispose();
	}

	public static bool ContainsChar(char[] source, char find)
	{
		foreach (char c in source)
		{
			if (c == find)
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region Arithmetic methods

	public static bool IsOdd(long value)
	{
		return (value & 1L) != 0L;
	}

	/// <summary>
	/// Ceiling division for non-negative values: 10/4 yields 2 with remainder 2, so the result is
	/// bumped to 3. A zero denom throws DivideByZeroException.
	/// </summary>
	public static int DivideExact(long value, int denom)
	{
		long result = value / denom;
		if (value % denom != 0L)
		{
			result++;
		}
		return (int)result;
	}

	/// <summary>
	/// Despite the name, the product rounds up: 10 with denom 4 gives 3*4 = 12, and 8 stays 8.
	/// </summary>
	public static int RoundDownToMultiple(long value, int denom)
	{
		return DivideExact(value, denom) * denom;
	}

	/// <summary>
	/// Out-of-range values are replaced by the supplied substitute values rather than clamped to
	/// min or max, unless throwOnError is set. NaN fails both comparisons and is returned
	/// unchanged.
	/// </summary>
	public static double ClampToRange(double val, double min, double belowMinVal, double max, double aboveMaxVal,
			bool throwOnError, string nameVal)
	{
		if (val < min)
		{
			if (throwOnError)
			{
				throw new ArgumentOutOfRangeException(nameVal);
			}
			return belowMinVal;
		}
		if (val > max)
		{
			if (throwOnError)
			{
				throw new ArgumentOutOfRangeException(nameVal);
			}
			return aboveMaxVal;
		}
		return val;
	}

	/// <summary>
	/// The double is truncated toward zero (3.9 gives 3, -3.9 gives -3). The long-to-int cast then
	/// keeps only the low 32 bits in an unchecked context.
	/// </summary>
	public static int ToInt32Truncated(double val)
	{
		long ret = (long)val;
		return (int)ret;
	}
    
	#endregion

	#region Validation

	public static void ValidateNotEmpty(string value, string paramName)
	{
		if (!HasText(value))
		{
			throw new ArgumentException(BookmarkStart.b("", 17), paramName);
		}
	}

	public static void ThrowIfNull(object value, string paramName)
	{
		if (value == null)
		{
			throw new ArgumentNullException(paramName);
		}
	}

	/// <summary>
	/// Both bounds are inclusive.
	/// </summary>
	public static void ValidateRange(int value, int min, int max, string paramName)
	{
		if (value < min || value > max)
		{
			throw new ArgumentOutOfRangeException(paramName, string.Format(BookmarkStart.b("", 10), min, max));
		}
	}

	public static void ValidatePositive(int value, string paramName)
	{
		if (value <= 0)
		{
			throw new ArgumentOutOfRangeException(paramName, BookmarkStart.b("", 13));
		}
	}

	public static void HandleException(Exception exception)
	{
	}

	#endregion

	#region String Utility

	/// <summary>
	/// Only public fields are listed, because GetFields is called without binding flags, and each
	/// value is passed to the format twice.
	/// </summary>
	public static string DumpFields(object obj, string name)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat(BookmarkStart.b("", 15), name);
		foreach (FieldInfo field in obj.GetType().GetFields())
		{
			sb.AppendFormat(BookmarkStart.b("", 15), field.Name, field.GetValue(obj), field.GetValue(obj));
		}
		sb.AppendFormat(BookmarkStart.b("", 15), name);
		return sb.ToString();
	}

	public static bool HasText(string value)
	{
		return value != null && value.Length > 0;
	}

	/// <summary>
	/// When the text must be cut and an ellipsis of length e fits, the result is the first
	/// maxLength-e characters plus the ellipsis, so its length equals maxLength. When the ellipsis
	/// would not fit, the text is cut without it.
	/// </summary>
	public static string TruncateWithEllipsis(string value, int maxLength)
	{
		if (maxLength <= 0 || !HasText(value))
		{
			return string.Empty;
		}
		if (maxLength >= value.Length)
		{
			return value;
		}
		string ellipsis = BookmarkStart.b("", 18);
		if (maxLength <= ellipsis.Length)
		{
			return value.Substring(0, maxLength);
		}
		return value.Substring(0, maxLength - ellipsis.Length) + ellipsis;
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
	/// An empty string counts as ASCII; the same empty-string rule makes IsAllSpaces,
	/// IsAllWhitespace, IsAllDigits and IsAllHexDigits return true.
	/// </summary>
	public static bool IsAscii(string value)
	{
		foreach (char c in value)
		{
			if (c > 127)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Both strings are upper-cased with the current culture before the search. An empty find
	/// always matches.
	/// </summary>
	public static bool ContainsText(string main, string find, bool ignoreCase)
	{
		if (ignoreCase)
		{
			main = main.ToUpper();
			find = find.ToUpper();
		}
		return main.IndexOf(find) >= 0;
	}

	public static bool IsAllSpaces(string value)
	{
		foreach (char c in value)
		{
			if (c != ' ')
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsAllWhitespace(string value)
	{
		foreach (char c in value)
		{
			if (!char.IsWhiteSpace(c))
			{
				return false;
			}
		}
		return true;
	}

	public static bool HasNonWhitespace(string value)
	{
		foreach (char c in value)
		{
			if (!char.IsWhiteSpace(c))
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsAllDigits(string value)
	{
		foreach (char c in value)
		{
			if (!IsAsciiDigit(c))
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsAllHexDigits(string value)
	{
		foreach (char c in value)
		{
			if (!IsHexDigit(c))
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsEqualText(string first, string second)
	{
		return StringHelper.EqualsIgnoreCase(first, second);
	}

	/// <summary>
	/// Despite the name, this keeps everything up to and including the last digit, so "abc12xy"
	/// gives "abc12". A string with no digits is returned whole.
	/// </summary>
	public static string TrimTrailingDigits(string value)
	{
		for (int i = value.Length - 1; i >= 0; i--)
		{
			if (char.IsDigit(value[i]))
			{
				return value.Substring(0, i + 1);
			}
		}
		return value;
	}

	/// <summary>
	/// Only absolute URIs parse here; relative or malformed text raises UriFormatException and
	/// yields null.
	/// </summary>
	public static Uri TryCreateUri(string value)
	{
		if (!HasText(value))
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

	public static string ReverseString(string value)
	{
		char[] chars = value.ToCharArray();
		Array.Reverse(chars);
		return new string(chars);
	}

	/// <summary>
	/// Conversion stops at the first zero code point, so anything after an embedded terminator is
	/// dropped.
	/// </summary>
	public static string TransformChars(string value)
	{
		StringBuilder sb = new StringBuilder();
		foreach (int codePoint in new CodePointEnumerable(value))
		{
			if (codePoint == 0)
			{
				break;
			}
			sb.Append(CodePointConverter.FromCodePoint(codePoint));
		}
		return sb.ToString();
	}

	internal static string GetLabel()
	{
		return BookmarkStart.b("", 16);
	}

	/// <summary>
	/// Semicolons are used when ValueConverter.adem() reports a comma, so the list separator never
	/// clashes with that character. The returned arrays are shared static instances and must not be
	/// modified.
	/// </summary>
	public static char[] GetListSeparators()
	{
		if (ValueConverter.adem() == ',')
		{
			return SemicolonSeparators;
		}
		return CommaSeparators;
	}

	#endregion

	#region Character Utility

	/// <summary>
	/// Only tab, line feed, carriage return and space count, unlike char.IsWhiteSpace.
	/// </summary>
	public static bool IsWhiteSpaceCode(int c)
	{
		switch (c)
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
	/// Characters above '9' go through LetterIndex, so 'F' gives 5+10 = 15 and 'G' gives 16, which
	/// is rejected. Characters between '9' and 'A' are already rejected inside LetterIndex.
	/// </summary>
	public static int ParseHexDigit(char c)
	{
		int value = (c > '9') ? LetterIndex(c) + 10 : c - '0';
		if (value < 0 || value > 15)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 10));
		}
		return value;
	}

	/// <summary>
	/// Characters up to 'Z' are measured from 'A' and all others from 'a', so '[' gives a negative
	/// index and throws.
	/// </summary>
	public static int LetterIndex(char c)
	{
		int value = c - ((c <= 'Z') ? 'A' : 'a');
		if (value < 0 || value > 25)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 7));
		}
		return value;
	}

	public static bool IsAsciiLetter(int c)
	{
		if (c >= 'a' && c <= 'z')
		{
			return true;
		}
		return c >= 'A' && c <= 'Z';
	}

	public static bool IsLetterOrDigit(int c)
	{
		return IsAsciiLetter(c) || IsAsciiDigit(c);
	}

	public static bool IsAsciiDigit(int c)
	{
		return c >= '0' && c <= '9';
	}

	public static bool IsHexDigit(char c)
	{
		return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
	}

	#endregion

	#region Hex and Bit Conversions

	/// <summary>
	/// With reverse set, output starts at the last byte of the range and walks back, so bytes
	/// {0x01, 0xAB} give "AB01" instead of "01AB". Hex letters are upper case.
	/// </summary>
	public static string FormatHex(byte[] bytes, int offset, int count, bool reverse)
	{
		StringBuilder sb = new StringBuilder(count * 2);
		int step = reverse ? -1 : 1;
		if (reverse)
		{
			offset += count - 1;
		}
		for (int i = 0; i < count; i++)
		{
			sb.Append(ByteToHexChars(bytes[offset]));
			offset += step;
		}
		return sb.ToString();
	}

	public static char[] ByteToHexChars(byte value)
	{
		char[] chars = new char[2];
		chars[0] = HexDigits[(value >> 4) & 15];
		chars[1] = HexDigits[value & 15];
		return chars;
	}

	public static string ToHexString(byte[] bytes)
	{
		return FormatHex(bytes, 0, bytes.Length, false);
	}

	/// <summary>
	/// Index 0 holds the least significant bit, so 0x05 gives true, false, true, then five false
	/// values.
	/// </summary>
	public static bool[] ToBitArray(byte value)
	{
		bool[] bits = new bool[8];
		for (int i = 0; i < bits.Length; i++)
		{
			bits[i] = (value & (1 << i)) != 0;
		}
		return bits;
	}

	/// <summary>
	/// Guid.ToByteArray stores the first three fields little-endian. Reversing those 4-, 2- and
	/// 2-byte groups yields the byte order of the textual form, so 00112233-4455-6677-... gives 00
	/// 11 22 33 44 55 66 77 followed by the remaining eight bytes unchanged.
	/// </summary>
	public static byte[] GuidToBytes(Guid guid)
	{
		byte[] bytes = guid.ToByteArray();
		Array.Reverse(bytes, 0, 4);
		Array.Reverse(bytes, 4, 2);
		Array.Reverse(bytes, 6, 2);
		return bytes;
	}

	#endregion

	#region Image Xml

	/// <summary>
	/// Check if the two sizes match.
	/// </summary>
	/// <param name="size1">First size.</param>
	/// <param name="size2">Second size.</param>
	/// <param name="errorRotate">Compare against the second size rotated by 90 degrees.</param>
	/// <param name="epsilon">Tolerance.</param>
	/// <returns>True if both dimensions match within the tolerance.</returns>
	public static bool SizesAlmostEqual(SizeF size1, SizeF size2, bool errorRotate, double epsilon)
	{
		// With errorRotate the width of one size is compared with the height of the other, so
		// 10x20 matches 20.05x10 at epsilon 0.1. The tolerance is inclusive.
		if (errorRotate)
		{
			return Math.Abs(size1.Width - size2.Height) <= epsilon && Math.Abs(size1.Height - size2.Width) <= epsilon;
		}

		return Math.Abs(size1.Width - size2.Width) <= epsilon && Math.Abs(size1.Height - size2.Height) <= epsilon;
	}

	#endregion

	#region Point and Size Conversions

	public static PointF OffsetPoint(PointF pos, SizeF size)
	{
		return new PointF(pos.X + size.Width, pos.Y + size.Height);
	}

	#endregion

	#region File Utility

	public static StringCollection ListFiles(string directory, bool recursive)
	{
		StringCollection files = new StringCollection();
		if (recursive)
		{
			AddFilesRecursive(files, directory);
		}
		else
		{
			files.AddRange(Directory.GetFiles(directory));
		}
		return files;
	}

	/// <summary>
	/// Traversal is depth-first, adding each directory's files before those of its subdirectories.
	/// Any IO or access exception from Directory propagates and ends the listing.
	/// </summary>
	private static void AddFilesRecursive(StringCollection files, string directory)
	{
		files.AddRange(Directory.GetFiles(directory));
		foreach (string subDirectory in Directory.GetDirectories(directory))
		{
			AddFilesRecursive(files, subDirectory);
		}
	}

	#endregion
}
