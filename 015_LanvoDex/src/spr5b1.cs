/// <summary>
/// Groups a level with an array of theme colors and an array of color items. All three are fixed at
/// construction, and the arrays are stored as passed without copying, so the getters return the
/// caller's own arrays. ColorSchemeSubgroup only adds constructor shapes over the same storage.
/// </summary>
internal class ColorSchemeGroup
{
    private readonly ColorItem[] items;
    private readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] colors;
    private readonly int level;

    /// <summary>
    /// Wraps the single item in a one-element array, so GetItems returns an array of length one.
    /// </summary>
    internal ColorSchemeGroup(int level, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] colors, ColorItem item) : this(level, colors, new ColorItem[] { item })
    {
    }

    internal ColorSchemeGroup(int level, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] colors, ColorItem[] items)
    {
        this.level = level;
        this.colors = colors;
        this.items = items;
    }

    internal int GetLevel()
    {
        return level;
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] GetColors()
    {
        return colors;
    }

    internal ColorItem[] GetItems()
    {
        return items;
    }
}

internal class ColorSchemeSubgroup : ColorSchemeGroup
{
    internal ColorSchemeSubgroup(int level, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color, ColorItem item) : base(level, color, item)
    {
    }

    internal ColorSchemeSubgroup(int level, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] colors, ColorItem[] items) : base(level, colors, items)
    {
    }

    internal ColorSchemeSubgroup(int level, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] colors, ColorItem item) : base(level, colors, item)
    {
    }
}
