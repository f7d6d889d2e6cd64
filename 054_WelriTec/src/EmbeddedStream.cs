/*
 * Exposes one compound-file entry as a stream that tracks its own position in _position. While the
 * base CacheStream exists, reads, writes and seeks go to it. Once a write makes the cache longer
 * than 32768 bytes, the cache is handed to Storage.SetEntryStream and dropped, and from then on
 * reads and writes go straight to Storage at _position. Seek, Position and SetLength update the
 * cache and the tracked position or entry size together.
 */
using System.IO;

internal class EmbeddedStream : BaseRecord, IItemsHolder
{
    private long _position;

    public EmbeddedStream(CompoundFile2 storage, CompoundEntry entry) : base(storage, entry)
    {
    }

    public override void Flush()
    {
        // The base flush runs only for entries under 32768 bytes, but the position is always
        // reset, so the next read or write after Flush starts at offset 0.
        if (Entry.Size() < 32768u)
        {
            base.Flush();
        }
        _position = 0L;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int result;
        if (CacheStream != null)
        {
            result = base.Read(buffer, offset, count);
        }
        else
        {
            // ReadEntryData takes no buffer offset, so with a non-zero offset the data goes into a
            // temporary array of count bytes and is then copied to buffer at offset.
            byte[] target = (offset == 0) ? buffer : new byte[count];
            result = Storage.ReadEntryData(Entry, _position, target, count);
            if (offset != 0 && result > 0)
            {
                System.Buffer.BlockCopy(target, 0, buffer, offset, result);
            }
        }
        // The position moves by the number of bytes actually read, which can be less than count
        // near the end of the entry.
        _position += result;
        return result;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (CacheStream != null)
        {
            base.Write(buffer, offset, count);
            // Crossing 32768 bytes moves the cached data into storage; with the cache set to null,
            // later calls take the direct Storage path.
            if (CacheStream.Length > 32768L)
            {
                Storage.SetEntryStream(Entry, CacheStream);
                CacheStream = null;
            }
        }
        else
        {
            Storage.WriteEntryData(Entry, _position, buffer, offset, count);
        }

        // After a write the position moves by the full count on either path.
        _position += count;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        if (CacheStream != null)
        {
            CacheStream.Seek(offset, origin);
        }
        switch (origin)
        {
            case SeekOrigin.Current:
                _position += offset;
                break;
            case SeekOrigin.End:
                _position = Entry.Size() + offset;
                break;
            case SeekOrigin.Begin:
                _position = offset;
                break;
        }
        return _position;
    }

    public override void SetLength(long value)
    {
        if (CacheStream != null)
        {
            base.SetLength(value);
        }
        // The entry size is set on both paths, so Length stays in step once the cache is gone.
        Entry.SetSize((uint)value);
    }

    public override long Length
    {
        get
        {
            if (CacheStream != null)
            {
                return CacheStream.Length;
            }
            return Entry.Size();
        }
    }

    public override long Position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
            if (CacheStream != null)
            {
                CacheStream.Position = value;
            }
        }
    }

    public override void Dispose()
    {
        if (CacheStream != null)
        {
            // The base Dispose runs only while a cache is held; after the handover to storage,
            // Dispose does nothing.
            base.Dispose();
        }
    }
}
