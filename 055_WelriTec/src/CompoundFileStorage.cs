/*
 * Wraps a COM structured-storage object (IStorage) and keeps two cached name lists for its child
 * storages and streams. The constructor fills both lists once by enumerating the native entries.
 * After that, the Contains and Remove methods check only these lists, CreateStream and
 * CreateStorage add to them, and opening does not change them. Each child storage is returned as a
 * new wrapper that holds its own native interface and enumerates its own entries. Callers should
 * dispose these wrappers when done.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Spire.CompoundFile.Doc.Native;
using WelriTec.Collections;

internal class CompoundFileStorage : ICompoundStorage, IDisposable
{
	private const string RootName = "_Root";

	/// <summary>
	/// Set in the constructor and nulled by Dispose; the methods use it without checking, so the
	/// object must not be used after Dispose.
	/// </summary>
	private IStorage storage;

	/// <summary>
	/// Stays null when the constructor receives a null or empty name.
	/// </summary>
	private string name;

	public IStorage NativeStorage
	{
		get
		{
			return storage;
		}
	}

	/// <summary>
	/// Filled once at construction and then kept in step only by this class's own create and remove
	/// calls; ContainsStorage reads only this list, not the native storage.
	/// </summary>
	private List<string> storageNames = new List<string>();

	private List<string> streamNames = new List<string>();

	private delegate void EntryCallback(StatEntry entry, object state);

	[CLSCompliant(false)]
	public CompoundFileStorage(IStorage storage, string name)
	{
		if (storage == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("ᝧᝨᜪ", 31433));
		}
		if (name != null && name.Length > 0)
		{
			this.name = name;
		}
		this.storage = storage;
		// Must run after storage is assigned, because enumeration calls storage.EnumElements.
		LoadEntryNames();
	}

	/// <summary>
	/// Releases the native reference if the object is collected without Dispose being called.
	/// </summary>
	~CompoundFileStorage()
	{
		Dispose();
	}

	private void LoadEntryNames()
	{
		storageNames.Clear();
		streamNames.Clear();
		// AddEntryName writes straight into the two fields, so no state object is needed.
		EnumerateEntries(new EntryCallback(AddEntryName), null);
	}

	/// <summary>
	/// Expects state to be a List&lt;string&gt;; any other object makes the cast throw
	/// InvalidCastException.
	/// </summary>
	private void AddStreamName(StatEntry entry, object state)
	{
		if (entry.Type == STGTY.STGTY_STREAM)
		{
			((List<string>)state).Add(entry.Name);
		}
	}

	private void AddStorageName(StatEntry entry, object state)
	{
		if (entry.Type == STGTY.STGTY_STORAGE)
		{
			((List<string>)state).Add(entry.Name);
		}
	}

	private void AddEntryName(StatEntry entry, object state)
	{
		if (entry.Type == STGTY.STGTY_STREAM)
		{
			if (streamNames != null)
			{
				streamNames.Add(entry.Name);
			}
		}
		else if (entry.Type == STGTY.STGTY_STORAGE)
		{
			if (storageNames != null)
			{
				storageNames.Add(entry.Name);
			}
		}
	}

	/// <summary>
	/// Walks the direct children one entry at a time and passes each to callback. A result of 0
	/// continues the walk; S_FALSE (1) or a fetch of zero entries ends it. Any other code throws
	/// ExternalException carrying that HRESULT.
	/// </summary>
	private void EnumerateEntries(EntryCallback callback, object state)
	{
		if (callback == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("", 10));
		}
		NativeEnumerator enumerator = null;
		// The zero and IntPtr.Zero arguments fill the reserved parameters of
		// IStorage.EnumElements.
		int result = storage.EnumElements(0u, IntPtr.Zero, 0u, ref enumerator);
		if (result != 0)
		{
			throw new ExternalException(ColumnCollection.b("", 10), result);
		}
		if (enumerator == null)
		{
			throw new SystemException(ColumnCollection.b("", 10));
		}
		result = enumerator.Reset();
		if (result != 0)
		{
			throw new ExternalException(ColumnCollection.b("", 10), result);
		}
		StatEntry entry = default(StatEntry);
		uint fetched = 0u;
		result = enumerator.Next(1u, ref entry, ref fetched);
		while (result == 0 && fetched == 1u)
		{
			callback(entry, state);
			result = enumerator.Next(1u, ref entry, ref fetched);
		}
		// Only 0 and 1 are accepted as the final result; for example, a negative failure HRESULT
		// throws.
		if (result > 1 || result < 0)
		{
			throw new ExternalException(ColumnCollection.b("", 10), result);
		}
		Marshal.ReleaseComObject(enumerator);
	}

	public StorageStream CreateStream(string streamName)
	{
		NativeStream ppstgChild = null;
		// STGM_CREATE replaces any existing element of the same name; the name is recorded so
		// ContainsStream sees it without enumerating again.
		storage.CreateStream(streamName, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE, 0u, 0u, ref ppstgChild);
		streamNames.Add(streamName);
		return new CompoundStream(ppstgChild, streamName);
	}

	public StorageStream OpenStream(string streamName)
	{
		storage.OpenStream(streamName, 0u, STGM.STGM_SHARE_EXCLUSIVE, 0u, out var nativeStream);
		return new CompoundStream(nativeStream, streamName);
	}

	StorageStream ICompoundStorage.OpenStream(string streamName)
	{
		return OpenStream(streamName);
	}

	/// <summary>
	/// Names that are not in the cached list are ignored silently, without touching the native
	/// storage.
	/// </summary>
	public void RemoveStream(string streamName)
	{
		if (ContainsStream(streamName))
		{
			storage.DestroyElement(streamName);
			streamNames.Remove(streamName);
		}
	}

	void ICompoundStorage.RemoveStream(string streamName)
	{
		RemoveStream(streamName);
	}

	public bool ContainsStream(string streamName)
	{
		return streamNames.Contains(streamName);
	}

	bool ICompoundStorage.ContainsStream(string streamName)
	{
		return ContainsStream(streamName);
	}

	/// <summary>
	/// Rejects null or empty names. A nonzero HRESULT throws with that code, and the returned
	/// wrapper enumerates the new, empty child at construction.
	/// </summary>
	public ICompoundStorage CreateStorage(string storageName)
	{
		if (storageName == null || storageName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("ᜎᜥᜪ", 24822));
		}
		int num = storage.CreateStorage(storageName, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE, 0u, 0u, out var childStorage);
		if (num != 0)
		{
			throw new ExternalException(ColumnCollection.b("ᜎᜥᜪ", 24822), num);
		}
		storageNames.Add(storageName);
		return new CompoundFileStorage(childStorage, storageName);
	}

	/// <summary>
	/// Opening an existing child leaves storageNames unchanged.
	/// </summary>
	public ICompoundStorage OpenStorage(string storageName)
	{
		if (storageName == null || storageName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("᜗ᜬᜪ", 11916));
		}
		int num = storage.OpenStorage(storageName, IntPtr.Zero, STGM.STGM_SHARE_EXCLUSIVE, IntPtr.Zero, 0u, out var childStorage);
		if (num != 0)
		{
			throw new ExternalException(ColumnCollection.b("᜗ᜬᜪ", 11916), num);
		}
		return new CompoundFileStorage(childStorage, storageName);
	}

	public void RemoveStorage(string storageName)
	{
		if (ContainsStorage(storageName))
		{
			storage.DestroyElement(storageName);
			storageNames.Remove(storageName);
		}
	}

	public bool ContainsStorage(string storageName)
	{
		return storageNames.Contains(storageName);
	}

	/// <summary>
	/// Flag 0 is STGC_DEFAULT.
	/// </summary>
	public void Commit()
	{
		storage.Commit(0u);
	}

	void ICompoundStorage.Commit()
	{
		Commit();
	}

	string[] ICompoundStorage.StreamNames
	{
		get
		{
			return StreamNames;
		}
	}

	/// <summary>
	/// Returns a copy, so callers cannot change the cache.
	/// </summary>
	public string[] StreamNames
	{
		get
		{
			return streamNames.ToArray();
		}
	}

	string[] ICompoundStorage.StorageNames
	{
		get
		{
			return StorageNames;
		}
	}

	public string[] StorageNames
	{
		get
		{
			return storageNames.ToArray();
		}
	}

	string ICompoundStorage.Name
	{
		get
		{
			return Name;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	/// <summary>
	/// Copies the given storage into this one as a child with the same name, deleting any existing
	/// child of that name first. Only CompoundFileStorage sources are supported; others throw
	/// NotImplementedException.
	/// </summary>
	public void CopyTo(ICompoundStorage source)
	{
		CompoundFileStorage sourceStorage = source as CompoundFileStorage;
		if (sourceStorage == null)
		{
			throw new NotImplementedException(ColumnCollection.b("", 19));
		}
		string text = source.Name;
		if (ContainsStorage(text))
		{
			RemoveStorage(text);
		}
		CompoundFileStorage targetStorage = CreateStorage(text) as CompoundFileStorage;
		try
		{
			sourceStorage.storage.CopyTo(0u, IntPtr.Zero, IntPtr.Zero, targetStorage.storage);
		}
		finally
		{
			// Releases the new child's native interface once the copy ends, whether it succeeded
			// or threw.
			targetStorage?.Dispose();
		}
	}

	public void CopyStream(StorageStream source)
	{
		string streamName = source.Name;
		StorageStream destroot;
		if (ContainsStream(streamName))
		{
			destroot = OpenStream(streamName);
		}
		else
		{
			destroot = CreateStream(source.Name);
		}
		try
		{
			// Truncation removes old tail bytes: with 100 old bytes and 40 new ones, 60 stale
			// bytes would otherwise remain.
			destroot.SetLength(0L);
			source.CopyTo(destroot);
		}
		finally
		{
			destroot?.Dispose();
		}
	}

	/// <summary>
	/// Calling it again does nothing, because storage is null after the first release.
	/// </summary>
	public void Dispose()
	{
		if (storage != null)
		{
			Marshal.FinalReleaseComObject(storage);
			GC.SuppressFinalize(storage);
			storage = null;
		}
	}
}
