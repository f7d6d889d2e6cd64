using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// A font that takes its names, style and encoding from a wrapped font.
/// </summary>
internal partial class WrappedFont : FontBase, IFontMetrics, IFontRenderer, IFontMapping, IFontOwner
{
	public override string FontName()
	{
		return wrapped.FontName();
	}

	public override string StyleName()
	{
		return wrapped.StyleName();
	}

	public override FontStyle Style()
	{
		return wrapped.Style();
	}

	public override string FamilyName()
	{
		return wrapped.FamilyName();
	}

	public override ẚ NameObject()
	{
		return wrapped.NameObject();
	}

	public override CharacterMapBase EncodingMap()
	{
		return wrapped.EncodingMap();
	}

	public Ṁ FontTables()
	{
		return settings;
	}

	internal ThreadGuard Guard()
	{
		return guard;
	}

	/// <summary>
	/// The underlying font.
	/// </summary>
	public virtual IFontInfo Cache()
	{
		return this.ResolveWrapped();
	}

	/// <summary>
	/// Gets a glyph by its key, if the font contains it.
	/// </summary>
	/// <param name="A_0">The glyph key.</param>
	/// <returns>the glyph, null if the font does not contain it</returns>
	public override GlyphMetrics FindGlyph(FontKey A_0)
	{
		if (this.FontTables().ᜂ(A_0))
		{
			return base.FindGlyph(A_0);
		}
		return null;
	}

	protected void Wrap(FontBase A_0)
	{
		wrapped = A_0;
		isWrapped = true;
	}

	public void Flush(object A_0)
	{
		try
		{
			guard.ᜁ();
			guard.ᜃ();
		}
		finally
		{
			guard.ᜂ();
		}
	}

	public void Write(object A_0, RenderContext3 A_1)
	{
		try
		{
			guard.ᜁ();
			guard.ᜁ(this.GlyphNameOf(A_1.ᜀ));
		}
		finally
		{
			guard.ᜂ();
		}
	}

	public void Emit(object A_0, RenderContext3 A_1)
	{
		try
		{
			guard.ᜁ();
			guard.ᜂ(this.GlyphNameOf(A_1.ᜀ));
		}
		finally
		{
			guard.ᜂ();
		}
	}

	void IFontRenderer.ᜀ(object A_0, RenderContext3 A_1)
	{
		this.Emit(A_0, A_1);
	}

	internal string GlyphNameOf(FontKey A_0)
	{
		if (A_0 is GlyphIndex glyphIndex)
		{
			GlyphName mapped = this.EncodingMap().ᜁ((char)glyphIndex.ᜂ()) as GlyphName;
			if (mapped != null)
			{
				return mapped.ᜂ();
			}
			return null;
		}
		if (A_0 is GlyphName glyphName)
		{
			return glyphName.ᜂ();
		}
		return GlyphName.gaz.ᜂ();
	}
}
