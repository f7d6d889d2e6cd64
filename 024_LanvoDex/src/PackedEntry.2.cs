internal partial class PackedEntry : Node {
    public short Index {
        get {
            return vkg;
        }
        set {
            vkg = value;
        }
    }
    public bool Flag {
        get {
            return vkh;
        }
        set {
            vkh = value;
        }
    }
    public uint Offset {
        get {
            return vki;
        }
        set {
            vki = value;
        }
    }
    public short Level {
        get {
            return vkj;
        }
        set {
            vkj = value;
        }
    }
    /// <summary>
    /// The first 16-bit word packs Index into its low 12 bits and Flag into bit 12, and its top
    /// three bits are discarded. For example, 0x1ABC gives Index 0xABC (2748) and Flag true. Offset
    /// is a plain 32-bit value. The last word holds Level in its upper 12 bits, and its low four
    /// bits are dropped.
    /// </summary>
    protected override void ReadData(System.IO.BinaryReader reader) {
        ushort bits = reader.ReadUInt16();
        vkg = (short)(bits & 4095);
        vkh = (bits >> 12 & 1) == 1;
        vki = reader.ReadUInt32();
        bits = reader.ReadUInt16();
        vkj = (short)(bits >> 4);
    }
    /// <summary>
    /// Writes the same three-word layout that ReadData reads. Level is shifted back up by four, so
    /// the low four bits of the last word are written as zero.
    /// </summary>
    protected override void WriteData(System.IO.BinaryWriter writer) {
        ushort bits = (ushort)(vkg | (vkh ? 4096 : 0));
        writer.Write(bits);
        writer.Write(vki);
        writer.Write((ushort)(vkj << 4));
    }
    public PackedEntry() {
    }
}
