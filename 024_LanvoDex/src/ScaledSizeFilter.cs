/// <summary>
/// Builds a copy of the source spr⃖ whose third value is source.ᜆ() multiplied by ᜂ().ᜀ(); the
/// factory returns a fresh instance.
/// </summary>
internal class ScaledSizeFilter : cr {
    public override spr⃖ ᜀ(spr⃖ source) {
        #region Here
        return new spr⃖(
            source.ᜁ(), source.ᜃ(),
            sprỮ.ᜂ(source.ᜆ() * ᜂ().ᜀ()),
            source.ᜄ()
        );
        #endregion
    }
    protected override cr ᜀ() {
        #region Here
        return new ScaledSizeFilter();
        #endregion
    }
}
