/*
 * A font proxy that forwards names, style, key and encoding to a FontBase given through SetFont.
 * It filters glyph lookups through its options and reports glyph writes, updates and closing to a
 * SessionHost. Each session call sits between Acquire and Release, with Release in a finally
 * block.
 */
using LanvoDex.General.Paper.Font.Common;

internal partial class FontProxy : FontBase, IFontResource, IGlyphChangedHandler, IGlyphWriter, IClosableResource
{
	/// <summary>
	/// The forwarding properties read this directly, so it must be set by SetFont before any of
	/// them are used.
	/// </summary>
	private FontBase resolvedFont;
	private FontProxyOptions options;
	private SessionHost session;
	private bool fontResolved;

	public override string PostScriptName
	{
		get
		{
			return this.resolvedFont.PostScriptName;
		}
	}

	public override string StyleName
	{
		get
		{
			return this.resolvedFont.StyleName();
		}
	}

	public override FontStyle Style
	{
		get
		{
			return this.resolvedFont.Style();
		}
	}

	public override string FontName
	{
		get
		{
			return this.resolvedFont.FontName();
		}
	}

	public override FontKey RegularFont
	{
		get
		{
			return this.resolvedFont.RegularFont;
		}
	}

	public override EncodingInfo EncodingInfo
	{
		get
		{
			return this.resolvedFont.EncodingInfo;
		}
	}

	/// <summary>
	/// This hides the base Metrics only for callers typed as FontProxy. FontBase's own code, such
	/// as CreateGlyph, still binds to FontBase.Metrics.
	/// </summary>
	public new FontProxyOptions Metrics
	{
		get
		{
			return this.options;
		}
	}

	internal SessionHost Session
	{
		get
		{
			return this.session;
		}
	}

	public new virtual IFont GlyphCollection
	{
		get
		{
			return this.ResolveFont();
		}
	}

	/// <summary>
	/// Glyphs the options exclude return null. Base MeasureText calls this override, so excluded
	/// glyphs add no width.
	/// </summary>
	public override GlyphOutline GetGlyph(IGlyphRef glyph)
	{
		if (this.Metrics.Includes(glyph))
		{
			return base.GetGlyph(glyph);
		}
		return null;
	}

	protected void SetFont(FontBase font)
	{
		this.resolvedFont = font;
		this.fontResolved = true;
	}

	public void Close(object sender)
	{
		try
		{
			// Because Acquire is inside the try, Release runs even when Acquire itself or Close
			// throws.
			this.session.Acquire();
			this.session.Close();
		}
		finally
		{
			this.session.Release();
		}
	}

	public void Write(object sender, GlyphEventArgs e)
	{
		try
		{
			this.session.Acquire();
			this.session.AddGlyph(this.GetGlyphName(e.Glyph));
		}
		finally
		{
			this.session.Release();
		}
	}

	public void Update(object sender, GlyphEventArgs e)
	{
		try
		{
			this.session.Acquire();
			this.session.UpdateGlyph(this.GetGlyphName(e.Glyph));
		}
		finally
		{
			this.session.Release();
		}
	}

	void IGlyphChangedHandler.OnGlyphChanged(object sender, GlyphEventArgs e)
	{
		// Change events are handled exactly like Update.
		this.Update(sender, e);
	}

	internal string GetGlyphName(IGlyphRef glyph)
	{
		GlyphId glyphId = glyph as GlyphId;
		if (glyphId != null)
		{
			// The id is narrowed to a char and mapped through the resolved font's encoding. A
			// non-named result gives null, and other reference types fall through to the NotDef
			// name.
			NamedGlyph mapped = this.EncodingInfo.MapCharacter((char)glyphId.Id) as NamedGlyph;
			if (mapped != null)
			{
				return mapped.Name;
			}
			return null;
		}
		NamedGlyph namedGlyph = glyph as NamedGlyph;
		if (namedGlyph != null)
		{
			return namedGlyph.Name;
		}
		return NamedGlyph.NotDef.Name;
	}
}
