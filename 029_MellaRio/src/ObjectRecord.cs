/*
 * Holds a drawing record's raw byte blobs and an optional image store for a workbook, and reports
 * their combined byte length. The blob list and the store are created lazily by Blobs and
 * GetOrCreateStore, while GetBlobs and Store return the fields as they are, possibly null.
 * Serialization and part of the size calculation are delegated to the RecordSerializer built in
 * the constructor.
 */
using System;
using System.Collections;
using System.IO;

internal class ObjectRecord
{
    private Workbook2 workbook;
    private ImageStore store;
    private RecordSerializer serializer;
    private ArrayList blobs;
    private DrawingGroup group;

    internal ObjectRecord(Workbook2 workbook, DrawingGroup group)
    {
        this.workbook = workbook;
        this.serializer = new RecordSerializer(this);
        this.group = group;
    }

    internal void CopyFrom(ObjectRecord source)
    {
        if (source.blobs != null)
        {
            this.blobs = new ArrayList();
            // Each blob is copied into a new array, so the two records share no byte buffers.
            foreach (byte[] buffer in source.blobs)
            {
                byte[] buffer2 = new byte[buffer.Length];
                Array.Copy(buffer, 0, buffer2, 0, buffer.Length);
                this.blobs.Add(buffer2);
            }
        }
        else
        {
            this.blobs = null;
        }
        if (source.store != null)
        {
            this.store = new ImageStore(this);
            // The store is rebuilt for this record instead of being shared with the source;
            // workbook, group and serializer are left unchanged.
            this.store.alre(source.store);
        }
        else
        {
            this.store = null;
        }
    }

    internal DrawingGroup Group
    {
        get
        {
            return this.group;
        }
    }

    internal ImageStore GetOrCreateStore
    {
        get
        {
            if (this.store == null)
            {
                this.store = new ImageStore(this);
            }
            return this.store;
        }
    }

    internal ImageStore Store()
    {
        return this.store;
    }

    internal RecordSerializer Serializer
    {
        get
        {
            return this.serializer;
        }
    }

    internal Options2 SerializeWith(SheetContext2 context, ObjectRecord record)
    {
        return this.Serializer.aqdt(context, record);
    }

    internal int ComputeSizeFor(int value)
    {
        return this.Serializer.aqdt(value);
    }

    internal ArrayList Blobs
    {
        get
        {
            if (this.blobs == null)
            {
                this.blobs = new ArrayList();
            }
            return this.blobs;
        }
    }

    internal ArrayList GetBlobs()
    {
        return this.blobs;
    }

    internal int TotalBlobSize
    {
        get
        {
            // Eight bytes plus the serializer's size, plus either 50 when there are no blobs or
            // the sum of the blob lengths, e.g. blobs of 10 and 20 bytes with a serializer size of
            // 5 give 43.
            int num = 8 + this.Serializer.aqdt();
            if ((this.blobs == null) || (this.blobs.Count == 0))
            {
                num += 50;
            }
            else
            {
                foreach (byte[] buffer in this.blobs)
                {
                    num += buffer.Length;
                }
            }
            return num;
        }
    }

    internal uint ByteLength
    {
        get
        {
            // Summed as a long; the store's own size plus eight is added only when the store
            // exists and has entries.
            long num = this.TotalBlobSize;
            if ((this.store != null) && (this.store.Count > 0))
            {
                num += this.store.alrf() + 8;
            }
            return (uint) num;
        }
    }

    internal int LoadFrom(Stream stream)
    {
        // Creates the store if needed and returns its reading result plus one.
        return (this.GetOrCreateStore.alre(stream) + 1);
    }

    internal Workbook2 Context
    {
        get
        {
            return this.workbook;
        }
    }
}
