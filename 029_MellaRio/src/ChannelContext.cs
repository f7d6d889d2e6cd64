/*
 * Holds a channel with its layout, mode, item list, ready flag and untyped data.
 */
#pragma warning disable 0169

internal class ChannelContext
{
	private Channel channel;
	internal object data;
	private BoxLayout layout;
	internal bool isReady;
	private System.Collections.ArrayList items;
	private LayoutMode mode;
}
