/*
 * COM enumerator interface imported by its GUID; PreserveSig makes every method return its HRESULT
 * as uint instead of throwing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport, CLSCompliant(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("00000103-0000-0000-c000-000000000046")]
internal interface IEntryCollection
{
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Clone(ref IEntryCollection other);
    /// <summary>
    /// Next requests count items; fetched reports how many came back.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Next([In] uint count, ref ClipboardData2 items, ref uint fetched);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Reset();
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Skip([In] uint count);
}
