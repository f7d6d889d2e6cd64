/*
 * Builds glyph outlines for a font whose glyphs are charstrings. A glyph handle is resolved either
 * by index or by name through the encoding. The matching charstring bytes are then run through a
 * CharStringReader, whose handler interprets them into a FontCharacter. Per-glyph dictionaries
 * come from the program's dictionary selector, with the default glyph dictionary as fallback.
 * MeasureString sums resolved glyph widths.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

internal partial class CharStringFont : FontResourceBase, IFont   {
	/// <summary>
	/// Each lazily built key has its own lock object. The style stays at the enum default until
	/// FontName is assigned.
	/// </summary>
	internal CharStringFont(FontContainer container)
	{
		entryLock = new object();
		entryLockAlt = new object();
		resolvedFont = new FontResolver(this);
		program = new FontProgram();
		decoder = new CharacterDecoder(this);
		encoding = new FontEncoding(this);
		owner = container;
		fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		widths = new ArrayList();
	}

	internal FontProgram Program()
	{
		return program;
	}

	internal GlyphDictionary[] GlyphOperands()
	{
		return glyphs;
	}

	internal void Glyphs(GlyphDictionary[] value)
	{
		glyphs = value;
	}

	public GlyphDictionary DefaultGlyph()
	{
		return defaultGlyph;
	}

	public void DefaultGlyph(GlyphDictionary value)
	{
		defaultGlyph = value;
	}

	internal ArrayList Widths()
	{
		return widths;
	}

	/// <summary>
	/// Returns the shared default factory, not the constructor's container, which only
	/// IFont.Container exposes.
	/// </summary>
	public FontFactory Owner()
	{
		return FontFactories.Default();
	}
	FontFactory IFont.Owner()
	{
		return this.Owner();
	}

	public virtual string FamilyName()
	{
		return familyName;
	}

	string IFont.FamilyName()
	{
		return this.FamilyName();
	}

	public virtual void FamilyName(string value)
	{
		familyName = value;
	}

	public virtual string StyleName()
	{
		return styleName;
	}

	string IFont.StyleName()
	{
		return this.StyleName();
	}

	public virtual void StyleName(string value)
	{
		styleName = value;
	}

	/// <summary>
	/// Double-checked locking: the unlocked test skips the lock once a key exists, and the test
	/// inside the lock stops two racing threads from both building one. A null style name yields a
	/// key over an empty string.
	/// </summary>
	public virtual FontKey GetOrCreateEntry()
	{
		if (cachedEntry == (string)null)
		{
			lock (entryLock)
			{
				if (cachedEntry == (string)null)
				{
					cachedEntry = new FontKey(StyleName() != null ? StyleName() : string.Empty);
				}
			}
		}
		return cachedEntry;
	}

	public virtual void CachedEntry(FontKey value)
	{
		cachedEntry = value;
	}

	/// <summary>
	/// Same pattern as GetOrCreateEntry but with a separate cache and lock; IFont.NameEntry returns
	/// this one.
	/// </summary>
	public virtual FontKey GetOrCreateEntryAlt()
	{
		if (cachedEntryAlt == (string)null)
		{
			lock (entryLockAlt)
			{
				if (cachedEntryAlt == (string)null)
				{
					cachedEntryAlt = new FontKey(StyleName() != null ? StyleName() : string.Empty);
				}
			}
		}
		return cachedEntryAlt;
	}
	FontKey IFont.NameEntry()
	{
		return this.GetOrCreateEntryAlt();
	}

	public virtual void CachedEntryAlt(FontKey value)
	{
		cachedEntryAlt = value;
	}

	public virtual string FontName()
	{
		return fontName;
	}

	/// <summary>
	/// This setter is the only place fontStyle is recomputed, so Style follows the name only when
	/// the name is set here.
	/// </summary>
	public virtual void FontName(string value)
	{
		fontName = value;
		fontStyle = ParseStyle(fontName);
	}

	public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return fontStyle;
	}

	LanvoDex.General.Paper.Font.Common.FontStyle IFont.Style()
	{
		return this.Style();
	}

	CharacterDecoderBase IFont.Decoder()
	{
		return decoder;
	}

	public virtual FontResolverBase ResolvedFont()
	{
		return resolvedFont;
	}
	FontResolverBase IFont.ResolvedFont()
	{
		return this.ResolvedFont();
	}

	public virtual FontEncodingBase Encoding()
	{
		return encoding;
	}
	FontEncodingBase IFont.Encoding()
	{
		return this.Encoding();
	}

	/// <summary>
	/// Index handles go straight to CreateCharacter. Name handles go through the encoding and yield
	/// null for an unknown name. Any other handle type throws FontFormatException.
	/// </summary>
	public virtual FontCharacter ResolveOperand2(GlyphHandle glyph)
	{
		GlyphIndex index = glyph as GlyphIndex;
		if (index != null)
		{
			return CreateCharacter(index.Index());
		}
		GlyphReference reference = glyph as GlyphReference;
		if (reference != null)
		{
			return FindGlyph(reference.Name());
		}
		throw new FontFormatException(LanvoDex.Actions.PdfNamedAction.b("", 8));
	}
	FontCharacter IFont.GetCharacter(GlyphHandle glyph)
	{
		return this.ResolveOperand2(glyph);
	}

	/// <summary>
	/// Translates an index through the program's CID mapping. The original handle is returned when
	/// the program, map or array is missing, the index is out of range, or the mapped value is
	/// zero. For example, with mapping {0, 5, 7}, index 1 becomes 5, while indexes 0 and 3 stay
	/// unchanged.
	/// </summary>
	private GlyphHandle MapGlyph(GlyphHandle glyph)
	{
		GlyphIndex index = glyph as GlyphIndex;
		if (index == null)
		{
			return glyph;
		}
		if (Program() == null || Program().CidMap() == null || Program().CidMap().Mapping() == null)
		{
			return glyph;
		}
		if (Program().CidMap().Mapping().Length <= index.Index())
		{
			return glyph;
		}
		int mapped = Program().CidMap().Mapping()[index.Index()];
		if (mapped != 0)
		{
			return new GlyphIndex(mapped);
		}
		return glyph;
	}

	public FontCharacter FindGlyph(string name)
	{
		int index = IndexOfName(name);
		if (index != -1)
		{
			return CreateCharacter(index);
		}
		return null;
	}

	/// <summary>
	/// Returns -1 when the encoding is not a FontEncoding or lacks the name. Otherwise the name's
	/// code is fed back to the encoding, whose result must be a GlyphIndex or the cast throws.
	/// </summary>
	internal int IndexOfName(string name)
	{
		FontEncoding map = Encoding() as FontEncoding;
		if (map == null)
		{
			return -1;
		}
		Hashtable codes = map.CodesByName();
		if (!codes.ContainsKey((object)name))
		{
			return -1;
		}
		GlyphIndex glyph = (GlyphIndex)Encoding().GetGlyph((char)(int)codes[(object)name]);
		return glyph.Index();
	}

	/// <summary>
	/// The selected dictionary supplies the starting advance width, but the reader's subroutines
	/// always come from the default glyph dictionary.
	/// </summary>
	public FontCharacter CreateCharacter(int index)
	{
		GlyphDictionary dictionary = DefaultGlyph();
		// The default dictionary is used when there are no per-glyph dictionaries or the selector
		// points past the array.
		if (glyphs != null && glyphs.Length != 0)
		{
			byte selector = Program().FontDictSelect().Select(index);
			if (selector < glyphs.Length)
			{
				dictionary = glyphs[selector];
			}
		}
		double width = dictionary.PrivateDictionary().DefaultWidth;
		int start;
		int end;
		program.CharStrings().GetBounds(index, out start, out end);
		CharStringReader reader = new CharStringReader(DefaultGlyph().Settings().Subroutines);
		FontCharacter character = new FontCharacter();
		ContentStreamInterpreter interpreter = new ContentStreamInterpreter(reader, this, dictionary, character);
		// The interpreter must be registered before Read, since reading drives it to fill
		// character.
		reader.SetHandler((CharStringHandler)(interpreter));
		interpreter.Cursor().SetAdvance(width);
		reader.Read(new DataSegment(program.CharStrings().Data(), start, end));
		return character;
	}

	GlyphHandle[] IFont.AllGlyphs()
	{
		GlyphHandle[] handles = new GlyphHandle[program.CharStrings().Count()];
		int position = 0;
		for (int index = 0; index < program.CharStrings().Count(); index++)
		{
			handles[position] = new GlyphIndex(index);
			position++;
		}
		return handles;
	}
	public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType()
	{
		return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
	}

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFont.GlyphIdType()
	{
		return this.GlyphIdType();
	}

	FontContainer IFont.Container()
	{
		return owner;
	}

	/// <summary>
	/// For each character, the first candidate name that the encoding knows and that resolves to a
	/// glyph adds its width; characters with no such name add nothing. The sum is in thousandths of
	/// the size, so 1500 units at size 12 gives 18.
	/// </summary>
	public double MeasureString(string text, double fontSize)
	{
		double total = 0d;
		Hashtable indices = ((FontEncoding)Encoding()).GlyphIndicesByName();
		for (int position = 0; position < text.Length; position++)
		{
			string[] names = GlyphNameList.Instance().NamesFor(text[position]);
			for (int i = 0; i < names.Length; i++)
			{
				string name = names[i];
				if (!indices.ContainsKey((object)name))
				{
					continue;
				}
				int index = (int)indices[(object)name];
				FontCharacter character = ResolveOperand2(new GlyphIndex(index));
				if (character != null)
				{
					total += character.Width();
					break;
				}
			}
		}
		return total * fontSize / 1000d;
	}

	/// <summary>
	/// Flags from both substring tests are OR-ed on the lowercased name. A null name or no match
	/// yields Regular, not the enum default.
	/// </summary>
	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string name)
	{
		LanvoDex.General.Paper.Font.Common.FontStyle style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		if (name != null)
		{
			string lowered = name.ToLower();
			if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 9)) != -1)
			{
				style |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
			if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 9)) != -1)
			{
				style |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}
		}
		if (style == default(LanvoDex.General.Paper.Font.Common.FontStyle))
		{
			style = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
		}
		return style;
	}
}
