/// <summary>
/// Builds a fixed default header, passes it with the reader to ActionRecord.uac when reading, and
/// produces a value from that header plus a count when writing.
/// </summary>
internal class NamedActionSerializer : ActionReaderBase
{
    public static ActionRecord CreateDefaultHeader()
    {
        ActionRecord header = new ActionRecord();
        header.uaf(0);
        header.uad(0xF118);
        return header;
    }
    
    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        int messageId = 11;
        // Reading fails with an exception whenever uac returns false for a fresh default header.
        if(!ActionRecord.uac(CreateDefaultHeader(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
    }
    
    protected override ActionValue __na4ecdd704d258aa841bb3f9a()
    {
        ActionValue value = CreateDefaultHeader().uad();
        // The count is cast to short, so a count above 32767 wraps around.
        value.wdu((short)mvg().Count);
        return value;
    }
    
    protected override RecordBase CreateRecord()
    {
        return new NamedActionRecord();
    }
}
