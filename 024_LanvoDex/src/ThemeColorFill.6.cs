internal class ThemeColorFill : FillElement
{
    /// <summary>
    /// Null until set; Render passes it to ResolveThemeColor as it stands.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor themeColor;

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor ThemeColor()
    {
        return this.themeColor;
    }
    public void ThemeColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor value)
    {
        this.themeColor = value;
    }
    /// <summary>
    /// The color is resolved only at render time, so the result follows whatever theme the given
    /// context resolves.
    /// </summary>
    protected override ArgbColor Render(RenderContext context)
    {
        Fill _color = context.ResolveThemeColor(ThemeColor());
        // The resolved fill is asked for its color with the same context and no render target.
        return _color.GetColor(context, (RenderTarget)null);
    }
    public override Fill Clone()
    {
        ThemeColorFill _item = new ThemeColorFill();
        _item.ThemeColor(this.ThemeColor());
        this.CopyTo(_item);
        return _item;
    }
}
