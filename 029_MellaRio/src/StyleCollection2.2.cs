/*
 * Holds the TableStyleElement items of one TableStyle, which is given at construction and exposed
 * as Worksheet; lookups by element type scan the items and use the first whose nht() matches.
 */
using System.Collections;

internal class StyleCollection2 : CollectionBase
{
	private TableStyle tableStyle;

	internal TableStyle Worksheet
	{
		get
		{
			return tableStyle;
		}
	}

	internal StyleCollection2(TableStyle A_0)
	{
		tableStyle = A_0;
	}

	public TableStyleElement this[int index]
	{
		get
		{
			return (TableStyleElement)base.InnerList[index];
		}
	}

	public TableStyleElement this[TableStyleElementType type]
	{
		get
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].nht() == type)
				{
					return this[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Returns the index of the first element of this type, or appends a new element bound to this
	/// collection and returns its index, so repeated calls with one type give the same index.
	/// </summary>
	public int FindOrAdd(TableStyleElementType type)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].nht() == type)
			{
				return i;
			}
		}
		TableStyleElement style = new TableStyleElement(this, type);
		return AddItem(style);
	}

	internal int AddItem(TableStyleElement A_0)
	{
		base.InnerList.Add(A_0);
		return Count - 1;
	}

	internal void CopyFrom(StyleCollection2 A_0)
	{
		for (int num = 0; num < A_0.Count; num++)
		{
			TableStyleElement spr = A_0[num];
			// Each copy is a new element owned by this collection rather than the source, and the
			// source element is passed to nhr.
			TableStyleElement value = new TableStyleElement(this, spr.nht());
			value.nhr(spr);
			base.InnerList.Add(value);
		}
	}
}
