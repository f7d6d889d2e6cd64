/*
 * Carries an id, name strings, unsigned style and size values, UintPair bounds, a native handle, a
 * path and a checksum.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[CLSCompliant(false)]
struct NativeFontInfo
{
	public uint Id;
	public string Name, Family;
	public uint Flags, Style, Weight, Size, Extent;
	public UintPair Min, Max, Origin, Scale;
	public nint Handle;
	public uint Count;
	public string Path;
	public uint Checksum;
}
