/*
 * Wraps a COM structured-storage container (IStorage) as a .NET Stream, where at most one child
 * IStream at a time is the target of Read, Write, Seek and SetLength. A storage comes from a file
 * path, from another wrapper's storage, from an in-memory ILockBytes filled with a managed
 * stream's remaining bytes, or from the static StgCreateDocFile and CreateTemporary factories.
 * Most of these paths, and OpenStorage and CreateStorage, enumerate the storage's elements into
 * cached stream and storage name lists, which OpenStreamWithMode checks before opening a stream.
 * Position and length are tracked locally and updated after each successful native call. Close
 * commits and releases the open stream, while Dispose also releases the storage and any lock
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using WelriTec;


/// <summary>
/// Stream operations throw through CheckStreamAndThrowExceptionIfNotDefined until a stream has been
/// opened or created, so callers must first use OpenStream, CreateStream or a constructor that
/// takes a stream name.
/// </summary>
internal class StructuredStorageStream : Stream, IDisposable 
{ 
  public const StgMode ShareDenyWrite = StgMode.ShareDenyWrite;
  public const StgMode ShareExclusive = StgMode.ShareExclusive;
  /// <summary>
  /// Create replaces an existing element of the same name; this combination is the default for
  /// CreateStorage and CreateStream and is used by both static factories.
  /// </summary>
  public const StgMode CreateReadWrite = StgMode.Create | StgMode.ShareExclusive | StgMode.ReadWrite;
  public const StgMode ReadWriteExclusive = StgMode.ShareExclusive | StgMode.ReadWrite;
  /// <summary>
  /// Chunk size WriteTo uses for each ReadAt call.
  /// </summary>
  private const int MaxCacheSize = 32768;
  public const StgMode DirectSwmr = StgMode.DirectSwmr | StgMode.ShareDenyNone;
  /// <summary>
  /// The currently open child stream: set by OpenStreamWithMode or CreateStreamWithMode and set
  /// back to null by Close.
  /// </summary>
  private IStream m_pIStream;
  private IStorage m_pIStorage;

  private bool m_bDisposed;
  private bool m_bRead;
  private bool m_bWrite;
  private bool m_bSeek;
  private bool m_bTransacted;
  private string m_path;
  private string m_fileName;
  private string m_name;
  private StgMode m_mode;
  /// <summary>
  /// Mode the current stream was opened with; Flush and CommitIfTransacted test it for the
  /// Transacted flag.
  /// </summary>
  private StgMode m_openMode;
  private long m_position;
  /// <summary>
  /// Non-null only for memory-backed storages, from the Stream constructor or CreateTemporary;
  /// WriteTo reads from it and Flush flushes it.
  /// </summary>
  private ILockBytes pLockBytes;
  /// <summary>
  /// Starts at -1 and is set by OpenStreamWithMode and SetLength and raised by Write; if it is
  /// still -1, writing 10 bytes from position 0 makes it 10.
  /// </summary>
  private long m_length = -1;
  /// <summary>
  /// Name caches filled from enumeration; OpenStreamWithMode and FindStreamName match them
  /// case-insensitively, ContainsStream and ContainsStorage case-sensitively.
  /// </summary>
  private List<string> m_StreamNames = new List<string>();
  private List<string> m_StorageNames = new List<string>();

  #region Constructors
  /// <summary>
  /// Used by the factories and by OpenStorage and CreateStorage, which set the storage and other
  /// fields themselves after construction.
  /// </summary>
  private StructuredStorageStream()
  {

  }

  /// <summary>
  /// Opens the compound file and caches its element names, but opens no stream; a failing HRESULT
  /// is rethrown inside ExternalException with the path appended to the message.
  /// </summary>
  public StructuredStorageStream(string path, StgMode mode)
  {

    if (path == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 17));
    }
    int hr = NativeMethods.StgOpenStorage(path, IntPtr.Zero, mode, IntPtr.Zero, 0, out m_pIStorage);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 17) + path, hr);
    }
    GetStreamAndStorgeStrings();
    m_path = path;
    m_mode = mode;
  }

  /// <summary>
  /// The name must be in the stream names cached by the path constructor, or OpenStreamWithMode
  /// throws.
  /// </summary>
  public StructuredStorageStream(string path, StgMode mode, string name, StgMode nameMode)
    : this(path, mode)
  {
    OpenStreamWithMode(name, nameMode);
  }
  /// <summary>
  /// Defaults: the file opens with ShareDenyWrite and the named stream with ShareExclusive.
  /// </summary>
  public StructuredStorageStream(string path, string name)
    : this(path, ShareDenyWrite, name, ShareExclusive)
  {
  }

  public StructuredStorageStream(string path)
    : this(path, ShareDenyWrite)
  {
  }
  public StructuredStorageStream(StructuredStorageStream storage, string name)
    : this(storage, name, ShareExclusive)
  {
  }

  public StructuredStorageStream(StructuredStorageStream storage, string name, StgMode mode)
    : this(storage, name, ShareExclusive, false)
  {

  }

  /// <summary>
  /// Builds a wrapper over the same COM storage as storage and then creates or opens a stream in
  /// it, keeping the parent's mode and a copy of its cached names.
  /// </summary>
  public StructuredStorageStream(StructuredStorageStream storage, string name, StgMode mode, bool create)
  {

    if (storage == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 7));
    }
    if (storage.m_pIStorage == null)
    {
      throw new ArgumentException(BookmarkStart.b("", 7));
    }
    if (name == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 7));
    }
    // Going through the IUnknown pointer yields an object for the same COM storage; Release
    // balances the AddRef made by GetIUnknownForObject.
    IntPtr iptr = Marshal.GetIUnknownForObject(storage.m_pIStorage);
    m_pIStorage = (IStorage)Marshal.GetObjectForIUnknown(iptr);
    Marshal.Release(iptr);
    m_mode = storage.m_mode;
    // The names are copied rather than enumerated again, so names this wrapper adds later do not
    // appear in the parent's lists.
    m_StorageNames.AddRange(storage.m_StorageNames);
    m_StreamNames.AddRange(storage.m_StreamNames);

    // With create the name is added by CreateStreamWithMode; otherwise it must already be in the
    // copied list.
    if (create)
    {
      CreateStreamWithMode(name, mode);
      return;
    }
    OpenStreamWithMode(name, mode);
  }
  /// <summary>
  /// Loads the bytes from the stream's current position to its end into an HGLOBAL-backed
  /// ILockBytes and opens them as a compound file; another StructuredStorageStream is rejected as
  /// input.
  /// </summary>
  public StructuredStorageStream(Stream stream, StgMode mode)
  {
    int hr;

    var iStream = stream as StructuredStorageStream;
    if (iStream != null) throw new ArgumentException("StreamInputAsStreamError");
    // Passing true frees the HGLOBAL when the lock bytes are released.
    hr = NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out pLockBytes);
    if (hr != 0) throw new ExternalException("CreateILockBytesOnHGlobalFailed", hr);
    // A 100-byte stream at position 40 yields a 60-byte buffer; the count is cast to int, so the
    // input must fit in int range.
    var length = (int)(stream.Length - stream.Position);
    var buffer = new byte[length];
    stream.Read(buffer, 0, length);
    hr = pLockBytes.WriteAt(0, buffer, (uint)buffer.Length, out _);
    if (hr != 0) throw new ExternalException("LockBytes_WriteAt/StreamFailed", hr);
    hr = pLockBytes.Flush();
    if (hr != 0) throw new ExternalException(BookmarkStart.b("", 9), hr);
    // The copied bytes must already form a valid compound file, otherwise this call fails and the
    // constructor throws.
    hr = NativeMethods.StgOpenStorageOnILockBytes(pLockBytes, null, mode, 0, 0, out m_pIStorage);
    if (hr != 0) throw new ExternalException("StgOpenStorageOnStreamFailed", hr);
    GetStreamAndStorgeStrings();
    m_mode = mode;
  }

  public StructuredStorageStream(Stream stream) : this(stream, ShareExclusive)
  {
  }
  #endregion
  #region Properties

  /// <summary>
  /// CanRead, CanSeek and CanWrite stay false until a stream is opened or created.
  /// </summary>
  public override bool CanRead
  {
    get { return m_bRead; }
  }

  public override bool CanSeek
  {
    get { return m_bSeek; }
  }

  public override bool CanWrite
  {
    get { return m_bWrite; }
  }

  public bool IsTransacted()
  {
    return m_bTransacted;
  }

  /// <summary>
  /// Returns the cached length rather than querying the native stream.
  /// </summary>
  public override long Length
  {
    get { return m_length; }
  }

  public override long Position
  {
    get { return m_position; }
    // Goes through Seek so the native seek pointer and m_position stay in step.
    set { Seek(value, SeekOrigin.Begin); }
  }

  public string[] GetStreamNames()
  {
    return m_StreamNames.ToArray();
  }
  public string[] GetStorageNames()
  {
    return m_StorageNames.ToArray();
  }

  /// <summary>
  /// Returns the same object that Dispose releases, so the caller should not use it after Dispose.
  /// </summary>
  public IStorage GetStorage()
  {
    return m_pIStorage;
  }
  public IStream GetStream()
  {
    return m_pIStream;
  }

  public string GetStreamName()
  {
    return m_fileName;
  }
  public string GetStorageName()
  {
    return m_name;
  }
  public ILockBytes GetLockBytes()
  {
    return pLockBytes;
  }
  public string GetFilePath()
  {
    return m_path;
  }
  #endregion
  #region Public
  #region Public Overridden
  /// <summary>
  /// Commits the open stream with default flags, ignoring the result, then releases it; the storage
  /// stays usable, so another stream can be opened afterwards.
  /// </summary>
  public override void Close()
  {
    base.Close();
    if (m_pIStream != null)
    {
      m_pIStream.Commit(0);
      Marshal.FinalReleaseComObject(m_pIStream);
      GC.SuppressFinalize(m_pIStream);
      m_pIStream = null;
    }
    m_fileName = null;
  }
  /// <summary>
  /// Commits first, then flushes the lock bytes so memory-backed contents are current.
  /// </summary>
  public override void Flush()
  {
    Flush(StgCommitFlags.Default);
    if (pLockBytes != null)
    {
      pLockBytes.Flush();
    }
  }
  #region work with unmanaged methods
  /// <summary>
  /// Commits the stream only when it was opened transacted and throws if that fails; the storage
  /// commit result is not checked.
  /// </summary>
  public virtual void Flush(StgCommitFlags grfCommitFlags)
  {
    int hr;
    if ((m_openMode & StgMode.Transacted) == StgMode.Transacted)
    {
      CheckStreamAndThrowExceptionIfNotDefined();
      hr = m_pIStream.Commit((uint) grfCommitFlags);
      if (hr != 0)
      {
        throw new ExternalException(BookmarkStart.b("", 0), hr);
      }
    }
    m_pIStorage.Commit((uint) grfCommitFlags);
  }

  /// <summary>
  /// Does nothing unless the current stream was opened with the Transacted flag.
  /// </summary>
  public virtual void CommitIfTransacted()
  {
    int hr;
    if ((m_openMode & StgMode.Transacted) == StgMode.Transacted)
    {
      CheckStreamAndThrowExceptionIfNotDefined();
      hr = m_pIStream.Revert();
      if (hr != 0)
      {
        throw new ExternalException("CommitStorage Failed", hr);
      }
    }
  }
  #endregion work with unmanaged methods

  /// <summary>
  /// Stores the absolute position returned by the native seek, so Position reflects the pointer
  /// after each call.
  /// </summary>
  public override long Seek(long offset, SeekOrigin origin)
  {
    long newPosition;
    int hr = 0;
    CheckStreamAndThrowExceptionIfNotDefined();
    hr = m_pIStream.Seek(offset, origin, out newPosition);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 1), hr);
    }
    m_position = newPosition;
    return m_position;
  }

  /// <summary>
  /// m_length changes only after SetSize succeeds; the current position is left unchanged.
  /// </summary>
  public override void SetLength(long value)
  {
    int hr = 0;
    CheckStreamAndThrowExceptionIfNotDefined();
    hr = m_pIStream.SetSize((ulong) value);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 13), hr);
    }
    m_length = value;
  }

  public override int Read(byte[] buffer, int offset, int count) // IStream::Read
  {
    uint copyCount;
    uint toRead;
    byte[] loadBuffer;
    int hr;

    if (buffer == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 13));
    }
    if (offset < 0)
    {
      throw new ArgumentOutOfRangeException(BookmarkStart.b("", 13));
    }
    if (count < 0)
    {
      throw new ArgumentOutOfRangeException(BookmarkStart.b("", 13));
    }
    if ((buffer.Length - offset) < count)
    {
      throw new ArgumentException(BookmarkStart.b("", 13));
    }
    CheckStreamAndThrowExceptionIfNotDefined();
    // When the cached position equals the cached length, end of stream is reported without calling
    // the native stream.
    if (m_length == m_position)
    {
      // End of File
      return 0;
    }
    copyCount = 0;
    toRead = (uint) count;
    // With offset 4 and count 8 when 5 bytes remain, a temporary 8-byte buffer is filled, its 5
    // bytes go into buffer[4..8], Position grows by 5 and 5 is returned; with offset 0 the
    // caller's buffer is filled directly.
    if (offset > 0)
    {
      loadBuffer = new byte[count];
    }
    else
    {
      loadBuffer = buffer;
    }
    hr = m_pIStream.Read(loadBuffer, toRead, ref copyCount);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 13), hr);
    }
    if (offset > 0)
    {
      Buffer.BlockCopy(loadBuffer, 0, buffer, offset, (int) copyCount);
    }
    m_position += copyCount;
    return (int) copyCount;
  }

  /// <summary>
  /// Throws ArgumentException rather than NotSupportedException when the open stream is not
  /// writable.
  /// </summary>
  public override void Write(byte[] buffer, int offset, int count) 
  {
    uint valueToWrite;
    uint written;
    byte[] toWriteBuffer;
    int hr;

    if (CanWrite == false)
    {
      throw new ArgumentException(BookmarkStart.b("", 16));
    }
    if (buffer == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 16));
    }
    if (offset < 0)
    {
      throw new ArgumentOutOfRangeException(BookmarkStart.b("", 16));
    }
    if (count < 0)
    {
      throw new ArgumentOutOfRangeException(BookmarkStart.b("", 16));
    }
    if ((buffer.Length - offset) < count)
    {
      throw new ArgumentException(BookmarkStart.b("", 16));
    }
    CheckStreamAndThrowExceptionIfNotDefined();
    valueToWrite = (uint) count;
    written = 0;
    // The native Write reads from index 0, so a nonzero offset needs the slice copied into a
    // buffer of its own.
    if (offset > 0)
    {
      toWriteBuffer = new byte[count];
      Array.Copy(buffer, offset, toWriteBuffer, 0, count);
    }
    else
    {
      toWriteBuffer = buffer;
    }
    hr = m_pIStream.Write(toWriteBuffer, valueToWrite, ref written);

    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 16), hr);
    }
    m_position += written;
    // Writing past the cached end grows the length: length 10, position 8, writing 5 bytes gives
    // position 13 and length 13.
    if (m_position > m_length)
    {
      m_length = m_position;
    }
  }
  #endregion Public Overridden

  /// <summary>
  /// A second call returns at once; Close runs first so the stream is committed and released before
  /// its storage.
  /// </summary>
  public void Dispose()
  {
    if (m_bDisposed)
    {
      return;
    }
    m_bDisposed = true;
    Close();

    if (m_pIStorage != null)
    {
      Marshal.ReleaseComObject(m_pIStorage);
      m_pIStorage = null;
    }

    if (pLockBytes != null)
    {
      Marshal.FinalReleaseComObject(pLockBytes);
      GC.SuppressFinalize(pLockBytes);
      pLockBytes = null;
    }
    m_name = null;
    m_StorageNames = null;
    m_StreamNames = null;
  }
  #endregion

  #region work with unmanaged storage methods
  public void OpenStream(string name)
  {
    OpenStreamWithMode(name, ShareExclusive);
  }
  /// <summary>
  /// Looks the name up case-insensitively in the cached stream names and opens the stored spelling,
  /// so "contents" opens a cached "Contents"; any stream already open is closed and committed
  /// first.
  /// </summary>
  public void OpenStreamWithMode(string name, StgMode mode)
  {
    bool found;
    int hr;

    CheckStorageAndThrowExceptionIfNotDefined();
    if (name == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 9));
    }
    found = false;
    for (int c = 0; c < m_StreamNames.Count; c++)
    {
      string sc = m_StreamNames[c];
      if (String.Compare(sc, name, true) == 0)
      {
        found = true;
        name = sc;
        break;
      }
    }
    if (!found)
    {
      throw new ArgumentException(BookmarkStart.b("", 9) + name);
    }
    if (m_pIStream != null)
    {
      Close();
    }
    hr = m_pIStorage.OpenStream(name, 0, mode, 0, out m_pIStream);

    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 9), hr);
    }

    // Length is measured after m_pIStream is set because StreamGetLength seeks on it; position is
    // then reset to 0.
    m_length = StreamGetLength();
    m_position = 0;
    // Write is allowed when either Write or ReadWrite is in the mode; reading and seeking are
    // always marked allowed.
    m_bWrite = ((mode & (StgMode.Write | StgMode.ReadWrite)) != 0);
    m_bSeek = true;
    m_bRead = true;
    m_bTransacted = ((mode & StgMode.Transacted) != 0);
    m_fileName = name;
    m_openMode = mode;
  }
  public StructuredStorageStream OpenStorage(string name)
  {
    return OpenStorageWithMode(name, ShareExclusive);
  }

  /// <summary>
  /// Returns a new wrapper owning the child storage with its own enumerated name lists and no open
  /// stream; this wrapper's caches are left as they are.
  /// </summary>
  public StructuredStorageStream OpenStorageWithMode(string name, StgMode mode) // IStorage::OpenStorage
  {
    IStorage storage;
    StructuredStorageStream childIStorage;
    int hr;

    if (name == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 2));
    }
    CheckStorageAndThrowExceptionIfNotDefined();
    hr = m_pIStorage.OpenStorage(name, IntPtr.Zero, mode, IntPtr.Zero, 0, out storage);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 2) + name, hr);
    }
    childIStorage = new StructuredStorageStream();
    childIStorage.m_pIStorage = storage;
    childIStorage.m_name = name;
    childIStorage.GetStreamAndStorgeStrings();
    childIStorage.m_mode = mode;
    return childIStorage;
  }

  public StructuredStorageStream CreateStorage(string name)
  {
    return CreateStorageWithMode(name, CreateReadWrite);
  }
  /// <summary>
  /// Adds the new name to this wrapper's storage list so ContainsStorage finds it without
  /// enumerating again; the returned child has no open stream.
  /// </summary>
  public StructuredStorageStream CreateStorageWithMode(string name, StgMode mode)  // IStorage::CreateStorage
  {
    IStorage storage;
    StructuredStorageStream childIStorage;
    int hr;

    if (name == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 9));
    }
    CheckStorageAndThrowExceptionIfNotDefined();

    hr = m_pIStorage.CreateStorage(name, mode, 0, 0, out storage);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 9) + name, hr);
    }
    childIStorage = new StructuredStorageStream();
    childIStorage.m_pIStorage = storage;
    childIStorage.m_name = name;
    storage = null;
    childIStorage.GetStreamAndStorgeStrings();
    childIStorage.m_mode = mode;
    m_StorageNames.Add(name);
    return childIStorage;
  }

  public void CreateStream(string name)
  {
    CreateStreamWithMode(name, CreateReadWrite);
  }

  /// <summary>
  /// The new stream becomes the current stream; the storage is enumerated again at the end, so the
  /// cached lists are rebuilt from what the storage reports.
  /// </summary>
  public void CreateStreamWithMode(string name, StgMode mode) // IStorage::CreateStream
  {
    int hr;

    hr = m_pIStorage.CreateStream(name, mode, 0, 0, ref m_pIStream);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 7), hr);
    }

    m_fileName = name;
    m_StreamNames.Add(name);
    m_position = 0;
    m_bWrite = ((mode & (StgMode.Write | StgMode.ReadWrite)) != 0);
    m_bSeek = true;
    m_bRead = true;
    m_bTransacted = ((mode & StgMode.Transacted) != 0);
    GetStreamAndStorgeStrings();
  }

  /// <summary>
  /// Copies the whole lock-bytes content in 32768-byte chunks from offset 0; 70000 bytes are read
  /// as 32768, 32768 and 4464, and the short read stops the loop. At an exact multiple the last
  /// ReadAt returns 0 bytes, which also ends it.
  /// </summary>
  public void WriteTo(Stream stream)
  {
    byte[] buffer;
    uint read;
    ulong offset;
    int hr;

    if (stream == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 9));
    }
    // Only memory-backed storages have lock bytes; storages opened from a file path throw here.
    if (pLockBytes == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 9));
    }
    buffer = new byte[MaxCacheSize];
    offset = 0;
    while (true)
    {
      hr = pLockBytes.ReadAt(offset, buffer, MaxCacheSize, out read);
      if (hr != 0)
      {
        throw new ExternalException(BookmarkStart.b("", 9), hr);
      }
      stream.Write(buffer, 0, (int) read);
      if (read < MaxCacheSize)
      {
        return;
      }
      offset += MaxCacheSize;
    }
  }
  #endregion
  #region Find childs methods
  /// <summary>
  /// Returns the cached spelling of a case-insensitive match, or null; an empty name throws instead
  /// of returning null.
  /// </summary>
  public string FindStreamName(string name)
  {
    if (name == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 17));
    }
    if (name.Length == 0)
    {
      throw new ArgumentException(BookmarkStart.b("", 17));
    }
    for (int c = 0; c < m_StreamNames.Count; c++)
    {
      string sc = m_StreamNames[c];
      if (String.Compare(sc, name, true) == 0)
      {
        return sc;
      }
    }
    return null;
  }
  /// <summary>
  /// Uses exact, case-sensitive comparison, unlike FindStreamName; null or empty names give false.
  /// </summary>
  public bool ContainsStream(string name)
  {
    if (name == null || name.Length == 0)
    {
      return false;
    }
    for (int c = 0; c < m_StreamNames.Count; c++)
    {
      if (m_StreamNames[c].Equals(name))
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
    for (int c = 0; c < m_StorageNames.Count; c++)
    {
      if (m_StorageNames[c].Equals(name))
      {
        return true;
      }
    }
    return false;
  }
  #endregion
  #region Work with moving or copy methods
  /// <summary>
  /// Returns the HRESULT instead of throwing, and leaves the cached names untouched, so Contains
  /// checks can still report the removed element until the lists are rebuilt.
  /// </summary>
  public int DestroyElement(string name) // IStorage::DestroyElement
  {
    int hr;
    hr = m_pIStorage.DestroyElement(name);
    return hr;
  }
  /// <summary>
  /// Copies the source storage's contents into the child of the target that has the same name,
  /// opening it if the target's cache lists it and creating it otherwise; the source needs a name,
  /// which only wrappers from OpenStorage or CreateStorage carry.
  /// </summary>
  public static void CopyStorageTo(StructuredStorageStream pIStorageFrom, StructuredStorageStream pIStorageTo)
  {
    string name;
    bool bIsCopyStorage;
    StructuredStorageStream storageTo = null;

    if (pIStorageFrom == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 4));
    }
    if (pIStorageTo == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 4));
    }
    name = pIStorageFrom.GetStorageName();
    if (name == null)
    {
      throw new ArgumentException(BookmarkStart.b("", 4));
    }
    bIsCopyStorage = pIStorageTo.ContainsStorage(name);
    if (bIsCopyStorage == true)
    {
      storageTo = pIStorageTo.OpenStorage(name);
    }
    else
    {
      storageTo = pIStorageTo.CreateStorage(name);
    }
    try
    {
      pIStorageFrom.GetStorage().CopyTo(0, IntPtr.Zero, IntPtr.Zero, storageTo.GetStorage());
      // The result of CopyTo is not checked; the target is committed and the child wrapper is
      // disposed in the finally block.
      pIStorageTo.GetStorage().Commit(0);
    }
    finally
    {
      if (storageTo != null)
      {
        storageTo.Dispose();
      }
    }
  }
  #endregion
  #region work with static unmanaged methods 
  /// <summary>
  /// The returned wrapper has no path, no open stream and empty name lists, since no enumeration is
  /// done on the new file.
  /// </summary>
  public static StructuredStorageStream StgCreateDocFile(string name) // StgCreateDocfile
  {
    IStorage storage;
    int hr;
    StructuredStorageStream retStorage;

    hr = NativeMethods.StgCreateDocfile(name, CreateReadWrite, 0, out storage);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 13), hr);
    }
    retStorage = new StructuredStorageStream();
    retStorage.m_pIStorage = storage;
    return retStorage;
  }
  /// <summary>
  /// Builds an empty compound file in HGLOBAL memory and keeps the lock bytes so WriteTo can later
  /// export the bytes.
  /// </summary>
  public static StructuredStorageStream CreateTemporary()
  {
    IStorage storage;
    ILockBytes lockBytes;
    int hr;
    StructuredStorageStream storageWrapper;

    hr = NativeMethods.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 19), hr);
    }
    hr = NativeMethods.StgCreateDocfileOnILockBytes(lockBytes, CreateReadWrite, 0, out storage);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 19), hr);
    }
    storageWrapper = new StructuredStorageStream();
    storageWrapper.m_pIStorage = storage;
    storageWrapper.pLockBytes = lockBytes;
    return storageWrapper;
  }
  #endregion
  #region private methods
  private void CheckStorageAndThrowExceptionIfNotDefined()
  {
    if (m_pIStorage == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
    }
  }
  private void CheckStreamAndThrowExceptionIfNotDefined()
  {
    if (m_pIStream == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 8), BookmarkStart.b("", 8));
    }
  }
  /// <summary>
  /// Saves the current position, seeks to the end to read the length, then seeks back: at position
  /// 5 in a 20-byte stream it returns 20 and leaves the pointer at 5.
  /// </summary>
  long StreamGetLength()
  {
    CheckStreamAndThrowExceptionIfNotDefined();
    long current = Seek(0, SeekOrigin.Current);
    long value = Seek(0, SeekOrigin.End);
    Seek(current, SeekOrigin.Begin);
    return value;
  }
  /// <summary>
  /// Gathers names into a new list without touching the cached lists.
  /// </summary>
  private List<string> CollectStreamNames()
  {
    List<string> ret = new List<string>();
    EnumStatStg(new StatHandler(AddStreamName), ret);
    return ret;
  }
  private List<string> CollectStorageNames()
  {
    List<string> ret = new List<string>();
    EnumStatStg(new StatHandler(AddStorageName), ret);
    return ret;
  }
  /// <summary>
  /// Clears both caches before refilling them, so repeated calls do not duplicate names.
  /// </summary>
  private void GetStreamAndStorgeStrings()
  {
    m_StorageNames.Clear();
    m_StreamNames.Clear();
    EnumStatStg(new StatHandler(GetStreamAndStorgeStrings), null);
  }
  private void AddStreamName(StatStg stat, object param)
  {
    if (stat.type == StatType.Stream)
    {
      ((List<string>) param).Add(stat.pwcsName);
    }
  }
  private void AddStorageName(StatStg stat, object param)
  {
    if (stat.type == StatType.Storage)
    {
      ((List<string>) param).Add(stat.pwcsName);
    }
  }
  /// <summary>
  /// Elements that are neither streams nor storages are ignored; the null checks cover lists that
  /// Dispose has set to null.
  /// </summary>
  private void GetStreamAndStorgeStrings(StatStg stat, object param)
  {
    if (stat.type == StatType.Stream)
    {
      if (m_StreamNames != null)
      {
        m_StreamNames.Add(stat.pwcsName);
      }
      return;
    }
    if (stat.type == StatType.Storage)
    {
      if (m_StorageNames != null)
      {
        m_StorageNames.Add(stat.pwcsName);
      }
    }
  }
  /// <summary>
  /// Fetches one element per Next call and passes each to the callback; Next returns 1 at the end,
  /// which ends the loop and is accepted, while any other nonzero result throws after the loop.
  /// </summary>
  private void EnumStatStg(StatHandler callback, object param)
  {
    IEnumStatStg enumerator;
    StatStg stat;
    uint fetched;
    int hr;

    if (callback == null)
    {
      throw new ArgumentNullException(BookmarkStart.b("", 8));
    }
    CheckStorageAndThrowExceptionIfNotDefined();
    enumerator = null;
    hr = m_pIStorage.EnumElements(0, IntPtr.Zero, 0, ref enumerator);
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 8), hr);
    }
    if (enumerator == null)
    {
      throw new SystemException(BookmarkStart.b("", 8));
    }
    hr = enumerator.Reset();
    if (hr != 0)
    {
      throw new ExternalException(BookmarkStart.b("", 8), hr);
    }
    stat = default(StatStg);
    fetched = 0;
    hr = enumerator.Next(1, ref stat, ref fetched);
    while (hr == 0 && fetched == 1)
    {
      callback(stat, param);
      hr = enumerator.Next(1, ref stat, ref fetched);
    }
    if (hr > 1 || hr < 0)
    {
      throw new ExternalException(BookmarkStart.b("", 8), hr);
    }
    if (enumerator != null)
    {
      Marshal.FinalReleaseComObject(enumerator);
      GC.SuppressFinalize(enumerator);
      enumerator = null;
    }
  }
  internal delegate void StatHandler(StatStg stat, object param);
  #endregion
}
