/*
 * Groups a kind code, a size and a native handle.
 */
#nullable disable
using System;

[CLSCompliant(false)]
internal struct NativeHandleInfo
{
    public uint Kind;

    public uint Size;

    public IntPtr Handle;
}
