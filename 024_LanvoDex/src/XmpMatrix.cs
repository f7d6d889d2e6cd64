/// <summary>
/// Changes a colour by turning each red, green and blue channel into a unit value, multiplying it
/// by the context's Scale, passing it through MathsHelper.Truncate with bounds 0 and 1, and turning
/// it back into a byte. Alpha is kept as it was.
/// </summary>
class XmpMatrix : Effect
{
    public XmpMatrix()
    {
    }

    public XmpMatrix(TransformContext context)
    {
        Initialize(context);
    }

    #region Methods

    public override Color Transform(Color color)
    {
        int red = MapInt(color.R);
        int green = MapInt(color.G);
        int blue = MapInt(color.B);
        return new Color(color.A, red, green, blue);
    }

    private int MapInt(int point)
    {
        double dbl = ColorComponent.ToUnit(point);
        dbl *= Context.Scale;
        return ColorComponent.ToByte(MathsHelper.Truncate(dbl, 0d, 1d));
    }

    protected override Effect CreateInstance()
    {
        return new XmpMatrix();
    }

    #endregion
}
