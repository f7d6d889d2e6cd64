/*
 * Holds a list of SprmRecord items and moves it to and from a binary stream as a byte-length
 * prefix followed by the records back to back. ReadItems reads the prefix and parses records until
 * the stream reaches the end it marks. WriteItems sums each record's Size before writing, so it
 * can emit the same prefix first, and that prefix is what lets ReadItems stop in the right place.
 * Equals4 compares two collections item by item.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;

internal partial class EntryCollection : RecordBase
{
    /// <summary>
    /// Exposes the backing list wdo directly, so callers add to and replace the same list that
    /// ReadItems fills and WriteItems walks.
    /// </summary>
    public System.Collections.ArrayList Items
    {
        get { return wdo; }
        set { wdo = value; }
    }

    protected override void ReadItems(System.IO.BinaryReader reader)
    {
        int length = BinaryHelper.iqp(reader);
        // The prefix counts bytes, not records, so the loop ends by stream position; a prefix of 0
        // reads nothing.
        long end = reader.BaseStream.Position + length;
        while (reader.BaseStream.Position < end)
        {
            SprmRecord record = new SprmRecord();
            record.__n5feceb66ffc86f38d952786c(reader);
            Items.Add(record);
        }
    }

    protected override void WriteItems(System.IO.BinaryWriter writer)
    {
        // First pass: the prefix must equal the total bytes the records will write, e.g. records
        // of Size 3 and 5 give 8. Every item must be a SprmRecord or the cast throws
        // InvalidCastException.
        int size = 0;
        {
            System.Collections.IEnumerator sizeEnumerator = null;
            try
            {
                sizeEnumerator = Items.GetEnumerator();
                while( sizeEnumerator.MoveNext())
                {
                    SprmRecord record = (SprmRecord)sizeEnumerator.Current;
                    size += record.Size;
                }
            }
            finally
            {
                if ( sizeEnumerator != null)
                {
                    System.IDisposable disposable = sizeEnumerator as System.IDisposable;
                    if ( disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
        BinaryHelper.iqn(writer, size);
        {
            System.Collections.IEnumerator writeEnumerator = null;
            try
            {
                writeEnumerator = Items.GetEnumerator();
                while( writeEnumerator.MoveNext())
                {
                    SprmRecord record = (SprmRecord)writeEnumerator.Current;
                    record.__n06de973bb45531d52cdbd483(writer);
                }
            }
            finally
            {
                if ( writeEnumerator != null)
                {
                    System.IDisposable disposable = writeEnumerator as System.IDisposable;
                    if ( disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }
    }

    public override bool Equals4(object other)
    {
        EntryCollection collection = other as EntryCollection;
        if ( collection == null)
        {
            return false;
        }

        // Order matters: lists holding the same items in a different order compare unequal.
        if ( Items.Count != collection.Items.Count)
        {
            return false;
        }

        for ( int index = 0; index < Items.Count; index++)
        {
            if ( !(Items[index].Equals(collection.Items[index])))
            {
                return false;
            }
        }

        return true;
    }

    // constructor
    public EntryCollection()
    {
        // Starts with an empty list so Items can be added to straight after construction.
        wdo = new ArrayList();
    }
}
