/*
 * Keeps records in an ArrayList-backed list and defines the base record type, whose Size covers a
 * fixed header plus the payload after it. ContentRecord is a header-only record, so its payload
 * size is zero and it writes only a header with type 61453 and its own tag and flags.
 */
using System;
using System.Collections;

internal class RecordList : IEnumerable
{
    private ArrayList items = new ArrayList();

    public IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }

    public int Add(Record record)
    {
        return items.Add(record);
    }

    public void RemoveAt(int index)
    {
        items.RemoveAt(index);
    }

    /// <summary>
    /// On an empty list the ArrayList indexer throws ArgumentOutOfRangeException; Last does the
    /// same, because it asks for index -1.
    /// </summary>
    public Record First()
    {
        return this[0];
    }

    public int IndexOf(Record record)
    {
        return items.IndexOf(record);
    }

    public void Insert(int index, Record record)
    {
        items.Insert(index, record);
    }

    public Record Last()
    {
        return this[items.Count - 1];
    }

    /// <summary>
    /// The index is taken before removal, so the caller learns where the record was. It is -1, and
    /// the list is unchanged, when the record is absent.
    /// </summary>
    public int Remove(Record record)
    {
        int num = IndexOf(record);
        items.Remove(record);
        return num;
    }

    public Record this[int index]
    {
        get
        {
            return items[index] as Record;
        }
        set
        {
            items[index] = value;
        }
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }
}

internal abstract class Record
{
    private ushort tag;
    private ushort flags;

    public abstract void Write(ChunkedStream stream);

    public abstract void Write(byte[] buffer, ref int offset);

    public abstract int Size { get; }

    public Record(ushort tag, ushort flags)
    {
        this.tag = tag;
        this.flags = flags;
    }

    public ushort Tag
    {
        get
        {
            return tag;
        }
        set
        {
            tag = value;
        }
    }

    public ushort Flags
    {
        get
        {
            return flags;
        }
        set
        {
            flags = value;
        }
    }

    /// <summary>
    /// Size includes the RecordHeader2 header, so subtracting it leaves the payload; taking sizeof
    /// of a struct needs the unsafe context.
    /// </summary>
    public unsafe int PayloadSize
    {
        get
        {
            return Size - sizeof(RecordHeader2);
        }
    }
}

internal class ContentRecord : Record
{
    public ContentRecord(ushort tag, ushort flags)
        : base(tag, flags)
    {
    }

    public override void Write(ChunkedStream stream)
    {
        BiffUtility.WriteRecord(61453, Tag, Flags, PayloadSize, stream);
    }

    public override void Write(byte[] buffer, ref int offset)
    {
        BiffUtility.WriteRecordToBuffer(61453, Tag, Flags, PayloadSize, buffer, ref offset);
    }

    /// <summary>
    /// Only the header is counted, so PayloadSize for this record is zero.
    /// </summary>
    public override unsafe int Size
    {
        get
        {
            return sizeof(RecordHeader2);
        }
    }
}
