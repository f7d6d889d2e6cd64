/// <summary>
/// Multiplies the sprេ wrapper's ᜀ value by ᜂ().ᜀ(), then rebuilds keeping A_0.ᜁ().
/// </summary>
internal class HslScaleTransform : spr⃔ {
    public override tw ᜀ(tw A_0) {
        sprេ a = new sprេ(A_0);
        a.ᜁ(a.ᜀ() * ᜂ().ᜀ());
        return new tw(A_0.ᜁ(), a.ᜁ());
    }

    protected override spr⃔ ᜀ() => new HslScaleTransform();
}
