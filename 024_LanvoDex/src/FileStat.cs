/*
 * Collects font header fields: created and modified stamps, checksum adjustment, magic number,
 * font revision and version, glyph bounding box, units per em, style, and direction and format
 * codes.
 */
using System;

internal struct FileStat
{
	public Int64 Created;
	public Int64 Modified;
	public UInt32 CheckSumAdjustment;
	public UInt32 MagicNumber;
	public float FontRevision;
	public float Version;
	public Int16 XMin;
	public Int16 YMin;
	public UInt16 Flags;
	public Int16 XMax;
	public Int16 YMax;
	public UInt16 UnitsPerEm;
	public UInt16 MacStyle;
	public UInt16 LowestRecPpem;
	public Int16 FontDirectionHint;
	public Int16 IndexToLocFormat;
	public Int16 GlyphDataFormat;
}
