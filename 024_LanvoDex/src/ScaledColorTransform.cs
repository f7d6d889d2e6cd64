/// <summary>
/// Copies a color, multiplying its fourth component by ᜂ().ᜀ() via spr᳷.ᜂ.
/// </summary>
internal class ScaledColorTransform : sprṴ {
    public override sprṹ ᜀ(sprṹ color) {
        return new sprṹ(color.ᜁ(), color.ᜃ(), color.ᜆ(), spr᳷.ᜂ(color.ᜄ() * ᜂ().ᜀ()));
    }

    protected override sprṴ ᜀ() { return new ScaledColorTransform(); }
}
