/*
 * Pairs two unsigned 32-bit values, each marshaled as a four-byte unsigned integer and visible to
 * COM.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
[System.Runtime.InteropServices.ComVisible(true)]
struct ComUintPair
{
	[MarshalAs(UnmanagedType.U4)]
	public uint Low, High;
}
