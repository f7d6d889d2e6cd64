/*
 * Declares the table data source kinds and the handler delegate for QueryRowCountEventArgs.
 */
namespace LanvoDex.Tables
{
	public enum PdfTableDataSourceType
	{
		External,
		TableDirect
	}

	public delegate void QueryRowCountEventHandler(object sender, QueryRowCountEventArgs args);
}
