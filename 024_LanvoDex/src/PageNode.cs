/*
 * Packs a node into eight bytes: a word with Number in its low 12 bits and IsLocked in bit 12, a
 * 32-bit Offset, and a word with Level in its upper 12 bits.
 */
using System;
using System.IO;
internal partial class PageNode : RecordBase
{

    public Int16 Number { get { return vkg; } set { vkg = value; } }
    public bool IsLocked { get { return vkh; } set { vkh = value; } }
    public UInt32 Offset { get { return vki; } set { vki = value; } }
    public Int16 Level { get { return vkj; } set { vkj = value; } }
    protected override void ReadFields(BinaryReader Reader)
    {
        UInt16 temp = Reader.ReadUInt16();
        // Bits 13 to 15 are dropped, so 0x1ABC gives Number 0xABC with IsLocked true.
        vkg = (Int16)((Int16)(temp) & 0x0FFF);
        vkh = ((temp >> 12) & 0x1) == 1;
        vki = Reader.ReadUInt32();
        // right shift by 4, truncate int16 is done to ensure 0 is filled in instead of FF
        temp = Reader.ReadUInt16();
        vkj = (Int16)(temp >> 4);
    }
    protected override void WriteFields(BinaryWriter Writer)
    {
        {
            UInt16 temp = (UInt16)((this.vkg) | (this.vkh ? 0x1000 : 0));
            Writer.Write(temp);
        }
        Writer.Write(this.vki);
        {
            // Level must fit in 12 bits to round-trip; Level 5 is written as 0x0050.
            UInt16 temp = (UInt16)(this.vkj << 4);
            Writer.Write(temp);
        }
    }
}
