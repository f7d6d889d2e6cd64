/// <summary>
/// Supplies an array of item records through its single GetItems method.
/// </summary>
internal interface IItemSource
{
	ItemRecord[] GetItems();
}
