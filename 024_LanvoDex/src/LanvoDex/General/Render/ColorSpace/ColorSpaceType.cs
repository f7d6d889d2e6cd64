/*
 * Colour space kinds, numbered 0 (Gray) to 6 (Unsupported) by declaration order.
 */
namespace LanvoDex.General.Render.ColorSpace
{
    public enum ColorSpaceType
    {
        Gray,
        RGB,
        CMYK,
        Separation,
        Pattern,
        Lab,
        Unsupported
    }
}
