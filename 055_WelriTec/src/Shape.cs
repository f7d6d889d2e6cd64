/*
 * Declares interop contracts for compound storage, byte streams and property-set containers,
 * together with small provider interfaces, a storage-medium struct and a subdocument source. The
 * storage interface creates and opens nested storages and streams, and reads, writes and seeks on
 * those streams go through the byte-stream interface. The property-set container opens property
 * storages identified by a format GUID. The remaining interfaces expose a stream by key, a count,
 * content items and a position-based subdocument cursor.
 */
using System;
using System.Xml;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Native;
using System.IO;
using System.Runtime.InteropServices;
using WelriTec.Core;
using WelriTec.Interface;

/// <summary>
/// IUnknown-based interfaces bind members to vtable slots by declaration order, so reordering or
/// inserting members changes which native method gets called.
/// </summary>
[Guid("0000000b-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[CLSCompliant(false)]
interface ICompoundStorage
{
    /// <summary>
    /// LPWStr passes names as null-terminated UTF-16 pointers; grfMode carries STGM access and
    /// sharing flags.
    /// </summary>
    int CreateStream(
        [MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
        STGM grfMode,
        uint reserved1,
        uint reserved2,
        ref IByteStream ppstm);

    int OpenStream(
        [MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
        uint reserved1,
        STGM grfMode,
        uint reserved2,
        out IByteStream ppstm);

    int OpenStorage(
        [MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
        STGM grfMode,
        uint reserved1,
        uint reserved2,
        out ICompoundStorage ppstg);

    int OpenStorageAt(
        [MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
        IntPtr pstgPriority,
        STGM grfMode,
        IntPtr SNB,
        uint reserved2,
        out ICompoundStorage ppstg);

    int CopyElementsTo(
        uint ciidExclude,
        IntPtr rgiidExclude,
        IntPtr snbExclude,
        ICompoundStorage pstgDest);

    int MoveElement(
        string pwcsName,
        ICompoundStorage pstgDest,
        string pwcsNewName,
        uint grfFlags);

    int Commit(uint grfCommitFlags);
    int Revert();

    int EnumElements(
        uint reserved1,
        IntPtr reserved2,
        uint reserved3,
        ref IDfEnumSTATSTG ppenum);

    int DestroyElement(string pwcsName);

    int RenameElement(
        string pwcsOldName,
        string pwcsNewName);

    int SetElementTimes(
        string pwcsName,
        ref System.Runtime.InteropServices.ComTypes.FILETIME pctime,
        ref System.Runtime.InteropServices.ComTypes.FILETIME patime,
        ref System.Runtime.InteropServices.ComTypes.FILETIME pmtime);

    int SetClassId(ref Guid clsid);

    int SetStateBits(
        uint grfStateBits,
        uint grfMask);

    int Stat(ref StatInfo pStatStg, uint grfStatFlag);
}

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComConversionLoss]
[CLSCompliant(false)]
[Guid("0000013a-0000-0000-c000-000000000046")]
interface IPropertySetContainer
{
    void CreatePropertyStorage(
        ref Guid rfmtid,
        ref Guid pclsid,
        uint grfFlags,
        STGM grfMode,
        out IPropertyStorage ppprstg);

    /// <summary>
    /// PreserveSig hands back the status code as the int instead of turning a failure into an
    /// exception, so callers must check it, unlike the void members around it.
    /// </summary>
    [PreserveSig]
    int OpenPropertyStorage(
        ref Guid rfmtid,
        STGM grfMode,
        out IPropertyStorage ppprstg);

    void SetClass(ref Guid clsid);

    void EnumeratePropertyStorages(out ElementEnumerator ppenum);
}

interface IStreamProvider
{
    Stream OpenStream(StreamKey key);
}

[CLSCompliant(false)]
[Guid("0000000c-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
interface IByteStream
{
    /// <summary>
    /// The byte array marshals as a native buffer; cb is the requested count, and the count
    /// actually read comes back through pcbRead.
    /// </summary>
    int Read([MarshalAs(UnmanagedType.LPArray)] byte[] pv, uint cb, ref uint pcbRead);

    int Write([MarshalAs(UnmanagedType.LPArray)] byte[] pv, uint cb, ref uint pcbWritten);

    int Seek(long dlibMove, SeekOrigin dwOrigin, out long plibNewPosition);

    int SetSize(ulong libNewSize);

    int CopyTo(IByteStream pstm, ulong cb, ref ulong pcbRead, ref ulong pcbWritten);

    int Commit(uint grfCommitFlags);

    int Revert();

    int LockRegion(ulong libOffset, ulong cb, uint dwLockType);

    int UnlockRegion(ulong libOffset, ulong cb, uint dwLockType);

    int Stat(ref StatInfo pstatstg, uint grfStatFlag);

    int Clone(ref IByteStream ppstm);
}

interface ICountable
{
    int Count { get; }
}

/// <summary>
/// Pairs a medium type tag with a native handle and an owner pointer.
/// </summary>
struct StorageMedium
{
    public TYMED MediumType;
    public IntPtr Handle;
    public IntPtr Owner;
}

interface IItemsProvider
{
    ContentItemCollection Items { get; }
}

/// <summary>
/// Subdocument source with a movable cursor: Reset and SetPosition change the value reported by
/// Position.
/// </summary>
[CLSCompliant(false)]
interface ISubdocumentSource : IContentSource
{
    WordSubdocument SubdocumentType { get; }
    HeaderType HeaderKind { get; }
    int Position { get; }
    void Reset();
    void SetPosition(int position);
}
