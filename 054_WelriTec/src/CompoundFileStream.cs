/// <summary>
/// Wraps a Windows structured-storage (compound file) object and one of its streams as a .NET
/// Stream. A root instance comes from a file path, from the remaining bytes of another Stream
/// copied into an HGlobal-backed byte store, or from CreateFile or CreateInMemory; OpenStorage and
/// CreateStorage return child instances for substorages. Element names are enumerated into cached
/// stream and storage lists, which OpenFile and the Contains methods search instead of querying the
/// storage again. One stream at a time is held in comStream. Read, Write, Seek and SetLength
/// forward to it and keep its position and length in fields; Close releases only that stream, while
/// Dispose also releases the storage and byte store.
/// </summary>
internal class CompoundFileStream : System.IO.Stream, System.IDisposable
{
	public const Spire.CompoundFile.Doc.Native.STGM ShareDenyWrite = Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_DENY_WRITE;

	public const Spire.CompoundFile.Doc.Native.STGM ShareExclusive = Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE;

	/// <summary>
	/// Same flag combination that Create, CreateStorage, CreateFile and CreateInMemory pass inline:
	/// read-write, exclusive, replacing any existing element.
	/// </summary>
	public const Spire.CompoundFile.Doc.Native.STGM CreateReadWrite = Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.Doc.Native.STGM.STGM_CREATE;

	public const Spire.CompoundFile.Doc.Native.STGM OpenReadWrite = Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE;

	/// <summary>
	/// Chunk size WriteFromStream uses when copying the in-memory byte store out, and also its
	/// end-of-data test.
	/// </summary>
	private const int BufferSize = 32768;

	public const Spire.CompoundFile.Doc.Native.STGM ReadOnlyDirectSwmr = Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_DENY_NONE | Spire.CompoundFile.Doc.Native.STGM.STGM_DIRECT_SWMR;

	/// <summary>
	/// The one stream currently open on the storage; null until OpenFile or CreateWithMode succeeds
	/// and again after Close.
	/// </summary>
	private IByteStream comStream;

	private IStructuredStorage storage;

	private bool disposed;

	private bool canRead;

	private bool canWrite;

	private bool canSeek;

	private bool transacted;

	private string fileName;

	private string currentPath;

	private string openedName;

	private Spire.CompoundFile.Doc.Native.STGM storageMode;

	private Spire.CompoundFile.Doc.Native.STGM streamMode;

	private long position;

	/// <summary>
	/// Set only when the storage lives in HGlobal memory (the Stream constructor or
	/// CreateInMemory); WriteFromStream needs it and Flush flushes it.
	/// </summary>
	private IRawByteStore lockBytes;

	/// <summary>
	/// Reports -1 through Length until OpenFile measures an opened stream.
	/// </summary>
	private long length = -1L;

	/// <summary>
	/// Names cached by LoadElementNames, plus names added by CreateWithMode and CreateStorage
	/// without re-enumerating; lookups only see what this list holds.
	/// </summary>
	private System.Collections.Generic.List<string> streamNames = new System.Collections.Generic.List<string>();

	private System.Collections.Generic.List<string> storageNames = new System.Collections.Generic.List<string>();

	/// <summary>
	/// Called by EnumerateElements once per element, with the caller's state object passed through
	/// unchanged.
	/// </summary>
	internal delegate void StorageEnumCallback(StorageStat entry, object state);

	public override bool CanRead
	{
		get
		{
			return canRead;
		}
	}

	public override bool CanSeek
	{
		get
		{
			return canSeek;
		}
	}

	public override bool CanWrite
	{
		get
		{
			return canWrite;
		}
	}

	public bool IsTransacted()
	{
		return transacted;
	}

	public override long Length
	{
		get
		{
			return length;
		}
	}

	public override long Position
	{
		get
		{
			return position;
		}
		set
		{
			// Routed through Seek so the native seek pointer and the cached position field stay in
			// step.
			Seek(value, System.IO.SeekOrigin.Begin);
		}
	}

