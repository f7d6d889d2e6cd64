/// <summary>
/// Reads and writes an item at an int index; ReadItem returns an int.
/// </summary>
internal interface IItemStore
{
    int ReadItem(object item, int index);

    void WriteItem(object item, int index);
}
