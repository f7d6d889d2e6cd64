/*
 * Keeps entries on a stack and searches them by id, consuming entries as it searches.
 */
using System.Collections;

internal class ObjectStack
{
	private readonly Stack entries = new Stack();

	public void Push(StackEntry entry)
	{
		entries.Push(entry);
	}

	/// <summary>
	/// Entries above the match are popped and lost, and null comes back when none matches.
	/// </summary>
	public StackEntry FindById(int id)
	{
		while (entries.Count > 0)
		{
			StackEntry entry = (StackEntry)entries.Pop();
			if (entry.Id == id)
			{
				return entry;
			}
		}
		return null;
	}
}
