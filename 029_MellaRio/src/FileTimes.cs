/*
 * Bundles three FILETIME stamps, two Guids and two uint fields; the uint fields make it
 * non-CLS-compliant.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

[CLSCompliant(false)]
internal struct FileTimes
{
	public FILETIME CreationTime;

	public Guid ClassId;

	public FILETIME LastAccessTime;

	public uint Attributes;

	public Guid FormatId;

	public uint Reserved;

	public FILETIME LastWriteTime;
}
