// Code list held by no folder: the region lock kinds (LOCKTYPE) of structured storage, as the compound file
// classes' interop structures name them; the values are those of the structured storage API.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum LOCKTYPE
	{
		LOCK_WRITE = 1,
		LOCK_EXCLUSIVE = 2,
		LOCK_ONLYONCE = 4
	}
}
