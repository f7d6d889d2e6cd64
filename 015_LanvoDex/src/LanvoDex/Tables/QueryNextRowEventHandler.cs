/*
 * Handler signature for events that request the next table row.
 */
namespace LanvoDex.Tables
{
	public delegate void QueryNextRowEventHandler(object sender, QueryNextRowEventArgs args);
}
