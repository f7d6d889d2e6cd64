/// <summary>
/// Two signed 32-bit integers, each explicitly marshaled as I4, with the type marked visible to
/// COM.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
internal struct IntPair
{
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
	public int X;

	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
	public int Y;
}
