internal partial class ThemeColorFill : ItemGroup
{
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor soa;

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor ThemeColor()
    {
        return this.soa;
    }

    public void ThemeColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor value)
    {
        this.soa = value;
    }

    /// <summary>
    /// Resolves the stored theme color to a color scheme and returns that scheme's Accumulate
    /// result, passing the resolver back in with null.
    /// </summary>
    protected override ArgbColor ComputeInitial(IThemeResolver resolver)
    {
        IColorScheme scheme = resolver.ResolveColor(ThemeColor());
        return scheme.Accumulate(resolver, null);
    }

    public override IColorScheme Clone()
    {
        // The clone shares the same theme color and gets this group's items through CopyItemsTo.
        ThemeColorFill fill = new ThemeColorFill();
        fill.ThemeColor(ThemeColor());
        CopyItemsTo(fill);
        return fill;
    }
}
