// Written from its callers (CompoundFile3): the storage access mode flags under the names that class uses; the values are the
// structured storage STGM flags, as Gaps/STGM.cs holds them.
using System;

[Flags]
internal enum StorageMode : int
{
    ReadWrite = 0x00000002,
    ShareExclusive = 0x00000010,
    ShareDenyWrite = 0x00000020,
    ShareDenyNone = 0x00000040,
    Create = 0x00001000,
    Transacted = 0x00010000,
    DirectSwmr = 0x00400000
}
