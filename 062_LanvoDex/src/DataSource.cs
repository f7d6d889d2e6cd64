/// <summary>
/// Base for sources that hand out their content as an array of DataItem.
/// </summary>
internal abstract class DataSource {
    internal abstract DataItem[] GetItems();
}
