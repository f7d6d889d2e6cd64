/*
 * Reports whether it is enabled and whether it has a color space, and returns that IColorSpace.
 */
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IColorSpaceProvider
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsEnabled();

    [System.Runtime.CompilerServices.SpecialName]
    bool HasColorSpace();

    IColorSpace GetColorSpace();
}
