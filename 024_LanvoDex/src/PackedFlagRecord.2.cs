internal partial class PackedFlagRecord : RecordBase
{
    public short Index
    {
        get { return tng; }
        set { tng = value; }
    }

    public bool IsHidden
    {
        get { return tnh; }
        set { tnh = value; }
    }

    public uint Offset
    {
        get { return tni; }
        set { tni = value; }
    }

    public short Level
    {
        get { return tnj; }
        set { tnj = value; }
    }

    protected override void Read(System.IO.BinaryReader reader)
    {
        ushort packed = reader.ReadUInt16();
        // The first word holds Index in its low 12 bits (0 to 4095) and IsHidden in bit 12; bits
        // 13 to 15 are ignored.
        tng = (short)(packed & 4095);
        tnh = ((packed >> 12) & 1) == 1;
        tni = reader.ReadUInt32();
        packed = reader.ReadUInt16();
        // Level is the top 12 bits of the third field; its low 4 bits are dropped here and written
        // back as zero.
        tnj = (short)(packed >> 4);
    }

    protected override void Write(System.IO.BinaryWriter writer)
    {
        ushort packed = (ushort)(tng | (tnh ? 4096 : 0));
        writer.Write(packed);
        writer.Write(tni);
        writer.Write((ushort)(tnj << 4));
    }

    public PackedFlagRecord()
    {
    }
}
