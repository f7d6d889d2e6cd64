using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using LanvoDex.Actions;

internal class CommonHelpers
{
	internal const int ModeZero = 0;
	internal const int ModeOne = 1;
	internal const int ModeTwo = 2;
	internal const int ModeThree = 3;
	internal const int ModeFour = 4;

	public static readonly string DefaultText;

	private static readonly char[] SemicolonSeparators;
	private static readonly char[] CommaSeparators;
	private static readonly char[] HexDigits;

	// can't create instance
	private CommonHelpers()
	{
	}

	static CommonHelpers()
	{
		DefaultText = PdfNamedAction.ResolveString("", 9);
		SemicolonSeparators = new char[] { ';' };
		CommaSeparators = new char[] { ',' };
		HexDigits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
	}

	/// <summary>
	/// Writes 4 integer bytes to the buffer.
	/// </summary>
	/// <param name="value">Integer to write.</param>
	/// <param name="bytes">Buffer.</param>
	/// <param name="offset">Starting position in the buffer.</param>
	public static void WriteInt32ToBuffer(int value, byte[] bytes, int offset)
	{
		for (int i = 0; i < 4; i++)
		{
			bytes[offset + i] = (byte)value;
			value >>= 8;
		}
	}

	/// <summary>
	/// Writes 4 unsigned integer bytes to the stream.
	/// </summary>
	/// <param name="value">Uint to write.</param>
	/// <param name="stream">The stream.</param>
	public static void WriteUInt32(uint value, Stream stream)
	{
		for (int i = 0; i < 4; i++)
		{
			stream.WriteByte((byte)value);
			value >>= 8;
		}
	}

	/// <summary>
	/// Converts string to 8-bit ANSI bytes.
	/// </summary>
	/// <param name="value">String to write.</param>
	/// <param name="stream">The stream.</param>
	public static void WriteAsciiString(string value, Stream stream)
	{
		string str = value;
		for (int i = 0; i < str.Length; i++)
		{
			char ch = str[i];
			stream.WriteByte((byte)ch);
		}
	}

	/// <summary>
	/// Tests if the number is odd.
	/// </summary>
	/// <param name="value">Integer to check.</param>
	/// <returns>True if the number is odd.</returns>
	public static bool IsOdd(long value)
	{
		return (value & 0x1) != 0;
	}

	public static int DivideRoundingUp(long value, int boundary)
	{
		long result = value / boundary;
		if (value % boundary != 0)
		{
			result++;
		}
		return (int)result;
	}

	/// <summary>
	/// Calculates the value of the given integer aligned to the specified boundary.
	/// </summary>
	/// <param name="value">The integer.</param>
	/// <param name="boundary">The boundary.</param>
	/// <returns>Aligned value.</returns>
	public static int RoundUpToMultiple(long value, int boundary)
	{
		return DivideRoundingUp(value, boundary) * boundary;
	}

	/// <summary>
	/// Moves the stream position to the next multiple of the specified length, extending the stream if needed.
	/// </summary>
	/// <param name="stream">Stream</param>
	/// <param name="length">Length</param>
	public static void SeekOrExtendStream(Stream stream, int length)
	{
		int seek = RoundUpToMultiple(stream.Position, length);

		if (stream.Length < seek)
		{
			stream.SetLength(seek);
		}
		stream.Position = seek;
	}

	/// <summary>
	/// Reads data.
	/// </summary>
	/// <param name="stream">The stream.</param>
	/// <param name="length">The length.</param>
	/// <returns>Read data.</returns>
	public static byte[] PeekBytes(Stream stream, int length)
	{
		long oldPos = stream.Position;
		byte[] retVal = new byte[length];
		stream.Read(retVal, 0, retVal.Length);
		stream.Position = oldPos;

		return retVal;
	}

