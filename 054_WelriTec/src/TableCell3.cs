/*
 * Extends BreakRecord with one CellFormat value, exposed through a Format getter and setter pair.
 */
using WelriTec.Formatting;

internal class TableCell3 : BreakRecord
{
	private CellFormat cellFormat;

	[System.Runtime.CompilerServices.SpecialName]
	internal CellFormat Format()
	{
		return cellFormat;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Format(CellFormat value)
	{
		cellFormat = value;
	}
}
