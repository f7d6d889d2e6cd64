/// <summary>
/// Holds one font's settings: a font name, a FontProperties value, an ASCII name and a resolved
/// name, each set and read through plain accessors. Theme font tables key these entries and read
/// the resolved name when picking a font.
/// </summary>
internal class FontEntry
{
	private string fontName;
	private FontProperties properties;
	private string asciiName;
	private string resolvedName;

	public string GetFontName()
	{
		return fontName;
	}

	public void SetFontName(string value)
	{
		fontName = value;
	}

	public FontProperties GetProperties()
	{
		return properties;
	}

	public void SetProperties(FontProperties value)
	{
		properties = value;
	}

	public string GetAsciiName()
	{
		return asciiName;
	}

	public void SetAsciiName(string value)
	{
		asciiName = value;
	}

	public string GetResolvedName()
	{
		return resolvedName;
	}

	public void SetResolvedName(string value)
	{
		resolvedName = value;
	}

	/// <summary>
	/// Counts characters after trimming, so a name of only spaces counts as zero. This throws if no
	/// resolved name was ever set.
	/// </summary>
	public int GetResolvedNameLength()
	{
		return resolvedName.Trim().Length;
	}

	public FontEntry()
	{
	}

	/// <summary>
	/// MemberwiseClone gives a new entry whose strings and properties reference are the same as
	/// this one's.
	/// </summary>
	internal FontEntry ShallowCopy()
	{
		return (FontEntry)MemberwiseClone();
	}
}
