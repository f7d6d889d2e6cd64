/*
 * Keeps an ordered list of RecordReader2 items. Loading adds items one after another until the
 * reader reaches the end of its stream, and saving writes them back in list order.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordList:SerializableRecord
{
    private ArrayList records;

    public ArrayList Records
    {
        get
        {
            return this.records;
        }
    }

    public RecordList()
    {
        this.records = new ArrayList();
    }

    protected override void ReadItems(BinaryReader reader)
    {
        // Any exception while loading ends the loop silently, keeping the items added so far; the
        // item that failed is not added.
        try
        {
            while (reader.BaseStream.Position != reader.BaseStream.Length)
            {
                RecordReader2 item = new RecordReader2();
                item.Load(reader);
                this.Records.Add(item);
            }
        }
        catch (Exception)
        {
        }
    }

    protected override void WriteItems(BinaryWriter writer)
    {
        foreach (RecordReader2 item in this.Records)
        {
            item.Save(writer);
        }
    }
}
