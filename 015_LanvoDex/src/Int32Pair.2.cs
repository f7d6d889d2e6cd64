/*
 * COM-visible pair of integers, each marshalled as a four-byte I4.
 */
using System.Runtime.InteropServices;

[ComVisible(true)]
internal struct Int32Pair
{
	[MarshalAs(UnmanagedType.I4)]
	public int First;

	[MarshalAs(UnmanagedType.I4)]
	public int Second;
}
