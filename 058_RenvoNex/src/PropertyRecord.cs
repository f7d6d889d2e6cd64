// Written from its callers (ContentReader/ValueReaderBase.ReadNextRecord, RecordReader, PstStore, MsgFileWriter):
// one property of a pst node's property context as a reader returns it - the property tag (id in the
// high word, type in the low word) and its value bytes (inline value, heap item or subnode data).
// Named as its twin in MsgWriter reads it (Tag, Data, ToProperty); bho/bhp/bhq are the coded names
// PstStore and MsgFileWriter call.
internal class PropertyRecord
{
    private readonly long tag;
    private readonly byte[] data;

    public PropertyRecord(long tag, byte[] data)
    {
        this.tag = tag;
        this.data = data;
    }

    public long Tag()
    {
        return tag;
    }

    public byte[] Data()
    {
        return data;
    }

    // The record as a property value under its tag (what the named-property map keeps).
    public PropertyValue ToProperty()
    {
        return new PropertyValue(tag, data);
    }

    public long bho()
    {
        return Tag();
    }

    public byte[] bhp()
    {
        return Data();
    }

    public PropertyValue bhq()
    {
        return ToProperty();
    }
}
