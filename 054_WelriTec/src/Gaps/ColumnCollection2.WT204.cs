// Written from its callers (ElementBase2: its children, GetChildren, GetLastChild, AddChild, AppendTree; Table3.Columns) for WT204
// (session 27). It is the child list of the element tree ElementBase2 (Row, Cell, Column2, ElementContainer, ...); the
// ColumnCollection2.cs of the same name is another class, the column list of the out table-row layouter TableRowLayout.11.
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
internal class ColumnCollection2 : IEnumerable<ElementBase2>
{
	private List<ElementBase2> items = new List<ElementBase2>();

	public int Count
	{
		get { return items.Count; }
	}

	/// <summary>
	/// The child at the index.
	/// </summary>
	public ElementBase2 method_0(int index)
	{
		return items[index];
	}

	/// <summary>
	/// Appends the child and returns its index.
	/// </summary>
	public int method_2(ElementBase2 item)
	{
		items.Add(item);
		return items.Count - 1;
	}

	public IEnumerator<ElementBase2> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
