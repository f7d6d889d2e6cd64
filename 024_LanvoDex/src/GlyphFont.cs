/*
 * Exposes a font through the ts interface, turning glyph names, character codes and glyph indices
 * into sprἛ results built through a PathWriter. The constructor creates its own metrics reader,
 * cmap table, encoding reader and glyph-name table, each given this font. The glyph array and
 * default glyph are supplied later through setters, and GetGlyphByIndex needs the default glyph.
 * Name lookups go through the glyph-name table's hashtable to a GlyphIndex and then to
 * GetGlyphByIndex. The two layout objects are created on first use from BaseName.
 */
using System;
using System.Collections;
using System.Threading;
using LanvoDex.General.Paper.Font.Common;

internal class GlyphFont : sprᲇ, ts
{
	/// <summary>
	/// Each lazy layout getter has its own lock, so creating one layout never waits on the other.
	/// </summary>
	private object cachedLayoutLock;
	private object sharedLayoutLock;
	private TableReader reader;
	private CmapTable cmapTable;
	private EncodingReader encodingReader;
	private GlyphNameTable glyphNameTable;
	private sprᴞ owner;
	private FontStyle style;
	private ArrayList pending;
	private spr᭰[] glyphs;
	private spr᭰ defaultGlyph;
	private string familyName;
	private string baseName;
	private string styleName;
	private LayoutInfo cachedLayout;
	private LayoutInfo sharedLayout;

	internal CmapTable CmapTable()
	{
		return cmapTable;
	}

	internal GlyphFont(sprᴞ A_0)
	{
		cachedLayoutLock = new object();
		sharedLayoutLock = new object();
		reader = new FontMetrics(this);
		cmapTable = new CmapTable();
		encodingReader = new EncodingReader(this);
		glyphNameTable = new GlyphNameTable(this);
		owner = A_0;
		style = default(FontStyle);
		pending = new ArrayList();
	}

	internal spr᭰[] GetGlyphIds()
	{
		return glyphs;
	}

	internal void Glyphs(spr᭰[] A_0)
	{
		glyphs = A_0;
	}

	public spr᭰ DefaultGlyph()
	{
		return defaultGlyph;
	}

	public void DefaultGlyph(spr᭰ A_0)
	{
		defaultGlyph = A_0;
	}

	internal ArrayList Pending()
	{
		return pending;
	}

	public sprḌ Descriptor()
	{
		return sprị.ᜀ();
	}

	sprḌ ts.ᜀ()
	{
		return this.Descriptor();
	}

	public virtual string FamilyName()
	{
		return familyName;
	}

	string ts.ᜃ()
	{
		return this.FamilyName();
	}

	public virtual void FamilyName(string A_0)
	{
		familyName = A_0;
	}

	public virtual string BaseName()
	{
		return baseName;
	}

	string ts.ᜄ()
	{
		return this.BaseName();
	}

	public virtual void BaseName(string A_0)
	{
		baseName = A_0;
	}

