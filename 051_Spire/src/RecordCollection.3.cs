/*
 * Keeps sprg1 records in the sprcy base list with typed add, insert and indexer access, sums each
 * record's al() into TotalSize, and writes every non-null record to a stream in list order.
 */
using System.IO;

internal class RecordCollection : sprcy
{
    public RecordCollection(sprf9 parent) : base(parent)
    {
    }

    protected virtual int GetTotalSize()
    {
        int size = 0;
        for (int index = 0; index < this.m(); index++)
        {
            // A null entry throws here, whereas WriteTo skips nulls.
            size += this[index].al();
        }
        return size;
    }

    public int Add(sprg1 record)
    {
        return base.b(record);
    }

    public void Insert(int index, sprg1 record)
    {
        base.b(index, record);
    }

    public void WriteTo(spref stream)
    {
        foreach (sprg1 record in this)
        {
            if (record != null)
            {
                record.a((Stream)stream);
            }
        }
    }

    public sprg1 this[int index]
    {
        get
        {
            return base.a(index) as sprg1;
        }
        set
        {
            base.a(index, value);
        }
    }

    public int TotalSize
    {
        get
        {
            return this.GetTotalSize();
        }
    }
}
