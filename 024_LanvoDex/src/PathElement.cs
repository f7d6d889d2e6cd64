/*
 * Packs a path element into one 16-bit word whose top three bits hold the path type. For the two
 * escape types, the next five bits hold the escape kind and the low eight bits hold the value.
 * Other types use all thirteen low bits for the value.
 */
using System.IO;

internal partial class PathElement : RecordBase
{
	public  PathElement.Msopathtype PathType()
	{
		return this.pathType;
	}
	
	public  void PathType(PathElement.Msopathtype value)
	{
		this.pathType = value;
	}
	
	public  PathElement.Msopathescape PathEscape()
	{
		return this.pathEscape;
	}
	
	public  void PathEscape(PathElement.Msopathescape value)
	{
		this.pathEscape = value;
	}
	
	public  int Value()
	{
		return this.value;
	}
	
	public  void Value(int value)
	{
		this.value = value;
	}
	
	internal PathElement()
	{
	}
	
	internal PathElement(PathElement.Msopathtype type, int value)
	{
		this.pathType = type;
		this.value = value;
	}
	
	internal PathElement(PathElement.Msopathtype type, PathElement.Msopathescape escape, int value)
	{
		this.pathType = type;
		this.pathEscape = escape;
		this.value = value;
	}
	
	protected override  void Deserialize(BinaryReader reader)
	{
		ushort num = reader.ReadUInt16();
		// For example, 0x2123 gives type (0x2123 >> 13) & 7 = 1. For a non-escape type, it gives
		// value 0x2123 & 0x1fff = 0x123.
		this.PathType((PathElement.Msopathtype) ((num >> 13) & 7));
		if (this.PathType() == PathElement.Msopathtype.msopathClientEscape || this.PathType() == PathElement.Msopathtype.msopathEscape)
		{
			this.PathEscape((PathElement.Msopathescape) ((num >> 8) & 0x1f));
			this.Value(num & 0xff);
		}
		else
		{
			this.Value(num & 0x1fff);
		}
	}
	
	protected override  void Serialize(BinaryWriter writer)
	{
		ushort num;
		if (this.PathType() == PathElement.Msopathtype.msopathClientEscape || this.PathType() == PathElement.Msopathtype.msopathEscape)
		{
			// The value is ORed in without a mask, so it must fit in 8 bits here (13 bits below).
			// Otherwise it spills into the escape or type bits.
			num = (ushort) ((((int) this.PathType() << 13) | ((int) this.PathEscape() << 8)) | this.Value());
		}
		else
		{
			num = (ushort) ((((int) this.PathType() << 13) | this.Value()));
		}
		writer.Write(num);
	}
}
