internal partial class StrokeStyle : IPaintable
{
    /// <summary>
    /// The color is kept exactly as given, while the pen settings derive their own color from it
    /// once, at construction.
    /// </summary>
    private readonly ColorBase color;
    private PenSettings style;

    public StrokeStyle(ColorBase color)
    {
        this.color = color;
        // ToColor turns alpha 1.0 into 255, so the pen starts fully opaque.
        this.style = new PenSettings(GraphicsConverter.ToColor(color, 1.00));
    }

    public StrokeStyle(ColorBase color, float width)
    {
        this.color = color;
        this.style = new PenSettings(GraphicsConverter.ToColor(color, 1.00), width);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object Pen()
    {
        return this.style;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Pen(object pen)
    {
        // The explicit cast throws for any object that is not PenSettings. The stored color is not
        // updated, so ColorSpace can stop matching the pen's color.
        this.style = (PenSettings)pen;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorBase ColorSpace()
    {
        return this.color;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float Width()
    {
        // Width reads and writes whichever settings are current, including ones set through
        // Pen(object).
        return this.style.Width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Width(float width)
    {
        this.style.Width = width;
    }

    void IPaintable.Paint(GraphicsContext graphics, float x, float y)
    {
        this.Draw(graphics, x, y);
    }
}
