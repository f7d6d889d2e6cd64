/// <summary>
/// Holds one binary record made of a header, an optional ASCII label and a value, and reads or
/// writes them in that order. The label exists only when the header's record type code is 102, and
/// it is preceded by a 16-bit byte length.
/// </summary>
internal class BinaryRecordEntry : RecordBase
{
    private HeaderRecord header;
    private string label;
    private ValueRecord2 recordValue;

    internal HeaderRecord Header
    {
        get { return header; }
        set { header = value; }
    }

    internal string Label
    {
        get { return label; }
        set { label = value; }
    }

    internal ValueRecord2 Value
    {
        get { return recordValue; }
        set { recordValue = value; }
    }

    protected override void ReadPayload(System.IO.BinaryReader reader)
    {
        Header.Read(reader);
        // Read and write test the same code, so the label bytes appear in the stream only for that
        // record type and the following value stays aligned.
        if (Header.GetRecordType().GetCode() == 102)
        {
            short length = BinaryHelper.ReadInt16(reader);
            Label = System.Text.Encoding.ASCII.GetString(reader.ReadBytes(length));
        }

        Value.Read(reader);
    }

    protected override void WritePayload(System.IO.BinaryWriter writer)
    {
        Header.Write(writer);
        if (Header.GetRecordType().GetCode() == 102)
        {
            byte[] bts = System.Text.Encoding.ASCII.GetBytes(Label);
            BinaryHelper.WriteInt16(writer, (short)bts.Length);
            writer.Write(bts);
        }

        Value.Write(writer);
    }
    /// <summary>
    /// Creates the header and value up front so ReadPayload can fill them in place.
    /// </summary>
    public BinaryRecordEntry()
    {
        header = new HeaderRecord();
        label = "";
        recordValue = new ValueRecord2();
    }
}
