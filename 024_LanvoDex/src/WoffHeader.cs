/*
 * Reads a font header whose fields follow the WOFF header layout, in declared order. uint fields
 * come from reader.aayf and ushort fields from reader.aayh. Reset writes the three identifying
 * values, using the same signature constant that Read expects.
 */
using System;

internal class WoffHeader
{
	// Fields
	internal uint Signature;
	internal uint Flavor;
	internal uint Length;
	internal ushort NumTables;
	internal ushort Reserved;
	internal uint TotalSfntSize;
	internal ushort MajorVersion;
	internal ushort MinorVersion;
	internal uint MetaOffset;
	internal uint MetaLength;
	internal uint MetaOrigLength;
	internal uint PrivOffset;
	internal uint PrivLength;
	
	// Methods
	internal void Read(FontReader reader)
	{
		Signature = reader.aayf();
		// Any other first value throws NotSupportedException before later fields are read, so they
		// keep their earlier contents.
		if (Signature != 2001684038u)
		{
			throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		Flavor = reader.aayf();
		Length = reader.aayf();
		NumTables = reader.aayh();
		Reserved = reader.aayh();
		TotalSfntSize = reader.aayf();
		MajorVersion = reader.aayh();
		MinorVersion = reader.aayh();
		MetaOffset = reader.aayf();
		MetaLength = reader.aayf();
		MetaOrigLength = reader.aayf();
		PrivOffset = reader.aayf();
		PrivLength = reader.aayf();
	}
	
	internal void Reset()
	{
		// Only these three fields are set; the rest keep whatever values they already had.
		Signature = 2001684038u;
		Flavor = 65536u;
		MajorVersion = 1;
	}
}
