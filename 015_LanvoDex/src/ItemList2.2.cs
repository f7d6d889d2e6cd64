/*
 * Read-only wrapper over a list of NamespaceContext entries, with indexed access, a count and
 * enumeration; only internal code can add entries.
 */
using System.Collections.Generic;

internal class ItemList2: System.Collections.Generic.IEnumerable<NamespaceContext>
{
	private List<NamespaceContext> items;
	/// <summary>
	/// 构造函数
	/// </summary>
	public ItemList2()
	{
		items = new List<NamespaceContext>();
	}
	/// <summary>
	/// An index outside 0 to Count-1 throws from the List indexer.
	/// </summary>
	public NamespaceContext GetEntry(int index)
	{ return items[index]; }
	public int Count
	{ get { return items.Count; } }
	internal void Add(NamespaceContext item)
	{ items.Add(item); }
	public IEnumerator<NamespaceContext> GetEnumerator()
	{ return (IEnumerator<NamespaceContext>)items.GetEnumerator(); }
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{ return GetEnumerator(); }
}
