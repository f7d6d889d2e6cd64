/// <summary>
/// Holds a fill, an outline and an effect style choice, set once at construction and never changed.
/// Each single-argument constructor passes null for the other two choices.
/// </summary>
internal class RegistryItem {
    private readonly StyleEffectChoice effectStyle;
    private readonly OutlineStyleChoice outlineStyle;
    private readonly FillStyleChoice fillStyle;
    internal RegistryItem(FillStyleChoice fill) : this(fill, (OutlineStyleChoice)null, (StyleEffectChoice)null) {
    }
    internal RegistryItem(OutlineStyleChoice outline) : this((FillStyleChoice)null, outline, (StyleEffectChoice)null) {
    }
    internal RegistryItem(StyleEffectChoice effect) : this((FillStyleChoice)null, (OutlineStyleChoice)null, effect) {
    }
    /// <summary>
    /// No argument is checked, so any of the three may be null.
    /// </summary>
    internal RegistryItem(FillStyleChoice fill, OutlineStyleChoice outline, StyleEffectChoice effect) {
        fillStyle = fill;
        outlineStyle = outline;
        effectStyle = effect;
    }
    /// <summary>
    /// Returns null if the item was built from only an outline or only an effect.
    /// </summary>
    internal FillStyleChoice GetFirst() {
        return fillStyle;
    }
    internal OutlineStyleChoice GetSecond() {
        return outlineStyle;
    }
    internal StyleEffectChoice GetThird() {
        return effectStyle;
    }
}
