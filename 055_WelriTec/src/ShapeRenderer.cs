using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec.Documents;

#region Class ShapeRenderer

/// <summary>
/// Renders shapes into images.
/// </summary>
internal class ShapeRenderer
{
    #region [Method: WriteImage]

    /// <summary>
    /// Renders the specified shape into the stream in the specified format.
    /// </summary>
    /// <param name="image">Shape to render.</param>
    /// <param name="size">Current image logical size.</param>
    /// <param name="stream">Target image stream.</param>
    /// <param name="type">Image type.</param>
    /// <param name="options">Image options.</param>
    /// <exception cref="ArgumentNullException">
    /// If image or stream is null.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// If image type is not supported.
    /// </exception>
    internal static void WriteImage(DrawingObject image, SizeF size, Stream stream, ImageType type, RenderOptions options)
    {
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        switch (type)
        {
            case ImageType.Jpeg:
                {
                    using (var canvas = CreateCanvas(image, size, options))
                    {
                        canvas.Save(stream, options.JpegQuality);
                    }
                    break;
                }
            case ImageType.Tiff:
                {
                    using (var canvas = CreateCanvas(image, size, options))
                    {
                        canvas.Save(stream, options.TiffCompression);
                    }
                    break;
                }
            case ImageType.Png:
                {
                    using (var canvas = CreateCanvas(image, size, options))
                    {
                        canvas.SavePng(stream);
                    }
                    break;
                }
            case ImageType.Bitmap:
                {
                    using (var canvas = CreateCanvas(image, size, options))
                    {
                        canvas.SaveBmp(stream);
                    }
                    break;
                }
            case ImageType.Metafile:
            case ImageType.Emf:
                {
                    ShapeRenderer.WriteMetafile(image, size, options, stream);
                    break;
                }
            case ImageType.Xaml:
            case ImageType.Pict:
            case ImageType.DrawingGroup:
            default:
                {
                    throw new InvalidOperationException("");
                }
        }
    }

    /// <summary>
    /// Creates a raster canvas with the shape drawn on it.
    /// </summary>
    /// <param name="image">Shape to render.</param>
    /// <param name="size">Current image logical size.</param>
    /// <param name="options">Image options.</param>
    /// <returns>Canvas depending on particular parameters.</returns>
    internal static PictureBuffer CreateCanvas(DrawingObject image, SizeF size, RenderOptions options)
    {
        var imageSize = MathUnitConverter.Calc(size, options.BestResolution, options.DotsPerInch);
        var drawable = new PictureBuffer(imageSize.Width, imageSize.Height,
            options.DotsPerInch, options.DotsPerInch, options.PixelFormat);
        using (var destination = new GraphicsWrapper(drawable))
        {
            DrawTo(image, destination, imageSize, options);
        }
        drawable.SetResolution(new ImageResolution(options.DpiX, options.DpiY, options.ResolutionUnit));
        return drawable;
    }

    #endregion

    #region [Method: WriteMetafile] (Private)

    /// <summary>
    /// Writes the metafile rendering of the shape into the target stream.
    /// </summary>
    /// <param name="image">Shape to render.</param>
    /// <param name="size">Current image logical size.</param>
    /// <param name="options">Image options.</param>
    /// <param name="target">Stream for saving.</param>
    /// <exception cref="ArgumentNullException">
    /// If target is null.
    /// </exception>
    private static void WriteMetafile(DrawingObject image, SizeF size,
                                      RenderOptions options, Stream target)
    {
        Bitmap bitmap = null;
        Graphics graphics = null;
        IntPtr handle = IntPtr.Zero;
        Metafile mf = null;
        try
        {
            bitmap = new Bitmap(1, 1);
            bitmap.SetResolution(96, 96);
            graphics = GraphicsHelper.FromImage(bitmap);
            handle = graphics.GetHdc();
            var imageSize = MathUnitConverter.Calc(size, options.BestResolution, 96d);
            mf = new Metafile(target, handle,
                new RectangleF(0, 0, imageSize.Width, imageSize.Height),
                MetafileFrameUnit.Pixel,
                options.EmfType);
            using (var dest = new GraphicsWrapper(mf))
            {
                DrawTo(image, dest, imageSize, options);
            }
        }
        finally
        {
            if (null != mf) mf.Dispose();
            if (null != graphics)
            {
                if (handle != IntPtr.Zero)
                {
                    graphics.ReleaseHdc(handle);
                }
                graphics.Dispose();
            }
            if (null != bitmap) bitmap.Dispose();
        }
        if (target == null)
        {
            throw new ArgumentNullException("target");
        }
    }

    /// <summary>
    /// Draws the shape onto the specified graphics.
    /// </summary>
    /// <param name="image">Shape to render.</param>
    /// <param name="graphics">Target graphics.</param>
    /// <param name="size">Desired image size.</param>
    /// <param name="options">Image options.</param>
    /// <exception cref="ArgumentNullException">
    /// If any of arguments is null.
    /// </exception>
    private static void DrawTo(DrawingObject image,
        GraphicsWrapper graphics, Size size, RenderOptions options)
    {
        if (null == image)
        {
            throw new ArgumentNullException("image");
        }
        if (null == graphics)
        {
            throw new ArgumentNullException("graphics");
        }
        graphics.SetBillinear();
        if (options.UseHighQualityRendering)
        {
            graphics.SetAntialias();
        }
        if (options.Compose)
        {
            graphics.SetCompose();
        }
        graphics.FillRectangle(options.BackgroundColor, 0f, 0f, size.Width, size.Height);
        graphics.SetBestResolution(options.BestResolution);
        var drawer = new ShapeDrawer();
        drawer.Draw(image, graphics.GetGraphics());
    }

    #endregion
}
#endregion
