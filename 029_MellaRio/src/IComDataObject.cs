/*
 * Declares the COM IDataObject interface under its well-known IID so managed code can call native
 * data objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// ComImport with InterfaceIsIUnknown means the method order below must match the native vtable
/// exactly, and reordering breaks every call.
/// </summary>
[ComImport]
[System.CLSCompliant(false)]
[Guid("0000010e-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IComDataObject
{
    /// <summary>
    /// PreserveSig stops failure HRESULTs from turning into exceptions, so callers must test each
    /// returned uint themselves.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetData(ref spr2449 format, ref spr1485 medium);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetDataHere(ref spr2449 format, ref spr1485 medium);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint QueryGetData(ref spr2449 format);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetCanonicalFormat(ref spr2449 format, ref spr2449 result);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint SetData(ref spr2449 format, ref spr1485 medium, int release);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint EnumFormats(uint direction, ref spr962 enumerator);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Advise(ref spr2449 format, uint flags, IntPtr sink, ref uint connection);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Unadvise(uint connection);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint EnumAdvise(ref IntPtr enumerator);
}
