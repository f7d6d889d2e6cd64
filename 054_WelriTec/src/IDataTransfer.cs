/*
 * Declares an imported COM interface for data transfer. It can fetch data in a described format,
 * test or canonicalise formats, set data, list formats, and manage change notifications. Every
 * method carries PreserveSig, so the raw status code comes back as a uint instead of raising an
 * exception. Callers must test the high bit themselves.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[ComImport, Guid("0000010e-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), CLSCompliant(false)]
internal interface IDataTransfer
{
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetData(ref FormatEtcData format, ref MediumData medium);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetDataHere(ref FormatEtcData format, ref MediumData medium);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint QueryGetData(ref FormatEtcData format);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetCanonicalFormat(ref FormatEtcData format, ref FormatEtcData result);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint SetData(ref FormatEtcData format, ref MediumData medium, int release);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint EnumFormats(uint direction, ref IFormatEnumerator enumerator);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Advise(ref FormatEtcData format, uint flags, IntPtr sink, ref uint connection);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint Unadvise(uint connection);
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint EnumAdvise(ref IntPtr enumerator);
}
