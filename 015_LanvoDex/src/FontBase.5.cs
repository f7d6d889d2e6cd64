using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;

/// <summary>
/// Provides basic functions for a font face:
/// names, style, encoding, glyphs and width measuring.
/// </summary>
internal partial class FontBase : ᤑ, IFontInfo
{
	internal FontBase(FontDocument A_0)
	{
		nameLock = new object();
		altNameLock = new object();
		fontEngine = new FontEngine(this);
		tables = new FontTableSet();
		glyphSource = new GlyphSource(this);
		encodingMap = new NameToIndexMap(this);
		document = A_0;
		style = default(FontStyle);
		entries = new ArrayList();
	}

	internal FontTableSet FontTables()
	{
		return tables;
	}

	internal FontData[] Glyphs()
	{
		return glyphs;
	}

	internal void Glyphs(FontData[] A_0)
	{
		glyphs = A_0;
	}

	public FontData FontFile()
	{
		return fontFile;
	}

	public void FontFile(FontData A_0)
	{
		fontFile = A_0;
	}

	internal ArrayList Entries()
	{
		return entries;
	}

	public FontProvider Provider()
	{
		return FontFactory.ᜀ();
	}

	FontProvider IFontInfo.ᜀ()
	{
		return Provider();
	}

	public virtual string FontName()
	{
		return fontName;
	}

	string IFontInfo.ᜃ()
	{
		return FontName();
	}

	public virtual void FontName(string A_0)
	{
		fontName = A_0;
	}

	public virtual string FamilyName()
	{
		return familyName;
	}

	string IFontInfo.ᜄ()
	{
		return FamilyName();
	}

	public virtual void FamilyName(string A_0)
	{
		familyName = A_0;
	}

	/// <summary>
	/// The name object built from the family name of the font.
	/// </summary>
	public virtual ẚ NameObject()
	{
		if (ẚ.ᜁ(nameObject, (string)null))
		{
			lock (nameLock)
			{
				if (ẚ.ᜁ(nameObject, (string)null))
				{
					nameObject = new ẚ(this.FamilyName() ?? string.Empty);
				}
			}
		}
		return nameObject;
	}

	public virtual void NameObject(ẚ A_0)
	{
		nameObject = A_0;
	}

	/// <summary>
	/// A second name object, also built from the family name of the font.
	/// </summary>
	public virtual ẚ AltNameObject()
	{
		if (ẚ.ᜁ(altNameObject, (string)null))
		{
			lock (altNameLock)
			{
				if (ẚ.ᜁ(altNameObject, (string)null))
				{
					altNameObject = new ẚ(this.FamilyName() ?? string.Empty);
				}
			}
		}
		return altNameObject;
	}

	ẚ IFontInfo.ᜆ()
	{
		return AltNameObject();
	}

	public virtual void AltNameObject(ẚ A_0)
	{
		altNameObject = A_0;
	}

	/// <summary>
	/// Gets the style name of the font.
	/// </summary>
	public virtual string StyleName()
	{
		return styleName;
	}

	/// <summary>
	/// Sets the style name of the font and derives the style from it.
	/// </summary>
	public virtual void StyleName(string value)
	{
		styleName = value;
		style = ParseStyle(styleName);
	}

	/// <summary>
	/// The style (Italic/Bold or neither) of the font.
	/// </summary>
	public virtual FontStyle Style()
	{
		return style;
	}

	FontStyle IFontInfo.ᜂ()
	{
		return Style();
	}

	SourceTableBase IFontInfo.ᜇ()
	{
		return glyphSource;
	}

	public virtual FontCache Cache()
	{
		return fontEngine;
	}

	FontCache IFontInfo.ᜈ()
	{
		return Cache();
	}

	/// <summary>
	/// The encoding map of the font.
	/// </summary>
	public virtual CharacterMapBase EncodingMap()
	{
		return encodingMap;
	}

	CharacterMapBase IFontInfo.ᜉ()
	{
		return EncodingMap();
	}

	/// <summary>
	/// Gets a glyph by its key.
	/// </summary>
	/// <param name="A_0">The glyph name or glyph index.</param>
	/// <returns>the glyph, null if the font does not contain it</returns>
	public virtual GlyphMetrics FindGlyph(FontKey A_0)
	{
		if (A_0 is GlyphName glyphName)
		{
			return this.FindGlyphByName(glyphName.ᜂ());
		}
		if (A_0 is GlyphIndex glyphIndex)
		{
			return this.CreateGlyph(glyphIndex.ᜂ());
		}
		throw new FontException(PdfNamedAction.b("", 9));
	}

