/*
 * Caches a ComputedStyle for each ElementNode2. Contexts with no DocumentState use one global
 * table, and each other DocumentState gets its own inner table. Callers check ContainsEntry before
 * Store or Fetch.
 */
using System.Collections.Generic;

internal class ParsedValueCache
{
	private Dictionary<ElementNode2, ComputedStyle> globalEntries;
	/// <summary>
	/// Inner tables are created the first time a DocumentState is stored.
	/// </summary>
	private Dictionary<DocumentState, Dictionary<ElementNode2, ComputedStyle>> documentEntries;

	public ParsedValueCache()
	{
		globalEntries = new Dictionary<ElementNode2, ComputedStyle>();
		documentEntries = new Dictionary<DocumentState, Dictionary<ElementNode2, ComputedStyle>>();
	}

	public bool ContainsEntry(ActionContext declaration)
	{
		if (declaration.ᜀ() == null)
		{
			return globalEntries.ContainsKey(declaration.ᜁ());
		}
		else
		{
			// An unseen DocumentState counts as a miss, and no inner table is created for it.
			if (!documentEntries.ContainsKey(declaration.ᜀ()))
				return false;
			return documentEntries[declaration.ᜀ()].ContainsKey(declaration.ᜁ());
		}
	}

	public void Store(ActionContext declaration, ComputedStyle validator)
	{
		// Dictionary.Add throws ArgumentException if the element is already cached for the same
		// scope.
		if (declaration.ᜀ() == null)
		{
			globalEntries.Add(declaration.ᜁ(), validator);
		}
		else
		{
			if (!documentEntries.ContainsKey(declaration.ᜀ()))
				documentEntries.Add(declaration.ᜀ(), new Dictionary<ElementNode2, ComputedStyle>());
			documentEntries[declaration.ᜀ()].Add(declaration.ᜁ(), validator);
		}
	}

	public ComputedStyle Fetch(ActionContext declaration)
	{
		// A missing key in the global table throws KeyNotFoundException instead of returning null.
		if (declaration.ᜀ() == null)
		{
			return globalEntries[declaration.ᜁ()];
		}
		else
		{
			// An unknown DocumentState returns null, but an unknown element in a known
			// DocumentState throws KeyNotFoundException.
			if (!documentEntries.ContainsKey(declaration.ᜀ()))
				return null;
			return documentEntries[declaration.ᜀ()][declaration.ᜁ()];
		}
	}
}
