/*
 * Names the four colour rendering intents, numbered 0 to 3 in declaration order.
 */
namespace LanvoDex.General.Render.ViewLayer.Entities
{
    internal enum RenderingIntents
    {
        AbsoluteColorimetric,
        RelativeColorimetric,
        Saturation,
        Perceptual
    }
}
