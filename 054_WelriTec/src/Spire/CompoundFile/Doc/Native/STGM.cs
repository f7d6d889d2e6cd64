// Code list held by no folder: the storage access mode flags (STGM) of structured storage, under the names the
// compound file classes use; the values are those of the structured storage API.
global using StorageMode = Spire.CompoundFile.Doc.Native.STGM;
using System;

namespace Spire.CompoundFile.Doc.Native
{
	[Flags]
	internal enum STGM : int
	{
		STGM_WRITE = 0x00000001,
		STGM_READWRITE = 0x00000002,
		STGM_SHARE_EXCLUSIVE = 0x00000010,
		STGM_SHARE_DENY_WRITE = 0x00000020,
		STGM_SHARE_DENY_NONE = 0x00000040,
		STGM_CREATE = 0x00001000,
		STGM_TRANSACTED = 0x00010000,
		STGM_DIRECT_SWMR = 0x00400000,
		// the same flags under the names CompoundFile3 uses (as StorageMode)
		ReadWrite = STGM_READWRITE,
		ShareExclusive = STGM_SHARE_EXCLUSIVE,
		ShareDenyWrite = STGM_SHARE_DENY_WRITE,
		ShareDenyNone = STGM_SHARE_DENY_NONE,
		Create = STGM_CREATE,
		Transacted = STGM_TRANSACTED,
		DirectSwmr = STGM_DIRECT_SWMR
	}
}
