/*
 * Groups surface dimensions, bit depth, flags, four spr3435 bounds, a handle, a status and a path
 * in sequential layout, so the declared field order fixes the unmanaged layout. The nint handle
 * makes the struct's size differ between 32-bit and 64-bit processes.
 */
using System.Runtime.InteropServices;
using System;
using LanvoDex.Native;

[StructLayout(LayoutKind.Sequential)]
[CLSCompliant(false)]
internal struct DrawingContextInfo
{
    public uint size;
    public string name;
    public string description;
    public uint version;
    public uint width;
    public uint height;
    public uint bitsPerPixel;
    public uint flags;
    public spr3435 bounds;
    public spr3435 clipBounds;
    public spr3435 frameBounds;
    public spr3435 viewBounds;
    public nint handle;
    public uint status;
    public string path;
    public uint reserved;
}
