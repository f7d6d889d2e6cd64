// Code list held by no folder: the standard clipboard formats (CLIPFORMAT) of the OLE data object, as the compound
// file classes' interop structures name them; the values are those of the clipboard API.
namespace Spire.CompoundFile.Doc.Native
{
	internal enum CLIPFORMAT : ushort
	{
		CF_TEXT = 1,
		CF_BITMAP = 2,
		CF_METAFILEPICT = 3,
		CF_DIB = 8,
		CF_UNICODETEXT = 13,
		CF_ENHMETAFILE = 14
	}
}
