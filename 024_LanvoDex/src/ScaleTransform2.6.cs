/// <summary>
/// Builds an Angle from the colour, scales it by a factor, and returns a colour made of the first
/// component and that angle.
/// </summary>
internal class ScaleTransform2 : BoxTransform
{
    public override Color Transform(Color color)
    {
        Angle angle = new Angle(color);
        angle.ᜁ(angle.ᜀ() * ᜂ().ᜀ());
        return new Color(color.ᜁ(), angle.ᜁ());
    }
    protected override BoxTransform Clone()
    {
        return new ScaleTransform2();
    }
    public ScaleTransform2()
    {
    }
}
