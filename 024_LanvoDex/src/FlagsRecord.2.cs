internal partial class FlagsRecord : RecordBase
{
    public int Value
    {
        get { return rawValue; }
        set { rawValue = value; }
    }

    public bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    /// <summary>
    /// Returns the low 16 bits of Value as Properties; because ReadFields stores only 14 bits, a
    /// value loaded from a stream never has bits 14 or 15 set here.
    /// </summary>
    public Properties PropertyFlags
    {
        get { return (Properties)(Value & 0xffff); }
    }

    public RecordBase Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// Splits one 16-bit word: bits 0-13 become Value, bit 14 IsHidden, bit 15 IsLocked; e.g.
    /// 0xC005 gives Value 5 with both flags true.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        int num = BinaryHelper.ReadUInt16(reader);
        Value = num & 0x3fff;
        IsHidden = (num >> 14 & 1) == 1;
        IsLocked = (num >> 15 & 1) == 1;
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // Repacks the word; 16384 and 32768 are bits 14 and 15, mirroring ReadFields.
        int num = Value | (IsHidden ? 16384 : 0) | (IsLocked ? 32768 : 0);
        BinaryHelper.WriteUInt16(writer, num);
    }
}
