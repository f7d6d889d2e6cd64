/*
 * COM structured-storage interface, bound by its well-known IID, for creating, opening, copying,
 * moving, renaming and deleting streams and sub-storages, and for committing or reverting changes.
 * It derives from IUnknown, so calls bind by vtable slot in declaration order, and methods must
 * not be reordered, added or removed. Stat and EnumElements hand back quavivo9 entries,
 * EnumElements through IEnumSTATSTG.
 */
using System;
using System.Runtime.InteropServices;

[InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000b-0000-0000-c000-000000000046")]
[ComConversionLoss()]
interface IStorage
{
    int CreateStream([In] string name, [In] UInt32 mode, [In] UInt32 reserved1, [In] UInt32 reserved2, out UCOMIStream stream);
    int OpenStream([In] string name, [In] IntPtr reserved1, [In] UInt32 mode, [In] UInt32 reserved2, out UCOMIStream stream);
    int CreateStorage([In] string name, [In] UInt32 mode, [In] UInt32 reserved1, [In] UInt32 reserved2, out IStorage storage);
    int OpenStorage([In] string name, [In] IStorage priority, [In] UInt32 mode, [In] ref sprx exclude, [In] UInt32 reserved, out IStorage storage);
    int CopyTo([In] UInt32 excludeCount, [In] ref Guid excludeIds, [In] ref sprx exclude, [In] IStorage destination);
    int MoveElementTo([In] string name, [In] IStorage destination, [In] string newName, [In] UInt32 flags);
    int Commit([In] UInt32 commitFlags);
    int Revert();
    /// <summary>
    /// The returned enumerator walks the elements contained in this storage.
    /// </summary>
    int EnumElements([In] UInt32 reserved1, [In] IntPtr reserved2, [In] UInt32 reserved3, out IEnumSTATSTG enumerator);
    int DestroyElement([In] string name);
    int RenameElement([In] string oldName, [In] string newName);
    int SetElementTimes([In] string name, [In] ref sprek created, [In] ref sprek accessed, [In] ref sprek modified);
    int SetClass([In] ref Guid classId);
    int SetStateBits([In] uint stateBits, [In] uint mask);
    int Stat(out quavivo9 statistics, [In] uint statFlag);
}