	public string[] GetStreamNames()
	{
		return streamNames.ToArray();
	}

	public string[] GetStorageNames()
	{
		return storageNames.ToArray();
	}

	public IStructuredStorage GetStorage()
	{
		return storage;
	}

	public IByteStream GetComStream()
	{
		return comStream;
	}

	public string GetCurrentPath()
	{
		return currentPath;
	}

	public string GetOpenedName()
	{
		return openedName;
	}

	public IRawByteStore GetLockBytes()
	{
		return lockBytes;
	}

	public string GetFileName()
	{
		return fileName;
	}

	/// <summary>
	/// Releases only the open stream, keeping the storage, so OpenFile can later open another
	/// stream on the same instance.
	/// </summary>
	public override void Close()
	{
		base.Close();
		if (comStream != null)
		{
			// Commits the stream before its COM reference is dropped; the return code is not
			// checked here.
			comStream.Commit(0u);
			System.Runtime.InteropServices.Marshal.FinalReleaseComObject(comStream);
			System.GC.SuppressFinalize(comStream);
			comStream = null;
		}
		currentPath = null;
	}

	public override void Flush()
	{
		// Flush commits and then, for memory-backed storage, also flushes the underlying byte
		// store.
		CommitChanges(Spire.CompoundFile.Doc.Native.STGC.STGC_DEFAULT);
		if (lockBytes != null)
		{
			lockBytes.Flush();
		}
	}

	public virtual void CommitChanges(Spire.CompoundFile.Doc.Native.STGC flags)
	{
		// The stream itself needs a commit only when it was opened with STGM_TRANSACTED; the
		// storage is committed in every case.
		if ((streamMode & Spire.CompoundFile.Doc.Native.STGM.STGM_TRANSACTED) == Spire.CompoundFile.Doc.Native.STGM.STGM_TRANSACTED)
		{
			EnsureStream();
			int num = comStream.Commit((uint)flags);
			if (num != 0)
			{
				throw new System.Runtime.InteropServices.ExternalException("Error committing stream", num);
			}
		}
		storage.Commit((uint)flags);
	}

	public virtual void RevertToLastCommit()
	{
		// Reverting applies only to a transacted stream; for any other stream this method does
		// nothing.
		if ((streamMode & Spire.CompoundFile.Doc.Native.STGM.STGM_TRANSACTED) == Spire.CompoundFile.Doc.Native.STGM.STGM_TRANSACTED)
		{
			EnsureStream();
			int num = comStream.Revert();
			if (num != 0)
			{
				throw new System.Runtime.InteropServices.ExternalException("Error reverting stream", num);
			}
		}
	}

