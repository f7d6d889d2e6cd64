/*
 * Stores MetafileImage entries for a PivotCacheBuffer and shares equal images, comparing the first
 * 16 bytes of their identifiers. When a match is found, the existing entry's counter is raised
 * instead of storing a duplicate. FindOrAdd returns one-based positions, while ReadFrom returns
 * zero-based ones. TotalLength adds an 8-byte overhead for each entry.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordCollection2 : CollectionBase
{
    private PivotCacheBuffer owner;

    internal RecordCollection2(PivotCacheBuffer owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Appends fresh copies of the source's images, so the two collections do not share instances.
    /// </summary>
    internal void CloneFrom(RecordCollection2 source)
    {
        foreach (MetafileImage image in source)
        {
            MetafileImage copy = new MetafileImage();
            copy.CopyFrom(image);
            InnerList.Add(copy);
        }
    }

    /// <summary>
    /// For example, images with record sizes 100 and 50 give (8+100)+(8+50) = 166.
    /// </summary>
    internal uint TotalLength
    {
        get
        {
            uint total = 0u;
            foreach (MetafileImage image in this)
            {
                total += 8u + image.GetRecordSize();
            }
            return total;
        }
    }

    internal PivotCacheBuffer Owner
    {
        get { return owner; }
    }

    public MetafileImage this[int index]
    {
        get { return (MetafileImage)InnerList[index]; }
    }

    /// <summary>
    /// With useIndex set, no search is done: the passed image's counter is raised and the given
    /// index is returned unchanged. Otherwise a stored copy is matched or added, and the caller's
    /// instance is never kept.
    /// </summary>
    internal int FindOrAdd(MetafileImage image, int index, bool useIndex)
    {
        if (useIndex)
        {
            image.IncrementCounter();
            return index;
        }

        for (int i = 0; i < Count; i++)
        {
            MetafileImage existing = this[i];
            bool same = true;
            for (int j = 0; j < 16; j++)
            {
                if (image.Header().Uid[j] != existing.Header().Uid[j])
                {
                    same = false;
                    break;
                }
            }
            if (same)
            {
                existing.IncrementCounter();
                // A match at i = 0 returns 1, so results here are one-based.
                return i + 1;
            }
        }

        MetafileImage copy = new MetafileImage();
        copy.CopyFrom(image);
        copy.IncrementCounter();
        InnerList.Add(copy);
        // After the add, Count equals the new copy's one-based position.
        return Count;
    }

    internal void AddRecord(MetafileImage image)
    {
        InnerList.Add(image);
    }

    /// <summary>
    /// Parses one image from the stream and compares its class id with each stored header Uid. On a
    /// match, the parsed image is dropped and the existing index is returned.
    /// </summary>
    internal int ReadFrom(Stream stream)
    {
        try
        {
            byte[] data = BinaryHelper.ReadBytes(stream, false);
            MetafileImage image = new MetafileImage(data, owner.Owner.GetOptions());
            byte[] classId = image.GetClassId();

            for (int i = 0; i < Count; i++)
            {
                MetafileImage existing = this[i];
                bool same = true;
                for (int j = 0; j < 16; j++)
                {
                    if (classId[j] != existing.Header().Uid[j])
                    {
                        same = false;
                        break;
                    }
                }
                if (same)
                {
                    existing.IncrementCounter();
                    return i;
                }
            }

            InnerList.Add(image);
            // Zero-based, unlike FindOrAdd.
            return Count - 1;
        }
        catch (Exception ex)
        {
            // Any failure while reading or parsing is rethrown as ReadError carrying the original
            // message.
            throw new FormulaException3(ErrorCode.ReadError, ex.Message);
        }
    }
}
