/*
 * Static helpers for low-level binary output: byte-order reversal, little-endian writes to buffers
 * and streams, bit counting and masking, rounding values up to an alignment, and byte-by-byte
 * stream and file comparison and copying. It also converts between DateTime and tick counts
 * shifted by a fixed offset, and offers argument checks, clamping, culture-specific date parsing,
 * number formatting and character tests. The methods keep no state. Some wrap others:
 * AlignStreamPosition goes through RoundUpToMultiple to CeilingDivide, FileContentsEqual ends in
 * StreamsEqual, CopyFileToStream in CopyStream, and ToFixed16Dot16 in RoundToInt32.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class ByteUtil
{
	/// <summary>
	/// Shift applied by TicksToDateTime and DateTimeToTicks, so the two are inverses for any
	/// non-negative shifted count.
	/// </summary>
	private const long TicksOffset = 504911232000000000L;

	/// <summary>
	/// Private constructor keeps the class from being instantiated; every member is static.
	/// </summary>
	private ByteUtil()
	{
	}

	/// <summary>
	/// Index 0 holds the least significant bit; for 5 (binary 101) the array starts true, false,
	/// true and the rest are false.
	/// </summary>
	public static bool[] ByteToBits(byte value)
	{
		bool[] array = new bool[8];
		for (int num = 0; num < array.Length; num++)
		{
			array[num] = (value & (1 << num)) != 0;
		}
		return array;
	}

	public static int ReverseInt32Bytes(int value)
	{
		return (int)ReverseUInt32Bytes((uint)value);
	}

	/// <summary>
	/// Masks each byte and shifts it to the mirrored position, so 0x11223344 becomes 0x44332211;
	/// the signed overload casts through uint so the sign bit moves like any other bit.
	/// </summary>
	public static uint ReverseUInt32Bytes(uint value)
	{
		return ((value & 0xFF) << 24) | ((value & 0xFF00) << 8) | ((value & 0xFF0000) >> 8) | ((value & 0xFF000000u) >> 24);
	}

	public static short ReverseInt16Bytes(short value)
	{
		return (short)ReverseUInt16Bytes((ushort)value);
	}

	/// <summary>
	/// Swaps the two bytes, so 0x1234 becomes 0x3412.
	/// </summary>
	public static ushort ReverseUInt16Bytes(ushort value)
	{
		return (ushort)(((value & 0xFF) << 8) | ((value & 0xFF00) >> 8));
	}

	/// <summary>
	/// Writes the lowest byte first by truncating and then shifting right by 8, so 0x01020304 lands
	/// as 04 03 02 01; the buffer needs four bytes of room from offset.
	/// </summary>
	public static void WriteInt32LittleEndian(int value, byte[] buffer, int offset)
	{
		for (int num = 0; num < 4; num++)
		{
			buffer[offset + num] = (byte)value;
			value >>= 8;
		}
	}

	public static void WriteUInt32LittleEndian(uint value, Stream stream)
	{
		for (int num = 0; num < 4; num++)
		{
			stream.WriteByte((byte)value);
			value >>= 8;
		}
	}

	/// <summary>
	/// Each char is cut to its low 8 bits, so only characters up to U+00FF keep their value; the
	/// buffer needs text.Length bytes from offset.
	/// </summary>
	public static void CopyStringToBytes(string text, byte[] buffer, int offset)
	{
		int num = 0;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			buffer[offset + num] = (byte)c;
			num++;
		}
	}

	public static void WriteStringToStream(string text, Stream stream)
	{
		for (int num = 0; num < text.Length; num++)
		{
			char c = text[num];
			stream.WriteByte((byte)c);
		}
	}

	/// <summary>
	/// With set true the mask bits are ORed in, otherwise cleared; value 0b1010 with mask 0b0011
	/// gives 0b1011 or 0b1000.
	/// </summary>
	public static int CombineBits(int value, int mask, bool set)
	{
		if (set)
		{
			return value | mask;
		}
		return value & ~mask;
	}

	/// <summary>
	/// Each step adds neighbouring fields of 1, 2, 4, 8 and then 16 bits into fields twice as wide,
	/// so the last step leaves the total; 0xF0 becomes 0xA0, then 0x40, then 4.
	/// </summary>
	public static int CountSetBits(uint value)
	{
		value = (value & 0x55555555) + ((value >> 1) & 0x55555555);
		value = (value & 0x33333333) + ((value >> 2) & 0x33333333);
		value = (value & 0xF0F0F0F) + ((value >> 4) & 0xF0F0F0F);
		value = (value & 0xFF00FF) + ((value >> 8) & 0xFF00FF);
		value = (value & 0xFFFF) + ((value >> 16) & 0xFFFF);
		return (int)value;
	}

	public static bool IsOdd(long value)
	{
		return (value & 1) != 0;
	}

	/// <summary>
	/// Truncating division plus one when a remainder is left: 10 by 4 gives 2 remainder 2, so 3,
	/// while 8 by 4 stays 2; a zero divisor throws DivideByZeroException.
	/// </summary>
	public static int CeilingDivide(long value, int divisor)
	{
		long num = value / divisor;
		if (value % divisor != 0L)
		{
			num++;
		}
		return (int)num;
	}

	/// <summary>
	/// 10 with multiple 8 gives CeilingDivide 2, so 16; values already on a multiple come back
	/// unchanged.
	/// </summary>
	public static int RoundUpToMultiple(long value, int multiple)
	{
		return CeilingDivide(value, multiple) * multiple;
	}

	/// <summary>
	/// The stream is grown before the position moves so the new position never lies past the end;
	/// position 10 with alignment 8 leaves length at least 16 and position 16.
	/// </summary>
	public static void AlignStreamPosition(Stream stream, int alignment)
	{
		int num = RoundUpToMultiple(stream.Position, alignment);
		if (stream.Length < num)
		{
			stream.SetLength(num);
		}
		stream.Position = num;
	}

	/// <summary>
	/// A missing first file throws with a message formatted around its path, while a missing second
	/// file just yields false; both files are opened read-only and disposed after the comparison.
	/// </summary>
	public static bool FileContentsEqual(string firstPath, string secondPath)
	{
		if (!File.Exists(firstPath))
		{
			throw new Exception(string.Format(RecordTableEnumerator.b("", 4), firstPath));
		}
		if (!File.Exists(secondPath))
		{
			return false;
		}
		using (FileStream first = new FileStream(firstPath, FileMode.Open, FileAccess.Read))
		{
			using (FileStream second = new FileStream(secondPath, FileMode.Open, FileAccess.Read))
			{
				return StreamsEqual(first, second);
			}
		}
	}

	/// <summary>
	/// Lengths are compared in full, but the byte loop reads from each stream's current position
	/// until the first stream ends, so both should sit at the start for a whole-content comparison;
	/// it stops at the first differing byte.
	/// </summary>
	public static bool StreamsEqual(Stream first, Stream second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}
		while (first.Position < first.Length)
		{
			if (first.ReadByte() != second.ReadByte())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Copies in 4096-byte chunks until Read returns 0, writing only the count actually read;
	/// neither stream is closed or rewound.
	/// </summary>
	public static void CopyStream(Stream streamFrom, Stream streamTo)
	{
		if (streamFrom == null)
		{
			throw new ArgumentNullException("streamFrom");
		}
		if (streamTo == null)
		{
			throw new ArgumentNullException("streamTo");
		}
		byte[] array = new byte[4096];
		int num;
		while ((num = streamFrom.Read(array, 0, array.Length)) != 0)
		{
			streamTo.Write(array, 0, num);
		}
	}

	/// <summary>
	/// Only the source file is opened and disposed here; the destination stream stays open.
	/// </summary>
	public static void CopyFileToStream(string path, Stream stream)
	{
		using (Stream source = File.OpenRead(path))
		{
			CopyStream(source, stream);
		}
	}

	/// <summary>
	/// Negative counts are rejected before the shift, so the result never precedes the offset
	/// itself.
	/// </summary>
	public static DateTime TicksToDateTime(long ticks)
	{
		if (ticks < 0)
		{
			throw new ArgumentOutOfRangeException("argName");
		}
		long num = ticks + TicksOffset;
		return new DateTime(num);
	}

	/// <summary>
	/// Dates earlier than the offset would give a negative count and are rejected.
	/// </summary>
	public static long DateTimeToTicks(DateTime date)
	{
		long num = date.Ticks - TicksOffset;
		if (num < 0)
		{
			throw new ArgumentOutOfRangeException("argName");
		}
		return num;
	}

	/// <summary>
	/// Both null and the empty string yield false.
	/// </summary>
	public static bool IsNotNullOrEmpty(string value)
	{
		if (value != null)
		{
			return value != string.Empty;
		}
		return false;
	}

	public static void ThrowIfNull(string value, string paramName)
	{
		if (value == null)
		{
			throw new ArgumentNullException(paramName);
		}
	}

	/// <summary>
	/// Rejects null and empty alike with an ArgumentException carrying paramName.
	/// </summary>
	public static void ThrowIfNullOrEmpty(string value, string paramName)
	{
		string message = string.Empty;
		if (!IsNotNullOrEmpty(value))
		{
			throw new ArgumentException(message, paramName);
		}
	}

	/// <summary>
	/// An out-of-range value either throws or is pinned to the nearer bound; with min 0 and max 1,
	/// 1.5 becomes 1 when throwOnError is false, and NaN fails both tests and comes back unchanged.
	/// </summary>
	public static double Clamp(double value, double min, double max, bool throwOnError)
	{
		if (value < min)
		{
			if (throwOnError)
			{
				throw new ArgumentOutOfRangeException("value");
			}
			return min;
		}
		if (value > max)
		{
			if (throwOnError)
			{
				throw new ArgumentOutOfRangeException("value");
			}
			return max;
		}
		return value;
	}

	public static bool TryParseInvariantDate(string text, out DateTime date)
	{
		return TryParseDate(text, CultureInfo.InvariantCulture, out date);
	}

	public static bool TryParseCurrentCultureDate(string text, out DateTime date)
	{
		return TryParseDate(text, CultureInfo.CurrentCulture, out date);
	}

	/// <summary>
	/// Any parse exception, including one from null text, is caught; date is then DateTime.MinValue
	/// and the result false.
	/// </summary>
	public static bool TryParseDate(string text, CultureInfo culture, out DateTime date)
	{
		bool result;
		try
		{
			date = DateTime.Parse(text, culture);
			result = true;
		}
		catch (Exception)
		{
			date = DateTime.MinValue;
			result = false;
		}
		return result;
	}

	public static string DoubleToInvariantString(double value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// The invariant culture keeps the output independent of the current culture's separators.
	/// </summary>
	public static string DoubleToFixedString(double value)
	{
		return value.ToString(RecordTableEnumerator.b("ﺇﺉﺋﺍ＄///", 18), CultureInfo.InvariantCulture);
	}

	public static string FloatToFixedString(float value)
	{
		return value.ToString(RecordTableEnumerator.b("＄/", 1), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Math.Round rounds midpoints to even by default, so 2.5 gives 2 and 3.5 gives 4 before the
	/// cast.
	/// </summary>
	public static int RoundToInt32(double value)
	{
		return (int)Math.Round(value);
	}

	/// <summary>
	/// Scales into 16.16 fixed point, so 1.5 becomes 98304 (0x18000).
	/// </summary>
	public static int ToFixed16Dot16(double value)
	{
		return RoundToInt32(value * 65536.0);
	}

	/// <summary>
	/// True only for U+0080 through U+00FF.
	/// </summary>
	public static bool IsLatin1Extended(char c)
	{
		if (c > '\u007f')
		{
			return c < 'Ā';
		}
		return false;
	}

	/// <summary>
	/// Assumes c passes IsHexDigit: '0'-'9' count from '0', 'A'-'F' and 'a'-'f' from 10, so 'B'
	/// gives 11 and 'f' gives 15.
	/// </summary>
	public static int HexDigitValue(char c)
	{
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
		if (c >= 'a' && c <= 'f')
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// string.Compare with ignoreCase uses the current culture, and two nulls compare equal.
	/// </summary>
	public static bool EqualsIgnoreCase(string first, string second)
	{
		return string.Compare(first, second, ignoreCase: true) == 0;
	}

	/// <summary>
	/// The second test accepts width and height swapped, so 10×20 and 20×10 match even at tolerance
	/// 0.
	/// </summary>
	public static bool SizesApproxEqual(SizeF first, SizeF second, double tolerance)
	{
		if (Math.Abs(first.Width - second.Width) <= tolerance && Math.Abs(first.Height - second.Height) <= tolerance)
		{
			return true;
		}
		if (Math.Abs(first.Width - second.Height) <= tolerance && Math.Abs(first.Height - second.Width) <= tolerance)
		{
			return true;
		}
		return false;
	}
}
