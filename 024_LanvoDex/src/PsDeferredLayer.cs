/// <summary>
/// Holds one BrushRecord content object, built by the constructor that matches the arguments. The
/// choices are a solid brush from a ColorValue3 and a value, a PsBrush from raw data with a matrix,
/// or a FrameElement from bounds and two colors. GetContent and SetContent expose that object
/// untyped.
/// </summary>
internal class PsDeferredLayer : IStrokeWriter
{
    private BrushRecord content;

    private ImageState imageState;

    private readonly ColorValue4 color;

    public PsDeferredLayer(ColorValue4 color, double value)
    {
        // Only ColorValue3 colors are accepted; any other ColorValue4 throws before any field is
        // set.
        if (!(color is ColorValue3))
        {
            throw new System.NotSupportedException();
        }
        this.content = new Brush2(ImageFactory.CreateColor(color, value));
        this.color = color;
    }

    public PsDeferredLayer(ColorValue4 color, double value, FontResource2 font)
    {
        if (!(color is ColorValue3))
        {
            throw new System.NotSupportedException();
        }
        this.content = new Brush2(ImageFactory.CreateColor(color, value));
        this.color = color;
    }

    public PsDeferredLayer(byte[] data, TransformMatrix matrix)
    {
        // The color field is not assigned by this constructor or the next one, so GetColor returns
        // its default there.
        this.content = new PsBrush(data);
        (this.content as PsBrush).SetMatrix(matrix);
    }

    public PsDeferredLayer(System.Drawing.RectangleF bounds, ColorValue startColor, ColorValue endColor)
    {
        this.content = new FrameElement(bounds, startColor, endColor);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object GetContent()
    {
        return this.content;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetContent(object value)
    {
        // A value that is not a BrushRecord throws InvalidCastException here.
        this.content = (BrushRecord)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorValue4 GetColor()
    {
        return this.color;
    }

    public void MoveTo(GraphicsPath2 path, float x, float y)
    {
        // Path drawing is not supported; this always throws.
        throw new System.NotSupportedException();
    }

    public void Dispose()
    {
    }
}
