/*
 * Holds a code, an enable bit, an offset and a level, and converts them to and from eight bytes: a
 * 16-bit word with the code in bits 0 to 11 and the enable bit at bit 12, a 32-bit offset, and a
 * 16-bit word with the level in its upper 12 bits.
 */
using System.IO;
internal partial class FlagRecord : RecordBase
{
    #region PdfPropertyAccessors
    public short Code
    {
        get
        {
            return vos;
        }
        set
        {
            vos = value;
        }
    }
    public bool IsEnabled
    {
        get
        {
            return vot;
        }
        set
        {
            vot = value;
        }
    }
    public uint Offset
    {
        get
        {
            return vou;
        }
        set
        {
            vou = value;
        }
    }
    public short Level
    {
        get
        {
            return vov;
        }
        set
        {
            vov = value;
        }
    }
    #endregion

    protected override void ReadContent(BinaryReader reader)
    {
        ushort voo= reader.ReadUInt16();
        // Bits 13 to 15 are dropped, so 0x1ABC reads as code 0xABC and enabled.
        vos = (short)((voo & 0xfff));
        vot = (((voo >> 12) & 1) == 1);
        vou = reader.ReadUInt32();
        voo = reader.ReadUInt16();
        vov = (short)(voo >> 4);
    }

    protected override void WriteContent(BinaryWriter writer)
    {
        ushort voo = (ushort)(vos | (IsEnabled ? 0x1000 : 0));
        writer.Write(voo);
        writer.Write(vou);
        // The low four bits are written as zero, so only levels that fit in 12 bits survive a
        // write and read.
        writer.Write((ushort)(vov << 4));
    }

    public FlagRecord()
    {
    }
}
