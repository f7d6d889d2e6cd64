/*
 * Handler signature for events raised when a row's layout begins.
 */
namespace LanvoDex.Tables
{
	public delegate void BeginRowLayoutEventHandler(object sender, BeginRowLayoutEventArgs args);
}