	/// <summary>
	/// Copies all data from one stream to another.
	/// </summary>
	/// <param name="source">Source stream.</param>
	/// <param name="target">Target stream.</param>
	public static void CopyStream(Stream source, Stream target)
	{
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.ResolveString("", 14));
		}

		if (target == null)
		{
			throw new ArgumentNullException(PdfNamedAction.ResolveString("", 14));
		}

		byte[] buf = new byte[4096];
		int bytes;
		while ((bytes = source.Read(buf, 0, buf.Length)) > 0)
		{
			target.Write(buf, 0, bytes);
		}
	}

	/// <summary>
	/// Gets a MemoryStream containing the passed stream's data.
	/// </summary>
	/// <param name="stream">The stream to convert.</param>
	/// <returns>Result MemoryStream.</returns>
	/// <remarks>WARNING: Don't forget to close the resulting stream.</remarks>
	public static MemoryStream ToMemoryStream(Stream stream)
	{
		if (stream is MemoryStream)
		{
			return (MemoryStream)stream;
		}

		MemoryStream memstream = new MemoryStream((int)stream.Length);
		CopyStream(stream, memstream);
		return memstream;
	}

	public static byte[] ReadStreamToBytes(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.ResolveString("", 12));
		}

		byte[] bytes = new byte[(int)stream.Length];
		using (MemoryStream result = new MemoryStream(bytes))
		{
			stream.Position = 0;
			CopyStream(stream, result);
		}
		return bytes;
	}

	public static void CopyFileToStream(string path, Stream stream)
	{
		using (Stream fs = File.OpenRead(path))
		{
			CopyStream(fs, stream);
		}
	}

	public static byte[] ReadFileBytes(string path)
	{
		using (Stream fs = File.OpenRead(path))
		{
			return ReadStreamToBytes(fs);
		}
	}

	public static Stream OpenEmbeddedResource()
	{
		return EnvironmentHelper.OpenEmbeddedResource(PdfNamedAction.ResolveString("", 15));
	}

	public static byte[] ReadEmbeddedResourceBytes()
	{
		using (Stream stream = OpenEmbeddedResource())
		{
			return ReadStreamToBytes(stream);
		}
	}

	/// <summary>
	/// Returns debug string containing fields and values for passed object.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="name">Name.</param>
	/// <returns>Debug string.</returns>
	public static string DumpFields(object obj, string name)
	{
		StringBuilder debug = new StringBuilder();
		debug.AppendFormat(PdfNamedAction.ResolveString("", 19), name);
		Type type = obj.GetType();
		FieldInfo[] fields = type.GetFields();
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo pi = fields[i];
			debug.AppendFormat(PdfNamedAction.ResolveString("", 19), pi.Name, pi.GetValue(obj), pi.GetValue(obj));
		}
		debug.AppendFormat(PdfNamedAction.ResolveString("", 19), name);

		return debug.ToString();
	}

	public static bool IsNotEmpty(string value)
	{
		if (value != null)
		{
			return value.Length > 0;
		}
		return false;
	}

	public static string TruncateWithSuffix(string value, int length)
	{
		if (length <= 0 || !IsNotEmpty(value))
		{
			return string.Empty;
		}

		if (length >= value.Length)
		{
			return value;
		}

		string suffix = PdfNamedAction.ResolveString("", 1);
		if (length <= suffix.Length)
		{
			return value.Substring(0, length);
		}

		return value.Substring(0, length - suffix.Length) + suffix;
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
	/// Checks that the string isn't null and isn't empty and throws an exception if it isn't.
	/// </summary>
	/// <param name="value">String.</param>
	/// <param name="name">Parameter name.</param>
	public static void RequireNonEmpty(string value, string name)
	{
		if (!IsNotEmpty(value))
		{
			throw new ArgumentException(PdfNamedAction.ResolveString("", 8), name);
		}
	}

	/// <summary>
	/// Checks that the object isn't null and throws an exception if it is.
	/// </summary>
	/// <param name="value">Object.</param>
	/// <param name="name">Parameter name.</param>
	public static void RequireNotNull(object value, string name)
	{
		if (value == null)
		{
			throw new ArgumentNullException(name);
		}
	}

	/// <summary>
	/// Checks that the value lies in the specified range and throws an exception if it isn't.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Maximum.</param>
	/// <param name="name">Parameter name.</param>
	public static void RequireInRange(int value, int min, int max, string name)
	{
		if (value < min || value > max)
		{
			throw new ArgumentOutOfRangeException(name, string.Format(PdfNamedAction.ResolveString("", 17), min, max));
		}
	}

	/// <summary>
	/// Checks that the value > 0 and throws an exception if it isn't.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="name">Parameter name.</param>
	public static void RequirePositive(int value, string name)
	{
		if (value <= 0)
		{
			throw new ArgumentOutOfRangeException(name, PdfNamedAction.ResolveString("", 15));
		}
	}

	/// <summary>
	/// Checks that the value lies in the specified interval and corrects it if it doesn't.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="minFallback">Value used when the value is below the minimum.</param>
	/// <param name="max">Maximum.</param>
	/// <param name="maxFallback">Value used when the value is above the maximum.</param>
	/// <param name="throwIfOutOfRange">True to throw instead of correcting.</param>
	/// <param name="name">Parameter name.</param>
	/// <returns>Result value.</returns>
	public static double ConstrainToBounds(double value, double min, double minFallback, double max, double maxFallback, bool throwIfOutOfRange, string name)
	{
		if (value < min)
		{
			if (throwIfOutOfRange)
			{
				throw new ArgumentOutOfRangeException(name);
			}
			return minFallback;
		}

		if (value > max)
		{
			if (throwIfOutOfRange)
			{
				throw new ArgumentOutOfRangeException(name);
			}
			return maxFallback;
		}

		return value;
	}

	public static int TruncateToInt(double value)
	{
		long ptr = (long)value;
		return (int)ptr;
	}

	public static bool IsAscii(string value)
	{
		string str = value;
		for (int j = 0; j < str.Length; j++)
		{
			char ch = str[j];
			if (ch > 127)
			{
				return false;
			}
		}
		return true;
	}

	public static bool ContainsText(string input, string value, bool ignoreCase)
	{
		if (string.IsNullOrEmpty(input))
		{
			return false;
		}

		if (ignoreCase)
		{
			input = input.ToUpper();
			value = value.ToUpper();
		}

		return input.IndexOf(value) >= 0;
	}

	public static bool IsAllSpaces(string value)
	{
		string str = value;
		for (int i = 0; i < str.Length; i++)
		{
			char ch = str[i];
			if (ch != ' ')
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsAllWhitespace(string value)
	{
		string str = value;
		for (int i = 0; i < str.Length; i++)
		{
			char ch = str[i];
			if (!char.IsWhiteSpace(ch))
			{
				return false;
			}
		}
		return true;
	}

	public static bool ContainsWhitespace(string value)
	{
		string str = value;
		for (int i = 0; i < str.Length; i++)
		{
			char ch = str[i];
			if (char.IsWhiteSpace(ch))
			{
				return true;
			}
		}
		return false;
	}

	public static bool IsWhitespaceChar(int c)
	{
		switch (c)
		{
			case 9:
			case 10:
			case 13:
			case 32:
				return true;
		}

		return false;
	}

	public static int HexDigitValue(char value)
	{
		int retVal = value > '9' ? AlphabetIndex(value) + 10 : value - '0';

		if (retVal < 0 || retVal > 15)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.ResolveString("", 3));
		}

		return retVal;
	}

	public static int AlphabetIndex(char value)
	{
		int retVal = value - (value <= 'Z' ? 'A' : 'a');

		if (retVal < 0 || retVal > 25)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.ResolveString("", 13));
		}

		return retVal;
	}

	public static bool IsAsciiLetter(int c)
	{
		if (c >= 'a' && c <= 'z')
		{
			return true;
		}

		return c >= 'A' && c <= 'Z';
	}

	public static bool IsAsciiLetterOrDigit(int c)
	{
		return IsAsciiLetter(c) || IsDigitCode(c);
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

	public static bool IsAllDigits(string value)
	{
		string str = value;
		for (int i = 0; i < str.Length; i++)
		{
			if (!IsDigitCode(str[i]))
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsAllHexDigits(string value)
	{
		string str = value;
		for (int i = 0; i < str.Length; i++)
		{
			if (!IsHexDigit(str[i]))
			{
				return false;
			}
		}
		return true;
	}

	public static string FormatHex(byte[] bytes, int offset, int count, bool reverse)
	{
		StringBuilder builder = new StringBuilder(count * 2);
		int step = reverse ? -1 : 1;

		if (reverse)
		{
			offset += count - 1;
		}

		for (int i = 0; i < count; i++)
		{
			builder.Append(ToHexChars(bytes[offset]));
			offset += step;
		}

		return builder.ToString();
	}

	public static char[] ToHexChars(byte value)
	{
		return new char[] { HexDigits[value >> 4 & 15], HexDigits[value & 15] };
	}

	public static string ToHexString(byte[] bytes)
	{
		return FormatHex(bytes, 0, bytes.Length, false);
	}

	public static bool AreEqualStrings(string first, string second)
	{
		return StringUtil.EqualsIgnoreCase(first, second);
	}

	public static bool SizesApproximatelyEqual(SizeF first, SizeF second, bool swapped, double tolerance)
	{
		if (swapped)
		{
			return Math.Abs(first.Width - second.Height) <= tolerance
				&& Math.Abs(first.Height - second.Width) <= tolerance;
		}

		return Math.Abs(first.Width - second.Width) <= tolerance
			&& Math.Abs(first.Height - second.Height) <= tolerance;
	}

	public static bool[] ToBitArray(byte value)
	{
		bool[] bits = new bool[8];

		for (int i = 0; i < bits.Length; i++)
		{
			bits[i] = (value & (0x1 << i)) != 0;
		}
		return bits;
	}

	public static byte[] GuidToBytes(Guid value)
	{
		byte[] retVal = value.ToByteArray();

		Array.Reverse(retVal, 0, 4);
		Array.Reverse(retVal, 4, 2);
		Array.Reverse(retVal, 6, 2);
		return retVal;
	}

	public static char[] GetListSeparators()
	{
		switch (InvariantConvert.GetDecimalSeparator())
		{
			case ',':
				return SemicolonSeparators;
			default:
				return CommaSeparators;
		}
	}

	#region Specific Stream Read Operations

	/// <summary>
	/// Checks that the stream has enough space to read the specified number of bytes.
	/// </summary>
	/// <param name="reader">BinaryReader.</param>
	/// <param name="length">Size.</param>
	/// <returns>True if the reader has enough space.</returns>
	public static bool CanRead(BinaryReader reader, int length)
	{
		return length <= reader.BaseStream.Length - reader.BaseStream.Position;
	}

	#endregion

	#region Geometry Parsing Utils

	/// <summary>
	/// Makes right-bottom vertex of the rectangle from the specified position and size.
	/// </summary>
	/// <param name="position">Top left position.</param>
	/// <param name="size">Size.</param>
	/// <returns>Right bottom position.</returns>
	public static PointF OffsetPoint(PointF position, SizeF size)
	{
		return new PointF(position.X + size.Width, position.Y + size.Height);
	}

	#endregion

	public static bool IsDigitCode(int c)
	{
		if (c < '0')
		{
			return false;
		}

		return c <= '9';
	}

	/// <summary>
	/// Gets the files of the specified directory, optionally including all subdirectories.
	/// </summary>
	/// <param name="path">The directory.</param>
	/// <param name="recursive">True to include subdirectories.</param>
	/// <returns>The file paths.</returns>
	public static StringCollection ListFiles(string path, bool recursive)
	{
		StringCollection retVal = new StringCollection();

		if (!recursive)
		{
			retVal.AddRange(Directory.GetFiles(path));
		}
		else
		{
			CollectFiles(retVal, path);
		}

		return retVal;
	}

	private static void CollectFiles(StringCollection files, string path)
	{
		files.AddRange(Directory.GetFiles(path));
		string[] directories = Directory.GetDirectories(path);
		for (int i = 0; i < directories.Length; i++)
		{
			string dir = directories[i];
			CollectFiles(files, dir);
		}
	}

	#region Exception Helpers

	public static void IgnoreException(Exception ex)
	{
	}

	#endregion

	public static bool ContainsChar(char[] values, char value)
	{
		for (int i = 0; i < values.Length; i++)
		{
			if (value == values[i])
			{
				return true;
			}
		}
		return false;
	}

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

	public static Uri CreateUriOrNull(string value)
	{
		if (!IsNotEmpty(value))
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

	public static string ReverseString(string value)
	{
		char[] chars = value.ToCharArray();
		Array.Reverse(chars);
		return new string(chars);
	}

	public static string TransformCharacters(string value)
	{
		StringBuilder builder = new StringBuilder();

		foreach (int codePoint in new CodePointEnumerable(value))
		{
			if (codePoint == 0)
			{
				break;
			}
			builder.Append(CodePoints.FromCodePoint(codePoint));
		}

		return builder.ToString();
	}

	internal static string GetDefaultText()
	{
		return PdfNamedAction.ResolveString("", 10);
	}
}
