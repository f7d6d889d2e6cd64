/*
 * Represents an embedded PDF font whose glyph data, names, metrics and encoding are built on
 * demand from a FontProgram and exposed through IFontFace. Each explicit interface member forwards
 * to a virtual public member, so a subclass that overrides the public member changes what the
 * interface returns. The two name tables, the metrics reader and the glyph map are each created
 * lazily under their own lock. Glyph outlines come from running a char string through a
 * PostScriptObjectWriter paired with a ContentInterpreter, and Measure sums glyph widths over a
 * text.
 */
using System;
using System.Text;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

internal class PageFontBase: FontBase, IFontFace
{
	#region Fields

	private FontProgram fontProgram;

	private GlyphMap encoding;

	private FontMetricsReader metricsReader;

	private EmbeddedFontFile fontFile;
	/// <summary>
	/// Scratch buffer reused by every GetGlyphByIndex call: a char string is appended before
	/// running and removed afterwards.
	/// </summary>
	SegmentedByteArray glyphBuffer = new SegmentedByteArray();
	
	StreamLengthSource fontDescriptor;

    ArrayList pageList;

	private LanvoDex.General.Paper.Font.Common.FontStyle fontStyle;

	CultureNameTable nameTable;
	CultureNameTable fallbackNameTable;

	/// <summary>
	/// One lock per lazily built field, so building one of them does not wait on another.
	/// </summary>
	private object nameTableLock = new object();
	private object fallbackNameTableLock = new object();
	private object encodingLock = new object();
	private object metricsReaderLock = new object();

	#endregion

	#region Constructors

	/// <summary>
	/// Only the FontProgram and the StreamLengthSource descriptor are created here; the metrics
	/// reader, glyph map and name tables stay null until first read.
	/// </summary>
	internal PageFontBase(EmbeddedFontFile file)
	{
		fontProgram = new FontProgram();
		fontDescriptor = new StreamLengthSource(this);
		fontFile = file;
		pageList = new ArrayList();
		fontStyle = 0;

	}	

	#endregion

	#region Font program

	virtual internal FontProgram Glyphs
	{
		get
		{
			return fontProgram;
		}
		set
		{
			fontProgram = value;
		}
	}

	internal ArrayList GetPageList
    {
        get
        {
            return pageList;
        }
    }

	#endregion

	#region IFontFace implementations

	public KeyedItem GetFontInfo
	{
		get {return SharedRegistry.Options();}
	}

	KeyedItem IFontFace.Name
	{
		get {return GetFontInfo;}
	}

	/// <summary>
	/// This property represents the ﬀont name that is selected
	/// according to PDF Reference(ﬀont dictionary's entry BaseFont provides the ﬀont name)
	/// </summary>
	virtual public string PostScriptName
	{ 
		get
		{
			return Glyphs.Metrics.BaseFontName;
		}
	}

	/// <summary>
	/// This property represents the complete ﬀont name
	/// </summary>
	virtual public string FamilyName
	{ 
		get
		{
			return Glyphs.Name;
		}
	}

	string IFontFace.FullName
	{
		get {return FamilyName;}
	}

	virtual public CultureNameTable Metrics
	{
		get
		{
			// Double-checked creation: the outer test skips the lock once the table exists, and
			// the inner test stops two threads that both saw null from building it twice.
			if(nameTable == null)
			{
				lock(nameTableLock)
				{
					if(nameTable == null)
					{
						// The table is seeded from FamilyName, which in this class reads
						// Glyphs.Name.
						nameTable = new CultureNameTable(FamilyName);
					}
				}
			}
			return nameTable;
		}
		set
		{
            // Assigning null makes the next get build a fresh table.
            nameTable = value;
		}
	}

	CultureNameTable IFontFace.Ascent
	{
		get {return Metrics;}
	}

