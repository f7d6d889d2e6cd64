/*
 * Holds an ordered list of FunctionBase2 items that is only added to, with an enumerator and index
 * access. ToString joins the items' text with a separator. An empty collection yields a fixed
 * string instead.
 */
using System;
using System.Collections.Generic;
using System.Text;


[System.Reflection.DefaultMember("Item")]
internal class ItemCollection : System.Collections.Generic.IEnumerable<FunctionBase2>
{
	private System.Collections.Generic.List<FunctionBase2> items = new System.Collections.Generic.List<FunctionBase2>();

	internal void Add(FunctionBase2 A_0)
	{
		this.items.Add(A_0);
	}

	public int Count()
	{
		return this.items.Count;
	}

	public bool IsEmpty()
	{
		return this.items.Count == 0;
	}

	public FunctionBase2 Item(int A_0)
	{
		// An index outside 0 to Count()-1 throws from the underlying List.
		return this.items[A_0];
	}

	public System.Collections.Generic.IEnumerator<FunctionBase2> GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return (System.Collections.IEnumerator)GetEnumerator();
	}

	public override string ToString()
	{
		// An empty collection returns a constant instead of the builder's empty output.
		if (this.items.Count == 0)
		{
			return LanvoDex.Actions.PdfNamedAction.b("㨈⌊", 6);
		}

		StringBuilder stringBuilder = new StringBuilder();

		int i = 0;
		while (i < items.Count)
		{
			stringBuilder.Append(items[i]);
			// The separator is placed only between items. For three items the output is item,
			// separator, item, separator, item.
			if (items.Count - 1 != i)
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("℈〈", 6));
			}

			i++;
		}

		return stringBuilder.ToString();
	}
}
