/*
 * Represents one font table entry whose properties live in FormatBase key slots 0 to 8, named by
 * the index constants; every setter stores the value and marks that key with SetPropUpdateFlag.
 * GetDefValue supplies a value for each key and throws for any other key. Embedded font data is
 * kept in an EmbeddedFontCollection that stays null until AddEmbeddedFont or CopyFrom creates it,
 * so the lookup methods return null before then. CopyFrom fills only properties not set on this
 * instance and merges the other entry's embedded fonts, while CloneFont copies both properties and
 * the collection.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

using WelriTec.Formatting;

internal class FontInfo : FormatBase, IDisposable
{
    /// <summary>
    /// Required byte length for Panose, and SignatureLength for Signature, as checked by their
    /// setters and used for the default arrays.
    /// </summary>
    internal const int PanoseLength = 10;
    internal const int SignatureLength = 24;
    internal const short NameIndex = 0;
    internal const short AltNameIndex = 1;
    internal const short PanoseIndex = 2;
    internal const short CharsetIndex = 3;
    internal const short FamilyIndex = 4;
    internal const short PitchIndex = 5;
    internal const short SignatureIndex = 6;
    internal const short TrueTypeIndex = 7;
    internal const short FlagsIndex = 8;
    private EmbeddedFontCollection embeddedFonts;

    internal FontInfo()
    {
    }

    public FontInfo(IDocument document)

        : base((Document)document)
    {
 
    }

    public FontInfo(IDocument document, string name)
        : this(document)
    {
        // Only null is rejected; an empty name is stored as given.
        if (name == null)
            throw new ArgumentNullException("name");

        // Writes key 0 directly, so unlike the FontName setter no update flag is set here.
        this[0] = name;
    }

    public string FontName
    {
        get { return (string)this[0]; }
        set 
        {
            this[0] = value;
            SetPropUpdateFlag(0);
        }

    }

    public string AltName
    {
        get { return (string)this[1]; }
        set
        {
            this[1] = value;
            SetPropUpdateFlag(1);
        }

    }

    public byte[] Panose
    {
        get { return (byte[])this[2]; }
        set
        {
            // Null is accepted; any non-null array must be exactly 10 bytes, otherwise
            // ArgumentException is thrown and the old value stays.
            if (value == null || value.Length == 10)
            {
                this[2] = value;
                SetPropUpdateFlag(2);
            }
            else
            {
                throw new ArgumentException(BookmarkStart.b("水攠映瑤慒邬祰⁥畈桳牯摴厡牯整乣獵戠瑹猠乭", 19));
            }
        }

    }

    public int Charset
    {
        get { return (int)this[3]; }
        set
        {
            this[3] = value;
            SetPropUpdateFlag(3);
        }

    }

    public FontFamily Family
    {
        get { return (FontFamily)this[4]; }
        set
        {
            this[4] = value;
            SetPropUpdateFlag(4);
        }

    }

    public FontPitch Pitch
    {
        get { return (FontPitch)this[5]; }
        set
        {
            this[5] = value;
            SetPropUpdateFlag(5);
        }

    }

    public bool IsTrueType
    {
        get { return (bool)this[7]; }
        set
        {
            this[7] = value;
            SetPropUpdateFlag(7);
        }

    }

    public byte[] Signature
    {
        get { return (byte[])this[6]; }
        set
        {
            // Null is accepted; any non-null array must be exactly 24 bytes.
            if (value == null || value.Length == 24)
            {
                this[6] = value;
                SetPropUpdateFlag(6);
            }
            else
            {
                throw new ArgumentException(BookmarkStart.b("瀠愠湰潥⁶畈桳牯摴审瑰潩物慎敲剣⹯䱏散摥琭彩敓⁴", 16));
            }

        }

    }

    public int Flags
    {
        get { return (int)this[8]; }
        set
        {
            this[8] = value;
            SetPropUpdateFlag(8);
        }

    }

    public EmbeddedFontCollection EmbeddedFonts
    {
        get { return this.embeddedFonts; }
    }

    /// <summary>
    /// Disposing only closes the base format object; the embedded font collection is left as is.
    /// </summary>
    public void Dispose()
    {
        base.Close();
    }

    protected override object GetDefValue(int key)
    {
        switch (key)
        {
            case 0: return string.Empty;
            case 1: return string.Empty;
            // Each request for a default array returns a new zeroed array.
            case 2: return new byte[10];
            case 3: return 0;
            case 4: return FontFamily.Auto;
            case 5: return FontPitch.Default;
            case 6: return new byte[24];
            // A font with no TrueType setting reads as TrueType.
            case 7: return true;
            case 8: return 0;
            default: throw new ArgumentException();
        }
    }

    /// <summary>
    /// Splits AltName on commas and trims spaces only, dropping empty pieces; for example "Arial, ,
    /// Helvetica " yields ["Arial", "Helvetica"].
    /// </summary>
    internal List<string> SplitNames()
    {
        string text = null;
        List<string> result = new List<string>();
        foreach (string str in this.AltName.Split(new char[] { ',' }))
        {
            text = str.Trim(new char[] { ' ' });
            if (string.IsNullOrEmpty(text))
                continue;
            result.Add(text);
        }
        return result;
    }

    internal void CopyFrom(FontInfo PropModifier)
    {
        // Properties already set here win; only unset keys take the other entry's values.
        this.MergeMissing(PropModifier);

        if (PropModifier.embeddedFonts != null)
        {
            if (this.embeddedFonts == null)
                this.embeddedFonts = new EmbeddedFontCollection();

            // The other collection's fonts are applied onto this one, creating it first if needed.
            embeddedFonts.ApplyBase(PropModifier.embeddedFonts);
        }
    }

    internal EmbeddedFontLoader[] GetEmbeddedFonts(EmbeddedFontFormat A_0)
    {
        if (this.embeddedFonts != null)
        {
            return embeddedFonts.GetEmbedFontStream(A_0);
        }

        return null;
    }

    internal EmbeddedFontLoader[] GetAllEmbeddedFonts()
    {
        if (embeddedFonts != null)
            return this.embeddedFonts.EmbedFontList;

        return null;
    }

    internal byte[] GetEmbeddedFontData(EmbeddedFontFormat A_0, EmbeddedFontStyle A_1)
    {
        if (this.embeddedFonts != null)
        {
            EmbeddedFontLoader font = this.embeddedFonts.GetEmbedFontStream(A_0, A_1);
            if (font != null)
                return font.GetFontBytes();
            else
                return null;
        }
        return null;
    }
    /// <summary>
    /// OpenType is tried before EmbeddedOpenType, and an entry whose font bytes are null counts as
    /// not found.
    /// </summary>
    internal EmbeddedFontLoader FindEmbeddedFont(EmbeddedFontStyle A_0)
    {
        EmbeddedFontLoader font = null;
        if (embeddedFonts != null)
        {
            font = embeddedFonts.GetEmbedFontStream(EmbeddedFontFormat.OpenType, A_0);

            if (font != null && font.GetFontBytes() != null)
                return font;

            font = embeddedFonts.GetEmbedFontStream(EmbeddedFontFormat.EmbeddedOpenType, A_0);

            if (font != null && font.GetFontBytes() != null)
                return font;

        }
        return null;
    }

    internal void AddEmbeddedFont(byte[] A_0, EmbeddedFontFormat A_1, EmbeddedFontStyle A_2, bool A_3)
    {
        if (this.embeddedFonts == null)
        {
            this.embeddedFonts = new EmbeddedFontCollection();
        }

        this.embeddedFonts.AddFont(new EmbeddedFontLoader(A_0, A_1, A_2, A_3));


    }

    internal void SetFontName(string fontName)
    {
        if (fontName == null)
            throw new ArgumentNullException(BookmarkStart.b("渠漠瑮氠桡敮慊浥", 13));

        // Goes through the FontName setter, so the update flag for key 0 is set.
        this.FontName = fontName;
    }

    private void MergeMissing(FontInfo other)
    {
        if (!HasValue(5))
            this[5] = other.Pitch;

        if (!HasValue(1))
            this[1] = other.AltName;

        if (!HasValue(4))
            this[4] = other.Family;

        if (!HasValue(8))
            this[8] = other.Flags;

        // When key 7 is unset it is copied only while this entry's IsTrueType reads true.
        if (!HasValue(7) && this.IsTrueType)
            this[7] = other.IsTrueType;

        if (!HasValue(3))
            this[3] = other.Charset;

        if (!HasValue(2))
            this[2] = other.Panose;

        if (!HasValue(6))
            this[6] = other.Signature;
    }

    public FontInfo CloneFont()
    {
        // The base clone is followed by ApplyBase with this entry.
        FontInfo obj = (FontInfo)base.Clone();
        obj.ApplyBase(this);
        if (this.embeddedFonts != null)
            obj.embeddedFonts = this.embeddedFonts.Clone();
        return obj;
    }
}
