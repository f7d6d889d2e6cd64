/*
 * FontBase holds a font's tables, char map, glyph list, names and style, and builds glyph outlines
 * on demand. ResolveGlyph sends an index reference to GlyphFromIndex, or a name reference to
 * GetGlyph, which turns the name into an index through the name table first. GlyphFromIndex picks
 * a FontTable for the index, takes a start and length from charMap.ᜇ(), and runs a
 * ContentStreamParser over that slice to fill a new sprᴤ. The two FontReference2 values are
 * created lazily, each under its own lock. Setting StyleName recomputes Style.
 */
using System.Collections;
using System.Threading;

internal class FontBase : ResourceBase, IFont
{
	private spr᫃ owner;

	internal FontTable[] tables;

	private FontTable table;

	internal ArrayList glyphList = new ArrayList();

	private string postScriptName;

	private string familyName;

	internal CharMap charMap = new CharMap();

	private FontReference2 primaryReference;

	private FontReference2 secondaryReference;

	private string styleName;

	private LanvoDex.General.Paper.Font.Common.FontStyle style;

	private eo glyphCache;

	private iq metricsProvider;

	private sprᩞ nameTable;

	private object primaryLock = new object();

	private object secondaryLock = new object();

	/// <summary>
	/// The glyph cache, metrics provider and name table are each bound to this instance, so they
	/// exist before any lookup runs.
	/// </summary>
	internal FontBase(spr᫃ owner)
	{
		glyphCache = new sprὪ(this);
		metricsProvider = new MetricsProvider(this);
		nameTable = new sprẝ(this);
		this.owner = owner;
	}

	internal CharMap CharMap()
	{
		return charMap;
	}

	internal FontTable[] CreateCodeArray()
	{
		return tables;
	}

	internal void Tables(FontTable[] value)
	{
		tables = value;
	}

	public FontTable Table()
	{
		return table;
	}

	public void Table(FontTable value)
	{
		table = value;
	}

	internal ArrayList GlyphList()
	{
		return glyphList;
	}

	public spr᷑ Parent()
	{
		return sprᱼ.ᜀ();
	}

	spr᷑ IFont.ᜀ()
	{
		return Parent();
	}

	public virtual string PostScriptName()
	{
		return postScriptName;
	}

	string IFont.ᜃ()
	{
		return PostScriptName();
	}

	public virtual void PostScriptName(string value)
	{
		postScriptName = value;
	}

	public virtual string FamilyName()
	{
		return familyName;
	}

	string IFont.ᜄ()
	{
		return FamilyName();
	}

	public virtual void FamilyName(string value)
	{
		familyName = value;
	}

