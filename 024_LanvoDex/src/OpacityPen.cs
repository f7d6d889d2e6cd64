/*
 * Pairs a paint with a Pen2 built from the paint's color at full alpha, optionally with a width.
 * Width reads and scale calls pass straight through to that pen.
 */
using System;

internal class OpacityPen : ElementBase
{
    private readonly ILevelState paint;

    private Pen2 pen;

    public OpacityPen(ILevelState paint)
    {
        this.paint = paint;
        // An alpha of 1.0 becomes 255 in ToArgbColor, so the pen starts fully opaque.
        pen = new Pen2(GraphicsConverter.ToArgbColor(paint, 1.0));
    }

    public OpacityPen(ILevelState paint, float width)
    {
        this.paint = paint;
        pen = new Pen2(GraphicsConverter.ToArgbColor(paint, 1.0), width);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object NativePen()
    {
        return pen;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPen(object value)
    {
        // Replacing the pen leaves paint untouched, so GetPaint may no longer match the pen's
        // color. A value that is not a Pen2 throws InvalidCastException.
        pen = (Pen2)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ILevelState GetPaint()
    {
        return paint;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetWidth()
    {
        return pen.yzh();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetScale(float scale)
    {
        pen.yzi(scale);
    }

    public void DrawPath(RenderPath path, float x, float y)
    {
        throw new NotSupportedException();
    }
}
