/*
 * Parses a fixed big-endian record field by field and answers flag and style questions from the
 * stored values. The reader must be positioned at the record. The constructor consumes 78 bytes,
 * plus 8 more when Count is at least 1 and a further 10 when Count exceeds 1. The Is methods each
 * pass one field and a mask constant to BitUtilities.AnyBitSet. Style maps individual bits of
 * Flags to FontStyle values.
 */
using System;
using System.Drawing;

internal class FontHeader
{
	/// <summary>
	/// The value 128 is bit 7 (0x80) of Flags, which IsFixedPitch tests.
	/// </summary>
	private const ushort FixedPitchMask = 128;

	private const uint HighBitMask = 2147483648u;

	private const uint LongFormatMask = 770703360u;

	internal byte[] Tag;

	internal ushort Flags;

	internal ushort UnitsPerEm;

	internal byte[] Created;

	internal short XMin;

	internal short YMin;

	internal short XMax;

	internal short YMax;

	internal short MacStyle;

	internal short LowestRecPpem;

	internal uint Checksum;

	internal uint Offset;

	internal uint Length;

	internal uint Version;

	internal uint Modified;

	internal uint Reserved;

	internal ushort GlyphCount;

	internal ushort IndexFormat;

	internal ushort Ascender;

	internal ushort Descender;

	internal ushort LineSpacing;

	internal ushort AdvanceWidthMax;

	internal ushort MinLeftBearing;

	internal ushort MinRightBearing;

	internal ushort MaxExtent;

	internal ushort Count;

	internal short SlopeRise;

	internal short SlopeRun;

	internal short CaretOffset;

	internal short Reserved1;

	internal short Reserved2;

	internal short Reserved3;

	internal short Reserved4;

	internal short MetricDataFormat;

	internal short Reserved5;

	internal short Reserved6;

	internal short HorizontalMetricsCount;

	/// <summary>
	/// Assignments follow the byte layout, not the order in which the fields are declared, so
	/// reordering these lines changes which bytes land in which field.
	/// </summary>
	internal FontHeader(BigEndianReader3 reader)
	{
		Count = reader.ReadBigEndianUInt16();
		SlopeRise = reader.ReadBigEndianInt16();
		AdvanceWidthMax = reader.ReadBigEndianUInt16();
		MinLeftBearing = reader.ReadBigEndianUInt16();
		UnitsPerEm = reader.ReadBigEndianUInt16();
		Reserved2 = reader.ReadBigEndianInt16();
		Reserved4 = reader.ReadBigEndianInt16();
		Reserved1 = reader.ReadBigEndianInt16();
		Reserved3 = reader.ReadBigEndianInt16();
		Reserved5 = reader.ReadBigEndianInt16();
		HorizontalMetricsCount = reader.ReadBigEndianInt16();
		MetricDataFormat = reader.ReadBigEndianInt16();
		Reserved6 = reader.ReadBigEndianInt16();
		CaretOffset = reader.ReadBigEndianInt16();
		SlopeRun = reader.ReadBigEndianInt16();
		YMin = reader.ReadBigEndianInt16();
		Created = reader.ReadBytes(10);
		Length = reader.ReadBigEndianUInt32();
		Version = reader.ReadBigEndianUInt32();
		Modified = reader.ReadBigEndianUInt32();
		Reserved = reader.ReadBigEndianUInt32();
		Tag = reader.ReadBytes(4);
		Flags = reader.ReadBigEndianUInt16();
		Ascender = reader.ReadBigEndianUInt16();
		Descender = reader.ReadBigEndianUInt16();
		XMax = reader.ReadBigEndianInt16();
		YMax = reader.ReadBigEndianInt16();
		MacStyle = reader.ReadBigEndianInt16();
		MinRightBearing = reader.ReadBigEndianUInt16();
		MaxExtent = reader.ReadBigEndianUInt16();
		// Count is unsigned, so this returns only when it is zero, and the trailing fields keep
		// their default of zero.
		if (Count <= 0)
		{
			return;
		}
		Checksum = reader.ReadBigEndianUInt32();
		Offset = reader.ReadBigEndianUInt32();
		if (Count > 1)
		{
			LowestRecPpem = reader.ReadBigEndianInt16();
			XMin = reader.ReadBigEndianInt16();
			IndexFormat = reader.ReadBigEndianUInt16();
			GlyphCount = reader.ReadBigEndianUInt16();
			LineSpacing = reader.ReadBigEndianUInt16();
		}
	}

	internal bool IsLongFormat()
	{
		return BitUtilities.AnyBitSet(Version, LongFormatMask);
	}

	internal bool IsFixedPitch()
	{
		return BitUtilities.AnyBitSet(Flags, FixedPitchMask);
	}

	internal bool IsHighBitSet()
	{
		return BitUtilities.AnyBitSet(Checksum, HighBitMask);
	}

	internal FontStyle Style()
	{
		// Only bits 0x01, 0x02, 0x10 and 0x20 are consulted. For example, Flags 0x21 yields Bold |
		// Italic, and 0 yields Regular.
		FontStyle fontStyle = FontStyle.Regular;
		if ((Flags & 1) != 0)
		{
			fontStyle |= FontStyle.Italic;
		}
		if ((Flags & 2) != 0)
		{
			fontStyle |= FontStyle.Underline;
		}
		if ((Flags & 0x10) != 0)
		{
			fontStyle |= FontStyle.Strikeout;
		}
		if ((Flags & 0x20) != 0)
		{
			fontStyle |= FontStyle.Bold;
		}
		return fontStyle;
	}
}
