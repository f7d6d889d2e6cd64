/*
 * Keeps a version number and a list of Record items, and reads and writes them on a binary stream.
 * Read needs DataSize to be set first, because it stops reading once the stream has moved that
 * many bytes. After the list changes, RecalculateSize updates DataSize from the items.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordGroup : RecordBase2
{
    internal bool HasTrailer;
    private int version = 0;
    private int dataSize = 0;
    private ArrayList itemList = new ArrayList();

    internal ArrayList ItemList
    {
        get { return itemList; }
    }

    internal int Version
    {
        get { return version; }
        set { version = value; }
    }

    internal int DataSize
    {
        get { return dataSize; }
        set { dataSize = value; }
    }

    protected override void Read(BinaryReader A_0)
    {
        // The end offset is fixed before the version is read, so DataSize includes the version
        // bytes. With a DataSize of zero, the version is still read and no records follow.
        long num = A_0.BaseStream.Position + DataSize;
        Version = StreamHelper.ReadInt(A_0);
        while (!(A_0.BaseStream.Position >= num))
        {
            Record record = new Record();
            record.Read(A_0);
            ItemList.Add(record);
        }
    }

    protected override void Write(BinaryWriter A_0)
    {
        // When HasTrailer is set, only the records are written.
        if (!HasTrailer)
        {
            StreamHelper.WriteInt(A_0, Version);
        }
        foreach (Record item in ItemList)
        {
            item.Write(A_0);
        }
    }

    public override bool Equals2(object A_0)
    {
        RecordGroup other = A_0 as RecordGroup;
        if (other == null)
        {
            return false;
        }
        if (Version != other.Version)
        {
            return false;
        }
        if (DataSize != other.DataSize)
        {
            return false;
        }
        if (ItemList.Count != other.ItemList.Count)
        {
            return false;
        }
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (!ItemList[i].Equals(other.ItemList[i]))
            {
                return false;
            }
        }
        return true;
    }

    internal void RecalculateSize()
    {
        // Starts at 2 and then adds each item's size, so items of sizes 5 and 7 give 14.
        DataSize = 2;
        foreach (Record item in ItemList)
        {
            DataSize = DataSize + item.GetSize();
        }
    }
}
