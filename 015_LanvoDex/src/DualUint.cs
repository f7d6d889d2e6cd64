/// <summary>
/// Two unsigned 32-bit halves, each marshaled as U4; it is marked CLSCompliant(false) because uint
/// is not CLS-compliant.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
[System.CLSCompliant(false)]
internal struct DualUint
{
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
	public uint Low;

	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
	public uint High;
}
