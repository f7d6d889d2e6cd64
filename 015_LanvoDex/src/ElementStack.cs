/*
 * Keeps element nodes on a stack and, on Pop, unwinds it down to the most recent node of the
 * requested kind.
 */
using System.Collections;

internal class ElementStack
{
	private readonly Stack elements = new Stack();

	public ElementStack()
	{
	}

	public void Push(ElementNode node)
	{
		elements.Push(node);
	}

	/// <summary>
	/// Every node popped before the match is discarded; if no node matches, the stack ends empty
	/// and null is returned.
	/// </summary>
	public ElementNode Pop(int kind)
	{
		while (elements.Count > 0)
		{
			ElementNode node = (ElementNode)elements.Pop();
			if (node.kcb() == kind)
			{
				return node;
			}
		}
		return null;
	}
}
