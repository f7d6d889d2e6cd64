/// <summary>
/// Tells ArrayRecordBase to build each entry as a RecordEntry and reports a fixed size of 8.
/// </summary>
internal class ArrayRecord : ArrayRecordBase
{
    protected override SerializableBase CreateEntry()
    {
        return new RecordEntry();
    }

    protected override ushort FixedSize()
    {
        return 8;
    }

    public ArrayRecord()
    {
    }
}
