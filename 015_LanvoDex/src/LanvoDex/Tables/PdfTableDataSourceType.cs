/*
 * Table data source kind: an external source or direct table data.
 */
namespace LanvoDex.Tables
{
	public enum PdfTableDataSourceType
	{
		External,
		TableDirect
	}
}
