/*
 * Stores FieldEntry objects in a case-insensitive table keyed by each entry's GetName(),
 * supporting lookup by name and enumeration of the values.
 */
using System.Collections;
using System.Collections.Generic;

internal class NamedEntryCollection : IEnumerable
{
	private readonly IDictionary entries;

	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	public NamedEntryCollection()
	{
		entries = CaseInsensitiveTableFactory.CreateCaseInsensitiveTable();
	}

	public void Add(FieldEntry A)
	{
		entries.Add(A.GetName(), A);
	}

	public FieldEntry this[string A]
	{
		get
		{
			// A name that is not present gives null from the non-generic dictionary, so this
			// returns null instead of throwing.
			return (FieldEntry)entries[A];
		}
	}

	public IEnumerator GetEnumerator()
	{
		return entries.Values.GetEnumerator();
	}
}
