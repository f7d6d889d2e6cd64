/*
 * Handler signature for events raised when a cell's layout ends.
 */
namespace LanvoDex.Tables
{
	public delegate void EndCellLayoutEventHandler(object sender, EndCellLayoutEventArgs args);
}
