/*
 * Holds a list of SprmRecord items that is stored as a length prefix followed by the items.
 * Deserialize reads the byte length and processes records until the stream position reaches that
 * end. Serialize must sum every item's ComputeSize before writing, because the prefix precedes the
 * items. Equals2 compares the count and then each item in order.
 */
#region Using Directives

using System;
using System.Collections;
using System.IO;

#endregion

internal class RecordList : RecordBase
{
    private ArrayList m_list;

    public ArrayList Items
    {
        get { return m_list; }
        set { m_list = value; }
    }

    protected override void Deserialize(BinaryReader reader)
    {
        int record;
        record = StreamIO.ReadLength(reader);
        long recover;
        recover = reader.BaseStream.Position + record;

        // A record that reads past the recorded end still ends the loop, since only the position
        // is checked.
        while (reader.BaseStream.Position < recover)
        {
            SprmRecord clutItem;
            clutItem = new SprmRecord();
            clutItem.Process(reader);
            Items.Add(clutItem);
        }
    }

    protected override void Serialize(BinaryWriter writer)
    {
        int size = 0;
        foreach (SprmRecord item in Items)
        {
            size += item.ComputeSize();
        }

        StreamIO.WriteLength(writer, size);

        foreach (SprmRecord item in Items)
        {
            item.Process(writer);
        }
    }

    public override bool Equals2(object obj)
    {
        RecordList other = obj as RecordList;
        if (other == null)
            return false;

        if (Items.Count != other.Items.Count)
            return false;

        for (int i = 0; i < Items.Count; i++)
        {
            if (!Items[i].Equals(other.Items[i]))
                return false;
        }

        return true;
    }

    public RecordList()
    {
        m_list = new ArrayList();
    }
}
