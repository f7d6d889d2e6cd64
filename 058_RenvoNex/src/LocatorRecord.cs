/*
 * Holds a block locator, a fixed counter and a changeable revision, either given directly or read
 * from bytes whose layout depends on the encryption mode.
 */
using System;

internal class LocatorRecord : EntryBase3
{
    private readonly BlockEntry locator;
    private readonly ushort counter;
    private ushort revision;

    public LocatorRecord(Byte[] data, EncryptionMode mode)
        : base()
    {
        if (mode == EncryptionMode.x64)
        {
            // The x64 layout reads an 8-byte unsigned value at 0, an 8-byte signed value at 8, the
            // counter at 16 and the revision at 18, so data needs at least 20 bytes.
            this.locator = new BlockEntry(BitConverter.ToUInt64(data, 0), BitConverter.ToInt64(data, 8), mode);
            this.counter = BitConverter.ToUInt16(data, 0x10);
            this.revision = BitConverter.ToUInt16(data, 0x12);
        }
        else
        {
            // Other modes read 4-byte fields at 0 and 4, the counter at 8 and the revision at 10,
            // needing 12 bytes; the signed value is widened to long.
            this.locator = new BlockEntry(BitConverter.ToUInt32(data, 0), (long)BitConverter.ToInt32(data, 4), mode);
            this.counter = BitConverter.ToUInt16(data, 8);
            this.revision = BitConverter.ToUInt16(data, 10);
        }
    }

    public LocatorRecord(BlockEntry block, ushort counter, ushort revision)
        : base()
    {
        this.locator = block;
        this.counter = counter;
        this.revision = revision;
    }

    public ushort Revision
    {
        get
        {
            return this.revision;
        }
        set
        {
            this.revision = value;
        }
    }

    public ushort Counter
    {
        get
        {
            return this.counter;
        }
    }

    public BlockEntry Locator
    {
        get
        {
            return this.locator;
        }
    }

    public RecordKind Kind
    {
        get
        {
            return RecordKind.Block;
        }
    }

    public ulong Offset
    {
        get
        {
            return this.locator.Block.Address;
        }
        set
        {
            // Setting the offset replaces the block reference with an x64 one, whatever mode the
            // record was read with.
            this.locator.Block = new BlockReference(value, EncryptionMode.x64);
        }
    }
}
