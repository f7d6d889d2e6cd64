/// <summary>
/// Two unsigned 32-bit halves, sizeLow and sizeHigh, each marshaled as U4; the struct is
/// COM-visible and marked as not CLS-compliant.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
[System.CLSCompliant(false)]
internal struct VersionPair
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    public uint sizeLow;
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
    public uint sizeHigh;
}
