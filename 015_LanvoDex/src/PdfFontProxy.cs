/*
 * Wraps a CharStringFont set through Attach and forwards name, style, key and encoding queries to
 * it. Glyph lookups succeed only for handles that the proxy's ProgramSource contains. Save and the
 * draw handlers record glyph usage in a MetricsRecorder, and each call holds the recorder's lock.
 */
using System;
using LanvoDex.General.Paper.Font.Common;

internal partial class PdfFontProxy : CharStringFont, ISaveHandler, IGlyphHandler, IDrawHandler, IFontProxy
{
	public override string FamilyName()
	{
		return target.FamilyName();
	}

	public override string FontName()
	{
		return target.FontName();
	}

	public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return target.Style();
	}

	public override string StyleName()
	{
		return target.StyleName();
	}

	public override FontKey GetOrCreateEntry()
	{
		return target.GetOrCreateEntry();
	}

	public override FontEncodingBase Encoding()
	{
		return target.Encoding();
	}

	/// <summary>
	/// Hides rather than overrides the base Program, so base methods such as CreateCharacter still
	/// use the base class's own program.
	/// </summary>
	public ProgramSource Program()
	{
		return programSource;
	}

	internal MetricsRecorder Metrics()
	{
		return metrics;
	}

	/// <summary>
	/// This also hides the base method, so IFont.ResolvedFont on the base still returns the base
	/// resolver.
	/// </summary>
	public virtual IFont ResolvedFont()
	{
		return ResolveTarget();
	}

	public override FontCharacter ResolveOperand2(GlyphHandle glyph)
	{
		if (Program().Contains(glyph))
		{
			return base.ResolveOperand2(glyph);
		}
		return null;
	}

	protected void Attach(CharStringFont font)
	{
		target = font;
		targetResolved = true;
	}

	public void Save(object sender)
	{
		try
		{
			metrics.Lock();
			metrics.Commit();
		}
		finally
		{
			metrics.Unlock();
		}
	}

	public void Draw(object sender, GlyphEventArgs e)
	{
		try
		{
			metrics.Lock();
			metrics.MarkUsed(ResolveName(e.Glyph));
		}
		finally
		{
			metrics.Unlock();
		}
	}

	public void Draw2(object sender, GlyphEventArgs e)
	{
		try
		{
			metrics.Lock();
			metrics.MarkUsedAlternate(ResolveName(e.Glyph));
		}
		finally
		{
			metrics.Unlock();
		}
	}
	void IGlyphHandler.HandleGlyph(object sender, GlyphEventArgs e)
	{
		this.Draw2(sender, e);
	}

	/// <summary>
	/// An index is treated as a character code in the target's encoding and gives null unless it
	/// maps to a named glyph. Handles of other types give the NotDef name.
	/// </summary>
	internal string ResolveName(GlyphHandle glyph)
	{
		GlyphIndex index = glyph as GlyphIndex;
		if (index != null)
		{
			GlyphReference mapped = Encoding().GetGlyph((char)index.Index()) as GlyphReference;
			if (mapped != null)
			{
				return mapped.Name();
			}
			return null;
		}
		GlyphReference reference = glyph as GlyphReference;
		if (reference != null)
		{
			return reference.Name();
		}
		return GlyphReference.NotDef.Name();
	}
}
