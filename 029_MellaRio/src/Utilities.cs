/*
 * Static helpers for stream alignment and copying, tick conversion against a fixed offset,
 * argument checks that throw, string scanning, hex formatting and small value conversions. The
 * helpers keep no state between calls. The static constructor fills the HexDigits table that
 * ToHexString reads. Several checks share HasText, and the white-space scans share
 * HasMismatchFrom.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;

internal class Utilities
{
	/// <summary>
	/// FromEpochTicks and ToEpochTicks repeat this value as a literal, so changing it here alone
	/// changes neither.
	/// </summary>
	private const long EpochOffsetTicks = 504911232000000000L;
	private static readonly char[] HexDigits;
	private Utilities()
	{
	}

	/// <summary>
	/// This rounds the quotient up whenever there is a remainder. For example, 10 / 4 gives 2 with
	/// remainder 2, which becomes 3. The result is cast to int, so callers must keep the quotient
	/// within int range.
	/// </summary>
	public static int CeilDivide(long value, int divisor)
	{
		long num = value / divisor;
		if (value % divisor != 0L)
		{
			num++;
		}
		return (int)num;
	}

	/// <summary>
	/// Rounds value up to a multiple of alignment. For example, 10 with 8 gives 16, and 16 stays
	/// 16.
	/// </summary>
	public static int AlignUp(long value, int alignment)
	{
		return CeilDivide(value, alignment) * alignment;
	}

	/// <summary>
	/// The stream must support seeking and SetLength. It is lengthened first so that the aligned
	/// position is not left past its end.
	/// </summary>
	public static void AlignStreamPosition(Stream stream, int alignment)
	{
		long a = AlignUp(stream.Position, alignment);
		if (stream.Length < a)
		{
			stream.SetLength(a);
		}
		stream.Position = a;
	}

	public static void CopyStream(Stream source, Stream destination)
	{
		if (source == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		if (destination == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		byte[] array = new byte[4096];
		// The loop copies in 4096-byte chunks from the source's current position until Read
		// returns 0. Neither stream is rewound or flushed.
		for (int num = source.Read(array, 0, array.Length); num > 0; num = source.Read(array, 0, array.Length))
		{
			destination.Write(array, 0, num);
		}
	}

	public static DateTime FromEpochTicks(long ticksSinceEpoch, string paramName)
	{
		// Negative input is rejected before the offset is added, so the result is never earlier
		// than the offset.
		if (ticksSinceEpoch < 0)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		long ticks = ticksSinceEpoch + 504911232000000000L;
		return new DateTime(ticks);
	}

	public static long ToEpochTicks(DateTime date, string paramName)
	{
		// This is the inverse of FromEpochTicks. Dates earlier than the offset throw instead of
		// returning a negative count.
		long num = date.Ticks - 504911232000000000L;
		if (num < 0)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		return num;
	}

	public static string DumpFields(object target, string title)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), title);
		Type type = target.GetType();
		// GetFields with no flags returns only public fields. Each field's value is passed twice
		// to the format.
		FieldInfo[] fields = type.GetFields();
		FieldInfo[] array = fields;
		foreach (FieldInfo fieldInfo in array)
		{
			stringBuilder.AppendFormat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), fieldInfo.Name, fieldInfo.GetValue(target), fieldInfo.GetValue(target));
		}
		stringBuilder.AppendFormat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), title);
		return stringBuilder.ToString();
	}

	public static bool HasText(string text)
	{
		if (text != null)
		{
			// Both null and "" count as having no text.
			return text.Length > 0;
		}
		return false;
	}

	public static void RequireNonEmpty(string text, string paramName)
	{
		// The local only selects the message passed to ArgumentException.
		int a = 15;
		if (!HasText(text))
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a), paramName);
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
		// Both bounds are inclusive.
		if (value < min || value > max)
		{
			throw new ArgumentOutOfRangeException(paramName, string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), min, max));
		}
	}

	public static void RequirePositive(int value, string paramName)
	{
		int a = 7;
		if (value <= 0)
		{
			throw new ArgumentOutOfRangeException(paramName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
		}
	}

	public static void RequireNonNegative(int value, string paramName)
	{
		if (value < 0)
		{
			throw new ArgumentOutOfRangeException(paramName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}
	}

	public static void RequireValidIdentifier(string identifier, string paramName)
	{
		RequireNonEmpty(identifier, paramName);
		char c = identifier[0];
		// char.IsLetter accepts any Unicode letter, not just ASCII. "_a1" passes, while "1a" fails
		// here.
		if (!char.IsLetter(c) && '_' != c)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), paramName);
		}
		for (int num = 1; num < identifier.Length; num++)
		{
			c = identifier[num];
			if (!char.IsLetterOrDigit(c) && c != '_')
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), paramName);
			}
		}
	}

	public static bool ContainsText(string text, string value, bool ignoreCase)
	{
		if (ignoreCase)
		{
			// Upper-casing both strings is how the case-insensitive match works. An empty value
			// always matches, because IndexOf returns 0 for it.
			text = text.ToUpper();
			value = value.ToUpper();
		}
		return text.IndexOf(value) >= 0;
	}

	public static bool IsAllSpaces(string text)
	{
		// An empty string returns true.
		int num = text.Length;
		for (int num2 = 0; num2 < num; num2++)
		{
			if (text[num2] != ' ')
			{
				return false;
			}
		}
		return true;
	}

	public static bool HasWhiteSpaceFrom(string text, int startIndex)
	{
		// Passing true makes this return true as soon as a character from startIndex onward is not
		// white space.
		return HasMismatchFrom(text, startIndex, true);
	}

	public static bool HasWhiteSpace(string text)
	{
		// This returns true when any character of text is white space.
		return HasNonWhiteSpaceFrom(text, 0);
	}

	public static bool HasNonWhiteSpaceFrom(string text, int startIndex)
	{
		return HasMismatchFrom(text, startIndex, false);
	}

	private static bool HasMismatchFrom(string text, int startIndex, bool whiteSpace)
	{
		for (int i = startIndex; i < text.Length; i++)
		{
			// The XOR fires on a non-white-space character when whiteSpace is true, and on a
			// white-space character when it is false. An empty range returns false.
			if (whiteSpace ^ char.IsWhiteSpace(text[i]))
			{
				return true;
			}
		}
		return false;
	}

	public static string[] RemoveEmptyEntries(string[] items)
	{
		int num = 0;
		for (int num2 = 0; num2 < items.Length; num2++)
		{
			// Kept entries are moved to the front of the caller's array, which is therefore
			// modified. {"a","","b"} leaves items as {"a","b","b"} and returns {"a","b"}.
			if (HasText(items[num2]))
			{
				items[num] = items[num2];
				num++;
			}
		}
		string[] array = new string[num];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = items[i];
		}
		return array;
	}

	public static int HexValue(char digit)
	{
		// There is no validation, so call IsHexDigit first. For example, 'c' gives 99 - 97 + 10 =
		// 12.
		if (digit <= '9')
		{
			return digit - 48;
		}
		if (digit <= 'F')
		{
			return digit - 65 + 10;
		}
		return digit - 97 + 10;
	}

	public static bool IsHexDigit(char digit)
	{
		if (digit >= '0' && digit <= '9')
		{
			return true;
		}
		if (digit >= 'A' && digit <= 'F')
		{
			return true;
		}
		// This covers the lowercase range 'a' to 'f'.
		if (digit >= 'a')
		{
			return digit <= 'f';
		}
		return false;
	}

	public static string ToHexString(byte[] bytes, int offset, int count, bool reverse)
	{
		char[] array = new char[count * 2];
		int num = 0;
		if (reverse)
		{
			// Reverse order walks the bytes from last to first. {0x12, 0x34} then gives "3412"
			// instead of "1234".
			for (int num2 = offset + count - 1; num2 >= offset; num2--)
			{
				int num3 = bytes[num2];
				// The high nibble comes first, written in uppercase from HexDigits.
				array[num++] = HexDigits[(num3 >> 4) & 0xF];
				array[num++] = HexDigits[num3 & 0xF];
			}
		}
		else
		{
			for (int i = offset; i < offset + count; i++)
			{
				int num4 = bytes[i];
				array[num++] = HexDigits[(num4 >> 4) & 0xF];
				array[num++] = HexDigits[num4 & 0xF];
			}
		}
		return new string(array);
	}

	public static string ToHexString(byte[] bytes)
	{
		return ToHexString(bytes, 0, bytes.Length, false);
	}

	public static bool SizesApproximatelyEqual(SizeF first, SizeF second, double tolerance)
	{
		if (Math.Abs(first.Width - second.Width) <= tolerance && Math.Abs(first.Height - second.Height) <= tolerance)
		{
			return true;
		}
		// This second test compares one size turned 90 degrees, so 8x11 matches 11x8.
		if (Math.Abs(first.Width - second.Height) <= tolerance && Math.Abs(first.Height - second.Width) <= tolerance)
		{
			return true;
		}
		return false;
	}

	public static bool[] ToBitArray(byte value)
	{
		bool[] array = new bool[8];
		for (int i = 0; i < array.Length; i++)
		{
			// Index 0 holds the least significant bit. 0x05 gives true, false, true, then false
			// for the rest.
			array[i] = (value & (1 << i)) != 0;
		}
		return array;
	}

	public static string NormalizePathSeparators(string path)
	{
		// Only backslashes are replaced. Where the separator is already a backslash, the path is
		// unchanged.
		return path.Replace('\\', Path.DirectorySeparatorChar);
	}

	static Utilities()
	{
		HexDigits = new char[16]
		{
			'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
			'A', 'B', 'C', 'D', 'E', 'F'
		};
	}
}
