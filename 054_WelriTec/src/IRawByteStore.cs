using System;

using System.Runtime.InteropServices;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;
using Spire.CompoundFile.Doc.Native;

/// <summary>
/// Binds to a COM interface by GUID, so members must stay in native vtable order. Offsets and
/// counts are unsigned 64-bit byte values.
/// </summary>
[ComImport, Guid("0000000a-0000-0000-C000-000000000046"), CLSCompliant(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IRawByteStore
{
    int ReadAt(ulong offset, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, out uint read);

    int WriteAt(ulong offset, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, out uint written);

    int Flush();

    int SetSize(ulong size);

    int LockRange(ulong offset, ulong count, uint lockType);

    int UnlockRange(ulong offset, ulong count, uint lockType);

    int Stat(out StorageStat stat, uint flags);
}
