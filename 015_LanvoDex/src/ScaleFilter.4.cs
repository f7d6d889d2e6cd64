/// <summary>
/// Multiplies each color's red channel by the parameter value, leaving alpha, green and blue
/// unchanged.
/// </summary>
internal class ScaleFilter : Effect
{
    public override Argb Apply(Argb color)
    {
        return new Argb(color.A(), AngleMath.ToByte(color.R() * Parameter().Value()), color.G(), color.B());
    }

    protected override Effect Clone()
    {
        return new ScaleFilter();
    }
}
