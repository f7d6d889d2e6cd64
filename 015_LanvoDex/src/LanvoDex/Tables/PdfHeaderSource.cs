/*
 * Picks whether table headers come from column captions or from rows.
 */
namespace LanvoDex.Tables
{
	public enum PdfHeaderSource
	{
		ColumnCaptions,
		Rows
	}
}
