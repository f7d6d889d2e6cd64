/*
 * Keeps an ordered list of strings, filled from a comma-separated value or by Add, and written
 * back as one comma-joined string.
 */
using System;
using System.Collections;
using System.Text;

internal class StringList
{
	private IList items;

	public StringList()
	{
		this.items = new ArrayList();
	}

	public StringList(string value)
	{
		this.items = new ArrayList();
		StringTokenizer tokenizer = new StringTokenizer(value, ",");
		while (tokenizer.HasMoreTokens())
		{
			this.items.Add(tokenizer.NextToken());
		}
	}

	public virtual bool IsEmpty
	{
		get
		{
			return this.items.Count == 0;
		}
	}

	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		foreach (object item in this.items)
		{
			builder.Append(item).Append(',');
		}
		// Drops the trailing comma, so items a and b build a,b, and return a,b. An empty list
		// returns an empty string.
		if (builder.Length > 0)
		{
			return builder.ToString(0, builder.Length - 1);
		}
		return builder.ToString();
	}

	public bool Add(string value)
	{
		// ArrayList.Add returns the new index, so this is true on every successful add.
		return this.items.Add(value) >= 0;
	}

	public IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	public bool Remove(string value)
	{
		// Only the first equal item is removed, so with duplicates the result is true while a copy
		// stays.
		bool contained = this.items.Contains(value);
		this.items.Remove(value);
		return contained;
	}
}
