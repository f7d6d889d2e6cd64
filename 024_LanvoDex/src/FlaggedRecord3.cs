/*
 * Packs four values into 8 bytes: a 16-bit word with a 12-bit Level and an Enabled bit, a 32-bit
 * Offset, and a 16-bit word holding Shift in its upper 12 bits.
 */
using System.IO;

internal partial class FlaggedRecord3 : RecordBase
{
    public short Level
    {
        get { return wdg; }
        set { wdg = value; }
    }

    public bool Enabled
    {
        get { return wdh; }
        set { wdh = value; }
    }

    public uint Offset
    {
        get { return wdi; }
        set { wdi = value; }
    }

    public short Shift
    {
        get { return wdj; }
        set { wdj = value; }
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        ushort value = reader.ReadUInt16();
        // Example: a word of 0x1005 gives Level 5 and Enabled true; bits 13 to 15 are ignored.
        wdg = (short)(value & 4095);
        wdh = ((value >> 12) & 0x1) == 1;
        wdi = reader.ReadUInt32();
        value = reader.ReadUInt16();
        wdj = (short)(value >> 4);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        ushort value;
        value = (ushort)(wdg | ((wdh != true) ? 0 : 4096));
        writer.Write(value);
        writer.Write(wdi);
        writer.Write((ushort)(wdj << 4));
    }
}
