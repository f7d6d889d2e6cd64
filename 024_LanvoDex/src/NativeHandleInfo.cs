/// <summary>
/// Native record holding a 32-bit length, a descriptor pointer, and an inheritHandle flag marshaled
/// as a 4-byte Win32 BOOL; it is excluded from CLS compliance.
/// </summary>
[System.CLSCompliant(false)]
internal struct NativeHandleInfo
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    public uint length;
    public System.IntPtr descriptor;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Bool)]
    public bool inheritHandle;
}
