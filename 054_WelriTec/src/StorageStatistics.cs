/*
 * Statistics for one storage element: name, type, size, three FILETIME stamps, mode, lock flags,
 * class id and state bits. Struct fields lay out sequentially, so their order matters when
 * marshalling, and Name marshals as a wide-character string pointer.
 */
using System;
using System.Runtime.InteropServices;

[CLSCompliant(false)]
internal struct StorageStatistics
{ 

	[MarshalAs(UnmanagedType.LPWStr)]     public string Name;
	internal CellMergeState StorageType;
	public ulong Size;
	public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
	public System.Runtime.InteropServices.ComTypes.FILETIME AccessTime;
	public System.Runtime.InteropServices.ComTypes.FILETIME WriteTime;
	public uint Mode;
	public SearchOptions LockFlags;
	public Guid ClassId;
	public uint StateBits;
	public uint Reserved;
}
