/*
 * Wraps one stream entry of an OLE compound file as a readable, writable, seekable stream whose
 * data stream is opened only on demand. The constructor checks that the entry is a stream and
 * stores the file and the entry. OpenInnerStream then fetches the data through the file. Reads,
 * writes, seeks, length changes and position changes all forward to that inner stream, so it must
 * be opened first. SaveInnerStream writes the inner stream back through the file, and Close or
 * Dispose release it.
 */
using System;
using System.IO;

#pragma warning disable 1574
internal partial class DeferredStream : ByteStream, IStreamProvider
{
    public StorageEntry __n5feceb66ffc86f38d952786c()
    {
        return options;
    }

    protected Stream InnerStream()
    {
        return innerStream;
    }

    protected void SetInnerStream(Stream stream)
    {
        innerStream = stream;
    }

    public OleCompoundFile GetProvider()
    {
        return transform;
    }

    public DeferredStream(OleCompoundFile file, StorageEntry entry)
        : base(entry.GetName())
    {
        if (file == null)
        {
            throw new ArgumentNullException("queue");
        }
        if (entry == null)
        {
            throw new ArgumentNullException("id");
        }
        if (entry.GetMode() != StorageEntry.StreamMode.Stream)
        {
            throw new ArgumentOutOfRangeException("id");
        }
        transform = file;
        options = entry;
    }

    /// <summary>
    /// The stream is opened only once, so a second call keeps the existing inner stream. After
    /// Close has nulled the inner stream, a call opens a fresh one.
    /// </summary>
    public virtual void OpenInnerStream()
    {
        if (innerStream == null)
        {
            innerStream = transform.OpenStream(options);
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return innerStream.Read(buffer, offset, count);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        innerStream.Write(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return innerStream.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        innerStream.SetLength(value);
    }

    public override void Close()
    {
        this.Flush();
        innerStream.Dispose();
        innerStream = null;
    }

    public override long Length
    {
        get
        {
            // Before the entry is opened, the size recorded in the entry is reported, so the
            // length is known without loading the data.
            if (innerStream == null)
            {
                return options.GetSize();
            }
            return innerStream.Length;
        }
    }

    public override long Position
    {
        get
        {
            return innerStream.Position;
        }
        set
        {
            innerStream.Position = value;
        }
    }

    public override void SaveInnerStream()
    {
        // Does nothing while no inner stream is open, so nothing is written back for an entry that
        // was never opened.
        if (innerStream != null)
        {
            transform.SaveStream(options, innerStream);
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

    protected override void Dispose(bool disposing)
    {
        // Acts only while an inner stream is held, so after Close has already released it this
        // call does nothing.
        if (innerStream != null)
        {
            base.Dispose(disposing);
            innerStream.Dispose();
            innerStream = null;
            transform = null;
            options = null;
            GC.SuppressFinalize(this);
        }
    }
}
