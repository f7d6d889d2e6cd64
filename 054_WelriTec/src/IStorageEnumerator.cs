/*
 * Declares a COM enumerator that fills StorageInfo records. Each method returns an int status, and
 * the declaration order fixes the vtable slots.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0000000d-0000-0000-C000-000000000046"), CLSCompliant(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStorageEnumerator
{
    int Next(uint count, ref StorageInfo info, ref uint fetched);
    int Skip(uint count);
    int Reset();
    int Clone(ref IStorageEnumerator enumerator);
}
