/*
 * Converts one color's components to RGB, and describes the source space and its component count.
 */
namespace LanvoDex.General.Render.ViewLayer.IndependentLayer
{
    public interface IColorSpace
    {
        float[] ToRGB(float[] colorElement);

        LanvoDex.General.Render.ColorSpace.ColorSpaceType ColorSpace { get; }
        int NumComponents { get; }
    }
}
