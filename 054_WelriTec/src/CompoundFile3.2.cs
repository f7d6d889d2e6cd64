/*
 * Wraps a COM structured storage (compound file) as a .NET Stream: each instance holds one storage
 * and at most one open stream inside it, and Read, Write, Seek and SetLength go to that stream
 * through native interface calls, with nonzero HRESULTs turned into ExternalException. The storage
 * comes from a file path, from another Stream's bytes copied into HGlobal-backed lock bytes, from
 * a new file or memory block, or from a parent instance. Child streams and storages are looked up
 * in cached name lists that RefreshEntries rebuilds by enumerating the storage. A stream must be
 * opened or created before any stream operation, or CheckStream throws.
 */
using System.Runtime.InteropServices;
using System;
using System.IO;
using System.Collections.Generic;
using Spire.CompoundFile.Doc.Native;

internal class CompoundFile3 : Stream, IDisposable
{
	public const STGM ShareDenyWriteMode = STGM.STGM_SHARE_DENY_WRITE;
	public const STGM ShareExclusiveMode = STGM.STGM_SHARE_EXCLUSIVE;
	public const STGM CreateNewMode = STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE;
	public const STGM ReadWriteExclusiveMode = STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE;
	/// <summary>
	/// Chunk size SaveToStream reads from the lock bytes; a read that returns fewer bytes than this
	/// ends the copy.
	/// </summary>
	private const int BufferSize = 32768;
	public const STGM DirectReadMode = STGM.STGM_SHARE_DENY_NONE | STGM.STGM_DIRECT_SWMR;

	/// <summary>
	/// Null until OpenStreamWithMode or CreateStreamWithMode succeeds, and null again after Close.
	/// </summary>
	private IStreamCore stream;
	private IStorageFile storage;
	private bool disposed;
	private bool canRead;
	private bool canWrite;
	private bool canSeek;
	private bool transacted;
	private string filePath;
	private string streamName;
	private string storageName;
	private STGM storageMode;
	private STGM streamMode;
	private long position;
	/// <summary>
	/// Set only for memory-backed storages, by the Stream constructor and CreateInMemory;
	/// SaveToStream needs it.
	/// </summary>
	private IByteStream lockBytes;
	/// <summary>
	/// Stays -1 until a stream is opened, so Length reports -1 on an instance with no open stream.
	/// </summary>
	private long length = -1L;
	/// <summary>
	/// Direct child names, filled by RefreshEntries and consulted by the open and Has methods
	/// instead of querying the storage; Dispose sets both lists to null.
	/// </summary>
	private List<string> streamNames = new List<string>();
	private List<string> storageNames = new List<string>();

	/// <summary>
	/// Invoked by EnumerateEntries once per child entry, with the caller's state object passed
	/// through unchanged.
	/// </summary>
	internal delegate void EntryVisitor(StorageInfo entry, object state);

	public override bool CanRead
	{
		get { return canRead; }
	}

	public override bool CanSeek
	{
		get { return canSeek; }
	}

	public override bool CanWrite
	{
		get { return canWrite; }
	}

	public bool IsTransacted()
	{
		return transacted;
	}

	public override long Length
	{
		get { return length; }
	}

	public override long Position
	{
		get { return position; }
		// Routes through Seek so the field always holds the position the native stream reports.
		set { Seek(value, SeekOrigin.Begin); }
	}

	public string[] GetStreamNames()
	{
		return streamNames.ToArray();
	}

	public string[] GetStorageNames()
	{
		return storageNames.ToArray();
	}

	public IStorageFile GetRootStorage()
	{
		return storage;
	}

	public IStreamCore GetStream()
	{
		return stream;
	}

	public string GetStreamName()
	{
		return streamName;
	}

	public string GetStorageName()
	{
		return storageName;
	}

	public IByteStream GetLockBytes()
	{
		return lockBytes;
	}

	public string GetFilePath()
	{
		return filePath;
	}

	public override void Close()
	{
		// Releases the stream but keeps the storage, so another stream can be opened on the same
		// instance afterwards.
		base.Close();
		if (stream != null)
		{
			stream.__n5feceb66ffc86f38d952786c(0u);
			Marshal.FinalReleaseComObject(stream);
			GC.SuppressFinalize(stream);
			stream = null;
		}
		streamName = null;
	}

