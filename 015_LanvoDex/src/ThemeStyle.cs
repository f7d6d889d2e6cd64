internal class ThemeStyle : PrintSettings
{
    private static readonly spr᳢ defaultEntries;
    static ThemeStyle()
    {
        ThemeStyle.defaultEntries = new spr᳢();
        ThemeStyle.defaultEntries.ᜀ(1, new ThemeColorEntry(new ThemeColorValue(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1)));
        ThemeStyle.defaultEntries.ᜀ(33, new ThemeColorEntry(new ThemeColorValue(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1)));
        ThemeStyle.defaultEntries.ᜀ(35,
            new ThemeColorEntry(new ThemeColorValue(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, sprẤ.FractionOf(25d))));
        ThemeStyle.defaultEntries.ᜀ(41, new ThemeColorEntry(new ThemeColorValue(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1)));
    }

    public ThemeStyle(ThemeSource source) : base(source)
    {
        this.ᜀ(
            ThemeStyle.defaultEntries.ᜀ(source.ᜇ()));
    }
}
