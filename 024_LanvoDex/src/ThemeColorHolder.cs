internal partial class ThemeColorHolder : ThemeBase
{
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor PrimaryColor
    {
        get
        {
            return tjr;
        }
        set
        {
            tjr = value;
        }
    }

    /// <summary>
    /// Resolves PrimaryColor through the options into a ThemeItem, then has that item produce the
    /// color from the same options with no pixel filter.
    /// </summary>
    protected override ArgbColor CreateRenderContext(RenderOptions2 options)
    {
        ThemeItem themeItem = options.__n5feceb66ffc86f38d952786c(PrimaryColor);
        return themeItem.__n6b86b273ff34fce19d6b804e(options, (IPixelFilter)null);
    }

    /// <summary>
    /// 传建副本
    /// </summary>
    public override ThemeItem Clone()
    {
        ThemeColorHolder copy = new ThemeColorHolder();
        copy.PrimaryColor = PrimaryColor;
        // Passes the new copy to an inherited step only after PrimaryColor is set, then returns
        // it.
        __n3fdba35f04dc8c462986c992(copy);
        return copy;
    }
}
