/*
 * Holds one font's glyph array, names and style, and turns glyph keys into GlyphMatch results.
 * ResolveGlyph sends index keys straight to GetGlyph, while name keys go through LookupGlyph and
 * FindGlyphIndex, which look the name up in the CharCodeMap descriptor. GetGlyph picks a glyph
 * through a slot from Tables, or uses FallbackGlyph, then builds the match from its width and
 * bounds. MeasureText adds up resolved widths character by character, and setting Subtype
 * recomputes Style.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

internal class FontProgram : sprṐ, spr᜴
{
	/// <summary>
	/// This lock and the one below each guard the lazy creation of their own name field, so the two
	/// names never contend.
	/// </summary>
	private readonly object secondaryNameLock;
	private readonly object primaryNameLock;
	private spr᭕ cache;
	private sprᵧ tables;
	private IFontFile fontFile;
	private IFontDescriptor descriptor;
	private FontOwner owner;
	private FontStyle style;
	private ArrayList entries;
	private Glyph[] glyphs;
	private Glyph fallbackGlyph;
	private string baseName;
	private string familyName;
	private string subtype;
	private PdfName secondaryName;
	private PdfName primaryName;

	internal FontProgram(FontOwner owner)
	{
		secondaryNameLock = new object();
		primaryNameLock = new object();
		// The cache, file loader and descriptor are each handed this instance before owner and the
		// other fields below are assigned.
		cache = new sprṲ(this);
		tables = new sprᵧ();
		fontFile = new FontFileLoader(this);
		descriptor = new CharCodeMap(this);
		this.owner = owner;
		// Until Subtype is set, Style returns this default value, not the Regular that ParseStyle
		// would give.
		style = default(FontStyle);
		entries = new ArrayList();
	}

	internal sprᵧ Tables
	{
		get { return tables; }
	}

	internal Glyph[] Glyphs
	{
		get { return glyphs; }
		set { glyphs = value; }
	}

	public Glyph FallbackGlyph
	{
		get { return fallbackGlyph; }
		set { fallbackGlyph = value; }
	}

	internal ArrayList Entries
	{
		get { return entries; }
	}

	public CMapData CMap
	{
		get { return CMapFactory.ᜀ(); }
	}

	CMapData spr᜴.ᜀ()
	{
		return CMap;
	}

	public virtual string BaseName
	{
		get { return baseName; }
		set { baseName = value; }
	}

	string spr᜴.ᜃ()
	{
		return BaseName;
	}

	public virtual string FamilyName
	{
		get { return familyName; }
		set { familyName = value; }
	}

	string spr᜴.ᜄ()
	{
		return FamilyName;
	}

	public virtual PdfName SecondaryName
	{
		get
		{
			// The test is repeated inside the lock so that only one thread builds the name, and
			// later reads skip locking.
			if (PdfName.ᜁ(secondaryName, (string)null))
			{
				lock (secondaryNameLock)
				{
					if (PdfName.ᜁ(secondaryName, (string)null))
					{
						// The name is taken from FamilyName, or from an empty string when
						// FamilyName is null; once built, later FamilyName changes do not update
						// it.
						secondaryName = new PdfName(FamilyName != null ? FamilyName : string.Empty);
					}
				}
			}
			return secondaryName;
		}
		set { secondaryName = value; }
	}

	public virtual PdfName PrimaryName
	{
		get
		{
			if (PdfName.ᜁ(primaryName, (string)null))
			{
				lock (primaryNameLock)
				{
					if (PdfName.ᜁ(primaryName, (string)null))
					{
						primaryName = new PdfName(FamilyName != null ? FamilyName : string.Empty);
					}
				}
			}
			return primaryName;
		}
		set { primaryName = value; }
	}

	PdfName spr᜴.ᜆ()
	{
		return PrimaryName;
	}

	public virtual string Subtype
	{
		get { return subtype; }
		set
		{
			subtype = value;
			// Style is derived only here, so it stays in step with every Subtype assignment.
			style = ParseStyle(subtype);
		}
	}

	public virtual FontStyle Style
	{
		get { return style; }
	}

	FontStyle spr᜴.ᜂ()
	{
		return Style;
	}

	IFontFile spr᜴.ᜇ
	{
		get { return fontFile; }
	}

	public virtual spr᭕ Cache
	{
		get { return cache; }
	}

	spr᭕ spr᜴.ᜈ()
	{
		return Cache;
	}

	public virtual IFontDescriptor Descriptor
	{
		get { return descriptor; }
	}

	IFontDescriptor spr᜴.ᜉ()
	{
		return Descriptor;
	}

	public virtual GlyphMatch ResolveGlyph(GlyphKey key)
	{
		// Each supported key type is tried in turn, and a key matching neither branch raises
		// FontException.
		sprẶ indexKey = key as sprẶ;
		if (sprẶ.ᜀ(indexKey, (object)null))
		{
			return GetGlyph(indexKey.ᜂ());
		}
		GlyphName nameKey = key as GlyphName;
		if (GlyphKey.ᜀ(nameKey, (object)null))
		{
			return LookupGlyph(nameKey.ᜂ());
		}
		throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", 5));
	}

	GlyphMatch spr᜴.ᜀ(GlyphKey key)
	{
		return ResolveGlyph(key);
	}

	public GlyphMatch LookupGlyph(string name)
	{
		int index = FindGlyphIndex(name);
		// An index of -1 means the name has no code, and the caller gets null instead of a glyph.
		if (index != -1)
		{
			return GetGlyph(index);
		}
		return null;
	}

	internal int FindGlyphIndex(string name)
	{
		// Only a CharCodeMap descriptor can resolve names; any other descriptor gives -1.
		CharCodeMap charMap = Descriptor as CharCodeMap;
		if (charMap != null)
		{
			Hashtable map = charMap.ᜁ();
			if (map.ContainsKey(name))
			{
				// The map value is narrowed to a char code, and the descriptor's result must be a
				// sprẶ or the cast throws.
				sprẶ key = (sprẶ)Descriptor.ᜁ((char)(int)map[name]);
				return key.ᜂ();
			}
		}
		return -1;
	}

	public GlyphMatch GetGlyph(int index)
	{
		double width = 0d;
		Glyph glyph = FallbackGlyph;
		// With no glyph array, FallbackGlyph is used without consulting Tables; with one, an index
		// rejected by Tables yields null. If the slot falls outside the array, the fallback stays:
		// for three glyphs, slot 5 keeps FallbackGlyph.
		if (glyphs != null && glyphs.Length != 0)
		{
			if (!Tables.ᜀ().ᜁ(index))
			{
				return null;
			}
			byte slot = Tables.ᜀ().ᜀ(index);
			if (slot < glyphs.Length)
			{
				glyph = glyphs[slot];
			}
		}
		width = glyph.ᜁ().ᜀ;
		int first;
		int second;
		// The two values for this index become the TextBounds coordinates set on the builder
		// below.
		tables.ᜇ().ᜀ(index, out first, out second);
		// The builder always takes FallbackGlyph's data, even when a different glyph was chosen
		// above.
		sprᾒ builder = new sprᾒ(FallbackGlyph.ᜂ().ᜌ);
		GlyphMatch match = new GlyphMatch();
		spr᳣ target = new spr᳣(builder, this, glyph, match);
		// The target is registered before its width and the bounds are set; the match is filled
		// only through this target.
		builder.ᜀ((sprῲ)target);
		target.gps().ᜀ(width);
		builder.ᜁ(new TextBounds(tables.ᜇ().ᜀ(), first, second));
		return match;
	}

	GlyphKey[] spr᜴.ᜊ()
	{
		// One key is made per index, from 0 up to the count reported by tables.ᜇ().
		GlyphKey[] keys = new GlyphKey[tables.ᜇ().ᜅ()];
		int num3 = 0;
		int num4 = 0;
		while (num4 < tables.ᜇ().ᜅ())
		{
			keys[num3] = new sprẶ(num4);
			num3++;
			num4++;
		}
		return keys;
	}

	public GlyphIDTypeEnum GlyphIdType
	{
		get { return GlyphIDTypeEnum.Int32Index; }
	}

	GlyphIDTypeEnum spr᜴.ᜋ()
	{
		return GlyphIdType;
	}

	FontOwner spr᜴.ᜌ
	{
		get { return owner; }
	}

	public double MeasureText(string text, double size)
	{
		double width = 0d;
		// The cast throws if Descriptor is not a CharCodeMap.
		Hashtable map = ((CharCodeMap)Descriptor).ᜂ();
		for (int c = 0; c < text.Length; c++)
		{
			// The candidate names are tried in order, and only the first one that resolves adds
			// its width; a character with no resolving name adds nothing.
			string[] names = spr᩼.ᜀ().ᜀ((int)text[c]);
			for (int i = 0; i < names.Length; i++)
			{
				string name = names[i];
				if (!map.ContainsKey(name))
				{
					continue;
				}
				int code = (int)map[name];
				GlyphMatch glyph = ResolveGlyph(new sprẶ(code));
				if (glyph != null)
				{
					width += glyph.ᜃ();
					break;
				}
			}
		}
		// The summed widths are scaled by size over 1000, so a total of 500 at size 12 gives 6.
		return width * size / 1000d;
	}

	private FontStyle ParseStyle(string name)
	{
		FontStyle result = default(FontStyle);
		if (name != null)
		{
			// Matching is case-insensitive substring search, and both flags can be set together; a
			// null or unmatched name gives Regular.
			string lower = name.ToLower();
			if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 19)) != -1)
			{
				result |= FontStyle.Italic;
			}
			if (lower.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 19)) != -1)
			{
				result |= FontStyle.Bold;
			}
		}
		if (result == default(FontStyle))
		{
			result = FontStyle.Regular;
		}
		return result;
	}
}
