/// <summary>
/// Keeps Graphics2 items in last-in, first-out order on a non-generic Stack, casting each one on
/// the way out.
/// </summary>
internal class ItemStack : global::System.Collections.IEnumerable
{
	private global::System.Collections.Stack items = new global::System.Collections.Stack();

	public void Push(Graphics2 item)
	{
		items.Push(item);
	}

	public Graphics2 Pop()
	{
		// An empty stack yields null rather than throwing InvalidOperationException.
		if (items.Count == 0)
		{
			return null;
		}
		return (Graphics2)items.Pop();
	}

	public Graphics2 Peek()
	{
		if (items.Count == 0)
		{
			return null;
		}
		return (Graphics2)items.Peek();
	}

	public void Clear()
	{
		items.Clear();
	}

	public global::System.Collections.IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}
}
