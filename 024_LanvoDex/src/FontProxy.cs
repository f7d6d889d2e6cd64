/*
 * Forwards font name, style, layout and handle queries to a target font replaced through
 * SetTarget. Each write method runs its context call between rae.ᜁ() and rae.ᜂ(), the latter in
 * finally. NormalizeGlyph turns glyphs into the text that gets written.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Font.Common;

internal partial class FontProxy : sprṁ, sprṣ, tt, sprᢧ, sprᨔ
{
	[SpecialName]
	public override string FamilyName()
	{
		return rab.FamilyName();
	}

	[SpecialName]
	public override string StyleName()
	{
		return rab.StyleName();
	}

	[SpecialName]
	public override FontStyle Style()
	{
		return rab.Style();
	}

	[SpecialName]
	public override string BaseName()
	{
		return rab.BaseName();
	}

	[SpecialName]
	public override LayoutInfo CachedLayout()
	{
		return rab.CachedLayout();
	}

	[SpecialName]
	public override sprṦ Handle()
	{
		return rab.Handle();
	}

	[SpecialName]
	public spr៨ CmapTable()
	{
		return rac;
	}

	[SpecialName]
	internal sprᾦ Context()
	{
		return rae;
	}

	[SpecialName]
	public virtual ts Reader()
	{
		return ᜆ();
	}

	public override sprἛ ResolveGlyph(sprᷞ glyph)
	{
		// Base resolution runs only for glyphs the cmap check accepts; others yield null.
		if (CmapTable().ᜂ(glyph))
		{
			return base.ResolveGlyph(glyph);
		}
		return null;
	}

	protected void SetTarget(sprṁ target)
	{
		rab = target;
		rah = true;
	}

	public void WriteBegin(object sender)
	{
		try
		{
			rae.ᜁ();
			rae.ᜃ();
		}
		finally
		{
			// In finally, so it runs even if the calls above throw.
			rae.ᜂ();
		}
	}

	public void WriteValue(object sender, anm args)
	{
		try
		{
			rae.ᜁ();
			rae.ᜁ(NormalizeGlyph(args.ᜀ));
		}
		finally
		{
			rae.ᜂ();
		}
	}

	public void WriteStyled(object sender, anm args)
	{
		try
		{
			rae.ᜁ();
			rae.ᜂ(NormalizeGlyph(args.ᜀ));
		}
		finally
		{
			rae.ᜂ();
		}
	}

	void tt.ᜀ(object sender, anm args)
	{
		// This interface entry takes the styled path.
		WriteStyled(sender, args);
	}

	internal string NormalizeGlyph(sprᷞ glyph)
	{
		GlyphIndex glyphIndex;
		if (GlyphIndex.ᜀ(glyphIndex = glyph as GlyphIndex, null))
		{
			// The char cast keeps only the low 16 bits, so index 65601 is looked up as 65.
			CharCode mapped = Handle().ᜁ((char)glyphIndex.ᜂ()) as CharCode;
			if (sprᷞ.ᜀ(mapped, null))
			{
				return mapped.ᜂ();
			}
			return null;
		}
		CharCode charCode;
		if (sprᷞ.ᜀ(charCode = glyph as CharCode, null))
		{
			return charCode.ᜂ();
		}
		// Glyphs of neither type fall back to the text of CharCode.kag.
		return CharCode.kag.ᜂ();
	}
}
