/*
 * Builds glyphs for a CFF-style font by turning id or name keys into glyph indices and running
 * each glyph's charstring bytes through a PostScript reader into a content processor that fills a
 * new Glyph. The constructor ties a layout, an outline provider and a CffCharacterMap to this
 * instance. The metadata setters feed the lazily built font faces and the parsed style. Descriptor
 * must be set before any glyph is created, because its table and subroutines are read without a
 * null check.
 */
using System.Collections;
using System.Threading;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

internal class FontBase : FontObject, IFont
{
	/// <summary>
	/// The primary and secondary faces have separate lock objects, so their first-time creation
	/// does not contend.
	/// </summary>
	private object primaryFontLock;

	private object secondaryFontLock;

	private GlyphLayout layout;

	private GlyphMetricsTable glyphMetrics;

	private OutlineProvider outlines;

	private CharacterMap cmap;

	private FontProgram program;

	private FontStyle style;

	private ArrayList pending;

	/// <summary>
	/// Per-index descriptors; CreateGlyph picks one by each glyph's font-select index.
	/// </summary>
	private PageStateSource[] entries;

	private PageStateSource descriptor;

	private string displayName;

	private string fontName;

	private FontFace primaryFont;

	private FontFace secondaryFont;

	private string styleName;

	internal FontBase(FontProgram source)
	{
		primaryFontLock = new object();
		secondaryFontLock = new object();
		layout = new FontGlyphLayout(this);
		glyphMetrics = new GlyphMetricsTable();
		outlines = new FontOutlineProvider(this);
		cmap = new CffCharacterMap(this);
		program = source;
		style = default(FontStyle);
		pending = new ArrayList();
	}

	internal GlyphMetricsTable GlyphMetrics()
	{
		return glyphMetrics;
	}

	internal PageStateSource[] Entries()
	{
		return entries;
	}

	internal void SetEntries(PageStateSource[] value)
	{
		entries = value;
	}

	public PageStateSource Descriptor()
	{
		return descriptor;
	}

	public void SetDescriptor(PageStateSource value)
	{
		descriptor = value;
	}

	internal ArrayList Pending()
	{
		return pending;
	}

	public FontHandle Handle()
	{
		return FontHandles.Default();
	}

	FontHandle IFont.Handle()
	{
		return this.Handle();
	}

	public virtual string DisplayName()
	{
		return displayName;
	}

	string IFont.DisplayName()
	{
		return this.DisplayName();
	}

	public virtual void SetDisplayName(string value)
	{
		displayName = value;
	}

	public virtual string FontName()
	{
		return fontName;
	}

	string IFont.FontName()
	{
		return this.FontName();
	}

	public virtual void SetFontName(string value)
	{
		fontName = value;
	}

