/*
 * Implements IRecordReader by returning a new LineLayout on each call.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Recording.Devices;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class ResourceItemFactory : IRecordReader
{
	public ResourceBase CreateItem()
	{
		return new LineLayout();
	}
}
