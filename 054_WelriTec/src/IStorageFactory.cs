/*
 * Declares an imported COM factory that creates, opens, deletes and enumerates storages keyed by a
 * format id.
 */
using Spire.CompoundFile.Doc.Native;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[CLSCompliant(false), ComConversionLoss, ComImport, Guid("0000013a-0000-0000-c000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStorageFactory
{
    void Create(ref Guid formatId, ref Guid classId, uint flags, STGM mode, out IComStorageAccess storage);
    /// <summary>
    /// Only Open carries PreserveSig, so it returns a raw status code that callers must check. For
    /// ComImport interfaces, a failure in Create, Delete or Enumerate surfaces as an exception
    /// instead.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    int Open(ref Guid formatId, STGM mode, out IComStorageAccess storage);
    void Delete(ref Guid formatId);
    void Enumerate(out IObjectEnumerator enumerator);
}
