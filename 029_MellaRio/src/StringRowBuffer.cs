/*
 * Collects string rows, capped at four, and a separate list of int-array indices inserted at
 * chosen positions; the two lists are independent.
 */
using System.Collections;

internal class StringRowBuffer
{
	private ArrayList rows;

	private ArrayList indices;

	public StringRowBuffer()
	{
		rows = new ArrayList();
		indices = new ArrayList();
	}

	public void AddRow(string[] row)
	{
		// Once four rows are held, further rows are dropped without an error.
		if (rows.Count != 4)
		{
			rows.Add(row);
		}
	}

	public int RowCount
	{
		get
		{
			return rows.Count;
		}
	}

	internal int IndexCount
	{
		get
		{
			return indices.Count;
		}
	}

	public void InsertIndex(int position, int[] index)
	{
		// ArrayList.Insert throws when position is negative or beyond IndexCount.
		indices.Insert(position, index);
	}

	internal ArrayList Rows
	{
		get
		{
			return rows;
		}
	}

	internal ArrayList Indices
	{
		get
		{
			return indices;
		}
	}
}
