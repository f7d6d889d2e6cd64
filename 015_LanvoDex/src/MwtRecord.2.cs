/*
 * Pairs a NativeMatrix transform with a native MWT_DATA payload in one struct.
 */
using System.Diagnostics.CodeAnalysis;

struct MwtRecord
{
	public NativeMatrix Transform;
	public LanvoDex.Native.MWT_DATA Payload;
}
