/*
 * Read-only view over a list of strings that is created on first use, so a new instance acts as an
 * empty list. It supports indexed access, counting, containment checks and enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class StringList : IEnumerable<string>
{
    private List<string> items;
    internal StringList()
    {
    }

    /// <summary>
    /// An index outside 0 to Count()-1 throws from the List indexer.
    /// </summary>
    public string ItemAt(int index)
    {
        return this.Items()[index];
    }

    public int Count()
    {
        return this.Items().Count;
    }

    public bool ContainsItem(string item)
    {
        return this.Items().Contains(item);
    }

    private List<string> Items()
    {
        // Creates the backing list on the first call and returns the same one after that.
        return items ?? (items = new List<string>());
    }

    public IEnumerator<string> GetEnumerator()
    {
        return this.Items().GetEnumerator();
    }

	/// <summary>
	/// The non-generic enumerator forwards to the generic one, so both walk the same list.
	/// </summary>
	IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}
