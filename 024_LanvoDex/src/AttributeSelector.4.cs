/*
 * Narrows a base element match by attribute filters looked up per element, either by one name
 * string or by a pair of strings. Each filter pairs a key with an expected value prefix. With All,
 * every filter must pass, and with Any, one passing filter is enough. Code 1 means the element
 * passed and code 3 means it failed, while other base codes pass through unchanged.
 */
using System;
using System.Collections.Generic;

internal class AttributeSelector : ElementSelector
{
	/// <summary>
	/// Only one of the two dictionaries is non-null in an instance, depending on which constructor
	/// ran.
	/// </summary>
	private readonly IDictionary<String, IEnumerable<KeyValuePair<String, String>>> nameFilters;
	private readonly IDictionary<KeyValuePair<String, String>, IEnumerable<KeyValuePair<String, String>>> qualifiedNameFilters;
	private readonly LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions filterOption;

	public AttributeSelector(IDictionary<String, IEnumerable<KeyValuePair<String, String>>> A_0,
		LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions A_1, String A_2)
		: base(A_0.Keys, A_2)
	{
		this.qualifiedNameFilters = null;
		// The caller's dictionary is copied, so later edits to it do not change this selector.
		this.nameFilters = new Dictionary<String, IEnumerable<KeyValuePair<String, String>>>(A_0);
		this.filterOption = A_1;
	}

	public AttributeSelector(IDictionary<KeyValuePair<String, String>, IEnumerable<KeyValuePair<String, String>>> A_0,
		LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions A_1, String A_2)
		: base(A_0.Keys, A_2)
	{
		this.nameFilters = null;
		this.qualifiedNameFilters = new Dictionary<KeyValuePair<String, String>, IEnumerable<KeyValuePair<String, String>>>(A_0);
		this.filterOption = A_1;
	}

	public AttributeSelector(String A_0, IEnumerable<KeyValuePair<String, String>> A_1,
		LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions A_2, String A_3)
		: base(A_0, A_3)
	{
		this.qualifiedNameFilters = null;
		this.nameFilters = new Dictionary<String, IEnumerable<KeyValuePair<String, String>>>();
		this.nameFilters.Add(A_0, A_1);
		this.filterOption = A_2;
	}

	public AttributeSelector(String A_0, String A_1, IEnumerable<KeyValuePair<String, String>> A_2,
		LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions A_3, String A_4)
		: base(A_0, A_1, A_4)
	{
		this.nameFilters = null;
		this.qualifiedNameFilters = new Dictionary<KeyValuePair<String, String>, IEnumerable<KeyValuePair<String, String>>>();
		this.qualifiedNameFilters.Add(new KeyValuePair<String, String>(A_0, A_1), A_2);
		this.filterOption = A_3;
	}

	public override Int16 __n5feceb66ffc86f38d952786c(DomNode A_0)
	{
		// The attribute checks run only when the base result is 1; any other code is returned as
		// it is.
		Int16 baseResult = base.__n5feceb66ffc86f38d952786c(A_0);
		if (baseResult != 1)
		{
			return baseResult;
		}

		IEnumerable<KeyValuePair<String, String>> filters = null;
		// When nameFilters is set, qualifiedNameFilters is null, so a name missing from it falls
		// through to returning 1.
		if (this.nameFilters != null && this.nameFilters.ContainsKey(A_0.__n6c658ee83fb7e812482494f3()))
		{
			filters = this.nameFilters[A_0.__n6c658ee83fb7e812482494f3()];
		}
		else if (this.qualifiedNameFilters != null)
		{
			KeyValuePair<String, String> key = new KeyValuePair<String, String>(A_0.__na665a45920422f9d417e4867(), A_0.joo());
			if (this.qualifiedNameFilters.ContainsKey(key))
			{
				filters = this.qualifiedNameFilters[key];
			}
		}

		// An element with no filter entry keeps the base result of 1.
		if (filters == null)
		{
			return 1;
		}

		foreach (KeyValuePair<String, String> filter in filters)
		{
			// A filter whose key fails vdy fails the whole match under All and is skipped under
			// Any.
			if (!A_0.__nd2f483672c0239f6d7dd3c9e().vdy(filter.Key))
			{
				if (this.filterOption == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All)
				{
					return 3;
				}
				continue;
			}

			// A null or empty value only requires the key to be present: that satisfies Any at
			// once and passes under All.
			if (String.IsNullOrEmpty(filter.Value))
			{
				if (this.filterOption == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.Any)
				{
					return 1;
				}
				continue;
			}

			String value = A_0.__nd2f483672c0239f6d7dd3c9e().vdz(filter.Key).jqr();
			// This is a case-insensitive prefix match, so the value "Header-Main" passes the
			// filter "header".
			if (value != null && value.StartsWith(filter.Value, StringComparison.OrdinalIgnoreCase))
			{
				if (this.filterOption == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.Any)
				{
					return 1;
				}
			}
			else if (this.filterOption == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All)
			{
				return 3;
			}
		}

		// Reaching this point means no filter ended the loop: under All every filter passed,
		// including when there were none, and under Any none matched.
		if (this.filterOption == LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions.All)
		{
			return 1;
		}
		return 3;
	}
}
