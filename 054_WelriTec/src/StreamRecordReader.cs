/// <summary>
/// Reads each record from a BinaryReader as a new StreamRecord, passing 6 to the base RecordReader.
/// </summary>
internal class StreamRecordReader : RecordReader
{
    internal StreamRecordReader()
        : base(6)
    {
    }

    protected override object ReadRecord(System.IO.BinaryReader A_0)
    {
        return new StreamRecord(A_0);
    }
}
