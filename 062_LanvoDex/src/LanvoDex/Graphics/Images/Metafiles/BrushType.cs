/*
 * Names the five metafile brush kinds, implicitly numbered 0 to 4.
 */
namespace LanvoDex.Graphics.Images.Metafiles
{
    internal enum BrushType
    {
        SolidBrush,
        HatchBrush,
        TextureBrush,
        PathGradientBrush,
        LienarGradientBrush
    }
}
