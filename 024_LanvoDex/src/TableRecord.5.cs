/*
 * Reads and writes a record made of a marker, marker + 1 short values and a list of RecordItem
 * entries, held in two ArrayLists. ReadContent clears both lists and reads a length that bounds
 * the record, then the marker and shorts, then RecordItems until that bound. WriteContent writes
 * ContentLength minus one as the length, then the marker, shorts and items in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class TableRecord : RecordBase
{
    private short marker;
    private ArrayList shorts;
    private ArrayList records;

    #region properties
    internal short Marker()
    {
        return this.marker;
    }

    internal void SetMarker(short value)
    {
        this.marker = value;
    }

    internal ArrayList Shorts()
    {
        return this.shorts;
    }

    internal void SetShorts(ArrayList value)
    {
        this.shorts = value;
    }

    internal ArrayList Records()
    {
        return this.records;
    }

    internal void SetRecords(ArrayList value)
    {
        this.records = value;
    }

    /// <summary>
    /// The size counts 3 header bytes, 2 per short and 0x14 per record; 2 shorts and 1 record give
    /// 3 + 4 + 20 = 27, which is written as 26.
    /// </summary>
    private int ContentLength()
    {
        return 3 + (this.Shorts().Count * 2) + (this.Records().Count * 0x14);
    }
    #endregion

    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        int length;
        long end;
        int index;
        RecordItem record;
        this.Shorts().Clear();
        this.Records().Clear();
        length = BinaryHelper.fkg(reader);
        // end is counted from the position just after the length field, and record reading stops
        // once the position reaches it.
        end = (reader.BaseStream.Position + length) - 1L;
        this.SetMarker(BinaryHelper.fke(reader));
        index = 0;
        // The loop runs while index ≤ marker, so a marker of 1 reads 2 shorts and a negative
        // marker reads none.
        while (index <= this.Marker())
        {
            this.Shorts().Add(reader.ReadInt16());
            index++;
        }
        // Records are read until end; a record that starts before end is read whole even if it
        // runs past it.
        while (reader.BaseStream.Position < end)
        {
            record = new RecordItem();
            record.__n19581e27de7ced00ff1ce50b(reader);
            this.Records().Add(record);
        }
    }

    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        short value;
        RecordItem current;
        IEnumerator enumerator;
        IDisposable disposable;
        IEnumerator enumerator2;
        IDisposable disposable2;
        // The length written is ContentLength() - 1, which matches the minus one in ReadContent's
        // end computation.
        BinaryHelper.fke(writer, this.ContentLength() - 1);
        BinaryHelper.fke(writer, this.Marker());
        enumerator = this.Shorts().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                value = (short) enumerator.Current;
                writer.Write(value);
            }
        }
        finally
        {
            disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        enumerator2 = this.Records().GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                current = (RecordItem) enumerator2.Current;
                current.__n19581e27de7ced00ff1ce50b(writer);
            }
        }
        finally
        {
            disposable2 = enumerator2 as IDisposable;
            if (disposable2 != null)
            {
                disposable2.Dispose();
            }
        }
    }

    #region constructor
    public TableRecord()
    {
        this.shorts = new ArrayList();
        this.records = new ArrayList();
    }
    #endregion
}
