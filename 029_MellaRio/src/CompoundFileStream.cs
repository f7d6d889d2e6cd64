using System;
using System.IO;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security.Principal;

using Spire.CompoundFile.XLS.Native;

/// <summary>
/// Represents compound file storage - a structure similar to virtual file system.
/// This class allows to work with compound file according to compound file system specification.
/// For details read <a href="http://msdn.microsoft.com/en-us/library/aa380373.aspx">specification</a> on MSDN.
/// </summary>
/// <remarks>
/// Using this class user can create a new compound file or create a new storage in existent compound file.
/// Each compund file is a storage that allows to
/// <list type="bullet">
/// <item>
/// create, open and enumerate substorages through <see cref="CreateStorage(string)"/>,
/// <see cref="OpenStorage(string)"/> and <see cref="StorageNames"/> members.
/// </item>  
/// <item>
/// create, open and enumerate streams within the storage through <see cref="CreateStream(string)"/>,
/// <see cref="OpenStream(string)"/> and <see cref="StreamNames"/> members.
/// </item>
/// <item>
/// read and write the opened stream. 
/// Opened streams are streams in compound file storage, and user can 
/// work with them in the same way as with ordinary streams.
/// </item>
/// </list>
/// 
/// Each compound file (i.e. storage) can be loaded from external <see cref="System.IO.Stream"/> 
/// as well as from the file through the overloaded constructors.
/// 
/// When you finish working with compound file, remember to close it through <see cref="Flush"/>
/// or <see cref="Close"/> methods.
/// </remarks>
internal class CompoundFileStream : System.IO.Stream, IDisposable
{
  #region constants

  public const STGM ShareDenyWrite = STGM.STGM_SHARE_DENY_WRITE;
  public const STGM ShareExclusive = STGM.STGM_SHARE_EXCLUSIVE;
  public const STGM CreateExclusive = STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE;
  public const STGM ReadWriteExclusive = STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE;
  public const STGM ReadSharedDirect = STGM.STGM_SHARE_DENY_NONE | STGM.STGM_DIRECT_SWMR;

  private const int BufferSize = 32 * 1024;
  private const int ShareViolation = unchecked((int)0x80030020);
  private const int LockViolation = unchecked((int)0x80030021);

  #endregion

  #region fields

  private IStreamWriter _stream;
  private IStorageCompound _storage;
  private bool _closed;
  private bool _canRead;
  private bool _canWrite;
  private bool _canSeek;
  private bool _isPriority;
  private string _fileName;
  private string _streamName;
  private string _name;
  private STGM _mode;
  private STGM _streamMode;
  private long _position;
  private IComStream _lockBytes;
  private long _length = -1L;
  private List<string> _substreams = new List<string>();
  private List<string> _substorages = new List<string>();

  #endregion

  #region properties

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

  public bool IsPriority
  {
    get { return _isPriority; }
  }

  public override long Length
  {
    get { return _length; }
  }

  public override long Position
  {
    get { return _position; }
    set { Seek(value, System.IO.SeekOrigin.Begin); }
  }

  /// <summary>
  /// Names of the streams found in the storage.
  /// </summary>
  public string[] StreamNames
  {
    get { return _substreams.ToArray(); }
  }

  /// <summary>
  /// Names of the substorages found in the storage.
  /// </summary>
  public string[] StorageNames
  {
    get { return _substorages.ToArray(); }
  }

  public IStorageCompound Storage
  {
    get { return _storage; }
  }

  public IStreamWriter NativeStream
  {
    get { return _stream; }
  }

  /// <summary>
  /// Name of the currently opened stream.
  /// </summary>
  public string CurrentName
  {
    get { return _streamName; }
  }

  /// <summary>
  /// Name of the storage within its parent storage.
  /// </summary>
  public string StorageName
  {
    get { return _name; }
  }

  public IComStream LockBytes
  {
    get { return _lockBytes; }
  }

  /// <summary>
  /// Path of the file the compound file was opened from.
  /// </summary>
  public string Path
  {
    get { return _fileName; }
  }

  #endregion

  #region constructors

  private CompoundFileStream()
  {
  }

