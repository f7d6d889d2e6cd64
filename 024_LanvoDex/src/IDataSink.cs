/// <summary>
/// Receives IDataItem instances one at a time through Add.
/// </summary>
internal interface IDataSink
{
    void Add(IDataItem item);
}
