/*
 * Reads and writes a block made of flags, a count of ChunkEntry items and a value that is passed
 * with the format to every ChunkEntry read and write.
 */
using System;

class SubTable : FontTable
{
    internal int ItemCount;

    internal ChunkEntry[] Items;

    internal int Format;

    internal ushort Flags;

    internal static SubTable Read(FontStreamReader A_0, int A_1)
    {
        SubTable subTable = new SubTable();
        subTable.Format = A_1;
        subTable.Flags = A_0.ReadUInt16();
        int num = (int)A_0.ReadInt16();
        subTable.ItemCount = A_0.ReadInt32();
        // A negative count, or a value below the minimum that ChunkEntry.ComputeSize gives for
        // this format, throws before any array is allocated.
        if (num < 0 || subTable.ItemCount < ChunkEntry.ComputeSize(A_1))
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
        }
        subTable.Items = new ChunkEntry[num];
        for (int i = 0; i < num; i++)
        {
            subTable.Items[i] = ChunkEntry.Read(A_0, A_1, subTable.ItemCount);
        }
        return subTable;
    }

    internal override void Write(FontDataWriter A_0)
    {
        A_0.WriteUInt16((int)this.Flags);
        // The count written comes from the array length, so it always matches the number of
        // entries written after it.
        A_0.WriteInt16(this.Items.Length);
        A_0.WriteInt32(this.ItemCount);
        foreach (ChunkEntry entry in this.Items)
        {
            entry.Write(A_0, this.ItemCount);
        }
    }

    /// <summary>
    /// Replaces the per-item value with the format's minimum size after Alignment.Align with 4, so
    /// a later Write uses that value for every entry.
    /// </summary>
    internal void ComputeCount()
    {
        this.ItemCount = Alignment.Align((long)ChunkEntry.ComputeSize(this.Format), 4);
    }
}
