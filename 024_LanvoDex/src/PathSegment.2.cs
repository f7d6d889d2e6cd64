/*
 * Packs a path segment into one 16-bit word: the top three bits hold the path type, and the rest
 * hold either an escape code and a value or a single wider value.
 */
using System.IO;

internal partial class PathSegment : RecordBase
{
	public Msopathtype PathType()
	{
		return noo;
	}

	public void PathType(Msopathtype value)
	{
		noo = value;
	}

	public Msopathescape PathEscape()
	{
		return nop;
	}

	public void PathEscape(Msopathescape value)
	{
		nop = value;
	}

	public int PathValue()
	{
		return noq;
	}

	public void PathValue(int value)
	{
		noq = value;
	}

	internal PathSegment()
	{
	}

	internal PathSegment(Msopathtype pathType, int value)
	{
		noo = pathType;
		noq = value;
	}

	internal PathSegment(Msopathtype pathType, Msopathescape escape, int value)
	{
		noo = pathType;
		nop = escape;
		noq = value;
	}

	protected override void ReadContent(BinaryReader brInput)
	{
		int num = brInput.ReadUInt16();
		PathType((Msopathtype)((num >> 13) & 7));
		// Escape types keep bits 8-12 as the escape code and bits 0-7 as the value. Other types
		// use all 13 low bits: if type 1 is neither escape kind, 0x2105 gives type 1 and value
		// 0x105.
		if (PathType() == Msopathtype.msopathClientEscape || PathType() == Msopathtype.msopathEscape)
		{
			PathEscape((Msopathescape)((num >> 8) & 0x1F));
			PathValue(num & 0xFF);
			return;
		}
		PathValue(num & 0x1FFF);
	}

	protected override void WriteContent(BinaryWriter bwOutput)
	{
		ushort num;
		if (PathType() == Msopathtype.msopathClientEscape || PathType() == Msopathtype.msopathEscape)
		{
			num = (ushort)(((int)PathType() << 13) | ((int)PathEscape() << 8) | PathValue());
		}
		else
		{
			num = (ushort)(((int)PathType() << 13) | PathValue());
		}
		bwOutput.Write(num);
	}
}