	public override long Seek(long offset, System.IO.SeekOrigin origin)
	{
		EnsureStream();
		long newPosition;
		int num = comStream.Seek(offset, origin, out newPosition);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error seeking stream", num);
		}
		// The position field takes the value the native Seek reports, so SeekOrigin.Current and
		// End resolve against the native pointer.
		position = newPosition;
		return position;
	}

	public override void SetLength(long value)
	{
		EnsureStream();
		int num = comStream.SetSize((ulong)value);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error setting stream size", num);
		}
		// Keeps the cached length in step so Read's end-of-stream check and the Length property
		// use the new size.
		length = value;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (buffer == null)
		{
			throw new System.ArgumentNullException("buffer");
		}
		if (offset < 0)
		{
			throw new System.ArgumentOutOfRangeException("offset");
		}
		if (count < 0)
		{
			throw new System.ArgumentOutOfRangeException("count");
		}
		if (buffer.Length - offset < count)
		{
			throw new System.ArgumentException("Buffer is too small");
		}
		EnsureStream();
		// Returns 0 without calling the native Read when the cached position equals the cached
		// length.
		if (length == position)
		{
			return 0;
		}
		uint bytesRead = 0u;
		uint bytesToRead = (uint)count;
		// The native Read fills its buffer from index 0, so when offset is positive the data goes
		// into a temporary array and is copied to buffer[offset] afterwards; for example offset 4,
		// count 10 reads into a 10-byte array and copies the bytes actually read to buffer[4..].
		byte[] target = (offset > 0) ? new byte[count] : buffer;
		int num = comStream.Read(target, bytesToRead, ref bytesRead);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error reading stream", num);
		}
		if (offset > 0)
		{
			System.Buffer.BlockCopy(target, 0, buffer, offset, (int)bytesRead);
		}
		// Advances by the count actually read, which can be smaller than count near the end of the
		// stream.
		position += bytesRead;
		return (int)bytesRead;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		if (!CanWrite)
		{
			throw new System.ArgumentException("Stream is not writable");
		}
		if (buffer == null)
		{
			throw new System.ArgumentNullException("buffer");
		}
		if (offset < 0)
		{
			throw new System.ArgumentOutOfRangeException("offset");
		}
		if (count < 0)
		{
			throw new System.ArgumentOutOfRangeException("count");
		}
		if (buffer.Length - offset < count)
		{
			throw new System.ArgumentException("Buffer is too small");
		}
		EnsureStream();
		uint bytesToWrite = (uint)count;
		uint bytesWritten = 0u;
		// The native Write reads from index 0, so a positive offset first copies
		// buffer[offset..offset+count) into a new array.
		byte[] source = (offset > 0) ? new byte[count] : buffer;
		if (offset > 0)
		{
			System.Array.Copy(buffer, offset, source, 0, count);
		}
		int num = comStream.Write(source, bytesToWrite, ref bytesWritten);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error writing stream", num);
		}
		position += bytesWritten;
		// Length only grows: writing inside existing data leaves it unchanged, while writing past
		// the end raises it to the new position.
		if (length < position)
		{
			length = position;
		}
	}

	/// <summary>
	/// Used by OpenStorage, CreateStorage, CreateFile and CreateInMemory, which assign the storage
	/// and related fields directly after construction.
	/// </summary>
	private CompoundFileStream()
	{
	}

	public CompoundFileStream(string path, Spire.CompoundFile.Doc.Native.STGM mode)
	{
		if (path == null)
		{
			throw new System.ArgumentNullException("filename");
		}
		// Opens an existing compound file; the resulting instance has no open stream until
		// OpenFile is called.
		int num = NativeMethods.StgOpenStorage(path, System.IntPtr.Zero, mode, System.IntPtr.Zero, 0u, out storage);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error opening storage " + path, num);
		}
		// The name cache must be filled before OpenFile can find any stream.
		LoadElementNames();
		fileName = path;
		storageMode = mode;
	}

	public CompoundFileStream(string path, Spire.CompoundFile.Doc.Native.STGM storageAccess, string streamName, Spire.CompoundFile.Doc.Native.STGM streamAccess)
		: this(path, storageAccess)
	{
		// Runs after the storage constructor, so the name cache that OpenFile searches is already
		// loaded.
		OpenFile(streamName, streamAccess);
	}

	public CompoundFileStream(string path, string streamName)
		: this(path, Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_DENY_WRITE, streamName, Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE)
	{
	}

	public CompoundFileStream(string path)
		: this(path, Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_DENY_WRITE)
	{
	}

	public CompoundFileStream(CompoundFileStream parent, string name)
		: this(parent, name, Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE)
	{
	}

	public CompoundFileStream(CompoundFileStream parent, string name, Spire.CompoundFile.Doc.Native.STGM mode)
		: this(parent, name, mode, false)
	{
	}

	public CompoundFileStream(CompoundFileStream parent, string name, Spire.CompoundFile.Doc.Native.STGM mode, bool create)
	{
		if (parent == null)
		{
			throw new System.ArgumentNullException("parent");
		}
		if (parent.storage == null)
		{
			throw new System.ArgumentException("The object the substorage was retrieved from has been closed.");
		}
		if (name == null)
		{
			throw new System.ArgumentNullException("name");
		}
		// Gets the parent's storage through its IUnknown pointer and then releases the extra
		// reference that GetIUnknownForObject added.
		nint iUnknownForObject = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(parent.storage);
		storage = (IStructuredStorage)System.Runtime.InteropServices.Marshal.GetObjectForIUnknown(iUnknownForObject);
		System.Runtime.InteropServices.Marshal.Release(iUnknownForObject);
		storageMode = parent.storageMode;
		// The parent's cached names are copied because OpenFile only opens streams that are listed
		// in streamNames.
		storageNames.AddRange(parent.storageNames);
		streamNames.AddRange(parent.streamNames);
		if (create)
		{
			CreateWithMode(name, mode);
		}
		else
		{
			OpenFile(name, mode);
		}
	}

	public CompoundFileStream(System.IO.Stream source, Spire.CompoundFile.Doc.Native.STGM mode)
	{
		if (source is CompoundFileStream)
		{
			throw new System.ArgumentException("You cannot create a compound file on top of another compound file.");
		}
		int num = NativeMethods.CreateILockBytesOnHGlobal(System.IntPtr.Zero, true, out lockBytes);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error opening ILockBytes", num);
		}
		// Only the bytes from the source's current position to its end are copied into the HGlobal
		// byte store, starting at offset 0.
		int num2 = (int)(source.Length - source.Position);
		byte[] array = new byte[num2];
		source.Read(array, 0, num2);
		num = lockBytes.WriteAt(0uL, array, (uint)array.Length, out var _);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error writing to memory", num);
		}
		num = lockBytes.Flush();
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error setting the size of ILockBytes", num);
		}
		// The storage is opened over the in-memory copy, so later changes do not reach the source
		// stream; WriteFromStream copies them out.
		num = NativeMethods.StgOpenStorageOnILockBytes(lockBytes, null, mode, System.IntPtr.Zero, 0, out storage);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error opening storage on ILockBytes", num);
		}
		LoadElementNames();
		storageMode = mode;
	}

	public CompoundFileStream(System.IO.Stream source)
		: this(source, Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE)
	{
	}

	/// <summary>
	/// The class lists IDisposable again, so a using block or an IDisposable call reaches this
	/// method rather than Stream's Dispose. The disposed flag makes repeated calls return at once.
	/// </summary>
	public void Dispose()
	{
		if (disposed)
		{
			return;
		}
		disposed = true;
		// Close releases the open stream first; the storage and byte store are released after it.
		Close();
		if (storage != null)
		{
			System.Runtime.InteropServices.Marshal.ReleaseComObject(storage);
			storage = null;
		}
		if (lockBytes != null)
		{
			System.Runtime.InteropServices.Marshal.FinalReleaseComObject(lockBytes);
			System.GC.SuppressFinalize(lockBytes);
			lockBytes = null;
		}
		openedName = null;
		disposed = true;
		// The name lists are set to null, so AddElementName checks for null before adding names.
		storageNames = null;
		streamNames = null;
	}

	public void Open(string name)
	{
		OpenFile(name, Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE);
	}

	public void OpenFile(string name, Spire.CompoundFile.Doc.Native.STGM mode)
	{
		EnsureStorage();
		if (name == null)
		{
			throw new System.ArgumentNullException("name");
		}
		if (comStream != null)
		{
			Close();
		}
		bool flag = false;
		// The name is matched case-insensitively against the cache, and the stored spelling is
		// used for the native call; for example "data" opens a stream cached as "Data".
		for (int i = 0; i < streamNames.Count; i++)
		{
			string text = streamNames[i];
			if (string.Compare(text, name, ignoreCase: true) == 0)
			{
				flag = true;
				name = text;
				break;
			}
		}
		if (!flag)
		{
			throw new System.ArgumentException("No stream with the name of " + name);
		}
		int num = storage.OpenStream(name, 0u, mode, 0u, out comStream);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error opening stream", num);
		}
		// GetStreamLength seeks through the new stream, so position is reset to 0 after it.
		length = GetStreamLength();
		position = 0L;
		// The low two STGM bits hold the access mode; STGM_WRITE or STGM_READWRITE sets them,
		// while read-only leaves both clear.
		canWrite = ((int)mode & 3) > 0;
		canSeek = true;
		canRead = true;
		// 0x10000 is the STGM_TRANSACTED bit, which decides whether CommitChanges and
		// RevertToLastCommit act on the stream.
		transacted = ((int)mode & 0x10000) > 0;
		currentPath = name;
		streamMode = mode;
	}

	public CompoundFileStream OpenStorage(string name)
	{
		return OpenStorage(name, Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE);
	}

	public CompoundFileStream OpenStorage(string name, Spire.CompoundFile.Doc.Native.STGM mode)
	{
		if (name == null)
		{
			throw new System.ArgumentNullException("name");
		}
		EnsureStorage();
		IStructuredStorage compoundFile = null;
		int num = storage.OpenStorage(name, System.IntPtr.Zero, mode, System.IntPtr.Zero, 0u, out compoundFile);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error opening storage " + name, num);
		}
		// The child gets its own storage and name cache; openedName is what marks it as a
		// substorage for CopyStorage.
		CompoundFileStream obj = new CompoundFileStream
		{
			storage = compoundFile,
			openedName = name
		};
		obj.LoadElementNames();
		obj.storageMode = mode;
		return obj;
	}

	public CompoundFileStream CreateStorage(string name)
	{
		return CreateStorage(name, Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.Doc.Native.STGM.STGM_CREATE);
	}

	public CompoundFileStream CreateStorage(string name, Spire.CompoundFile.Doc.Native.STGM mode)
	{
		if (name == null)
		{
			throw new System.ArgumentNullException("name");
		}
		EnsureStorage();
		IStructuredStorage compoundFile = null;
		int num = storage.CreateStorage(name, mode, 0u, 0u, out compoundFile);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error creating or accessing storage " + name, num);
		}
		CompoundFileStream obj = new CompoundFileStream
		{
			storage = compoundFile,
			openedName = name,
			storageMode = mode
		};
		compoundFile = null;
		obj.LoadElementNames();
		// Adds the new substorage to this parent's cache so ContainsStorage finds it without
		// enumerating again.
		storageNames.Add(name);
		return obj;
	}

	public void Create(string name)
	{
		CreateWithMode(name, Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.Doc.Native.STGM.STGM_CREATE);
	}

	public void CreateWithMode(string name, Spire.CompoundFile.Doc.Native.STGM mode)
	{
		// Replaces comStream without closing the previous one, unlike OpenFile, and does not set
		// the length field.
		int num = storage.CreateStream(name, mode, 0u, 0u, ref comStream);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error creating or accessing stream", num);
		}
		currentPath = name;
		streamNames.Add(name);
		position = 0L;
		canWrite = ((int)mode & 3) > 0;
		canSeek = true;
		canRead = true;
		transacted = ((int)mode & 0x10000) > 0;
		// Rebuilds both name caches from the storage right after the name was added by hand.
		LoadElementNames();
	}

	/// <summary>
	/// Copies the whole in-memory compound file into the given stream; for 70000 bytes the reads
	/// return 32768, 32768 and 4464 bytes, and the short third read ends the loop. When the size is
	/// an exact multiple of 32768, a last read of 0 bytes ends it.
	/// </summary>
	public void WriteFromStream(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException("stream");
		}
		if (lockBytes == null)
		{
			throw new System.ArgumentNullException("This storage was not created from a stream");
		}
		byte[] array = new byte[BufferSize];
		long offset = 0L;
		while (true)
		{
			uint bytesRead;
			int num = lockBytes.ReadAt((ulong)offset, array, BufferSize, out bytesRead);
			if (num != 0)
			{
				throw new System.Runtime.InteropServices.ExternalException("Error reading second stream", num);
			}
			stream.Write(array, 0, (int)bytesRead);
			if (bytesRead < BufferSize)
			{
				break;
			}
			offset += BufferSize;
		}
	}

	/// <summary>
	/// Unlike ContainsStream, this lookup ignores case and returns the stored spelling, or null
	/// when nothing matches.
	/// </summary>
	public string FindStreamName(string name)
	{
		if (name == null)
		{
			throw new System.ArgumentNullException("name");
		}
		if (name.Length == 0)
		{
			throw new System.ArgumentException("Empty strings not supported for stream names");
		}
		for (int i = 0; i < streamNames.Count; i++)
		{
			string text = streamNames[i];
			if (string.Compare(text, name, ignoreCase: true) == 0)
			{
				return text;
			}
		}
		return null;
	}

	/// <summary>
	/// Case-sensitive exact match against the cached names only; null or empty input returns false.
	/// </summary>
	public bool ContainsStream(string name)
	{
		if (name == null || name.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < streamNames.Count; i++)
		{
			if (streamNames[i].Equals(name))
			{
				return true;
			}
		}
		return false;
	}

	public bool ContainsStorage(string name)
	{
		if (name == null || name.Length == 0)
		{
			return false;
		}
		for (int i = 0; i < storageNames.Count; i++)
		{
			if (storageNames[i].Equals(name))
			{
				return true;
			}
		}
		return false;
	}

	public int CheckStorageFile(string name)
	{
		// Removes the named element from the storage and returns the native result code without
		// throwing.
		return storage.DestroyElement(name);
	}

	/// <summary>
	/// Copies an opened substorage into the destination under the same name, reusing an existing
	/// substorage there or creating one.
	/// </summary>
	public static void CopyStorage(CompoundFileStream source, CompoundFileStream destination)
	{
		if (source == null)
		{
			throw new System.ArgumentNullException("source");
		}
		if (destination == null)
		{
			throw new System.ArgumentNullException("destination");
		}
		string text = source.GetOpenedName();
		if (text == null)
		{
			// A root instance has no openedName, so only instances returned by OpenStorage or
			// CreateStorage can be copied.
			throw new System.ArgumentException("Not able to copy the root storage here");
		}
		bool flag = destination.ContainsStorage(text);
		CompoundFileStream target = (flag ? destination.OpenStorage(text) : destination.CreateStorage(text));
		try
		{
			// Copies every element of the source storage into the target, then commits the
			// destination so the copy is written.
			source.GetStorage().CopyTo(0u, System.IntPtr.Zero, System.IntPtr.Zero, target.GetStorage());
			destination.GetStorage().Commit(0u);
		}
		finally
		{
			// The target is disposed even when the copy or the commit throws.
			target?.Dispose();
		}
	}

	public static CompoundFileStream CreateFile(string path)
	{
		IStructuredStorage compoundFile;
		int num = NativeMethods.StgCreateDocfile(path, Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.Doc.Native.STGM.STGM_CREATE, 0u, out compoundFile);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error creating storage file", num);
		}
		// The new file is empty, so the name caches start empty and LoadElementNames is not
		// needed.
		return new CompoundFileStream
		{
			storage = compoundFile
		};
	}

	public static CompoundFileStream CreateInMemory()
	{
		int num = NativeMethods.CreateILockBytesOnHGlobal(System.IntPtr.Zero, true, out var iLockBytes);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error opening ILockBytes", num);
		}
		num = NativeMethods.StgCreateDocfileOnILockBytes(iLockBytes, Spire.CompoundFile.Doc.Native.STGM.STGM_READWRITE | Spire.CompoundFile.Doc.Native.STGM.STGM_SHARE_EXCLUSIVE | Spire.CompoundFile.Doc.Native.STGM.STGM_CREATE, 0, out var ppstgOpen);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error opening storage on ILockBytes", num);
		}
		// The byte store is kept along with the storage so WriteFromStream can later copy the
		// whole file out of memory.
		return new CompoundFileStream
		{
			storage = ppstgOpen,
			lockBytes = iLockBytes
		};
	}

	private void EnsureStorage()
	{
		if (storage == null)
		{
			throw new System.ArgumentNullException("root node", "root node");
		}
	}

	private void EnsureStream()
	{
		if (comStream == null)
		{
			throw new System.ArgumentNullException("stream", "stream");
		}
	}

	/// <summary>
	/// Measures the length by seeking to the end and back to the saved offset; Seek updates the
	/// position field along the way.
	/// </summary>
	private long GetStreamLength()
	{
		EnsureStream();
		long offset = Seek(0L, System.IO.SeekOrigin.Current);
		long result = Seek(0L, System.IO.SeekOrigin.End);
		Seek(offset, System.IO.SeekOrigin.Begin);
		return result;
	}

	private System.Collections.Generic.List<string> CollectStreamNames()
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		EnumerateElements(AddStreamName, list);
		return list;
	}

	private System.Collections.Generic.List<string> CollectStorageNames()
	{
		System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
		EnumerateElements(AddStorageName, list);
		return list;
	}

	/// <summary>
	/// Both caches are cleared before enumerating, so names added earlier by hand are replaced by
	/// what the storage reports.
	/// </summary>
	private void LoadElementNames()
	{
		storageNames.Clear();
		streamNames.Clear();
		EnumerateElements(AddElementName, null);
	}

	private void AddStreamName(StorageStat entry, object state)
	{
		if (entry.Type == Spire.CompoundFile.Doc.Native.STGTY.STGTY_STREAM)
		{
			((System.Collections.Generic.List<string>)state).Add(entry.Name);
		}
	}

	private void AddStorageName(StorageStat entry, object state)
	{
		if (entry.Type == Spire.CompoundFile.Doc.Native.STGTY.STGTY_STORAGE)
		{
			((System.Collections.Generic.List<string>)state).Add(entry.Name);
		}
	}

	private void AddElementName(StorageStat entry, object state)
	{
		if (entry.Type == Spire.CompoundFile.Doc.Native.STGTY.STGTY_STREAM)
		{
			if (streamNames != null)
			{
				streamNames.Add(entry.Name);
			}
		}
		else if (entry.Type == Spire.CompoundFile.Doc.Native.STGTY.STGTY_STORAGE && storageNames != null)
		{
			storageNames.Add(entry.Name);
		}
	}

	private void EnumerateElements(StorageEnumCallback callback, object state)
	{
		if (callback == null)
		{
			throw new System.ArgumentNullException("callback");
		}
		EnsureStorage();
		IEnumStatHandle enumerator = null;
		// Enumerates the direct children of this storage only; substorage contents are not
		// visited.
		int num = storage.EnumElements(0u, System.IntPtr.Zero, 0u, ref enumerator);
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error enumerating storage elements", num);
		}
		if (enumerator == null)
		{
			throw new System.SystemException("The enumerator was not created");
		}
		num = enumerator.Reset();
		if (num != 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error resetting enumeration", num);
		}
		StorageStat rgelt = default(StorageStat);
		uint pceltFetched = 0u;
		num = enumerator.Next(1u, ref rgelt, ref pceltFetched);
		// Next returns 0 while an element is fetched and 1 at the end, so the loop stops at
		// whichever comes first.
		while (num == 0 && 1 == pceltFetched)
		{
			callback(rgelt, state);
			num = enumerator.Next(1u, ref rgelt, ref pceltFetched);
		}
		// Result 1 only means the enumeration is finished; negative or other values are errors.
		if (num > 1 || num < 0)
		{
			throw new System.Runtime.InteropServices.ExternalException("Error reading enumeration", num);
		}
		if (enumerator != null)
		{
			// The enumerator is fully released here, but only when the enumeration completes
			// without throwing.
			System.Runtime.InteropServices.Marshal.FinalReleaseComObject(enumerator);
			System.GC.SuppressFinalize(enumerator);
			enumerator = null;
		}
	}
}
