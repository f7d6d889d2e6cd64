/*
 * Declares a COM interface for offset-based byte reads and writes, flushing, resizing, range
 * locking and a status query. Each method returns an int status code. The declaration order fixes
 * the vtable slots that native callers use, so the methods must not be reordered.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false), Guid("0000000a-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IByteStream
{
    int ReadAt(ulong offset, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, out uint read);
    int WriteAt(ulong offset, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint count, out uint written);
    int Flush();
    int SetSize(ulong size);
    int LockRange(ulong offset, ulong length, uint lockType);
    int UnlockRange(ulong offset, ulong length, uint lockType);
    int Stat(out StorageInfo info, uint flags);
}
