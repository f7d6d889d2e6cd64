using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

internal partial class FontInfo
{
	private int ascender;

	private int descender;

	private string familyName;

	private string fullName;

	private HandlerRegistry glyphMap;

	private bool isEmbedded;

	private bool isSymbolic;

	private Hashtable glyphCache;

	private string postScriptName;

	private FontStyle style;

	private string subFamilyName;

	private string uniqueName;

	private int unitsPerEm;

	private byte[] data;

	private bool isLoaded;

	private Os2Table2 descriptor;

	private int weight;

	private int minX;
	private int minY;
	private int maxX;
	private int maxY;
	private int capHeight;
	private int xHeight;
	private int stemV;
	private int stemH;
	private int flags;
	private int defaultWidth;
	private int missingWidth;
	private int pixelSize;

	private float scale;

	private CMapSubtable metrics;

	private bool isSubset;

	private StreamSource parent;

	private bool isVertical;

	private bool isFixedPitch;

	private bool isDirty;

	internal bool IsLoaded
	{
		get { return isLoaded; }
		set { isLoaded = value; }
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

	public Os2Table2 Descriptor
	{
		get { return descriptor; }
		set { descriptor = value; }
	}

	public string PostScriptName
	{
		get { return postScriptName; }
		set { postScriptName = value; }
	}

	public string ResolveName
	{
		get
		{
			if (Parent == null)
				return null;

			object source = Parent;
			if (source is StreamSource2)
				return ((StreamSource2)source).Path();
			else
				return BuildUniqueName();
		}
	}

	public HandlerRegistry GlyphMap
	{
		get { return glyphMap; }
		set { glyphMap = value; }
	}

	public FontStyle Style
	{
		get { return style; }
		set { style = value; }
	}

	public byte[] Data
	{
		get { return data; }
		set { data = value; }
	}

	public bool IsBold
	{
		get { return (style & FontStyle.Bold) != 0; }
	}

	public bool IsItalic
	{
		get { return (style & FontStyle.Italic) != 0; }
	}

	public int Weight
	{
		get { return weight; }
		set { weight = value; }
	}

	public int Ascender
	{
		get { return ascender; }
		set { ascender = value; }
	}

	public int Descender
	{
		get { return descender; }
		set { descender = value; }
	}

	public int UnitsPerEm
	{
		get { return unitsPerEm; }
		set { unitsPerEm = value; }
	}

	public int LineHeight
	{
		get { return ascender + descender; }
	}

	public int MinX
	{
		get { return minX; }
		set { minX = value; }
	}

	public int MinY
	{
		get { return minY; }
		set { minY = value; }
	}

	public int MaxX
	{
		get { return maxX; }
		set { maxX = value; }
	}

	public int MaxY
	{
		get { return maxY; }
		set { maxY = value; }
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

	public int StemV
	{
		get { return stemV; }
		set { stemV = value; }
	}

	public int StemH
	{
		get { return stemH; }
		set { stemH = value; }
	}

	public int Flags
	{
		get { return flags; }
		set { flags = value; }
	}

	public int DefaultWidth
	{
		get { return defaultWidth; }
		set { defaultWidth = value; }
	}

	public int MissingWidth
	{
		get { return missingWidth; }
		set { missingWidth = value; }
	}

	public int PixelSize
	{
		get { return pixelSize; }
		set { pixelSize = value; }
	}

	public float Scale
	{
		get { return scale; }
		set { scale = value; }
	}

	internal CMapSubtable Metrics
	{
		get { return metrics; }
		set { metrics = value; }
	}

	internal bool IsSubset
	{
		get { return isSubset; }
		set { isSubset = value; }
	}

	internal bool IsEmbedded
	{
		get { return isEmbedded; }
		set { isEmbedded = value; }
	}

	internal bool IsSymbolic
	{
		get { return isSymbolic; }
		set { isSymbolic = value; }
	}

	public StreamSource Parent
	{
		get { return parent; }
		set { parent = value; }
	}

	public bool IsVertical
	{
		get { return isVertical; }
		set { isVertical = value; }
	}

	public bool IsFixedPitch
	{
		get { return isFixedPitch; }
		set { isFixedPitch = value; }
	}

	internal Hashtable GlyphCache
	{
		get { return glyphCache; }
		set { glyphCache = value; }
	}

	internal bool IsDirty
	{
		get { return isDirty; }
		set { isDirty = value; }
	}

	internal string GetUniqueName
	{
		get
		{
			if (!GeneralUtils.HasText(uniqueName))
			{
				uniqueName = JoinParts(new string[] { FullName, FamilyName, InvariantConvert.FormatIntInvariant((int)Style) });
			}
			return uniqueName;
		}
	}

	public float MeasureString(string text, float fontsize)
	{
		int width = 0;
		foreach (int code in new CodePointEnumerator(text))
		{
			width += GetGlyphWidth(code);
		}
		return ScaleToUnits(width, fontsize);
	}

	public float MeasureGlyph(int charCode, float size)
	{
		return ScaleToUnits(GetGlyphWidth(charCode), size);
	}

	private int GetGlyphWidth(int charCode)
	{
		Margin2 glyph;
		glyph = glyphMap.wvq(charCode);
		return glyph.Right;
	}

	public int GetGlyphIndex(int character)
	{
		return glyphMap.wvq(character).Top;
	}

	public float ScaleToUnits(float glyphWidth, float size)
	{
		float ratio = Weight / size;
		return glyphWidth / ratio;
	}

	public void ReadNames(FontNameTable2 names)
	{
		familyName = names.FindName(NameString.FamilyName);
		subFamilyName = names.GetName(NameString.SubFamilyName);
		fullName = names.GetName(NameString.FullFontName);

		if (string.IsNullOrEmpty(familyName) && !string.IsNullOrEmpty(fullName))
		{
			names.SetName(NameString.FamilyName, 1033, fullName);
			familyName = fullName;
		}

		postScriptName = names.FindName(NameString.PostSciptName);
	}

	public string EncodeHex(string charString)
	{
		int code;

		Margin2 glyph;

		StringBuilder builder;

		builder = new StringBuilder();

		foreach (int character in new CodePointEnumerator(charString))
		{
			glyph = GlyphMap.wvo(character);
			if (glyph != null)
				code = glyph.Left;
			else
				code = character;
			builder.Append(CodePointConverter.ConvertFromUtf32(code));
		}
		return builder.ToString();
	}

	internal bool IsSingleByteEncodable(string text)
	{
		Margin2 glyph;

		foreach (int unicode in new CodePointEnumerator(text))
		{
			glyph = GlyphMap.wvo(unicode);

			if (unicode > 256 && glyph == null)
			{
				return false;
			}
		}

		return true;
	}

	private string BuildUniqueName()
	{
		int stringKey = 10;
		byte[] bytes;
		bytes = new byte[16];
		GeneralUtils.WriteInt32LittleEndian(FamilyName.GetHashCode(), bytes, 0);
		GeneralUtils.WriteInt32LittleEndian((int)Style, bytes, 4);
		GeneralUtils.WriteInt32LittleEndian(fullName.GetHashCode(), bytes, 8);
		string guidText = new Guid(bytes).ToString(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		string kind = isEmbedded
			? LanvoDex.Actions.PdfNamedAction.b("", stringKey)
			: LanvoDex.Actions.PdfNamedAction.b("", stringKey);
		return string.Format(LanvoDex.Actions.PdfNamedAction.b("", stringKey), guidText, kind);
	}

	// The font-writer family (FontWriter: PageHandler, EmbeddedFontWriter, DocumentWriter) is reached only through these two,
	// which no compiled file calls; its base is held by no folder, so the family and these makers are out of the build.
#if LANVODEX_FONT_WRITER_FAMILY
	public FontWriter CreateWriter(bool isFreeText, bool ttf)
	{
		if (isFreeText)
			return new PageHandler(this);

		if (!IsEmbedded)
			return new EmbeddedFontWriter(this);

		return new DocumentWriter(this, ttf);
	}

	public FontWriter CreateDefaultWriter(bool isFreeText)
	{
		return CreateWriter(isFreeText, false);
	}
#endif

	public int GetKerning(int glyph1, int glyph2)
	{
		int first = glyphMap.wvq(glyph1).Top;
		int second = glyphMap.wvq(glyph2).Top;

		IntRange pair = new IntRange(first, second);

		if (!glyphCache.ContainsKey(pair))
			return 0;

		return (int)glyphCache[pair];
	}

	public float GetKerningScaled(int glyph1, int glyph2, float fontSize)
	{
		return ScaleToUnits(GetKerning(glyph1, glyph2), fontSize);
	}

	public float ScaleWidth(float size)
	{
		return ScaleToUnits(MinX, size);
	}

	internal static string JoinParts(string[] a)
	{
		StringBuilder builder = new StringBuilder();

		for (int i = 0; i < a.Length; i++)
		{
			builder.Append(a[i]);
			if (i < a.Length - 1)
			{
				builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 10));
			}
		}

		return builder.ToString();
	}

	public static int ReadUtf16CodePoint(char[] chars, int index, out uint code)
	{
		ushort high;
		ushort low;
		if (index < 0 || index >= chars.Length)
		{
			code = uint.MaxValue;
			return 0;
		}

		high = chars[index];
		if (high < 0xD800 || high > 0xDFFF)
		{
			code = high;
			return 1;
		}

		if (high >= 0xDC00)
		{
			code = uint.MaxValue;
			return 0;
		}

		if (index + 2 > chars.Length)
		{
			code = uint.MaxValue;
			return 0;
		}

		low = chars[index + 1];
		if (low < 0xDC00 || low > 0xDFFF)
		{
			code = uint.MaxValue;
			return 0;
		}

		code = (uint)((low - 0xDC00) +
			((high - 0xD800) + 64 << 10));

		return 2;
	}
}
