internal partial class SubstitutedFont : OutlineFont, ISubstituteFont, IGlyphUsageListener, IUsageTracker, IFontWrapper
{
	/// <summary>
	/// Supplies the names, style, current entry and character map exposed by this font, so
	/// name-to-glyph lookups use that font's map.
	/// </summary>
	private OutlineFont overriddenFont;

	private volatile GlyphFilter filter;

	private volatile GlyphUsage usage;

	private volatile bool isResolved = false;

	[System.Runtime.CompilerServices.SpecialName]
	public override string FontName()
	{
		return this.overriddenFont.FontName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string StyleName()
	{
		return this.overriddenFont.StyleName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return this.overriddenFont.Style();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string DisplayName()
	{
		return this.overriddenFont.DisplayName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override FontEntry CurrentEntry()
	{
		return this.overriddenFont.CurrentEntry();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ICharacterMapping CharacterMap()
	{
		return this.overriddenFont.CharacterMap();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GlyphFilter Filter()
	{
		return this.filter;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal GlyphUsage Usage()
	{
		return this.usage;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual IGlyphFont OverriddenFont()
	{
		return this.ResolveOverriddenFont();
	}

	/// <summary>
	/// Ids rejected by the filter give null, which MeasureText treats as no match, so filtered-out
	/// characters add no width.
	/// </summary>
	public override GlyphOutline ResolveGlyph(GlyphId glyphId)
	{
		if (this.Filter().Contains(glyphId))
		{
			return base.ResolveGlyph(glyphId);
		}
		return null;
	}

	/// <summary>
	/// Sets the override and the resolved flag together.
	/// </summary>
	protected void SetOverriddenFont(OutlineFont font)
	{
		this.overriddenFont = font;
		this.isResolved = true;
	}

	/// <summary>
	/// EndUpdate sits in finally, so each usage update is closed even when Clear, Add or Remove
	/// throws; the two glyph handlers below follow the same bracket.
	/// </summary>
	public void OnCleared(object sender)
	{
		try
		{
			usage.BeginUpdate();
			usage.Clear();
		}
		finally
		{
			usage.EndUpdate();
		}
	}

	/// <summary>
	/// Usage is kept by glyph name, so index ids are first converted through GlyphNameOf.
	/// </summary>
	public void OnGlyphAdded(object sender, GlyphEventArgs e)
	{
		try
		{
			usage.BeginUpdate();
			usage.Add(this.GlyphNameOf(e.Glyph));
		}
		finally
		{
			usage.EndUpdate();
		}
	}

	public void OnGlyphRemoved(object sender, GlyphEventArgs e)
	{
		try
		{
			usage.BeginUpdate();
			usage.Remove(this.GlyphNameOf(e.Glyph));
		}
		finally
		{
			usage.EndUpdate();
		}
	}

	void IGlyphUsageListener.GlyphRemoved(object sender, GlyphEventArgs e)
	{
		this.OnGlyphRemoved(sender, e);
	}

	/// <summary>
	/// An index is read as a character code in the overridden font's map. If that code maps to a
	/// GlyphName, its value is returned; otherwise the result is null. Names pass through
	/// unchanged, and any other id type yields the not-defined glyph name.
	/// </summary>
	internal string GlyphNameOf(GlyphId glyphId)
	{
		GlyphIndex index = glyphId as GlyphIndex;
		if (index != null)
		{
			GlyphName mapped = this.CharacterMap().GlyphFor((char)index.Value()) as GlyphName;
			if (mapped != null)
			{
				return mapped.Value();
			}
			return null;
		}
		GlyphName name = glyphId as GlyphName;
		if (name != null)
		{
			return name.Value();
		}
		return GlyphName.NotDefined.Value();
	}
}
