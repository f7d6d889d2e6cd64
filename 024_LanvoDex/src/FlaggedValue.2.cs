/*
 * Holds an index, a hidden flag, a 32-bit value and an ordinal, which the Read and Write overrides
 * pack into eight bytes: two 16-bit words around the value.
 */
using System.IO;

internal partial class FlaggedValue : RecordBase2
{
    public short GetIndex()
    {
        return uvr;
    }

    public void SetIndex(short value)
    {
        uvr = value;
    }

    public bool GetIsHidden()
    {
        return uvs;
    }

    public void SetIsHidden(bool value)
    {
        uvs = value;
    }

    public uint GetValue()
    {
        return uvt;
    }

    public void SetValue(uint value)
    {
        uvt = value;
    }

    public short GetOrdinal()
    {
        return uvu;
    }

    public void SetOrdinal(short value)
    {
        uvu = value;
    }

    // Low 12 bits hold the index, bit 12 the hidden flag; the ordinal is stored shifted by 4
    protected override void Read(BinaryReader reader)
    {
        // A first word of 0x1005 reads as index 5 with hidden set to true, and bits 13 to 15 are
        // dropped.
        ushort w = reader.ReadUInt16();
        uvr = (short)(w & 0xFFF);
        uvs = ((w >> 12) & 1) == 1;
        uvt = reader.ReadUInt32();
        w = reader.ReadUInt16();
        // The last word's low four bits are discarded, so 0x0155 reads as ordinal 21.
        uvu = (short)(w >> 4);
    }

    protected override void Write(BinaryWriter writer)
    {
        ushort u = (ushort)(uvr | (uvs ? 1 << 12 : 0));

        writer.Write(u);
        writer.Write(uvt);
        writer.Write((ushort)(uvu << 4));
    }
}
