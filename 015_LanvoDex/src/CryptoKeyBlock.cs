/*
 * Value type whose four arrays are marshalled inline at fixed lengths: two and four uint words,
 * then sixty-four and sixteen bytes.
 */
using System.Runtime.InteropServices;

internal struct CryptoKeyBlock
{
	/// <summary>
	/// ByValArray embeds each array in the native layout at its SizeConst length rather than as a
	/// pointer.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
	public uint[] Words2;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
	public uint[] Words4;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
	public byte[] Bytes64;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
	public byte[] Bytes16;
}
