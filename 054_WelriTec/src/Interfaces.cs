/*
 * Declares managed views of three IUnknown-based COM structured-storage interfaces: a storage that
 * creates and opens streams and child storages, an enumerator over its elements, and a property
 * set store. IStorage.EnumElements hands back an IEnumSTATSTG2 whose Next fills StatEntry records,
 * while INativePropertyStorage reads and writes values addressed by NativeVariantData specs.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Spire.CompoundFile.Doc.Native;
using Spire.CompoundFile.Doc.Collections;

/// <summary>
/// The Guid is the interface ID the runtime asks a native object for. Because the type is
/// IUnknown-based, calls bind to vtable slots in the order the members are declared below, so
/// inserting, removing or reordering a member shifts every later call onto the wrong native method.
/// </summary>
[Guid("0000000b-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
	System.CLSCompliant(false)]
internal interface IStorage
{
	int CreateStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode,
		uint reserved1, uint reserved2, ref IStream ppstm);

	int OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName
		, uint reserved1       // void*       reserved1;
		, STGM grfMode        // DWORD       grfMode;
		, uint reserved2       // DWORD       reserved2;
		, out IStream ppstm);     // IStream**   ppstm;


	int CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode,
		uint reserved1, uint reserved2, out IStorage ppstg);

	/// <summary>
	/// pstgPriority and snbExclude are passed as raw native pointers rather than marshaled objects,
	/// so the caller supplies the address value directly.
	/// </summary>
	int OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName
		,  nint pstgPriority         // IStorage*   pstgPriority;
		, STGM grfMode              // DWORD       grfMode;
		,  nint snbExclude      // SNB         snbExclude;
		, uint reserved           // DWORD       reserved;
		, out IStorage ppstg);      // IStorage**  ppstg;

	int CopyTo(uint ciidExclude, nint rgiidExclude,
		nint snbExclude, IStorage pstgDest);

	int MoveElementTo(string pwcsName, IStorage pstgDest,
		string pwcsNewName, uint grfFlags);

	int Commit(uint grfCommitFlags);

	int Revert();

	int EnumElements(uint reserved1, nint reserved2,
		uint reserved3, ref IEnumSTATSTG2 ppEnum);

	int DestroyElement(string pwcsName);

	int RenameElement(string pwcsOldName, string pwcsNewName);
	int SetElementTimes(string pwcsName, ref System.Runtime.InteropServices.ComTypes.FILETIME pctime, ref System.Runtime.InteropServices.ComTypes.FILETIME patime, ref System.Runtime.InteropServices.ComTypes.FILETIME pmtime);

	int SetClass(ref Guid clsid);

	int SetStateBits(uint grfStateBits, uint grfMask);

	int Stat(ref StatEntry pStatStg, uint grfStatFlag);
};


[Guid("0000000d-0000-0000-C000-000000000046"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[System.CLSCompliant(false)]
internal interface IEnumSTATSTG2
{
	/// <summary>
	/// rgelt refers to a single StatEntry, so each call has room for one record; pceltFetched
	/// reports how many were written.
	/// </summary>
	int Next(uint celt, ref StatEntry rgelt, ref uint pceltFetched);
	int Skip(uint celt);
	int Reset();
	int Clone(ref IEnumSTATSTG2 ppenum);
}

[System.CLSCompliant(false)]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[ComConversionLoss]
[Guid("00000138-0000-0000-c000-000000000046")]
internal interface INativePropertyStorage
{
	/// <summary>
	/// specs and values are parallel arrays of count entries. values is marked In and Out, so the
	/// values read are copied back into the caller's array, whereas WriteProperties only passes its
	/// values in.
	/// </summary>
	void ReadProperties(uint count, [In, MarshalAs(UnmanagedType.LPArray)] NativeVariantData[] specs, [In, Out, MarshalAs(UnmanagedType.LPArray)] PropertyValue[] values);
	void WriteProperties(uint count, [In, MarshalAs(UnmanagedType.LPArray)] NativeVariantData[] specs, [In, MarshalAs(UnmanagedType.LPArray)] PropertyValue[] values, int firstId);
	void GetPropertyInfo(uint count, ref NativeVariantData spec);
	void GetPropertyName(uint count, ref uint propId, [MarshalAs(UnmanagedType.LPWStr)] out string name);
	void SetPropertyName(uint count, ref uint propId, [MarshalAs(UnmanagedType.LPWStr)] ref string name);
	void DeletePropertyRange(uint count, ref uint propId);
	void Truncate(uint flags);
	void Flush();
	void GetStorageInfo(out StorageInfo info);
	void SetTimes(ref System.Runtime.InteropServices.ComTypes.FILETIME created, ref System.Runtime.InteropServices.ComTypes.FILETIME accessed, ref System.Runtime.InteropServices.ComTypes.FILETIME modified);
	void SetClassId(ref Guid classId);
	void SetBehavior(ref BehaviorFlags flags);
	void ReadLocalizedProperty(uint count, ref NativeVariantData spec, nint buffer);
	void WriteLocalizedProperty(uint count, ref NativeVariantData spec, nint buffer, PID propId);
	void CommitWithFlags(STGC flags);
}