	public virtual LayoutInfo CachedLayout()
	{
		// The same check runs again after the lock is taken, so a caller that waited does not
		// replace a layout another thread has just created.
		if (LayoutInfo.ᜁ(this.cachedLayout, (string)null))
		{
			object layoutLock = this.cachedLayoutLock;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(layoutLock, ref lockTaken);
				if (LayoutInfo.ᜁ(this.cachedLayout, (string)null))
				{
					// A null BaseName gives a layout built from an empty string.
					this.cachedLayout = new LayoutInfo((BaseName() != null) ? BaseName() : string.Empty);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(layoutLock);
				}
			}
		}
		return this.cachedLayout;
	}

	public virtual void CachedLayout(LayoutInfo A_0)
	{
		cachedLayout = A_0;
	}

	public virtual LayoutInfo SharedLayout()
	{
		if (LayoutInfo.ᜁ(sharedLayout, (string)null))
		{
			object layoutLock = this.sharedLayoutLock;
			bool lockTaken = false;
			try
			{
				Monitor.Enter(layoutLock, ref lockTaken);
				if (LayoutInfo.ᜁ(sharedLayout, (string)null))
				{
					sharedLayout = new LayoutInfo((BaseName() != null) ? BaseName() : string.Empty);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(layoutLock);
				}
			}
		}
		return sharedLayout;
	}

	LayoutInfo ts.ᜆ()
	{
		return this.SharedLayout();
	}

	public virtual void SharedLayout(LayoutInfo A_0)
	{
		sharedLayout = A_0;
	}

	public virtual string StyleName()
	{
		return styleName;
	}

	public virtual void StyleName(string A_0)
	{
		styleName = A_0;
		// Style is re-derived on every set. Before the first set it holds default(FontStyle), not
		// the Regular fallback that ParseStyle applies.
		style = ParseStyle(styleName);
	}

	public virtual FontStyle Style()
	{
		return style;
	}

	FontStyle ts.ᜂ()
	{
		return this.Style();
	}

	sprẑ ts.ᜇ()
	{
		return encodingReader;
	}

	public virtual TableReader Reader()
	{
		return reader;
	}

	TableReader ts.ᜈ()
	{
		return this.Reader();
	}

	public virtual sprṦ Handle()
	{
		return glyphNameTable;
	}

	sprṦ ts.ᜉ()
	{
		return this.Handle();
	}

	/// <summary>
	/// A CharCode's string goes through name lookup, and a GlyphIndex goes straight to index
	/// lookup. Any other key type throws.
	/// </summary>
	public virtual sprἛ ResolveGlyph(sprᷞ A_0)
	{
		if (A_0 as CharCode != null)
		{
			return GetGlyph(((CharCode)A_0).ᜂ());
		}
		if (A_0 is GlyphIndex)
		{
			return GetGlyphByIndex(((GlyphIndex)A_0).ᜂ());
		}
		throw new spr᭭("Hidden type LanvoDex.Actions.PdfNamedAction, a8fd29b6f16f6ba5{6431F152F81FCAAD}");
	}

	sprἛ ts.ᜀ(sprᷞ A_0)
	{
		return this.ResolveGlyph(A_0);
	}

	public sprἛ GetGlyph(string A_0)
	{
		// An unknown name returns null rather than the default glyph.
		int num = IndexOfName(A_0);
		if (num != -1)
		{
			return GetGlyphByIndex(num);
		}
		return null;
	}

	/// <summary>
	/// Uses two steps: the hashtable maps the name to a char, and the table maps that char to a
	/// GlyphIndex whose number is returned. Returns -1 if the name is absent.
	/// </summary>
	internal int IndexOfName(string A_0)
	{
		if (Handle() is GlyphNameTable nameTable)
		{
			Hashtable hashtable = nameTable.ᜁ();
			if (hashtable.ContainsKey(A_0))
			{
				return ((GlyphIndex)Handle().ᜁ((char)(int)hashtable[A_0])).ᜂ();
			}
		}
		return -1;
	}

	/// <summary>
	/// With no glyph array the default glyph is used. Otherwise, indices the cmap rejects return
	/// null.
	/// </summary>
	public sprἛ GetGlyphByIndex(int A_0)
	{
		double num = 0.0;
		spr᭰ val = DefaultGlyph();
		if (glyphs != null && glyphs.Length != 0)
		{
			if (!CmapTable().ᜀ().ᜁ(A_0))
			{
				return null;
			}
			byte b = CmapTable().ᜀ().ᜀ(A_0);
			// For example, with three glyphs a mapped byte of 2 selects glyphs[2], while 5 keeps
			// the default glyph.
			if (b < glyphs.Length)
			{
				val = glyphs[b];
			}
		}
		// DefaultGlyph must be set before this call, because this line and the PathWriter below
		// dereference the chosen or default glyph.
		num = val.ᜁ().ᜀ;
		cmapTable.ᜇ().ᜀ(A_0, out int A_3, out int A_4);
		PathWriter writer = new PathWriter(DefaultGlyph().ᜂ().ᜌ);
		sprἛ result = new sprἛ();
		sprᾋ l_ = new sprᾋ(writer, this, val, result);
		// The builder is registered with the writer before its value and metrics are set. The
		// result object handed to the builder is the one returned.
		writer.ᜀ(l_);
		l_.kbn().ᜀ(num);
		writer.ᜁ(new TextMetrics(cmapTable.ᜇ().ᜀ(), A_3, A_4));
		return result;
	}

	sprᷞ[] ts.ᜊ()
	{
		// Lists each index from zero up to the cmap count; a count of 3 yields GlyphIndex 0, 1 and
		// 2.
		sprᷞ[] array = new sprᷞ[cmapTable.ᜇ().ᜅ()];
		int num = 0;
		for (int num2 = 0; num2 < cmapTable.ᜇ().ᜅ(); num2++)
		{
			array[num] = new GlyphIndex(num2);
			num++;
		}
		return array;
	}

	public GlyphIDTypeEnum GlyphIdType()
	{
		return GlyphIDTypeEnum.Int32Index;
	}

	GlyphIDTypeEnum ts.ᜋ()
	{
		return this.GlyphIdType();
	}

	sprᴞ ts.ᜌ()
	{
		return owner;
	}

	/// <summary>
	/// Adds ᜃ() for every name that CharNameTable lists for a character and the hashtable holds, so
	/// a character with two known names counts twice. The total is treated as thousandths of A_1: a
	/// sum of 500 with A_1 = 12 returns 6.
	/// </summary>
	public double MeasureWidth(string A_0, double A_1)
	{
		double num = 0.0;
		Hashtable hashtable = ((GlyphNameTable)Handle()).ᜂ();
		for (int i = 0; i < A_0.Length; i++)
		{
			// Each char is cast to its UTF-16 code unit, so a surrogate pair is looked up as two
			// separate units.
			string[] array = CharNameTable.ᜀ().ᜀ((int)A_0[i]);
			foreach (string key in array)
			{
				if (hashtable.ContainsKey(key))
				{
					int num2 = (int)hashtable[key];
					sprἛ glyph = ResolveGlyph(new GlyphIndex(num2));
					if (glyph != null)
					{
						num += glyph.ᜃ();
					}
				}
			}
		}
		return num * A_1 / 1000.0;
	}

	/// <summary>
	/// Searches the lowercased name for two fixed substrings, adding Italic or Bold for each one
	/// found. A null name, or a name with neither substring, returns Regular.
	/// </summary>
	private FontStyle ParseStyle(string A_0)
	{
		FontStyle fontStyle = default(FontStyle);
		if (A_0 != null)
		{
			string text = A_0.ToLower();
			if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("Āāăāࠚ܎܊ܖܖ݌ݘܜݎܜݘ", 19)) != -1)
			{
				fontStyle |= FontStyle.Italic;
			}
			if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("Āāăāࠎ܄܆ܜ܊ܘܘܐ", 19)) != -1)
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
