/// <summary>
/// Builds a new Brush2 from the input color and the argument value times 255, rounded.
/// </summary>
internal class TintTransform : ColorEffectBase
{
    public override Brush2 Apply(Brush2 color)
    {
        return new Brush2(AngleMath.Round(255d * GetArgument().GetValue()), color);
    }

    protected override ColorEffectBase CreateInstance()
    {
        return new TintTransform();
    }

    public TintTransform()
    {
    }
}