  /// <summary>
  /// Opens file as a compound file storage.
  /// </summary>
  /// <param name="fileName">The name of the file on which to open the compound file.</param>
  /// <param name="openMode">
  /// Access semantic (read, write, share, and so on) to use when accessing the compound file. 
  /// For permitted and recommended combinations of flags see topic on 
  /// <see href="http://msdn.microsoft.com/en-us/library/aa380998(VS.85).aspx">STGM</see>. 
  /// </param>
  /// <exception cref="ArgumentNullException"><paramref name="fileName"/> is null.</exception>
  /// <exception cref="SharingViolationException">
  /// The file specified in <paramref name="fileName"/> is locked or opened by another user.
  /// </exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream(string fileName, STGM openMode)
  {
    if (fileName == null)
      throw new ArgumentNullException();

    int hr = NativeStorageApi.StgOpenStorage(fileName, IntPtr.Zero, openMode, IntPtr.Zero, 
      0u, out _storage);
    if (hr == LockViolation || hr == ShareViolation)
      throw new SharingViolationException();

    if (hr != 0)
      throw new ExternalException("Opening storage failed. Path: " + fileName, hr);

    RefreshEntries();

    _fileName = fileName;
    _mode = openMode;
  }

  /// <summary>
  /// Opens file as a compound file storage and opens the specified stream in it.
  /// </summary>
  /// <param name="fileName">The name of the file on which to open the compound file.</param>
  /// <param name="openMode">
  /// Access semantic (read, write, share, and so on) to use when accessing the compound file. 
  /// For permitted and recommended combinations of flags see topic on 
  /// <see href="http://msdn.microsoft.com/en-us/library/aa380998(VS.85).aspx">STGM</see>. 
  /// </param>
  /// <param name="streamName">The name of the stream to open.</param>
  /// <param name="streamMode">Access mode to use when opening the stream.</param>
  /// <exception cref="ArgumentNullException">Either <paramref name="fileName"/> or <paramref name="streamName"/> is null.</exception>
  /// <exception cref="ArgumentException">The storage contains no stream named <paramref name="streamName"/>.</exception>
  /// <exception cref="SharingViolationException">
  /// The file specified in <paramref name="fileName"/> is locked or opened by another user.
  /// </exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream(string fileName, STGM openMode, string streamName, STGM streamMode)
    : this(fileName, openMode)
  {
    OpenStream(streamName, streamMode);
  }

  /// <summary>
  /// Opens file as a compound file storage and opens the specified stream in it.
  /// </summary>
  /// <param name="fileName">The name of the file on which to open the compound file.</param>
  /// <param name="streamName">The name of the stream to open.</param>
  /// <exception cref="ArgumentNullException">Either <paramref name="fileName"/> or <paramref name="streamName"/> is null.</exception>
  /// <exception cref="ArgumentException">The storage contains no stream named <paramref name="streamName"/>.</exception>
  /// <exception cref="SharingViolationException">
  /// The file specified in <paramref name="fileName"/> is locked or opened by another user.
  /// </exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream(string fileName, string streamName)
    : this(fileName, STGM.STGM_SHARE_DENY_WRITE, streamName, STGM.STGM_SHARE_EXCLUSIVE)
  {
  }
  
  /// <summary>
  /// Opens file as a compound file storage.
  /// </summary>
  /// <param name="fileName">The name of the file on which to open the compound file.</param>
  /// <exception cref="ArgumentNullException"><paramref name="fileName"/> is null.</exception>
  /// <exception cref="SharingViolationException">
  /// The file specified in <paramref name="fileName"/> is locked or opened by another user.
  /// </exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream(string fileName) : this(fileName, STGM.STGM_SHARE_DENY_WRITE)
  {
  }

  /// <summary>
  /// Opens a stream of the external compund file storage.
  /// </summary>
  /// <param name="storage">Instance of opened compound file storage.</param>
  /// <param name="name">Name of the stream in <paramref name="storage"/> to open.</param>
  /// <exception cref="ArgumentNullException">Either <paramref name="storage"/> or <paramref name="name"/> is null.</exception>
  /// <exception cref="ArgumentException"><paramref name="storage"/> holds no opened storage.</exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream(CompoundFileStream storage, string name) : 
    this(storage, name, STGM.STGM_SHARE_EXCLUSIVE)
  {}

