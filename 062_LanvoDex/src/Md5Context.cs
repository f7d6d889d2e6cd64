/*
 * MD5 working state, with a two-word count, four-word state, 64-byte block buffer and 16-byte
 * digest, each marshaled inline at that fixed size.
 */
using System.Runtime.InteropServices;

internal struct Md5Context
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public uint[] Count;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public uint[] State;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
	public byte[] Buffer;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
	public byte[] Digest;
}