	/// <summary>
	/// Built the same way as Metrics but kept in its own field with its own lock, so the two tables
	/// start as separate objects.
	/// </summary>
	virtual public CultureNameTable Target
	{
		get
		{
			if(fallbackNameTable == null)
			{
				lock(fallbackNameTableLock)
				{
					if(fallbackNameTable == null)
					{
						fallbackNameTable = new CultureNameTable(FamilyName);
					}
				}
			}
			return fallbackNameTable;
		}
		set
		{
            fallbackNameTable = value;
		}
	}

	CultureNameTable IFontFace.Descent
	{
		get {return Target;}
	}

	virtual public string Style
	{
		get{return Glyphs.Metrics.FamilyName;}
	}

	string IFontFace.FamilyName
	{
		get{return Style;}
	}

	/// <summary>
	/// This property represents the font Style 
	/// </summary>
	virtual public FontStyle FullName
	{
		get{return DetectFontStyle();}
	}

	FontStyle IFontFace.Style
	{
		get{return FullName;}
	}

	virtual public IEncoding Descent
	{
		get{return fontDescriptor;}
	}

	IEncoding IFontFace.Metrics
	{
		get{return Descent;}
	}

	virtual public IMetricsSource GetMetrics
	{
		get
		{
			if(metricsReader == null)
			{
				lock(metricsReaderLock)
				{
					if(metricsReader == null)
						metricsReader = new FontMetricsReader(this);
				}
			}
			return metricsReader;
		}			
	}

	IMetricsSource IFontFace.Encoding
	{
		get {return GetMetrics;}
	}

	virtual public GlyphEncodingBase Ascent
	{
		get {
			if(encoding == null)
			{
				lock(encodingLock)
				{
				if(encoding == null)
					encoding = new GlyphMap(this);
				}
			}
			return encoding;
		}
	}

	GlyphEncodingBase IFontFace.Glyphs
	{
		get {return Ascent;}
	}

	public virtual GlyphOutline GetGlyph(string glyphName)
	{
		GlyphOutline glyph;
		// A name missing from NameIndex yields null rather than an exception.
		if(Glyphs.Charset.NameIndex.ContainsKey(glyphName))
		{
			glyph = GetGlyphByIndex((int)Glyphs.Charset.NameIndex[glyphName]);
		}
		else
		{
			glyph = null;
		}
		return glyph;
	}
	
	/// <summary>
	/// Builds the glyph outline of the char string at the given index.
	/// </summary>
	private GlyphOutline GetGlyphByIndex(int index)
	{
		// The index must lie within CharStrings, otherwise the array access throws.
		CharStringEntry charString = Glyphs.Charset.CharStrings[index];

		GlyphOutline rect = new GlyphOutline();
		PostScriptObjectWriter gs = new PostScriptObjectWriter(Glyphs.Context.Subroutines);
		// The interpreter gets the writer, this font and rect, and becomes the writer's Session,
		// so the commands run by the writer build up rect.
		ForwardingNode cs = new ContentInterpreter(gs,this,rect);
        gs.Session = cs;
		// The finally block removes the appended segment even when Run throws, leaving glyphBuffer
		// as it was before the call.
		try
		{
			glyphBuffer.Append(charString.Data);
			gs.Run(glyphBuffer);				
		}
		finally
		{
			glyphBuffer.RemoveLast();
		}
		return rect;
	}

	/// <summary>
	/// Gets the glyph outline for a glyph name key or a glyph index key.
	/// </summary>
	public virtual GlyphOutline GetGlyph(EquatableKey key)
	{
		// A NameKey is looked up by glyph name, an IntBox by char string index (Value2); any other
		// key type throws FontException.
		if(key is NameKey)
		{
			return GetGlyph(((NameKey)key).Value);
		}
		else if(key is IntBox)
		{
			return GetGlyphByIndex(((IntBox)key).Value2);
		}
		else
		{
			throw new FontException(LanvoDex.Actions.PdfNamedAction.DecryptString("ဿ", 5));
		}
	}

