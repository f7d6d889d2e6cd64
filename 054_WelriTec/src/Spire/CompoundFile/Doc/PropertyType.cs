// Written from its callers (PropertyValue, PropertyValue2, PropertyBase, DocumentProperty): the variant type of an OLE property, MS-OLEPS PropertyType (VT_*) numbers.
namespace Spire.CompoundFile.Doc
{
	[System.Flags]
	internal enum PropertyType
	{
		Empty = 0x0,
		Null = 0x1,
		Int16 = 0x2,
		Int32 = 0x3,
		Double = 0x5,
		Bool = 0xb,
		Object = 0xc,
		UInt32 = 0x13,
		Int = 0x16,
		AsciiString = 0x1e,
		String = 0x1f,
		DateTime = 0x40,
		Blob = 0x41,
		ClipboardData = 0x47,
		Vector = 0x1000,
		AsciiStringArray = Vector | AsciiString,
		StringArray = Vector | String,
		ObjectArray = Vector | Object
	}
}
