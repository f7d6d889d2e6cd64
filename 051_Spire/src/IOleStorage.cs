/*
 * COM interface over a structured-storage object, declared as IUnknown-based, so the runtime binds
 * each method by its position in this declaration. Reordering, adding or removing members shifts
 * every later slot. The storage stream classes use it to open or create a child stream inside a
 * storage file and to commit that storage.
 */
using System;
using System.Runtime.InteropServices;

[Guid("0000000b-0000-0000-c000-000000000046")]
[ComConversionLoss]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IOleStorage
{
	/// <summary>
	/// StorageStreamWriter calls this with the same name it passed when creating the storage file,
	/// and treats a null stream as failure.
	/// </summary>
	int CreateStream([In] string name, [In] uint mode, [In] uint reserved1, [In] uint reserved2, out UCOMIStream stream);

	/// <summary>
	/// StorageStreamReader opens its stream by the file path it was given, so that name must match
	/// the one used at creation.
	/// </summary>
	int OpenStream([In] string name, [In] IntPtr reserved1, [In] uint mode, [In] uint reserved2, out UCOMIStream stream);

	int CreateStorage([In] string name, [In] uint mode, [In] uint reserved1, [In] uint reserved2, out IOleStorage storage);

	int OpenStorage([In] string name, [In] IOleStorage priority, [In] uint mode, [In] ref HandleInfo exclude, [In] uint reserved, out IOleStorage storage);

	int CopyTo([In] uint excludeCount, [In] ref Guid excludeIds, [In] ref HandleInfo exclude, [In] IOleStorage destination);

	int MoveElementTo([In] string name, [In] IOleStorage destination, [In] string newName, [In] uint flags);

	/// <summary>
	/// StorageStreamWriter.Close calls this with 0 only after its child stream has been committed.
	/// </summary>
	int Commit([In] uint flags);

	int Revert();

	int EnumElements([In] uint reserved1, [In] IntPtr reserved2, [In] uint reserved3, out IStatEnumerator enumerator);

	int DestroyElement([In] string name);

	int RenameElement([In] string oldName, [In] string newName);

	int SetElementTimes([In] string name, [In] ref NodeReference created, [In] ref NodeReference accessed, [In] ref NodeReference modified);

	int SetClass([In] ref Guid classId);

	int SetStateBits([In] uint stateBits, [In] uint mask);

	/// <summary>
	/// Fills a StorageEntry describing this storage rather than one of its streams.
	/// </summary>
	int Stat(out StorageEntry statistics, [In] uint flags);
}
