// Storage access modes (the STGM flags of structured storage) the library's OLE file readers pass
// to StgOpenStorage/OpenStream; no folder holds the enum.
using System;

namespace MellaRio.IO
{
	[Flags]
	internal enum OLE_MODE
	{
		STGM_READ = 0x00000000,
		STGM_WRITE = 0x00000001,
		STGM_READWRITE = 0x00000002,
		STGM_SHARE_DENY_NONE = 0x00000040,
		STGM_SHARE_DENY_READ = 0x00000030,
		STGM_SHARE_DENY_WRITE = 0x00000020,
		STGM_SHARE_EXCLUSIVE = 0x00000010,
		STGM_CREATE = 0x00001000,
		STGM_TRANSACTED = 0x00010000
	}
}
