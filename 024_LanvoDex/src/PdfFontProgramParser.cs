/*
 * Defines two color filters and a linear gradient brush that all build colors from gamma or
 * channel math. OpacityFilter keeps green and blue and fills the first channel argument from the
 * context alpha. HueFilter routes the color through GammaColorSpace with that alpha.
 * LinearGradient stores two points and a stop collection and shades from them.
 */
#region class OpacityFilter

class OpacityFilter : ColorFilter
{   
    public override ColorValue Apply(ColorValue color)
    {
        // The incoming color's first channel is dropped; only its color space, green and blue
        // carry over.
        ColorValue ColorNew = new ColorValue(color.ColorSpace,
            ChannelMath.FitMinMax0and1(255 * Context._alpha),
            color.Green, color.Blue);

        return ColorNew;
    }

    protected override ColorFilter Clone()
    {
        return new OpacityFilter();
    }

    public OpacityFilter() { }
}
#endregion

#region class HueFilter
class HueFilter : ColorFilter
{
    public override ColorValue Apply(ColorValue color)
    {
        GammaColorSpace gammaColor = new GammaColorSpace(color);

        gammaColor.SetAlpha(Context._alpha);

        // The color space comes from the input, so only the channel values change.
        return new ColorValue(color.ColorSpace, gammaColor.GetColor());

    }
   
    protected override ColorFilter Clone()
    {
        return new HueFilter();
    }

    public HueFilter() { }
}
#endregion

#region class LinearGradient
class LinearGradient : Brush
{
    private ColorComponent startPoint;

    private ColorComponent endPoint;

    private GradientStops stops;

    public ColorComponent StartPoint
    {
        get { return startPoint; }
        set { startPoint = value; }
    }

    public ColorComponent EndPoint
    {
        get { return endPoint; }
        set { endPoint = value; }
    }

    public GradientStops Stops
    {
        get { return stops; }
        set { stops = value; }
    }

    /// <summary>
    /// The new instance gets the same StartPoint, EndPoint and Stops values, and
    /// CopyPropertiesTo(copy) then handles the remaining brush state.
    /// </summary>
    public override PaintServer Copy()
    {
        LinearGradient copy = new LinearGradient();
        copy.StartPoint = StartPoint;
        copy.EndPoint = EndPoint;
        copy.Stops = Stops;
        CopyPropertiesTo(copy);
        return copy;
    }

    protected override ColorValue Shade(RenderContext context)
    {
        // The stop angle is turned into a fraction of a full turn, so an Angle of 90 gives 0.25.
        GammaColorSpace gammaColor = new GammaColorSpace(Stops.Angle / 360d, StartPoint.Value, EndPoint.Value);
        return gammaColor.GetColor();
    }

    /// <summary>
    /// Both points start at 0 and Stops is never null after construction.
    /// </summary>
    public LinearGradient()
    {
        stops = new GradientStops();
        endPoint = new ColorComponent(0d);
        startPoint = new ColorComponent(0d);
    }
}
#endregion
