/*
 * Holds descriptive strings, an index, an owner and an item list.
 */
using System;
using System.Collections;

internal class DocumentProperties2
{
	internal string Name;

	internal string Title;

	internal string Author;

	internal string Subject;

	internal string Keywords;

	internal int Index;

	internal ArrayList Items = new ArrayList();

	internal ColorList2 Owner;

	/// <summary>
	/// Scans Items in order, casting each to string and comparing by value, so a non-string item
	/// throws.
	/// </summary>
	internal bool ContainsItem(string item)
	{
		int count = this.Items.Count;
		for (int i = 0; i < count; i++)
		{
			if ((string)this.Items[i] == item)
			{
				return true;
			}
		}
		return false;
	}
}
