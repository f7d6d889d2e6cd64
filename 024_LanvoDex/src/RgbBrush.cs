/// <summary>
/// Brush defined by red, green and blue color components.
/// </summary>
internal class RgbBrush : Brush
{
    private ColorComponent blue;
    private ColorComponent green;
    private ColorComponent red;

    /// <summary>
    /// Constructor.
    /// </summary>
    public RgbBrush()
    {
        blue = new ColorComponent(0d);
        green = new ColorComponent(0d);
        red = new ColorComponent(0d);
    }

    /// <summary>
    /// Red color component.
    /// </summary>
    public ColorComponent Red
    {
        get { return red; }
        set { red = value; }
    }

    /// <summary>
    /// Green color component.
    /// </summary>
    public ColorComponent Green
    {
        get { return green; }
        set { green = value; }
    }

    /// <summary>
    /// Blue color component.
    /// </summary>
    public ColorComponent Blue
    {
        get { return blue; }
        set { blue = value; }
    }

    /// <summary>
    /// Gets the RGB color of the brush.
    /// </summary>
    /// <param name="renderingIntent">The rendering context.</param>
    /// <returns>RGB color.</returns>
    protected override ColorValue ToColor(RenderContext renderingIntent)
    {
        int r = ChannelMath.ᜂ(Red.ᜂ() * 255d);
        int g = ChannelMath.ᜂ(Green.ᜂ() * 255d);
        int b = ChannelMath.ᜂ(Blue.ᜂ() * 255d);
        return new ColorValue(r, g, b);
    }

    /// <summary>
    /// Creates new brush, which is a copy of current instance.
    /// </summary>
    /// <returns>Brush, which is a copy of current instance.</returns>
    public override sprᵺ Clone()
    {
        RgbBrush result = new RgbBrush();
        result.Red = Red;
        result.Green = Green;
        result.Blue = Blue;
        CopyPropertiesTo(result);
        return result;
    }
}
