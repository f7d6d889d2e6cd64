/*
 * Holds Shape objects in insertion order, looks one up by color, and sums their sizes on top of a
 * fixed base.
 */
using System.Collections;
using System.Drawing;
using Spire.DataExport.Common;

internal class ShapeCollection : IEnumerable
{
	private ArrayList arr = new ArrayList();

	public IEnumerator GetEnumerator()
	{
		return arr.GetEnumerator();
	}

	public int Add(Shape shape)
	{
		return arr.Add(shape);
	}

	public int FindColor(Color color)
	{
		for (int i = 0; i < arr.Count; i++)
		{
			// Colors are compared by ARGB value, so a named color matches an unnamed color with
			// the same channels; the first match wins and -1 means none.
			if (this[i].GetColor().ToArgb() == color.ToArgb())
			{
				return i;
			}
		}
		return -1;
	}

	public int LastIndex()
	{
		// Returns -1 when the collection is empty.
		return arr.Count - 1;
	}

	public Shape this[int index]
	{
		get
		{
			return arr[index] as Shape;
		}
		set
		{
			arr[index] = value;
		}
	}

	public int Count
	{
		get
		{
			return arr.Count;
		}
	}

	public int TotalSize
	{
		get
		{
			int total = FormatsExport.b("", 17).Length + 2;
			for (int i = 0; i < arr.Count; i++)
			{
				total += this[i].GetSize();
			}
			return total;
		}
	}
}
