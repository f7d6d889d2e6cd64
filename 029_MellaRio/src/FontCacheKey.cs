/// <summary>
/// Identifies a font by family name, em size and style and measures text and character widths with
/// it. Both measure methods first use the held TextMetrics if there is one. Otherwise, with metrics
/// caching off, they measure by family, size and style on every call. With caching on, the first
/// call loads metrics for the family and style and stores them, so later calls take the first path.
/// A key can also take its metrics from a previous key.
/// </summary>
internal class FontCacheKey
{
	internal FontCacheKey(string familyName, int emSize, System.Drawing.FontStyle style, bool cacheMetrics, FontCacheKey previous)
	{
		this.familyName = familyName;
		this.emSize = emSize;
		this.style = style;
		this.cacheMetrics = cacheMetrics;
		// Metrics are loaded per family and style only, so they are reused even when the em size
		// differs; a null previous leaves them unset.
		if (previous != null && familyName == previous.familyName && style == previous.style)
		{
			this.nativeFont = previous.nativeFont;
		}
	}

	/// <summary>
	/// With metrics supplied, caching is off but measurement still uses them; passing null makes
	/// every call measure by name.
	/// </summary>
	internal FontCacheKey(string familyName, int emSize, System.Drawing.FontStyle style, TextMetrics nativeFont)
	{
		this.familyName = familyName;
		this.emSize = emSize;
		this.style = style;
		this.cacheMetrics = false;
		this.nativeFont = nativeFont;
	}

	internal bool IsSameAs(FontCacheKey other)
	{
		// Compares only family, size and style, ignoring metrics and the caching flag; other must
		// not be null unless it is this same object.
		return this == other || (other.familyName == this.familyName && other.emSize == this.emSize && other.style == this.style);
	}

	internal bool Matches(string familyName, int emSize, System.Drawing.FontStyle style)
	{
		return style == this.style && emSize == this.emSize && familyName == this.familyName;
	}

	internal bool MatchesStyle(string familyName, System.Drawing.FontStyle style)
	{
		return style == this.style && familyName == this.familyName;
	}

	internal int MeasureText(string text)
	{
		if (this.nativeFont != null)
		{
			return ImageUtil.MeasureStringWidth(text, this.nativeFont, this.emSize);
		}
		if (!this.cacheMetrics)
		{
			return ImageUtil.MeasureString(text, this.familyName, this.emSize, this.style);
		}
		this.nativeFont = ImageUtil.GetFont(this.familyName, this.style);
		return ImageUtil.MeasureStringWidth(text, this.nativeFont, this.emSize);
	}

	internal float MeasureChar(char character)
	{
		if (this.nativeFont != null)
		{
			return ImageUtil.MeasureCharWidth(character, this.nativeFont, this.emSize);
		}
		if (!this.cacheMetrics)
		{
			return ImageUtil.MeasureChar(character, this.familyName, this.emSize, this.style);
		}
		this.nativeFont = ImageUtil.GetFont(this.familyName, this.style);
		return ImageUtil.MeasureCharWidth(character, this.nativeFont, this.emSize);
	}

	internal string FamilyName
	{
		get
		{
			return this.familyName;
		}
	}

	internal int EmSize
	{
		get
		{
			return this.emSize;
		}
	}

	internal System.Drawing.FontStyle Style
	{
		get
		{
			return this.style;
		}
	}

	internal TextMetrics NativeFont
	{
		get
		{
			return this.nativeFont;
		}
	}

	private readonly bool cacheMetrics;

	private readonly string familyName;

	private readonly int emSize;

	private readonly System.Drawing.FontStyle style;

	private TextMetrics nativeFont;
}
