/*
 * Packs a path segment into one 16-bit word, with the top 3 bits holding the path type. Escape
 * types put an escape code in bits 8 to 12 and a value in the low 8 bits. Other types use all 13
 * low bits for the value.
 */
using System;
using System.IO;

internal partial class PathSegment : Record
{
	public Msopathtype PathType
	{
		get;
		set;
	}

	public Msopathescape EscapeCode
	{
		get;
		set;
	}

	public int Value
	{
		get;
		set;
	}

	internal PathSegment()
	{
	}

	internal PathSegment(Msopathtype pathType, int value)
	{
		this.PathType = pathType;
		this.Value = value;
	}

	internal PathSegment(Msopathtype pathType, Msopathescape escapeCode, int value)
	{
		this.PathType = pathType;
		this.EscapeCode = escapeCode;
		this.Value = value;
	}

	protected override void Read(BinaryReader rdr)
	{
		int value = rdr.ReadUInt16();

		// For example, 0x2005 reads as type 1 with value 5.
		this.PathType = (Msopathtype)((value >> 13) & 0x7);
		if (PathType == Msopathtype.msopathClientEscape || PathType == Msopathtype.msopathEscape)
		{
			this.EscapeCode = (Msopathescape)((value >> 8) & 0x1F);
			this.Value = value & 0xFF;
		}
		else
		{
			this.Value = value & 0x1FFF;
		}

	}

	protected override void Write(BinaryWriter wtr)
	{
		UInt16 value;

		if (this.PathType != Msopathtype.msopathClientEscape && this.PathType != Msopathtype.msopathEscape)
		{
			// Value is not masked, so it must fit in 13 bits (8 for escapes), or it spills into
			// the type or code bits.
			value = (UInt16)(((int)this.PathType << 13) | this.Value);
		}
		else
		{
			value = (UInt16)(((int)this.PathType << 13) | ((int)this.EscapeCode << 8) | this.Value);
		}

		wtr.Write(value);
	}
}
