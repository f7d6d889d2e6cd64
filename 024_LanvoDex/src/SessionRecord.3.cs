/// <summary>
/// Stores a 16-bit object number and a payload, and reads or writes them as the number followed by
/// the payload's own encoding.
/// </summary>
internal class SessionRecord : RecordBase
{
    private ushort _objectNumber;
    private RecordPayload _dictionary;

    /// <summary>
    /// Gets the dictionary.
    /// </summary>
    public RecordPayload GetPayload()
    {
        return _dictionary;
    }

    /// <summary>
    /// Sets the dictionary.
    /// </summary>
    public void SetPayload(RecordPayload A_0)
    {
        _dictionary = A_0;
    }

    protected override void ReadRecord(System.IO.BinaryReader A_0)
    {
        _objectNumber = A_0.ReadUInt16();
        // The payload receives the number before it reads its content from the stream.
        _dictionary.agyg(_objectNumber);

        // read dictionary
        _dictionary.__n5feceb66ffc86f38d952786c(A_0);
    }
    protected override void WriteRecord(System.IO.BinaryWriter A_0)
    {
        // Written first, in the order ReadRecord expects.
        A_0.Write(_objectNumber);

        // write dictionary
        _dictionary.__n06de973bb45531d52cdbd483(A_0);
    }
    public SessionRecord()
    {
        // Reading can proceed without SetPayload being called first.
        _dictionary = new RecordPayload();
    }
}
