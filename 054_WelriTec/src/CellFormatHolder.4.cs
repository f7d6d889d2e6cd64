/*
 * A cell element that keeps a single CellFormat behind a plain get/set property.
 */
using WelriTec.Formatting;

internal class CellFormatHolder : CellElement
{
	private CellFormat cellFormat;

	internal CellFormat CellFormat
	{
		get
		{
			return cellFormat;
		}
		set
		{
			cellFormat = value;
		}
	}
}
