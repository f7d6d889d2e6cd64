/*
 * Adds nothing to its base shading: the constructor forwards the sink, both flags and the colour
 * space.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class ColorSpaceShading : ShadingBase
{
    public ColorSpaceShading(IGraphicsSink sink, bool firstFlag, bool secondFlag, IColorSpace colorSpace)
        : base(sink, firstFlag, secondFlag, colorSpace)
    {
    }
}
