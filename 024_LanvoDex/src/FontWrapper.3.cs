/*
 * Wraps another TrueTypeFont held in inner and forwards its naming, style, identifier and cmap
 * queries to it, while glyph lookups are first filtered through FontOptions. A ResourceScope holds
 * glyph names: change callbacks add or remove the name derived from a change's glyph id, and Flush
 * empties it. Each scope change is bracketed by Enter and Exit, with Exit in a finally block.
 */
using LanvoDex.General.Paper.Font.Common;

internal partial class FontWrapper : TrueTypeFont, IFontHandle, IChangeListener, IResource, IFontInfo
{
	public override string DisplayName
	{
		get
		{
			return inner.DisplayName;
		}
	}

	public override string StyleName
	{
		get
		{
			return inner.StyleName;
		}
	}

	public override FontStyle Style
	{
		get
		{
			return inner.Style;
		}
	}

	public override string Name
	{
		get
		{
			return inner.Name;
		}
	}

	public override PdfName Identifier
	{
		get
		{
			return inner.Identifier;
		}
	}

	public override ICMapTable Table
	{
		get
		{
			return inner.Table;
		}
	}

	public FontOptions Options
	{
		get
		{
			return options;
		}
	}

	internal ResourceScope Context
	{
		get
		{
			return scope;
		}
	}

	public virtual IFont ResolvedFont
	{
		get
		{
			// Goes through EnsureLoaded on each read rather than returning inner directly.
			return EnsureLoaded();
		}
	}

	public override Glyph ResolveGlyph(GlyphId glyphId)
	{
		// Ids that Options does not include yield null without consulting the base lookup.
		bool flag = !Options.Includes(glyphId);
		Glyph result;
		if (flag)
		{
			result = null;
		}
		else
		{
			result = base.ResolveGlyph(glyphId);
		}
		return result;
	}

	protected void SetInner(TrueTypeFont font)
	{
		inner = font;
		// Marks the wrapper as loaded along with installing the wrapped font.
		loaded = true;
	}

	public void Flush(object sender)
	{
		try
		{
			scope.Enter();
			scope.Clear();
		}
		finally
		{
			scope.Exit();
		}
	}

	public void ApplyChange(object sender, ChangeArgs args)
	{
		try
		{
			scope.Enter();
			scope.Add(GetGlyphName(args.GlyphId));
		}
		finally
		{
			scope.Exit();
		}
	}

	public void Notify(object sender, ChangeArgs args)
	{
		try
		{
			scope.Enter();
			// Removes the name, while ApplyChange adds it; IChangeListener.OnChanged routes here,
			// so listener events remove.
			scope.Remove(GetGlyphName(args.GlyphId));
		}
		finally
		{
			scope.Exit();
		}
	}

	void IChangeListener.OnChanged(object sender, ChangeArgs args)
	{
		Notify(sender, args);
	}

	internal string GetGlyphName(GlyphId glyphId)
	{
		string result;
		// An index is cast to char and mapped through the wrapped cmap, giving null when the
		// result is not a GlyphName. Any other id kind falls back to the NotDef name.
		if (glyphId is GlyphIndex glyphIndex)
		{
			if (Table.Map((char)glyphIndex.GetIndex()) is GlyphName mapped)
			{
				result = mapped.GetName();
			}
			else
			{
				result = null;
			}
		}
		else if (glyphId is GlyphName glyphName)
		{
			result = glyphName.GetName();
		}
		else
		{
			result = GlyphName.NotDef.GetName();
		}
		return result;
	}
}
