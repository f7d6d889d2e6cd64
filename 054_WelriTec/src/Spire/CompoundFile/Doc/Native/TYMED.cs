// Code list held by no folder: the storage medium kinds (TYMED) of the OLE data object, as the compound file
// classes' interop structures name them; the values are those of the OLE API.
using System;

namespace Spire.CompoundFile.Doc.Native
{
	[Flags]
	internal enum TYMED
	{
		TYMED_NULL = 0,
		TYMED_HGLOBAL = 1,
		TYMED_FILE = 2,
		TYMED_ISTREAM = 4,
		TYMED_ISTORAGE = 8,
		TYMED_GDI = 16,
		TYMED_MFPICT = 32,
		TYMED_ENHMF = 64
	}
}
