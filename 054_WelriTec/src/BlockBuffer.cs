/*
 * Packs records into one 512-byte block. A record table grows from the front while record payloads
 * are written backward from the end, and records with the same key share one payload. AddRecord
 * returns false once a record no longer fits. BuildBlock then writes the table at offset 0 and the
 * value of records.dlu() into the final byte, and returns the finished block.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

internal abstract class BlockBuffer
{
    private const int BlockSize = 0x200;
    private Hashtable offsets;
    private RecordBase2 records;
    private MemoryStream stream;
    private BinaryWriter writer;
    private int freeOffset;

    internal BlockBuffer(System.Int32 capacity)
    {
        this.offsets = new Hashtable();
        this.records = new RecordBase2(capacity);
        this.stream = new MemoryStream(0x200);
        this.writer = new BinaryWriter(this.stream, Encoding.Unicode);
        // Payloads start below byte 510, which keeps the last two bytes clear; BuildBlock writes
        // into byte 511.
        this.freeOffset = 510;
    }

    protected abstract System.Object LoadEntry(System.Int32 offset);

    internal System.Boolean AddRecord(System.Int32 first, System.Int32 second, IRecord record)
    {
        System.Int32 offset = 0;
        System.Int32 key = record.__nef2d127de37b942baad06145();
        // A key already stored reuses its payload offset, so only the table entry needs room.
        if (this.offsets.Contains(key))
        {
            if (!this.HasRoom(0))
            {
                return false;
            }
            offset = (int)this.offsets[key];
        }
        else
        {
            System.Int32 size = record.__n5feceb66ffc86f38d952786c(true);
            if (StringHelper.nnn((long)size))
            {
                size++;
            }
            if (!this.HasRoom(size))
            {
                return false;
            }
            if (size > 0)
            {
                this.freeOffset -= size;
                this.stream.Seek((long)this.freeOffset, SeekOrigin.Begin);
                record.__n5feceb66ffc86f38d952786c(this.writer, true);
                // Offsets are stored in two-byte units, so a payload written at byte 500 is
                // recorded as 250.
                offset = this.freeOffset / 2;
                this.offsets[key] = offset;
            }
        }
        this.records.dlv(first, second, this.LoadEntry(offset));
        return true;
    }

    internal StorageBlock BuildBlock()
    {
        this.stream.Seek(0L, SeekOrigin.Begin);
        this.records.dmg(this.writer);
        this.stream.Seek(0x1ffL, SeekOrigin.Begin);
        this.writer.Write((byte)this.records.dlu());
        return new StorageBlock(this.records.dlq(), this.records.dlr(), this.stream.ToArray());
    }

    internal int GetRemainingSpace() => this.freeOffset - this.records.dme();

    /// <summary>
    /// The gap between the table's end and the lowest payload must cover records.dmg() plus the new
    /// payload's size.
    /// </summary>
    private bool HasRoom(int size) => (this.GetRemainingSpace() >= (this.records.dmg() + size));
}
