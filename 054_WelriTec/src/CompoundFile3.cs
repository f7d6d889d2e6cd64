/*
 * Exposes a COM structured-storage file through the System.IO.Stream API. An instance holds one
 * IStorage and, after OpenStorage or CreateStream, one IStream; Read, Write, Seek and SetLength
 * forward to that stream and throw ExternalException on any nonzero HRESULT. The storage comes
 * from a file path, from bytes copied out of another Stream into an HGlobal-backed ILockBytes,
 * from a parent instance, or from the static factories. RefreshElements fills cached stream and
 * storage name lists by enumerating the storage, and OpenStorage looks names up only in that
 * cache. Position and length are kept locally and updated after each successful native call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// CanRead, CanWrite and CanSeek stay false until OpenStorage or CreateStream sets them, so an
/// instance that only holds a storage reports itself as unreadable and unseekable.
/// </summary>
internal class CompoundFile3 : System.IO.Stream, System.IDisposable
{
    #region  STGM Constants 
    public const StorageMode ShareDenyWrite = StorageMode.ShareDenyWrite;

    public const StorageMode ShareExclusive = StorageMode.ShareExclusive;

    /// <summary>
    /// Default mode for CreateStream, CreateSubStorage and both static factories.
    /// </summary>
    public const StorageMode CreateMode = StorageMode.Create | StorageMode.ShareExclusive | StorageMode.ReadWrite;

    public const StorageMode ReadWriteExclusive = StorageMode.ShareExclusive | StorageMode.ReadWrite;

    /// <summary>
    /// Chunk size for each lock-bytes read in SaveToStream; the loop there also advances its offset
    /// by this same amount.
    /// </summary>
    const int BufferSize = 32768;

    public const StorageMode SwmrMode = StorageMode.DirectSwmr | StorageMode.ShareDenyNone;
    #endregion

    #region private fields

    private IStream stream;
    /// <summary>
    /// Stays -1 until a stream is opened; Read compares it with position to detect the end of the
    /// stream.
    /// </summary>
    private long length = -1L;
    /// <summary>
    /// Filled by RefreshElements, extended by CreateStream, and set to null by Dispose, which is
    /// why CollectElement checks for null.
    /// </summary>
    private List<string> streamNames = new List<string>();
    /// <summary>
    /// Filled by RefreshElements and extended by CreateSubStorage; ContainsStorage and CopyStorage
    /// rely on it.
    /// </summary>
    private List<string> storageNames = new List<string>();
    private IStorage storage;
    private bool disposed = false;

    private bool canRead = false;
    private bool canWrite = false;
    private bool canSeek = false;
    private bool transacted = false;

    private string filePath;
    private string streamName;
    private string storageName;
    private StorageMode storageMode;
    private StorageMode streamMode;
    private long position;
    /// <summary>
    /// Non-null only for instances built over memory (the Stream constructor and CreateInMemory);
    /// SaveToStream requires it and Flush uses it when present.
    /// </summary>
    private ILockBytes lockBytes = null;
    #endregion

    #region Public Stream Interface properties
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
    /// <summary>
    /// Reflects bit 65536 of the mode passed to the last OpenStorage or CreateStream call.
    /// </summary>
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
    /// <summary>
    /// The setter goes through Seek, so it moves the native stream too and throws when no stream is
    /// open.
    /// </summary>
    public override long Position
    {
        get
        {
            return position;
        }
        set
        {
            Seek(value, System.IO.SeekOrigin.Begin);
        }
    }
    /// <summary>
    /// Returns a copy, so callers cannot alter the cached list.
    /// </summary>
    public string[] GetStreamNames()
    {
        return streamNames.ToArray();
    }
    public string[] GetStorageNames()
    {
        return storageNames.ToArray();
    }
    /// <summary>
    /// Hands out the live COM object; this instance still releases it in Dispose.
    /// </summary>
    public IStorage GetStorage()
    {
        return storage;
    }
    public IStream GetStream()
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
    public ILockBytes GetLockBytes()
    {
        return lockBytes;
    }
    public string GetFilePath()
    {
        return filePath;
    }
    #endregion

    #region Public Stream Interface methods
    /// <summary>
    /// Releases only the current stream and leaves the storage open, so another stream can be
    /// opened afterwards; OpenStorage relies on this before replacing the stream.
    /// </summary>
    public override void Close()
    {
        base.Close();

        if (this.stream != null)
        {
            this.stream.__n5feceb66ffc86f38d952786c(0u);
            // FinalReleaseComObject drops every runtime reference to the stream at once, rather
            // than a single one.
            Marshal.FinalReleaseComObject(this.stream);
            System.GC.SuppressFinalize(this.stream);
            this.stream = null;
        }

        this.streamName = null;
    }
    /// <summary>
    /// Commits through Commit with the default flags, then calls the lock-bytes method only for
    /// memory-backed instances.
    /// </summary>
    public override void Flush()
    {
        this.Commit(CommitFlags.Default);

        if (this.lockBytes != null)
            this.lockBytes.__n5feceb66ffc86f38d952786c();
    }
    /// <summary>
    /// The stream-level call runs only when the stream was opened with the Transacted flag and
    /// needs an open stream; the storage-level call at the end runs in every case.
    /// </summary>
    public virtual void Commit(CommitFlags flags)
    {
        if ((streamMode & StorageMode.Transacted) == StorageMode.Transacted)
        {
            EnsureStream();

            int hr = stream.__n5feceb66ffc86f38d952786c((uint)(int)flags);

            if (hr != 0)
                throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 11), hr);
        }

        storage.__n5feceb66ffc86f38d952786c((uint)(int)flags);
    }
    /// <summary>
    /// Does nothing for non-transacted streams, so calling it without an open stream only throws
    /// when the stream is transacted.
    /// </summary>
    public virtual void FlushStream()
    {
        if ((streamMode & StorageMode.Transacted) != StorageMode.Transacted)
            return;

        EnsureStream();

        int hr = stream.__n5feceb66ffc86f38d952786c();

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 1), hr);
    }
    /// <summary>
    /// The new position is taken from the native result rather than computed here; length is not
    /// changed by seeking.
    /// </summary>
    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        long newPosition;

        EnsureStream();

        int hr = stream.__n5feceb66ffc86f38d952786c(offset, origin, out newPosition);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 1), hr);

        position = newPosition;
        return position;
    }
    /// <summary>
    /// Length is updated only after the native call succeeds, so a failure leaves the cached length
    /// unchanged.
    /// </summary>
    public override void SetLength(long value)
    {
        EnsureStream();

        int hr = stream.__n5feceb66ffc86f38d952786c((ulong)value);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 18), hr);

        length = value;
    }
    /// <summary>
    /// Arguments are checked first, in the same order Stream implementations use, so the argument
    /// exceptions are raised before the open-stream check.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        if (buffer == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 4));

        if (offset < 0)
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 4));

        if (count < 0)
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 4));

        if (buffer.Length - offset < count)
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 4));

        EnsureStream();

        // At the end of the stream this returns 0 without calling into the native stream.
        if (length == position)
            return 0;

        uint read = 0u;
        uint toRead = (uint)count;
        // The native call fills its array from the start, so a nonzero offset needs a temporary
        // array; for example, offset 10 and count 100 read into a new 100-byte array, and the
        // bytes actually read are copied to buffer[10] onward.
        byte[] data = offset > 0 ? new byte[count] : buffer;

        int hr = stream.__n5feceb66ffc86f38d952786c(data, toRead, ref read);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 4), hr);

        if (offset > 0)
            System.Buffer.BlockCopy(data, 0, buffer, offset, (int)read);

        // Advances by the number of bytes actually read, which may be fewer than count.
        position += read;
        return (int)read;
    }
    public override void Write(byte[] buffer, int offset, int count)
    {
        // Checked before the arguments, so a read-only stream throws even when the arguments are
        // valid.
        if (!CanWrite)
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 19));

        if (buffer == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 19));

        if (offset < 0)
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 19));

        if (count < 0)
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 19));

        if (buffer.Length - offset < count)
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 19));

        EnsureStream();

        uint toWrite = (uint)count;
        uint written = 0u;
        // As in Read, a nonzero offset needs a copy starting at index 0, because the native call
        // writes from the start of the array.
        byte[] data = offset > 0 ? new byte[count] : buffer;

        if (offset > 0)
            System.Array.Copy(buffer, offset, data, 0, count);

        int hr = stream.__n6b86b273ff34fce19d6b804e(data, toWrite, ref written);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 19), hr);

        position += written;

        // Length only grows here; writing inside the existing data leaves it unchanged.
        if (length < position)
            length = position;
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Used by the factories and the sub-storage methods, which fill in the fields themselves.
    /// </summary>
    private CompoundFile3()
    {
    }
    /// <summary>
    /// Opens the file's storage and caches its element names, but opens no stream, so Read and
    /// Write throw until OpenStorage is called.
    /// </summary>
    public CompoundFile3(string path, StorageMode mode)
    {
        if (path == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 0));

        int hr = StorageNative.StgOpenStorage(path, System.IntPtr.Zero, mode, System.IntPtr.Zero, 0u, out this.storage);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 0) + path, hr);

        this.RefreshElements();

        this.filePath = path;
        this.storageMode = mode;
    }
    /// <summary>
    /// Opens the file, then opens the named stream inside it with streamMode.
    /// </summary>
    public CompoundFile3(string path, StorageMode mode, string name, StorageMode streamMode)
        : this(path, mode)
    {
        this.OpenStorage(name, streamMode);
    }
    public CompoundFile3(string path, string name)
        : this(path, ShareDenyWrite, name, ShareExclusive)
    {
    }
    public CompoundFile3(string path)
        : this(path, ShareDenyWrite)
    {

    }
    public CompoundFile3(CompoundFile3 parent, string name)
        : this(parent, name, ShareExclusive)
    {
    }
    public CompoundFile3(CompoundFile3 parent, string name, StorageMode mode)
        : this(parent, name, ShareExclusive, false)
    {

    }
    /// <summary>
    /// The child shares the parent's storage object instead of opening a new one, and copies the
    /// parent's name caches instead of enumerating again.
    /// </summary>
    public CompoundFile3(CompoundFile3 parent, string name, StorageMode mode, bool create)
    {
        IntPtr unknown;

        if (parent == null)
            throw new System.ArgumentNullException("--please insert your code here--");

        if (parent.storage == null)
            throw new System.ArgumentException("--please insert your code here--");

        if (name == null)
            throw new System.ArgumentNullException("--please insert your code here--");

        // GetIUnknownForObject adds a COM reference, and the Release below balances it; the
        // runtime wrapper obtained in between keeps the storage alive for this instance.
        unknown = Marshal.GetIUnknownForObject(parent.storage);

        this.storage = (IStorage)Marshal.GetObjectForIUnknown(unknown);

        Marshal.Release(unknown);

        storageMode = parent.storageMode;
        storageNames.AddRange(parent.storageNames);
        streamNames.AddRange(parent.streamNames);

        // The create flag decides between making a new stream and opening one the parent's cache
        // already lists.
        if (create)
            this.CreateStream(name, mode);
        else
            this.OpenStorage(name, mode);
    }
    /// <summary>
    /// Copies everything from the source's current position to its end into HGlobal-backed lock
    /// bytes and opens a storage on them, so later changes stay in memory until SaveToStream writes
    /// them out.
    /// </summary>
    public CompoundFile3(System.IO.Stream source, StorageMode mode)
    {
        int hr, size;
        byte[] data;
        uint written;

        // A CompoundFile3 source is rejected.
        if (source is CompoundFile3)
            throw new System.ArgumentException("--please insert your code here--");

        hr = StorageNative.CreateILockBytesOnHGlobal(System.IntPtr.Zero, true, out this.lockBytes);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 14), hr);

        // The remaining byte count is cast to int, so the rest of the source must fit in an
        // int-sized array.
        size = (int)(source.Length - source.Position);
        data = new byte[size];

        int total = 0;
        // Stream.Read may return fewer bytes than asked, so reading repeats until the array is
        // full or the source returns 0.
        while (total < size)
        {
            int read = source.Read(data, total, size - total);
            if (read <= 0)
                break;
            total += read;
        }

        // Writes the whole array at offset 0 of the lock bytes.
        hr = this.lockBytes.__n6b86b273ff34fce19d6b804e(0uL, data, (uint)data.Length, out written);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("--please insert your code here--", hr);

        hr = this.lockBytes.__n5feceb66ffc86f38d952786c();

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("--please insert your code here--", hr);

        hr = StorageNative.StgOpenStorageOnILockBytes(this.lockBytes, null, mode, 0, 0, out this.storage);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 14), hr);

        this.RefreshElements();
        this.storageMode = mode;
    }
    public CompoundFile3(System.IO.Stream source)
        : this(source, ShareExclusive)
    {
    }
    #endregion

    #region Disposal

    /// <summary>
    /// The disposed flag makes repeat calls return at once. The stream is closed before the storage
    /// and lock bytes are released.
    /// </summary>
    public void Dispose()
    {
        if (this.disposed)
            return;

        this.disposed = true;

        this.Close();

        if (this.storage != null)
        {
            Marshal.ReleaseComObject(this.storage);
            this.storage = null;
        }

        if (this.lockBytes != null)
        {
            Marshal.FinalReleaseComObject(this.lockBytes);
            System.GC.SuppressFinalize(this.lockBytes);
            this.lockBytes = null;
        }

        this.storageName = null;
        this.disposed = true;
        this.storageNames = null;
        this.streamNames = null;
    }
    #endregion

    #region Public object methods

    public void Open(string name)
    {
        OpenStorage(name, ShareExclusive);
    }
    /// <summary>
    /// Despite its name, this opens a stream inside the current storage. The name must be in the
    /// cached stream list and matches case-insensitively; for example, "data" finds a cached
    /// "Data", and "Data" is the name passed to the native call. Any stream already open is closed
    /// first.
    /// </summary>
    public void OpenStorage(string name, StorageMode mode)
    {
        bool found = false;

        this.EnsureStorage();

        if (name == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 5));

        for (int i = 0; i < streamNames.Count; i++)
        {
            string candidate = this.streamNames[i];

            if (string.Compare(candidate, name, true) == 0)
            {
                found = true;
                name = candidate;
                break;
            }
        }

        if (!found)
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 5) + name);

        if (this.stream != null)
            Close();

        int hr = this.storage.__n5feceb66ffc86f38d952786c(name, 0u, mode, 0u, out this.stream);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 5), hr);

        // GetStreamLength returns the native position to where it was, which is the start right
        // after opening, so setting position to 0 matches the native stream.
        length = GetStreamLength();
        position = 0;
        // Any of the two lowest mode bits marks the stream writable; for example, a mode value of
        // 2 gives 2 & 3 = 2, so canWrite is true.
        canWrite = ((int)mode & 0x00000003) > 0;
        canSeek = true;
        canRead = true;
        transacted = ((int)mode & 65536) > 0;

        this.streamName = name;

        this.streamMode = mode;
    }
    public CompoundFile3 OpenSubStorage(string name)
    {
        return OpenSubStorage(name, ShareExclusive);
    }
    /// <summary>
    /// The returned instance owns the sub-storage, builds its own name caches and has no stream
    /// open; this instance's caches are not changed.
    /// </summary>
    public CompoundFile3 OpenSubStorage(string name, StorageMode mode)
    {
        IStorage subStorage;
        int hr;
        CompoundFile3 result;

        if (name == null)
            throw new System.ArgumentNullException("Path");

        this.EnsureStorage();

        hr = this.storage.__n5feceb66ffc86f38d952786c(name, System.IntPtr.Zero, mode, System.IntPtr.Zero, 0u, out subStorage);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("can't open substorage " + name, hr);

        result = new CompoundFile3();

        result.storage = subStorage;
        result.storageName = name;

        result.RefreshElements();

        result.storageMode = mode;

        return result;
    }
    public CompoundFile3 CreateSubStorage(string name)
    {
        return CreateSubStorage(name, CreateMode);
    }
    /// <summary>
    /// After the native call succeeds, the name is added to this storage's cache, so
    /// ContainsStorage finds it without a refresh.
    /// </summary>
    public CompoundFile3 CreateSubStorage(string name, StorageMode mode)
    {
        IStorage newObject;
        int hr;
        CompoundFile3 result;

        if (name == null)
            throw new System.ArgumentNullException("Name");

        this.EnsureStorage();

        hr = this.storage.__n5feceb66ffc86f38d952786c(name, mode, 0u, 0u, out newObject);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(
                                "can't open storage " + name, hr);

        result = new CompoundFile3();
        result.storage = newObject;
        result.storageName = name;
        newObject = null;
        result.RefreshElements();
        result.storageMode = mode;
        this.storageNames.Add(name);
        return result;
    }
    public void CreateStream(string name)
    {
        CreateStream(name, CreateMode);
    }
    /// <summary>
    /// Makes the new stream the current one and resets position to 0. RefreshElements then rebuilds
    /// both name lists from the storage, replacing the name added just before.
    /// </summary>
    public void CreateStream(string name, StorageMode mode)
    {
        int hr;
        hr = storage.__n5feceb66ffc86f38d952786c(name, mode, 0u, 0u, ref this.stream);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(
                        "--please insert your code here--", hr);

        this.streamName = name;
        this.streamNames.Add(name);

        this.position = 0;
        this.canWrite = ((int)mode & 0x00000003) > 0;
        this.canSeek = true;
        this.canRead = true;
        this.transacted = ((int)mode & 65536) > 0;

        RefreshElements();
    }
    /// <summary>
    /// Works only on memory-backed instances. It copies the lock bytes in 32768-byte chunks and
    /// stops after the first short read; for example, 70000 bytes are read as 32768, 32768 and
    /// 4464. An exact multiple of the chunk size ends with a zero-length read that writes nothing.
    /// </summary>
    public void SaveToStream(System.IO.Stream output)
    {
        byte[] buffer;
        uint read;
        long offset;
        int hr;

        if (output == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 13));

        if (this.lockBytes == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 13));

        buffer = new byte[BufferSize];
        offset = 0;

        while (true)
        {
            hr = this.lockBytes.__n5feceb66ffc86f38d952786c((ulong)offset, buffer, BufferSize, out read);

            if (hr != 0)
                throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 13), hr);

            output.Write(buffer, 0, (int)read);

            if (read < BufferSize)
                return;

            offset += 32768L;
        }
    }
    /// <summary>
    /// Matches case-insensitively and returns the cached spelling, or null when nothing matches;
    /// unlike ContainsStream, a null or empty name throws.
    /// </summary>
    public string FindStreamName(string name)
    {
        if (name == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 4));

        if (name.Length == 0)
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 4));

        for (int i = 0; i < streamNames.Count; i++)
        {
            string candidate = this.streamNames[i];

            if (string.Compare(candidate, name, true) == 0)
                return candidate;
        }

        return null;
    }
    /// <summary>
    /// Matching here is case-sensitive, so "data" does not match a cached "Data", while
    /// FindStreamName and OpenStorage would accept it.
    /// </summary>
    public bool ContainsStream(string name)
    {
        if (name == null)
            return false;

        if (name.Length == 0)
            return false;

        for (int i = 0; i < streamNames.Count; i++)
        {
            if (streamNames[i].Equals(name))
                return true;
        }

        return false;
    }
    public bool ContainsStorage(string name)
    {
        if (name == null)
            return false;

        if (name.Length == 0)
            return false;

        for (int i = 0; i < storageNames.Count; i++)
        {
            if (storageNames[i].Equals(name))
                return true;
        }

        return false;
    }
    /// <summary>
    /// Returns the native HRESULT instead of throwing, and leaves both name caches unchanged.
    /// </summary>
    public int DestroyElement(string name)
    {
        return this.storage.__n5feceb66ffc86f38d952786c(name);
    }
    /// <summary>
    /// Needs a source with a storage name, which only OpenSubStorage and CreateSubStorage set. It
    /// opens or creates a sub-storage of the same name in target, passes it to the source storage's
    /// native call, then calls target's storage with 0u. The destination is disposed even when a
    /// call throws.
    /// </summary>
    public static void CopyStorage(CompoundFile3 source, CompoundFile3 target)
    {
        string name;
        bool exists;
        CompoundFile3 destination = null;

        if (source == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 2));

        if (target == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 2));

        name = source.GetStorageName();

        if (name == null)
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 2));

        exists = target.ContainsStorage(name);

        if (!exists)
            destination = target.CreateSubStorage(name);
        else
            destination = target.OpenSubStorage(name);

        try
        {
            source.GetStorage().__n5feceb66ffc86f38d952786c(0u, IntPtr.Zero, IntPtr.Zero, destination.GetStorage());
            target.GetStorage().__n5feceb66ffc86f38d952786c(0u);
        }
        finally
        {
            if (destination != null)
                ((IDisposable)destination).Dispose();
        }
    }
    #endregion

    #region Static factory methods
    /// <summary>
    /// The result has a storage but no file path, no stream and empty name caches, since
    /// RefreshElements is not called.
    /// </summary>
    public static CompoundFile3 CreateFile(string path)
    {
        IStorage stg;
        int hr;
        CompoundFile3 result;

        hr = StorageNative.StgCreateDocfile(path, CreateMode, 0u, out stg);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("can't open storage", hr);

        result = new CompoundFile3();
        result.storage = stg;

        return result;
    }
    /// <summary>
    /// The lock bytes are kept on the result, so SaveToStream can write the in-memory file out
    /// later.
    /// </summary>
    public static CompoundFile3 CreateInMemory()
    {
        int hr;
        ILockBytes lb;
        IStorage st;
        CompoundFile3 result;

        hr = StorageNative.CreateILockBytesOnHGlobal(System.IntPtr.Zero, true, out lb);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("can't open storage", hr);

        hr = StorageNative.StgCreateDocfileOnILockBytes(lb, CreateMode, 0, out st);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("can't open storage", hr);

        result = new CompoundFile3();
        result.storage = st;
        result.lockBytes = lb;

        return result;
    }
    #endregion

    #region Private Helper methods
    private void EnsureStorage()
    {
        if (storage == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
    }
    private void EnsureStream()
    {
        if (stream == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
    }
    /// <summary>
    /// Seeks to the end to find the size, then back to the saved position, so both the native
    /// stream and the position field end where they started.
    /// </summary>
    private long GetStreamLength()
    {
        EnsureStream();

        long temp = Seek(0, System.IO.SeekOrigin.Current);
        long v = Seek(0, System.IO.SeekOrigin.End);
        Seek(temp, System.IO.SeekOrigin.Begin);
        return v;
    }
    #endregion

    #region Find substructures methods (winapi version)
    internal delegate void ElementVisitor(StorageElementStat stat, object state);

    private List<string> ListStreams()
    {
        List<string> v = new List<string>();

        EnumerateElements(new ElementVisitor(AddStreamName), v);

        return v;
    }
    private List<string> ListStorages()
    {
        List<string> v = new List<string>();

        EnumerateElements(new ElementVisitor(AddStorageName), v);

        return v;
    }
    /// <summary>
    /// Both lists are cleared first, so elements that have been removed from the storage drop out
    /// of the cache.
    /// </summary>
    private void RefreshElements()
    {
        this.storageNames.Clear();
        this.streamNames.Clear();

        this.EnumerateElements(new ElementVisitor(CollectElement), null);
    }
    private void AddStreamName(StorageElementStat stat, object state)
    {
        if (stat.ihe == StorageElementType.Stream)
            ((List<string>)state).Add(stat.ihd);
    }
    private void AddStorageName(StorageElementStat stat, object state)
    {
        if (stat.ihe == StorageElementType.Storage)
            ((List<string>)state).Add(stat.ihd);
    }
    /// <summary>
    /// Stream entries go to streamNames and storage entries to storageNames; entries of any other
    /// type are ignored.
    /// </summary>
    private void CollectElement(StorageElementStat stat, object state)
    {
        if (stat.ihe == StorageElementType.Stream)
        {
            if (streamNames == null)
                return;

            streamNames.Add(stat.ihd);
            return;
        }

        if (stat.ihe != StorageElementType.Storage)
            return;

        if (storageNames == null)
            return;

        storageNames.Add(stat.ihd);
    }
    /// <summary>
    /// Gets an enumerator from the storage, calls its parameterless method once, then fetches one
    /// entry per call and passes each entry to the visitor until a call fails or returns no entry.
    /// </summary>
    private void EnumerateElements(CompoundFile3.ElementVisitor visitor, object state)
    {
        IStatEnumerator enumerator = null;
        int hr;
        StorageElementStat stat = new StorageElementStat();
        uint fetched = 0;

        if (visitor == null)
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", 5));

        EnsureStorage();

        enumerator = null;
        hr = storage.__n5feceb66ffc86f38d952786c(0u, System.IntPtr.Zero, 0u, ref enumerator);

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 5), hr);

        if (enumerator == null)
            throw new System.SystemException(WelriTec.BookmarkStart.b("", 5));

        hr = enumerator.__n5feceb66ffc86f38d952786c();

        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 5), hr);

        stat = new StorageElementStat();
        fetched = 0;

        hr = enumerator.__n5feceb66ffc86f38d952786c(1u, ref stat, ref fetched);

        while (hr == 0 && fetched == 1u)
        {
            visitor(stat, state);

            hr = enumerator.__n5feceb66ffc86f38d952786c(1u, ref stat, ref fetched);
        }

        // A result of 1 ends the loop without an error; any other nonzero result throws, and the
        // enumerator is then not released.
        if (hr > 1 || hr < 0)
            throw new System.Runtime.InteropServices.ExternalException(WelriTec.BookmarkStart.b("", 5), hr);

        if (enumerator != null)
        {
            Marshal.FinalReleaseComObject(enumerator);
            System.GC.SuppressFinalize(enumerator);
            enumerator = null;
        }
    }
    #endregion
}
