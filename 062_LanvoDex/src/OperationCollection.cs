/*
 * Wraps a list of ContentOperation items that can be added, cleared, counted and enumerated in
 * insertion order; duplicates are kept.
 */
using System.Collections;
using System.Collections.Generic;

internal partial class OperationCollection : IEnumerable
{
	private List<ContentOperation> operations = new List<ContentOperation>();

	internal OperationCollection()
	{
	}

	public void Add(ContentOperation operation)
	{
        this.operations.Add(operation);
	}

	public IEnumerator GetEnumerator()
	{
        return this.operations.GetEnumerator();
	}

	public void Clear()
	{
        this.operations.Clear();
	}

	public int Count()
	{
        // If the list is null, the count is reported as zero instead of throwing.
        if (this.operations == null)
        {
            return 0;
        }
        return this.operations.Count;
	}
}
