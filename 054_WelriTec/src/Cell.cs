/*
 * Holds one table cell element with a lazily created CellFormat2, so the CellFormat getter never
 * returns null, even after null is assigned.
 */
using System;

using WelriTec;

[Serializable]
internal class Cell : ElementBase2
{
	private CellFormat2 cellFormat;

	public Cell()
	{
	}

	public CellFormat2 CellFormat
	{
		get
		{
			if (cellFormat == null)
			{
				cellFormat = new CellFormat2();
			}
			return cellFormat;
		}
		set
		{
			cellFormat = value;
		}
	}

	public override string ToString()
	{
		return "Cell";
	}
}
