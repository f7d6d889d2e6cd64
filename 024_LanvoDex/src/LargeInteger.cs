/*
 * Splits a 64-bit value into unsigned halves; the full value is HighPart shifted left by 32, plus
 * LowPart.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[ComVisible(true)]
internal struct LargeInteger
{
	[MarshalAs(UnmanagedType.U4)]
	public uint LowPart;
	[MarshalAs(UnmanagedType.U4)]
	public uint HighPart;
}
