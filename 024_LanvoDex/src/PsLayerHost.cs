/*
 * Layer host fixed to the PS type, with an item list that GetItems hands out directly.
 */
using System.Collections;

internal class PsLayerHost : LayerHost
{
	internal ArrayList Items = new ArrayList();

	public ArrayList GetItems()
	{
		return Items;
	}

	public PsLayerHost()
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS)
	{
	}
}
