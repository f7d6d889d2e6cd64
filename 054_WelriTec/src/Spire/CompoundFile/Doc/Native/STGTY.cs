// Code list held by no folder: the element types (STGTY) of structured storage, under the names the compound file
// classes use; the values are those of the structured storage API.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum STGTY
	{
		STGTY_STORAGE = 1,
		STGTY_STREAM = 2
	}
}
