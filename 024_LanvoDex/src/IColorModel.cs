/*
 * Describes a color model: indexed or not, alpha presence, and base color space.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IColorModel
{
    bool IsIndexed();

    bool HasAlpha();

    IColorSpace Base();
}
