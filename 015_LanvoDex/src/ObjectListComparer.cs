/*
 * Reads and writes a sequence of WrapperRecord items followed by one trailing LongRecord, and
 * compares two instances by structure. Reading consumes records until TryReadMarker reports no
 * further marker and then reads the trailing record. Writing emits the records in list order and
 * then the trailing record, so both directions use the same layout.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class ObjectListComparer : SerializableBase
{
    internal readonly ArrayList records;

    protected override void SerializeBody(BinaryReader reader)
    {
        while (true)
        {
            WrapperRecord record = new WrapperRecord();
            // A failed marker check ends the list, and the trailing record is read next in either
            // case.
            if (!record.TryReadMarker(reader))
            {
                break;
            }
            record.__n5feceb66ffc86f38d952786c(reader);
            records.Add(record);
        }
        abiu.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void SerializeBody(BinaryWriter writer)
    {
        // Writing stops with an exception when there is no trailing record, because that record is
        // always written last.
        if (abiu == null)
        {
            throw new Exception(PdfNamedAction.b("", 7));
        }
        foreach (WrapperRecord record in records)
        {
            record.Write(writer);
        }
        abiu.Write(writer);
    }

    /// <summary>
    /// Of the records list, only its count is compared. The rest of the check looks at the trailing
    /// record: its offset, its payload counts and flag, and its optional entries, which are matched
    /// pairwise by index.
    /// </summary>
    public override bool Equals(object obj)
    {
        ObjectListComparer other = obj as ObjectListComparer;
        if (other == null)
        {
            return false;
        }
        if (records.Count != other.records.Count)
        {
            return false;
        }
        if (abiu.GetOffset() != other.abiu.GetOffset())
        {
            return false;
        }
        if (abiu.GetPayload().kby().Count != other.abiu.GetPayload().kby().Count)
        {
            return false;
        }
        if (abiu.GetPayload().hku() != other.abiu.GetPayload().hku())
        {
            return false;
        }
        if (abiu.GetPayload().kbz().Count != other.abiu.GetPayload().kbz().Count)
        {
            return false;
        }
        for (int i = 0; i < abiu.GetPayload().kbz().Count; i++)
        {
            OptionalEntry entry = (OptionalEntry)abiu.GetPayload().kbz()[i];
            OptionalEntry otherEntry = (OptionalEntry)other.abiu.GetPayload().kbz()[i];
            if (entry.GetDescriptor().pcc() != otherEntry.GetDescriptor().pcc())
            {
                return false;
            }
            // Two entries match when their descriptors agree and their payloads have the same
            // runtime type; payload values are not inspected.
            if (entry.GetPayload().GetType() != otherEntry.GetPayload().GetType())
            {
                return false;
            }
        }
        return true;
    }

    public ObjectListComparer()
    {
        records = new ArrayList();
        abiu = new LongRecord();
    }
}
