/*
 * Handler signature for events raised when a cell's layout begins.
 */
namespace LanvoDex.Tables
{
	public delegate void BeginCellLayoutEventHandler(object sender, BeginCellLayoutEventArgs args);
}
