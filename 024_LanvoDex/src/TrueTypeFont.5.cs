/*
 * Holds the name, style, encoding, metrics and cmap state of a font and builds glyphs by running
 * CFF charstrings. The constructor gives each helper a reference to this font. It also creates
 * separate lock objects for the lazily built identifier and PostScript name. A lookup by name
 * resolves a char code through the cmap to an index, and GetGlyph turns that index into a rendered
 * Glyph. MeasureString sums advance widths and scales them by font size over 1000.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

internal partial class TrueTypeFont : FontBase, IFont
{
	internal TrueTypeFont(FontFile file)
	{
		identifierLock = new object();
		postScriptNameLock = new object();
		encoding = new TtfEncoding(this);
		data = new CffData();
		metrics = new TtfMetrics(this);
		cmap = new TtfCMap(this);
		source = file;
		style = default(FontStyle);
		entries = new ArrayList();
	}

	internal CffData Data
	{
		get
		{
			return data;
		}
	}

	internal FontDict[] FontDicts
	{
		get
		{
			return fontDicts;
		}
		set
		{
			fontDicts = value;
		}
	}

	public FontDict FontDict
	{
		get
		{
			return fontDict;
		}
		set
		{
			fontDict = value;
		}
	}

	internal ArrayList Entries
	{
		get
		{
			return entries;
		}
	}

	public FontKind FontType
	{
		get
		{
			return FontKinds.GetTrueType();
		}
	}

	FontKind IFont.GetFontType()
	{
		return FontType;
	}

	public virtual string DisplayName
	{
		get
		{
			return displayName;
		}
		set
		{
			displayName = value;
		}
	}

	string IFont.GetDisplayName()
	{
		return DisplayName;
	}

	public virtual string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	string IFont.GetName()
	{
		return Name;
	}

	public virtual PdfName Identifier
	{
		get
		{
			// Double-checked lazy creation builds the name from Name, or an empty name, at most
			// once. Later Name changes do not refresh it, and assigning null makes the next read
			// rebuild it.
			if (identifier == (string)null)
			{
				lock (identifierLock)
				{
					if (identifier == (string)null)
					{
						identifier = new PdfName(Name ?? string.Empty);
					}
				}
			}
			return identifier;
		}
		set
		{
			identifier = value;
		}
	}

	public virtual PdfName PostScriptName
	{
		get
		{
			if (postScriptName == (string)null)
			{
				lock (postScriptNameLock)
				{
					if (postScriptName == (string)null)
					{
						postScriptName = new PdfName(Name ?? string.Empty);
					}
				}
			}
			return postScriptName;
		}
		set
		{
			postScriptName = value;
		}
	}

	PdfName IFont.GetPostScriptName()
	{
		return PostScriptName;
	}

	public virtual string StyleName
	{
		get
		{
			return styleName;
		}
		set
		{
			styleName = value;
			// Style has no setter, so assigning StyleName is the only way to change it after
			// construction.
			style = ParseStyle(styleName);
		}
	}

	public virtual FontStyle Style
	{
		get
		{
			return style;
		}
	}

	FontStyle IFont.GetStyle()
	{
		return Style;
	}

	IFontMetrics IFont.Metrics
	{
		get
		{
			return metrics;
		}
	}

	public virtual IFontEncoding Encoding
	{
		get
		{
			return encoding;
		}
	}

	IFontEncoding IFont.GetEncoding()
	{
		return Encoding;
	}

	public virtual ICMapTable Table
	{
		get
		{
			return cmap;
		}
	}

	ICMapTable IFont.GetCMap()
	{
		return Table;
	}

	public virtual Glyph ResolveGlyph(GlyphId glyphId)
	{
		if (glyphId is GlyphName glyphName)
		{
			return GetGlyphByName(glyphName.GetName());
		}
		if (glyphId is GlyphIndex glyphIndex)
		{
			return GetGlyph(glyphIndex.GetIndex());
		}
		// Id kinds other than name or index throw a FontException.
		throw new FontException(Strings.LookupNamespaceUri("pdf"));
	}

	Glyph IFont.GetGlyph(GlyphId glyphId)
	{
		return ResolveGlyph(glyphId);
	}

	public Glyph GetGlyphByName(string glyphName)
	{
		int num = FindGlyphIndex(glyphName);
		Glyph result;
		if (num != -1)
		{
			result = GetGlyph(num);
		}
		else
		{
			result = null;
		}
		return result;
	}

	internal int FindGlyphIndex(string glyphName)
	{
		TtfCMap cmapTable = Table as TtfCMap;
		// Returns -1 when Table is not a TtfCMap, for example when a subclass overrides Table, or
		// when the name has no char code.
		if (cmapTable == null)
		{
			return -1;
		}
		Hashtable hashtable = cmapTable.GetCharCodes();
		bool flag = hashtable.ContainsKey(glyphName);
		int result;
		if (flag)
		{
			result = ((GlyphIndex)Table.Map((char)(int)hashtable[glyphName])).GetIndex();
		}
		else
		{
			result = -1;
		}
		return result;
	}

	public Glyph GetGlyph(int glyphIndex)
	{
		double num = 0.0;
		FontDict dict = FontDict;
		// With font dicts present, FdSelect picks a dict per glyph. An out-of-range index keeps
		// FontDict; for example, fdIndex 3 with two dicts uses FontDict.
		bool flag = fontDicts != null && fontDicts.Length != 0;
		if (flag)
		{
			byte fdIndex = Data.GetFdSelect().GetFdIndex(glyphIndex);
			bool flag2 = fdIndex < fontDicts.Length;
			if (flag2)
			{
				dict = fontDicts[fdIndex];
			}
		}
		// The selected dict's DefaultWidthX seeds the renderer's width info before execution.
		num = dict.GetPrivateDict().DefaultWidthX;
		int start;
		int end;
		data.GetCharStrings().GetRange(glyphIndex, out start, out end);
		// The font matrix always comes from FontDict's top dict, even when a per-glyph dict was
		// selected.
		CharStringInterpreter interpreter = new CharStringInterpreter(FontDict.GetTopDict().FontMatrix);
		Glyph result = new Glyph();
		GlyphRenderer renderer = new GlyphRenderer(interpreter, this, dict, result);
		// The renderer must be the handler before Execute so that the interpreted charstring fills
		// result.
		interpreter.SetHandler(renderer);
		renderer.GetWidthInfo().SetDefault(num);
		interpreter.Execute(new CharStringSource(data.GetCharStrings().GetBuffer(), start, end));
		return result;
	}

	GlyphId[] IFont.GetGlyphIds()
	{
		// One GlyphIndex is produced per charstring, numbered 0 to count minus 1.
		GlyphId[] array = new GlyphId[data.GetCharStrings().GetCount()];
		int position = 0;
		int num = 0;
		while (num < data.GetCharStrings().GetCount())
		{
			array[position] = new GlyphIndex(num);
			position++;
			num++;
		}
		return array;
	}

	public GlyphIDTypeEnum GlyphIdType
	{
		get
		{
			return GlyphIDTypeEnum.Int32Index;
		}
	}

	GlyphIDTypeEnum IFont.GetGlyphIdType()
	{
		return GlyphIdType;
	}

	FontFile IFont.Source
	{
		get
		{
			return source;
		}
	}

	public double MeasureString(string text, double fontSize)
	{
		double num = 0.0;
		// Throws InvalidCastException if Table is not a TtfCMap.
		Hashtable hashtable = ((TtfCMap)Table).GetGlyphIndices();
		for (int i = 0; i < text.Length; i++)
		{
			// Only the first candidate name that both appears in the index table and resolves to a
			// non-null glyph counts. Characters with no such name add nothing. For example, widths
			// 500 and 250 at size 12 give 750 * 12 / 1000 = 9.
			string[] names = GlyphNameMap.GetInstance().GetNames((int)text[i]);
			for (int j = 0; j < names.Length; j++)
			{
				string glyphName = names[j];
				if (!hashtable.ContainsKey(glyphName))
				{
					continue;
				}
				int index = (int)hashtable[glyphName];
				// ResolveGlyph is virtual, so an override such as a filtering wrapper can exclude
				// glyphs here.
				Glyph glyph = ResolveGlyph(new GlyphIndex(index));
				if (glyph == null)
				{
					continue;
				}
				num += glyph.GetAdvanceWidth();
				break;
			}
		}
		return num * fontSize / 1000.0;
	}

	private FontStyle ParseStyle(string text)
	{
		FontStyle fontStyle = default(FontStyle);
		bool flag = text != null;
		if (flag)
		{
			string lowered = text.ToLower();
			bool flag2 = lowered.IndexOf(Strings.LookupNamespaceUri("pdf")) != -1;
			if (flag2)
			{
				fontStyle |= FontStyle.Bold;
			}
			bool flag3 = lowered.IndexOf(Strings.LookupNamespaceUri("pdf")) != -1;
			if (flag3)
			{
				fontStyle |= FontStyle.Italic;
			}
		}
		// A null text, or one matching neither style marker, yields Regular.
		if (fontStyle == default(FontStyle))
		{
			fontStyle = FontStyle.Regular;
		}
		return fontStyle;
	}
}
