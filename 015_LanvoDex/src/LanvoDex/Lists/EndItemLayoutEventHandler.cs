/*
 * Handler signature for the end of an item's layout, where args carries the event data.
 */
namespace LanvoDex.Lists
{
	public delegate void EndItemLayoutEventHandler(
		object sender,
		EndItemLayoutEventArgs args);

}
