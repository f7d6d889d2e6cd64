/*
 * Reads and writes an eight-byte record header: one 32-bit word packing style, level and extent,
 * followed by a 32-bit offset.
 */
using System.IO;
using System.Security.Cryptography;

class RecordHeader : BinaryRecord
{
    short level;	// 16
    long offset; //64
    int extent; // 32
    short style; // 16

    internal short Level()
    {
        return this.level;
    }

    internal void Level(short A_0)
    {
        this.level = A_0;
    }

    internal long Offset()
    {
        return this.offset;
    }

    internal void Offset(long A_0)
    {
        this.offset = A_0;
    }

    internal int Extent()
    {
        return this.extent;
    }

    internal void Extent(int A_0)
    {
        this.extent = A_0;
    }

    internal short Style()
    {
        return this.style;
    }

    internal void Style(short A_0)
    {
        this.style = A_0;
    }

    protected override void ReadContent(System.IO.BinaryReader A_0)
    {
        long rec = BinaryUtil.ReadUInt32(A_0);
        // Style is bits 0–3, level bits 4–15, extent bits 16–31; e.g. 0x00100025 gives style 5,
        // level 2, extent 16.
        this.Style((short)(rec & 0xF));
        this.Level((short)((rec >> 4) & 0xFFF));
        this.Extent((int)(rec >> 16));
        this.Offset(BinaryUtil.ReadUInt32(A_0));
    }

    protected override void WriteContent(System.IO.BinaryWriter A_0)
    {
        // Packs the fields back into the same layout ReadContent unpacks, then writes the offset
        // as the second 32-bit word.
        long rec = Extent() << 16 | Level() << 4 | Style();
        BinaryUtil.WriteUInt32(A_0, rec);
        BinaryUtil.WriteUInt32(A_0, Offset());
    }
}
