/*
 * Hashtable of PageMargins keyed by int, with a root entry that stands in when a key has none.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class IndexedCellTable : Hashtable
{
	private PageMargins root;

	public new PageMargins this[int key]
	{
		get
		{
			return (PageMargins)base[key];
		}
		set
		{
			base[key] = value;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public PageMargins Root()
	{
		return root;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRoot(PageMargins value)
	{
		root = value;
	}

	public void Insert(PageMargins item)
	{
		// Entries are keyed by their Left value, so a second item with the same Left replaces the
		// first.
		base[item.Left] = item;
	}

	/// <summary>
	/// Falls back to Root on a miss and throws only when both are null.
	/// </summary>
	public PageMargins Find(int key)
	{
		PageMargins result = this[key];
		if (result == null)
		{
			result = root;
		}
		if (result == null)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 18));
		}
		return result;
	}
}