	public GlyphMetrics FindGlyphByName(string A_0)
	{
		int num = IndexOfName(A_0);
		if (num != -1)
		{
			return this.CreateGlyph(num);
		}
		return null;
	}

	internal int IndexOfName(string A_0)
	{
		NameToIndexMap map = this.EncodingMap() as NameToIndexMap;
		if (map != null)
		{
			Hashtable hashtable = map.ᜁ();
			if (hashtable.ContainsKey(A_0))
			{
				GlyphIndex glyphIndex = (GlyphIndex)this.EncodingMap().ᜁ((char)(int)hashtable[A_0]);
				return glyphIndex.ᜂ();
			}
		}
		return -1;
	}

	/// <summary>
	/// Builds a glyph by id.
	/// </summary>
	/// <param name="glyphid">The glyph id.</param>
	public GlyphMetrics CreateGlyph(int glyphid)
	{
		double num = 0.0;
		FontData fontData = this.FontFile();
		if (glyphs != null && glyphs.Length != 0)
		{
			byte index = this.FontTables().ᜀ().ᜀ(glyphid);
			if (index < glyphs.Length)
			{
				fontData = glyphs[index];
			}
		}
		num = fontData.ᜁ().ᜀ;
		int first;
		int second;
		this.tables.ᜇ().ᜀ(glyphid, out first, out second);
		ᶏ program = new ᶏ(this.FontFile().ᜂ().ᜌ);
		GlyphMetrics metrics = new GlyphMetrics();
		ContentInterpreter interpreter = new ContentInterpreter(program, this, fontData, metrics);
		program.ᜀ(interpreter);
		interpreter.Target().ᜀ(num);
		program.ᜁ(new GlyphBounds(this.tables.ᜇ().ᜀ(), first, second));
		return metrics;
	}

	/// <summary>Gets a key for each glyph in this font.</summary>
	FontKey[] IFontInfo.ᜊ()
	{
		FontKey[] array = new FontKey[this.tables.ᜇ().ᜅ()];
		int i = 0;
		int num = 0;
		for (; i < this.tables.ᜇ().ᜅ(); i++)
		{
			array[num] = new GlyphIndex(i);
			num++;
		}
		return array;
	}

	public GlyphIDTypeEnum GlyphIdType()
	{
		return GlyphIDTypeEnum.Int32Index;
	}

	GlyphIDTypeEnum IFontInfo.ᜋ()
	{
		return GlyphIdType();
	}

	/// <summary>
	/// The Font Resource.
	/// </summary>
	FontDocument IFontInfo.ᜌ()
	{
		return document;
	}

	/// <summary>
	/// Gets the width of a string in a font.
	/// </summary>
	/// <param name="A_0">String whose width is to be measured.</param>
	/// <param name="A_1">The font size.</param>
	public double MeasureWidth(string A_0, double A_1)
	{
		double num = 0.0;
		Hashtable hashtable = ((NameToIndexMap)this.EncodingMap()).ᜂ();
		for (int i = 0; i < A_0.Length; i++)
		{
			string[] array = CharCodeMapper.ᜀ().ᜀ(A_0[i]);
			string[] array2 = array;
			foreach (string key in array2)
			{
				if (hashtable.ContainsKey(key))
				{
					int num2 = (int)hashtable[key];
					GlyphMetrics glyph = this.FindGlyph(new GlyphIndex(num2));
					if (glyph != null)
					{
						num += glyph.ᜃ();
						break;
					}
				}
			}
		}
		return num * A_1 / 1000.0;
	}

	private FontStyle ParseStyle(string A_0)
	{
		FontStyle fontStyle = default(FontStyle);
		if (A_0 != null)
		{
			string lower = A_0.ToLower();
			if (lower.IndexOf(PdfNamedAction.b("", 16)) != -1)
			{
				fontStyle |= FontStyle.Italic;
			}
			if (lower.IndexOf(PdfNamedAction.b("", 16)) != -1)
			{
				fontStyle |= FontStyle.Bold;
			}
		}
		if (fontStyle == default(FontStyle))
		{
			fontStyle = FontStyle.Regular;
		}
		return fontStyle;
	}
}
