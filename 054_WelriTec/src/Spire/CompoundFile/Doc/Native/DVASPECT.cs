// Code list held by no folder: the view aspects (DVASPECT) of the OLE data object, as the compound file classes'
// interop structures name them; the values are those of the OLE API.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum DVASPECT
	{
		DVASPECT_CONTENT = 1,
		DVASPECT_THUMBNAIL = 2,
		DVASPECT_ICON = 4,
		DVASPECT_DOCPRINT = 8
	}
}
