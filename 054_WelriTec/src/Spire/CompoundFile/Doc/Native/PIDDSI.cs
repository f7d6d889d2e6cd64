// Code list held by no folder: the property ids of the document summary information property set, under the names
// the compound file classes use; the values are those of the property set format.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum PIDDSI
	{
		ByteCount = 0x04,
		LineCount = 0x05,
		ParCount = 0x06,
		HeadingPair = 0x0C,
		DocParts = 0x0D,
		Manager = 0x0E,
		Company = 0x0F,
		LinksDirty = 0x10,
		CharactersWithSpaces = 0x11,
		LinkBase = 0x14,
		Version = 0x17,
		ContentType = 0x1A,
		ContentStatus = 0x1B
	}
}
