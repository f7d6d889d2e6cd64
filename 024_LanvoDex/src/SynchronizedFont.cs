internal partial class SynchronizedFont : FontProgram, IFontHolder, IFontEventSink, IDocumentResource, IFontContainer
{
	/// <summary>
	/// The attached program that name, style and resource-map reads are forwarded to. It is set
	/// only by Attach. SecondaryName is not forwarded and still uses this instance's own fields.
	/// </summary>
	private FontProgram font;
	private IFontHandle handle;
	private FontUsageTracker usageTracker;
	private bool fontAttached;

	[System.Runtime.CompilerServices.SpecialName]
	public override string BaseFontName()
	{
		return font.BaseFontName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string FamilyName()
	{
		return font.FamilyName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return font.Style();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string FontName()
	{
		return font.FontName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override PdfName PrimaryName()
	{
		return font.PrimaryName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override IResourceMap ResourceMap()
	{
		return font.ResourceMap();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IFontHandle Handle()
	{
		return handle;
	}

	IFontHandle IFontHolder.Handle()
	{
		return Handle();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontUsageTracker UsageTracker()
	{
		return usageTracker;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual IFont Font()
	{
		return EnsureFont();
	}

	IFont IFontHolder.Font()
	{
		return Font();
	}

	public override FontInstance GetGlyph(GlyphKey key)
	{
		// Only keys the handle contains are loaded. The base lookup then uses this instance's
		// glyph data with the attached font's resource map.
		if (Handle().Contains(key))
		{
			return base.GetGlyph(key);
		}
		return null;
	}

	protected void Attach(FontProgram value)
	{
		font = value;
		fontAttached = true;
	}

	public void Refresh(object sender)
	{
		try
		{
			// BeginUpdate and Clear sit inside the try, so EndUpdate runs even when Clear throws.
			usageTracker.BeginUpdate();
			usageTracker.Clear();
		}
		finally
		{
			usageTracker.EndUpdate();
		}
	}

	public void Refresh(object sender, FontEventArgs args)
	{
		try
		{
			usageTracker.BeginUpdate();
			// Records the glyph name for the event's key, which may be null for an unmapped index.
			usageTracker.Add(GetGlyphName(args.Key));
		}
		finally
		{
			usageTracker.EndUpdate();
		}
	}

	public void Update(object sender, FontEventArgs args)
	{
		try
		{
			usageTracker.BeginUpdate();
			usageTracker.Update(GetGlyphName(args.Key));
		}
		finally
		{
			usageTracker.EndUpdate();
		}
	}

	void IFontEventSink.OnFontChanged(object sender, FontEventArgs args)
	{
		// Font-change events go to Update, not to either Refresh overload.
		Update(sender, args);
	}

	internal string GetGlyphName(GlyphKey key)
	{
		if (key is GlyphIndex glyphIndex)
		{
			// The index is looked up as a char code, and the result is null when the map gives
			// back something other than a NamedGlyph.
			if (ResourceMap().Lookup((char)glyphIndex.Value()) is NamedGlyph namedGlyph)
			{
				return namedGlyph.Name();
			}
		}
		else
		{
			if (!(key is NamedGlyph namedGlyph2))
			{
				// Key types other than index or name get the not-defined glyph's name instead of
				// null.
				return NamedGlyph.NotDefined.Name();
			}
			return namedGlyph2.Name();
		}
		return null;
	}
}
