/// <summary>
/// Rebuilds a color from its ᜁ component and the result of an sprជ built around it and configured
/// from ᜂ().ᜀ().
/// </summary>
internal class ColorTransform : sprṜ
{
    public override sprṠ ApplyTransform(sprṠ color)
    {
        sprជ converter = new sprជ(color);
        converter.ᜁ(ᜂ().ᜀ());
        return new sprṠ(color.ᜁ(), converter.ᜁ());
    }

    protected override sprṜ CreateClone()
    {
        return new ColorTransform();
    }
}
