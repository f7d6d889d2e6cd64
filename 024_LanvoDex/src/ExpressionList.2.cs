/*
 * Collects ValueItem entries in a private list, added one at a time or through Assign, and can
 * copy them into a StyleCollection or join their text with commas.
 */
using System.Collections.Generic;
using System.Text;

internal abstract class ExpressionList : IListConsumer
{
	public void AddItem(ValueItem item)
	{
		AddItemCore(item);
	}

	public void Assign(IList<ValueItem> items)
	{
		foreach (var item in items)
		{
			AddItem(item);
		}
	}

	/// <summary>
	/// Assign and AddItem both route through here, so an override sees every added item.
	/// </summary>
	protected virtual void AddItemCore(ValueItem item)
	{
		Items.Add(item);
	}

	public int Count
	{
		get { return Items.Count; }
	}

	internal StyleCollection ToCollection()
	{
		var collection = new StyleCollection();

		foreach (var item in Items)
		{
			collection.Set(item);
		}

		return collection;
	}

	public override string JoinedText()
	{
		if (Items.Count == 0)
			return string.Empty;

		var buffer = new StringBuilder();

		var enumerator = Items.GetEnumerator();

		while (enumerator.MoveNext())
		{
			IPropertyDescriptor curr = enumerator.Current;
			buffer.Append(curr);
			buffer.Append(",");
		}

		// Each item is followed by a comma, so the last character is dropped: a and b give "a,b,"
		// and then "a,b". The empty check above keeps the length from going negative.
		return buffer.ToString(0, buffer.Length - 1);
	}

	private readonly List<ValueItem> Items = new List<ValueItem>();
}
