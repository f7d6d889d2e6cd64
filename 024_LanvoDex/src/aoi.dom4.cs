/*
 * Keeps an ordered list of CSS values that itself counts as a CSS value. Add stores each entry,
 * enumeration walks the stored entries in insertion order, and Name() joins their names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal class CssValueList : CssValue, IEnumerable<CssValue>
{
	private List<CssValue> items = new List<CssValue>();

	public CssValueList()
		: base(string.Empty)
	{
	}

	public void Add(CssValue value)
	{
		// Each value is stored wrapped in an IIndexedSource along with items.Count, which is the
		// position it takes: the first gets 0, the next 1.
		items.Add(new IIndexedSource(value, items.Count));
	}

	public int Count()
	{
		return items.Count;
	}

	public override string Name()
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (CssValue item in items)
		{
			// Names are appended with no separator, and an empty list yields an empty string.
			stringBuilder.Append(item.Name());
		}
		return stringBuilder.ToString();
	}

	public override CssValue.SourceType Type()
	{
		return CssValue.SourceType.Custom;
	}

	public IEnumerator<CssValue> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
