/*
 * Typed wrapper over an ArrayList that appends ItemBase references, returns them by index with a
 * cast, and exposes count and enumeration.
 */
using System.Collections;

internal class ItemList
{
	public ItemBase this[int index]
	{
		get
		{
			return (ItemBase)items[index];
		}
	}

	//追加一个对象的引用
	internal
		void Add(ItemBase item)
	{
		items.Add(item);
	}

	/// <returns>对象数</returns>
	internal
		int Count
	{
		get
		{
			return items.Count;
		}
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	private readonly ArrayList items = new ArrayList();
}
