/*
 * Groups a volume serial with a file index split across two fields.
 */
using System;

[CLSCompliant(false)]
internal struct FileHandleInfo
{
	public uint VolumeSerial;
	public uint IndexHigh;
	public IntPtr IndexLow;
}
