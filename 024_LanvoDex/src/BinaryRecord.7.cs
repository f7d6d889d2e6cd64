internal partial class BinaryRecord : RecordBase {
    public short Number {
        get {
            return number;
        }
        set {
            number = value;
        }
    }

    public bool IsReserved {
        get {
            return isReserved;
        }
        set {
            isReserved = value;
        }
    }

    public uint Offset {
        get {
            return offset;
        }
        set {
            offset = value;
        }
    }

    public short Generation {
        get {
            return generation;
        }
        set {
            generation = value;
        }
    }

    /// <summary>
    /// Layout: a 16-bit word (low 12 bits are Number, bit 12 is IsReserved), a 32-bit Offset, then
    /// a 16-bit word whose top 12 bits are Generation. Example: a first word of 0x1005 gives Number
    /// 5 and IsReserved true.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        ushort value = reader.ReadUInt16();
        number = (short)(value & 4095);
        isReserved = (value >> 12 & 1) == 1;
        offset = reader.ReadUInt32();
        value = reader.ReadUInt16();
        generation = (short)(value >> 4);
    }

    /// <summary>
    /// Mirrors ReadFields: 4096 sets bit 12 beside Number, and Generation is shifted left 4 so its
    /// low four bits are written as zero, turning Generation 18 into 0x0120.
    /// </summary>
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        short current = number;
        int flag;
        if (!isReserved) {
            flag = 0;
        } else {
            flag = 4096;
        }
        ushort packed = (ushort)(current | flag);
        writer.Write(packed);
        writer.Write(offset);
        writer.Write((ushort)(generation << 4));
    }
}
