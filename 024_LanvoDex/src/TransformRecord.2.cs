/// <summary>
/// Serializes a record made of a header followed by six Int64 values, Value1 through Value6, each
/// encoded by BinaryCodec. ReadFields and WriteFields use the same order, so a record written and
/// read back keeps its values. The header is created in the constructor and has no setter, so reads
/// fill that same instance. The header is written as it stands, without recomputing its length from
/// the values.
/// </summary>
class TransformRecord : RecordBase2
{
    internal HeaderBlock Header
    {
        get { return header; }
    }

    public System.Int64 Value1
    {
        get { return value1; }
        set { value1 = value; }
    }

    public System.Int64 Value2
    {
        get { return value2; }
        set { value2 = value; }
    }

    public System.Int64 Value3
    {
        get { return value3; }
        set { value3 = value; }
    }

    public System.Int64 Value4
    {
        get { return value4; }
        set { value4 = value; }
    }

    public System.Int64 Value5
    {
        get { return value5; }
        set { value5 = value; }
    }

    public System.Int64 Value6
    {
        get { return value6; }
        set { value6 = value; }
    }

    public TransformRecord()
    {
        header = new HeaderBlock();
    }

    protected override void ReadFields(System.IO.BinaryReader reader)
    {
        // The header comes first, then the values in fixed order; reordering these reads breaks
        // compatibility with WriteFields.
        Header.Read(reader);
        Value1 = BinaryCodec.ReadValue(reader);
        Value2 = BinaryCodec.ReadValue(reader);
        Value3 = BinaryCodec.ReadValue(reader);
        Value4 = BinaryCodec.ReadValue(reader);
        Value5 = BinaryCodec.ReadValue(reader);
        Value6 = BinaryCodec.ReadValue(reader);
    }

    protected override void WriteFields(System.IO.BinaryWriter writer)
    {
        // The order must mirror ReadFields.
        Header.Write(writer);
        BinaryCodec.WriteValue(writer, Value1);
        BinaryCodec.WriteValue(writer, Value2);
        BinaryCodec.WriteValue(writer, Value3);
        BinaryCodec.WriteValue(writer, Value4);
        BinaryCodec.WriteValue(writer, Value5);
        BinaryCodec.WriteValue(writer, Value6);
    }

    HeaderBlock header;
    System.Int64 value1;
    System.Int64 value2;
    System.Int64 value3;
    System.Int64 value4;
    System.Int64 value5;
    System.Int64 value6;
}
