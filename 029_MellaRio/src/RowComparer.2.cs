/*
 * Orders XlsRange objects by ascending Row, using the difference of the two rows as the result.
 */
using MellaRio.Core.Spreadsheet;

internal class RowComparer : System.Collections.IComparer
{
	public int Compare( 
		object x, 
		object y)
	{
		return ((XlsRange)x).Row - ((XlsRange)y).Row;
	}
}
