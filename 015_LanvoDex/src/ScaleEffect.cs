/// <summary>
/// Converts the color to spr᤻, passes this.ᜂ().ᜀ() to converted.ᜀ, and rebuilds a sprẜ that keeps
/// color.ᜁ().
/// </summary>
internal class ScaleEffect : ColorEffect
{
    public override sprẜ Transform(sprẜ color)
    {
        spr᤻ converted = new spr᤻(color);
        converted.ᜀ(this.ᜂ().ᜀ());
        return new sprẜ(color.ᜁ(), converted.ᜁ());
    }

    protected override ColorEffect Create()
    {
        return new ScaleEffect();
    }
}
