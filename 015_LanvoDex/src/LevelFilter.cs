/// <summary>
/// Replaces each color's green channel with 255 times the parameter value, keeping alpha, red and
/// blue.
/// </summary>
internal class LevelFilter : Effect
{
    public override Argb Apply(Argb color)
    {
        return new Argb(color.A(), color.R(), AngleMath.ToByte(255d * Parameter().Value()), color.B());
    }

    protected override Effect Clone()
    {
        return new LevelFilter();
    }
}
