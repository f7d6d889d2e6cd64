/*
 * Represents a TrueType font as a glyph source: it maps character codes, glyph names or glyph
 * indices to glyph outlines and measures text width. CreateGlyph is the hub: it picks the source
 * font or a descendant font, reads a byte segment from the char map, and runs it through a
 * ContentStreamInterpreter into a new DocumentModel. Name lookups go through the cmap's name
 * tables, and ToGlyph turns the looked-up value into a glyph index. Name objects are created
 * lazily, and the style flags are derived from the font name.
 */
using Spire.License;
using LanvoDex.Tables;
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;


internal class TrueTypeFont : ResourceContainerBase, FontProgram3
{
	private string baseFontName;
	private string encodingName;
	private string fontName;
	private FontContext sourceFont;
	private FontContext[] descendantFonts;
	private FontStyle style;
	private FontTableReader tableReader;
	private CharMapTable2 charMap;
	private PageStreamAdapter fontMetricsInfo;
	private CmapTable2 cmapTable;
	private FieldDescriptor owner;
	private LocaleNames nameObject;
	private LocaleNames fallbackNameObject;
	private ArrayList listeners;
	private object nameObjectLock = new object();
	private object fallbackNameObjectLock = new object();
	/// <summary>
	/// The helper tables receive this font before owner is set. Style starts at 0 with no flags, so
	/// Style() returns 0 until FontName(string) is called.
	/// </summary>
	internal TrueTypeFont(FieldDescriptor owner)
	{
		tableReader = new FontTableReader(this);
		charMap = new CharMapTable2();
		fontMetricsInfo = new PageStreamAdapter(this);
		cmapTable = new CmapTable2(this);
		this.owner = owner;
		style = 0;
		listeners = new ArrayList();
	}
	internal CharMapTable2 CharMap()
	{
		
		return charMap;
	}
	internal FontContext[] DescendantFonts()
	{
		
		return descendantFonts;
	}
	internal void DescendantFonts(FontContext[] value)
	{
		
		descendantFonts = value;
	}
	public FontContext SourceFont()
	{
		
		return sourceFont;
	}
	public void SourceFont(FontContext value)
	{
		
		sourceFont = value;
	}
	internal ArrayList Listeners()
	{
		
		return listeners;
	}
	public KeyedItem DefaultFont()
	{
        
		return FontFactory4.ogx();
	}
	public virtual string EncodingName()
	{
        
		return encodingName;
	}
	public virtual void EncodingName(string value)
	{
        
		encodingName = value;
	}
	public virtual string BaseFontName()
	{
		
		return baseFontName;
	}
	public virtual void BaseFontName(string value)
	{
        
		baseFontName = value;
	}
	/// <summary>
	/// Uses double-checked locking so only one instance is built per font. It takes baseFontName as
	/// it is on the first call, and later BaseFontName changes do not update it.
	/// </summary>
	public virtual LocaleNames NameObject()
	{
		
		if (nameObject == null)
		{
			object obj = this.nameObjectLock;
			lock (obj)
			{
				if (this.nameObject == null)
				{
					this.nameObject = new LocaleNames((baseFontName != null) ? baseFontName : string.Empty);
				}
			}
		}
		return nameObject;
	}
    public virtual void NameObject(LocaleNames value)
	{
       
		nameObject = value;
	}
	/// <summary>
	/// Built lazily like NameObject, but guarded by its own lock, so the two never block each
	/// other.
	/// </summary>
	public virtual LocaleNames FallbackNameObject()
	{
       
		if (fallbackNameObject == null)
		{
			object obj = this.fallbackNameObjectLock;
			lock (obj)
			{
				if (this.fallbackNameObject == null)
				{
					fallbackNameObject = new LocaleNames((baseFontName != null) ? baseFontName : string.Empty);
				}
			}
		}
		return fallbackNameObject;
	}
	public virtual void FallbackNameObject(LocaleNames value)
	{
        
		fallbackNameObject = value;
	}
	public virtual string FontName()
	{
        
		return fontName;
	}
	/// <summary>
	/// Recomputes style each time, which keeps Style() consistent with the current name.
	/// </summary>
	public virtual void FontName(string value)
	{
        
		fontName = value;
		style = ParseStyle(fontName);
	}
	public virtual FontStyle Style()
	{
		
		return style;
	}
	public virtual DataSourceBase FontMetricsInfo()
	{
       
		return fontMetricsInfo;
	}
	public virtual IFontMetrics2 TableReader()
	{
        
		return tableReader;
	}
	public virtual ICharGlyphMap CmapTable()
	{
       
		return cmapTable;
	}
	/// <summary>
	/// Glyph indices are rendered directly and character wrappers go through a name lookup. Any
	/// other element type throws.
	/// </summary>
	public virtual DocumentModel GetGlyph(ComparableElement element)
	{
		ElementIdentity elementIdentity = element as ElementIdentity;
		if (ElementIdentity.IsNotEqualTo(elementIdentity, null))
		{
			return CreateGlyph(elementIdentity.Value);
		}
		CharWrapper charWrapper = element as CharWrapper;
		if (charWrapper != null)
		{
			return GetGlyphByName(charWrapper.uis());
		}
		throw new PdfFontException(LanvoDex.Actions.PdfNamedAction.b("", 15));
	}
	/// <summary>
	/// Returns a new identity only when the yqd() table holds a non-zero entry at that index. For
	/// example, if yqd()[5] is 12, index 5 becomes 12. Out-of-range indices, zero entries or
	/// missing tables return the input unchanged.
	/// </summary>
	private ComparableElement RemapGlyph(ComparableElement element)
	{
		if (CharMap() == null)
		{
			return element;
		}
		ElementIdentity elementIdentity = element as ElementIdentity;
		if (ElementIdentity.IsNotEqualTo(elementIdentity, null))
		{
			if (CharMap().aaqb() == null)
			{
				return element;
			}
			if (CharMap().aaqb().yqd() == null)
			{
				return element;
			}
			if (CharMap().aaqb().yqd().Length <= elementIdentity.Value)
			{
				return element;
			}
			int num = (int)CharMap().aaqb().yqd()[elementIdentity.Value];
			if (num != 0)
			{
				return new ElementIdentity(num);
			}
		}
		return element;
	}
	public DocumentModel GetGlyphByName(string name)
	{
		int num = GetGlyphIndex(name);
		if (num != -1)
		{
			return CreateGlyph(num);
		}
		return null;
	}
	/// <summary>
	/// Resolves the name to an int in adku(), then casts that int to a char and runs it through the
	/// cmap's ToGlyph. Returns -1 when the name or table is absent, and GetGlyphByName turns that
	/// into null.
	/// </summary>
	internal int GetGlyphIndex(string name)
	{
		CmapTable2 cmap = CmapTable() as CmapTable2;
		if (cmap != null)
		{
			Hashtable hashtable = cmap.adku();
			if (hashtable != null)
			{
				if (hashtable.ContainsKey(name))
				{
					ElementIdentity elementIdentity = (ElementIdentity)CmapTable().ToGlyph((char)((int)hashtable[name]));
					return elementIdentity.Value;
				}
			}
		}
		return -1;
	}
	public DocumentModel CreateGlyph(int glyphIndex)
	{
		double num = 0.0;
		FontContext fontContext = SourceFont();
		// With descendant fonts, an index failing the aiqi check yields null. Otherwise a byte
		// selects the descendant font, and an out-of-range byte leaves the source font in use.
		if (descendantFonts != null && descendantFonts.Length != 0)
		{
			if (!CharMap().aapu().aiqi(glyphIndex))
			{
				return null;
			}
			byte b = CharMap().aapu().aiqh(glyphIndex);
			if ((int)b < descendantFonts.Length)
			{
				fontContext = descendantFonts[(int)b];
			}
		}
		num = fontContext.amyv().asyv;
		// The two outputs bound the segment of aqdi() bytes that the interpreter later reads for
		// this glyph.
		charMap.aapz().aqdg(glyphIndex, out int num2, out int num3);
		GlyphDrawContext drawContext = new GlyphDrawContext(SourceFont().amyu().aaqp);
		DocumentModel glyph = new DocumentModel();
		ContentStreamInterpreter interpreter = new ContentStreamInterpreter(drawContext, this, fontContext, glyph);
		// The interpreter must be attached and its state seeded with the font's asyv value before
		// the byte buffer is handed to the draw context.
		drawContext.__n2c624232cdd221771294dfbb(interpreter);
		interpreter.CurrentState().ujq(num);
		drawContext.__n7902699be42c8a8e46fbbb45(new SegmentedByteBuffer(charMap.aapz().aqdi(), num2, num3));
		return glyph;
	}
	public ComparableElement[] GetAllGlyphs()
	{
		// Ids are just 0 through aqdh()-1, so num always equals i.
		ComparableElement[] array = new ComparableElement[charMap.aapz().aqdh()];
		int num = 0;
		for (int i = 0; i < charMap.aapz().aqdh(); i++)
		{
			array[num] = new ElementIdentity(i);
			num++;
		}
		return array;
	}
	public GlyphIDTypeEnum GlyphIdType()
	{
		
		return GlyphIDTypeEnum.Int32Index;
	}
	public FieldDescriptor Owner()
	{
       
		return owner;
	}
	/// <summary>
	/// Each character may expand to several glyph names, and every name found in the table adds its
	/// glyph's ujp() value. Names not in the table are skipped.
	/// </summary>
	public double GetTextWidth(string text, double fontSize)
	{
		double num = 0.0;
		Hashtable hashtable = ((CmapTable2)CmapTable()).__n5feceb66ffc86f38d952786c();
		for (int i = 0; i < text.Length; i++)
		{
			string[] array = CharEncoder.ukj().ukg((int)text[i]);
            foreach (string glyphName in array)
            {
                if (hashtable.ContainsKey(glyphName))
                {
                    int glyphIndex = (int)hashtable[glyphName];
                    DocumentModel glyph = GetGlyph(new ElementIdentity(glyphIndex));
                    if (glyph != null)
                    {
                        num += glyph.ujp();
                    }
                }
            }
		}
		// Sums are in thousandths of the font size. For example, a total of 1500 at size 12 gives
		// 18.
		return num * fontSize / 1000.0;
	}
	/// <summary>
	/// Matches on the lowercased name, so the markers are case-insensitive. Each match ORs in one
	/// flag, and a name that matches neither, or a null name, falls back to Regular.
	/// </summary>
	private FontStyle ParseStyle(string name)
    {
        FontStyle result = 0;
		if (name != null)
		{
			string text = name.ToLower();
			if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4)) != -1)
			{
				result |= FontStyle.Italic;
			}
			if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 4)) != -1)
			{
				result |= FontStyle.Bold;
			}
		}
		if (result == 0)
		{
			result = FontStyle.Regular;
		}
		return result;
	}
}
