internal partial class OleStorageStream : ChunkedStream
{
    /// <summary>
    /// Wraps an existing .NET stream: every member below checks isStreamBacked and forwards to
    /// sourceStream instead of using the COM objects, which stay unset on this path.
    /// </summary>
    public OleStorageStream(System.IO.Stream stream)
    {
        isStreamBacked = true;
        sourceStream = stream;
        System.IO.Path.GetTempFileName();
    }
    public OleStorageStream(string fileName)
    {
        System.Security.Permissions.SecurityPermission permission;
        MellaRio.IO.OLE_MODE mode;
        mode = MellaRio.IO.OLE_MODE.STGM_READWRITE | MellaRio.IO.OLE_MODE.STGM_SHARE_EXCLUSIVE |
            MellaRio.IO.OLE_MODE.STGM_CREATE;
        // This path routes all I/O to comStream, which is backed by a compound file on disk;
        // storage and comStream must both be non-null before the constructor returns.
        isStreamBacked = false;
        permission = new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode);
        // The UnmanagedCode permission is asserted just before the native call, and any failure
        // inside the try, including a failed assert, is replaced by the same resource-string
        // exception as the null checks below.
        try
        {
            permission.Assert();
            CreateStorage(fileName, (int)mode, 0, out storage);
        }
        catch (System.Exception)
        {

            throw new System.Exception(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString("xText0"));
        }
        if (null == storage)
        {
            throw new System.Exception(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString("xText0"));
        }
        // STGM_CREATE is dropped for this call, so only read/write and exclusive sharing are
        // passed along with the empty name; the call fills comStream, and a null result throws.
        mode = MellaRio.IO.OLE_MODE.STGM_READWRITE | MellaRio.IO.OLE_MODE.STGM_SHARE_EXCLUSIVE;
        storage.__n5feceb66ffc86f38d952786c("", (uint)mode, 0, 0, out comStream);
        if (null == comStream)
        {
            throw new System.Exception(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString("xText0"));
        }
    }
    public override void Close()
    {
        // The order matters here: comStream is committed before the storage call, and both COM
        // objects are released only after that, so no buffered data is lost and nothing is used
        // after release.
        if (!isStreamBacked)
        {
            comStream.Commit(0);
            storage.__n5feceb66ffc86f38d952786c(0u);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(comStream);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(storage);
        }
        base.Close();
    }
    private static void CreateStorage(string fileName, int mode, int reserved, out IStreamStorage result)
    {
        StgCreateDocfile(fileName, mode, reserved, out result);
    }
    public System.Runtime.InteropServices.UCOMIStream GetComStream()
    {
        return comStream;
    }
    // Methods
    #region Methods
    public override unsafe int Read(byte[] buffer, int offset, int count)
    {
        // The COM branch pins the buffer for the duration of the call, and the native read reports
        // its byte count through a pointer to the local bytesRead, which becomes the return value.
        if (!isStreamBacked)
        {
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(buffer,
                System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                int bytesRead = 0;
                int* bytesReadPtr = &bytesRead;
                comStream.Read(buffer, count, (System.IntPtr)bytesReadPtr);
                return *(bytesReadPtr);
            }
            finally
            {
                handle.Free();
            }
        }
        return sourceStream.Read(buffer, offset, count);
    }
    public override int ReadChunk(byte[] buffer, int count)
    {
        // Each chunk is read starting at index 0 of the buffer.
        if (isStreamBacked)
        {
            return sourceStream.Read(buffer, 0, count);
        }
        return Read(buffer, 0, count);
    }
    public override void Write(byte[] buffer, int offset, int count)
    {
        if (!isStreamBacked)
        {
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(buffer,
                System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                // A zero pointer is passed for the written-count argument, so the number of bytes
                // actually written is not reported back.
                comStream.Write(buffer, count, (System.IntPtr)0);
            }
            finally
            {
                handle.Free();
            }
        }
        else
        {
            sourceStream.Write(buffer, offset, count);
        }
    }
    public override unsafe int WriteChunk(byte[] buffer, int count)
    {
        int bytesWritten = 0;
        int* bytesWrittenPtr = &bytesWritten;
        // The COM path returns the count the native write reports through bytesWrittenPtr, while
        // the stream path assumes the whole count was written.
        if (!isStreamBacked)
        {
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(buffer,
                System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                comStream.Write(buffer, count, (System.IntPtr)bytesWrittenPtr);
            }
            finally
            {
                handle.Free();
            }
        }
        else
        {
            sourceStream.Write(buffer, 0, count);
            return count;
        }
        return *bytesWrittenPtr;
    }
    public override unsafe long Seek(long offset, System.IO.SeekOrigin origin)
    {
        if (isStreamBacked)
        {
            return sourceStream.Seek(offset, origin);
        }
        long newPosition = 0L;
        long* newPositionPtr = &newPosition;
        int seekOrigin = 0;
        // SeekOrigin is mapped to the IStream origin codes 0, 1 and 2 for begin, current and end;
        // any other origin value leaves seekOrigin at 0 and seeks from the beginning. The new
        // absolute position comes back through newPositionPtr.
        switch (origin)
        {
            case System.IO.SeekOrigin.Begin:
                {
                    seekOrigin = 0;
                    break;
                }

            case System.IO.SeekOrigin.Current:
                {
                    seekOrigin = 1;
                    break;
                }

            case System.IO.SeekOrigin.End:
                {
                    seekOrigin = 2;
                    break;
                }
        }
        comStream.Seek(offset, seekOrigin, (System.IntPtr)newPositionPtr);
        return *(newPositionPtr);
    }
    public override void Flush()
    {
        if (isStreamBacked)
        {
            sourceStream.Flush();
        }
        else
        {
            // A commit with flags 0 is the default commit, which pushes pending writes through to
            // the underlying storage.
            comStream.Commit(0);
        }
    }
    public override void SetLength(long value)
    {
        if (isStreamBacked)
        {
            sourceStream.SetLength(value);
        }
        else
        {
            // In COM mode, SetSize grows or shrinks the native stream to the given byte count.
            comStream.SetSize(value);
        }
    }
    #endregion
    // Properties
    #region Properties
    public override bool CanRead
    {
        get
        {
            if (isStreamBacked)
            {
                return sourceStream.CanRead;
            }
            // A COM-backed stream is opened read/write and is always reported as readable; the
            // same holds for CanWrite and CanSeek.
            return true;
        }
    }
    public override bool CanWrite
    {
        get
        {
            if (isStreamBacked)
            {
                return sourceStream.CanWrite;
            }

            return true;
        }
    }
    public override bool CanSeek
    {
        get
        {
            if (isStreamBacked)
            {
                return sourceStream.CanSeek;
            }
            return true;
        }
    }
    public override long Length
    {
        get
        {
            if (isStreamBacked)
            {
                return sourceStream.Length;
            }

            System.Runtime.InteropServices.STATSTG statistics;
            // Stat fills a STATSTG structure, and only its cbSize field is used as the length.
            comStream.Stat(out statistics, 0);
            return statistics.cbSize;
        }
    }
    public override long Position
    {
        get
        {
            if (isStreamBacked)
            {
                return sourceStream.Position;
            }
            else
            {
                // A seek of 0 from the current position leaves the position unchanged and returns
                // it. For example, after writing 10 bytes from the start, this returns 10.
                return Seek(0L, System.IO.SeekOrigin.Current);
            }
        }
        set
        {
            if (isStreamBacked)
            {
                sourceStream.Position = value;
            }
            else
            {
                // Setting the position seeks from the beginning, and the new position that Seek
                // returns is discarded.
                Seek(value, System.IO.SeekOrigin.Begin);
            }
        }
    }
    #endregion
}
