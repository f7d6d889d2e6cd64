internal partial class IntegerRecord : SerializableRecord
{
    internal int Offset
    {
        get
        {
            return offset;
        }
        set
        {
            offset = value;
        }
    }

    /// <summary>
    /// Fields are read in a fixed order: type, 32-bit offset, flags, tag. WriteData has to emit
    /// them in the same order.
    /// </summary>
    protected override void ReadData(System.IO.BinaryReader reader)
    {
        recordType = BinaryHelper.fnz(reader);
        Offset = reader.ReadInt32();
        flags = BinaryHelper.fnz(reader);
        tag = BinaryHelper.fny(reader);
    }

    protected override void WriteData(System.IO.BinaryWriter writer)
    {
        BinaryHelper.fnx(writer, recordType);
        writer.Write(Offset);
        BinaryHelper.fnx(writer, flags);
        BinaryHelper.fnx(writer, tag);
    }
}
