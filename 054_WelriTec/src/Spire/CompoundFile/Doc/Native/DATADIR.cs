// Code list held by no folder: the data transfer direction (DATADIR) of the OLE data object, under the names the
// compound file classes use; the values are those of the OLE API.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum DATADIR
	{
		DATADIR_GET = 1,
		DATADIR_SET = 2
	}
}
