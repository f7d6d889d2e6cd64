using System;
using System.Text;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

internal class FontData
{
    private int ascender;
    private int descender;
    private string familyName;
    private string fullName;
    private GlyphMapTable glyphMap;
    private bool isEmbedded;
    private bool isSubset;
    private Hashtable kerningTable;
    private string postScriptName;
    private FontStyle style;
    private string subFamilyName;
    private string displayName;
    private int lineGap;
    private byte[] rawData;
    private NameTable2 nameTable;
    private int baseLine;
    private int size;
    private int leading;
    private int firstChar;
    private int lastChar;
    private int spacing;
    private int advance;
    private int capHeight;
    private int xHeight;
    private int stemV;
    private int italicAngle;
    private int weight;
    private int stemH;
    private float scale;
    private EncodingMap encoding;
    private bool isCached;
    private ByteSource outlines;
    private bool isReady;
    private bool isValid;
    private bool isLoaded;

    #region properties

    public string GetFamilyName()
    {
        return this.familyName;
    }

    public string GetSubFamilyName()
    {
        return this.subFamilyName;
    }

    public string GetFullName()
    {
        return this.fullName;
    }

    public NameTable2 GetNameTable()
    {
        return this.nameTable;
    }

    public void SetNameTable(NameTable2 value)
    {
        this.nameTable = value;
    }

    public string GetPostScriptName()
    {
        return this.postScriptName;
    }

    public void SetPostScriptName(string value)
    {
        this.postScriptName = value;
    }

    public string GetFontId()
    {
        string result;
        if (this.GetOutlines() is OutlineSource)
        {
            result = ((OutlineSource)(object)this.GetOutlines()).agzz();
        }
        else if (this.GetOutlines() == null)
        {
            result = this.GenerateFontId();
        }
        else
        {
            result = null;
        }
        return result;
    }

    public GlyphMapTable GetGlyphMap()
    {
        return this.glyphMap;
    }

    public void SetGlyphMap(GlyphMapTable value)
    {
        this.glyphMap = value;
    }

    public FontStyle GetStyle()
    {
        return this.style;
    }

    public void SetStyle(FontStyle value)
    {
        this.style = value;
    }

    public byte[] GetRawData()
    {
        return this.rawData;
    }

    public void SetRawData(byte[] value)
    {
        this.rawData = value;
    }

    public bool IsBold()
    {
        return (this.style & FontStyle.Bold) != 0;
    }

    public bool IsItalic()
    {
        return (this.style & FontStyle.Italic) != 0;
    }

    public int GetBaseLine()
    {
        return this.baseLine;
    }

    public void SetBaseLine(int value)
    {
        this.baseLine = value;
    }

    public int GetAscender()
    {
        return this.ascender;
    }

    public void SetAscender(int value)
    {
        this.ascender = value;
    }

    public int GetDescender()
    {
        return this.descender;
    }

    public void SetDescender(int value)
    {
        this.descender = value;
    }

    public int GetLineGap()
    {
        return this.lineGap;
    }

    public void SetLineGap(int value)
    {
        this.lineGap = value;
    }

    public int GetLineHeight()
    {
        return this.ascender + this.descender;
    }

    public int GetSize()
    {
        return this.size;
    }

    public void SetSize(int value)
    {
        this.size = value;
    }

    public int GetLeading()
    {
        return this.leading;
    }

    public void SetLeading(int value)
    {
        this.leading = value;
    }

    public int GetFirstChar()
    {
        return this.firstChar;
    }

    public void SetFirstChar(int value)
    {
        this.firstChar = value;
    }

    public int GetLastChar()
    {
        return this.lastChar;
    }

    public void SetLastChar(int value)
    {
        this.lastChar = value;
    }

    public int GetSpacing()
    {
        return this.spacing;
    }

    public void SetSpacing(int value)
    {
        this.spacing = value;
    }

    public int GetAdvance()
    {
        return this.advance;
    }

    public void SetAdvance(int value)
    {
        this.advance = value;
    }

    public int GetCapHeight()
    {
        return this.capHeight;
    }

    public void SetCapHeight(int value)
    {
        this.capHeight = value;
    }

