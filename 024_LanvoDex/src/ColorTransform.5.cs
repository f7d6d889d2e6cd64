/// <summary>
/// Scales red, green and blue by the source's value and keeps alpha as it was; each channel goes to
/// a unit value, is multiplied, is passed through Clamp with bounds 0.0 and 1.0, and is converted
/// back.
/// </summary>
internal class ColorTransform : ColorFilter
{
    public ColorTransform()
    {
    }

    public ColorTransform(ColorSource A_0)
    {
        SetSource(A_0);
    }

    protected override ColorFilter Create()
    {
        return new ColorTransform();
    }

    public override ColorValue Apply(ColorValue A_0)
    {
        int num = ScaleChannel(A_0.GetRed());
        int num2 = ScaleChannel(A_0.GetGreen());
        int num3 = ScaleChannel(A_0.GetBlue());
        return new ColorValue(A_0.GetAlpha(), num, num2, num3);
    }

    private int ScaleChannel(int A_0)
    {
        double a = ColorMath.ToUnit(A_0);
        // The source value is fetched again for each of the three channels.
        double d = GetSource().GetValue();
        a *= d;
        return ColorMath.FromUnit(ColorMath2.Clamp(a, 0.0, 1.0));
    }
}
