/*
 * Measures a shape and writes it out as a WMF image. The constructor wraps the shape in a
 * ShapeContext and builds a CompositeShape from it through ShapeFactory2. It then keeps the
 * context as the bounds and shifts the composite so the bounds' top-left corner sits at the
 * origin. Size queries read those bounds, measuring uses a new ShapeMeasurer on each call, and
 * saving to a file goes through ExportToStream.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec.Fields.Shape;

internal class ShapeExporter2
{
    private IBounds bounds;
    private readonly CompositeShape composite;
    /// <summary>
    /// Created on the first export of an empty-sized shape and then kept, so it is added to the
    /// composite only once.
    /// </summary>
    private EmbeddedImageShape placeholder;

    /// <summary>
    /// Initialises <see cref="ShapeExporter2"/> instance
    /// </summary>
    /// <param name="shape">Shape to export</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="shape"/> is <c>null</c></exception>
    public ShapeExporter2(ShapeBase shape)
    {
        if (shape == null)
            throw new ArgumentNullException("shape");

        var renderer = new ShapeContext(shape);
        composite = ShapeFactory2.exg(renderer, null);
        // This call must follow the composite assignment, because AttachBounds applies its
        // translation to the composite.
        AttachBounds((IBounds)renderer);
    }

    /// <summary>
    /// Gets the size of the shape's bounds.
    /// </summary>
    public SizeF ShapeSize()
    {
        return bounds.__n5feceb66ffc86f38d952786c().Size;
    }

    public Size ScaledSize(float deviceWidthMM, float deviceWidthPixels)
    {
        return EasingMath.__n5feceb66ffc86f38d952786c(ShapeSize(), deviceWidthMM, deviceWidthPixels);
    }

    public SizeF MeasureSize(System.Drawing.Graphics graphics, float shapeHorAlign, float shapeVertAlign, float scale)
    {
        var renderer = new ShapeMeasurer();
        return renderer.kae(composite, ShapeSize(), graphics, shapeHorAlign, shapeVertAlign, scale);
    }

    public float MeasureAspect(System.Drawing.Graphics renderer, float destWidth, float destHeight, float shapeHorAlign, float shapeVertAlign)
    {
        var cropRender = new ShapeMeasurer();
        return cropRender.kae(composite, ShapeSize(), renderer, destWidth, destHeight, shapeHorAlign, shapeVertAlign);
    }

    /// <summary>
    /// Saves the shape image to a file.
    /// </summary>
    /// <param name="path">the path to save to.</param>
    public void SaveToFile(string path)
    {
        FileHelper.__nd4735e3a265e16eee03f5971(path, "");
        // File.Create overwrites an existing file, and the finally block disposes the stream even
        // when the export throws.
        Stream stream = File.Create(path);
        try
        {
            ExportToStream(stream);
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <summary>
    /// Saves the shape image to a stream.
    /// </summary>
    /// <param name="stream">the stream to save to.</param>
    public void ExportToStream(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        var options = new ExportOptions3();
        SizeF shapeSize = ShapeSize();
        // An empty bounds size falls back to a 32 by 32 placeholder image when the composite's
        // BrushSettings value is zero. Once the placeholder exists, every later empty-sized export
        // reuses it, whatever that value is.
        if (shapeSize == SizeF.Empty && (placeholder != null || ((BrushSettings)composite).__n85daaf6f7055cd5736287fae() == 0))
        {
            if (placeholder == null)
            {
                placeholder = new EmbeddedImageShape(new PointF(0f, 0f), new SizeF(32f, 32f), FileHelper.__nd4735e3a265e16eee03f5971());
                ((BrushSettings)composite).__n454f63ac30c8322997ef025e(placeholder);
            }
            shapeSize = placeholder.__ne5b861a6d8a966dfca7e7341();
        }

        // Output is always WMF with default ExportOptions3.
        ImageWriter.iya(composite, shapeSize, stream, WelriTec.Documents.ImageFormat.Wmf, options);
    }

    #region Implementation

    /// <summary>
    /// Assign bounds
    /// </summary>
    /// <param name="renderer">bounds of the shape</param>
    private void AttachBounds(IBounds renderer)
    {
        bounds = renderer;
        // The matrix (1,0,0,1,-Left,-Top) is a pure translation: bounds at Left 10 and Top 5 move
        // the shape by -10 and -5, so it draws from 0,0.
        composite.__n454f63ac30c8322997ef025e(new TransformMatrix(1f, 0f, 0f, 1f, -bounds.__n5feceb66ffc86f38d952786c().Left, -bounds.__n5feceb66ffc86f38d952786c().Top));
    }
    #endregion
}
