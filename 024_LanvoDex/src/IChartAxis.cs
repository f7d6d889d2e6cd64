/*
 * Exposes an image-backed object with a width, a height, a transparency flag, a Bitmap and a color
 * space. Because it derives from IDisposable, callers should release it with Dispose or a using
 * block once they are done with it.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal interface IChartAxis : spr1963, IDisposable {
    [SpecialName]
    int Width();

    [SpecialName]
    int Height();

    [SpecialName]
    bool IsTransparent();

    [SpecialName]
    Bitmap Image();

    [SpecialName]
    LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace ColorSpace();
}