  /// <summary>
  /// Opens a stream of the external compund file storage.
  /// </summary>
  /// <param name="storage">Instance of opened compound file storage.</param>
  /// <param name="name">Name of the stream in <paramref name="storage"/> to open.</param>
  /// <param name="openMode">
  /// Access semantic (read, write, share, and so on) to use when accessing the stream. 
  /// For permitted and recommended combinations of flags see topic on 
  /// <see href="http://msdn.microsoft.com/en-us/library/aa380998(VS.85).aspx">STGM</see>. 
  /// </param>
  /// <exception cref="ArgumentNullException">Either <paramref name="storage"/> or <paramref name="name"/> is null.</exception>
  /// <exception cref="ArgumentException"><paramref name="storage"/> holds no opened storage.</exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream(CompoundFileStream storage, string name, STGM openMode)
    : this(storage, name, openMode, false)
  {
  }

  /// <summary>
  /// Opens or creates a stream of the external compund file storage.
  /// </summary>
  /// <param name="storage">Instance of opened compound file storage.</param>
  /// <param name="name">Name of the stream in <paramref name="storage"/> to open or create.</param>
  /// <param name="openMode">
  /// Access semantic (read, write, share, and so on) to use when accessing the stream. 
  /// For permitted and recommended combinations of flags see topic on 
  /// <see href="http://msdn.microsoft.com/en-us/library/aa380998(VS.85).aspx">STGM</see>. 
  /// </param>
  /// <param name="create">Specifies whether the stream should be created instead of opened.</param>
  /// <exception cref="ArgumentNullException">Either <paramref name="storage"/> or <paramref name="name"/> is null.</exception>
  /// <exception cref="ArgumentException"><paramref name="storage"/> holds no opened storage.</exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream(CompoundFileStream storage, string name, STGM openMode, bool create)
  {
    if (storage == null)
      throw new ArgumentNullException();

    if (storage._storage == null)
      throw new ArgumentException();

    if (name == null)
      throw new ArgumentNullException();

    var ptr = Marshal.GetIUnknownForObject(storage._storage);
    _storage = (IStorageCompound)Marshal.GetObjectForIUnknown(ptr);
    Marshal.Release(ptr);

    _mode = storage._mode;

    _substorages.AddRange(storage._substorages);
    _substreams.AddRange(storage._substreams);
    if (create) {
      CreateStream(name, openMode);
      return;
    }
    
    OpenStream(name, openMode);
  }

  /// <summary>
  /// Creates compound file based on generic <see cref="System.IO.Stream"/> with open mode specified.
  /// </summary>
  /// <param name="stream">System.IO.Stream instance on which to create compound file storage.</param>
  /// <param name="openMode">
  /// Access semantic (read, write, share, and so on) to use when accessing the compound file. 
  /// For permitted and recommended combinations of flags see topic on 
  /// <see href="http://msdn.microsoft.com/en-us/library/aa380998(VS.85).aspx">STGM</see>. 
  /// </param>
  /// <exception cref="ArgumentException"><paramref name="stream"/> is itself a compound file stream.</exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream(System.IO.Stream stream, STGM openMode)
  {
    if (stream is CompoundFileStream)
      throw new ArgumentException("Use one of the constructors for internal streams");

    int hr = NativeStorageApi.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out _lockBytes);
    if (hr != 0)
      throw new ExternalException("Writing the compound file failed", hr);

    int size = (int)(stream.Length - stream.Position);
    byte[] data = new byte[size];
    stream.Read(data, 0, size);

    uint written;
    hr = _lockBytes.WriteAt(0ul, data, (uint)data.Length, out written);
    if (hr != 0)
      throw new ExternalException("Copying stream (lockbytes) failed", hr);

    hr = _lockBytes.Flush();
    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    // Don't close _lockBytes, since we need it alive for future I/O
    hr = NativeStorageApi.StgOpenStorageOnILockBytes(_lockBytes, null, openMode, 0, 0, out _storage);
    if (hr != 0)
      throw new ExternalException("StgOpenStorageOnILockBytes(): ", hr);
    
