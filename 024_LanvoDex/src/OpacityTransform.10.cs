/// <summary>
/// Replaces a color's alpha with 255 times the effect parameter's value, passed through
/// ColorMath.ToByte, and keeps red, green and blue unchanged.
/// </summary>
internal class OpacityTransform : Effect
{
    public OpacityTransform()
    {
    }

    public override Color Apply(Color color)
    {
        return new Color(color.GetRed(), color.GetGreen(), color.GetBlue(), ColorMath.ToByte(255d * GetParameter().GetValue()));
    }

    protected override Effect CreateNew()
    {
        return new OpacityTransform();
    }
}
