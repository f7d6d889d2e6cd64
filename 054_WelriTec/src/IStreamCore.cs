/*
 * Declares a COM stream supporting read, write and seek, resizing, copying to another stream,
 * commit and revert, region locking, status queries and cloning. Each call returns an int status,
 * and byte counts and positions come back through ref or out arguments.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000c-0000-0000-C000-000000000046"), CLSCompliant(false)]
internal interface IStreamCore
{
    int Read([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, ref uint read);
    int Write([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, ref uint written);
    /// <summary>
    /// SeekOrigin's Begin, Current and End have the values 0, 1 and 2, so the enum passes straight
    /// through as the native origin value.
    /// </summary>
    int Seek(long offset, SeekOrigin origin, out long position);
    int SetSize(ulong size);
    int CopyTo(IStreamCore destination, ulong count, ref ulong read, ref ulong written);
    int Commit(uint flags);
    int Revert();
    int LockRegion(ulong offset, ulong length, uint lockType);
    int UnlockRegion(ulong offset, ulong length, uint lockType);
    int Stat(ref StorageInfo info, uint flags);
    int Clone(ref IStreamCore stream);
}
