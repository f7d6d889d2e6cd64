/// <summary>
/// Accepts an IList of ValueItem objects through its single Assign method.
/// </summary>
internal interface IListConsumer
{
    void Assign(System.Collections.Generic.IList<ValueItem> items);
}
