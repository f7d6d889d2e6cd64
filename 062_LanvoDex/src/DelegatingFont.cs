/*
 * Forwards name, style, face and character-map queries to a wrapped FontBase target. Glyph
 * resolution stays with the inherited base logic, but only for keys in this font's own glyph set.
 * Each render handler brackets one write to a shared GlyphTextWriter in Begin/End: a break, a
 * glyph name, or a glyph name with a line end.
 */
using LanvoDex.General.Paper.Font.Common;

internal partial class DelegatingFont : FontBase, IRenderHandler, ITextLineHandler, ITextHandler, IGlyphNameProvider
{
	public override string DisplayName()
	{
		return target.DisplayName();
	}

	public override string StyleName()
	{
		return target.StyleName();
	}

	public override FontStyle Style()
	{
		return target.Style();
	}

	public override string FontName()
	{
		return target.FontName();
	}

	public override FontFace PrimaryFont()
	{
		return target.PrimaryFont();
	}

	public override CharacterMap CMap()
	{
		return target.CMap();
	}

	public GlyphSet GlyphMetrics()
	{
		return glyphSet;
	}

	internal GlyphTextWriter Writer()
	{
		return writer;
	}

	public virtual IFont Layout()
	{
		return EnsureTarget();
	}

	public override Glyph ResolveGlyph(GlyphKey key)
	{
		// A key missing from the glyph set gives null at once and never reaches the base lookup.
		if (GlyphMetrics().Contains(key))
		{
			return base.ResolveGlyph(key);
		}
		return null;
	}

	protected void SetTarget(FontBase font)
	{
		target = font;
		targetResolved = true;
	}

	public void Render(object sender)
	{
		try
		{
			writer.Begin();
			writer.WriteBreak();
		}
		finally
		{
			// End runs even when the write throws, so every Begin is matched by an End.
			writer.End();
		}
	}

	public void RenderText(object sender, GlyphEventArgs args)
	{
		try
		{
			writer.Begin();
			writer.Write(ExtractName(args.Glyph));
		}
		finally
		{
			writer.End();
		}
	}

	public void RenderTextLine(object sender, GlyphEventArgs args)
	{
		try
		{
			writer.Begin();
			writer.WriteLine(ExtractName(args.Glyph));
		}
		finally
		{
			writer.End();
		}
	}

	void ITextLineHandler.OnTextLine(object sender, GlyphEventArgs args)
	{
		this.RenderTextLine(sender, args);
	}

	internal string ExtractName(GlyphKey key)
	{
		// An id is looked up in CMap(), which here is the target's map; its name is returned only
		// when that lookup gives a name key, otherwise null.
		GlyphIdKey idKey = key as GlyphIdKey;
		if (idKey != null)
		{
			GlyphNameKey mapped = CMap().Lookup((char)idKey.Id()) as GlyphNameKey;
			if (mapped != null)
			{
				return mapped.Name();
			}
			return null;
		}
		GlyphNameKey nameKey = key as GlyphNameKey;
		if (nameKey != null)
		{
			return nameKey.Name();
		}
		// Keys of any other kind give the name of GlyphNameKey.Empty.
		return GlyphNameKey.Empty.Name();
	}
}
