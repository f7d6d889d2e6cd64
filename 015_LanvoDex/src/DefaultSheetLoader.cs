/// <summary>
/// Print settings whose constructor applies the colors that a static map holds for the source's
/// theme key.
/// </summary>
internal class DefaultSheetLoader : PrintSettings
{
	private static readonly ThemeColorMap colorMap;

	static DefaultSheetLoader()
	{
		colorMap = new ThemeColorMap();
		colorMap.Register(1, new ThemeColorEntry(null, null, null));
	}

	public DefaultSheetLoader(ThemeSource source)
		: base(source)
	{
		ApplyColors(colorMap.Lookup(source.GetThemeKey()));
	}
}
