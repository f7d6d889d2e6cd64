/*
 * Declares a COM storage interface. It creates and opens child streams and storages, copies and
 * moves elements, commits or reverts changes, and enumerates, destroys and renames entries. It can
 * also set element times, the class id and state bits, and report status. Every method returns an
 * int status code. The declaration order fixes the vtable slots that native code calls through, so
 * members must not be reordered.
 */
using Spire.CompoundFile.Doc.Native;
using System;
using System.Runtime.InteropServices;

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000b-0000-0000-C000-000000000046"), CLSCompliant(false)]
internal interface IStorageFile
{
    /// <summary>
    /// CreateStream returns its stream by ref, unlike OpenStream's out, so C# requires the caller's
    /// variable to be assigned before the call.
    /// </summary>
    int CreateStream([MarshalAs(UnmanagedType.LPWStr)] string name, STGM mode, uint reserved1, uint reserved2, ref IStreamCore stream);
    int OpenStream([MarshalAs(UnmanagedType.LPWStr)] string name, uint reserved1, STGM mode, uint reserved2, out IStreamCore stream);
    int CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string name, STGM mode, uint reserved1, uint reserved2, out IStorageFile storage);
    int OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr priority, STGM mode, IntPtr exclude, uint reserved, out IStorageFile storage);
    int CopyTo(uint excludeCount, IntPtr excludeIds, IntPtr excludeNames, IStorageFile destination);
    /// <summary>
    /// Strings from here down carry no LPWStr attribute, so they marshal with the interop default
    /// for interface methods, BSTR, rather than as wide-string pointers.
    /// </summary>
    int MoveElementTo(string name, IStorageFile destination, string newName, uint flags);
    int Commit(uint flags);
    int Revert();
    int EnumElements(uint reserved1, IntPtr reserved2, uint reserved3, ref IStorageEnumerator enumerator);
    int DestroyElement(string name);
    int RenameElement(string oldName, string newName);
    int SetElementTimes(string name, ref System.Runtime.InteropServices.ComTypes.FILETIME creationTime, ref System.Runtime.InteropServices.ComTypes.FILETIME accessTime, ref System.Runtime.InteropServices.ComTypes.FILETIME modificationTime);
    int SetClass(ref Guid classId);
    int SetStateBits(uint stateBits, uint mask);
    /// <summary>
    /// Stat writes into the caller's StorageInfo, whose Name field marshals as a wide-string
    /// pointer.
    /// </summary>
    int Stat(ref StorageInfo info, uint flags);
}
