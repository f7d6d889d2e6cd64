/*
 * Holds plain records with public fields and no behaviour: a field's target, hidden flag,
 * children, start and end markers and extent; a header paired with its raw payload bytes; and a
 * wide render-state record of sizes, margins, counts, flags and handles.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;

internal struct FieldEntry
{
	public Field TargetField;
	public bool IsHidden;
	/// <summary>
	/// FieldEntry is a struct, so copying it copies only this reference, and every copy shares one
	/// list.
	/// </summary>
	public List<DocumentObject> Children;
	public MarkerInfo StartMarker;
	public MarkerInfo EndMarker;
	public RangeInfo Extent;
}

internal struct HeaderRecord
{
	public HeaderInfo Header;
	public byte[] Payload;
}

[System.CLSCompliant(false)]
internal struct RenderState
{
	public uint Size;
	public FormatInfo Flags;
	public byte Version;
	public OptionSet Options;
	public uint Stride;
	public uint Offset;
	public int LeftMargin;
	public int TopMargin;
	public int RightMargin;
	public uint BottomMargin;
	public int Columns;
	public int Rows;
	public uint Ordinal;
	public uint Index;
	public uint ItemCount;
	public LayoutMode Layout;
	public int Width;
	public int Height;
	public uint Flags1;
	public uint Flags2;
	public ResourceHandle Brush;
	public ResourceHandle Pen;
	public ResourceHandle Font;
	public ResourceHandle Palette;
	public uint Weight;
	public int Left;
	public int Top;
	public int Right;
	public nint Handle1;
	public nint Handle2;
	public nint Handle3;
	public nint Handle4;
}
