/*
 * A last-in, first-out stack of IGraphicsContext built on a non-generic Stack. Pop and Peek return
 * null on an empty stack instead of throwing, and enumeration runs from the top item down.
 */
using System.Collections;
using System.Windows.Markup;

internal class NodeStack : IEnumerable
{
	private Stack stackReaders = new Stack();

	public void Push(IGraphicsContext reader)
	{
		stackReaders.Push(reader);
	}

	public IGraphicsContext Pop()
	{
		if (stackReaders.Count == 0)
		{
			return null;
		}
		return (IGraphicsContext)stackReaders.Pop();
	}

	public IGraphicsContext Peek()
	{
		if (stackReaders.Count == 0)
		{
			return null;
		}
		return (IGraphicsContext)stackReaders.Peek();
	}

	public void Clear()
	{
		stackReaders.Clear();
	}

	public IEnumerator GetEnumerator()
	{
		return stackReaders.GetEnumerator();
	}

	public int Count
	{
		get
		{
			return stackReaders.Count;
		}
	}
}
