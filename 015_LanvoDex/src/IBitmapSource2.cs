/*
 * Exposes a renderable, disposable image source that reports its width, height, alpha flag and
 * IColorSpace, and converts itself to a System.Drawing Bitmap. Each member is a plain method
 * carrying SpecialName, not a property.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Font;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IBitmapSource2 : IRenderable, IDisposable
{
    [System.Runtime.CompilerServices.SpecialName]
    int Width();

    [System.Runtime.CompilerServices.SpecialName]
    int Height();

    [System.Runtime.CompilerServices.SpecialName]
    bool HasAlpha();

    [System.Runtime.CompilerServices.SpecialName]
    Bitmap ToBitmap();

    [System.Runtime.CompilerServices.SpecialName]
    IColorSpace ColorSpace();
}
