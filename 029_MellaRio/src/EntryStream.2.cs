/*
 * Presents a directory entry of stream type as a readable, writable, seekable stream whose data
 * comes from a StreamProvider. The constructor only records the provider and entry. Open must run
 * before Read, Write, Seek, SetLength or Position, because they pass straight to the inner stream,
 * which stays null until then. Length is the exception: it falls back to the entry's recorded
 * size. Flush passes the entry and inner stream to the provider's auuk, and Close flushes before
 * disposing.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

internal class EntryStream : BufferStream, IEntryStream
{
    private StreamProvider provider;
    private DirectoryEntry entry;
    private Stream stream;

    [SpecialName]
    public DirectoryEntry GetEntry()
    {
        return entry;
    }

    [SpecialName]
    protected Stream GetStream()
    {
        return stream;
    }

    [SpecialName]
    protected void SetStream(Stream value)
    {
        stream = value;
    }

    [SpecialName]
    public StreamProvider GetProvider()
    {
        return provider;
    }

    public EntryStream(StreamProvider provider, DirectoryEntry entry)
        : base(entry.Name())
    {
        if (provider == null)
        {
            throw new ArgumentNullException("package");
        }
        if (entry == null)
        {
            throw new ArgumentNullException("partUri");
        }
        // Only Stream entries are accepted; any other type throws ArgumentOutOfRangeException and
        // leaves the fields unset.
        if (entry.Type() == DirectoryEntry.EntryType.Stream)
        {
            this.provider = provider;
            this.entry = entry;
            return;
        }
        throw new ArgumentOutOfRangeException("partUri");
    }

    public virtual void Open()
    {
        // A second Open keeps the existing inner stream instead of asking the provider again.
        if (stream == null)
        {
            stream = provider.auui(entry);
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return stream.Read(buffer, offset, count);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        stream.Write(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return stream.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        stream.SetLength(value);
    }

    /// <summary>
    /// Flush must come before disposal so the provider receives the stream while it is still
    /// usable; afterwards Open is needed again before further I/O.
    /// </summary>
    public override void Close()
    {
        Flush();
        stream.Dispose();
        stream = null;
    }

    public override long Length
    {
        get
        {
            // Before Open or after Close, the size comes from the entry rather than a live stream.
            if (stream == null)
            {
                return entry.Size();
            }
            return stream.Length;
        }
    }

    public override long Position
    {
        get
        {
            return stream.Position;
        }
        set
        {
            stream.Position = value;
        }
    }

    public override void Flush()
    {
        // Flushing an unopened or closed stream does nothing.
        if (stream != null)
        {
            provider.auuk(entry, stream);
        }
    }

    public override bool CanRead
    {
        get
        {
            return true;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return true;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// All work depends on an open stream, so a Dispose after Close skips everything, base.Dispose
    /// included.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (stream != null)
        {
            base.Dispose(disposing);
            stream.Dispose();
            stream = null;
            provider = null;
            entry = null;
            GC.SuppressFinalize(this);
        }
    }
}
