/*
 * Declares a COM byte-array store imported through IUnknown. Reads and writes take an absolute
 * offset instead of a seek position, so calls share no cursor. Every method keeps PreserveSig, so
 * failures come back as int HRESULTs that callers must check, and read or written reports the
 * bytes actually moved.
 */
using System;

using System.Runtime.InteropServices;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;
using Spire.CompoundFile.Doc.Native;

[ComImport, Guid("0000000a-0000-0000-C000-000000000046"), CLSCompliant(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IRawByteStore
{
    [PreserveSig]
    int ReadAt(ulong offset, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, out uint read);

    [PreserveSig]
    int WriteAt(ulong offset, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, out uint written);

    [PreserveSig]
    int Flush();

    [PreserveSig]
    int SetSize(ulong size);

    [PreserveSig]
    int LockRange(ulong offset, ulong count, uint lockType);

    [PreserveSig]
    int UnlockRange(ulong offset, ulong count, uint lockType);

    [PreserveSig]
    int Stat(out StorageStat stat, uint flags);
}
