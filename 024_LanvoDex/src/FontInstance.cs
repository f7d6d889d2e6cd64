/*
 * Holds one font's identity (name, label, family, derived style and lazily created cache keys) and
 * turns glyph ids into rendered runs. Encode sends a numeric CodePoint to CreateRun and a
 * GlyphCode's name to EncodeText, which resolves the name through the CMapMetrics tables and then
 * calls CreateRun. CreateRun picks per-glyph metrics from Glyphs through the cmap, or else uses
 * PrimaryGlyph, and drives a PdfPageProcessor over a GlyphStream into a new Viewport. MeasureWidth
 * sums the widths of such runs. CreateRun always reads PrimaryGlyph, so it must be set before any
 * encoding.
 */
using System.Collections;
using System;

internal class FontInstance : FontBase, Brush2
{
	/// <summary>
	/// Each lazily created key has its own lock, so creating Key never waits on AltKey.
	/// </summary>
	private object keyLock;
	private object altKeyLock;
	private FontContext context;
	private CmapTable cmap;
	private FontHandler handler;
	private FontDescriptorBase metrics;
	private FontSource fontSource;
	private LanvoDex.General.Paper.Font.Common.FontStyle style;
	private ArrayList items;
	private sprᬀ[] glyphs;
	private sprᬀ primaryGlyph;
	private string name;
	private string label;
	private CacheOwner key;
	private CacheOwner altKey;
	private string fontFamily;

	internal FontInstance(FontSource parentFont)
	{
		this.keyLock = new System.Object();
		this.altKeyLock = new System.Object();
		this.context = new sprἩ(this);
		this.cmap = new CmapTable();
		this.handler = new FontFlagsAdapter(this);
		this.metrics = new CMapMetrics(this);
		this.fontSource = parentFont;
		// Style is recomputed only by SetFontFamily; until then it stays 0 rather than Regular.
		this.style = 0;
		this.items = new ArrayList();
	}

	internal CmapTable Cmap
	{
		get { return cmap; }
	}

	internal sprᬀ[] Glyphs
	{
		get { return glyphs; }
	}

	/// <summary>
	/// A null or empty array makes CreateRun use PrimaryGlyph for every id, without the cmap check.
	/// </summary>
	internal void SetGlyphs(sprᬀ[] A_0)
	{
		glyphs = A_0;
	}

	public sprᬀ PrimaryGlyph
	{
		get { return primaryGlyph; }
	}

	public void SetPrimaryGlyph(sprᬀ A_0)
	{
		primaryGlyph = A_0;
	}

	internal System.Collections.ArrayList Items
	{
		get { return items; }
	}

	public NamedItem Provider
	{
		get { return Context2.ᜀ(); }
	}

	NamedItem Brush2.ᜂ()
	{
		return this.Provider;
	}

	public virtual string Name
	{
		get { return name; }
	}

	string Brush2.ᜅ()
	{
		return this.Name;
	}

	public virtual void SetName(string A_0)
	{
		name = A_0;
	}

	public virtual string Label
	{
		get { return label; }
	}

	string Brush2.ᜆ()
	{
		return this.Label;
	}

	public virtual void SetLabel(string A_0)
	{
		label = A_0;
	}

	public virtual CacheOwner Key
	{
		get {
			// The check runs outside and again inside the lock, so the lock is skipped once a key
			// exists and two threads cannot both assign one. The new key takes Label at that
			// moment, or an empty string when Label is null; a later SetLabel does not replace it.
			if (CacheOwner.ᜁ(key, (string)null))
			{
				lock (this.keyLock)
				{
					if (CacheOwner.ᜁ(key, (string)null))
						key = new CacheOwner(Label != null ? Label : string.Empty);
				}
			}
			return key;
		}
	}

	CacheOwner Brush2.ᜇ()
	{
		return this.Key;
	}

	public virtual void SetKey(CacheOwner A_0)
	{
		key = A_0;
	}

	public virtual CacheOwner AltKey
	{
		get {
			// Same lazy pattern as Key, under its own lock; both keys start from the same label
			// text but are separate objects.
			if (CacheOwner.ᜁ(altKey, (string)null))
			{
				lock (this.altKeyLock)
				{
					if (CacheOwner.ᜁ(altKey, (string)null))
						altKey = new CacheOwner(Label != null ? Label : string.Empty);
				}
			}
			return altKey;
		}
	}

	CacheOwner Brush2.ᜈ()
	{
		return this.AltKey;
	}

	public virtual void SetAltKey(CacheOwner A_0)
	{
		altKey = A_0;
	}

	public virtual string FontFamily
	{
		get { return fontFamily; }
	}

	string Brush2.ᜃ()
	{
		return this.FontFamily;
	}

	public virtual void SetFontFamily(string A_0)
	{
		fontFamily = A_0;
		// Style is derived here, so changing the family also resets Bold and Italic.
		style = ParseStyle(fontFamily);
	}

	public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style
	{
		get { return style; }
	}

	LanvoDex.General.Paper.Font.Common.FontStyle Brush2.ᜄ()
	{
		return this.Style;
	}

	FontHandler Brush2.ᜉ
	{
		get { return handler; }
	}

	public virtual FontContext Context
	{
		get { return context; }
	}

	FontContext Brush2.ᜊ()
	{
		return this.Context;
	}

	public virtual FontDescriptorBase Metrics
	{
		get { return metrics; }
	}

	FontDescriptorBase Brush2.ᜋ()
	{
		return this.Metrics;
	}

