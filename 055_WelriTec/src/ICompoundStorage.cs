/*
 * Declares a COM structured-storage interface derived directly from IUnknown. It has methods to
 * open and create streams and sub-storages, copy, move, rename and delete elements, enumerate
 * them, set times, class and state bits, commit or revert, and query status. Every method returns
 * an int status code instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using Spire.CompoundFile.Doc.Native;
using System.Runtime.InteropServices.ComTypes;

#pragma warning disable 0109
/// <summary>
/// The runtime maps these methods to vtable slots after the three IUnknown slots in declaration
/// order. Reordering, inserting or removing a member would shift every later slot.
/// </summary>
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0000000b-0000-0000-C000-000000000046"), CLSCompliant(false)]
internal interface ICompoundStorage
{
	// Methods
	int OpenStream([MarshalAs(UnmanagedType.LPWStr)] string name, STGM mode, uint reserved1, uint reserved2, ref sprở stream);
	/// <summary>
	/// Streams and storages are created through out parameters, while OpenStream takes its stream
	/// by ref.
	/// </summary>
	int CreateStream([MarshalAs(UnmanagedType.LPWStr)] string name, uint reserved1, STGM mode, uint reserved2, out sprở stream);
	int OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string name, STGM mode, uint reserved1, uint reserved2, out ICompoundStorage storage);
	int CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string name, IntPtr priority, STGM mode, IntPtr exclude, uint reserved, out ICompoundStorage storage);
	int CopyTo(uint excludeCount, IntPtr excludeIds, IntPtr exclude, ICompoundStorage destination);
	int MoveElementTo(string name, ICompoundStorage destination, string newName, uint flags);
	int Commit(uint flags);
	int Revert();
	int EnumElements(uint reserved1, IntPtr reserved2, uint reserved3, ref StatEntry entries);
	int DestroyElement(string name);
	int RenameElement(string oldName, string newName);
	int SetElementTimes(string name, ref System.Runtime.InteropServices.ComTypes.FILETIME created, ref System.Runtime.InteropServices.ComTypes.FILETIME accessed, ref System.Runtime.InteropServices.ComTypes.FILETIME modified);
	int SetClass(ref Guid classId);
	int SetStateBits(uint stateBits, uint mask);
	int Stat(ref StorageInfo info, uint flags);
}
