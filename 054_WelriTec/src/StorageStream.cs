/*
 * Wraps a COM structured-storage file, or an in-memory copy of one, as a .NET Stream over one
 * named stream inside it. A constructor or factory first obtains an IComStorage, from a file path,
 * a parent instance, or bytes copied into HGlobal-backed lock bytes; InitStorages then caches the
 * names of its child streams and storages. OpenWithMode or CreateStreamWithMode binds the single
 * current IComStream, and Read, Write, Seek and SetLength go through it while _position and
 * _length are kept in step by hand. Every HRESULT that is checked turns a nonzero value into an
 * ExternalException. Close commits and releases the stream, and Dispose then releases the storage
 * and lock bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using STGC = Spire.CompoundFile.Doc.Native.STGC;
using STGM = Spire.CompoundFile.Doc.Native.STGM;
using STGTY = Spire.CompoundFile.Doc.Native.STGTY;

/// <summary>A stream implementation on top of structured storage. </summary>
internal class StorageStream : Stream, IDisposable
{
	#region --- Constants ---

	// These combinations are the likely and supported ones
	public const STGM ShareDenyWrite = STGM.STGM_SHARE_DENY_WRITE;
	public const STGM ShareExclusive = STGM.STGM_SHARE_EXCLUSIVE;
	public const STGM CreateNew = STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE;
	public const STGM ReadWriteExclusive = STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE;
	public const STGM ReadSwmr = STGM.STGM_SHARE_DENY_NONE | STGM.STGM_DIRECT_SWMR;

	/// <summary>
	/// Chunk size for each ReadAt call in ExportToStream.
	/// </summary>
	private const int BufferSizeDefault = 32 * 1024;
	#endregion

	#region --- Data ---
	/// <summary>
	/// The one open stream; replaced by OpenWithMode and null until a stream is opened or created.
	/// </summary>
	private IComStream _istream;
	private IComStorage _istorage;

	private bool _disposed = false;

	private bool _canRead = false, _canWrite = false;
	private bool _canSeek = false, _transacted = false;

	private string _path;
	private string _stmName;
	private string _stgName;
	/// <summary>
	/// Storage mode recorded for this instance and passed on to children built from it.
	/// </summary>
	private STGM _mode;
	/// <summary>
	/// Mode the current stream was opened with; CommitChanges and Revert test it for
	/// STGM_TRANSACTED.
	/// </summary>
	private STGM _createMode;
	/// <summary>
	/// Cached position, updated from Seek's result and advanced by bytes read or written.
	/// </summary>
	private long _position = 0;
	private IComLockBytes _lockBytes;

	/// <summary>
	/// Cached length; stays -1 until OpenWithMode reads it, and Write raises it when writing past
	/// the end.
	/// </summary>
	private long _length = -1;
	/// <summary>
	/// Name caches filled by InitStorages from element types: _streams holds stream elements and
	/// _storages holds storage elements.
	/// </summary>
	private List<string> _streams = new List<string>();
	private List<string> _storages = new List<string>();

	#endregion

	#region Stream methods

	public override bool CanRead
	{
		get { return _canRead; }
	}
	public override bool CanSeek
	{
		get { return _canSeek; }

	}
	public override bool CanWrite
	{
		get { return _canWrite; }
	}

	public bool IsTransacted
	{
		get { return _transacted; }
	}

	public override long Length
	{
		get { return _length; }
	}

	public override long Position
	{
		get { return _position; }
		// Goes through Seek so the COM stream and the cached _position move together.
		set { Seek(value, SeekOrigin.Begin); }
	}

	public string[] StorageNames
	{
		// ToArray returns a new array, so callers cannot change the cache through it.
		get { return _streams.ToArray(); }

	}
	public string[] StreamNames
	{
		get { return _storages.ToArray(); }
	}

	#endregion

	#region --- Information ---

	public IComStorage ComStorage
	{
		get { return _istorage; }
	}
	public IComStream ComStream
	{
		get { return _istream; }
	}
	public string OpenName
	{
		get { return _stmName; }
	}
	public string StorageName
	{
		get { return _stgName; }
	}
	public IComLockBytes LockBytes
	{
		get { return _lockBytes; }
	}
	public string FilePath
	{
		get { return _path; }
	}
	#endregion

	/// <summary>
	/// base.Close runs Stream's own disposal, not the Dispose below, which hides the base method
	/// with new. The stream is committed before its final release, so buffered writes reach the
	/// storage.
	/// </summary>
	public override void Close()
	{
		base.Close();
		if (_istream != null)
		{
			_istream.Commit((uint)STGC.STGC_DEFAULT);
			Marshal.FinalReleaseComObject(_istream);
			GC.SuppressFinalize(_istream);
			_istream = null;
		}
		_stmName = null;
	}

	public override void Flush()
	{
		CommitChanges(STGC.STGC_DEFAULT);
		if (_lockBytes != null) { _lockBytes.Flush(); }
	}

	/// <summary>
	/// The stream is committed only when it was opened transacted, but the storage is committed
	/// every time. _istorage must be set here because no CheckStorage guards it.
	/// </summary>
	public virtual void CommitChanges(STGC mode)
	{
		if ((_createMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
		{
			int hr = 0;
			CheckStream();
			hr = _istream.Commit((uint)mode);
			if (hr != 0) { throw new ExternalException("Commit failed", hr); }
		}
		_istorage.Commit((uint)mode);
	}

	/// <summary>
	/// When the stream was not opened transacted, hr stays 0 and the call does nothing.
	/// </summary>
	public virtual void Revert()
	{
		int hr = 0;
		if ((_createMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
		{
			CheckStream();
			hr = _istream.Revert();
		}
		if (hr != 0) { throw new ExternalException("Revert failed", hr); };
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		long pos = 0;
		int hr = 0;
		CheckStream();
		// The COM stream returns the new absolute position, and that value, not one computed here,
		// becomes _position.
		hr = _istream.Seek(offset, origin, out pos);
		if (hr != 0) { throw new ExternalException("Seek failed", hr); }
		_position = pos;
		return _position;
	}

	public override void SetLength(long value)
	{
		int hr = 0;
		CheckStream();
		hr = _istream.SetSize((ulong)value);
		if (hr != 0) { throw new ExternalException("Set length failed", hr); }
		_length = value;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (buffer == null) { throw new ArgumentNullException("buffer"); }
		if (offset < 0) { throw new ArgumentOutOfRangeException("offset"); }
		if (count < 0) { throw new ArgumentOutOfRangeException("count"); }
		if (buffer.Length - offset < count) { throw new ArgumentException("buffer"); }

		CheckStream();
		// The end check compares cached values, so it holds only while _length and _position track
		// the COM stream.
		if (_length == _position) { return 0; }
		uint read = 0;
		int hr = 0;
		byte[] tbuffer;
		// The native read always fills from index 0. For a nonzero offset it reads into a
		// temporary array, for example up to 100 bytes for count 100 and offset 10, and then
		// copies only the bytes actually read to buffer[10].
		if (offset > 0)
		{
			tbuffer = new byte[count];
		}
		else
		{
			tbuffer = buffer;
		}
		hr = _istream.Read(tbuffer, (uint)count, ref read);
		if (hr != 0) { throw new ExternalException("Read failed", hr); }
		if (offset > 0)
		{
			Buffer.BlockCopy(tbuffer, 0, buffer, offset, (int)read);
		}
		_position += read;
		return (int)read;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		// CanWrite comes from the mode bits checked when the stream was opened or created.
		if (!CanWrite) throw new ArgumentException("Stream is not writable");
		if (buffer == null) { throw new ArgumentNullException("buffer"); }
		if (offset < 0) { throw new ArgumentOutOfRangeException("offset"); }
		if (count < 0) { throw new ArgumentOutOfRangeException("count"); }
		if (buffer.Length - offset < count) { throw new ArgumentException("buffer"); }

		CheckStream();
		uint cb = 0;
		int hr = 0;
		byte[] tbuffer;
		// For a nonzero offset the slice is copied into a temporary array starting at index 0
		// before the native write.
		if (offset > 0)
		{
			tbuffer = new byte[count];
			Array.Copy(buffer, offset, tbuffer, 0, count);
		}
		else
		{
			tbuffer = buffer;
		}
		hr = _istream.Write(tbuffer, (uint)count, ref cb);
		if (hr != 0) { throw new ExternalException("Write failed", hr); }
		_position += cb;
		if (_position > _length)
		{
			// we modified the length
			_length = _position;
		}
	}

	private StorageStream() { }

	/// <summary>Opens a structured storage file with the specified name and mode. </summary>
	/// <param name="path">The path for the file. </param>
	/// <param name="mode">File access mode. </param>
	/// <exception cref="ExternalException">When COM interfaces return HRESULT that indicates failure.</exception>
	/// <exception cref="ArgumentNullException"><paramref name="path"/> is <see langword="null"/>.</exception>
	public StorageStream(string path, STGM mode)
	{
		int hr;
		if (path == null) { throw new ArgumentNullException("path"); }
		// Opens an existing file; a nonzero HRESULT throws before any name caching or field
		// assignment.
		hr = UnsafeNativeMethods.StgOpenStorage(path, IntPtr.Zero, mode, IntPtr.Zero, 0, out _istorage);
		if (hr != 0)
			throw new ExternalException("Exception opening storage " + path, hr);
		InitStorages();
		_path = path;
		_mode = mode;
	}

	/// <summary>Opens a structured storage stream with the specified name and mode within this storage. </summary>
	/// <param name="path">The path for the file. </param>
	/// <param name="mode">File access mode. </param>
	/// <param name="stmName">Name of stream. </param>
	/// <param name="stmMode">Stream access mode.</param>
	public StorageStream(string path, STGM mode, string stmName, STGM stmMode)
		: this(path, mode)
	{
		OpenWithMode(stmName, stmMode);
	}
	public StorageStream(string path, string stmName)
		: this(path, ShareDenyWrite, stmName, ShareExclusive)
	{
	}
	public StorageStream(string path)
		: this(path, ShareDenyWrite)
	{
	}

	public StorageStream(StorageStream parent, string stgName)
		: this(parent, stgName, ShareExclusive) { }

	public StorageStream(StorageStream parent, string stgName, STGM mode)
		: this(parent, stgName, mode, false)
	{
	}
	public StorageStream(StorageStream parent, string stgName, STGM mode, bool create)
	{
		if (parent == null)
			throw new ArgumentNullException("parent");

		if (parent._istorage == null) { throw new ArgumentException("storage"); }
		if (stgName == null) { throw new ArgumentNullException("stgName"); }

		// GetIUnknownForObject adds a reference, so the matching Release leaves only the reference
		// held through the wrapped object. The child shares the parent's underlying storage.
		IntPtr outStorage = Marshal.GetIUnknownForObject(parent._istorage);
		_istorage = (IComStorage)Marshal.GetObjectForIUnknown(outStorage);
		Marshal.Release(outStorage);
		_mode = parent._mode;
		// The child starts with the parent's name caches instead of enumerating again, then opens
		// or creates a stream named stgName in the shared storage.
		_storages.AddRange(parent._storages);
		_streams.AddRange(parent._streams);
		if (!create) { OpenWithMode(stgName, mode); }
		else
		{
			CreateStreamWithMode(stgName, mode);
		}
	}

	/// <summary>Opens a structured storage from the contents of the specified stream. </summary>
	public StorageStream(Stream stream, STGM mode)
	{
		int hr;
		if (stream is StorageStream) { throw new ArgumentException("stream"); }
		hr = UnsafeNativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out _lockBytes);
		if (hr != 0) { throw new ExternalException("CreateILockBytesOnHGlobal failed", hr); }
		// Copies everything from the source's current position to its end into HGlobal lock bytes
		// in one Read call, then opens a storage over that memory. The source stream itself is not
		// kept.
		int length = (int)(stream.Length - stream.Position);
		byte[] buf = new byte[length];
		stream.Read(buf, 0, length);
		uint written;
		hr = _lockBytes.WriteAt(0, buf, (uint)buf.Length, out written);
		if (hr != 0) { throw new ExternalException("RemoteWriteAt failed", hr); }
		hr = _lockBytes.Flush();
		if (hr != 0) { throw new ExternalException("Flush failed", hr); }
		hr = UnsafeNativeMethods.StgOpenStorageOnILockBytes(_lockBytes, null, mode, 0, 0, out _istorage);
		if (hr != 0) { throw new ExternalException("StgOpenStorageOnILockBytes failed", hr); }
		InitStorages();
		_mode = mode;
	}

	/// <summary>Opens a structured storage from the contents of the specified stream. </summary>
	public StorageStream(Stream stream)
		: this(stream, ShareExclusive) { }

	#region --- IDisposable ---
	/// <summary>
	/// Hides Stream.Dispose instead of overriding it, so only a call through a StorageStream
	/// reference runs this cleanup. After it, the name lists are null, so methods that walk them
	/// must not be called.
	/// </summary>
	public new void Dispose()
	{
		// A second call returns here, so the COM objects are released only once.
		if (_disposed)
		{
			return; // Already called Dispose
		}

		_disposed = true;
		Close();

		if (_istorage != null)
		{
			Marshal.ReleaseComObject(_istorage);
			_istorage = null;
		}

		if (_lockBytes != null)
		{
			Marshal.FinalReleaseComObject(_lockBytes);
			GC.SuppressFinalize(_lockBytes);
			_lockBytes = null;
		}
		_stgName = null;
		_disposed = true;
		_storages = null;
		_streams = null;
	}
	#endregion

	/// <summary>Opens a structured storage stream with the specified name within this storage. </summary>
	/// <param name="stmName">Name of stream. </param>
	public void Open(string stmName)
	{
		OpenWithMode(stmName, ShareExclusive);
	}

	/// <summary>Opens a structured storage stream with the specified name and mode within this storage. </summary>
	/// <param name="stmName">Name of stream. </param>
	/// <param name="stmMode">Stream access mode.</param>
	/// <exception cref="ExternalException">When COM interfaces return HRESULT that indicates failure. </exception> 
	/// <exception cref="ArgumentException">The stream is not in the list of known names.</exception>
	/// <exception cref="ArgumentNullException"><paramref name="stmName"/> is <see langword="null"/>.</exception>
	public void OpenWithMode(string stmName, STGM stmMode)
	{
		int hr;
		string name;
		int i;
		bool found = false;

		CheckStorage();
		if (stmName == null) { throw new ArgumentNullException("stmName"); }

		// did we have it in our list?
		for (i = 0; i < _streams.Count; i++)
		{
			name = _streams[i];
			if (string.Compare(name, stmName, true) == 0)
			{
				found = true;
				stmName = name;
				break;
			}
		}
		if (!found)
		{
			throw new ArgumentException("Stream not found: " + stmName);
		}
		// Only one stream is open at a time, so the current one is committed and released before
		// the next is opened.
		if (_istream != null)
		{
			Close();
		}
		hr = _istorage.OpenStream(stmName, 0, stmMode, 0, out _istream);
		if (hr != 0) { throw new ExternalException("Opening stream failed", hr); }
		// GetLength seeks to the end and back, leaving the new stream at position 0, which the
		// next line records.
		_length = GetLength();
		_position = 0;
		// A mode with either of the two lowest bits set counts as writable; bit 0x00010000 set
		// marks the stream as transacted.
		_canWrite = ((int)stmMode & 0x0003) > 0;
		_canSeek = true;
		_canRead = true;
		_transacted = ((int)stmMode & 0x00010000) > 0;
		_stmName = stmName;
		_createMode = stmMode;
	}

	public StorageStream OpenSubStorage(string stgName)
	{
		return OpenSubStorageWithMode(stgName, ShareExclusive);
	}

	/// <summary>
	/// The returned instance owns the child storage and has its own name caches, so the caller must
	/// Dispose it. The parent's caches are left unchanged.
	/// </summary>
	public StorageStream OpenSubStorageWithMode(string stgName, STGM mode)
	{
		if (stgName == null) { throw new ArgumentNullException("stgName"); }
		CheckStorage();
		IComStorage istorage;
		int hr = _istorage.OpenStorage(stgName, IntPtr.Zero, mode, IntPtr.Zero, 0, out istorage);
		if (hr != 0) { throw new ExternalException("Unable to open storage " + stgName, hr); }
		StorageStream result = new StorageStream();
		result._istorage = istorage;
		result._stgName = stgName;
		result.InitStorages();
		result._mode = mode;
		return result;
	}

	/// <summary>Creates a storage with full access permissions. </summary>
	/// <param name="stgName">The name of the storage to create.</param>
	/// <exception cref="ExternalException">When COM interfaces return HRESULT that indicates failure. </exception> 
	public StorageStream CreateSubStorage(string stgName)
	{
		return CreateSubStorageWithMode(stgName, CreateNew);
	}

	/// <summary>
	/// The new name is added to this instance's _storages, so ContainsStream finds it without
	/// enumerating again.
	/// </summary>
	public StorageStream CreateSubStorageWithMode(string stgName, STGM stmMode)
	{
		if (stgName == null) { throw new ArgumentNullException("stgName"); }
		CheckStorage();
		IComStorage istorage;
		int hr = _istorage.CreateStorage(stgName, stmMode, 0, 0, out istorage);
		if (hr != 0) { throw new ExternalException("Unable to create temp storage " + stgName, hr); }
		StorageStream result = new StorageStream();
		result._istorage = istorage;
		result._stgName = stgName;
		result.InitStorages();
		result._mode = stmMode;
		_storages.Add(stgName);
		return result;
	}

	/// <summary>Creates a new stream with the specified name.</summary>
	/// <param name="stmName">Name of stream. </param>
	/// <exception cref="ExternalException">When COM interfaces return HRESULT that indicates failure. </exception> 
	public void CreateStream(string stmName)
	{
		CreateStreamWithMode(stmName, CreateNew);
	}
	/// <summary>Creates a new stream with the specified name.</summary>
	/// <param name="stmName">Name of stream. </param>
	/// <param name="mode">File access mode. </param>
	/// <exception cref="ExternalException">When COM interfaces return HRESULT that indicates failure. </exception> 
	public void CreateStreamWithMode(string stmName, STGM mode)
	{
		int hr;
		// Creates the stream in place of any current _istream. _length and _createMode are not set
		// here.
		hr = _istorage.CreateStream(stmName, mode, 0, 0, ref _istream);
		if (hr != 0) { throw new ExternalException("Exception creating stream", hr); }

		_stmName = stmName;
		_streams.Add(stmName);
		_position = 0;
		_canWrite = ((int)mode & 0x0003) > 0;
		_canSeek = true;
		_canRead = true;
		_transacted = ((int)mode & 0x00010000) > 0;
		// Clears and rebuilds both caches from the storage's enumeration, so the name added just
		// above is replaced by what the storage reports.
		InitStorages();
	}

	/// <summary>Saves the memory-backed storage to the specified stream. </summary>
	/// <param name="stream">File data stream. </param>
	/// <exception cref="ExternalException">When COM interfaces return HRESULT that indicates failure.
	/// </exception>
	public void ExportToStream(Stream stream)
	{
		byte[] buf;
		uint read;
		long pos;
		int hr;
		if (stream == null) { throw new ArgumentNullException("stream"); }
		if (_lockBytes == null) { throw new ArgumentNullException("lockBytes"); }

		buf = new byte[BufferSizeDefault];
		pos = 0;
		// Copies in 32 KB chunks until a read comes back short. With 40,000 bytes the reads return
		// 32,768 and then 7,232, and the loop stops. With exactly 65,536 bytes a third read
		// returns 0 bytes and ends the loop.
		do
		{
			hr = _lockBytes.ReadAt((ulong)pos, buf, BufferSizeDefault, out read);
			if (hr != 0) { throw new ExternalException("Reading stream", hr); }
			stream.Write(buf, 0, (int)read);
			pos += BufferSizeDefault;
		} while (read >= BufferSizeDefault);
	}

	/// <summary>
	/// Case-insensitive search of _streams that returns the cached spelling, or null when nothing
	/// matches. An empty name throws, unlike the Contains methods.
	/// </summary>
	public string FindStorageName(string name)
	{
		if (name == null) { throw new ArgumentNullException("name"); }
		if (name.Length == 0) { throw new ArgumentException("name"); }
		for (int i = 0; i < _streams.Count; i++)
		{
			string entry = _streams[i];
			if (string.Compare(entry, name, true) == 0)
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// Exact, case-sensitive match against _streams; null or empty gives false.
	/// </summary>
	public bool ContainsStorage(string name)
	{
		if (name == null || name.Length == 0) { return false; }
		for (int i = 0; i < _streams.Count; i++)
		{
			if (_streams[i].Equals(name)) { return true; }
		}
		return false;
	}

	/// <summary>
	/// Exact, case-sensitive match against _storages, the cache of storage-type elements; null or
	/// empty gives false.
	/// </summary>
	public bool ContainsStream(string name)
	{
		if (name == null || name.Length == 0) { return false; }
		for (int i = 0; i < _storages.Count; i++)
		{
			if (_storages[i].Equals(name)) { return true; }
		}
		return false;
	}

	public int DestroyEntry(string name)
	{
		// Returns the raw HRESULT instead of throwing, and leaves the name caches unchanged.
		return _istorage.DestroyElement(name);
	}

	#region --- Static methods ---

	/// <summary>
	/// Copies the whole source storage into a same-named child of target. The child is opened if
	/// target's cache already lists it and created otherwise. StorageName is set only on instances
	/// returned by OpenSubStorage or CreateSubStorage, so other sources throw.
	/// </summary>
	public static void CopyStorage(StorageStream source, StorageStream target)
	{
		if (source == null) { throw new ArgumentNullException("source"); }
		if (target == null) { throw new ArgumentNullException("target"); }
		string name = source.StorageName;
		if (name == null) { throw new ArgumentException("source"); }
		bool exists = target.ContainsStream(name);
		using (StorageStream sub = exists ? target.OpenSubStorage(name) : target.CreateSubStorage(name))
		{
			// Passing zero exclusions copies every element. The using block disposes the child
			// after target commits.
			source.ComStorage.CopyTo(0, IntPtr.Zero, IntPtr.Zero, sub.ComStorage);
			target.ComStorage.Commit((uint)STGC.STGC_DEFAULT);
		}
	}

	/// <summary>
	/// The result has only a storage, with empty name caches and no mode recorded, until a stream
	/// or child is created in it.
	/// </summary>
	public static StorageStream CreateDocfile(string path)
	{
		IComStorage istorage;
		int hr = UnsafeNativeMethods.StgCreateDocfile(path, CreateNew, 0, out istorage);
		if (hr != 0) { throw new ExternalException("Exception creating docfile", hr); }
		StorageStream result = new StorageStream();
		result._istorage = istorage;
		return result;
	}

	/// <summary>
	/// Storage lives in HGlobal memory owned by the lock bytes; ExportToStream can later write it
	/// out.
	/// </summary>
	public static StorageStream CreateOnLockBytes()
	{
		IComStorage istorage;
		IComLockBytes lockBytes;
		int hr = UnsafeNativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes);
		if (hr != 0) { throw new ExternalException("CreateILockBytesOnHGlobal failed", hr); }
		hr = UnsafeNativeMethods.StgCreateDocfileOnILockBytes(lockBytes, CreateNew, 0, out istorage);
		if (hr != 0) { throw new ExternalException("StgCreateDocfileOnILockBytes failed", hr); }
		StorageStream result = new StorageStream();
		result._istorage = istorage;
		result._lockBytes = lockBytes;
		return result;
	}
	#endregion

	#region --- Methods backing properties ---
	private void CheckStorage()
	{
		if (_istorage == null) { throw new ArgumentNullException("istorage", "istorage"); }
	}
	private void CheckStream()
	{
		if (_istream == null) { throw new ArgumentNullException("istream", "istream"); }
	}
	/// <summary>
	/// Leaves the position where it was while measuring. For example, at position 10 it seeks to
	/// the end, reads the length, then seeks back to 10, and _position ends at 10 again.
	/// </summary>
	private long GetLength()
	{
		CheckStream();
		long pos;
		long length;
		pos = Seek(0, SeekOrigin.Current);
		length = Seek(0, SeekOrigin.End);
		Seek(pos, SeekOrigin.Begin);

		return length;
	}
	private List<string> GetStreams()
	{
		List<string> list = new List<string>();
		DoSubStorageStat(DoGetStream, list);
		return list;
	}
	private List<string> GetStorages()
	{
		List<string> list = new List<string>();
		DoSubStorageStat(DoGetStorage, list);
		return list;
	}

	/// <summary>
	/// Both lists are cleared before enumerating, so repeated calls do not duplicate names.
	/// </summary>
	private void InitStorages()
	{
		_storages.Clear();
		_streams.Clear();
		DoSubStorageStat(DoBuildStorage, null);
	}

	private void DoGetStream(StorageStatistics element, object a)
	{
		if (element.Type == STGTY.STGTY_STREAM)
		{
			((List<string>)a).Add(element.Name);
		}
	}
	private void DoGetStorage(StorageStatistics element, object a)
	{
		if (element.Type == STGTY.STGTY_STORAGE)
		{
			((List<string>)a).Add(element.Name);
		}
	}
	/// <summary>
	/// Null checks let this visitor run without error when the lists have been cleared by Dispose.
	/// </summary>
	private void DoBuildStorage(StorageStatistics element, object a)
	{
		if (element.Type == STGTY.STGTY_STREAM)
		{
			if (_streams != null) { _streams.Add(element.Name); }
		}
		else if (element.Type == STGTY.STGTY_STORAGE)
		{
			if (_storages != null) { _storages.Add(element.Name); }
		}
	}
	#endregion

	#region --- COM methods  ---

	/// <summary>
	/// Fetches one element per Next call and passes it with ud to the visitor. The loop ends on any
	/// nonzero HRESULT or when no element is returned. HRESULT 1 (S_FALSE) is the normal end of
	/// enumeration; any other nonzero value throws.
	/// </summary>
	private void DoSubStorageStat(EntryVisitor dg, object ud)
	{
		int hr;
		IEnumStorageStatistics enumen = null;
		uint num;
		StorageStatistics element;
		if (dg == null) { throw new ArgumentNullException("dg"); }
		CheckStorage();
		hr = _istorage.EnumElements(0, IntPtr.Zero, 0, ref enumen);
		if (hr != 0) { throw new ExternalException("EnumElements failed", hr); }
		if (enumen == null) { throw new SystemException("No element enumerator"); }
		hr = enumen.Reset();
		if (hr != 0) { throw new ExternalException("Reset failed", hr); }
		element = default(StorageStatistics);
		num = 0;
		hr = enumen.Next(1, ref element, ref num);
		while (hr == 0 && num == 1)
		{
			dg(element, ud);
			hr = enumen.Next(1, ref element, ref num);
		}
		if (hr > 1 || hr < 0) { throw new ExternalException("Next failed", hr); }
		Marshal.FinalReleaseComObject(enumen);
		GC.SuppressFinalize(enumen);
		enumen = null;
	}
	#endregion

	/// <summary>
	/// Callback run once per enumerated element, with the caller's state object passed through
	/// unchanged.
	/// </summary>
	internal delegate void EntryVisitor(StorageStatistics element, object ud);
}
