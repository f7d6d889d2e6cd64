/// <summary>
/// Describes a native buffer: an EmfGeometry header, a size and a count, indices marshaled as an
/// array of native-sized unsigned integers, and entries marshaled as an array of NativePointF
/// structures.
/// </summary>
internal struct NativeBufferDescriptor
{
    public EmfGeometry header;
    public uint bufferSize;
    public uint count;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.SysUInt)]
    public uint[] indices;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = System.Runtime.InteropServices.UnmanagedType.Struct, SizeParamIndex = 1)]
    public NativePointF[] entries;
}
