/// <summary>
/// Holds an Item array that starts empty rather than null.
/// </summary>
internal class ItemHolder
{
	public Item[] Items;

	public ItemHolder()
	{
		Items = new Item[0];
	}
}
