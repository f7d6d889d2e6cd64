/*
 * Holds a CellFormat value through a plain read-write property.
 */
using WelriTec.Formatting;

internal class CellFormatHolder : FormatBase
{
	private CellFormat format;

	internal CellFormat Format
	{
		get
		{
			return this.format;
		}
		set
		{
			this.format = value;
		}
	}
}
