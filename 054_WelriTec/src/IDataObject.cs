/*
 * Declares the COM data object interface imported through IUnknown, which DataObject implements.
 * Each method carries PreserveSig, so the uint result is the raw HRESULT passed to the caller and
 * failures are not turned into exceptions. Members stay in vtable slot order.
 */
using System;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

[ComImport, CLSCompliant(false), Guid("0000010e-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IDataObject
{
    #region Methods

    /// <summary>
    /// Every format and medium argument is passed by ref, so the callee can overwrite the caller's
    /// structures, as DataObject.GetData does.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetData(ref FormatEtc format, ref StorageMedium medium);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetDataHere(ref FormatEtc format, ref StorageMedium medium);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint QueryGetData(ref FormatEtc format);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetCanonicalFormatEtc(ref FormatEtc formatIn, ref FormatEtc formatOut);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint SetData(ref FormatEtc format, ref StorageMedium medium, int release);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint EnumFormatEtc(uint direction, ref IFormatEnumerator enumerator);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint DAdvise(ref FormatEtc format, uint advise, nint sink, ref uint connection);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint DUnadvise(uint connection);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint EnumDAdvise(ref nint enumerator);

    #endregion
}
