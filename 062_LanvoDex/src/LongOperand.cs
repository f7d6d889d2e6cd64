/// <summary>
/// Array record whose entries are 32-bit unsigned values; item size is set to zero at construction,
/// and block reads yield null.
/// </summary>
internal class LongOperand : ArrayRecord
{
    public LongOperand(long value) : base(value)
    {
        this.SetItemSize(0L);
    }

    protected override object ReadBlock(System.IO.BinaryReader reader)
    {
        return null;
    }

    protected override object ReadEntry(System.IO.BinaryReader reader)
    {
        return BinaryHelper.ReadUInt32(reader);
    }

    /// <summary>
    /// The entry is unboxed as long, so values put in the array must be boxed longs.
    /// </summary>
    protected override void WriteEntry(System.IO.BinaryWriter writer, object value)
    {
        BinaryHelper.WriteUInt32(writer, (long) value);
    }

    protected override void WriteBlock(System.IO.BinaryWriter writer, object value)
    {
        MaskedIntRecord record = (MaskedIntRecord) value;
        record.Save(writer);
    }
}
