/*
 * Handler signature for the start of an item's layout, where args carries the event data.
 */
namespace LanvoDex.Lists
{
	public delegate void BeginItemLayoutEventHandler(
		object sender,
		BeginItemLayoutEventArgs args);

}
