/*
 * Last-in-first-out store of TextLayoutInfo entries.
 */
using System.Collections;

internal class TextLayoutStack
{
	private readonly Stack items = new Stack();

	public void Push(TextLayoutInfo info)
	{
		items.Push(info);
	}

	/// <summary>
	/// Discards entries from the top until one has the requested Size, and returns null once the
	/// stack is empty.
	/// </summary>
	public TextLayoutInfo PopMatching(int size)
	{
		while (items.Count > 0)
		{
			TextLayoutInfo brushData = (TextLayoutInfo)items.Pop();
			if (brushData.Size == size)
			{
				return brushData;
			}
		}
		return null;
	}
}
