/*
 * Holds a revision and an ordered list of child records as one binary record. ReadContent consumes
 * TotalSize bytes from the current position, so TotalSize must be set before it runs. WriteContent
 * emits the revision unless isComplete is set, then each child in list order. RecalculateTotal
 * rebuilds TotalSize from the children, and Equals3 compares revision, size and children in order.
 */
using System;
using System.IO;
using System.Collections;

internal class RecordBatch : BinaryRecord
{
    internal bool isComplete;
    private int _revision;
    private int _totalSize;
    private ArrayList _items = new ArrayList();

    internal ArrayList Items
    {
        get
        {
            return _items;
        }
    }

    internal int Revision
    {
        get
        {
            return _revision;
        }
    }

    internal void SetRevision(int value)
    {
        _revision = value;
    }

    internal int TotalSize
    {
        get
        {
            return _totalSize;
        }
    }

    internal void SetTotalSize(int value)
    {
        _totalSize = value;
    }

    public RecordBatch()
    {
    }

    protected override void ReadContent(BinaryReader reader)
    {
        // The end position is taken before the revision is read, so TotalSize counts the revision
        // as well as the children.
        long finishPos = reader.BaseStream.Position + TotalSize;
        SetRevision(ZalviTraer.ReadInt(reader));
        // A zero TotalSize still reads the revision but adds no children.
        while (reader.BaseStream.Position < finishPos)
        {
            ChildRecord element = new 
                ChildRecord();
            element.Read(reader);
            Items.Add(element);
        }
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        if (!isComplete)
        {
            ZalviTraer.SaveInt(writer, Revision);
        }
        foreach (ChildRecord element in Items)
        {
            element.Write(writer); 
        }
    }

    public override bool Equals3(object value)
    {
        RecordBatch batch = 
            value as RecordBatch;
        if (batch == null)
        {
            return false;
        }
        if (Revision != batch.Revision)
        {
            return false;
        }
        if (TotalSize != batch.TotalSize)
        {
            return false;
        }
        if (Items.Count != batch.Items.Count)
        {
            return false;
        }
        // Order matters: items are compared index by index.
        for (int i = 0; i < Items.Count; i++)
        {
            if (!Items[i].Equals(batch.Items[i])) 
            {
                return false;
            }
        }
        return true;
    }

    internal void RecalculateTotal()
    {
        // Begins at 2 and adds each child's ElementSize: sizes 5 and 7 give 14.
        SetTotalSize(2);
        foreach (ChildRecord element in Items)
        {
            SetTotalSize(TotalSize + element.ElementSize);
        }
    }
}
