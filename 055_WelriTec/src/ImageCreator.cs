/*
 * Renders a DrawingModel into a stream, either as a raster image or as a metafile. CreateImage
 * checks its arguments and picks a path by ImageType: bitmap, JPEG, PNG and TIFF go through
 * CreateRasterImage, which sizes a RasterImage from scale and resolution, draws into it, then
 * applies colour settings before the chosen encoder saves it. Emf and Metafile go through
 * CreateMetafile, which records into a Metafile tied to a 96 DPI device context. Both paths share
 * Draw, and any other type throws InvalidOperationException.
 */
#region usings

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using WelriTec.Documents;

#endregion

// Creates images from streams.
/// <summary>
/// Represents dml image creater.
/// </summary>
internal class ImageCreator
{
    #region internal methods

    // Creates image in the output stream.
    internal static void CreateImage(DrawingModel model, SizeF size, Stream stream, ImageType imageType, ImageRenderOptions options)
    {
        // Check parameters.
        if (model == null)
            throw new ArgumentNullException();

        if (stream == null)
            throw new ArgumentNullException();

        // Create resulting image according to its type.
        switch (imageType)
        {
            // Each raster case disposes its image once it is saved; only the save call and its
            // option (JPEG quality, TIFF compression) differ between cases.
            case ImageType.Bitmap:
                using (RasterImage outputImage = CreateRasterImage(model, size, options))
                    outputImage.SaveBmp(stream);
                break;
            case ImageType.Jpeg:
                using (RasterImage outputImage = CreateRasterImage(model, size, options))
                    outputImage.SaveJpeg(stream, options.JpegQuality);
                break;
            case ImageType.Png:
                using (RasterImage outputImage = CreateRasterImage(model, size, options))
                    outputImage.SavePng(stream);
                break;
            case ImageType.Tiff:
                using (RasterImage outputImage = CreateRasterImage(model, size, options))
                    outputImage.SaveTiff(stream, options.TiffCompression);
                break;
            // Returns at once because the metafile path manages and disposes its own resources.
            case ImageType.Emf:
            case ImageType.Metafile:
                CreateMetafile(model, size, options, stream);
                return;
            // These types are named explicitly but fall through to the same exception as any
            // unknown value.
            case ImageType.Pict:
            case ImageType.Xaml:
            case ImageType.DrawingGroup:
            default:
                throw new InvalidOperationException();
        }
    }

    // Creates raster image from the drawing model.
    internal static RasterImage CreateRasterImage(DrawingModel model, SizeF size, ImageRenderOptions options)
    {
        // Find images size.
        Size imageSize = PixelSizeHelper.ToPixelSize(size, options.Scale, options.Resolution);
        // Generate output image.
        RasterImage result = new RasterImage(imageSize.Width, imageSize.Height, options.Resolution,
            options.Resolution, options.PixelFormat);
        // The canvas is disposed before the colour settings run, so brightness, contrast and
        // colour mode act on the finished drawing.
        using (DrawingCanvas canvas = new DrawingCanvas(result))
            Draw(model, canvas, imageSize, options);
        result.ApplyColorSettings(new ImageColorSettings(options.ColorMode, options.Brightness, options.Contrast));
        // The caller owns the returned image and must dispose it, as CreateImage does with its
        // using blocks.
        return result;
    }

    #endregion

    #region private methods

    private static void CreateMetafile(DrawingModel model, SizeF size, ImageRenderOptions options, Stream stream)
    {
        // Check output stream.
        if (stream == null)
            throw new ArgumentNullException();

        Bitmap outputBmp = null;
        // Get output bitmap graphics.
        Graphics gr = null;
        // The hdc is tracked separately so the finally block releases it only if GetHdc succeeded.
        IntPtr hdc = IntPtr.Zero;
        Metafile outputMetafile = null;
        try
        {
            // Create output metafile.
            outputBmp = new Bitmap(1, 1);
            // The 1x1 bitmap only supplies a reference device context; its 96 DPI matches the
            // resolution passed to ToPixelSize below, so options.Resolution does not affect
            // metafile size.
            outputBmp.SetResolution(96f, 96f);
            gr = GraphicsHelper.FromImage(outputBmp);
            // Get device context from bitmap graphics.
            hdc = gr.GetHdc();
            // Find images size.
            Size imageSize = PixelSizeHelper.ToPixelSize(size, options.Scale, 96d);
            // The frame rectangle starts at the origin and is measured in pixels, matching the
            // background fill in Draw.
            outputMetafile = new Metafile(stream, hdc, new RectangleF(0f, 0f,
                imageSize.Width, imageSize.Height),
                MetafileFrameUnit.Pixel, options.EmfType);
            // Wrap metafile to output canvas.
            using (DrawingCanvas mt = new DrawingCanvas(outputMetafile))
                Draw(model, mt, imageSize, options);
        }
        finally
        {
            // Cleanup runs in reverse order: the metafile closes before its device context is
            // released, the context before the graphics is disposed, and the bitmap last; each
            // check covers a failure part way through the try block.
            if (outputMetafile != null)
                outputMetafile.Dispose();
            if (hdc != IntPtr.Zero && gr != null)
                gr.ReleaseHdc(hdc);
            if (gr != null)
                gr.Dispose();
            if (outputBmp != null)
                outputBmp.Dispose();
        }
    }

    /// <summary>
    /// Fills the background in unscaled pixels before SetScale, so the fill covers the whole output
    /// however large the scale is, and the model's operations then run under that scale.
    /// </summary>
    private static void Draw(DrawingModel model, DrawingCanvas canvas, Size imageSize, ImageRenderOptions options)
    {
        // Ckeck parameters.
        if (model == null)
            throw new ArgumentNullException();

        if (canvas == null)
            throw new ArgumentNullException();

        canvas.Reset();
        if (options.Antialiasing)
            canvas.EnableAntialiasing();
        if (options.TextAntialiasing)
            canvas.EnableTextAntialiasing();
        // Fill output background.
        canvas.FillRectangle(options.BackgroundColor, 0f, 0f, imageSize.Width, imageSize.Height);
        canvas.SetScale(options.Scale);
        // Execute drawing operations.
        new DrawingOperationExecutor().Execute(model, canvas.Target);
    }

    #endregion
}
