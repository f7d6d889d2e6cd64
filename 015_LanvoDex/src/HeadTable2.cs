/*
 * Reads and writes a font header table made of fixed-width big-endian fields. Read accepts only
 * version 65536 with the expected magic number and throws NotSupportedException otherwise. Write
 * emits every field back in the same order without checking any of them. Only the
 * index-to-location flag and the style bits are interpreted, through helpers; the other fields
 * just pass through.
 */
using System;
using System.Drawing;

internal class HeadTable2 : ContentSerializer
{
	private uint version;

	private uint fontRevision;

	private uint checksumAdjustment;

	private uint magicNumber;

	private ushort flags;

	private ushort unitsPerEm;

	private long created;

	private long modified;

	private short xMin;

	private short yMin;

	private short xMax;

	private short yMax;

	private ushort macStyle;

	private ushort lowestRecPpem;

	private short fontDirectionHint;

	private short indexToLocFormat;

	private short glyphDataFormat;

	/// <summary>
	/// True only when indexToLocFormat is 0; any other stored value, not just 1, reads as long
	/// offsets.
	/// </summary>
	internal bool GetUsesShortOffsets()
	{
		return indexToLocFormat == 0;
	}

	internal void SetUsesShortOffsets(bool value)
	{
		indexToLocFormat = (short)(value ? 0 : 1);
	}

	/// <summary>
	/// Maps macStyle bits 0, 1 and 2 onto the FontStyle flags Bold, Italic and Underline, so
	/// macStyle 3 gives Bold | Italic; higher bits are ignored.
	/// </summary>
	internal FontStyle GetStyle()
	{
		FontStyle result = FontStyle.Regular;
		result = (FontStyle)((int)result | (((macStyle & 1) == 0) ? 0 : 1));
		result = (FontStyle)((int)result | (((macStyle & 2) == 0) ? 0 : 2));
		return (FontStyle)((int)result | (((macStyle & 4) == 0) ? 0 : 4));
	}

	internal static HeadTable2 Read(BigEndianReader3 reader)
	{
		HeadTable2 table = new HeadTable2();
		table.version = reader.ReadBigEndianUInt32();
		// The fields after the version are read only for version 65536; for any other version
		// nothing more is consumed before the throw at the end.
		if (table.version == 65536)
		{
			table.fontRevision = reader.ReadBigEndianUInt32();
			table.checksumAdjustment = reader.ReadBigEndianUInt32();
			table.magicNumber = reader.ReadBigEndianUInt32();
			// On a mismatch the read stops right after the magic number, leaving the remaining
			// fields unread.
			if (table.magicNumber != 1594834165u)
			{
				throw new NotSupportedException("An older version of flag information table is not supported.");
			}
			table.flags = reader.ReadBigEndianUInt16();
			table.unitsPerEm = reader.ReadBigEndianUInt16();
			table.created = reader.ReadBigEndianInt64();
			table.modified = reader.ReadBigEndianInt64();
			table.xMin = reader.ReadBigEndianInt16();
			table.yMin = reader.ReadBigEndianInt16();
			table.xMax = reader.ReadBigEndianInt16();
			table.yMax = reader.ReadBigEndianInt16();
			table.macStyle = reader.ReadBigEndianUInt16();
			table.lowestRecPpem = reader.ReadBigEndianUInt16();
			table.fontDirectionHint = reader.ReadBigEndianInt16();
			table.indexToLocFormat = reader.ReadBigEndianInt16();
			table.glyphDataFormat = reader.ReadBigEndianInt16();
			return table;
		}
		throw new NotSupportedException("An older version of flag information table is not supported.");
	}

	/// <summary>
	/// This order must mirror Read so that a written table reads back with the same field values.
	/// </summary>
	internal override void Write(BigEndianWriter2 writer)
	{
		writer.WriteBigEndianUInt32(version);
		writer.WriteBigEndianUInt32(fontRevision);
		writer.WriteBigEndianUInt32(checksumAdjustment);
		writer.WriteBigEndianUInt32(magicNumber);
		writer.WriteBigEndianUInt16(flags);
		writer.WriteBigEndianUInt16(unitsPerEm);
		writer.WriteBigEndianInt64(created);
		writer.WriteBigEndianInt64(modified);
		writer.WriteBigEndianInt16(xMin);
		writer.WriteBigEndianInt16(yMin);
		writer.WriteBigEndianInt16(xMax);
		writer.WriteBigEndianInt16(yMax);
		writer.WriteBigEndianUInt16(macStyle);
		writer.WriteBigEndianUInt16(lowestRecPpem);
		writer.WriteBigEndianInt16(fontDirectionHint);
		writer.WriteBigEndianInt16(indexToLocFormat);
		writer.WriteBigEndianInt16(glyphDataFormat);
	}
}
