/*
 * A list of CellFormat objects. It is searched either by equivalence or by the value held in each
 * format's Attributes, and the result is either that value, a position or the format itself. The
 * indexer checks bounds and throws ArgumentOutOfRangeException with a message from a resource
 * string.
 */
using System;
using System.Collections;
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;

internal class RecordCollection4 : IEnumerable
{
    private ArrayList formats = new ArrayList();

    public RecordCollection4()
    {
    }

    public IEnumerator GetEnumerator()
    {
        return formats.GetEnumerator();
    }

    public int Add(CellFormat format)
    {
        return formats.Add(format);
    }

    /// <summary>
    /// Despite its name, this returns the matching format's Attributes and not its position. It
    /// returns -1 if no stored format is equivalent.
    /// </summary>
    public int IndexOfRecord(CellFormat format)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].IsEquivalentTo(format))
            {
                return this[i].Attributes;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the position of the first format whose Attributes equals id, or -1.
    /// </summary>
    public int IndexOfId(ushort id)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Attributes == id)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Same search as IndexOfId but returns the format itself, or null when none matches.
    /// </summary>
    public CellFormat FindById(ushort id)
    {
        for (int i = 0; i < Count; i++)
        {
            if (this[i].Attributes == id)
            {
                return this[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Both accessors reject negative indexes and indexes at or past Count; the get and set paths
    /// use different resource messages.
    /// </summary>
    public CellFormat this[int index]
    {
        get
        {
            if (index >= 0 && index < formats.Count)
            {
                return formats[index] as CellFormat;
            }

            throw new ArgumentOutOfRangeException(string.Format(ResManager.GetResourceManager().GetString(FormatsExport.b("", 5)), index));
        }
        set
        {
            if (index >= 0 && index < formats.Count)
            {
                formats[index] = value;
                return;
            }

            throw new ArgumentOutOfRangeException(string.Format(ResManager.GetResourceManager().GetString(FormatsExport.b("", 19)), index));
        }
    }

    public int Count
    {
        get
        {
            return formats.Count;
        }
    }
}
