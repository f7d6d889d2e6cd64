/*
 * Declares a COM enumerator over storage entries with Next, Skip, Reset and Clone. The declaration
 * order fixes its vtable slots.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0000013b-0000-0000-c000-000000000046"), CLSCompliant(false)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IObjectEnumerator
{
    void Next(uint count, out IStatStorage item, out uint fetched);
    void Skip(uint count);
    void Reset();
    void Clone(out IObjectEnumerator enumerator);
}