	public virtual EquatableKey[] Encoding()
	{
		// Stays null, not an empty array, when Charset or CharStrings is null; otherwise holds one
		// NameKey per char string in charset order.
		EquatableKey[] keys = null;
		if(Glyphs.Charset != null)
		{
			if(Glyphs.Charset.CharStrings != null)
			{
				keys = new EquatableKey[Glyphs.Charset.CharStrings.Length];
				int index = 0;
				CharStringEntry[] charStrings = Glyphs.Charset.CharStrings;
				for(int i = 0; i < charStrings.Length; i++)
				{
					CharStringEntry charString = charStrings[i];
					keys[index] = new NameKey(charString.Name);
					index++;
				}					
			}
		}
		return keys;
	}

	EquatableKey[] IFontFace.GlyphNames()
	{
		return Encoding();
	}

	virtual public GlyphIDTypeEnum GetGlyphIdType
	{
		//default is glyphname
		get {return GlyphIDTypeEnum.ASCIIStringName;}
	}

	GlyphIDTypeEnum IFontFace.GlyphIdType
	{
		get {return GetGlyphIdType;}
	}

	/// <summary>
	/// Gets the embedded font file.
	/// </summary>
	virtual public EmbeddedFontFile Source
	{ 
		get
		{
			return fontFile;
		}
	}

	EmbeddedFontFile IFontFace.Charset
	{
		get {return Source;}
	}
	#endregion


	#region internal method

	/// <summary>
	/// Each character's candidate names from SingletonHost are tried in order, and the first one
	/// that gives a width is used. OpenType fonts read the width from FontMetricsReader, where 0
	/// counts as missing; other fonts map the name through charIndexTable and take the outline's
	/// Advance. A character with no usable name adds nothing, and text must not be null.
	/// </summary>
	public double Measure(string text,double fontSize)
	{
		double width = 0;			
		Hashtable charIndexTable = ((GlyphMap)Ascent).BuildCharIndexTable();
		for(int i = 0; i < text.Length; i++)
		{				    
			string[] glyphNames = SingletonHost.GetInstance().GetNames((int)text[i]);
			for(int j = 0; j < glyphNames.Length; j++)
			{
				string glyphName = glyphNames[j];
				if(this is OpenTypeFont)
				{
					double glyphWidth = ((FontMetricsReader)GetMetrics).MeasureGlyph(new NameKey(glyphName));
					if(glyphWidth != 0)
					{
						width += glyphWidth;
						break;
					}
				}
				else if(charIndexTable.ContainsKey(glyphName))
				{
					GlyphOutline glyph = GetGlyph(new IntBox((int)charIndexTable[glyphName]));
					if(glyph != null)
					{
						width += glyph.Advance;
						break;
					}
				}
			}
		}			
		// Widths are in 1000ths of the font size: a total of 1500 at size 12 gives 1500 * 12 /
		// 1000 = 18.
		return  width*fontSize/1000d;

	}

	#endregion

	#region private method

	/// <summary>
	/// This function is used to get the font style according to the ﬀont name and the italic angle.
	/// If neither of them indicates a style, the ﬀont style will be "regular".
	/// </summary>
	private LanvoDex.General.Paper.Font.Common.FontStyle DetectFontStyle()
	{
		// Bold and Italic are OR'd into an initially empty flag set from substrings of the
		// lower-cased family name, and a nonzero italic angle also sets Italic. When the name is
		// null the angle is never checked, so a null name with angle -12 still yields Regular.
		FontStyle outFontStyle = 0;
        string tempFontName = Glyphs.Metrics.FamilyName;
		double italicAngle = Glyphs.Metrics.ItalicAngle;

		if(tempFontName != null)
		{
			string lowerFontName = tempFontName.ToLower();
			if(lowerFontName.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ဿ", 19)) != -1)
			{
				outFontStyle |= FontStyle.Bold;
			}

			if(italicAngle != 0 ||
				lowerFontName.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ဿ", 19)) != -1 ||
				lowerFontName.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ဿ", 19)) != -1)
			{
				outFontStyle |= FontStyle.Italic;
			}
		}

		if(outFontStyle == 0)
		{
			outFontStyle = FontStyle.Regular;
		}

		return outFontStyle;
	}

	#endregion
}
