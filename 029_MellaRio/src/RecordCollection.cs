/*
 * Holds the Picture2 records of a ChunkSet and avoids duplicates by comparing the first 16 bytes
 * of a record against each stored header payload. FindOrAdd and LoadFromStream both scan the list
 * in order. On a match they bump the found record's revision and return its position; otherwise
 * they append. FindOrAdd returns a 1-based position, i + 1 or Count, while LoadFromStream returns
 * a 0-based index. ByteSize adds 8 bytes to each record's payload size.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordCollection : CollectionBase
{
    private ChunkSet owner;

    internal RecordCollection(ChunkSet owner)
    {
        this.owner = owner;
    }

    internal void CopyFrom(RecordCollection other)
    {
        foreach (Picture2 source in other)
        {
            Picture2 copy = new Picture2();
            copy.CopyFrom(source);
            InnerList.Add(copy);
        }
    }

    internal uint ByteSize
    {
        get
        {
            uint size = 0u;
            foreach (Picture2 picture in this)
            {
                // Each record counts as 8 bytes plus its payload; for example, payloads of 100 and
                // 20 give 136.
                size += 8u + picture.GetPayloadSize();
            }
            return size;
        }
    }

    internal ChunkSet Owner
    {
        get { return owner; }
    }

    public Picture2 this[int index]
    {
        get { return (Picture2)InnerList[index]; }
    }

    internal int FindOrAdd(Picture2 picture, int index, bool useIndex)
    {
        // When useIndex is set, no search is made: the given picture's revision is bumped and the
        // caller's index comes back unchanged.
        if (useIndex)
        {
            picture.IncrementRevision();
            return index;
        }

        for (int i = 0; i < Count; i++)
        {
            Picture2 existing = this[i];
            bool match = true;
            for (int j = 0; j < 16; j++)
            {
                if (picture.GetHeader().Payload[j] != existing.GetHeader().Payload[j])
                {
                    match = false;
                    break;
                }
            }
            if (match)
            {
                existing.IncrementRevision();
                return i + 1;
            }
        }

        // A new Picture2 filled by CopyFrom is stored, not the caller's object; Count is then
        // returned, for example 3 after adding to two entries.
        Picture2 added = new Picture2();
        added.CopyFrom(picture);
        added.IncrementRevision();
        InnerList.Add(added);
        return Count;
    }

    internal void AddRecord(Picture2 picture)
    {
        InnerList.Add(picture);
    }

    internal int LoadFromStream(Stream stream)
    {
        try
        {
            byte[] bytes = StreamHelper2.ReadStreamBytes(stream, false);
            Picture2 picture = new Picture2(bytes, owner.Owner().rii());
            byte[] data = picture.GetData();

            for (int i = 0; i < Count; i++)
            {
                Picture2 existing = this[i];
                bool match = true;
                for (int j = 0; j < 16; j++)
                {
                    // The incoming bytes from GetData are compared with stored header payloads,
                    // not header against header as in FindOrAdd.
                    if (data[j] != existing.GetHeader().Payload[j])
                    {
                        match = false;
                        break;
                    }
                }
                if (match)
                {
                    existing.IncrementRevision();
                    return i;
                }
            }

            // Unlike FindOrAdd, the parsed picture itself is stored and its revision is not
            // bumped.
            InnerList.Add(picture);
            return Count - 1;
        }
        catch (Exception ex)
        {
            // Any failure while reading, parsing or comparing, such as data shorter than 16 bytes,
            // comes out as a CriteriaException with ReadFailed and the inner message.
            throw new CriteriaException(StatusCode.ReadFailed, ex.Message);
        }
    }
}
