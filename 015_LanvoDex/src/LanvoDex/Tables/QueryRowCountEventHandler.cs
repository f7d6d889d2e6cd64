/*
 * Handler signature for events that query a table's row count.
 */
namespace LanvoDex.Tables
{
	public delegate void QueryRowCountEventHandler(object sender, QueryRowCountEventArgs args);
}
