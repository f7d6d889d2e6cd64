/// <summary>
/// Holds PdfGraphicsContext objects in last-in, first-out order, and Pop and Peek return null on an
/// empty stack instead of throwing.
/// </summary>
internal class ItemStack : System.Collections.IEnumerable
{
	private System.Collections.Stack items = new System.Collections.Stack();

	public void Push(PdfGraphicsContext context)
	{
		items.Push(context);
	}

	public PdfGraphicsContext Pop()
	{
		if (items.Count == 0)
		{
			return null;
		}
		return (PdfGraphicsContext)items.Pop();
	}

	public PdfGraphicsContext Peek()
	{
		if (items.Count == 0)
		{
			return null;
		}
		return (PdfGraphicsContext)items.Peek();
	}

	public void Clear()
	{
		items.Clear();
	}

	public ItemStack()
	{
	}

	/// <summary>
	/// Yields items from the most recently pushed to the oldest, following the underlying Stack's
	/// enumeration order.
	/// </summary>
	public System.Collections.IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public int Count()
	{
		return items.Count;
	}
}
