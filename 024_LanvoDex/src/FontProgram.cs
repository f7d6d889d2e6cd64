/// <summary>
/// Holds a font's names, style and subsets, and turns glyph requests into FontInstance objects. A
/// request by index goes straight to LoadFont. A request by name is first resolved to an index
/// through the CharacterCodeMap name table. LoadFont picks a subset through the CMapTable's subset
/// selector, takes the glyph's byte range from the glyph table, and runs an ObjectWriter whose
/// FontObjectWriter handler fills a new FontInstance. MeasureString adds up those glyph widths.
/// PrimaryName and SecondaryName are built from FontName on first read, each under its own lock.
/// </summary>
internal class FontProgram : FontObject, IFont
{
	private string fontName;
	private string baseFontName;
	private string familyName;
	private FontSubset defaultFont;
	private FontSubset[] fontSubsets;
	private LanvoDex.General.Paper.Font.Common.FontStyle style;
	private IDocumentSource document;
	private PdfName primaryName;
	private PdfName secondaryName;
	/// <summary>
	/// Starts empty and is only exposed through PendingRecords.
	/// </summary>
	private System.Collections.ArrayList pendingRecords;
	/// <summary>
	/// Each lazy name has its own lock, so filling one never waits on the other.
	/// </summary>
	private object primaryNameLock;
	private object secondaryNameLock;
	private IFontLoader fontLoader;
	private CMapTable charMap;
	private IGlyphTable glyphTable;
	private IResourceMap resourceMap;

