/*
 * Receives the status records filled by the storage, stream and enumerator interfaces: name, type,
 * size, three FILETIME stamps, mode, supported locks, class id and state bits. These structs are
 * filled by reference from native code, so the field order must match the native record.
 */
using Spire.CompoundFile.Doc.Native;
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
internal struct StorageInfo
{
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Name;
    internal STGTY Type;
    public ulong Size;
    public System.Runtime.InteropServices.ComTypes.FILETIME ModificationTime;
    public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
    public System.Runtime.InteropServices.ComTypes.FILETIME AccessTime;
    public uint Mode;
    public LOCKTYPE LocksSupported;
    public Guid ClassId;
    public uint StateBits;
    public uint Reserved;
}
