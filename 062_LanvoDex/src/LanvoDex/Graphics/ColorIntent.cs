/*
 * Names the four colour rendering intents, numbered 0 to 3 in declaration order.
 */
namespace LanvoDex.Graphics
{
    internal enum ColorIntent
    {
        AbsoluteColorimetric,
        RelativeColorimetric,
        Saturation,
        Perceptual
    }
}