	/// <summary>
	/// The loader, glyph table and code map each get a reference to this instance. Style starts at
	/// the default value until FamilyName is set, and defaultFont and fontSubsets stay null until
	/// assigned.
	/// </summary>
	internal FontProgram(IDocumentSource source)
	{
		primaryNameLock = new object();
		secondaryNameLock = new object();
		fontLoader = new FontLoader(this);
		charMap = new CMapTable();
		glyphTable = new FontTableLoader(this);
		resourceMap = new CharacterCodeMap(this);
		document = source;
		style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		pendingRecords = new System.Collections.ArrayList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CMapTable CharMap()
	{
		return charMap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FontSubset[] FontSubsets()
	{
		return fontSubsets;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void FontSubsets(FontSubset[] value)
	{
		fontSubsets = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FontSubset DefaultFont()
	{
		return defaultFont;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void DefaultFont(FontSubset value)
	{
		defaultFont = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList PendingRecords()
	{
		return pendingRecords;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FontMetrics GetGlyphs()
	{
		return StandardMetrics.Default();
	}

	FontMetrics IFont.Metrics()
	{
		return GetGlyphs();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string BaseFontName()
	{
		return baseFontName;
	}

	string IFont.BaseFontName()
	{
		return BaseFontName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void BaseFontName(string value)
	{
		baseFontName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string FontName()
	{
		return fontName;
	}

	string IFont.FontName()
	{
		return FontName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void FontName(string value)
	{
		fontName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual PdfName PrimaryName()
	{
		// A name that PdfName.AreEqual counts as equal to null is rebuilt from FontName, or from
		// an empty string if FontName is null. After that the cached value is returned, so a later
		// FontName change does not reach it unless PrimaryName is assigned.
		lock (primaryNameLock)
		{
			if (PdfName.AreEqual(primaryName, (string)null))
			{
				primaryName = new PdfName(FontName() ?? string.Empty);
			}
			return primaryName;
		}
	}

	PdfName IFont.PrimaryName()
	{
		return PrimaryName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void PrimaryName(PdfName value)
	{
		primaryName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual PdfName SecondaryName()
	{
		lock (secondaryNameLock)
		{
			if (PdfName.AreEqual(secondaryName, (string)null))
			{
				secondaryName = new PdfName(FontName() ?? string.Empty);
			}
			return secondaryName;
		}
	}

	PdfName IFont.SecondaryName()
	{
		return SecondaryName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void SecondaryName(PdfName value)
	{
		secondaryName = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual string FamilyName()
	{
		return familyName;
	}

	string IFont.FamilyName()
	{
		return FamilyName();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual void FamilyName(string value)
	{
		familyName = value;
		// Only the family name drives Style; setting FontName or BaseFontName leaves the style
		// unchanged.
		style = ParseStyle(familyName);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return style;
	}

	LanvoDex.General.Paper.Font.Common.FontStyle IFont.Style()
	{
		return Style();
	}

	[System.Runtime.CompilerServices.SpecialName]
	IGlyphTable IFont.GlyphTable()
	{
		return glyphTable;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual IFontLoader Document()
	{
		return fontLoader;
	}

	IFontLoader IFont.Loader()
	{
		return Document();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual IResourceMap ResourceMap()
	{
		return resourceMap;
	}

	IResourceMap IFont.ResourceMap()
	{
		return ResourceMap();
	}

	/// <summary>
	/// An index key loads directly and a named key resolves through FindFont, which returns null
	/// for unknown names. Any other GlyphKey type throws FontLoadException.
	/// </summary>
	public virtual FontInstance GetGlyph(GlyphKey key)
	{
		if (key is GlyphIndex glyphIndex)
		{
			return LoadFont(glyphIndex.Value());
		}
		if (key is NamedGlyph namedGlyph)
		{
			return FindFont(namedGlyph.Name());
		}
		throw new FontLoadException(LanvoDex.Actions.PdfNamedAction.DecodeString("\0\0\a\a", 3));
	}

	FontInstance IFont.GetGlyph(GlyphKey key)
	{
		return GetGlyph(key);
	}

	/// <summary>
	/// Maps an index through the GidMap entries. For example, with entries [0,5,9], index 1 becomes
	/// GlyphIndex(5), while index 0 (entry 0) and index 3 (out of range) come back unchanged. A
	/// missing map or a named key is also returned as is.
	/// </summary>
	private GlyphKey ResolveGlyphKey(GlyphKey key)
	{
		if (key is GlyphIndex glyphIndex)
		{
			if (CharMap() != null && CharMap().GidMap() != null && CharMap().GidMap().Entries() != null)
			{
				if (CharMap().GidMap().Entries().Length > glyphIndex.Value())
				{
					int num = CharMap().GidMap().Entries()[glyphIndex.Value()];
					if (num != 0)
					{
						return new GlyphIndex(num);
					}
				}
				return key;
			}
			return key;
		}
		return key;
	}

	public FontInstance FindFont(string name)
	{
		// -1 is the not-found value from IndexOfName and becomes a null result.
		int num = IndexOfName(name);
		if (num != -1)
		{
			return LoadFont(num);
		}
		return null;
	}

	internal int IndexOfName(string name)
	{
		// ResourceMap is virtual, so a subclass may supply another object's map. If it is not a
		// CharacterCodeMap, every name gives -1.
		CharacterCodeMap codeMap = ResourceMap() as CharacterCodeMap;
		if (codeMap != null)
		{
			System.Collections.Hashtable hashtable = codeMap.NameToCode();
			if (hashtable.ContainsKey(name))
			{
				// The stored code is cast to char for the lookup, and the result must be a
				// GlyphIndex or the cast throws.
				GlyphIndex glyphIndex = (GlyphIndex)(ResourceMap().Lookup((char)(int)hashtable[name]));
				return glyphIndex.Value();
			}
		}
		return -1;
	}

	public FontInstance LoadFont(int index)
	{
		double num = 0.0;
		FontSubset subset = DefaultFont();
		// With no subsets, DefaultFont serves every glyph. With subsets, an index the selector
		// does not contain gives null.
		if (fontSubsets != null && fontSubsets.Length != 0)
		{
			if (!CharMap().SubsetSelector().Contains(index))
			{
				return null;
			}
			byte b = CharMap().SubsetSelector().SubsetIndex(index);
			// A selector index past the array keeps DefaultFont; for example, with 3 subsets a
			// selector value of 5 falls back.
			if (b < fontSubsets.Length)
			{
				subset = fontSubsets[b];
			}
		}
		// DefaultFont must be set, or this line and the reader below throw when no subset was
		// chosen.
		num = subset.Descriptor().DefaultWidth;
		charMap.Glyphs().GetRange(index, out var offset, out var length);
		// The reader always comes from DefaultFont's source, even when another subset was picked.
		ObjectWriter writer = new ObjectWriter(DefaultFont().Source.Reader);
		FontInstance instance = new FontInstance();
		FontObjectWriter fontWriter = new FontObjectWriter(writer, this, subset, instance);
		writer.SetHandler(fontWriter);
		// The chosen subset's default width goes into the handler's metrics before Write runs.
		fontWriter.Metrics().SetDefaultWidth(num);
		writer.Write(new GlyphBounds(charMap.Glyphs().Data(), offset, length));
		// instance is reached only through fontWriter, so its contents come from the Write call
		// above.
		return instance;
	}

	GlyphKey[] IFont.GetGlyphs()
	{
		// One GlyphIndex per glyph-table entry, from 0 to Count-1, and an empty array for an empty
		// table. num always equals i.
		GlyphKey[] array = new GlyphKey[charMap.Glyphs().Count()];
		int num = 0;
		for (int i = 0; i < charMap.Glyphs().Count(); i++)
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

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFont.GlyphIdType()
	{
		return GlyphIdType();
	}

	[System.Runtime.CompilerServices.SpecialName]
	IDocumentSource IFont.Document()
	{
		return document;
	}

	public double MeasureString(string text, double fontSize)
	{
		double num = 0.0;
		// Throws if ResourceMap is not a CharacterCodeMap, and a null text throws at the loop.
		System.Collections.Hashtable hashtable = ((CharacterCodeMap)ResourceMap()).NameToGlyph();
		for (int i = 0; i < text.Length; i++)
		{
			// A character may map to several glyph names. Only the first that is in the table and
			// loads a glyph adds its width. A character with no match adds nothing.
			string[] array = EncodingTable.Instance().GetGlyphNames(text[i]);
			for (int j = 0; j < array.Length; j++)
			{
				string key = array[j];
				if (!hashtable.ContainsKey(key))
				{
					continue;
				}
				int index = (int)hashtable[key];
				// GetGlyph is virtual, so a subclass returning null makes the loop try the
				// character's next name.
				FontInstance glyph = GetGlyph(new GlyphIndex(index));
				if (glyph != null)
				{
					num += glyph.Width();
					break;
				}
			}
		}
		// Widths are summed in units per thousand and scaled by size; for example, widths 500 and
		// 250 at size 12 give 750*12/1000 = 9.
		return num * fontSize / 1000.0;
	}

	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string name)
	{
		LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		if (name != null)
		{
			// The match is on a lowercased copy, so case in the family name does not matter.
			string text = name.ToLower();
			if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("\0\0\n\f", 17)) != -1)
			{
				fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
			if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("\0\0\n\f", 17)) != -1)
			{
				fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}
		}
		// If no flag was set, including for a null name, the style becomes Regular.
		if (fontStyle == default(LanvoDex.General.Paper.Font.Common.FontStyle))
		{
			fontStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
		}
		return fontStyle;
	}
}
