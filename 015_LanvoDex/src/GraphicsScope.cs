/*
 * Wraps a Graphics created on an image, saving its clip, transform, interpolation mode and text
 * hint when built and putting them back in Restore before disposing it. Dispose just calls
 * Restore, and Restore returns early once graphics is null, so a second call does nothing; the
 * drawing helpers must run before then.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicsScope : IDisposable
{
    readonly Region originalClip;
    readonly System.Drawing.Text.TextRenderingHint originalTextRenderingHint;
    readonly System.Drawing.Drawing2D.InterpolationMode originalInterpolationMode;
    readonly Matrix originalTransform;
    System.Drawing.Graphics graphics;

    public GraphicsScope(BitmapImage zSurface)
        : this(zSurface.GetBitmap())
    {
    }

    public GraphicsScope(System.Drawing.Image image)
    {
        graphics = System.Drawing.Graphics.FromImage(image);
        originalTextRenderingHint = graphics.TextRenderingHint;
        originalInterpolationMode = graphics.InterpolationMode;
        // The Transform and Clip getters return new Matrix and Region objects, which this scope
        // owns and disposes in Restore.
        originalTransform = graphics.Transform;
        originalClip = graphics.Clip;
    }

    public void Dispose()
    {
        Restore();
        GC.SuppressFinalize(this);
    }

    //  Pre: None
    //  Post: If Graphics is disposed then nothing is done
    //        If Graphics was not disposed, then the clip region, transform, interpolation mode, and text drawing
    //        hint are rolled back and the graphics object is disposed.
    public void Restore()
    {
        if (graphics == null) return;

        // Settings go back before the saved Matrix and Region are disposed, since the setters read
        // them.
        graphics.Clip = originalClip;

        graphics.Transform = originalTransform;

        graphics.InterpolationMode = originalInterpolationMode;

        graphics.TextRenderingHint = originalTextRenderingHint;

        originalClip.Dispose();
        originalTransform.Dispose();

        graphics.Dispose();
        // Clearing the field makes later Restore calls return early; any helper used after this
        // would dereference null.
        graphics = null;
    }

    public void ApplyTextQuality()
    {
        UseGridFitText();
    }

    public void SetHighQualitySmoothing()
    {
        graphics.SmoothingMode = SmoothingMode.HighQuality;
    }

    public void UseGridFitText()
    {
        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
    }

    public void SetHighQualityInterpolation()
    {
        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
    }

    public void ScaleUniform(float amount)
    {
        graphics.ScaleTransform(amount, amount);
    }

    public void FillRectangle(ArgbColor zColor, float x, float y, float width, float height)
    {
        // The brush is created per call and disposed in finally even if the fill throws.
        System.Drawing.Brush zBrush = new System.Drawing.SolidBrush(zColor.ToColor());

        try
        {
            graphics.FillRectangle(zBrush, x, y, width, height);
        }
        finally
        {
            if (zBrush != null)
            {
                zBrush.Dispose();
            }
        }
    }

    public System.Drawing.Graphics GetGraphics()
    {
        return graphics;
    }

    public static FontMetrics2 Defaults;
}
