// Written from its callers (CompoundFileStream.EnumerateElements, IStructuredStorage.EnumElements, CompoundStorageStream): the
// enumerator over the elements of a structured storage (the public Windows SDK IEnumSTATSTG, GUID 0000000d-0000-0000-C000-000000000046),
// handing back one StorageStat (STATSTG) per call; the slots are in the SDK's vtable order.
using System;
using System.Runtime.InteropServices;

[ComImport, Guid("0000000d-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), CLSCompliant(false)]
internal interface IEnumStatHandle
{
	[PreserveSig]
	int Next(uint count, ref StorageStat stat, ref uint fetched);

	int Skip(uint count);

	int Reset();

	int Clone(ref IEnumStatHandle clone);
}

// Written from its callers (OleObjectData.DetectObjectType, LoadFromStorage, WriteTypeRecord): the object's CompObj record
// ([MS-OLEDS] CompObjStream: user type, clipboard format, ProgID), read from and written to the object storage.
internal partial class OleObjectData
{
	private OleEmbeddedObject oleTypeRecord;
}
