/*
 * Declares a COM structured-storage interface. Through it managed code creates, opens, copies,
 * moves, renames and destroys the streams and sub-storages of a compound file, and commits or
 * reverts changes. CreateStorage and OpenStorage return the same interface, so nested storages are
 * reached by calling it again on each result.
 */
#nullable disable
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Spire.CompoundFile.Doc.Native;

/// <summary>
/// With ComImport and an IUnknown-based interface, the runtime calls these methods by vtable slot.
/// Their order must not change, because inserting or reordering a method would call the wrong
/// native function.
/// </summary>
[CLSCompliant(false)]
[ComImport]
[Guid("0000000b-0000-0000-C000-000000000046")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface INativeStorage
{
	/// <summary>
	/// The element names in CreateStream, OpenStream, CreateStorage and OpenStorage are marshalled
	/// as null-terminated UTF-16 strings.
	/// </summary>
	int CreateStream(
		[MarshalAs(UnmanagedType.LPWStr)]string name,
		STGM mode,
		uint reserved1,
		uint reserved2,
		ref StreamHandle stream);

	int OpenStream(
		[MarshalAs(UnmanagedType.LPWStr)]string name,
		uint reserved1,
		STGM mode,
		uint reserved2,
		out StreamHandle stream);

	int CreateStorage(
		[MarshalAs(UnmanagedType.LPWStr)]string name,
		STGM mode,
		uint reserved1,
		uint reserved2,
		out INativeStorage storage);

	int OpenStorage(
		[MarshalAs(UnmanagedType.LPWStr)]string name,
		IntPtr priority,
		STGM mode,
		IntPtr exclude,
		uint reserved,
		out INativeStorage storage);

	int CopyTo(
		uint excludeCount,
		IntPtr excludeIids,
		IntPtr excludeNames,
		INativeStorage destination);

	int MoveElementTo(
		string name,
		INativeStorage destination,
		string newName,
		uint flags);

	int Commit(
		uint flags);

	int Revert();

	int EnumElements(
		uint reserved1,
		IntPtr reserved2,
		uint reserved3,
		ref EnumHandle enumerator);

	int DestroyElement(
		string name);

	int RenameElement(
		string oldName,
		string newName);

	int SetElementTimes(
		string name,
		ref System.Runtime.InteropServices.ComTypes.FILETIME created,
		ref System.Runtime.InteropServices.ComTypes.FILETIME accessed,
		ref System.Runtime.InteropServices.ComTypes.FILETIME modified);

	int SetClass(
		ref Guid classId);

	int SetStateBits(
		uint stateBits,
		uint mask);

	int Stat(
		ref StatStorageInfo statistics,
		uint flags);
}