	public override void Flush()
	{
		Commit(STGC.STGC_DEFAULT);
		if (lockBytes != null)
			lockBytes.__n5feceb66ffc86f38d952786c();
	}

	public virtual void Commit(STGC flags)
	{
		// Transacted streams are committed on the stream itself and a failing HRESULT throws; for
		// every other mode the flags go to the storage instead.
		if ((streamMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
		{
			CheckStream();
			int result = stream.__n5feceb66ffc86f38d952786c((uint)flags);
			if (result != 0)
				throw new ExternalException("clp0040", result);
		}
		else
			storage.__n5feceb66ffc86f38d952786c((uint)flags);
	}

	public virtual void Revert()
	{
		// Does nothing unless the stream was opened with STGM_TRANSACTED.
		if ((streamMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
		{
			CheckStream();
			int result = stream.__n5feceb66ffc86f38d952786c();
			if (result != 0)
				throw new ExternalException("clp0041", result);
		}
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		long newPosition;
		CheckStream();
		int result = stream.__n5feceb66ffc86f38d952786c(offset, origin, out newPosition);
		if (result != 0)
			throw new ExternalException("clp0100", result);
		// Taken from the native result rather than computed from offset and origin, so the field
		// matches wherever the stream actually landed.
		position = newPosition;
		return position;
	}

	public override void SetLength(long value)
	{
		CheckStream();
		int result = stream.__n5feceb66ffc86f38d952786c((ulong)value);
		if (result != 0)
			throw new ExternalException("clp0055", result);
		// The cached length changes only after the native resize succeeds.
		length = value;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
			throw new ArgumentNullException("buffer");
		if (offset < 0)
			throw new ArgumentOutOfRangeException("offset");
		if (count < 0)
			throw new ArgumentOutOfRangeException("count");
		if (buffer.Length - offset < count)
			throw new ArgumentException("insufficient space in buffer");
		CheckStream();
		// When the position equals the cached length, returns 0 without a native call.
		if (length != position)
		{
			uint bytesRead = 0;
			// The native read fills from index 0, so with a nonzero offset the bytes land in a
			// temporary array and are copied across; for example offset 10, count 100 and 60 bytes
			// read copies 60 bytes into buffer[10..69].
			byte[] target = offset > 0 ? new byte[count] : buffer;
			int result = stream.__n5feceb66ffc86f38d952786c(target, (uint)count, ref bytesRead);
			if (result != 0)
				throw new ExternalException("clp0156", result);
			if (offset > 0)
				Buffer.BlockCopy(target, 0, buffer, offset, (int)bytesRead);
			// Advances by the bytes actually read, which can be fewer than count.
			position += bytesRead;
			return (int)bytesRead;
		}
		else
		{
			return 0;
		}
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		// CanWrite stays false unless the stream was opened with write or read-write access bits.
		if (!CanWrite)
			throw new ArgumentException("clp0253");
		if (buffer == null)
			throw new ArgumentNullException("buffer");
		if (offset < 0)
			throw new ArgumentOutOfRangeException("offset");
		if (count < 0)
			throw new ArgumentOutOfRangeException("count");
		if (buffer.Length - offset >= count)
		{
			CheckStream();
			uint writeCount = (uint)count;
			uint written = 0;
			byte[] source;
			// As in Read, the native write takes data from index 0, so a nonzero offset needs a
			// copy of just the count bytes.
			if (offset > 0)
			{
				source = new byte[count];
				Array.Copy(buffer, offset, source, 0, count);
			}
			else
				source = buffer;
			int result = stream.Write(source, writeCount, ref written);
			if (result != 0)
			{
				throw new ExternalException("clp0225", result);
			}
			position += written;
			// Length grows only when a write extends past the end; overwriting inside the stream
			// leaves it.
			if (length < position)
				length = position;
		}
		else
		{
			throw new ArgumentException("clp0254");
		}
	}

	/// <summary>
	/// Used by the factory methods, which set storage directly; such instances keep empty name
	/// lists until RefreshEntries runs.
	/// </summary>
	private CompoundFile3()
	{
	}

	public CompoundFile3(string filePath, STGM mode)
	{
		int result = 0;
		if (filePath == null)
			throw new ArgumentNullException("clp0205");
		// StgOpenStorage opens an existing compound file; mode sets access and sharing for the
		// root storage.
		if ((result = NativeMethods.StgOpenStorage(filePath, IntPtr.Zero, mode, IntPtr.Zero, 0u, out storage)) != 0)
			throw new ExternalException("clp0206" + filePath, result);
		RefreshEntries();
		this.filePath = filePath;
		storageMode = mode;
	}

	public CompoundFile3(string filePath, STGM mode, string streamName, STGM accessMode)
		: this(filePath, mode)
	{
		OpenStreamWithMode(streamName, accessMode);
	}

	/// <summary>
	/// The root is opened deny-write and the stream exclusive with access bits 0, which is
	/// read-only, so CanWrite is false.
	/// </summary>
	public CompoundFile3(string filePath, string streamName)
		: this(filePath, STGM.STGM_SHARE_DENY_WRITE, streamName, STGM.STGM_SHARE_EXCLUSIVE)
	{
	}

	public CompoundFile3(string filePath)
		: this(filePath, STGM.STGM_SHARE_DENY_WRITE)
	{
	}

	public CompoundFile3(CompoundFile3 parent, string streamName)
		: this(parent, streamName, STGM.STGM_SHARE_EXCLUSIVE)
	{
	}

	public CompoundFile3(CompoundFile3 parent, string streamName, STGM accessMode)
		: this(parent, streamName, STGM.STGM_SHARE_EXCLUSIVE, false)
	{
	}

	public CompoundFile3(CompoundFile3 parent, string streamName, STGM accessMode, bool create)
	{
		IntPtr unknown;
		if (parent == null)
			throw new ArgumentNullException("clp0195");
		if (parent.storage == null)
			throw new ArgumentException("clp0194");
		if (streamName == null)
			throw new ArgumentNullException("clp0195");
		// Round-trips the parent's storage through IUnknown to get a storage reference for this
		// instance; Marshal.Release drops the count GetIUnknownForObject added. The name lists are
		// copied, so later changes to one instance's lists do not show in the other.
		unknown = Marshal.GetIUnknownForObject(parent.storage);
		storage = (IStorageFile)Marshal.GetObjectForIUnknown(unknown);
		Marshal.Release(unknown);
		storageMode = parent.storageMode;
		storageNames.AddRange(parent.storageNames);
		streamNames.AddRange(parent.streamNames);
		// With create false the stream must already appear in the copied name list, or
		// OpenStreamWithMode throws.
		if (create)
			CreateStreamWithMode(streamName, accessMode);
		else
			OpenStreamWithMode(streamName, accessMode);
	}

	public CompoundFile3(Stream source, STGM mode)
	{
		int result = 0;
		int count;
		byte[] buffer;
		uint written;
		if (source is CompoundFile3)
			throw new ArgumentException("clp0203");
		if ((result = NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes)) != 0)
			throw new ExternalException("clp0210", result);
		// Copies only the bytes from the source's current position to its end, in a single Read
		// call into one array.
		count = (int)(source.Length - source.Position);
		buffer = new byte[count];
		source.Read(buffer, 0, count);
		// The bytes go to offset 0 of lock bytes created with deleteOnRelease true, so the HGlobal
		// memory belongs to lockBytes.
		if ((result = lockBytes.WriteAt(0ul, buffer, (uint)buffer.Length, out written)) != 0)
			throw new ExternalException("clp0210", result);
		if ((result = lockBytes.__n5feceb66ffc86f38d952786c()) != 0)
			throw new ExternalException("clp0210", result);
		// Opens the storage over the filled lock bytes, so the copied data is parsed as a compound
		// file.
		if ((result = NativeMethods.StgOpenStorageOnILockBytes(lockBytes, null, mode, 0, 0, out storage)) != 0)
			throw new ExternalException("clp0210", result);
		RefreshEntries();
		storageMode = mode;
	}

	public CompoundFile3(Stream source)
		: this(source, STGM.STGM_SHARE_EXCLUSIVE)
	{
	}

	/// <summary>
	/// Because the class lists IDisposable again, using blocks and IDisposable calls map to this
	/// method rather than Stream.Dispose; the disposed flag makes repeat calls no-ops.
	/// </summary>
	public new void Dispose()
	{
		if (!disposed)
		{
			disposed = true;
			Close();
			if (storage != null)
			{
				Marshal.ReleaseComObject(storage);
				storage = null;
			}
			if (lockBytes != null)
			{
				Marshal.FinalReleaseComObject(lockBytes);
				GC.SuppressFinalize(lockBytes);
				lockBytes = null;
			}
			storageName = null;
			disposed = true;
			storageNames = null;
			streamNames = null;
		}
	}

	public void OpenStreamExclusive(string name)
	{
		OpenStreamWithMode(name, STGM.STGM_SHARE_EXCLUSIVE);
	}

	public void OpenStreamWithMode(string name, STGM accessMode)
	{
		int result = 0;
		bool found = false;
		CheckStorage();
		if (name == null)
			throw new ArgumentNullException("clp0187");
		for (int index = 0; index < streamNames.Count; index++)
		{
			string candidate = streamNames[index];
			// Case-insensitive match; the name is replaced by the cached spelling so the native
			// call gets the stored name exactly.
			if (string.Compare(candidate, name, true) == 0)
			{
				found = true;
				name = candidate;
				break;
			}
		}
		if (!found)
			throw new ArgumentException("clp0178" + name);
		// Only one stream is held at a time, so any current stream is closed first.
		if (stream != null)
			Close();
		if ((result = storage.__n5feceb66ffc86f38d952786c(name, 0u, accessMode, 0u, out stream)) != 0)
			throw new ExternalException("clp0177", result);
		// GetStreamLength seeks on the new stream, so it must run after the stream is assigned;
		// position is then reset to 0.
		length = GetStreamLength();
		position = 0;
		// The low two STGM bits are the access mode: 0 read, 1 write, 2 read-write. STGM_READWRITE
		// | STGM_SHARE_EXCLUSIVE gives 2, so writable; STGM_SHARE_EXCLUSIVE alone gives 0, so
		// read-only.
		canWrite = ((int)accessMode & 3) > 0;
		canSeek = true;
		canRead = true;
		transacted = (accessMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED;
		streamName = name;
		streamMode = accessMode;
	}

	public CompoundFile3 OpenStorage(string name)
	{
		return OpenStorageWithMode(name, STGM.STGM_SHARE_EXCLUSIVE);
	}

	public CompoundFile3 OpenStorageWithMode(string name, STGM mode)
	{
		int result = 0;
		IStorageFile child;
		CompoundFile3 opened;
		if (name == null)
			throw new ArgumentNullException("clp0188");
		CheckStorage();
		// The returned instance holds the child storage and must be disposed by the caller; this
		// instance's name lists are unchanged.
		if ((result = storage.__n5feceb66ffc86f38d952786c(name, IntPtr.Zero, mode, IntPtr.Zero, 0u, out child)) != 0)
			throw new ExternalException("clp0190" + name, result);
		opened = new CompoundFile3();
		opened.storage = child;
		opened.storageName = name;
		opened.RefreshEntries();
		opened.storageMode = mode;
		return opened;
	}

	public CompoundFile3 CreateStorage(string name)
	{
		return OpenStorageWithAccess(name, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE);
	}

	public CompoundFile3 OpenStorageWithAccess(string name, STGM mode)
	{
		int result = 0;
		IStorageFile child;
		CompoundFile3 created;
		if (name == null)
			throw new ArgumentNullException("clp0191");
		CheckStorage();
		// Creates the child, replacing an existing one when mode includes STGM_CREATE; the name is
		// appended here so HasStorage sees it without a refresh.
		if ((result = storage.__n5feceb66ffc86f38d952786c(name, mode, 0u, 0u, out child)) != 0)
			throw new ExternalException("clp0192" + name, result);
		created = new CompoundFile3();
		created.storage = child;
		created.storageName = name;
		created.RefreshEntries();
		created.storageMode = mode;
		storageNames.Add(name);
		return created;
	}

	public void CreateStream(string name)
	{
		CreateStreamWithMode(name, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE);
	}

	public void CreateStreamWithMode(string name, STGM accessMode)
	{
		int result;
		if ((result = storage.__n5feceb66ffc86f38d952786c(name, accessMode, 0u, 0u, ref stream)) != 0)
			throw new ExternalException("clp0206", result);
		streamName = name;
		streamNames.Add(name);
		position = 0;
		canWrite = ((int)accessMode & 3) > 0;
		canSeek = true;
		canRead = true;
		transacted = (accessMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED;
		// Rebuilds both lists from the storage, so the cached names end up as the enumeration
		// reports them rather than as the name appended above.
		RefreshEntries();
	}

	public void SaveToStream(Stream target)
	{
		byte[] buffer;
		uint bytesRead;
		int result;
		if (target == null)
			throw new ArgumentNullException("target");
		if (lockBytes != null)
		{
			buffer = new byte[BufferSize];
			bytesRead = (uint)buffer.Length;
			// Reads 32768-byte chunks at increasing offsets until a read comes back short; 70000
			// bytes gives reads of 32768, 32768 and 4464, then stops.
			for (long offset = 0; bytesRead >= BufferSize; offset += BufferSize)
			{
				if ((result = lockBytes.__n5feceb66ffc86f38d952786c((ulong)offset, buffer, BufferSize, out bytesRead)) == 0)
				{
					target.Write(buffer, 0, (int)bytesRead);
				}
				else
					throw new ExternalException("clp0252", result);
			}
		}
		else
			throw new ArgumentNullException("lockBytes");
	}

	public string FindStreamName(string name)
	{
		if (name == null)
			throw new ArgumentNullException("clp0177");
		// Unlike HasStream, null or empty names throw here, and matching ignores case, returning
		// the stored spelling or null.
		if (name.Length == 0)
			throw new ArgumentException("clp0180");
		for (int index = 0; index < streamNames.Count; index++)
		{
			string candidate = streamNames[index];
			if (string.Compare(candidate, name, true) == 0)
				return candidate;
		}
		return null;
	}

	public bool HasStream(string name)
	{
		if (name == null || name.Length == 0)
			return false;
		for (int index = 0; index < streamNames.Count; index++)
		{
			// Exact, case-sensitive comparison against the cached list, so the spelling must match
			// what enumeration returned.
			if (streamNames[index].Equals(name))
				return true;
		}
		return false;
	}

	public bool HasStorage(string name)
	{
		if (name == null || name.Length == 0)
			return false;
		for (int index = 0; index < storageNames.Count; index++)
		{
			if (storageNames[index].Equals(name))
				return true;
		}
		return false;
	}

	public int DestroyElement(string name)
	{
		// Returns the raw HRESULT instead of throwing, and the cached name lists are not updated.
		return storage.__n5feceb66ffc86f38d952786c(name);
	}

	public static void CopyStorage(CompoundFile3 source, CompoundFile3 target)
	{
		string name;
		bool exists;
		if (source == null)
			throw new ArgumentNullException("source");
		if (target == null)
			throw new ArgumentNullException("target");
		name = source.GetStorageName();
		// Only instances with a storageName, meaning child storages from OpenStorage or
		// CreateStorage, can be copied; a root opened from a path has none.
		if (name == null)
			throw new ArgumentException("clp0196");
		exists = target.HasStorage(name);
		// Reuses a same-named child in the target if the cached list has one, else creates it;
		// using disposes that child after both native calls.
		using (CompoundFile3 destination = exists ? target.OpenStorage(name) : target.CreateStorage(name))
		{
			source.GetRootStorage().__n5feceb66ffc86f38d952786c(0u, IntPtr.Zero, IntPtr.Zero, destination.GetRootStorage());
			target.GetRootStorage().__n5feceb66ffc86f38d952786c(0u);
		}
	}

	public static CompoundFile3 CreateFile(string path)
	{
		IStorageFile created;
		int result;
		// The new instance has no lockBytes and no refreshed name lists, so SaveToStream on it
		// throws.
		if ((result = NativeMethods.StgCreateDocfile(path, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE, 0u, out created)) != 0)
			throw new ExternalException("clp0259", result);
		CompoundFile3 file = new CompoundFile3();
		file.storage = created;
		return file;
	}

	public static CompoundFile3 CreateInMemory()
	{
		IByteStream bytes;
		IStorageFile created;
		int result;
		if ((result = NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out bytes)) != 0)
			throw new ExternalException("clp0229", result);
		// The lock bytes are kept on the instance so SaveToStream can later copy the whole memory
		// block out.
		if ((result = NativeMethods.StgCreateDocfileOnILockBytes(bytes, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE, 0, out created)) != 0)
			throw new ExternalException("clp0229", result);
		CompoundFile3 file = new CompoundFile3();
		file.storage = created;
		file.lockBytes = bytes;
		return file;
	}

	private void CheckStorage()
	{
		if (storage == null)
			throw new ArgumentNullException("storage", "clp0164");
	}

	private void CheckStream()
	{
		if (stream == null)
			throw new ArgumentNullException("stream", "clp0115");
	}

	private long GetStreamLength()
	{
		CheckStream();
		// Seek updates the position field on each call; the final seek restores it, so only the
		// end offset is returned as a side result.
		long currentPosition = Seek(0, SeekOrigin.Current);
		long endPosition = Seek(0, SeekOrigin.End);
		Seek(currentPosition, SeekOrigin.Begin);
		return endPosition;
	}

	/// <summary>
	/// Builds a fresh list each call and leaves the cached lists untouched.
	/// </summary>
	private List<string> CollectStreamNames()
	{
		List<string> names = new List<string>();
		EnumerateEntries(new EntryVisitor(AddStreamName), names);
		return names;
	}

	private List<string> CollectStorageNames()
	{
		List<string> names = new List<string>();
		EnumerateEntries(new EntryVisitor(AddStorageName), names);
		return names;
	}

	private void RefreshEntries()
	{
		// Clearing first keeps repeated refreshes from duplicating names.
		storageNames.Clear();
		streamNames.Clear();
		EnumerateEntries(new EntryVisitor(RegisterEntry), null);
	}

	private void AddStreamName(StorageInfo entry, object state)
	{
		if (entry.ndq == STGTY.STGTY_STREAM)
			((List<string>)state).Add(entry.ndp);
	}

	private void AddStorageName(StorageInfo entry, object state)
	{
		if (entry.ndq == STGTY.STGTY_STORAGE)
			((List<string>)state).Add(entry.ndp);
	}

	private void RegisterEntry(StorageInfo entry, object state)
	{
		if (entry.ndq == STGTY.STGTY_STREAM)
		{
			// The lists can be null after Dispose, so entries are dropped rather than added.
			if (streamNames != null)
				streamNames.Add(entry.ndp);
		}
		else if (entry.ndq == STGTY.STGTY_STORAGE)
		{
			if (storageNames != null)
				storageNames.Add(entry.ndp);
		}
	}

	private void EnumerateEntries(EntryVisitor visitor, object state)
	{
		IStorageEnumerator enumerator = null;
		int result = 0;
		StorageInfo entry;
		uint fetched;
		if (visitor == null)
			throw new ArgumentNullException("visitor");
		CheckStorage();
		if ((result = storage.__n5feceb66ffc86f38d952786c(0u, IntPtr.Zero, 0u, ref enumerator)) != 0)
			throw new ExternalException("clp0123", result);
		if (enumerator == null)
			throw new SystemException("clp0108");
		// This enumerator call must return 0 before any entry is fetched.
		if ((result = enumerator.__n5feceb66ffc86f38d952786c()) != 0)
			throw new ExternalException("clp0123", result);
		entry = default(StorageInfo);
		fetched = 0;
		result = enumerator.__n5feceb66ffc86f38d952786c(1u, ref entry, ref fetched);
		// Fetches one entry per call while the HRESULT is 0 and one entry came back; the end is
		// normally signalled by S_FALSE (1), which is accepted, while negative or larger codes
		// throw.
		while (result == 0 && fetched == 1u)
		{
			visitor(entry, state);
			result = enumerator.__n5feceb66ffc86f38d952786c(1u, ref entry, ref fetched);
		}
		if (result < 0 || result > 1)
			throw new ExternalException("clp0123", result);
		Marshal.FinalReleaseComObject(enumerator);
		GC.SuppressFinalize(enumerator);
	}
}
