/// <summary>
/// A list whose items are ListItemRecord instances, each of size 8.
/// </summary>
internal class ItemRecordList : RecordList
{

    protected override RecordBase CreateRecord()
    {
        return new ListItemRecord();
    }
    protected override ushort GetItemSize()
    {
        return 8;
    }
}
