/*
 * Handler signature for events raised when a row's layout ends.
 */
namespace LanvoDex.Tables
{
	public delegate void EndRowLayoutEventHandler(object sender, EndRowLayoutEventArgs args);
}
