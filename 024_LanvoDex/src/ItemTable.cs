/*
 * Reads and writes a table made of a 32-bit version, a 32-bit entry count and a 16-bit entry size,
 * followed by the entries. ReadFrom rejects a negative count or an entry size smaller than
 * ItemEntry.GetSize gives for the format. ComputeChecksum resets the entry size from the format's
 * size through AlignUp with 4, and WriteTo passes that stored size to each entry's Write.
 */
using System;
using System.Collections.Generic;
internal partial class ItemTable : FontTableBase
{
    internal static ItemTable ReadFrom(ByteSource source, int format)
    {
        ItemTable table = new ItemTable();
        table.format = format;
        table.version = source.ReadUInt32();
        int count = source.ReadInt32();
        table.entrySize = source.ReadUInt16();
        if (count < 0 || table.entrySize < ItemEntry.GetSize(format))
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5));
        }

        List<ItemEntry> entries = new List<ItemEntry>();
        for (int i = 0; i < count; i++)
        {
            entries.Add(ItemEntry.Read(source, format, table.entrySize));
        }

        table.entries = entries.ToArray();
        return table;
    }
    internal override void WriteTo(FontWriter writer)
    {
        writer.WriteUInt32((int)this.version);
        // The count written is the array length, so it always matches the entries that follow.
        writer.WriteInt32(this.entries.Length);
        writer.WriteUInt16(this.entrySize);
        for (int i = 0; i < this.entries.Length; i++)
        {
            this.entries[i].Write(writer, this.entrySize);
        }
    }
    internal void ComputeChecksum() { 
while(1!=0)
{
this.entrySize=StreamConverter.AlignUp((long)ItemEntry.GetSize(this.format),4);
return;}
}
}
