/*
 * Holds one font's glyph program data, metrics, encoding tables and names, and builds glyph
 * outlines and text widths from them. GetGlyph sends numeric ids straight to CreateGlyph, while
 * names go through IndexOfName, which maps a name to a character code and then to a glyph id.
 * CreateGlyph picks a FontDict for the glyph, finds its byte range in the glyph table and runs
 * those bytes through a reader that feeds a subsetter, which draws the outline. MeasureText adds
 * up advance widths of glyphs found by name. Setting StyleName also recomputes Style.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

internal class FontBase : FontObject, IFont
{
	/// <summary>
	/// fontLock guards the lazy creation of regularFont, and cacheLock guards alternateFont.
	/// </summary>
	private object fontLock;
	private object cacheLock;
	private GlyphCollection glyphCollection;
	private FontMetrics fontMetrics;
	private GlyphNameTable nameTable;
	private EncodingInfo encodingTable;
	private IDocument document;
	private FontStyle fontStyle;
	private ArrayList glyphSlots;
	private string fontName;
	private string postScriptName;
	private string styleName;
	private FontDict defaultGlyph;
	/// <summary>
	/// CreateGlyph indexes this with the font selector's byte for a glyph. When it is null, empty
	/// or too short, DefaultGlyph is used instead.
	/// </summary>
	private FontDict[] glyphIds;
	private FontKey regularFont;
	private FontKey alternateFont;

	internal FontBase(IDocument document)
	{
		this.fontLock = new object();
		this.cacheLock = new object();
		this.glyphCollection = new FontGlyphCollection(this);
		this.fontMetrics = new FontMetrics();
		this.nameTable = new GlyphNameTable(this);
		this.encodingTable = new EncodingTable(this);
		this.document = document;
		this.fontStyle = default(FontStyle);
		this.glyphSlots = new ArrayList();
	}

	internal FontMetrics Metrics
	{
		get
		{
			return this.fontMetrics;
		}
	}

	internal FontDict[] GlyphIds
	{
		get
		{
			return this.glyphIds;
		}
		set
		{
			this.glyphIds = value;
		}
	}

	public FontDict DefaultGlyph
	{
		get
		{
			return this.defaultGlyph;
		}
		set
		{
			this.defaultGlyph = value;
		}
	}

	internal ArrayList GlyphSlots
	{
		get
		{
			return this.glyphSlots;
		}
	}

	public IGlyphSet DefaultEncoding
	{
		get
		{
			return StandardGlyphSet.GetDefault();
		}
	}

	IGlyphSet IFont.DefaultEncoding
	{
		get
		{
			return this.DefaultEncoding;
		}
	}

	public virtual string PostScriptName
	{
		get
		{
			return this.postScriptName;
		}
		set
		{
			this.postScriptName = value;
		}
	}

	string IFont.PostScriptName
	{
		get
		{
			return this.PostScriptName;
		}
	}

	public virtual string FontName
	{
		get
		{
			return this.fontName;
		}
		set
		{
			this.fontName = value;
		}
	}

	string IFont.FontName
	{
		get
		{
			return this.FontName;
		}
	}

	public virtual FontKey RegularFont
	{
		get
		{
			// The unlocked check skips the lock once the key exists. The second check inside the
			// lock stops two threads from both creating it. A null FontName gives a key built from
			// an empty string. Assigning null through the setter makes the next read build a new
			// key.
			if (this.regularFont == null)
			{
				lock (this.fontLock)
				{
					if (this.regularFont == null)
					{
						this.regularFont = new FontKey(this.FontName != null ? this.FontName : string.Empty);
					}
				}
			}
			return this.regularFont;
		}
		set
		{
			this.regularFont = value;
		}
	}

	public virtual FontKey AlternateFont
	{
		get
		{
			if (this.alternateFont == null)
			{
				lock (this.cacheLock)
				{
					if (this.alternateFont == null)
					{
						this.alternateFont = new FontKey(this.FontName != null ? this.FontName : string.Empty);
					}
				}
			}
			return this.alternateFont;
		}
		set
		{
			this.alternateFont = value;
		}
	}

	FontKey IFont.AlternateFont
	{
		get
		{
			return this.AlternateFont;
		}
	}

	public virtual string StyleName
	{
		get
		{
			return this.styleName;
		}
		set
		{
			this.styleName = value;
			// Style is derived only here, so it stays default(FontStyle) until StyleName is first
			// set.
			this.fontStyle = this.GetFontStyle(this.styleName);
		}
	}

	public virtual FontStyle Style
	{
		get
		{
			return this.fontStyle;
		}
	}

	FontStyle IFont.Style
	{
		get
		{
			return this.Style;
		}
	}

	IFontMetricsSource IFont.MetricsSource
	{
		get
		{
			return this.nameTable;
		}
	}

	public virtual GlyphCollection GlyphCollection
	{
		get
		{
			return this.glyphCollection;
		}
	}

	GlyphCollection IFont.GlyphCollection
	{
		get
		{
			return this.GlyphCollection;
		}
	}

	public virtual EncodingInfo EncodingInfo
	{
		get
		{
			return this.encodingTable;
		}
	}

	EncodingInfo IFont.EncodingInfo
	{
		get
		{
			return this.EncodingInfo;
		}
	}

	/// <summary>
	/// A null or unsupported reference type fails both casts and throws. A name that is not found
	/// returns null instead.
	/// </summary>
	public virtual GlyphOutline GetGlyph(IGlyphRef glyph)
	{
		GlyphId glyphId = glyph as GlyphId;
		if (glyphId != null)
		{
			return this.CreateGlyph(glyphId.Id);
		}
		NamedGlyph namedGlyph = glyph as NamedGlyph;
		if (namedGlyph != null)
		{
			return this.GetGlyphByName(namedGlyph.Name);
		}
		throw new GlyphLookupException("Unsupported glyph reference.");
	}

	GlyphOutline IFont.GetGlyph(IGlyphRef glyph)
	{
		return this.GetGlyph(glyph);
	}

	public GlyphOutline GetGlyphByName(string name)
	{
		int index = this.IndexOfName(name);
		if (index == -1)
		{
			return null;
		}
		return this.CreateGlyph(index);
	}

	internal int IndexOfName(string name)
	{
		// EncodingInfo is virtual, so a subclass override decides which table is searched. A
		// non-EncodingTable result gives -1.
		EncodingTable table = this.EncodingInfo as EncodingTable;
		if (table != null)
		{
			Hashtable nameCodes = table.GetNameCodes();
			if (nameCodes.ContainsKey(name))
			{
				// The stored code is unboxed as int and then narrowed to char. The cast then needs
				// MapCharacter to return a GlyphId for that character.
				GlyphId glyphId = (GlyphId)this.EncodingInfo.MapCharacter((char)(int)nameCodes[name]);
				return glyphId.Id;
			}
		}
		return -1;
	}

	public GlyphOutline CreateGlyph(int glyphId)
	{
		FontDict fontDict = this.DefaultGlyph;
		if (this.glyphIds != null && this.glyphIds.Length != 0)
		{
			// With three dicts, index 2 selects glyphIds[2], while index 5 keeps DefaultGlyph.
			byte index = this.Metrics.GetFontSelector().GetFontIndex(glyphId);
			if (index < this.glyphIds.Length)
			{
				fontDict = this.glyphIds[index];
			}
		}
		// The scale comes from the chosen dict's font matrix and is applied to the path before
		// Read, so all drawn coordinates come out scaled.
		double scale = fontDict.GetFontMatrix().Scale;
		int start;
		int end;
		this.fontMetrics.GetGlyphTable().GetRange(glyphId, out start, out end);
		// The subroutine count is always taken from DefaultGlyph's private data, even when another
		// dict was chosen.
		GlyphProgramReader reader = new GlyphProgramReader(this.DefaultGlyph.GetPrivateData().SubroutineCount);
		GlyphOutline outline = new GlyphOutline();
		FontSubsetter subsetter = new FontSubsetter(reader, this, fontDict, outline);
		// Reader and subsetter refer to each other. The sink must be set before Read, or the
		// decoded commands have nowhere to go.
		reader.SetSink(subsetter);
		subsetter.GetPath().Scale(scale);
		reader.Read(new ByteRange(this.fontMetrics.GetGlyphTable().GetData(), start, end));
		return outline;
	}

	IGlyphRef[] IFont.BuildGlyphArray()
	{
		// The result holds one GlyphId per index, with i and j moving together. A GlyphCount of 3
		// yields ids 0, 1 and 2.
		IGlyphRef[] result = new IGlyphRef[this.fontMetrics.GetGlyphTable().GlyphCount];
		int i = 0;
		int j = 0;
		while (j < this.fontMetrics.GetGlyphTable().GlyphCount)
		{
			result[i] = new GlyphId(j);
			i++;
			j++;
		}
		return result;
	}

	public GlyphIDTypeEnum GlyphIdType
	{
		get
		{
			return GlyphIDTypeEnum.Int32Index;
		}
	}

	GlyphIDTypeEnum IFont.GlyphIdType
	{
		get
		{
			return this.GlyphIdType;
		}
	}

	IDocument IFont.Document
	{
		get
		{
			return this.document;
		}
	}

	public double MeasureText(string glyphCodes, double fontSize)
	{
		double width = 0.0;
		// The cast throws if EncodingInfo is not an EncodingTable.
		Hashtable nameGlyphIndex = ((EncodingTable)this.EncodingInfo).GetNameGlyphIndex();
		for (int u = 0; u < glyphCodes.Length; u++)
		{
			string[] glyphNames = CharMap.Instance().GetGlyphNames(glyphCodes[u]);
			// Candidate names are tried in order. The first one present in the index with a
			// non-null outline counts, and a character with no match adds nothing. GetGlyph is
			// virtual, so an override that returns null moves on to the next name.
			for (int oo = 0; oo < glyphNames.Length; oo++)
			{
				string unicodename = glyphNames[oo];
				if (nameGlyphIndex.ContainsKey(unicodename))
				{
					int indx = (int)nameGlyphIndex[unicodename];
					GlyphOutline glyph = this.GetGlyph(new GlyphId(indx));
					if (glyph != null)
					{
						width += glyph.GetAdvanceWidth();
						break;
					}
				}
			}
		}
		// Advances are in thousandths of the font size: a total of 1500 at size 12 gives 1500 × 12
		// / 1000 = 18.
		return (width * fontSize / 1000.0);
	}

	/// <summary>
	/// The match ignores case and looks for substrings: "medium" adds Bold and "italic" adds
	/// Italic. "MediumItalic" gives Bold|Italic, while null or neither word gives Regular.
	/// </summary>
	private FontStyle GetFontStyle(string name)
	{
		FontStyle fontStyles = default(FontStyle);
		if (name != null)
		{
			string lowercaseName = name.ToLower();
			if (lowercaseName.IndexOf("medium") != -1)
			{
				fontStyles |= FontStyle.Bold;
			}
			if (lowercaseName.IndexOf("italic") != -1)
			{
				fontStyles |= FontStyle.Italic;
			}
		}
		if (fontStyles == default(FontStyle))
		{
			fontStyles = FontStyle.Regular;
		}
		return fontStyles;
	}
}
