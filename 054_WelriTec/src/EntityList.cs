/*
 * ArrayList whose indexer reads and writes CssValue items; the getter casts, so reading a non-null
 * element of another type throws InvalidCastException.
 */
using System.Collections;

internal class EntityList : ArrayList
{
	internal EntityList()
	{
	}

	internal EntityList(int capacity) : base(capacity)
	{
	}

	internal EntityList(ArrayList items) : base(items)
	{
	}

	internal EntityList(params CssValue[] values)
		: base(values.Length)
	{
		foreach (CssValue value in values)
		{
			Add(value);
		}
	}

	public new CssValue this[int index]
	{
		get
		{
			return (CssValue)base[index];
		}
		set
		{
			base[index] = value;
		}
	}
}
