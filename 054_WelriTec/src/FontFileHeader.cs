/*
 * Reads a fixed sequence of font header fields from a FontDataReader in the constructor and
 * exposes flag tests over them. The constructor's read order defines the record layout, and a
 * Version of 1 or more adds trailing fields. Style checks work on FsSelection bits, while
 * HasValidTableSet and IsFixedPitch mask 32-bit fields.
 */
using System.Drawing;

internal class FontFileHeader
{
	// Fields
	private const ushort ItalicMask = 0x80;
	internal byte[] ReservedBytes;
	internal ushort FsSelection;
	internal ushort UnitsPerEm;
	internal byte[] Panose;
	internal short XMin;
	internal short YMax;
	internal short Ascender;
	internal short Descender;
	internal short LineGap;
	internal short YMin;
	internal uint CharIndexStart;
	internal uint CharIndexEnd;
	internal uint TableLengthA;
	internal uint TableLengthB;
	internal uint TableLengthC;
	internal uint TableLengthD;
	internal ushort MaxPoints;
	internal ushort MaxContours;
	internal ushort Weight;
	internal ushort WidthClass;
	internal ushort StyleFlags;
	internal ushort NumGlyphs;
	internal ushort NumTables;
	internal ushort Reserved2;
	internal ushort Reserved3;
	internal ushort Version;
	internal short IndexToLocFormat;
	internal short GlyphDataFormat;
	internal short Reserved4;
	internal short HheaAscent;
	internal short HmtxAdvance;
	internal short MaxpGlyphs;
	internal short PostItalicAngle;
	internal short PostUnderlinePos;
	internal short PostUnderlineThickness;
	internal short KernPairs;
	internal short KernSubtables;
	private const uint FixedPitchMask = 0x80000000;
	private const uint TableSetMask = 0x2DF00000;

	// Properties
	internal bool HasValidTableSet
	{
		get
		{
			// True only when TableLengthB shares a bit with TableSetMask, as tested by
			// BitHelper.HasAnyBits, and Version is 1, 2 or 3.
			return BitHelper.HasAnyBits(this.TableLengthB, TableSetMask) && this.Version < 4 && this.Version > 0;
		}
	}

	internal bool IsItalic
	{
		get
		{
			// Tests bit 0x80 of FsSelection, while GetFontStyle maps a different bit, 0x01, to
			// Italic, so the two results come from separate bits.
			return BitHelper.HasAnyBits(this.FsSelection, ItalicMask);
		}
	}

	internal bool IsFixedPitch
	{
		get
		{
			// Tests only the top bit of CharIndexStart, which stays 0 when Version is 0 because
			// the constructor then never reads it.
			return BitHelper.HasAnyBits(this.CharIndexStart, FixedPitchMask);
		}
	}

	internal FontStyle GetFontStyle
	{
		get
		{
			// Combines FsSelection bits into a FontStyle: 0x01 is Italic, 0x02 Underline, 0x10
			// Strikeout and 0x20 Bold, so 0x21 yields Italic | Bold and 0 yields Regular.
			FontStyle regular = FontStyle.Regular;
			regular |= ((this.FsSelection & 1) != 0) ? FontStyle.Italic : FontStyle.Regular;
			regular |= ((this.FsSelection & 2) != 0) ? FontStyle.Underline : FontStyle.Regular;
			regular |= ((this.FsSelection & 0x10) != 0) ? FontStyle.Strikeout : FontStyle.Regular;
			return (regular | (((this.FsSelection & 0x20) != 0) ? FontStyle.Bold : FontStyle.Regular));
		}
	}

	// Methods
	internal FontFileHeader(FontDataReader reader)
	{
		// Fields are read strictly in this order, so moving any read shifts every later value.
		this.Version = reader.ReadUInt16();
		this.IndexToLocFormat = reader.ReadInt16();
		this.NumGlyphs = reader.ReadUInt16();
		this.NumTables = reader.ReadUInt16();
		this.UnitsPerEm = reader.ReadUInt16();
		this.HmtxAdvance = reader.ReadInt16();
		this.PostItalicAngle = reader.ReadInt16();
		this.HheaAscent = reader.ReadInt16();
		this.MaxpGlyphs = reader.ReadInt16();
		this.PostUnderlineThickness = reader.ReadInt16();
		this.KernSubtables = reader.ReadInt16();
		this.PostUnderlinePos = reader.ReadInt16();
		this.KernPairs = reader.ReadInt16();
		this.Reserved4 = reader.ReadInt16();
		this.GlyphDataFormat = reader.ReadInt16();
		this.YMax = reader.ReadInt16();
		this.Panose = reader.ReadBytes(10);
		this.TableLengthA = reader.ReadUInt32();
		this.TableLengthB = reader.ReadUInt32();
		this.TableLengthC = reader.ReadUInt32();
		this.TableLengthD = reader.ReadUInt32();
		this.ReservedBytes = reader.ReadBytes(4);
		this.FsSelection = reader.ReadUInt16();
		this.Weight = reader.ReadUInt16();
		this.WidthClass = reader.ReadUInt16();
		this.Ascender = reader.ReadInt16();
		this.Descender = reader.ReadInt16();
		this.LineGap = reader.ReadInt16();
		this.Reserved2 = reader.ReadUInt16();
		this.Reserved3 = reader.ReadUInt16();
		// Version 0 stops after Reserved3, Version 1 adds the two CharIndex values, and Version 2
		// or above also reads YMin, XMin, MaxContours, MaxPoints and StyleFlags; unread fields
		// keep their default of 0.
		if (this.Version > 0)
		{
			this.CharIndexStart = reader.ReadUInt32();
			this.CharIndexEnd = reader.ReadUInt32();
			if (this.Version > 1)
			{
				this.YMin = reader.ReadInt16();
				this.XMin = reader.ReadInt16();
				this.MaxContours = reader.ReadUInt16();
				this.MaxPoints = reader.ReadUInt16();
				this.StyleFlags = reader.ReadUInt16();
			}
		}
	}
}
