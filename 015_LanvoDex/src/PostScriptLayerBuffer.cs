/*
 * A layer registry created with the PS layer type. Items returns the same untyped ArrayList it
 * holds, so callers change that list in place.
 */
using System.Collections;

internal class PostScriptLayerBuffer : LayerComponentRegistry
{
    internal ArrayList items = new ArrayList();
    public PostScriptLayerBuffer() : base(LanvoDex.General.Render.ViewLayer.LayerType.PS)
    {
    }

    public ArrayList Items()
    {
        return items;
    }
}
