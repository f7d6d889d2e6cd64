/// <summary>
/// Rebuilds a colour, keeping three components and scaling the third by a factor through
/// MathHelper; Clone returns a fresh instance.
/// </summary>
internal class ComponentScaleTransform : BoxTransform
{
    public override Color Transform(Color color)
    {
        return new Color(color.ᜁ(), color.ᜃ(), MathHelper.ᜂ(color.ᜇ() * ᜂ().ᜀ()), color.ᜄ());
    }
    protected override BoxTransform Clone()
    {
        return new ComponentScaleTransform();
    }
    public ComponentScaleTransform()
    {
    }
}