    public int GetXHeight()
    {
        return this.xHeight;
    }

    public void SetXHeight(int value)
    {
        this.xHeight = value;
    }

    public int GetStemV()
    {
        return this.stemV;
    }

    public void SetStemV(int value)
    {
        this.stemV = value;
    }

    public int GetItalicAngle()
    {
        return this.italicAngle;
    }

    public void SetItalicAngle(int value)
    {
        this.italicAngle = value;
    }

    public int GetWeight()
    {
        return this.weight;
    }

    public void SetWeight(int value)
    {
        this.weight = value;
    }

    public int GetStemH()
    {
        return this.stemH;
    }

    public void SetStemH(int value)
    {
        this.stemH = value;
    }

    public float GetScale()
    {
        return this.scale;
    }

    public void SetScale(float value)
    {
        this.scale = value;
    }

    internal EncodingMap GetEncoding()
    {
        return this.encoding;
    }

    internal void SetEncoding(EncodingMap value)
    {
        this.encoding = value;
    }

    internal bool GetIsCached()
    {
        return this.isCached;
    }

    internal void SetIsCached(bool value)
    {
        this.isCached = value;
    }

    internal bool GetIsEmbedded()
    {
        return this.isEmbedded;
    }

    internal void SetIsEmbedded(bool value)
    {
        this.isEmbedded = value;
    }

    internal bool GetIsSubset()
    {
        return this.isSubset;
    }

    internal void SetIsSubset(bool value)
    {
        this.isSubset = value;
    }

    public ByteSource GetOutlines()
    {
        return this.outlines;
    }

    public void SetOutlines(ByteSource value)
    {
        this.outlines = value;
    }

    public bool GetIsReady()
    {
        return this.isReady;
    }

    public void SetIsReady(bool value)
    {
        this.isReady = value;
    }

    public bool GetIsValid()
    {
        return this.isValid;
    }

    public void SetIsValid(bool value)
    {
        this.isValid = value;
    }

    internal Hashtable GetKerningTable()
    {
        return this.kerningTable;
    }

    internal void SetKerningTable(Hashtable value)
    {
        this.kerningTable = value;
    }

    internal bool GetIsLoaded()
    {
        return this.isLoaded;
    }

    internal void SetIsLoaded(bool value)
    {
        this.isLoaded = value;
    }

    internal string BuildDisplayName()
    {
        if (!StreamUtil.aawx(this.displayName))
        {
            this.displayName = JoinWithSeparator(new string[]
            {
                this.GetFullName(),
                this.GetFamilyName(),
                NumberFormatter.asnk((int)this.GetStyle())
            });
        }
        return this.displayName;
    }
    #endregion
    #region methods
    /// <summary>
    /// Measures the width of a string at the given font size.
    /// </summary>
    /// <param name="text">A <see cref="String"/> to measure.</param>
    /// <param name="fontSize">Size of the font.</param>
    /// <returns><para>A <see cref="Single"/> that represents the width of this string.</para></returns>
    public float MeasureString(string text, float fontSize)
    {
        int num = 0;
        foreach (int num2 in new CharEnumerable(text))
        {
            num += this.GetGlyphAdvanceUnits(num2);
        }
        return this.ScaleToSize((float)num, fontSize);
    }

    public float MeasureGlyph(int code, float fontSize)
    {
        return this.ScaleToSize((float)this.GetGlyphAdvanceUnits(code), fontSize);
    }

    private int GetGlyphAdvanceUnits(int code)
    {
        GlyphEntry entry = this.glyphMap.wdh(code);
        return entry.agyz();
    }

    public int GetGlyphWidth(int code)
    {
        return this.glyphMap.wdh(code).agyy();
    }

    public float ScaleToSize(float value, float fontSize)
    {
        float num = this.GetBaseLine() / fontSize;
        return value / num;
    }

    public void ReadNameTable(NameTableReader reader)
    {
        this.familyName = reader.ujd(NameString.FamilyName);
        this.subFamilyName = reader.ujc(NameString.SubFamilyName);
        this.fullName = reader.ujc(NameString.FullFontName);
        if (string.IsNullOrEmpty(this.familyName))
        {
            if (!string.IsNullOrEmpty(this.fullName))
            {
                reader.ujb(NameString.FamilyName, 1033, this.fullName);
                this.familyName = this.fullName;
            }
        }
        this.postScriptName = reader.ujd(NameString.PostSciptName);
    }

