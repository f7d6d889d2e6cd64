/*
 * Holds one CellFormat reference behind an unchecked read-write property.
 */
using WelriTec.Formatting;

internal class CellFormatHolder : mm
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
