/// <summary>
/// A RecordTable built with 6 whose CreateRecord reads an OdsoRecord.
/// </summary>
internal class OdsoRecordFactory : RecordTable
{
    internal OdsoRecordFactory() : base(6)
    {
    }

    protected override object CreateRecord(System.IO.BinaryReader reader)
    {
        return new OdsoRecord(reader);
    }
}
