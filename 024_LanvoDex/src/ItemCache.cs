/// <summary>
/// Keeps items keyed by their own index, all sharing one ItemSource3. GetOrCreate returns a fresh
/// item for a missing index but does not store it.
/// </summary>
internal class ItemCache
{
	[System.Runtime.CompilerServices.SpecialName]
	internal ItemSource3 Store()
	{
		return source;
	}

	internal void Add(IndexedItem2 item)
	{
		items.aoby(item.akks(), item);
	}

	internal IndexedItem2 GetOrCreate(int index)
	{
		IndexedItem2 item = (IndexedItem2)items.aobx(index);
		if (item == null)
		{
			item = new IndexedItem2(source);
			item.akkr(index);
		}
		return item;
	}

	private readonly ItemSource3 source = new ItemSource3();

	private readonly IndexMap items = new IndexMap();
}
