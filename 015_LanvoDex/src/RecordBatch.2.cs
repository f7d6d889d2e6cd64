/*
 * Holds a revision and an ordered list of child records as one binary record. Reading consumes
 * TotalSize bytes from the current position, so TotalSize must be set first. Writing emits the
 * revision unless isComplete is set, then each child in list order. RecalculateTotal rebuilds
 * TotalSize from the children, and Equals3 compares revision, size and children in order.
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

    protected override void ReadFrom(BinaryReader reader)
    {
        // The end is fixed before the revision is read, so TotalSize spans the revision as well as
        // the children.
        long finishPos = reader.BaseStream.Position + TotalSize;
        SetRevision(ZalviTraer.ReadInt(reader));
        // A child that runs past the end still finishes reading and then ends the loop.
        while (reader.BaseStream.Position < finishPos)
        {
            ChildRecord element = new 
                ChildRecord();
            element.Read(reader);
            Items.Add(element);
        }
    }

    protected override void WriteTo(BinaryWriter writer)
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
        for (int i = 0; i < Items.Count; i++)
        {
            // Children must match pairwise in the same order; the same children in another order
            // compare unequal.
            if (!Items[i].Equals(batch.Items[i])) 
            {
                return false;
            }
        }
        return true;
    }

    internal void RecalculateTotal()
    {
        // Starts from 2 and adds each child's size: children of sizes 5 and 7 give 14.
        SetTotalSize(2);
        foreach (ChildRecord element in Items)
        {
            SetTotalSize(TotalSize + element.ElementSize);
        }
    }
}
