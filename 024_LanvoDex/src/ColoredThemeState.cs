internal partial class ColoredThemeState : ThemeStateBase {
    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor GetThemeColor() {
        return soa;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetThemeColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor A_0) {
        soa = A_0;
    }
    /// <summary>
    /// Gets a renderer from the context for the current theme color, then has it render with the
    /// same context and no factory; its rectangle is this state's result.
    /// </summary>
    protected override RectangleF2 Render(ThemeRenderContext A_0) {
        ThemeRenderer a = A_0.__n5feceb66ffc86f38d952786c(GetThemeColor());
        return a.__n6b86b273ff34fce19d6b804e(A_0, (IFactory)null);
    }
    /// <summary>
    /// Makes a new state with the same theme color, then passes it to an inherited method before
    /// returning it.
    /// </summary>
    public override ThemeRenderer Clone() {
        ColoredThemeState a = new ColoredThemeState();
        a.SetThemeColor(GetThemeColor());
        __n3fdba35f04dc8c462986c992((ThemeStateBase)a);
        return a;
    }
    public ColoredThemeState() {
    }
}
