using System.Drawing;
using System.Drawing.Drawing2D;
/// <summary>
/// Pairs an IPaint with a GraphicsPen built from that paint's brush at factor 1d, exposing the pen
/// as an untyped object and its width through that pen.
/// </summary>
class StrokeStyle : IStroke
{
    readonly IPaint source;
    GraphicsPen pen;
    public StrokeStyle(IPaint paint)
    {
        source = paint;
        pen = new GraphicsPen(PaintHelper.GetBrush(paint, 1d));
    }
    public StrokeStyle(IPaint paint, float width)
    {
        source = paint;
        pen = new GraphicsPen(PaintHelper.GetBrush(paint, 1d), width);
    }
    public object Pen
    {
        get
        {
            return pen;
        }
        set
        {
            // Replacing the pen leaves Source unchanged, so Source may no longer match the pen's
            // brush.
            pen = (GraphicsPen)value;
        }
    }
    public IPaint Source
    {
        get
        {
            return source;
        }
    }
    public float Width
    {
        get
        {
            // Width is read from and written to the current pen, so it follows any pen assigned
            // through Pen.
            return pen.GetWidth();
        }
        set
        {
            pen.SetWidth(value);
        }
    }
}
