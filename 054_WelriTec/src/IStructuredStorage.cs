/*
 * Declares the COM structured storage interface imported through IUnknown. A storage holds named
 * streams and nested storages, each opened or created here and handed back as an IByteStream or an
 * IStructuredStorage. Member order is the vtable order, so it must not change. Methods report
 * their outcome as int status codes.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;
using Spire.CompoundFile.Doc.Native;

[ComImport, Guid("0000000b-0000-0000-C000-000000000046"), CLSCompliant(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IStructuredStorage
{
    /// <summary>
    /// CreateStream passes its stream by ref, while OpenStream and CreateStorage use out. A
    /// CreateStream caller must therefore assign the variable first, for example to null.
    /// </summary>
    int CreateStream([MarshalAs(UnmanagedType.LPWStr)] string name, STGM mode, uint reserved1, uint reserved2, ref IByteStream stream);

    int OpenStream([MarshalAs(UnmanagedType.LPWStr)] string name, uint reserved1, STGM mode, uint reserved2, out IByteStream stream);

    int CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string name, STGM mode, uint reserved1, uint reserved2, out IStructuredStorage storage);

    int OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string name, nint priority, STGM mode, nint exclude, uint reserved, out IStructuredStorage storage);

    int CopyTo(uint excludeCount, nint excludeIds, nint excludeNames, IStructuredStorage destination);

    int MoveElementTo(string name, IStructuredStorage destination, string newName, uint flags);

    int Commit(uint flags);

    int Revert();

    int EnumElements(uint reserved1, nint reserved2, uint reserved3, ref IEnumStatHandle enumerator);

    int DestroyElement(string name);

    int RenameElement(string oldName, string newName);

    int SetElementTimes(string name, ref System.Runtime.InteropServices.ComTypes.FILETIME creationTime, ref System.Runtime.InteropServices.ComTypes.FILETIME accessTime, ref System.Runtime.InteropServices.ComTypes.FILETIME modifiedTime);

    int SetClass(ref System.Guid classId);

    int SetStateBits(uint stateBits, uint mask);

    /// <summary>
    /// Fills a caller-supplied StorageStat, whose Name comes back as a wide string.
    /// </summary>
    int Stat(ref StorageStat stat, uint flags);
}
