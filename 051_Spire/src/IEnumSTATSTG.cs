/*
 * COM enumerator over the storage entries that IStorage.EnumElements returns; because it is an
 * IUnknown interface, its declaration order fixes the vtable slots.
 */
using System;
using System.Runtime.InteropServices;

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000d-0000-0000-c000-000000000046")]
interface IEnumSTATSTG
{
    int Clone(out IEnumSTATSTG enumerator);
    int Next([In] UInt32 count, out quavivo9 element, out uint fetched);
    int RemoteNext([In] UInt32 count, out quavivo9 element, out uint fetched);
    int Reset();
    int Skip([In] UInt32 count);
}
