/// <summary>
/// Serializes eight bytes of fields: a 16-bit word holding a 12-bit number and a flag bit, then a
/// 32-bit value, then a 16-bit word whose upper 12 bits hold the level.
/// </summary>
internal class RecordHeader : SerializableRecord {
    private short number;
    private bool flagged;
    private uint recordValue;
    private short level;

    public short Number {
        get { return number; }
        set { number = value; }
    }
    public bool IsFlagged {
        get { return flagged; }
        set { flagged = value; }
    }
    public uint Value {
        get { return recordValue; }
        set { recordValue = value; }
    }
    public short Level {
        get { return level; }
        set { level = value; }
    }
    protected override void ReadFields(System.IO.BinaryReader reader) {
        ushort bits;
        bits = reader.ReadUInt16();
        // Example: a word of 4101 gives number 5 with the flag set, and bits 13 to 15 are ignored.
        number = (short)(bits & 4095);
        flagged = (bits >> 12 & 1) == 1;
        recordValue = reader.ReadUInt32();
        bits = reader.ReadUInt16();
        level = (short)(bits >> 4);
    }
    protected override void WriteFields(System.IO.BinaryWriter writer) {
        ushort bits;
        // Number and level must each lie in 0 to 4095 to round-trip, because wider values spill
        // into the flag bit or are shifted out.
        bits = (ushort)(number | (flagged ? 1 : 0) << 12);
        writer.Write(bits);
        writer.Write(recordValue);
        writer.Write((ushort)(level << 4));
    }
}