	/// <summary>
	/// The unlocked null test skips locking once the reference exists, and the second test inside
	/// the lock stops two threads that both saw null from each creating one. A null family name
	/// becomes an empty string.
	/// </summary>
	public virtual FontReference2 PrimaryReference()
	{
		if (primaryReference == null)
		{
			object obj = primaryLock;
			Monitor.Enter(obj);
			try
			{
				if (primaryReference == null)
				{
					primaryReference = new FontReference2(FamilyName() ?? string.Empty);
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}
		return primaryReference;
	}

	public virtual void PrimaryReference(FontReference2 value)
	{
		primaryReference = value;
	}

	/// <summary>
	/// This uses its own lock, so building this reference never waits on the primary one, although
	/// both start from the same family name.
	/// </summary>
	public virtual FontReference2 SecondaryReference()
	{
		if (secondaryReference == null)
		{
			object obj = secondaryLock;
			Monitor.Enter(obj);
			try
			{
				if (secondaryReference == null)
				{
					secondaryReference = new FontReference2(FamilyName() ?? string.Empty);
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}
		return secondaryReference;
	}

	FontReference2 IFont.ᜆ()
	{
		return SecondaryReference();
	}

	public virtual void SecondaryReference(FontReference2 value)
	{
		secondaryReference = value;
	}

	public virtual string StyleName()
	{
		return styleName;
	}

	/// <summary>
	/// Style is only recomputed here, so Style() reflects the most recent name passed to this
	/// setter.
	/// </summary>
	public virtual void StyleName(string value)
	{
		styleName = value;
		style = ParseStyle(styleName);
	}

	public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style()
	{
		return style;
	}

	LanvoDex.General.Paper.Font.Common.FontStyle IFont.ᜂ()
	{
		return Style();
	}

	iq IFont.ᜇ()
	{
		return metricsProvider;
	}

	public virtual eo GlyphCache()
	{
		return glyphCache;
	}

	eo IFont.ᜈ()
	{
		return GlyphCache();
	}

	public virtual sprᩞ NameTable()
	{
		return nameTable;
	}

	sprᩞ IFont.ᜉ()
	{
		return NameTable();
	}

	/// <summary>
	/// Any reference that is neither an index nor a name reference throws sprᨆ.
	/// </summary>
	public virtual sprᴤ ResolveGlyph(FontReference reference)
	{
		if (reference is sprᣤ indexReference)
		{
			return GlyphFromIndex(indexReference.ᜂ());
		}
		if (reference is sprἶ nameReference)
		{
			return GetGlyph(nameReference.ᜂ());
		}
		throw new sprᨆ(LanvoDex.Actions.PdfNamedAction.b("\u0002ÉÌμ{K\n`;9AåêÆ{@\u001bpl", 17));
	}

	sprᴤ IFont.ᜀ(FontReference reference)
	{
		return ResolveGlyph(reference);
	}

	/// <summary>
	/// An unknown name gives null instead of an exception.
	/// </summary>
	public sprᴤ GetGlyph(string name)
	{
		int index = IndexOfName(name);
		if (index != -1)
		{
			return GlyphFromIndex(index);
		}
		return null;
	}

	/// <summary>
	/// This gives -1 when the name table is not a sprẝ or lacks the name. Otherwise the stored
	/// value is cast to char, looked up again, and must come back as a sprᣤ, or the cast throws
	/// InvalidCastException.
	/// </summary>
	internal int IndexOfName(string name)
	{
		sprẝ names = NameTable() as sprẝ;
		if (names != null)
		{
			Hashtable hashtable = names.ᜁ();
			if (hashtable.ContainsKey(name))
			{
				sprᣤ indexReference = (sprᣤ)NameTable().ᜁ((char)(int)hashtable[name]);
				return indexReference.ᜂ();
			}
		}
		return -1;
	}

	public sprᴤ GlyphFromIndex(int index)
	{
		int start;
		int length;
		double scale;
		FontTable fontTable = Table();
		// Table() is the fallback when there are no tables or the charmap byte is out of range.
		// For example, with two tables and a byte of 3, Table() is used.
		if (tables != null && tables.Length != 0)
		{
			byte tableIndex = CharMap().ᜀ().ᜀ(index);
			if (tableIndex < tables.Length)
			{
				fontTable = tables[tableIndex];
			}
		}
		scale = fontTable.ᜁ().ᜀ;
		// start and length mark where this glyph's data sits in the buffer returned by
		// charMap.ᜇ().ᜀ().
		charMap.ᜇ().ᜀ(index, out start, out length);
		sprᢆ obj = new sprᢆ(Table().ᜂ().ᜌ);
		sprᴤ glyph = new sprᴤ();
		// The parser is attached and its canvas scaled before the data slice reaches obj.ᜁ. The
		// returned glyph is the instance handed to the parser.
		ContentStreamParser parser = new ContentStreamParser(obj, this, fontTable, glyph);
		obj.ᜀ(parser);
		parser.Canvas().ᜀ(scale);
		obj.ᜁ(new ElementBuffer(charMap.ᜇ().ᜀ(), start, length));
		return glyph;
	}

	FontReference[] IFont.ᜊ()
	{
		// This yields one index reference for each index from 0 to count minus 1. For example, a
		// count of 3 gives 0, 1 and 2.
		FontReference[] array = new FontReference[charMap.ᜇ().ᜅ()];
		int num = 0;
		for (int i = 0; i < charMap.ᜇ().ᜅ(); i++)
		{
			array[num] = new sprᣤ(i);
			num++;
		}
		return array;
	}

	public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType()
	{
		return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
	}

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFont.ᜋ()
	{
		return GlyphIdType();
	}

	spr᫃ IFont.ᜌ()
	{
		return owner;
	}

	/// <summary>
	/// Each character can map to several names, and every name found in the hashtable adds its
	/// glyph's width, so a character with two known names counts twice. Units are per 1000: a
	/// summed 500 at size 12 gives 6.0, and empty text gives 0.
	/// </summary>
	public double MeasureWidth(string text, double size)
	{
		double width = 0.0;
		Hashtable hashtable = ((sprẝ)NameTable()).ᜂ();
		for (int i = 0; i < text.Length; i++)
		{
			string[] array = hk.ᜀ().ᜀ((int)text[i]);
			string[] array2 = array;
			foreach (string key in array2)
			{
				if (hashtable.ContainsKey(key))
				{
					int glyphIndex = (int)hashtable[key];
					sprᴤ glyph = ResolveGlyph(new sprᣤ(glyphIndex));
					if (glyph != null)
					{
						width += glyph.ᜃ();
					}
				}
			}
		}
		return width * size / 1000.0;
	}

	/// <summary>
	/// The lowercased name is searched for two substrings that add Italic and Bold. When neither
	/// matches, or the name is null, the result is Regular.
	/// </summary>
	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string name)
	{
		LanvoDex.General.Paper.Font.Common.FontStyle result = default(LanvoDex.General.Paper.Font.Common.FontStyle);
		if (name != null)
		{
			string text = name.ToLower();
			if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("\n\u0015\u000b", 2)) != -1)
			{
				result |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
			if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("4\u001e", 2)) != -1)
			{
				result |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}
		}
		if (result == default(LanvoDex.General.Paper.Font.Common.FontStyle))
		{
			result = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
		}
		return result;
	}
}
