/*
 * Walks a sheet's rows and the current row's items: NextRow advances and restarts item enumeration
 * on that row, NextItem reads from it, and both return null when exhausted or not yet started.
 */
using System.Collections;

internal partial class NestedItemEnumerator : IBlockSource
{
	private IEnumerator rowEnumerator;

	private IEnumerator itemEnumerator;

	internal NestedItemEnumerator(WorkbookContext context)
	{
		rowEnumerator = context.Sheet().Rows().GetEnumerator();
	}

	public Row2 NextRow()
	{
		if (rowEnumerator != null && rowEnumerator.MoveNext())
		{
			Row2 row = (Row2)rowEnumerator.Current;
			itemEnumerator = row.GetItemEnumerator();
			return row;
		}
		return null;
	}

	public EvaluationContext2 NextItem()
	{
		if (itemEnumerator != null && itemEnumerator.MoveNext())
		{
			return (EvaluationContext2)itemEnumerator.Current;
		}
		return null;
	}
}
