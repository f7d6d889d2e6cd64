/*
 * Gathers into one record for native transfer a format, a name, a COM storage medium, flag,
 * status, mode and size words, an owner target, a Guid and a COM context object. Strings marshal
 * as wide-character pointers, each uint as a four-byte unsigned value, and Context as an IUnknown
 * pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

/// <summary>
/// Marked as not CLS-compliant because its public fields use uint, which the CLS does not include.
/// </summary>
[CLSCompliant(false)]
internal struct DataTransferBlock
{
	[MarshalAs(UnmanagedType.U4)]
	public uint Format;

	[MarshalAs(UnmanagedType.LPWStr)]
	public string Name;

	[MarshalAs(UnmanagedType.Struct)]
	public STGMEDIUM Medium;

	[MarshalAs(UnmanagedType.U4)]
	public uint Flags;

	[MarshalAs(UnmanagedType.U4)]
	public uint Reserved;

	[MarshalAs(UnmanagedType.LPWStr)]
	public string Label;

	[MarshalAs(UnmanagedType.U4)]
	public uint Code;

	[MarshalAs(UnmanagedType.U4)]
	public uint Status;

	[MarshalAs(UnmanagedType.U4)]
	public uint Mode;

	[MarshalAs(UnmanagedType.U4)]
	public uint Size;

	[MarshalAs(UnmanagedType.Struct)]
	public TransferTarget Owner;

	public Guid Identifier;

	[MarshalAs(UnmanagedType.IUnknown)]
	public object Context;

	[MarshalAs(UnmanagedType.U4)]
	public uint Version;
}
