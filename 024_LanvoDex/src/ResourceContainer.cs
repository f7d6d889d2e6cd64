/// <summary>
/// Holds four style objects: an effect list, a fill list, a font scheme and a color scheme. Each
/// getter creates an empty instance on first use, and the matching setter can replace it.
/// ResolvePath passes a ColorRequest to the color scheme, and ResolveFont passes one to the fill
/// list.
/// </summary>
internal class ResourceContainer
{
	private EffectStyleList effectStyles;
	
	private FillStyleList fillStyles;
	
	private FontScheme fontScheme;
	
	private ColorScheme colorScheme;
	
	[System.Runtime.CompilerServices.SpecialName]
	public EffectStyleList Fonts()
	{
		// Setting null only means a fresh empty list is created on the next read; it never causes
		// a null return.
		if (effectStyles == null)
		{
			effectStyles = new EffectStyleList();
		}
		return effectStyles;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetFonts(EffectStyleList value)
	{
		effectStyles = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public FillStyleList Images()
	{
		if (fillStyles == null)
		{
			fillStyles = new FillStyleList();
		}
		return fillStyles;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetImages(FillStyleList value)
	{
		fillStyles = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public FontScheme Pages()
	{
		if (fontScheme == null)
		{
			fontScheme = new FontScheme();
		}
		return fontScheme;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetPages(FontScheme value)
	{
		fontScheme = value;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public ColorScheme Paths()
	{
		if (colorScheme == null)
		{
			colorScheme = new ColorScheme();
		}
		return colorScheme;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public void SetPaths(ColorScheme value)
	{
		colorScheme = value;
	}
	
	internal PathResource ResolvePath(ColorRequest request)
	{
		// Going through Paths() ensures the scheme exists before the lookup.
		return Paths().ammh(request);
	}
	
	internal FontResource ResolveFont(ColorRequest request)
	{
		return Images().agqr(request);
	}
}
