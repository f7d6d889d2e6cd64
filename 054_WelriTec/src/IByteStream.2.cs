/*
 * Declares a COM stream imported through IUnknown, with read, write, seek, size, copy, commit,
 * locking, stat and clone members in one fixed order. That order is the vtable slot order, so
 * inserting or reordering members breaks calls across COM.
 */
using System;

using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

[ComImport, CLSCompliant(false), Guid("0000000c-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IByteStream
{
    int Read([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, ref uint read);

    int Write([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, ref uint written);

    /// <summary>
    /// SeekOrigin's Begin, Current and End are 0, 1 and 2, which match the COM seek origins.
    /// </summary>
    int Seek(long offset, SeekOrigin origin, out long position);

    int SetSize(ulong size);

    int CopyTo(IByteStream destination, ulong count, ref ulong read, ref ulong written);

    int Commit(uint flags);

    int Revert();

    int LockRegion(ulong offset, ulong count, uint lockType);

    int UnlockRegion(ulong offset, ulong count, uint lockType);

    int Stat(ref StorageStat stat, uint flags);

    int Clone(ref IByteStream clone);
}
