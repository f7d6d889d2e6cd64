/*
 * Builds glyphs by running charstring programs. GetGlyph and GetCharacter resolve a key to a glyph
 * index, and GetGlyphRun picks the font program for that index, runs its charstring through a
 * renderer into a path builder and returns the filled GlyphInfo. The constructor creates the
 * character map, encoder and metrics cache, each holding a reference back to this font, so they
 * share its tables. Setting FullName recomputes Style. MeasureWidth sums glyph widths found
 * through the default encoding's glyph names.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

internal class FontBase : BaseFontObject, IFont
{
	private string familyName;
	private string name;
	private string fullName;
	private FontProgram program;
	/// <summary>
	/// Optional per-glyph programs; when present and non-empty, FontSelect picks one by glyph
	/// index, otherwise Program is used.
	/// </summary>
	private FontProgram[] programs;
	private FontStyle style;
	private FontSource source;
	private FontName primaryName;
	private FontName secondaryName;
	private ArrayList entries;
	/// <summary>
	/// Separate locks guard the lazy creation of PrimaryName and SecondaryName.
	/// </summary>
	private object nameLock;
	private object fallbackLock;
	private GlyphMetricsCache metricsCache;
	private FontTable fontTable;
	private FontEncoder encoder;
	private CMapTable cmap;

	internal FontBase(FontSource source)
	{
		nameLock = new object();
		fallbackLock = new object();
		metricsCache = new GlyphMetricsCache(this);
		fontTable = new FontTable();
		encoder = new FontEncoder(this);
		cmap = new CMapTable(this);
		this.source = source;
		style = default(FontStyle);
		entries = new ArrayList();
	}

	internal FontTable FontTable
	{
		get { return fontTable; }
	}

	internal FontProgram[] Programs
	{
		get { return programs; }
		set { programs = value; }
	}

	public FontProgram Program
	{
		get { return program; }
		set { program = value; }
	}

	internal ArrayList Entries
	{
		get { return entries; }
	}

	public FontOptions FontSettings
	{
		get { return FontOptionsProvider.GetOptions(); }
	}

	public virtual string FamilyName
	{
		get { return familyName; }
		set { familyName = value; }
	}

	public virtual string Name
	{
		get { return name; }
		set { name = value; }
	}

	/// <summary>
	/// Built on first read from Name, or from an empty string when Name is null, with a second
	/// check inside the lock so concurrent readers create it once; a value set later replaces it.
	/// </summary>
	public virtual FontName PrimaryName
	{
		get
		{
			if (primaryName == (string)null)
			{
				lock (nameLock)
				{
					if (primaryName == (string)null)
					{
						primaryName = new FontName(Name != null ? Name : string.Empty);
					}
				}
			}
			return primaryName;
		}
		set { primaryName = value; }
	}

	public virtual FontName SecondaryName
	{
		get
		{
			if (secondaryName == (string)null)
			{
				lock (fallbackLock)
				{
					if (secondaryName == (string)null)
					{
						secondaryName = new FontName(Name != null ? Name : string.Empty);
					}
				}
			}
			return secondaryName;
		}
		set { secondaryName = value; }
	}

	/// <summary>
	/// The setter also derives Style, so Style always follows the last full name assigned.
	/// </summary>
	public virtual string FullName
	{
		get { return fullName; }
		set
		{
			fullName = value;
			style = ParseStyle(fullName);
		}
	}

	public virtual FontStyle Style
	{
		get { return style; }
	}

	IFontEncoder IFont.Encoder
	{
		get { return encoder; }
	}

	public virtual IGlyphTable Table
	{
		get { return metricsCache; }
	}

	public virtual ICharacterMap CMap
	{
		get { return cmap; }
	}

	/// <summary>
	/// A GlyphId is used directly as the glyph index; a GlyphName goes through the name table; any
	/// other key type throws FontFormatException.
	/// </summary>
	public virtual GlyphInfo GetGlyph(GlyphKey key)
	{
		GlyphId glyphId = key as GlyphId;
		if (glyphId != null)
		{
			return GetGlyphRun(glyphId.Value);
		}
		GlyphName glyphName = key as GlyphName;
		if (glyphName != null)
		{
			return GetCharacter(glyphName.Name);
		}
		throw new FontFormatException(LanvoDex.Actions.PdfNamedAction.b("", 13));
	}

	public GlyphInfo GetCharacter(string glyphName)
	{
		int index = IndexOfName(glyphName);
		if (index != -1)
		{
			return GetGlyphRun(index);
		}
		return null;
	}

	/// <summary>
	/// Maps name to code through CodesByName, then maps that code as a char through CMap to a
	/// GlyphId. Returns -1 when CMap is not a CMapTable or the name is absent; the cast throws if
	/// the mapping yields another key type.
	/// </summary>
	internal int IndexOfName(string glyphName)
	{
		CMapTable table = CMap as CMapTable;
		if (table != null)
		{
			Hashtable codes = table.CodesByName;
			if (codes.ContainsKey(glyphName))
			{
				GlyphId glyphId = (GlyphId)CMap.MapCharacter((char)(int)codes[glyphName]);
				return glyphId.Value;
			}
		}
		return -1;
	}

	public GlyphInfo GetGlyphRun(int glyphIndex)
	{
		FontProgram current = Program;
		if (programs != null && programs.Length != 0)
		{
			// A selector index at or past programs.Length keeps Program as the fallback.
			byte programIndex = FontTable.FontSelect.GetFontIndex(glyphIndex);
			if (programIndex < programs.Length)
			{
				current = programs[programIndex];
			}
		}
		// The default width comes from the chosen program and is put into the builder state before
		// execution, so charstrings that omit a width get it.
		double defaultWidth = current.PrivateDictionary.DefaultWidth;
		int offset, length;
		// Finds this glyph's slice within the shared charstring data.
		fontTable.CharStrings.GetRange(glyphIndex, out offset, out length);
		GlyphRenderer renderer = new GlyphRenderer(Program.TopDictionary.FontMatrix);
		GlyphInfo glyph = new GlyphInfo();
		GlyphPathBuilder builder = new GlyphPathBuilder(renderer, this, current, glyph);
		// The sink must be set before Execute, or the renderer's output would not reach the
		// builder that fills glyph.
		renderer.SetSink(builder);
		builder.GetState().SetDefaultWidth(defaultWidth);
		renderer.Execute(new CharStringProgram(fontTable.CharStrings.Data, offset, length));
		return glyph;
	}

	GlyphKey[] IFont.GetAllGlyphs()
	{
		// Lists every charstring index from 0 to Count-1 as a GlyphId.
		GlyphKey[] result = new GlyphKey[fontTable.CharStrings.Count];
		for (int i = 0; i < fontTable.CharStrings.Count; i++)
		{
			result[i] = new GlyphId(i);
		}
		return result;
	}

	public GlyphIDTypeEnum GlyphIdType
	{
		get { return GlyphIDTypeEnum.Int32Index; }
	}

	FontSource IFont.Source
	{
		get { return source; }
	}

	/// <summary>
	/// For each character, tries its encoding names in order and adds the width of the first name
	/// that is in GlyphIdsByName and yields a glyph; a character with no match adds nothing. Widths
	/// are in thousandths of the font size: widths 500 and 600 at size 12 give 1100*12/1000 = 13.2.
	/// </summary>
	public double MeasureWidth(string text, double fontSize)
	{
		double width = 0d;
		Hashtable glyphIds = ((CMapTable)CMap).GlyphIdsByName;
		for (int index = 0; index < text.Length; index++)
		{
			string[] glyphNames = GlyphEncoding.Default.GetNames((int)text[index]);
			for (int i = 0; i < glyphNames.Length; i++)
			{
				string key = glyphNames[i];
				if (!glyphIds.ContainsKey(key))
				{
					continue;
				}
				GlyphInfo glyph = GetGlyph(new GlyphId((int)glyphIds[key]));
				if (glyph != null)
				{
					width += glyph.Width;
					break;
				}
			}
		}
		return width * fontSize / 1000d;
	}

	/// <summary>
	/// Lowercases the name and ORs in a style flag for each matching substring.
	/// </summary>
	private FontStyle ParseStyle(string fontName)
	{
		FontStyle result = default(FontStyle);
		if (fontName != null)
		{
			string lowerName = fontName.ToLower();
			if (lowerName.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4)) != -1)
			{
				result |= FontStyle.Italic;
			}
			if (lowerName.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4)) != -1)
			{
				result |= FontStyle.Bold;
			}
		}
		// A null name or no match gives Regular instead of an empty flag set.
		if (result == 0)
		{
			result = FontStyle.Regular;
		}
		return result;
	}
}
