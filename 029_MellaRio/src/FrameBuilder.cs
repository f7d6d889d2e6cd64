using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Spire.License;

internal class FrameBuilder : PacketBase
{
    internal FrameBuilder(SheetRecord record)
    {
        Tag((short)0xC7);
        bool noString = SpreadsheetUtilities.IsLatin1Compatible(record.Name);
        // The 17 fixed bytes hold the header fields and the name length, and the name follows. For
        // "Sheet1" the size is 17+6=23 when Latin-1 compatible, and 17+12=29 otherwise.
        int len = 0x11;
        int ushINum = 0;
        int i = 0;
        // This one- or two-byte-per-character choice must match what WritePrefixedString writes,
        // or the data array is sized wrong.
        if (!noString)
            len += record.Name.Length * 2;
        else
            len += record.Name.Length;
        Size((short)(len));
        data = new Byte[Size()];
        ushINum = record.Options;
        // Bit 0x80 is added only for a record with entries that is not deleted.
        if (record.HasEntries() && !record.IsDeleted())
        {
            ushINum |= 0x80;
        }
        // The clear runs after the OR, so a protected, finalized record never keeps bit 0x400,
        // even when Options has it.
        if (record.IsProtected() && record.IsFinalized())
        {
            ushINum &= 0xFBFF;
        }
        System.Array.Copy(BitConverter.GetBytes((ushort)ushINum), 0,
               this.data, 0, 2);
        System.Array.Copy(BitConverter.GetBytes((record.Identifier)), 0,
               this.data, 0 + 2, 2);
        // Offset 4 holds the other-parent count for read-only records, the level for collapsed
        // ones, and zero otherwise.
        if (record.IsReadOnly())
        {
            System.Array.Copy(BitConverter.GetBytes((short)record.CountOtherParents()), 0,
                   this.data, 0 + 4, 2);
        }
        else
        {
            if (record.IsCollapsed())
            {
                System.Array.Copy(BitConverter.GetBytes((short)record.Level), 0,
                       this.data, 0 + 4, 2);
            }
            else
            {
                System.Array.Copy(BitConverter.GetBytes((ushort)0), 0,
                       this.data, 0 + 4, 2);
            }
        }
        // The fields from offset 6 to 13 are written relative to i.
        i += 6;
        if (record.IsReadOnly())
        {
#if MELLARIO_UNSETTLED_PIVOTCACHE_GETINDEX // .xls save path (pivot cache field record, calculated field): which cache value PivotCache2.GetIndex() writes at offset 6 is held nowhere; the slot stays 0
            System.Array.Copy(BitConverter.GetBytes((ushort)record.GetOwner().GetIndex()), 0,
                   this.data, i, 2);
#endif
        }
        else
        {
            if (record.IsCollapsed() && record.Range.groupItems != null)
            {
                System.Array.Copy(BitConverter.GetBytes((ushort)record.Range.groupItems.Count), 0,
                       this.data, i, 2);
            }
            else if (record.Entries != null)
            {
                System.Array.Copy(BitConverter.GetBytes((ushort)record.Entries.Count), 0,
                       this.data, i, 2);
            }
            else
            {
                // With no group members and no entries, this count defaults to 30.
                System.Array.Copy(BitConverter.GetBytes((ushort)30), 0,
                       this.data, i, 2);
            }
        }
        if (record.IsCollapsed() && record.Range.groupItems != null)
        {
            System.Array.Copy(BitConverter.GetBytes((short)record.Range.groupItems.Count), 0,
                   this.data, i + 2, 2);
        }
        else
        {
            System.Array.Copy(BitConverter.GetBytes((ushort)0), 0,
                   this.data, i + 2, 2);
        }
        System.Array.Copy(BitConverter.GetBytes((ushort)0), 0,
               this.data, i + 4, 2);
        if (!record.IsReadOnly() && record.Entries != null)
        {
            // A zero ExpandedCount falls back to the entry count.
            if (record.IsCollapsed() && record.ExpandedCount != 0)
            {
                System.Array.Copy(BitConverter.GetBytes((ushort)record.ExpandedCount), 0,
                       this.data, i + 6, 2);
            }
            else
            {
                System.Array.Copy(BitConverter.GetBytes((ushort)record.Entries.Count), 0,
                       this.data, i + 6, 2);
            }
        }
        else
        {
            System.Array.Copy(BitConverter.GetBytes((ushort)0), 0,
                   this.data, i + 6, 2);
        }
        i += 0x8;
        // This is the character count, not the byte count.
        System.Array.Copy(BitConverter.GetBytes((ushort)(record.Name.Length)), 0,
                            this.data, i, 2);
        i += 2;
        string mstrTemp = record.Name;
        i += StringCodec.WritePrefixedString(data, i, mstrTemp);
    }
}

internal class ResultMessage : PacketBase
{
    internal ResultMessage(ushort code)
    {
        // The long literal narrows to a short tag.
        Tag((short)0x1BBL);
        Size(2);
        data = new byte[Size()];
        Array.Copy(BitConverter.GetBytes(code), 0, data, 0, 2);
    }
}

internal class ResultCollection : CollectionBase
{
    public GridSpan this[int index]
    {
        get
        {
            return (GridSpan)InnerList[index];
        }
    }

    internal void Add(GridSpan span)
    {
        InnerList.Add(span);
    }
}
