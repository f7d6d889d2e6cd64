/*
 * An array record of unsigned 32-bit entries and fixed-size PropertyBlock items. The item size is
 * set to 8 when the record is constructed with a value.
 */
using System.IO;
using System.Collections;

internal class StyleArrayRecord : ArrayRecord
{
    internal StyleArrayRecord(long A_0)
        : base(A_0)
    {
        this.SetItemSize(8);
    }
    internal StyleArrayRecord()
        : base()
    {
    }
    internal int ComputedSize
    {
        get
        {
            // Counts four bytes per entry and eight per block, whatever GetItemSize returns. For
            // example, 3 entries and 2 blocks give 12 + 16 = 28.
            return this.FirstItems.Count * 4 + this.SecondItems.Count * 8;
        }
    }
    internal ArrayList FirstItems
    {
        get
        {
            return this.Entries;
        }
    }
    internal ArrayList SecondItems
    {
        get
        {
            return this.Blocks;
        }
    }
    protected override object ReadEntry(BinaryReader A_0)
    {
        return BinaryHelper.ReadUInt32(A_0);
    }
    protected override object ReadBlock(BinaryReader A_0)
    {
        long position = A_0.BaseStream.Position;
        PropertyBlock cra = new PropertyBlock();
        cra.Load(A_0);
        // Moving to the block start plus the item size makes each block consume exactly that many
        // bytes, however much PropertyBlock.Load read.
        A_0.BaseStream.Position = position + (long)this.GetItemSize();
        return cra;
    }
    protected override void WriteEntry(BinaryWriter A_0, object A_1)
    {
        BinaryHelper.WriteUInt32(A_0, ((long)A_1));
    }
    protected override void WriteBlock(BinaryWriter A_0, object A_1)
    {
        PropertyBlock cra = (PropertyBlock)A_1;
        cra.Save(A_0);
    }
}
