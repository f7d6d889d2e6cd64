// ImageLayerBase's size, mask flag, bitmap and colour space (properties) under the method names of its interface IBitmapSource.
using System.Drawing;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal abstract partial class ImageLayerBase
{
    int IBitmapSource.Width()
    {
        return this.Width;
    }

    int IBitmapSource.Height()
    {
        return this.Height;
    }

    bool IBitmapSource.IsGrayscale()
    {
        return this.IsGrayscale;
    }

    Bitmap IBitmapSource.Bitmap()
    {
        return this.Bitmap;
    }

    IColorSpace IBitmapSource.ColorSpace()
    {
        return this.ColorSpace;
    }
}
