/*
 * Defines four record kinds that only pass their arguments to DataRecord, and a list of data
 * records that writes them in order and sums their sizes. TypedPartCollection narrows the same
 * list to IndexedRecord items, while storage, writing and size stay in PartCollection.
 */
using System.Runtime.CompilerServices;

internal class HeaderPart : DataRecord
{
    public HeaderPart(ExportSessionBase session, ushort type, ushort length, byte[] data) : base(session, type, length, data)
    {
    }
}

internal class BodyPart : DataRecord
{
    public BodyPart(ExportSessionBase session, ushort type, ushort length, byte[] data) : base(session, type, length, data)
    {
    }
}


internal class TrailerPart : DataRecord
{
    public TrailerPart(ExportSessionBase session, ushort type, ushort length, byte[] data) : base(session, type, length, data)
    {
    }
}

internal class PartCollection : TokenCollection2
{
    public PartCollection(SheetStream sheetStream) : base(sheetStream)
    {
    }

    /// <summary>
    /// Sums each entry's TotalSize, so an empty collection gives 0; because the method is virtual,
    /// a subclass can change what TotalSize reports.
    /// </summary>
    protected virtual int ComputeTotalSize()
    {
        int i = 0;
        int j = 0;
        for (; j < Count; j++)
        {
            i += this[j].TotalSize;
        }
        return i;
    }

    public int AddPart(DataRecord part)
    {
        return (Add(part));
    }

    public void InsertPart(int index, DataRecord part)
    {
        Insert(index, part);
    }

    public void WriteTo(ChunkedStream stream)
    {
        DataRecord part = null;
        // Entries are written in list order. A null entry is skipped, while an entry that is not a
        // DataRecord fails the cast and throws InvalidCastException.
        foreach (object item in this)
        {
            part = (DataRecord)item;
            if (part == null)
                continue;
            part.Write(stream);
        }
    }

    public new DataRecord this[int index]
    {
        get
        {
            return (base[index] as DataRecord);
        }
        set
        {
            base[index] = value;
        }
    }

    public int TotalSize
    {
        get
        {
            return ComputeTotalSize();
        }
    }
}

internal class FooterPart : DataRecord
{
    public FooterPart(ExportSessionBase session, ushort type, ushort length, byte[] data) : base(session, type, length, data)
    {
    }
}

internal class TypedPartCollection : PartCollection
{
    public TypedPartCollection(SheetStream sheetStream) : base(sheetStream)
    {
    }

    /// <summary>
    /// AddPart accepts an IndexedRecord, so every IndexedRecord is a DataRecord; the value returned
    /// is whatever the base Add returns.
    /// </summary>
    public int AddItem(IndexedRecord item)
    {
        return (AddPart(item));
    }

    public void InsertItem(int index, IndexedRecord item)
    {
        InsertPart(index, item);
    }

    /// <summary>
    /// Returns null when the entry is a DataRecord that is not an IndexedRecord.
    /// </summary>
    public new IndexedRecord this[int index]
    {
        get
        {
            return (base[index] as IndexedRecord);
        }
        set
        {
            base[index] = value;
        }
    }
}
