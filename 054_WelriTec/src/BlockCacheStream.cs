/// <summary>
/// Exposes a storage entry's data as a stream that works through the base class's inner stream when
/// one is open, and otherwise reads and writes through the provider's achk at the tracked position
/// aanx. OpenInnerStream opens the inner stream only when fty() is below 0x8000 (32768). A write
/// that grows the inner stream past 0x8000 bytes hands it to achm and drops it, so later calls use
/// the provider. aanx follows every read, write and seek in both modes.
/// </summary>
internal class BlockCacheStream : DeferredStream, IStreamProvider
{
    // Methods
    public BlockCacheStream(OleCompoundFile file, StorageEntry entry) : base(file, entry)
    {
    }

    public override void OpenInnerStream()
    {
        if (this.__n5feceb66ffc86f38d952786c().fty() < 0x8000)
        {
            base.OpenInnerStream();
        }
        this.aanx = 0L;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int num;
        if (this.InnerStream() != null)
        {
            num = base.Read(buffer, offset, count);
        }
        else
        {
            // achk fills from index 0 of the array it gets, so a nonzero offset reads into a
            // scratch array and copies the result in; with offset 10 and 3 bytes returned, they
            // land at buffer[10..12].
            byte[] target = (offset == 0) ? buffer : new byte[count];
            num = this.GetProvider().achk(this.__n5feceb66ffc86f38d952786c(), this.aanx, target, count);
            if (offset != 0 && num > 0)
            {
                System.Buffer.BlockCopy(target, 0, buffer, offset, num);
            }
        }
        // Advances by the bytes actually read, which can be fewer than count.
        this.aanx += num;
        return num;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (this.InnerStream() != null)
        {
            base.Write(buffer, offset, count);
            if (this.InnerStream().Length > 0x8000L)
            {
                this.GetProvider().achm(this.__n5feceb66ffc86f38d952786c(), this.InnerStream());
                // With no inner stream, Length, Read and Write go through the provider from here
                // on.
                this.SetInnerStream(null);
            }
        }
        else
        {
            this.GetProvider().achk(this.__n5feceb66ffc86f38d952786c(), this.aanx, buffer, offset, count);
        }
        this.aanx += count;
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        if (this.InnerStream() != null)
        {
            this.InnerStream().Seek(offset, origin);
        }
        switch (origin)
        {
            case System.IO.SeekOrigin.Begin:
                this.aanx = offset;
                break;

            case System.IO.SeekOrigin.Current:
                this.aanx += offset;
                break;

            case System.IO.SeekOrigin.End:
                // End is measured from fty(), even when an inner stream is open.
                this.aanx = this.__n5feceb66ffc86f38d952786c().fty() + offset;
                break;
        }
        return this.aanx;
    }

    public override void SetLength(long value)
    {
        if (this.InnerStream() != null)
        {
            base.SetLength(value);
        }
        // The new length is cast to uint, keeping only its low 32 bits.
        this.__n5feceb66ffc86f38d952786c().ftm((uint)value);
    }

    public override long Length
    {
        get
        {
            return ((this.InnerStream() == null) ? ((long)this.__n5feceb66ffc86f38d952786c().fty()) : this.InnerStream().Length);
        }
    }

    public override long Position
    {
        get
        {
            return this.aanx;
        }
        set
        {
            this.aanx = value;
            if (this.InnerStream() != null)
            {
                this.InnerStream().Position = value;
            }
        }
    }


    public override void SaveInnerStream()
    {
        if (this.InnerStream() != null)
        {
            base.SaveInnerStream();
        }
    }
}
