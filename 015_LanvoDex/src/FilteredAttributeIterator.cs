/*
 * Narrows a base AttributeFilter by checking attribute values on the nodes that the base check
 * passes with 1. Each instance holds one map of attribute key/value pairs, keyed either by a
 * single name or by a pair of strings, and the option decides whether every pair or any one pair
 * must match. A pair matches when the node has the attribute and the pair's value is empty or is a
 * case-insensitive prefix of the attribute's text.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Iterator;

internal class FilteredAttributeIterator : AttributeFilter
{
	private readonly IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributesByName;

	private readonly IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributesByQualifiedName;

	private readonly AttributeFilterOptions options;

	public FilteredAttributeIterator(IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options, string name)
		: base(filters.Keys, name)
	{
		// The dictionary constructor copies the caller's entries, so later changes to filters do
		// not reach this instance.
		attributesByName = new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>(filters);
		this.options = options;
	}

	public FilteredAttributeIterator(IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options, string name)
		: base(filters.Keys, name)
	{
		attributesByQualifiedName = new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>(filters);
		this.options = options;
	}

	public FilteredAttributeIterator(string elementName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options, string name)
		: base(elementName, name)
	{
		attributesByName = new Dictionary<string, IEnumerable<KeyValuePair<string, string>>>();
		attributesByName.Add(elementName, attributes);
		this.options = options;
	}

	public FilteredAttributeIterator(string prefix, string elementName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options, string name)
		: base(prefix, elementName, name)
	{
		attributesByQualifiedName = new Dictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>>();
		attributesByQualifiedName.Add(new KeyValuePair<string, string>(prefix, elementName), attributes);
		this.options = options;
	}

	public override short __n5feceb66ffc86f38d952786c(DomNode2 node)
	{
		short num = base.__n5feceb66ffc86f38d952786c(node);
		if (num != 1)
		{
			return num;
		}
		IEnumerable<KeyValuePair<string, string>> enumerable = null;
		// The name map is tried first; the pair of GetPrefix and GetBaseUri is looked up only when
		// that map is absent or has no entry for the node.
		if (attributesByName != null && attributesByName.ContainsKey(node.__nb1556dea32e9d0cdbfed038f()))
		{
			enumerable = attributesByName[node.__nb1556dea32e9d0cdbfed038f()];
		}
		else if (attributesByQualifiedName != null)
		{
			KeyValuePair<string, string> keyValuePair = new KeyValuePair<string, string>(node.GetPrefix(), node.GetBaseUri());
			if (attributesByQualifiedName.ContainsKey(keyValuePair))
			{
				enumerable = attributesByQualifiedName[keyValuePair];
			}
		}
		if (enumerable == null)
		{
			// A node with no listed attributes keeps the base result of 1.
			return 1;
		}
		using (IEnumerator<KeyValuePair<string, string>> enumerator = enumerable.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, string> current = enumerator.Current;
				if (node.GetAttributes().stv(current.Key))
				{
					if (string.IsNullOrEmpty(current.Value))
					{
						if (options == AttributeFilterOptions.Any)
						{
							return 1;
						}
						continue;
					}
					string text = node.GetAttributes().stw(current.Key).iiu();
					if (text != null && text.StartsWith(current.Value, StringComparison.OrdinalIgnoreCase))
					{
						if (options == AttributeFilterOptions.Any)
						{
							return 1;
						}
						continue;
					}
				}
				// This point is reached when stv does not report the key or the attribute's text
				// does not start with the value; under Any the loop just moves on to the next
				// pair.
				if (options == AttributeFilterOptions.All)
				{
					return 3;
				}
			}
		}
		// Leaving the loop means, under All, that every pair matched and, under Any, that none
		// did, so an empty pair list gives 1 for All and 3 for Any.
		if (options == AttributeFilterOptions.All)
		{
			return 1;
		}
		return 3;
	}
}