	public virtual Viewport Encode(ChangeInfo A_0)
	{
		CodePoint glypeID;
		GlyphCode charName;

		if (A_0 is CodePoint)
		{
			glypeID = (CodePoint)A_0;
			return CreateRun(glypeID.ᜂ());
		}

		if (A_0 is GlyphCode)
		{
			charName = (GlyphCode)A_0;
			return EncodeText(charName.ᜂ());
		}

		// Any id that is neither a CodePoint nor a GlyphCode ends here.
		throw new ParseException2(LanvoDex.Actions.PdfNamedAction.b("", 5));
	}

	Viewport Brush2.ᜀ(ChangeInfo A_0)
	{
		return this.Encode(A_0);
	}

	public Viewport EncodeText(string A_0)
	{
		int charId = GlyphIndexOf(A_0);
		if (-1 != charId)
		{
			return CreateRun(charId);
		}
		return null;
	}

	/// <summary>
	/// The name table from CMapMetrics.ᜁ() maps the name to an int, which is cast to char and
	/// passed to Metrics.ᜁ; the cast expects that result to be a CodePoint. Returns -1 when Metrics
	/// is not a CMapMetrics or the name is absent.
	/// </summary>
	internal int GlyphIndexOf(string A_0)
	{
		Hashtable gtabCharToGIDTable;

		if (Metrics is CMapMetrics)
		{
			CMapMetrics pdfSimpleFont = Metrics as CMapMetrics;
			gtabCharToGIDTable = pdfSimpleFont.ᜁ();

			if (gtabCharToGIDTable.ContainsKey(A_0))
			{
				return ((CodePoint)Metrics.ᜁ((char)(int)gtabCharToGIDTable[A_0])).ᜂ();
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns null only when Glyphs is non-empty and the cmap rejects the id. A byte index past
	/// the array, for example 3 with two glyphs, falls back to PrimaryGlyph.
	/// </summary>
	public Viewport CreateRun(int A_0)
	{
		sprᬀ glyphMetrics;
		glyphMetrics = PrimaryGlyph;

		if (null != glyphs && glyphs.Length != 0)
		{
			if (!Cmap.ᜀ().ᜁ(A_0))
			{
				return null;
			}

			byte b;
			b = Cmap.ᜀ().ᜀ(A_0);

			if (b < glyphs.Length)
			{
				glyphMetrics = glyphs[b];
			}
		}

		double advanceWidth;

		advanceWidth = glyphMetrics.ᜁ().ᜀ;

		int SID, nOrd;
		// SID and nOrd for this id are passed with the cmap table to the stream after the
		// processor is attached and its advance width is set.
		cmap.ᜇ().ᜀ(A_0, out SID, out nOrd);

		GlyphStream CData;
		CData = new GlyphStream(PrimaryGlyph.ᜂ().ᜌ);

		Viewport GI;
		GI = new Viewport();

		PdfPageProcessor CMode;
		CMode = new PdfPageProcessor(CData, this, glyphMetrics, GI);

		CData.ᜀ(CMode);

		CMode.Canvas.ᜀ(advanceWidth);

		CData.ᜁ(new spr᪻(cmap.ᜇ().ᜀ(), SID, nOrd));

		return GI;
	}

	ChangeInfo[] Brush2.ᜌ()
	{
		// Lists ids 0 through count−1 as CodePoints; nIndex always equals i.
		ChangeInfo[] glyphIds = new ChangeInfo[cmap.ᜇ().ᜅ()];
		int nIndex = 0;
		for (int i = 0; i < cmap.ᜇ().ᜅ(); i++)
		{
			glyphIds[nIndex] = new CodePoint(i);
			nIndex++;
		}
		return glyphIds;
	}

	public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IdType
	{
		get { return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index; }
	}

	LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum Brush2.ᜍ()
	{
		return this.IdType;
	}

	FontSource Brush2.ᜎ
	{
		get { return fontSource; }
	}

	/// <summary>
	/// For each character, tries each name AdobeGlyphList gives it and adds the width of the first
	/// name that maps to a CID and encodes to a non-null run; a character with no such name adds
	/// nothing. Metrics must be a CMapMetrics or the cast throws.
	/// </summary>
	public double MeasureWidth(string A_0, double A_1)
	{
		double width = 0;
		Hashtable unicodeToCID = ((CMapMetrics)Metrics).ᜂ();
		int i;
		for (i = 0; i < A_0.Length; i++)
		{
			string s;
			string[] chs = AdobeGlyphList.ᜀ().ᜀ((int)A_0[i]);
			for (int j = 0; j < chs.Length; j++)
			{
				s = chs[j];
				if (unicodeToCID.ContainsKey(s))
				{
					int cid = (int)unicodeToCID[s];
					Viewport glyphRender = Encode(new CodePoint(cid));
					if (glyphRender != null)
					{
						width += glyphRender.ᜃ();
						break;
					}
				}
			}
		}
		// The sum is taken per 1000 units of A_1, so a total of 500 at size 12 gives 500 × 12 /
		// 1000 = 6.
		return width * A_1 / 1000;
	}

	private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string A_0)
	{
		string name;
		LanvoDex.General.Paper.Font.Common.FontStyle fs;

		fs = 0;
		// A null family skips both substring checks on the lowercased name.
		if (null != A_0)
		{
			name = A_0.ToLower();

			if (name.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 14)) != -1)
			{
				fs |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
			}

			if (name.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 14)) != -1)
			{
				fs |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
			}
		}

		// No matched flag maps to Regular, so a value from here is never 0.
		if (fs == 0)
		{
			fs = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
		}
		return fs;
	}
}
