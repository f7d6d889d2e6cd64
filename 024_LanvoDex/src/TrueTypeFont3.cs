/*
 * Holds one TrueType or OpenType font's names, metrics, character map and kerning table, and turns
 * them into widths, glyph indexes and glyph strings. Metrics are stored in font design units, and
 * ScaleToSize converts them to a given size. CharMap, UnitsPerEm and KerningPairs must be assigned
 * before the width, glyph and kerning methods are called, because those methods use them directly.
 * LoadNames fills the name fields that FontKey and CreateIdentifier later read. CreateWriter
 * chooses one of three writer types from the embedding argument and the OpenType flag.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;
using System;
using System.Collections;
using System.Drawing;
using System.Text;

#pragma warning disable 1591

internal class TrueTypeFont3
{
	private int ascent;
	private int descent;
	private string familyName;
	private string fullName;
	private CharacterMap charMap;
	private bool isOpenType;
	private bool isVertical;
	/// <summary>
	/// Maps a KerningKey built from two glyph indexes to a boxed int adjustment in design units, as
	/// GetKerning reads it.
	/// </summary>
	private Hashtable kerningPairs;
	private string postScriptName;
	private FontStyle style;
	private string subFamilyName;
	/// <summary>
	/// Caches the key that the FontKey getter builds.
	/// </summary>
	private string fontKey;
	private int weight;
	private byte[] fontData;
	private bool isInitialized;
	private Os2Table os2;
	/// <summary>
	/// Divisor for every conversion from design units in ScaleToSize.
	/// </summary>
	private int unitsPerEm;
	private int lineGap;
	private int xMin;
	private int yMin;
	private int xMax;
	private int yMax;
	private int underlinePosition;
	private int underlineThickness;
	private int strikeoutPosition;
	private int strikeoutSize;
	private int capHeight;
	private int xHeight;
	private int averageWidth;
	private float italicAngle;
	private FontTableBase fontTable;
	private bool isSubsetted;
	private DataSourceBase source;
	private bool isFromFile;
	private bool isCustom;
	private bool isCached;

	internal bool IsInitialized
	{
		get { return isInitialized; }
		set { isInitialized = value; }
	}

	public string FamilyName
	{
		get { return familyName; }
	}

	public string SubFamilyName
	{
		get { return subFamilyName; }
	}

	public string FullName
	{
		get { return fullName; }
	}

	public Os2Table Os2
	{
		get { return os2; }
		set { os2 = value; }
	}

	public string PostScriptName
	{
		get { return postScriptName; }
		set { postScriptName = value; }
	}

	/// <summary>
	/// Returns null when there is no source. A NameRecord source supplies its own identifier, and
	/// any other source gets one built from the names and style.
	/// </summary>
	public string Identifier
	{
		get
		{
			if (Source == null)
			{
				return null;
			}
			if (Source is NameRecord)
			{
				return ((NameRecord)(object)Source).ahst();
			}
			return this.CreateIdentifier();
		}
	}

	public CharacterMap CharMap
	{
		get { return charMap; }
		set { charMap = value; }
	}

	public FontStyle Style
	{
		get { return style; }
		set { style = value; }
	}

	public byte[] FontData
	{
		get { return fontData; }
		set { fontData = value; }
	}

	public bool IsBold
	{
		get { return (style & FontStyle.Bold) != 0; }
	}

	public bool IsItalic
	{
		get { return (style & FontStyle.Italic) != 0; }
	}

	public int UnitsPerEm
	{
		get { return unitsPerEm; }
		set { unitsPerEm = value; }
	}

	public int Ascent
	{
		get { return ascent; }
		set { ascent = value; }
	}

	public int Descent
	{
		get { return descent; }
		set { descent = value; }
	}

	public int Weight
	{
		get { return weight; }
		set { weight = value; }
	}

	/// <summary>
	/// Adds ascent and descent as they are stored, so 800 and 200 give 1000.
	/// </summary>
	public int Height
	{
		get { return ascent + descent; }
	}

	public int LineGap
	{
		get { return lineGap; }
		set { lineGap = value; }
	}

	public int XMin
	{
		get { return xMin; }
		set { xMin = value; }
	}

	public int YMin
	{
		get { return yMin; }
		set { yMin = value; }
	}

	public int XMax
	{
		get { return xMax; }
		set { xMax = value; }
	}

	public int YMax
	{
		get { return yMax; }
		set { yMax = value; }
	}

	public int UnderlinePosition
	{
		get { return underlinePosition; }
		set { underlinePosition = value; }
	}

	public int UnderlineThickness
	{
		get { return underlineThickness; }
		set { underlineThickness = value; }
	}

	public int StrikeoutPosition
	{
		get { return strikeoutPosition; }
		set { strikeoutPosition = value; }
	}

	public int StrikeoutSize
	{
		get { return strikeoutSize; }
		set { strikeoutSize = value; }
	}

	public int CapHeight
	{
		get { return capHeight; }
		set { capHeight = value; }
	}

	public int XHeight
	{
		get { return xHeight; }
		set { xHeight = value; }
	}

	public int AverageWidth
	{
		get { return averageWidth; }
		set { averageWidth = value; }
	}

	public float ItalicAngle
	{
		get { return italicAngle; }
		set { italicAngle = value; }
	}

	internal FontTableBase FontTable
	{
		get { return fontTable; }
		set { fontTable = value; }
	}

	internal bool IsSubsetted
	{
		get { return isSubsetted; }
		set { isSubsetted = value; }
	}

	internal bool IsOpenType
	{
		get { return isOpenType; }
		set { isOpenType = value; }
	}

	internal bool IsVertical
	{
		get { return isVertical; }
		set { isVertical = value; }
	}

	public DataSourceBase Source
	{
		get { return source; }
		set { source = value; }
	}

	public bool IsFromFile
	{
		get { return isFromFile; }
		set { isFromFile = value; }
	}

	public bool IsCustom
	{
		get { return isCustom; }
		set { isCustom = value; }
	}

	internal Hashtable KerningPairs
	{
		get { return kerningPairs; }
		set { kerningPairs = value; }
	}

	internal bool IsCached
	{
		get { return isCached; }
		set { isCached = value; }
	}

	internal string FontKey
	{
		get
		{
			// When Guard.abpq rejects the stored key, the key is rebuilt from full name, family
			// name and numeric style and then kept for later calls. A later change to the names or
			// style does not reach a key that is already stored.
			if (!Guard.abpq(fontKey))
			{
				fontKey = Join(new string[] { FullName, FamilyName, NumberFormatter3.atgo((int)Style) });
			}
			return fontKey;
		}
	}

	public TrueTypeFont3()
	{
	}

	/// <summary>
	/// Sums the unscaled widths of every code the enumerator yields and scales only once at the
	/// end. An empty string gives 0.
	/// </summary>
	public float GetStringWidth(string A_0, float A_1)
	{
		int width = 0;
		foreach (int code in new StringCharEnumerable(A_0))
		{
			width += this.GetGlyphWidth(code);
		}
		return this.ScaleToSize((float)width, A_1);
	}

	public float GetCharWidth(int A_0, float A_1)
	{
		return this.ScaleToSize((float)this.GetGlyphWidth(A_0), A_1);
	}

	/// <summary>
	/// Uses the glyph that wvq returns without checking for null, unlike the wvo lookups below.
	/// </summary>
	private int GetGlyphWidth(int A_0)
	{
		GlyphInfo glyph = charMap.wvq(A_0);
		return glyph.ahrt();
	}

	public int GetGlyphIndex(int A_0)
	{
		return charMap.wvq(A_0).ahrs();
	}

	/// <summary>
	/// With 2048 units per em and size 12, num is about 170.67, so a width of 1024 becomes 6.
	/// </summary>
	public float ScaleToSize(float A_0, float A_1)
	{
		float num = UnitsPerEm / A_1;
		return A_0 / num;
	}

	/// <summary>
	/// Reads the family and PostScript names through vbq and the others through vbp.
	/// </summary>
	public void LoadNames(NameTable3 A_0)
	{
		familyName = A_0.vbq(NameString.FamilyName);
		subFamilyName = A_0.vbp(NameString.SubFamilyName);
		fullName = A_0.vbp(NameString.FullFontName);
		// When only the full name is present, it is written back into the table as the family name
		// and also used locally, so FontKey and CreateIdentifier get a family name.
		if (string.IsNullOrEmpty(familyName) && !string.IsNullOrEmpty(fullName))
		{
			A_0.vbo(NameString.FamilyName, 1033, fullName);
			familyName = fullName;
		}
		postScriptName = A_0.vbq(NameString.PostSciptName);
	}

	public string ToGlyphString(string A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (int code in new StringCharEnumerable(A_0))
		{
			GlyphInfo glyph = CharMap.wvo(code);
			// An unmapped code is passed through as itself rather than dropped.
			int value = glyph != null ? glyph.ahrr() : code;
			stringBuilder.Append(CharConverter.afjh(value));
		}
		return stringBuilder.ToString();
	}

	internal bool SupportsText(string A_0)
	{
		foreach (int code in new StringCharEnumerable(A_0))
		{
			GlyphInfo glyph = CharMap.wvo(code);
			// Only codes above 256 that have no glyph fail, so lower codes pass even when
			// unmapped. An empty string returns true.
			if (code > 256 && glyph == null)
			{
				return false;
			}
		}
		return true;
	}

	private string CreateIdentifier()
	{
		// Hashes of the family name and full name and the style are written at offsets 0, 4 and 8,
		// and bytes 12 to 15 stay zero.
		byte[] bytes = new byte[16];
		Guard.abpl(FamilyName.GetHashCode(), bytes, 0);
		Guard.abpl((int)Style, bytes, 4);
		Guard.abpl(fullName.GetHashCode(), bytes, 8);
		Guid guid = new Guid(bytes);
		string guidText = guid.ToString(PdfNamedAction.b("", 1));
		string suffix = isOpenType ? PdfNamedAction.b("", 1) : PdfNamedAction.b("", 1);
		return string.Format(PdfNamedAction.b("", 1), guidText, suffix);
	}

	/// <summary>
	/// Embedding wins over everything else. Otherwise a non-OpenType font gets a CachingResolver,
	/// and only the OpenType branch uses A_1.
	/// </summary>
	public ResultCacheBase CreateWriter(bool A_0, bool A_1)
	{
		if (A_0)
		{
			return new EmbeddedFontWriter(this);
		}
		if (!IsOpenType)
		{
			return new CachingResolver(this);
		}
		return new StreamSerializer(this, A_1);
	}

	public ResultCacheBase CreateWriter(bool A_0)
	{
		return this.CreateWriter(A_0, false);
	}

	public int GetKerning(int A_0, int A_1)
	{
		// Both codes are converted to glyph indexes first, because the pairs are keyed by glyph
		// and not by character. A pair that is not in the table gives 0.
		int first = charMap.wvq(A_0).ahrs();
		int second = charMap.wvq(A_1).ahrs();
		KerningKey key = new KerningKey(first, second);
		if (!kerningPairs.ContainsKey(key))
		{
			return 0;
		}
		return (int)kerningPairs[key];
	}

	public float GetKerning(int A_0, int A_1, float A_2)
	{
		return this.ScaleToSize((float)this.GetKerning(A_0, A_1), A_2);
	}

	public float GetScaledLineGap(float A_0)
	{
		return this.ScaleToSize((float)LineGap, A_0);
	}

	internal static string Join(string[] A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < A_0.Length; i++)
		{
			stringBuilder.Append(A_0[i]);
			// The separator goes only between items, so one item is returned unchanged and an
			// empty array gives an empty string.
			if (i < A_0.Length - 1)
			{
				stringBuilder.Append(PdfNamedAction.b("", 12));
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Decodes one UTF-16 code point at A_1 and returns how many chars it used: 1 or 2, or 0 with
	/// uint.MaxValue when decoding fails.
	/// </summary>
	public static int ReadCodePoint(char[] A_0, int A_1, out uint A_2)
	{
		if (A_1 < 0 || A_1 >= A_0.Length)
		{
			A_2 = uint.MaxValue;
			return 0;
		}
		ushort high = A_0[A_1];
		// A value outside the surrogate range 0xD800 to 0xDFFF stands for itself.
		if (high < 55296 || high > 57343)
		{
			A_2 = high;
			return 1;
		}
		// A lone low surrogate, or a high surrogate in the last slot, fails.
		if (high >= 56320 || A_1 + 2 > A_0.Length)
		{
			A_2 = uint.MaxValue;
			return 0;
		}
		ushort low = A_0[A_1 + 1];
		if (low < 56320 || low > 57343)
		{
			A_2 = uint.MaxValue;
			return 0;
		}
		// Adding 64 before the shift adds 0x10000. For D83D DE00, (61+64)<<10 is 0x1F400, and
		// adding 512 gives U+1F600.
		A_2 = (low & 1023u) + (((high & 1023u) + 64u) << 10);
		return 2;
	}
}