    RefreshEntries();

    _mode = openMode;
  }

  /// <summary>
  /// Creates compound file based on generic <see cref="System.IO.Stream"/>.
  /// </summary>
  /// <param name="stream">System.IO.Stream instance on which to create compound file storage.</param>
  /// <exception cref="ArgumentException"><paramref name="stream"/> is itself a compound file stream.</exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream(System.IO.Stream stream) : 
    this(stream, STGM.STGM_SHARE_EXCLUSIVE)
  {
  }
  #endregion

  #region method members
  
  /// <summary>
  /// Closes the opened stream, releases the compound file storage and
  /// all member variables are reset.
  /// </summary>
  /// <seealso cref="Flush"/>
  /// <seealso cref="Close"/>
  public new void Dispose()
  {
    if (_closed)
      return;

    _closed = true;
    Close();
    Marshal.ReleaseComObject(_storage);
    GC.SuppressFinalize(_storage);

    if (_lockBytes != null)
    {
      Marshal.ReleaseComObject(_lockBytes);
      GC.SuppressFinalize(_lockBytes);
      _lockBytes = null;
    }

    _storage = null;
    _name = null;
    _closed = true;
    _substreams = null;
    _substorages = null;
  }

  /// <summary>
  /// Commits and releases the currently opened stream.
  /// </summary>
  /// <seealso cref="Dispose"/>
  public override void Close()
  {
    base.Close();
    if (_stream != null)
    {
      _stream.Commit((uint)STGC.STGC_DEFAULT);
      Marshal.ReleaseComObject(_stream);
      GC.SuppressFinalize(_stream);
    }
    _stream = null;
    _streamName = null;
  }

  /// <summary>
  /// Commits the changes and flushes the in-memory compound file, if any.
  /// </summary>
  /// <inheritdoc cref="Commit"/>
  public override void Flush()
  {
    Commit(STGC.STGC_DEFAULT);

    if (_lockBytes != null)
      _lockBytes.Flush();
  }

  /// <summary>
  /// Ensures that any changes made to the opened stream in transacted mode and to the storage
  /// are reflected in the parent storage.
  /// </summary>
  /// <param name="grfCommitFlags">Specifies how changes are committed.</param>
  /// <exception cref="ExternalException">
  /// The stream is opened in transacted mode and commit operation fails.
  /// </exception>
  public virtual void Commit(STGC grfCommitFlags)
  {
    int hr = 0;

    // commit the opened stream when it is in transacted mode
    if ((_streamMode & STGM.STGM_TRANSACTED) == STGM.STGM_TRANSACTED)
    {
      EnsureStreamOpenedEx();
      hr = _stream.Commit((uint)grfCommitFlags);
      if (hr != 0)
        throw new ExternalException(string.Empty, hr);
    }

    _storage.Commit((uint)grfCommitFlags);
    
    _storage.Commit((uint)grfCommitFlags);
  }

  /// <summary>
  /// Reverts the opened stream to its saved state. 
  /// Does nothing when the stream is opened in nontransacted mode.
  /// </summary>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public virtual void Revert()
  {
    int hr = 0;
    
    // check if we are not in transacted mode
    if ((_streamMode & STGM.STGM_TRANSACTED) != STGM.STGM_TRANSACTED)
      return;

    EnsureStreamOpenedEx();
    
    hr = _stream.Revert();
    
    if(hr != 0)
      throw new ExternalException("Reverting operation failed", hr);
  }


  /// <summary>
  /// This method changes the seek pointer to a new location relative to the beginning of the stream, 
  /// to the end of the stream, or to the current seek pointer.
  /// </summary>
  /// <param name="offset">Displacement to be added to the location indicated by the <see cref="System.IO.SeekOrigin"/>.</param>
  /// <param name="origin">A value of type <see cref="System.IO.SeekOrigin"/> indicating the origin for seek operation.</param>
  /// <returns>Value of type long that indicates the new seek pointer position.</returns>
  public override long Seek(long offset, System.IO.SeekOrigin origin)
  {
    long pos;
    EnsureStreamOpenedEx();

    int hr = _stream.Seek(offset, origin, out pos);
    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    _position = pos;
    return _position;
  }

  /// <summary>
  /// Sets the length of the current stream.
  /// </summary>
  /// <param name="value">Length of the current stream</param>
  public override void SetLength(long value)
  {
    EnsureStreamOpenedEx();

    int hr = _stream.SetSize((ulong)value);
    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    _length = value;
  }


  /// <summary>
  /// Reads data from the stream.
  /// </summary>
  /// <param name="buffer">
  /// An array of bytes. When this method returns, the buffer contains the specified byte array 
  /// with the values between <paramref name="offset"/> and (<paramref name="offset"/> + <paramref name="count"/> - 1) 
  /// replaced by the bytes read from the current source.
  /// </param>
  /// <param name="offset">
  /// The zero-based byte offset in <paramref name="buffer"/> at which to begin storing the data read from the current stream.
  /// </param>
  /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
  /// <returns>
  /// The total number of bytes read into the buffer. 
  /// This can be less than the number of bytes requested if that many bytes are not currently available, 
  /// or zero (0) if the end of the stream has been reached.
  /// </returns>
  /// <exception cref="ArgumentException">
  /// Sum of <paramref name="offset"/> and <paramref name="count"/> is larger than the buffer length.
  /// </exception>
  /// <exception cref="ArgumentNullException">
  /// Parameter <paramref name="buffer"/> is null.
  /// </exception>
  /// <exception cref="ArgumentOutOfRangeException">
  /// Either <paramref name="offset"/> or <paramref name="count"/> is negative.
  /// </exception>
  /// <exception cref="ExternalException">
  /// Reading operation failed.
  /// </exception>
  public override int Read(byte[] buffer, int offset, int count)
  {
    int hr;
    uint bytesRead = 0;

    if (buffer == null)
      throw new ArgumentNullException();

    if (offset < 0)
      throw new ArgumentOutOfRangeException();

    if (count < 0)
      throw new ArgumentOutOfRangeException();

    if ((buffer.Length - offset) < count)
      throw new ArgumentException();

    EnsureStreamOpenedEx();
    if (Length == Position)
      return 0;

    // do direct copy if there's an enough free buffer space
    byte[] data = offset > 0 ? new byte[count] : buffer;
    hr = _stream.Read(data, (uint)count, ref bytesRead);

    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    if (offset > 0)
      Buffer.BlockCopy(data, 0, buffer, offset, (int)bytesRead);

    _position += bytesRead;
    return (int)bytesRead;
  }


  /// <summary>
  /// Writes data to the stream.
  /// </summary>
  /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
  /// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the current stream.</param>
  /// <param name="count">The number of bytes to be written to the current stream.</param>
  /// <exception cref="ArgumentException">
  /// The stream is not writable, or sum of <paramref name="offset"/> and <paramref name="count"/> is larger than the buffer length.
  /// </exception>
  /// <exception cref="ArgumentNullException">
  /// Parameter <paramref name="buffer"/> is null.
  /// </exception>
  /// <exception cref="ArgumentOutOfRangeException">
  /// Either <paramref name="offset"/> or <paramref name="count"/> is negative.
  /// </exception>
  /// <exception cref="ExternalException">
  /// Writing operation failed.
  /// </exception>
  public override void Write(byte[] buffer, int offset, int count)
  {
    int hr;
    uint bytesWritten = 0;

    if (!CanWrite)
      throw new ArgumentException();

    if (buffer == null)
      throw new ArgumentNullException();

    if (offset < 0)
      throw new ArgumentOutOfRangeException();

    if (count < 0)
      throw new ArgumentOutOfRangeException();

    if ((buffer.Length - offset) < count)
      throw new ArgumentException();

    EnsureStreamOpenedEx();

    if (offset <= 0) 
    {
      // copy directly if there's an enough space
      hr = _stream.Write(buffer, (uint)count, ref bytesWritten);
    }
    else
    {
      byte[] data = new byte[count];
      Array.Copy(buffer, offset, data, 0, count);

      hr = _stream.Write(data, (uint)count, ref bytesWritten);
    }

    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    _position += bytesWritten;

    if (_position >= _length)
      _length = _position;
  }

  /// <summary>
  /// Opens the stream with the specified name in exclusive mode.
  /// </summary>
  /// <param name="name">Name of the stream.</param>
  public void OpenStream(string name)
  {
    OpenStream(name, STGM.STGM_SHARE_EXCLUSIVE);
  }

  /// <summary>
  /// Opens the stream with the specified name, closing the currently opened stream.
  /// The name is matched case-insensitively against the known streams.
  /// </summary>
  /// <param name="name">Name of the stream.</param>
  /// <param name="openMode">Access mode to use when opening the stream.</param>
  /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
  /// <exception cref="ArgumentException">The storage contains no stream named <paramref name="name"/>.</exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public void OpenStream(string name, STGM openMode)
  {
    EnsureStorageOpened();

    if (name == null)
      throw new ArgumentNullException();

    bool found = false;
    for (int i = 0; i < _substreams.Count; i++)
    {
      string streamName = _substreams[i];
      if (string.Compare(streamName, name, true) == 0)
      {
        found = true;
        name = streamName;
        break;
      }
    }

    if (!found)
      throw new ArgumentException(name);

    if (_stream != null)
      Close();

    int hr = _storage.OpenStream(name, 0u, openMode, 0u, out _stream);
    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    _length = GetStreamLength();
    _position = 0L;
    _canWrite = ((int)openMode & 3) > 0;
    _canSeek = true;
    _canRead = true;
    _isPriority = ((int)openMode & 0x10000) > 0;
    _streamName = name;
    _streamMode = openMode;
  }

  /// <summary>
  /// Opens the substorage with the specified name in exclusive mode.
  /// </summary>
  /// <param name="name">Name of the substorage.</param>
  /// <returns>Instance representing the opened substorage.</returns>
  public CompoundFileStream OpenStorage(string name)
  {
    return OpenStorage(name, STGM.STGM_SHARE_EXCLUSIVE);
  }

  /// <summary>
  /// Opens the substorage with the specified name.
  /// </summary>
  /// <param name="name">Name of the substorage.</param>
  /// <param name="openMode">Access mode to use when opening the substorage.</param>
  /// <returns>Instance representing the opened substorage.</returns>
  /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream OpenStorage(string name, STGM openMode)
  {
    if (name == null)
      throw new ArgumentNullException();

    EnsureStorageOpened();

    IStorageCompound storage;
    int hr = _storage.OpenStorage(name, IntPtr.Zero, openMode, IntPtr.Zero, 0u, out storage);
    if (hr != 0)
      throw new ExternalException(name, hr);

    CompoundFileStream result = new CompoundFileStream();
    result._storage = storage;
    result._name = name;
    result.RefreshEntries();
    result._mode = openMode;
    return result;
  }

  /// <summary>
  /// Creates a substorage with the specified name.
  /// </summary>
  /// <param name="name">Name of the substorage.</param>
  /// <returns>Instance representing the created substorage.</returns>
  public CompoundFileStream CreateStorage(string name)
  {
    return OpenTrackedStorage(name, CreateExclusive);
  }

  /// <summary>
  /// Creates a substorage with the specified name and remembers its name.
  /// </summary>
  /// <param name="name">Name of the substorage.</param>
  /// <param name="openMode">Access mode to use when creating the substorage.</param>
  /// <returns>Instance representing the created substorage.</returns>
  /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public CompoundFileStream OpenTrackedStorage(string name, STGM openMode)
  {
    if (name == null)
      throw new ArgumentNullException();

    EnsureStorageOpened();

    IStorageCompound storage;
    int hr = _storage.CreateStorage(name, openMode, 0u, 0u, out storage);
    if (hr != 0)
      throw new ExternalException(name, hr);

    CompoundFileStream result = new CompoundFileStream();
    result._storage = storage;
    result._name = name;
    result.RefreshEntries();
    result._mode = openMode;
    _substorages.Add(name);
    return result;
  }

  /// <summary>
  /// Creates a stream with the specified name and makes it the current stream.
  /// </summary>
  /// <param name="name">Name of the stream.</param>
  public void CreateStream(string name)
  {
    CreateStream(name, CreateExclusive);
  }

  /// <summary>
  /// Creates a stream with the specified name and makes it the current stream.
  /// </summary>
  /// <param name="name">Name of the stream.</param>
  /// <param name="openMode">Access mode to use when creating the stream.</param>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public void CreateStream(string name, STGM openMode)
  {
    int hr = _storage.CreateStream(name, openMode, 0u, 0u, ref _stream);
    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    _streamName = name;
    _substreams.Add(name);
    _position = 0L;
    _canWrite = ((int)openMode & 3) > 0;
    _canSeek = true;
    _canRead = true;
    _isPriority = ((int)openMode & 0x10000) > 0;
    RefreshEntries();
  }

  /// <summary>
  /// Copies the in-memory compound file into the specified stream in 32KB portions.
  /// </summary>
  /// <param name="stream">Stream to write the compound file to.</param>
  /// <exception cref="ArgumentNullException">
  /// <paramref name="stream"/> is null, or the compound file is not held in memory.
  /// </exception>
  /// <exception cref="ExternalException">Reading the compound file failed.</exception>
  public void Copy(System.IO.Stream stream)
  {
    if (stream == null)
      throw new ArgumentNullException();

    if (_lockBytes == null)
      throw new ArgumentNullException();

    byte[] buffer = new byte[BufferSize];
    long position = 0;

    // process the entire compound file
    while (true)
    {
      uint bytesRead;

      // read portion that should fit into the buffer
      int hr = _lockBytes.ReadAt((ulong)position, buffer, (uint)BufferSize, out bytesRead);
      if (hr != 0)
        throw new ExternalException(string.Empty, hr);

      stream.Write(buffer, 0, (int)bytesRead);

      if (bytesRead < BufferSize)
        return;

      position += BufferSize;
    }
  }

  /// <summary>
  /// Finds the stream whose name matches case-insensitively.
  /// </summary>
  /// <param name="name">Name of the stream.</param>
  /// <returns>The stored name of the stream, or null if there's no such stream.</returns>
  /// <exception cref="ArgumentNullException"><paramref name="name"/> is null.</exception>
  /// <exception cref="ArgumentException"><paramref name="name"/> is empty.</exception>
  public string FindStreamName(string name)
  {
    if (name == null)
      throw new ArgumentNullException();

    if (name.Length == 0)
      throw new ArgumentException();

    for (int i = 0, count = _substreams.Count; i < count; i++)
    {
      string streamName = _substreams[i];
      if (string.Compare(streamName, name, true) == 0)
        return streamName;
    }

    return null;
  }

  /// <summary>
  /// Determines whether the storage contains a stream with exactly the specified name.
  /// </summary>
  public bool ContainsStream(string name)
  {
    if (name == null || name.Length == 0)
      return false;

    for (int i = 0, count = _substreams.Count; i < count; i++)
    {
      if (_substreams[i].Equals(name))
        return true;
    }

    return false;
  }

  /// <summary>
  /// Determines whether the storage contains a substorage with exactly the specified name.
  /// </summary>
  public bool ContainsStorage(string name)
  {
    if (name == null || name.Length == 0)
      return false;

    for (int i = 0, count = _substorages.Count; i < count; i++)
    {
      if (_substorages[i].Equals(name))
        return true;
    }

    return false;
  }

  /// <summary>
  /// Passes the element name to the underlying storage and returns its result code.
  /// </summary>
  public int GetEntryType(string name)
  {
    return _storage.DestroyElement(name);
  }

  /// <summary>
  /// Copies the contents of the source storage into the substorage with the same name in the target storage,
  /// creating the substorage when it doesn't exist, and commits the target.
  /// </summary>
  /// <exception cref="ArgumentNullException">Either <paramref name="source"/> or <paramref name="target"/> is null.</exception>
  /// <exception cref="ArgumentException">The source storage has no name.</exception>
  public static void CopyStorage(CompoundFileStream source, CompoundFileStream target)
  {
    if (source == null)
      throw new ArgumentNullException();

    if (target == null)
      throw new ArgumentNullException();

    string name = source.StorageName;
    if (name == null)
      throw new ArgumentException();

    CompoundFileStream copy = target.ContainsStorage(name) ? target.OpenStorage(name) : target.CreateStorage(name);
    try
    {
      source.Storage.CopyTo(0u, IntPtr.Zero, IntPtr.Zero, copy.Storage);
      target.Storage.Commit(0u);
    }
    finally
    {
      if (copy != null)
        ((IDisposable)copy).Dispose();
    }
  }

  /// <summary>
  /// Creates a new compound file on disk.
  /// </summary>
  /// <param name="fileName">The name of the file to create.</param>
  /// <returns>Instance representing the created compound file.</returns>
  /// <exception cref="SharingViolationException">The file is locked or opened by another user.</exception>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public static CompoundFileStream Create(string fileName)
  {
    IStorageCompound storage;
    int hr = NativeStorageApi.StgCreateDocfile(fileName, CreateExclusive, 0u, out storage);
    if (hr == LockViolation || hr == ShareViolation)
      throw new SharingViolationException();

    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    CompoundFileStream result = new CompoundFileStream();
    result._storage = storage;
    return result;
  }

  /// <summary>
  /// Creates a new compound file in memory.
  /// </summary>
  /// <returns>Instance representing the created compound file.</returns>
  /// <exception cref="ExternalException">
  /// An <see href="http://msdn.microsoft.com/en-us/library/ms680722.aspx">ActiveX</see> error occurred.
  /// </exception>
  public static CompoundFileStream CreateOnLockBytes()
  {
    IStorageCompound storage;
    IComStream lockBytes;

    int hr = NativeStorageApi.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out lockBytes);
    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    hr = NativeStorageApi.StgCreateDocfileOnILockBytes(lockBytes, CreateExclusive, 0, out storage);
    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    CompoundFileStream result = new CompoundFileStream();
    result._storage = storage;
    result._lockBytes = lockBytes;
    return result;
  }

