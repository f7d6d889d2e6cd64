internal partial class ThemeColorValue : spr2336 {
    public ThemeColorValue() {
    }
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor Color {
        get {
            return this.tkd;
        }
        set {
            this.tkd = value;
        }
    }
    /// <summary>
    /// Resolves the stored theme colour through the context into an spr5246, then evaluates that
    /// with the same context and a null second argument to get the Amount.
    /// </summary>
    protected override Amount Apply(spr114 context) {
        spr5246 obj = context.__n5feceb66ffc86f38d952786c(this.Color);
        return obj.__n6b86b273ff34fce19d6b804e(context, (spr2469)null);
    }
    /// <summary>
    /// Copies Color onto a new instance, then hands the clone to the inherited
    /// __n3fdba35f04dc8c462986c992 before returning it.
    /// </summary>
    public override spr5246 Clone() {
        ThemeColorValue clone = new ThemeColorValue();
        clone.Color = this.Color;
        this.__n3fdba35f04dc8c462986c992(clone);
        return clone;
    }
}
