/// <summary>
/// Rebuilds the input with its fourth argument increased by sprợ.ᜂ(255 times ᜂ().ᜀ()).
/// </summary>
internal class ChannelOffsetTransform : spr⃔ {
    public override tw ᜀ(tw A_0) => new tw(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), A_0.ᜄ() + sprợ.ᜂ(255d * ᜂ().ᜀ()));
    protected override spr⃔ ᜀ() => new ChannelOffsetTransform();
}
