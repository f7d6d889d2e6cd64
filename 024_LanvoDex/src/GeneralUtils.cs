/*
 * Static helpers for binary writing, stream copying, argument checks, ASCII and hex character
 * tests, case-insensitive comparison, hex formatting and folder listing. The class holds no
 * mutable state, only constants and read-only arrays. CopyStream is the core of the stream
 * helpers: ToMemoryStream, ReadStreamToBytes and CopyFileToStream all route through it.
 * ReadFileBytes and ReadEmbeddedResourceBytes open a source, hand it to ReadStreamToBytes, and
 * dispose it afterwards. AreEqual reaches the character comparer through EqualsOrStartsWith.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;

internal class GeneralUtils
{
	internal const int Level0 = 0;

	internal const int Level1 = 1;

	internal const int Level2 = 2;

	internal const int Level3 = 3;

	internal const int Level4 = 4;

	public static readonly string SharedText = LanvoDex.Actions.PdfNamedAction.b("", 17);

	private static readonly char[] SemicolonSeparators = new char[1]
	{
		';'
	};

	private static readonly char[] CommaSeparators = new char[1]
	{
		','
	};

	private static readonly char[] HexChars = new char[16]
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

	/// <summary>
	/// Private so no instances can be made; every member is static or const.
	/// </summary>
	private GeneralUtils()
	{
	}

	/// <summary>
	/// Writes the least significant byte first: 0x11223344 lands as 44 33 22 11 in
	/// buffer[offset..offset+3].
	/// </summary>
	public static void WriteInt32LittleEndian(int value, byte[] buffer, int offset)
	{
		for (int i = 0; i < 4; i++)
		{
			buffer[offset + i] = (byte)value;
			value >>= 8;
		}
	}

	public static void WriteUInt32LittleEndian(uint value, Stream stream)
	{
		for (int i = 0; i < 4; i++)
		{
			stream.WriteByte((byte)value);
			value >>= 8;
		}
	}

	/// <summary>
	/// Each char is cast to a byte, so only its low 8 bits are written; no encoding is applied.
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
	/// Rounds the quotient up whenever there is a remainder, so for non-negative input it is
	/// ceiling division: 10 / 4 gives 2 with remainder 2, returning 3.
	/// </summary>
	public static int DivideExact(long value, int divisor)
	{
		long result = value / divisor;
		if (value % divisor != 0L)
		{
			result++;
		}
		return (int)result;
	}

	/// <summary>
	/// Uses the rounded-up quotient, so the result is the next multiple at or above value: 10 with
	/// multiple 4 gives 3 * 4 = 12.
	/// </summary>
	public static int RoundDownToMultiple(long value, int multiple)
	{
		return DivideExact(value, multiple) * multiple;
	}

	/// <summary>
	/// Moves the position up to the next multiple of alignment. It first extends the stream when
	/// that point is past the end: position 10, length 10, alignment 4 sets the length to 12 and
	/// then the position to 12.
	/// </summary>
	public static void AlignStreamPosition(Stream stream, int alignment)
	{
		int position = RoundDownToMultiple(stream.Position, alignment);
		if (stream.Length < position)
		{
			stream.SetLength(position);
		}
		stream.Position = position;
	}

	/// <summary>
	/// Restores the original position after reading, so the caller's read position is unchanged;
	/// the stream must support seeking.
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
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		if (destination == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		byte[] buffer = new byte[4096];
		int read;
		// Copies in 4096-byte chunks from each stream's current position until Read returns 0.
		while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			destination.Write(buffer, 0, read);
		}
	}

	/// <summary>
	/// An existing MemoryStream is returned as the same instance, with no copy and its position
	/// untouched. Any other stream is copied from its current position into a new MemoryStream,
	/// whose position is left at the end, so callers must rewind before reading.
	/// </summary>
	public static MemoryStream ToMemoryStream(Stream stream)
	{
		MemoryStream memoryStream = stream as MemoryStream;
		if (memoryStream != null)
		{
			return memoryStream;
		}
		memoryStream = new MemoryStream((int)stream.Length);
		CopyStream(stream, memoryStream);
		return memoryStream;
	}

	public static byte[] ReadStreamToBytes(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		// The target wraps this array at a fixed size, so the copied bytes land directly in the
		// returned buffer.
		byte[] buffer = new byte[(int)stream.Length];
		using (MemoryStream target = new MemoryStream(buffer))
		{
			// Reading always starts from position 0 regardless of where the caller left the
			// stream, which requires a seekable stream.
			stream.Position = 0L;
			CopyStream(stream, target);
			return buffer;
		}
	}

	public static void CopyFileToStream(string path, Stream destination)
	{
		using (Stream source = File.OpenRead(path))
		{
			CopyStream(source, destination);
		}
	}

	public static byte[] ReadFileBytes(string path)
	{
		using (Stream source = File.OpenRead(path))
		{
			return ReadStreamToBytes(source);
		}
	}

	public static Stream OpenEmbeddedResource()
	{
		return EnvironmentHelper.OpenEmbeddedResource(LanvoDex.Actions.PdfNamedAction.b("", 16));
	}

	public static byte[] ReadEmbeddedResourceBytes()
	{
		using (Stream source = OpenEmbeddedResource())
		{
			return ReadStreamToBytes(source);
		}
	}

	public static string DumpFields(object target, string title)
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 4), title);
		FieldInfo[] fields = target.GetType().GetFields();
		foreach (FieldInfo field in fields)
		{
			builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 4), field.Name, field.GetValue(target), field.GetValue(target));
		}
		builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 4), title);
		return builder.ToString();
	}

	public static bool HasText(string text)
	{
		if (text != null)
		{
			return text.Length > 0;
		}
		return false;
	}

	public static void RequireNonNegative(int value, string paramName)
	{
		if (value < 0)
		{
			throw new ArgumentOutOfRangeException(paramName, LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
	}

	/// <summary>
	/// Returns an empty string for a non-positive limit or missing text, and the whole text if it
	/// already fits. Otherwise the result is cut to exactly maxLength chars. With a suffix of
	/// length k, that is the first maxLength - k chars followed by the suffix. When maxLength is
	/// not longer than the suffix, it is a plain cut with no suffix.
	/// </summary>
	public static string TruncateWithEllipsis(string text, int maxLength)
	{
		if (maxLength <= 0 || !HasText(text))
		{
			return string.Empty;
		}
		if (maxLength >= text.Length)
		{
			return text;
		}
		string ellipsis = LanvoDex.Actions.PdfNamedAction.b("", 19);
		if (maxLength <= ellipsis.Length)
		{
			return text.Substring(0, maxLength);
		}
		return text.Substring(0, maxLength - ellipsis.Length) + ellipsis;
	}

	public static string NullToEmpty(string text)
	{
		if (text == null)
		{
			return "";
		}
		return text;
	}

	public static void RequireText(string value, string paramName)
	{
		if (!HasText(value))
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 9), paramName);
		}
	}

	public static void RequireNotNull(object value, string paramName)
	{
		if (value == null)
		{
			throw new ArgumentNullException(paramName);
		}
	}

	public static void RequireInRange(int value, int minimum, int maximum, string paramName)
	{
		if (value < minimum || value > maximum)
		{
			throw new ArgumentOutOfRangeException(paramName, string.Format(LanvoDex.Actions.PdfNamedAction.b("", 1), minimum, maximum));
		}
	}

	public static void RequirePositive(int value, string paramName)
	{
		if (value <= 0)
		{
			throw new ArgumentOutOfRangeException(paramName, LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
	}

	public static bool ContainsInt(int[] values, int value)
	{
		foreach (int item in values)
		{
			if (value == item)
			{
				return true;
			}
		}
		return false;
	}

	internal static bool AreEqual(string first, string second)
	{
		return EqualsOrStartsWith(first, second, false);
	}

	/// <summary>
	/// Reference-equal strings, including two nulls, match at once; a single null never matches. In
	/// prefix mode text must be at least as long as other, and only the first other.Length chars
	/// are compared.
	/// </summary>
	private static bool EqualsOrStartsWith(string text, string other, bool prefixOnly)
	{
		if (object.ReferenceEquals(text, other))
		{
			return true;
		}
		if (text == null || other == null)
		{
			return false;
		}
		int textLength = text.Length;
		int otherLength = other.Length;
		if (prefixOnly)
		{
			if (textLength < otherLength)
			{
				return false;
			}
		}
		else if (textLength != otherLength)
		{
			return false;
		}
		return CompareIgnoreCase(text, other, otherLength) == 0;
	}

	/// <summary>
	/// Returns 0 when the first count chars match ignoring case, otherwise the difference of the
	/// first differing pair; callers must ensure both strings have at least count chars.
	/// </summary>
	private static int CompareIgnoreCase(string first, string second, int count)
	{
		for (int i = 0; i < count; i++)
		{
			int left = first[i];
			int right = second[i];
			if (left == right)
			{
				continue;
			}
			// If either char is outside ASCII, they are compared after upper-casing and then after
			// lower-casing through CharUtil.
			if ((left | right) > 127)
			{
				left = CharUtil.ToUpperChar((char)left);
				right = CharUtil.ToUpperChar((char)right);
				if (left == right)
				{
					continue;
				}
				left = CharUtil.ToLowerChar((char)left);
				right = CharUtil.ToLowerChar((char)right);
				if (left == right)
				{
					continue;
				}
				return left - right;
			}
			// For ASCII, flipping bit 32 turns a-z into A-Z: 'a' (97) ^ 32 = 65, 'A'. Other ASCII
			// chars are compared unchanged.
			if (left >= 97 && left <= 122)
			{
				left ^= 32;
			}
			if (right >= 97 && right <= 122)
			{
				right ^= 32;
			}
			if (left != right)
			{
				return left - right;
			}
		}
		return 0;
	}

	/// <summary>
	/// Out-of-range input is replaced by the given belowValue or aboveValue rather than by the
	/// bounds themselves, unless throwing is requested. NaN fails both comparisons and is returned
	/// unchanged.
	/// </summary>
	public static double ClampToRange(double value, double minimum, double belowValue, double maximum, double aboveValue, bool throwIfOutOfRange, string paramName)
	{
		if (value < minimum)
		{
			if (throwIfOutOfRange)
			{
				throw new ArgumentOutOfRangeException(paramName);
			}
			return belowValue;
		}
		if (value > maximum)
		{
			if (throwIfOutOfRange)
			{
				throw new ArgumentOutOfRangeException(paramName);
			}
			return aboveValue;
		}
		return value;
	}

	public static int TruncateToInt(double value)
	{
		// The cast to long truncates toward zero: 3.9 gives 3 and -3.9 gives -3.
		long truncated = (long)value;
		return (int)truncated;
	}

	public static bool IsAscii(string text)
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

	public static bool ContainsText(string text, string value, bool ignoreCase)
	{
		// Null or empty text is always false. When ignoring case, both strings are upper-cased
		// with the current culture before the search.
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		if (ignoreCase)
		{
			text = text.ToUpper();
			value = value.ToUpper();
		}
		return text.IndexOf(value) >= 0;
	}

	/// <summary>
	/// Returns true only when every char is a space, which includes the empty string.
	/// </summary>
	public static bool HasNoSpaces(string text)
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

	public static bool IsWhiteSpaceOnly(string text)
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
	/// Returns true as soon as any char is white space, and false for the empty string.
	/// </summary>
	public static bool HasNonWhiteSpace(string text)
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
	/// Only tab (9), line feed (10), carriage return (13) and space (32) count.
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

	public static int HexDigitValue(char c)
	{
		// Chars above '9' are mapped through AlphabetIndex plus 10, so 'A' or 'a' gives 10 and 'F'
		// gives 15. 'G' gives 16 and is rejected here. Chars such as ':' already throw inside
		// AlphabetIndex.
		int value = (c > '9') ? (AlphabetIndex(c) + 10) : (c - 48);
		if (value < 0 || value > 15)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		return value;
	}

	public static int AlphabetIndex(char c)
	{
		// Chars up to 'Z' are measured from 'A' and all others from 'a'; anything landing outside
		// 0..25, such as '[' giving -6, throws.
		int value = c - ((c <= 'Z') ? 65 : 97);
		if (value < 0 || value > 25)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		return value;
	}

	public static bool IsAsciiLetter(int code)
	{
		if (code >= 97 && code <= 122)
		{
			return true;
		}
		if (code < 65)
		{
			return false;
		}
		return code <= 90;
	}

	public static bool IsAsciiAlphanumeric(int code)
	{
		if (!IsAsciiLetter(code))
		{
			return IsAsciiDigit(code);
		}
		return true;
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
		if (c < 'a')
		{
			return false;
		}
		return c <= 'f';
	}

	public static bool IsDigitsOnly(string text)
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

	public static bool IsHexString(string text)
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
	/// Produces two uppercase hex digits per byte. With reverse, it starts at the last byte of the
	/// range and walks backwards: {0x12, 0xAB} gives "AB12" instead of "12AB". A count of 0 returns
	/// an empty string.
	/// </summary>
	public static string BytesToHex(byte[] data, int offset, int count, bool reverse)
	{
		StringBuilder builder = new StringBuilder(count * 2);
		int step = reverse ? (-1) : 1;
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

	public static char[] ByteToHexChars(byte value)
	{
		return new char[2]
		{
			HexChars[(value >> 4) & 0xF],
			HexChars[value & 0xF]
		};
	}

	public static string BytesToHexString(byte[] data)
	{
		return BytesToHex(data, 0, data.Length, false);
	}

	public static bool IsSameText(string first, string second)
	{
		return StringHelper.EqualsIgnoreCase(first, second);
	}

	/// <summary>
	/// When rotated, each width is compared with the other's height; the tolerance is inclusive.
	/// </summary>
	public static bool SizesApproximatelyEqual(SizeF first, SizeF second, bool rotated, double tolerance)
	{
		if (rotated)
		{
			return Math.Abs(first.Width - second.Height) <= tolerance && Math.Abs(first.Height - second.Width) <= tolerance;
		}
		return Math.Abs(first.Width - second.Width) <= tolerance && Math.Abs(first.Height - second.Height) <= tolerance;
	}

	/// <summary>
	/// Index 0 holds the least significant bit: 5 gives true, false, true, then false for the rest.
	/// </summary>
	public static bool[] ToBoolArray(byte value)
	{
		bool[] bits = new bool[8];
		for (int i = 0; i < bits.Length; i++)
		{
			bits[i] = (value & (1 << i)) != 0;
		}
		return bits;
	}

	/// <summary>
	/// Guid.ToByteArray stores the first three groups little-endian. Reversing those 4-, 2- and
	/// 2-byte runs yields the bytes in the order of the Guid's text form.
	/// </summary>
	public static byte[] GuidToBytes(Guid guid)
	{
		byte[] bytes = guid.ToByteArray();
		Array.Reverse(bytes, 0, 4);
		Array.Reverse(bytes, 4, 2);
		Array.Reverse(bytes, 6, 2);
		return bytes;
	}

	/// <summary>
	/// Picks ';' when the decimal separator is ',', so list items do not clash with decimal
	/// numbers. The shared arrays are returned directly, so callers must not modify them.
	/// </summary>
	public static char[] GetListSeparators()
	{
		char decimalSeparator = InvariantConvert.GetDecimalSeparator();
		if (decimalSeparator == ',')
		{
			return SemicolonSeparators;
		}
		return CommaSeparators;
	}

	public static bool CanRead(BinaryReader reader, int count)
	{
		// True when at least count bytes remain after the current position; the base stream must
		// report Length and Position.
		return count <= reader.BaseStream.Length - reader.BaseStream.Position;
	}

	public static PointF AddSize(PointF point, SizeF size)
	{
		return new PointF(point.X + size.Width, point.Y + size.Height);
	}

	public static bool IsAsciiDigit(int code)
	{
		if (code >= 48)
		{
			return code <= 57;
		}
		return false;
	}

	public static StringCollection GetFilesInFolder(string folder, bool recursive)
	{
		StringCollection files = new StringCollection();
		if (recursive)
		{
			AddFilesRecursive(files, folder);
		}
		else
		{
			files.AddRange(Directory.GetFiles(folder));
		}
		return files;
	}

	/// <summary>
	/// Depth-first: each folder's own files are added before those of its subfolders.
	/// </summary>
	private static void AddFilesRecursive(StringCollection files, string folder)
	{
		files.AddRange(Directory.GetFiles(folder));
		string[] directories = Directory.GetDirectories(folder);
		foreach (string directory in directories)
		{
			AddFilesRecursive(files, directory);
		}
	}

	public static void SwallowException(Exception exception)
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
	/// Keeps everything up to and including the last digit, dropping any trailing non-digits:
	/// "ab12cd" gives "ab12". Text without digits is returned unchanged.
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
	/// Returns null for null or empty text and for strings the Uri constructor rejects with
	/// UriFormatException, including relative references; other exceptions still propagate.
	/// </summary>
	public static Uri TryCreateUri(string text)
	{
		if (!HasText(text))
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

	public static void CloseStream(MemoryStream stream)
	{
		stream.Dispose();
	}

	/// <summary>
	/// Reverses UTF-16 code units one by one, not whole code points.
	/// </summary>
	public static string ReverseString(string text)
	{
		char[] chars = text.ToCharArray();
		Array.Reverse(chars);
		return new string(chars);
	}

	public static string EncodeChars(string text)
	{
		StringBuilder builder = new StringBuilder();
		// Output ends at the first code point equal to 0. Each code point before it is converted
		// by CodePointConverter.ConvertFromUtf32 and appended.
		foreach (int code in new CodePointEnumerator(text))
		{
			if (code == 0)
			{
				break;
			}
			builder.Append(CodePointConverter.ConvertFromUtf32(code));
		}
		return builder.ToString();
	}

	internal static string GetDefaultString()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 2);
	}
}
