/*
 * Reads and writes a record made of two lists, items and entries, whose element formats subclasses
 * supply through the four abstract read and write hooks. On read, the element count comes from
 * TotalLength and ItemSize; on write, all items go out before all entries, matching the read
 * order.
 */
using System.IO;
using System.Collections;

internal abstract class CollectionSerializer : RecordBase
{
    protected abstract object ReadItem(BinaryReader reader);

    protected abstract object ReadEntry(BinaryReader reader);

    protected abstract void WriteItem(BinaryWriter writer, object item);

    protected abstract void WriteEntry(BinaryWriter writer, object entry);

    protected long TotalLength;

    private long itemSize;

    public long ItemSize()
    {
        return this.itemSize;
    }

    public void SetItemSize(long value)
    {
        this.itemSize = value;
    }

    protected ArrayList Items = new ArrayList();

    protected ArrayList Entries = new ArrayList();

    public CollectionSerializer(long totalLength)
    {
        this.TotalLength = totalLength;
    }

    public CollectionSerializer()
    {
    }

    protected override void Deserialize(BinaryReader reader)
    {
        // Integer division floors; e.g. TotalLength 24 and ItemSize 6 give (24-4)/(4+6) = 2, so
        // three items and two entries are read.
        long num = (TotalLength - 4L) / (4L + ItemSize());
        long num2 = 0L;
        while (num2 < num + 1L)
        {
            Items.Add(ReadItem(reader));
            ++num2;
        }
        // When ItemSize is zero or negative, only the items are read and Entries stays as it was.
        if (ItemSize() <= 0L)
        {
            return;
        }
        long num3 = 0L;
        while (num3 < num)
        {
            Entries.Add(ReadEntry(reader));
            ++num3;
        }
    }

    protected override void Serialize(BinaryWriter writer)
    {
        foreach (object item in Items)
        {
            WriteItem(writer, item);
        }
        foreach (object entry in Entries)
        {
            WriteEntry(writer, entry);
        }
    }

    /// <summary>
    /// Does nothing in this class; subclasses may override it.
    /// </summary>
    public virtual void SetKeys(string value)
    {
        return;
    }

}