	public virtual FontFace PrimaryFont()
	{
		object obj = null;
		if (primaryFont == null)
		{
			Monitor.Enter(obj = primaryFontLock);
			try
			{
				// Checked again under the lock, so two racing callers create only one FontFace; a
				// null FontName gives an empty face name.
				if (primaryFont == null)
				{
					primaryFont = new FontFace((FontName() != null) ? FontName() : string.Empty);
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}
		return primaryFont;
	}

	public virtual void SetPrimaryFont(FontFace value)
	{
		primaryFont = value;
	}

	public virtual FontFace SecondaryFont()
	{
		object obj = null;
		if (secondaryFont == null)
		{
			Monitor.Enter(obj = secondaryFontLock);
			try
			{
				if (secondaryFont == null)
				{
					secondaryFont = new FontFace((FontName() != null) ? FontName() : string.Empty);
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}
		return secondaryFont;
	}

	FontFace IFont.SecondaryFont()
	{
		return this.SecondaryFont();
	}

	public virtual void SetSecondaryFont(FontFace value)
	{
		secondaryFont = value;
	}

	public virtual string StyleName()
	{
		return styleName;
	}

	public virtual void SetStyleName(string value)
	{
		styleName = value;
		// Style is recomputed only here; until a name is set, Style() returns the default value
		// assigned in the constructor.
		style = ParseStyle(styleName);
	}

	public virtual FontStyle Style()
	{
		return style;
	}

	FontStyle IFont.Style()
	{
		return this.Style();
	}

	OutlineProvider IFont.Outlines()
	{
		return outlines;
	}

	public virtual GlyphLayout Layout()
	{
		return layout;
	}

	GlyphLayout IFont.Layout()
	{
		return this.Layout();
	}

	public virtual CharacterMap CMap()
	{
		return cmap;
	}

	CharacterMap IFont.CMap()
	{
		return this.CMap();
	}

	public virtual Glyph ResolveGlyph(GlyphKey key)
	{
		GlyphIdKey idKey = key as GlyphIdKey;
		if (idKey != null)
		{
			return CreateGlyph(idKey.Id());
		}
		GlyphNameKey nameKey = key as GlyphNameKey;
		if (nameKey != null)
		{
			return GetGlyph(nameKey.Name());
		}
		// Keys that are neither id nor name keys raise FontException; unknown names instead give
		// null from GetGlyph.
		throw new FontException(PdfNamedAction.b("", 1));
	}

	Glyph IFont.ResolveGlyph(GlyphKey key)
	{
		return this.ResolveGlyph(key);
	}

	private GlyphKey RemapGlyphKey(GlyphKey key)
	{
		// Only id keys with a non-zero remap entry change. With Values [0, 5], id 1 becomes id 5,
		// id 0 stays because zero means unmapped, and id 2 stays because it is out of range.
		GlyphIdKey val = key as GlyphIdKey;
		if (val == null)
		{
			return key;
		}
		if (GlyphMetrics() == null)
		{
			return key;
		}
		if (GlyphMetrics().GlyphRemap() == null)
		{
			return key;
		}
		if (GlyphMetrics().GlyphRemap().Values() == null)
		{
			return key;
		}
		if (GlyphMetrics().GlyphRemap().Values().Length <= val.Id())
		{
			return key;
		}
		int num = GlyphMetrics().GlyphRemap().Values()[val.Id()];
		if (num == 0)
		{
			return key;
		}
		return new GlyphIdKey(num);
	}

	public Glyph GetGlyph(string name)
	{
		int num = FindGlyphIndex(name);
		if (num != -1)
		{
			return CreateGlyph(num);
		}
		return null;
	}

	internal int FindGlyphIndex(string name)
	{
		Hashtable hashtable = null;
		// Names resolve only through a CffCharacterMap: the name gives a code, and that code cast
		// to char gives the glyph id key. Any other map, or a missing name, yields -1.
		CffCharacterMap map = CMap() as CffCharacterMap;
		if (map != null)
		{
			hashtable = map.CodesByName();
			if (hashtable.ContainsKey(name))
			{
				return ((GlyphIdKey)CMap().Lookup((char)(int)hashtable[name])).Id();
			}
		}
		return -1;
	}

	public Glyph CreateGlyph(int glyphId)
	{
		byte value = 0;
		double num = 0.0;
		PageStateSource val = Descriptor();
		// Descriptor() is the fallback; when entries exist, the glyph's font-select index chooses
		// one unless the index is past the end of the array.
		if (entries != null && entries.Length != 0)
		{
			value = GlyphMetrics().FontSelect().GetFontIndex(glyphId);
			if (value < entries.Length)
			{
				val = entries[value];
			}
		}
		num = val.Table().Scale;
		int offset;
		int length;
		glyphMetrics.CharStrings().GetRange(glyphId, out offset, out length);
		// Subroutines come from Descriptor() even when an entry was chosen above; the chosen entry
		// supplies only the scale and is passed to the processor.
		PostScriptArrayReader val2 = new PostScriptArrayReader(Descriptor().Sink().Subroutines);
		Glyph val3 = new Glyph();
		PdfContentProcessor val4 = new PdfContentProcessor(val2, this, val, val3);
		// The processor is attached and scaled before LoadObject parses the bytes, so every
		// operator reaches it at the right scale; val3 is returned as the processor left it.
		val2.SetCurrentTarget(val4);
		val4.Matrix().SetScale(num);
		val2.LoadObject(new SegmentedByteBuffer(glyphMetrics.CharStrings().Data(), offset, length));
		return val3;
	}

	GlyphKey[] IFont.GlyphKeys()
	{
		GlyphKey[] array = new GlyphKey[glyphMetrics.CharStrings().Count()];
		int num = 0;
		for (int i = 0; i < glyphMetrics.CharStrings().Count(); i++)
		{
			array[num] = new GlyphIdKey(i);
			num++;
		}
		return array;
	}

	public GlyphIDTypeEnum GlyphIdType()
	{
		return GlyphIDTypeEnum.Int32Index;
	}

	GlyphIDTypeEnum IFont.GlyphIdType()
	{
		return this.GlyphIdType();
	}

	FontProgram IFont.Program()
	{
		return program;
	}

	public double MeasureString(string input, double size)
	{
		double num = 0.0;
		// The cast throws InvalidCastException if CMap() is not a CffCharacterMap.
		Hashtable hashtable = ((CffCharacterMap)CMap()).GlyphIdsByName();
		for (int i = 0; i < input.Length; i++)
		{
			string[] array = GlyphNameList.Instance().GetNames((int)input[i]);
			string[] array2 = array;
			// Every name of the character that is found in the map adds its glyph's width, so a
			// character with two mapped names counts twice.
			foreach (string text in array2)
			{
				if (hashtable.ContainsKey(text))
				{
					int num2 = (int)hashtable[text];
					Glyph val = ResolveGlyph(new GlyphIdKey(num2));
					if (val != null)
					{
						num += val.Width();
					}
				}
			}
		}
		// Widths are in 1000-unit em space: a total of 500 at size 12 gives 500 * 12 / 1000 = 6.
		return num * size / 1000.0;
	}

	private FontStyle ParseStyle(string name)
	{
		string text = null;
		FontStyle val = default(FontStyle);
		if (name != null)
		{
			text = name.ToLower();
			if (text.IndexOf(PdfNamedAction.b("s", 3)) != -1)
			{
				val |= FontStyle.Italic;
			}
			if (text.IndexOf(PdfNamedAction.b("\ufeff", 3)) != -1)
			{
				val |= FontStyle.Bold;
			}
		}
		// Both flags can combine; a null name or no match falls back to Regular.
		if (val == default(FontStyle))
		{
			val = FontStyle.Regular;
		}
		return val;
	}
}
