/*
 * Mirrors the COM STATSTG structure, filled by the Stat calls of IByteStream and
 * IStructuredStorage. Field order and types fix the native layout, so reordering them corrupts
 * every Stat result.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

[CLSCompliant(false)]
internal struct StorageStat
{
    /// <summary>
    /// Name is marshaled as a pointer to a wide string.
    /// </summary>
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Name;
    internal Spire.CompoundFile.Doc.Native.STGTY Type;
    public ulong Size;
    public System.Runtime.InteropServices.ComTypes.FILETIME ModifiedTime;
    public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
    public System.Runtime.InteropServices.ComTypes.FILETIME AccessTime;
    public uint Mode;
    public Spire.CompoundFile.Doc.Native.LOCKTYPE LocksSupported;
    public System.Guid ClassId;
    public uint StateBits;
    public uint Reserved;
}
