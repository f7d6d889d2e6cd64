/*
 * Pairs a table row with a list of cell models, pre-sized to the given capacity and returned by
 * reference for callers to fill.
 */
using System.Collections.Generic;
using WelriTec;

internal class TableRowWrapper
{
	private TableRow tableRow;

	private List<CellModel> list;

	internal TableRowWrapper(int A_0, TableRow A_1)
	{
		list = new List<CellModel>(A_0);
		tableRow = A_1;
	}

	internal TableRow OwnerRow()
	{
		return tableRow;
	}

	internal List<CellModel> CellCollection()
	{
		return list;
	}
}
