/*
 * Holds ContentOperation items in insertion order and joins their CSS text; Add, Clear and
 * enumeration all act on one private list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal class ListItemCollection : IEnumerable
{
	private List<ContentOperation> items = new List<ContentOperation>();
	internal ListItemCollection()
	{
	}
	public void Add(ContentOperation item)
	{
		this.items.Add(item);
	}
	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}
	public void Clear()
	{
		this.items.Clear();
	}
	public int CountItems()
	{
		int result;
		if (this.items == null)
		{
			result = 0;
		}
		else
		{
			result = this.items.Count;
		}
		return result;
	}
	internal string JoinTexts()
	{
		StringBuilder stringBuilder = new System.Text.StringBuilder();
		// Reads the items through GetEnumerator, so texts join in insertion order with no
		// separator, and an empty collection yields an empty string.
		foreach (ContentOperation operation in this)
		{
			stringBuilder.Append(operation.ToCssString());
		}
		return stringBuilder.ToString();
	}
}
