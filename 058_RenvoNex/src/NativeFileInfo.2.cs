/*
 * Native metadata for one entry, laid out for interop marshalling; fields stay in declared order,
 * so reordering or retyping them changes the unmanaged layout.
 */
using System;
using System.Runtime.InteropServices;

internal struct NativeFileInfo
{
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Title;
    /// <summary>
    /// Entry kind taken from Direction: Storage 1, Stream 2, LockBytes 3, Property 4.
    /// </summary>
    public Direction Mode;
    public long Size;
    public FILETIME CreatedTime;
    public FILETIME AccessedTime;
    public FILETIME WrittenTime;
    public uint Attributes;
    public NativeKindInfo Kind;
    public Guid Identifier;
    public uint ChunkCount;
    public uint ExtraCount;
}
