/*
 * Static helpers for the converter: integer rounding and stream alignment, conversion between
 * DateTime and tick counts offset from a fixed epoch, argument checks that throw standard
 * exceptions, string scanning, hex encoding, and small size and bit helpers. The only state is the
 * HexDigits table that the static constructor fills and ToHexRange reads. Several helpers build on
 * one another: ValidateIdentifier calls RequireNonEmpty, which calls HasText, and
 * AlignStreamPosition calls CeilingMultiple, which calls CeilingDivide.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class GeneralUtils
{
	/// <summary>
	/// Tick offset added in ToDateTime and removed in ToEpochTicks, so stored counts start at this
	/// point rather than at DateTime.MinValue.
	/// </summary>
	private const long EpochTicks = 504911232000000000L;

	/// <summary>
	/// Uppercase digits indexed by nibble value, so ToHexRange output is uppercase.
	/// </summary>
	private static readonly char[] HexDigits;

	private GeneralUtils()
	{
	}

	public static int CeilingDivide(long value, int divisor)
	{
		// For a positive value and divisor, truncating division plus one when there is a remainder
		// rounds up: 10 / 4 gives 2 with remainder 2, so 3. The long result is then cast to int.
		long num = value / divisor;
		if (value % divisor != 0L)
		{
			num++;
		}
		return (int)num;
	}

	public static int CeilingMultiple(long value, int multiple)
	{
		return CeilingDivide(value, multiple) * multiple;
	}

	public static void AlignStreamPosition(Stream stream, int alignment)
	{
		// Position 10 with alignment 8 rounds up to 16. The length is extended first, so the new
		// position never lies past the end of the stream.
		int pos = CeilingMultiple(stream.Position, alignment);
		if (stream.Length < pos)
		{
			stream.SetLength(pos);
		}
		stream.Position = pos;
	}

	public static void CopyStream(Stream source, Stream destination)
	{
		if (source == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 13));
		}
		if (destination == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 13));
		}
		byte[] buffer = new byte[4096];
		int num;
		// Copies in 4096-byte chunks until Read returns 0; neither stream is rewound or closed.
		while ((num = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			destination.Write(buffer, 0, num);
		}
	}

	public static DateTime ToDateTime(long ticks, string paramName)
	{
		// Negative counts are rejected, so no result falls before the epoch.
		if (ticks < 0)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		long totalTicks = ticks + EpochTicks;
		return new DateTime(totalTicks);
	}

	public static long ToEpochTicks(DateTime date, string paramName)
	{
		// A date before the epoch would give a negative count, so it is rejected, mirroring
		// ToDateTime.
		long num = date.Ticks - EpochTicks;
		if (num < 0)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		return num;
	}

	public static string DescribeFields(object obj, string title)
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendFormat(CellsColor.b("", 16), title);
		Type type = obj.GetType();
		FieldInfo[] fields = type.GetFields();
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo fieldInfo = fields[i];
			builder.AppendFormat(CellsColor.b("", 16), fieldInfo.Name, fieldInfo.GetValue(obj), fieldInfo.GetValue(obj));
		}
		builder.AppendFormat(CellsColor.b("", 16), title);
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

	public static void RequireNonEmpty(string text, string paramName)
	{
		if (!HasText(text))
		{
			throw new ArgumentException(CellsColor.b("", 2), paramName);
		}
	}

	public static void RequireNotNull(object value, string paramName)
	{
		if (value == null)
		{
			throw new ArgumentNullException(paramName);
		}
	}

	public static void RequireInRange(int value, int min, int max, string paramName)
	{
		if (value < min || value > max)
		{
			throw new ArgumentOutOfRangeException(paramName, string.Format(CellsColor.b("", 0), min, max));
		}
	}

	public static void RequirePositive(int value, string paramName)
	{
		if (value <= 0)
		{
			throw new ArgumentOutOfRangeException(paramName, CellsColor.b("", 12));
		}
	}

	public static void RequireNonNegative(int value, string paramName)
	{
		if (value < 0)
		{
			throw new ArgumentOutOfRangeException(paramName, CellsColor.b("", 6));
		}
	}

	public static void ValidateIdentifier(string name, string paramName)
	{
		RequireNonEmpty(name, paramName);
		char c = name[0];
		if (!char.IsLetter(c))
		{
			throw new ArgumentException(CellsColor.b("", 14), paramName);
		}
		for (int i = 1; i < name.Length; i++)
		{
			c = name[i];
			// After the leading letter, only letters, digits and underscores are accepted, so a1_b
			// passes while 1ab and a-b throw.
			if (!char.IsLetterOrDigit(c) && '_' != c)
			{
				throw new ArgumentException(CellsColor.b("", 14), paramName);
			}
		}
	}

	public static bool ContainsText(string text, string value, bool ignoreCase)
	{
		// When ignoreCase is set, both strings are upper-cased before the search. An empty value
		// is found at index 0, so the result is true.
		if (ignoreCase)
		{
			text = text.ToUpper();
			value = value.ToUpper();
		}
		return text.IndexOf(value) >= 0;
	}

	public static bool IsBlank(string text)
	{
		int length = text.Length;
		for (int i = 0; i < length; i++)
		{
			// Only the space character counts as blank, so a tab makes the string non-blank. An
			// empty string returns true.
			if (text[i] != ' ')
			{
				return false;
			}
		}
		return true;
	}

	public static bool HasNonSpaceFrom(string text, int start)
	{
		return ScanFrom(text, start, true);
	}

	public static bool ContainsWhitespace(string text)
	{
		return ContainsWhitespaceFrom(text, 0);
	}

	public static bool ContainsWhitespaceFrom(string text, int start)
	{
		return ScanFrom(text, start, false);
	}

	private static bool ScanFrom(string text, int start, bool findNonWhitespace)
	{
		for (int i = start; i < text.Length; i++)
		{
			// The XOR flips the test: with findNonWhitespace true it stops at the first
			// non-whitespace character, and with false at the first whitespace one. A start at or
			// past the end returns false.
			if (findNonWhitespace ^ char.IsWhiteSpace(text[i]))
			{
				return true;
			}
		}
		return false;
	}

	public static string[] WithoutBlanks(string[] items)
	{
		int count = 0;
		for (int i = 0; i < items.Length; i++)
		{
			if (HasText(items[i]))
			{
				// Moves the non-empty entries to the front of the caller's array in place, so
				// items is changed. The copy below keeps only the first count entries.
				items[count++] = items[i];
			}
		}
		string[] array = new string[count];
		for (int j = 0; j < array.Length; j++)
		{
			array[j] = items[j];
		}
		return array;
	}

	public static int HexDigitValue(char c)
	{
		// Subtracts the start of the matching range: '7' gives 7 and 'C' or 'c' gives 12. It
		// expects a character that IsHexDigit accepts.
		if (c <= '9')
		{
			return c - 48;
		}
		if (c <= 'F')
		{
			return c - 65 + 10;
		}
		return c - 97 + 10;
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

	public static string ToHexRange(byte[] data, int offset, int count, bool reverse)
	{
		char[] array = new char[count * 2];
		int num = 0;
		if (reverse)
		{
			// In reverse the bytes are read from last to first, but each byte still writes its
			// high nibble first, so {0x12, 0xAB} gives AB12.
			for (int i = offset + count - 1; i >= offset; i--)
			{
				int num2 = data[i];
				array[num++] = HexDigits[15 & (num2 >> 4)];
				array[num++] = HexDigits[15 & num2];
			}
		}
		else
		{
			for (int i = offset; i < offset + count; i++)
			{
				int num2 = data[i];
				array[num++] = HexDigits[15 & (num2 >> 4)];
				array[num++] = HexDigits[15 & num2];
			}
		}
		return new string(array);
	}

	public static string ToHexString(byte[] data)
	{
		return ToHexRange(data, 0, data.Length, false);
	}

	public static bool SizesAlmostEqual(SizeF first, SizeF second, double tolerance)
	{
		if (Math.Abs(first.Width - second.Width) <= tolerance && Math.Abs(first.Height - second.Height) <= tolerance)
		{
			return true;
		}
		// A size also matches the other size turned a quarter: 10x20 and 20x10 are equal with zero
		// tolerance.
		return Math.Abs(first.Width - second.Height) <= tolerance && Math.Abs(first.Height - second.Width) <= tolerance;
	}

	public static bool[] ToBitFlags(byte value)
	{
		bool[] array = new bool[8];
		for (int i = 0; i < array.Length; i++)
		{
			// Index 0 holds the least significant bit, so 0x05 gives true, false, true, then five
			// false.
			array[i] = (value & (1 << i)) != 0;
		}
		return array;
	}

	public static string NormalizePathSeparators(string path)
	{
		// Only backslashes are replaced with the platform separator; forward slashes stay as they
		// are.
		return path.Replace('\\', Path.DirectorySeparatorChar);
	}

	static GeneralUtils()
	{
		HexDigits = new char[16]
		{
			'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
			'A', 'B', 'C', 'D', 'E', 'F'
		};
	}
}
