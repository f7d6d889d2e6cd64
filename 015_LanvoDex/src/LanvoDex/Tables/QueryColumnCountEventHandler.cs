/*
 * Handler signature for events that query a table's column count.
 */
namespace LanvoDex.Tables
{
	public delegate void QueryColumnCountEventHandler(object sender, QueryColumnCountEventArgs args);
}
