internal partial class CompactFont : FontResource, IFont {

	/// <summary>
	/// Each helper that takes this instance (cache, loader, char map) is bound to this font. The
	/// style starts at its default value until SetStyleName parses a real one, and the record list
	/// starts empty.
	/// </summary>
	internal CompactFont(IFontOwner owner)
	{
		nameObjectLock = new object();
		alternateNameObjectLock = new object();
		fontCache = new FontCache(this);
		fontProgram = new FontProgram();
		fontLoader = new FontLoader(this);
		charMapTable = new CharMapTable(this);
		fontOwner = owner;
		fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		records = new System.Collections.ArrayList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontProgram FontProgram() { return fontProgram; }

	[System.Runtime.CompilerServices.SpecialName]
	internal SubFont[] Glyphs() { return glyphs; }

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetGlyphs(SubFont[] value) { glyphs = value; }

	[System.Runtime.CompilerServices.SpecialName]
	public SubFont DefaultGlyph() { return defaultGlyph; }

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDefaultGlyph(SubFont value) { defaultGlyph = value; }

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList Records() { return records; }

	[System.Runtime.CompilerServices.SpecialName]
	public FontEncoding Encoding() { return Encodings.GetDefault(); }

	FontEncoding IFont.Encoding() { return this.Encoding(); }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string FontName() { return fontName; }

	string IFont.FontName() { return this.FontName(); }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetFontName(string value) { fontName = value; }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string DisplayName() { return displayName; }

	string IFont.DisplayName() { return this.DisplayName(); }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetDisplayName(string value) { displayName = value; }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual PdfName NameObject()
	{
		// The PdfName is built lazily with double-checked locking. The outer test skips the lock
		// once a value exists, and the inner test stops two racing threads from each building one.
		// A null DisplayName falls back to string.Empty.
		if (PdfName.AreEqual(nameObject, null))
		{
			lock(nameObjectLock)
			{
				if (PdfName.AreEqual(nameObject, null))
				{
					nameObject = new PdfName(DisplayName() != null ? DisplayName() : string.Empty);
				}
			}
		}
		return nameObject;
	}

	/// <summary>
	/// Setting null here makes the next NameObject call build a fresh name from DisplayName.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetNameObject(PdfName value) { nameObject = value; }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual PdfName AlternateNameObject()
	{
		// This goes through the virtual DisplayName. WrappedFont does not override this method, so
		// for a wrapper the alternate name comes from the inner font's display name.
		if (PdfName.AreEqual(alternateNameObject, null))
		{
			lock (alternateNameObjectLock)
			{
				if (PdfName.AreEqual(alternateNameObject, null))
				{
					alternateNameObject = new PdfName(DisplayName() != null ? DisplayName() : string.Empty);
				}
			}
		}
		return alternateNameObject;
	}

	PdfName IFont.AlternateNameObject() { return this.AlternateNameObject(); }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetAlternateNameObject(PdfName value) { alternateNameObject = value; }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string StyleName() { return styleName; }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SetStyleName(string value)
	{
		// Every assignment re-parses the string, so Style always matches the last StyleName that
		// was set.
		styleName = value;
		fontStyle = ParseStyle(styleName);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style() { return fontStyle; }

	LanvoDex.General.Paper.Font.Common.FontStyle IFont.Style() { return this.Style(); }

	[System.Runtime.CompilerServices.SpecialName]
	IFontLoader IFont.Loader() { return fontLoader; }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual IFontCache Cache() { return fontCache; }

	IFontCache IFont.Cache() { return this.Cache(); }

	[System.Runtime.CompilerServices.SpecialName]
	public virtual ICharMap CharMap() { return charMapTable; }

	ICharMap IFont.CharMap() { return this.CharMap(); }

	public virtual GlyphOutline ToGlyph(GlyphKey key)
	{ 
		// Dispatch depends on the runtime key type. A GlyphIndex goes straight to CreateGlyph, a
		// GlyphName is resolved through the char map, and any other kind throws FontException.
		GlyphIndex index = key as GlyphIndex;
		if (GlyphIndex.NotEquals(index, null))
		{
			return CreateGlyph(index.Value()); 
		}
		GlyphName name = key as GlyphName;
		if (GlyphKey.NotEquals(name, null))
		{
			return GetGlyphByName(name.Value()); 
		}
		throw new FontException(LanvoDex.Actions.PdfNamedAction.b("ÞÜťİƢ ƴǎǊÍǗǔËǯȣ6×\u0603\u0602ݕݻߑޠߗ", 0));
	}

	GlyphOutline IFont.ToGlyph(GlyphKey key) { return this.ToGlyph(key); }

	public GlyphOutline GetGlyphByName(string name)
	{
		int index;
		// IndexOfName signals "not found" with -1. For an unknown name this returns null rather
		// than throwing.
		if ((index = IndexOfName(name)) != -1)
		{
			return CreateGlyph(index);
		}
		return null;
	}

	internal int IndexOfName(string name)
	{
		// Name lookup only works when the virtual CharMap is a CharMapTable; any other map yields
		// -1. Otherwise the name maps to a code, the code is narrowed to char, and the hard cast
		// requires Lookup to return a GlyphIndex.
		CharMapTable table = CharMap() as CharMapTable;
		if (table == null)
		{
			return -1;
		}
		System.Collections.Hashtable codes = table.CodesByName();
		if (!codes.ContainsKey(name))
		{
			return -1;
		}
		return ((GlyphIndex)CharMap().Lookup((char)(int)codes[name])).Value();
	}

	public GlyphOutline CreateGlyph(int glyphId)
	{
		// The sub-font starts as DefaultGlyph. When a glyphs array is present, FdSelect maps the
		// glyph id to an entry; an out-of-range index keeps the default. For example, with two
		// sub-fonts and an FD index of 3, the default is used.
		SubFont subFont = DefaultGlyph();
		if (glyphs != null && glyphs.Length != 0)
		{
			byte fdIndex = FontProgram().FdSelect().GetFdIndex(glyphId);
			if (fdIndex < glyphs.Length)
			{
				subFont = glyphs[fdIndex];
			}
		}
		// The chosen sub-font's nominal width seeds the graphics state before the charstring runs.
		// The transform matrix, however, always comes from the default glyph's top dict.
		double width = subFont.PrivateDict().NominalWidth;
		int offset;
		int length;
		// GetRange finds this glyph's slice of the shared charstring data. CharStringData wraps
		// only that offset and length.
		fontProgram.CharStrings().GetRange(glyphId, out offset, out length);
		GlyphPath path = new GlyphPath(DefaultGlyph().TopDict().Matrix);
		GlyphOutline outline = new GlyphOutline();
		// The path and the renderer refer to each other. SetRenderer must run before Run, because
		// Run drives the renderer that fills the outline.
		PageContentRenderer renderer = new PageContentRenderer(path, this, subFont, outline);
		path.SetRenderer(renderer);
		renderer.GraphicsState().SetWidth(width);
		path.Run(new CharStringData(fontProgram.CharStrings().GetData(), offset, length));
		return outline;
	}

	GlyphKey[] IFont.GetGlyphKeys()
	{
		// There is one GlyphIndex key per charstring, numbered from zero. For example, three
		// charstrings give keys 0, 1 and 2.
		GlyphKey[] array = new GlyphKey[fontProgram.CharStrings().Count()];
		int num = 0;
		for (int i = 0; i < fontProgram.CharStrings().Count(); i++)
		{
			array[num] = new GlyphIndex(i);
			num++;
		}
		return array;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType()
	{
		return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
	}

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFont.GlyphIdType() { return this.GlyphIdType(); }

	[System.Runtime.CompilerServices.SpecialName]
	IFontOwner IFont.Owner() { return fontOwner; }

	public double MeasureString(string text, double size)
	{
		double num = 0.0;
		// Each character is expanded to every glyph-list name. Every name present in GlyphsByName
		// adds its outline width, so a character with two matching names counts twice. Widths are
		// in thousandths of the size: 750 units at size 12 gives 9.0.
		System.Collections.Hashtable hashtable = ((CharMapTable)CharMap()).GlyphsByName();
		for (int i = 0; i < text.Length; i++)
		{
			string[] array = GlyphList.Instance().NamesFor((int)text[i]);
			foreach (string key in array)
			{
				if (!hashtable.ContainsKey(key))
				{
					continue;
				}
				int num2 = (int)hashtable[key];
				GlyphOutline val = ToGlyph(new GlyphIndex(num2));
				if (val != null)
				{
					num += val.Width();
				}
			}
		}
		return num * size / 1000.0;
	}

	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string styleName)
	{
		// The style name is lowercased and tested for two substring markers from PdfNamedAction.b.
		// Each marker found ORs in Italic or Bold.
		LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = 0;
		if (styleName != null)
		{
			string text = styleName.ToLower();
			string text2 = LanvoDex.Actions.PdfNamedAction.b("ÞÜťİƢ ÓưƨƦƵơȵ", 19);
			string text3 = LanvoDex.Actions.PdfNamedAction.b("", 19);
			if (text.IndexOf(text2) != -1)
			{
				fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
			if (text.IndexOf(text3) != -1)
			{
				fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}
		}
		// Regular is returned only when no flag was set, which includes a null style name.
		if (fontStyle != 0)
		{
			return fontStyle;
		}
		return LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
	}
}
internal partial class WrappedFont : CompactFont, IGlyphSink, IBoundedGlyphSink, IGlyphDrawer, IWrappedFont {

	/// <summary>
	/// The wrapper forwards names, style and char map to inner. Base methods that call these
	/// virtually, such as IndexOfName and AlternateNameObject, therefore see the inner font's
	/// values.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public override string FontName() { return inner.FontName(); }

	[System.Runtime.CompilerServices.SpecialName]
	public override string StyleName() { return inner.StyleName(); }

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Font.Common.FontStyle Style() { return inner.Style(); }

	[System.Runtime.CompilerServices.SpecialName]
	public override string DisplayName() { return inner.DisplayName(); }

	[System.Runtime.CompilerServices.SpecialName]
	public override PdfName NameObject() { return inner.NameObject(); }

	[System.Runtime.CompilerServices.SpecialName]
	public override ICharMap CharMap() { return inner.CharMap(); }

	/// <summary>
	/// This hides rather than overrides the base FontProgram. Code compiled in CompactFont, such as
	/// CreateGlyph, still binds to the base method and the fontProgram field.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public GlyphSubset FontProgram() { return subset; }

	[System.Runtime.CompilerServices.SpecialName]
	internal FontHeader Header() { return header; }

	/// <summary>
	/// This hides the base virtual Cache because the return type differs. The explicit IFont.Cache
	/// in the base still calls the base method and returns fontCache.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public virtual IFont Cache() { return GetInner(); }

	public override GlyphOutline ToGlyph(GlyphKey key)
	{
		// Keys the subset does not contain yield null. Only contained keys reach the base
		// dispatch.
		if (FontProgram().Contains(key))
		{
			return base.ToGlyph(key);
		}
		return null;
	}

	protected void SetInner(CompactFont font)
	{
		// The forwarding overrides above dereference inner, so this must be called before any of
		// them are used.
		inner = font;
		innerLoaded = true;
	}

	public void Begin(object sender)
	{
		// The header is cleared between Acquire and Release. Release sits in finally so the header
		// is released even if Clear throws.
		try
		{
			Header().Acquire();
			Header().Clear();
		}
		finally
		{
			Header().Release();
		}
	}

	public void Draw(object sender, GlyphDrawArgs args)
	{
		try
		{
			// The glyph name is resolved first and then added to the header while it is acquired.
			// DrawBounded below follows the same pattern but calls AddBoundedGlyph.
			Header().Acquire();
			Header().AddGlyph(ToGlyphName(args.Glyph));
		}
		finally
		{
			Header().Release();
		}
	}

	public void DrawBounded(object sender, GlyphDrawArgs args)
	{
		try
		{
			Header().Acquire();
			Header().AddBoundedGlyph(ToGlyphName(args.Glyph));
		}
		finally
		{
			Header().Release();
		}
	}

	/// <summary>
	/// The bounded-sink callback routes to DrawBounded.
	/// </summary>
	void IBoundedGlyphSink.OnGlyph(object sender, GlyphDrawArgs args) { this.DrawBounded(sender, args); }

	internal string ToGlyphName(GlyphKey key)
	{
		GlyphIndex index = key as GlyphIndex;
		if (GlyphIndex.NotEquals(index, null))
		{
			// The index value is narrowed to char and looked up in the (inner) char map; for
			// example, index 65 looks up 'A'. If the result is not a GlyphName, this returns null
			// instead of the not-defined name.
			GlyphName mapped = CharMap().Lookup((char)index.Value()) as GlyphName;
			if (GlyphKey.NotEquals(mapped, null))
			{
				return mapped.Value();
			}
			return null;
		}
		GlyphName name = key as GlyphName;
		if (GlyphKey.NotEquals(name, null))
		{
			return name.Value();
		}
		// Key kinds that are neither an index nor a name map to GlyphName.NotDefined.
		return GlyphName.NotDefined.Value();
	}
}
internal class ChannelScaleFilter : ColorTransformBase {
	public override ColorSample Transform(ColorSample color)
	{
		// Only Channel1 changes: it is multiplied by the parameter value and converted back
		// through MathUtil.ToByte. For example, 200 with a parameter of 0.5 gives 100. The other
		// three channels pass through unchanged.
		return new ColorSample(color.Channel0(), MathUtil.ToByte(color.Channel1() * Parameter().Value()), color.Channel2(), color.Channel3());
	}

	protected override ColorTransformBase Clone()
	{
		return new ChannelScaleFilter();
	}
}
internal class AlphaFilter : ColorTransformBase
{
	public override ColorSample Transform(ColorSample color)
	{
		// Channel2 is replaced, not scaled, by 255 times the parameter value, so a parameter of
		// 0.4 gives 102 whatever the input. The other channels are kept.
		return new ColorSample(color.Channel0(), color.Channel1(), MathUtil.ToByte(255.0 * Parameter().Value()), color.Channel3());
	}

	protected override ColorTransformBase Clone()
	{
		return new AlphaFilter();
	}
}
