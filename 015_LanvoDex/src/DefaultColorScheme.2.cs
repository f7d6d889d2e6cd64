/// <summary>
/// Picks theme colors for a print style from a table that the static constructor builds once, which
/// every instance shares and looks up by style index. Keys 1 and 33 pair a PercentageOf(75)
/// modifier on Text1 or Dark1 with a Background1 or Light1 transform. Key 41 has no first color and
/// only a Dark1 transform. Each constructor runs the PrintSettings base with the source first, then
/// passes the entry for the source's style index to ApplyEntry. Supporting another style means
/// adding a key here; what Get returns for an unlisted index depends on ThemeColorMap.
/// </summary>
class DefaultColorScheme : PrintSettings
{
    static DefaultColorScheme()
    {
        entries = new ThemeColorMap();
        entries.Add(1, new ThemeColorEntry(
                        new ThemeColorValue(
                                0, 
                                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Text1, 
                                ColorModifiers.PercentageOf(75d), 
                                0d), 
                        new ColorTransform(
                                0, 
                                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Background1, 
                                null), 
                        null));
        entries.Add(33, new ThemeColorEntry(
                        new ThemeColorValue(
                                0, 
                                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, 
                                ColorModifiers.PercentageOf(75d), 
                                0d), 
                        new ColorTransform(
                                0, 
                                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Light1, 
                                null), 
                        null));
        entries.Add(41, 
                new ThemeColorEntry(
                        null, 
                        new ColorTransform(
                                0, 
                                LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor.Dark1, 
                                null), 
                        null));
    }
    
    public DefaultColorScheme(ThemeSource source) : 
            base(source)
    {
        ApplyEntry(entries.Get(source.GetStyleIndex()));
    }
    
    private static readonly ThemeColorMap entries;
}
