// Code list held by no folder: the commit flags (STGC) of structured storage, under the names the compound file
// classes use; the values are those of the structured storage API.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum STGC
	{
		STGC_DEFAULT = 0
	}
}
