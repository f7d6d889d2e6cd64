/*
 * Chooses and builds the render target for an image export. When mode equals PrimaryMode it draws
 * directly: EMF output goes to a MetafileExporter, any other format to an ImageExporter over a new
 * bitmap, and the element is bound to that context. Any other mode returns an ImageExportCanvas
 * with a RenderStepFactory painter, and the element is not bound.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class ImageExporter2
{
    internal static readonly int PrimaryMode;

    internal static readonly int AlternateMode;

    public static IPainter CreateRenderStep()
    {
        return new GraphicsTextMeasurer();
    }

    public static Canvas ExportImage(int mode, int width, int height, ImageFormat format, ConverterSetting setting, Stream stream, ElementBase element)
    {
        Canvas context;
        if (mode != ImageExporter2.PrimaryMode)
        {
            ImageExportCanvas canvas = new ImageExportCanvas(width, height, format, setting, stream, element);
            canvas.SetStepPainter(new RenderStepFactory(canvas));
            return canvas;
        }
        else if (format.Equals(ImageFormat.Emf))
        {
            context = new MetafileExporter(width, height, setting, stream, element);
        }
        else
        {
            Bitmap image = new Bitmap(width, height);
            Graphics graphic = Graphics.FromImage(image);
            // Color.Empty has zero alpha, so the bitmap starts fully transparent.
            graphic.FillRectangle(new SolidBrush(Color.Empty), 0, 0, width, height);
            context = new ImageExporter(graphic, image, format, setting, stream, element);
            context.SetPainter(new GraphicsTextMeasurer(graphic));
        }
        element.SetRenderContext(context);
        return context;
    }

    static ImageExporter2()
    {
        PrimaryMode = 1;
        AlternateMode = 2;
    }
}