    public string EncodeText(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (int num in new CharEnumerable(text))
        {
            GlyphEntry entry = this.GetGlyphMap().wdf(num);
            int item = (entry != null) ? entry.agyx() : num;
            stringBuilder.Append(CharacterConverter.aeqr(item));
        }
        return stringBuilder.ToString();
    }

    internal bool CanEncode(string text)
    {
        foreach (int num in new CharEnumerable(text))
        {
            GlyphEntry entry = this.GetGlyphMap().wdf(num);
            if (num > 256)
            {
                if (entry == null)
                {
                    return false;
                }
            }
        }
        return true;
    }

    private string GenerateFontId()
    {
        byte[] array = new byte[16];
        StreamUtil.aaws(this.GetFamilyName().GetHashCode(), array, 0);
        StreamUtil.aaws((int)this.GetStyle(), array, 4);
        StreamUtil.aaws(this.fullName.GetHashCode(), array, 8);
        string result = new Guid(array).ToString("D");
        string suffix;
        if (this.isEmbedded)
        {
            suffix = "D";
        }
        else
        {
            suffix = "D";
        }
        return string.Format(PdfNamedAction.b("A3ol1GR", 17), result, suffix);
    }

    // The glyph-writer family (GlyphWriter: DefaultGlyphWriter, TableSerializer.2, ObjectIndexMap; = FontInfo's FontWriter family) is
    // reached only through these two, which no compiled file calls; its base is held by no folder, so they are out of the build.
#if LANVODEX_FONT_WRITER_FAMILY
    public GlyphWriter CreateGlyphWriter(bool useDefault, bool flag)
    {
        GlyphWriter result;
        if (useDefault)
        {
            result = new DefaultGlyphWriter(this);
        }
        else
        {
            if (this.GetIsEmbedded())
            {
                result = new TableSerializer(this, flag);
            }
            else
            {
                result = new ObjectIndexMap(this);
            }
        }
        return result;
    }

    public GlyphWriter CreateWriter(bool useDefault)
    {
        return this.CreateGlyphWriter(useDefault, false);
    }
#endif

    public int GetKerning(int first, int second)
    {
        int num = this.glyphMap.wdh(first).agyy();
        int num2 = this.glyphMap.wdh(second).agyy();
        Point2 pair = new Point2(num, num2);
        int result;
        if (!this.kerningTable.ContainsKey(pair))
        {
            result = 0;
        }
        else
        {
            result = (int)this.kerningTable[pair];
        }
        return result;
    }

    public float GetKerningScaled(int first, int second, float fontSize)
    {
        return this.ScaleToSize((float)this.GetKerning(first, second), fontSize);
    }

    public float MeasureDefault(float fontSize)
    {
        return this.ScaleToSize((float)this.GetSize(), fontSize);
    }

    internal static string JoinWithSeparator(string[] parts)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < parts.Length; i++)
        {
            stringBuilder.Append(parts[i]);
            if (i < parts.Length - 1)
            {
                stringBuilder.Append(PdfNamedAction.b("A3ol1GR", 2));
            }
        }
        return stringBuilder.ToString();
    }

    public static int TryDecodeUtf16(char[] chars, int index, out uint codePoint)
    {
        if (index >= 0 && index < chars.Length)
        {
            ushort high = chars[index];
            if (high < 55296 || high > 57343)
            {
                codePoint = high;
                return 1;
            }
            if (high < 56320 && index + 2 <= chars.Length)
            {
                ushort low = chars[index + 1];
                if (low >= 56320 && low <= 57343)
                {
                    codePoint = (low & 1023u) + ((high & 1023u) + 64u << 10);
                    return 2;
                }
            }
        }
        codePoint = uint.MaxValue;
        return 0;
    }
    #endregion
    /// <summary>
    /// Initializes a new instance of the <see cref="FontData"/> class.
    /// </summary>
    public FontData()
    {
    }
}