#region Internal methods

  private void EnsureStorageOpened()
  {
    if (_storage == null)
      throw new ArgumentNullException();
  }

  private void EnsureStreamOpenedEx()
  {
    if (_stream == null)
      throw new ArgumentNullException();
  }

  /// <summary>
  /// Determines the length of the opened stream, keeping the seek pointer.
  /// </summary>
  private long GetStreamLength()
  {
    EnsureStreamOpenedEx();
    long current = Seek(0L, System.IO.SeekOrigin.Current);
    long end = Seek(0L, System.IO.SeekOrigin.End);
    Seek(current, System.IO.SeekOrigin.Begin);
    return end;
  }

  /// <summary>
  /// Reloads the names of the streams and substorages of the storage.
  /// </summary>
  private void RefreshEntries()
  {
    _substorages.Clear();
    _substreams.Clear();
    EnumerateEntries(new EntryCallback(TrackEntry), null);
  }

  private void TrackEntry(ComBuffer entry, object state)
  {
    if (entry.Type == STGTY.STGTY_STREAM)
    {
      if (_substreams != null)
        _substreams.Add(entry.Name);
    }
    else if (entry.Type == STGTY.STGTY_STORAGE)
    {
      if (_substorages != null)
        _substorages.Add(entry.Name);
    }
  }

  /// <summary>
  /// Calls <paramref name="callback"/> for each element of the storage.
  /// </summary>
  private void EnumerateEntries(EntryCallback callback, object state)
  {
    if (callback == null)
      throw new ArgumentNullException();

    EnsureStorageOpened();

    IEnumUnknown enumerator = null;
    int hr = _storage.EnumElements(0u, IntPtr.Zero, 0u, ref enumerator);
    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    if (enumerator == null)
      throw new SystemException();

    hr = enumerator.Reset();
    if (hr != 0)
      throw new ExternalException(string.Empty, hr);

    ComBuffer entry = default(ComBuffer);
    uint fetched = 0u;
    hr = enumerator.Next(1u, ref entry, ref fetched);
    while (hr == 0 && fetched == 1u)
    {
      callback(entry, state);
      hr = enumerator.Next(1u, ref entry, ref fetched);
    }

    if (hr > 1 || hr < 0)
      throw new ExternalException(string.Empty, hr);

    Marshal.ReleaseComObject(enumerator);
  }

#endregion
#endregion

  internal delegate void EntryCallback(ComBuffer entry, object state);
}
