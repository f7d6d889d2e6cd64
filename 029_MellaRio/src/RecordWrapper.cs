/// <summary>
/// Adds no members and passes both constructor arguments straight to XfRecordCollection.
/// </summary>
internal class RecordWrapper : XfRecordCollection
{
    internal RecordWrapper(ExcelObjectFactory sheets, object item)
        : base(sheets, item)
    {
    }
}
