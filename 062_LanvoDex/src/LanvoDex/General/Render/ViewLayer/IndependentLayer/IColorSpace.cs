/*
 * Colour space contract that reports its type and component count and converts an array of
 * components to RGB.
 */
using LanvoDex.General.Render.ColorSpace;

namespace LanvoDex.General.Render.ViewLayer.IndependentLayer
{
    public interface IColorSpace
    {
        LanvoDex.General.Render.ColorSpace.ColorSpaceType ColorSpace { get;}
        int NumComponents { get;}
        float[] ToRGB(float[] colorElement);

    }
}
