/*
 * Declares the COM property-set storage interface, keyed by format Guid. Only Open keeps
 * PreserveSig and returns the raw HRESULT, so callers can test for a missing set; the other
 * methods surface failures as exceptions.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;
using Spire.CompoundFile.Doc.Native;

[Guid("0000013a-0000-0000-c000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComConversionLoss, CLSCompliant(false)]
internal interface IPropertySetContainer
{
    void Create(ref System.Guid formatId, ref System.Guid classId, uint flags, STGM mode, out IStorageHandle storage);
    [PreserveSig]
    int Open(ref System.Guid formatId, STGM mode, out IStorageHandle storage);
    void Delete(ref System.Guid formatId);
    void Enum(out IRootStorage enumerator);
}
