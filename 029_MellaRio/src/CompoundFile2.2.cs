/// <summary>
/// Wraps a COM structured-storage compound file and exposes its root as RootStorage, held either in
/// an in-memory ILockBytes buffer or directly on disk. The parameterless constructor builds an
/// empty docfile in memory, and the stream constructor copies the stream's remaining bytes into
/// memory before opening them. The path constructor either creates a docfile on disk when
/// STGM_CREATE is set, or reads the file through the stream route. Save calls Commit and then
/// copies the buffer out, so it needs the in-memory form. Dispose releases the storage before the
/// buffer it was opened on.
/// </summary>
internal class CompoundFile2 : CompoundBase {
    private StorageAdapter storage;
    /// <summary>
    /// Backing buffer for storage; stays null when the path constructor creates the file on disk,
    /// which is the case Save rejects.
    /// </summary>
    private ByteStorage lockBytes;

    public CompoundFile2() {
        Create();
    }

    public CompoundFile2(System.IO.Stream stream) {
        Open(stream);
    }

    public CompoundFile2(string path, Spire.CompoundFile.XLS.Native.STGM mode) {
        int result;
        ComStorage ppstgOpen;
        System.Guid clsid;

        if (path == null) {
            throw new System.ArgumentOutOfRangeException("path");
        }
        if (path.Length == 0) {
            throw new System.ArgumentOutOfRangeException("path");
        }

        // With STGM_CREATE the storage lives on the file itself and lockBytes stays null;
        // otherwise the file is opened read-only with shared read, copied into memory by Open, and
        // closed again.
        if ((mode & Spire.CompoundFile.XLS.Native.STGM.STGM_CREATE) != 0) {
            clsid = typeof(ComStorage).GUID;
            result = NativeStorageApi.StgCreateStorageEx(path, mode, Spire.CompoundFile.XLS.Native.STGFMT.STGFMT_DOCFILE, 0, System.IntPtr.Zero, System.IntPtr.Zero, ref clsid, out ppstgOpen);
            // Two specific result codes become FileLockedException; any other nonzero code is
            // wrapped in ExternalException below.
            if (result == -2147287007) {
                throw new FileLockedException();
            }

            if (result == -2147287008) {
                throw new FileLockedException();
            }

            if (result == 0) {
                storage = new StorageAdapter(ppstgOpen);
            } else {
                throw new System.Runtime.InteropServices.ExternalException("StgOpenStorageEx: error opening " + path, result);
            }
        } else {
            System.IO.FileStream input = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            try {
                this.Open(input);
            } finally {
                input.Dispose();
            }
        }
    }

    /// <summary>
    /// Save runs this before CopyTo, so the call on storage comes first and the one on lockBytes
    /// second.
    /// </summary>
    public void Commit() {
        storage.__n5feceb66ffc86f38d952786c();
        if (lockBytes != null) {
            lockBytes.__n5feceb66ffc86f38d952786c();
        }
    }

    private void Create() {
        ComStorage ppstgOpen;
        // IntPtr.Zero lets the system allocate the memory, and true frees it when the ILockBytes
        // is released; the docfile is then created on it read/write with exclusive sharing.
        int result = NativeStorageApi.CreateILockBytesOnHGlobal(System.IntPtr.Zero, true, out lockBytes);
        if (result == 0) {
            result = NativeStorageApi.StgCreateDocfileOnILockBytes(lockBytes, Spire.CompoundFile.XLS.Native.STGM.STGM_CREATE | Spire.CompoundFile.XLS.Native.STGM.STGM_READWRITE | Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_EXCLUSIVE, 0, out ppstgOpen);
            if (result == 0) {
                storage = new StorageAdapter(ppstgOpen);
            } else {
                throw new System.Runtime.InteropServices.ExternalException("StgOpenStorageEx", result);
            }
        } else {
            throw new System.Runtime.InteropServices.ExternalException("StgOpenStorageEx", result);
        }
    }

    public void CopyTo(System.IO.Stream stream) {
        const int bufferSize = 32768; // 1024 * 32
        uint bytesRead;
        long offset = 0L;

        if (stream != null) {
            if (lockBytes != null) {
                int result = 0;
                byte[] buffer = new byte[bufferSize];

                // Each call fills buffer from offset and reports bytesRead; the loop ends on the
                // first short read. For 70000 bytes it writes 32768, 32768, then 4464 and stops;
                // for exactly 65536 the third read returns 0, writes nothing and stops.
                while (true) {
                    result = lockBytes.__n5feceb66ffc86f38d952786c((ulong)offset, buffer, (uint)bufferSize, out bytesRead);
                    if (result != 0) {
                        throw new System.Runtime.InteropServices.ExternalException("CompoundFile", result);
                    }

                    stream.Write(buffer, 0, (int)bytesRead);
                    if (bytesRead < bufferSize) {
                        return;
                    }
                    offset += bufferSize;
                }
            }

            throw new System.ArgumentNullException("compFile");
        }

        throw new System.ArgumentNullException("stream");
    }

    private void Open(System.IO.Stream stream) {
        int length;
        byte[] buffer;
        uint written;
        ComStorage ppstgOpen;

        if (stream == null) {
            throw new System.ArgumentNullException("stream");
        }

        NativeStorageApi.CreateILockBytesOnHGlobal(System.IntPtr.Zero, true, out lockBytes);
        // Takes everything from the current Position to the end, so the stream must report Length
        // and the remainder must fit in an int.
        length = (int)(stream.Length - stream.Position);
        buffer = new byte[length];
        stream.Read(buffer, 0, length);
        // The bytes go to offset 0 of a fresh in-memory buffer, and the storage is then opened on
        // that buffer rather than on the caller's stream.
        lockBytes.__n6b86b273ff34fce19d6b804e(0uL, buffer, (uint)buffer.Length, out written);
        lockBytes.__n5feceb66ffc86f38d952786c();
        NativeStorageApi.StgOpenStorageOnILockBytes(lockBytes, null, Spire.CompoundFile.XLS.Native.STGM.STGM_DIRECT_SWMR | Spire.CompoundFile.XLS.Native.STGM.STGM_SHARE_DENY_NONE, 0, 0, out ppstgOpen);
        storage = new StorageAdapter(ppstgOpen);
    }

    public CryptoKeyInfo RootStorage {
        get {
            return storage;
        }
    }

    /// <summary>
    /// Commit runs first so the buffer is read only after that step; a file created on disk by path
    /// has no buffer and throws.
    /// </summary>
    public void Save(System.IO.Stream stream) {
        Commit();

        if (lockBytes != null) {
            CopyTo(stream);
        } else {
            throw new System.Exception("Invalid operation");
        }
    }

    public void SaveToFile(string fileName) {
        // FileMode.Create overwrites any existing file, and FileShare.None keeps other openers out
        // while it is written.
        using (System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None)) {
            Save(fileStream);
        }
    }

    public void Dispose() {
        // Everything sits under the storage null check, so a second Dispose does nothing.
        if (storage != null) {
            storage.Dispose();
            storage = null;

            if (lockBytes != null) {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(lockBytes);
                System.GC.SuppressFinalize(lockBytes);
                lockBytes = null;
            }

            System.GC.SuppressFinalize(this);
        }
    }
}
