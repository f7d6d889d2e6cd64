internal partial class ScaleTransform : spr⃕
{
    public override Color Transform(Color color)
    {
        sprេ components = new sprេ(color);
        // Multiplies the value read by ᜂ() by the factor from ᜂ().ᜀ(), e.g. 0.4 times 2 gives 0.8.
        components.ᜂ(components.ᜂ() * ᜂ().ᜀ());
        return new Color(color.ᜁ(), components.ᜁ());
    }

    protected override spr⃕ CreateNew()
    {
        return new ScaleTransform();
    }
}
