/*
 * Turns document property values into text and wraps binary payloads in a gzip container.
 * WrapInGzip builds a record with a fixed prefix, and PrependGzipHeader passes it through the
 * spr838 call and puts the 10-byte gzHeader in front. On the way back, DecompressIfGzipped
 * recognizes that header by its first four bytes, and StripHeader then drops a 512-byte prefix.
 * The formatters are independent helpers that treat zero, null or default values specially, and
 * each picks the scale its property uses: FormatFixed16, FormatScaled or FormatPoints.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using WelriTec.Fields.Shape;
using LanvoDex.General.Paper.Drawing.Ps;

/// <summary>
/// Contains methods used to serialize different part of Document format.
/// </summary>
internal class ValueFormatter
{
	/// <summary>
	/// Divisor for FormatScaled and multiplier for ParseScaled; it equals 2^24, so 8388608 formats
	/// from 0.5.
	/// </summary>
	private const double FixedPointScale = 1.6777216e+07;

	#region GZip

	static readonly byte[] gzHeader = new byte[10] { 
        0x1f,0x8b,		// ID1 - ID2
        0x08,			// CM = deflate
        0x00,			// FLG = <none>
        0x00,0x00,0x00,0x00,		// MTIME = epoch
        0x02,			// XFL = "maximum compression algorithm"
        0x0b,			// OS = NTFS filesystem
    };


	/// <summary>
	/// Gets the compressed data with the gzip header in front.
	/// </summary>
	/// <param name="data">The data.</param>
	/// <returns></returns>
	internal static byte[] PrependGzipHeader(byte[] data)
	{
		// The header is added after the spr838 call, so the payload lands at offset 10 and the
		// first 10 bytes are always gzHeader.
		data = spr838.__n5feceb66ffc86f38d952786c(data, default(PsZipMethod));

		byte[] ret = new byte[data.Length + gzHeader.Length];
		data.CopyTo(ret, gzHeader.Length);
		gzHeader.CopyTo(ret, 0);

		return ret;
	}

	/// <summary>
	/// Decompresses the GZ data and drops the leading 512 bytes.
	/// </summary>
	/// <param name="data">The data.</param>
	/// <returns></returns>
	internal static byte[] StripHeader(byte[] data)
	{
		// The result must hold at least 512 bytes, otherwise the array length goes negative and
		// the allocation throws.
		byte[] tmp = DecompressIfGzipped(data);
		byte[] ret = new byte[tmp.Length - 512];
		Array.Copy(tmp, 512, ret, 0, ret.Length);
		return ret;
	}

	/// <summary>
	/// Parses the GZ data.
	/// </summary>
	/// <param name="buffer">The buffer.</param>
	/// <returns></returns>
	internal static byte[] DecompressIfGzipped(byte[] buffer)
	{
		if (IsGzipData(buffer))
		{
			// Skips exactly 0x0A bytes, the length of gzHeader, before handing the rest to the
			// spr838 call.
			MemoryStream ms = new MemoryStream(buffer, 0x0A, buffer.Length - 0x0A);
			byte[] decompressedBytes = spr838.__n5feceb66ffc86f38d952786c(ms, 0, default(PsZipMethod));
			return decompressedBytes;
		}
		// Input without the header comes back as the same array instance, unchanged.
		return buffer;
	}

	/// <summary>
	/// Determines whether the data starts with the gzip header
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	private static bool IsGzipData(byte[] data)
	{
		// Only ID1, ID2, CM and FLG are compared; input shorter than four bytes throws
		// IndexOutOfRangeException.
		for (int i = 0; i < 4; i++)
		{
			if (data[i] != gzHeader[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Save Byte Array
	/// </summary>
	/// <param name="bytes"></param>
	/// <returns></returns>
	internal static byte[] WrapInGzip(byte[] bytes)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);

		const string FORMAT_NAME = "word";

		// Each character of FORMAT_NAME is written as one byte, giving a four-byte tag.
		for (int i = 0; i < FORMAT_NAME.Length; i++)
		{
			writer.Write((byte)FORMAT_NAME[i]);
		}
		// The payload length goes in as a little-endian 32-bit value, as BinaryWriter always
		// writes.
		writer.Write((UInt32)bytes.Length);

		// The six values written next come from the FormatDetector result, and their byte widths
		// follow from their types.
		ImageHolder holder = FormatDetector.__n4523540f1504cd17100c4835(bytes);
		writer.Write(holder.__nb7a56873cd771f2c446d369b());
		writer.Write(holder.__neb1e33e8a81b697b75855af6());
		writer.Write(holder.__n5f9c4ab08cac7457e9111a30());
		writer.Write(holder.__n785f3ec7eb32f30b90cd0fcf());
		writer.Write(holder.__n6f4b6612125fb3a0daecd279());
		writer.Write(holder.__n35135aaa6cc23891b40cb3f3());

		writer.Write((uint)0); writer.Write((ushort)0xfe00);

		// Zero padding fills the fixed-size prefix that goes before the raw bytes.
		for (int i = 0; i < 467; i++)
		{
			writer.Write((byte)0x00);
		}

		writer.Write(bytes);

		return PrependGzipHeader(stream.ToArray());
	}

	#endregion

	#region Save Property

	internal static string FormatIndex(int index)
	{
		return FormatWithSuffix(SizeCalculator.frw(index));
	}

	internal static string FormatKey(int key)
	{
		return FormatValueOrFallback(SizeCalculator.fqy(key));
	}

	internal static string FormatSpan(SettingsStore store)
	{
		return store.Serialize(false).Replace("", "");
	}

	internal static string FormatWithSuffix(ShapeObject2 value)
	{
		string format = "";
		string prefix;
		if (value.erx())
		{
			prefix = "";
		}
		else
		{
			prefix = "";
		}
		return string.Format(format, prefix, NumberParser.__n19581e27de7ced00ff1ce50b(value.epr()));
	}

	internal static string FormatValueOrFallback(ShapeObject2 value)
	{
		if (!TextHelper.__n4fc82b26aecb47d2868c4efb(value.esy()))
		{
			return FormatWithSuffix(value);
		}
		return value.esy();
	}

	internal static string JoinHashtableValues(Hashtable style)
	{
		StringBuilder builder = new StringBuilder();
		// Reads the four boxed int keys 129 through 132 in order; a missing key still adds its
		// comma, so positions are kept.
		for (int i = 129; i <= 132; i++)
		{
			if (style[i] != null)
			{
				builder.Append(FormatWithSuffix(SizeCalculator.frw((int)style[i])));
			}
			builder.Append(',');
		}
		// Only trailing commas are trimmed: with 129 and 131 set, "a,,c,," becomes "a,,c".
		return builder.ToString().TrimEnd(new char[] { ',' });
	}

	internal static string FormatNullableInt(object propertyValue)
	{
		if (propertyValue != null)
		{
			// The unbox requires an int exactly; any other boxed type throws InvalidCastException.
			int value = (int)propertyValue;
			return FormatFixed16(value);
		}
		return null;
	}

	internal static string FormatFixed16(int value)
	{
		if (value == 0)
		{
			return "";
		}
		// Only multiples of 16384 print as fractions of 65536, so 32768 gives 0.5 and 49152 gives
		// 0.75; 10000 prints as a raw integer.
		if (value % 16384 != 0)
		{
			return string.Concat(value.ToString(), "");
		}
		return NumberParser.__n6b86b273ff34fce19d6b804e(value / 65536d);
	}

	/// <summary>
	/// Saves the specified value when it differs from the static one.
	/// </summary>
	/// <param name="propertyValue">The value.</param>
	/// <param name="_static">The static value.</param>
	/// <returns></returns>
	internal static string FormatBoolIfChanged(object propertyValue, bool _static)
	{
		bool value = (bool)propertyValue;
		// Null is returned when the value matches _static, so callers can omit the property.
		if (value != _static)
		{
			return FormatBool(value);
		}
		return null;
	}

	internal static string FormatBoxedBool(object propertyValue)
	{
		if (propertyValue == null)
		{
			return null;
		}
		bool value = (bool)propertyValue;
		return FormatBool(value);
	}

	/// <summary>
	/// Saves the specified i.
	/// </summary>
	/// <param name="i">The i.</param>
	/// <returns></returns>
	internal static string FormatBool(bool i)
	{
		if (!i)
		{
			return "";
		}
		return "";
	}

	internal static string FormatWholeOrDecimal(int d)
	{
		double r = SizeCalculator.frc(d);
		// When the converted value is whole, it is printed; otherwise the original d is printed
		// with a suffix, not the converted value.
		if (r == Math.Round(r))
		{
			return NumberParser.__n3fdba35f04dc8c462986c992((int)r);
		}
		return string.Concat(NumberParser.__n3fdba35f04dc8c462986c992(d), "");
	}

	internal static string FormatEntryList(FontEntry[] values)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			// The first-entry check wins, so a single-entry array gets position 0, never 1.
			if (i == 0)
			{
				builder.Append(string.Format("", 0, ColorStringConverter.FormatColor(values[i].rxi)));
			}
			else if (i == values.Length - 1)
			{
				builder.Append(string.Format("", 1, ColorStringConverter.FormatColor(values[i].rxi)));
			}
			else
			{
				builder.Append(string.Format("", FormatFixed16(values[i].rxj), ColorStringConverter.FormatColor(values[i].rxi)));
			}
		}
		if (builder.Length > 0)
		{
			// Drops the last character of the assembled text; an empty array skips this.
			return builder.ToString(0, builder.Length - 1);
		}
		else
		{
			return "";
		}
	}

	internal static string FormatPoint(System.Drawing.Point value)
	{
		return String.Format("", NumberParser.__n3fdba35f04dc8c462986c992(value.X), NumberParser.__n3fdba35f04dc8c462986c992(value.Y));
	}

	/// <param name="xml">if set to <c>true</c> [for xml].</param>
	internal static string FormatPair(double w, double h, bool xml)
	{
		return String.Format("{0},{1}", FormatDouble(w, xml), FormatDouble(h, xml));
	}

	/// <summary>
	/// Save Double Number
	/// </summary>
	/// <param name="i"></param>
	/// <param name="xml"></param>
	/// <returns></returns>
	internal static string FormatNullableDouble(object i, bool xml)
	{
		if (i == null) return null;
		return FormatDouble((double)i, xml);
	}

	/// <summary>
	/// Save Double Number
	/// </summary>
	/// <param name="i"></param>
	/// <param name="xml"></param>
	/// <returns></returns>
	internal static string FormatDouble(double i, bool xml)
	{
		// The xml flag picks the point-based text; otherwise the value goes through the
		// AngleHelper call first.
		if (xml)
			return FormatPoints(i);
		else
			return NumberParser.__n3fdba35f04dc8c462986c992(AngleHelper.__nd4735e3a265e16eee03f5971(i));
	}

	internal static string FormatPoints(double value)
	{
		if (value == 0d)
		{
			return "";
		}
		// Multiples of 72 are divided first: 144 gives 2 with one suffix, while 100 is kept as is
		// with the other.
		if (value % 72d == 0d)
		{
			return string.Concat(NumberParser.__n6b86b273ff34fce19d6b804e(value / 72d), "");
		}
		return string.Concat(NumberParser.__n6b86b273ff34fce19d6b804e(value), "");
	}

	internal static string FormatSize(double value)
	{
		// Zero is returned directly as "0pt", so NumberParser is skipped.
		if (value == 0d)
			return "0pt";

		return string.Concat(NumberParser.__n5feceb66ffc86f38d952786c(value), "pt");
	}

	/// <summary>
	/// Save Some Unit String
	/// </summary>
	/// <param name="i"></param>
	/// <returns></returns>
	internal static string FormatIntWithUnit(int i)
	{
		if (i == 0)
			return "0pt";
		else
			return string.Concat(NumberParser.__n3fdba35f04dc8c462986c992(i), "");
	}

	internal static string FormatColorName(BorderLine value)
	{
		// A null line, or one whose uik check fails, falls back to the constant text.
		if (value != null && value.uik())
		{
			System.Drawing.Color color = value.uip();
			return ColorStringConverter.FormatColor(color);
		}
		return "";
	}

	internal static string FormatScaled(int value)
	{
		double scaled = value / FixedPointScale;
		return NumberParser.__nd4735e3a265e16eee03f5971(scaled);
	}

	internal static int ParseScaled(string value)
	{
		// Inverse of FormatScaled: the parsed number is multiplied by FixedPointScale and turned
		// into an int by the AngleHelper call.
		return AngleHelper.__nd4735e3a265e16eee03f5971(NumberParser.__ne629fa6598d732768f7c726b(value) * FixedPointScale);
	}

	internal static int ComputeCrc(string value)
	{
		// Leading and trailing '#' are trimmed before the UTF-16LE bytes are taken, so "#abc#" and
		// "abc" give the same CRC.
		byte[] bytes = Encoding.Unicode.GetBytes(value.Trim(new char[] { '#' }));
		CrcMaker maker = new CrcMaker();
		return maker.MakeCRC(bytes);
	}

	internal static string FormatPairs(PathPoint[] values, char pairSeparator, char itemSeparator)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			PathPoint point = values[i];
			builder.Append(FormatScaled(point.fpm()));
			builder.Append(pairSeparator);
			builder.Append(FormatScaled(point.fpn()));
			// Every point adds a trailing itemSeparator, and the last one is removed below, so the
			// output reads "x,y x,y" with no trailing separator.
			builder.Append(itemSeparator);
		}
		if (builder.Length > 0)
		{
			builder.Remove(builder.Length - 1, 1);
		}
		return builder.ToString();
	}

	internal static string FormatOptionalNumber(Coordinate value)
	{
		// The rvq check only decides whether a prefix goes first; the rvr number is formatted the
		// same way either way.
		if (value.rvq())
		{
			return string.Concat("", NumberParser.__n3fdba35f04dc8c462986c992(value.rvr()));
		}
		return NumberParser.__n3fdba35f04dc8c462986c992(value.rvr());
	}

	#endregion
}
