/// <summary>
/// Scale rebuilds a sprṹ, keeping three values and multiplying ᜄ() by ᜂ().ᜀ() through spr᳸.ᜂ.
/// </summary>
internal class ScaledStyle : sprṴ {
    public override sprṹ
        Scale(sprṹ source) {
        return new sprṹ(source.ᜁ(), source.ᜃ(),
                source.ᜆ(), spr᳸.ᜂ(source.ᜄ() *
                ᜂ().ᜀ()));
    }

    protected override sprṴ CreateInstance() { return new ScaledStyle();
        }

    public ScaledStyle() {
    }
}
