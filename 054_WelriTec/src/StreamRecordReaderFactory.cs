/// <summary>
/// Record reader for DocClipboard objects that builds a ParsedRecord from each BinaryReader it is
/// given.
/// </summary>
class StreamRecordReaderFactory : RecordReaderBase
{
    internal StreamRecordReaderFactory() : base(ObjectType.DocClipboard)
    {
    }

    protected override object ReadRecord(System.IO.BinaryReader reader)
    {
        return new ParsedRecord(reader);
    }
}
