// Written from its callers (the OLE property-set reader/writer PropertySet.2): one entry of a property
// set section's table, the property identifier and the offset of its value from the section start (MS-OLEPS 2.20
// PropertyIdentifierAndOffset: two 32-bit little-endian integers).
using System.IO;

internal class PropertyDescriptor
{
	internal int san;

	internal int sao;

	internal PropertyDescriptor(BinaryReader reader)
	{
		san = reader.ReadInt32();
		sao = reader.ReadInt32();
	}

	internal PropertyDescriptor(int id, int offset)
	{
		san = id;
		sao = offset;
	}

	internal void sap(BinaryWriter writer)
	{
		writer.Write(san);
		writer.Write(sao);
	}
}
