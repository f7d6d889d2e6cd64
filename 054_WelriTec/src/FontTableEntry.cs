using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Documents;

/// <summary>
/// Font table entry with its properties and embedded font data.
/// </summary>
internal class FontTableEntry : FormatBase, IDisposable
{
	/// <summary>
	/// Required length of the PANOSE data.
	/// </summary>
	internal const int PanoseLength = 10;

	/// <summary>
	/// Required length of the font signature.
	/// </summary>
	internal const int SignatureLength = 24;

	/// <summary>
	/// Index of the font name property.
	/// </summary>
	internal const short NameIndex = 0;

	/// <summary>
	/// Index of the alternative name property.
	/// </summary>
	internal const short AltNameIndex = 1;

	/// <summary>
	/// Index of the PANOSE property.
	/// </summary>
	internal const short PanoseIndex = 2;

	/// <summary>
	/// Index of the char set property.
	/// </summary>
	internal const short CharsetIndex = 3;

	/// <summary>
	/// Index of the font family property.
	/// </summary>
	internal const short FamilyIndex = 4;

	/// <summary>
	/// Index of the pitch property.
	/// </summary>
	internal const short PitchIndex = 5;

	/// <summary>
	/// Index of the font signature property.
	/// </summary>
	internal const short SignatureIndex = 6;

	/// <summary>
	/// Index of the TrueType flag property.
	/// </summary>
	internal const short IsTrueTypeIndex = 7;

	/// <summary>
	/// Index of the code page property.
	/// </summary>
	internal const short CodePageIndex = 8;

    private EmbeddedFontCollection embeddedFonts = null;

	#region Property accessor

	/// <summary>
	/// Sets/gets font name.
	/// </summary>
	public string Name
	{
		get { return (string)this[NameIndex]; }
		set 
		{
			this[NameIndex] = value; 
			SetPropUpdateFlag(NameIndex);
		}

	}

	/// <summary>
	/// Sets/gets font alternative name
	/// </summary>
	public string AltName
	{
		get { return (string)this[AltNameIndex]; }
		set
		{
			this[AltNameIndex] = value; 
			SetPropUpdateFlag(AltNameIndex);
		}
	}


	/// <summary>
	/// PANOSE information. If set, value must be 10 bytes long. Can be null.
	/// </summary>
	public byte[] PANOSE
	{
		get { return (byte[])this[PanoseIndex]; }
		set
		{
			if (value != null && value.Length != PanoseLength)
			{
				throw new ArgumentException(BookmarkStart.b("", 12));
			}
			else
			{
				this[PanoseIndex] = value;
				SetPropUpdateFlag(PanoseIndex);
			}
		}
	}

    /// <summary>
    /// Font char set.
    /// </summary>
    public int CharSet
    {
        get { return (int)this[CharsetIndex]; }
        set
        {
            this[CharsetIndex] = value;
            SetPropUpdateFlag(CharsetIndex);
        }
    }

	/// <summary>
	/// Font family
	/// </summary>
	public FontFamily Family
	{
		get { return (FontFamily)this[FamilyIndex]; }
		set 
		{
			this[FamilyIndex] = value; 
			SetPropUpdateFlag(FamilyIndex);
		}
	}

	/// <summary>
	/// Font pitch
	/// </summary>
	public FontPitch Pitch
	{
		get { return (FontPitch)this[PitchIndex]; }
		set
		{
			this[PitchIndex] = value; 
			SetPropUpdateFlag(PitchIndex);
		}
	}

    /// <summary>
    /// Whether the font is a TrueType font.
    /// </summary>
    public bool IsTrueType
    {
        get { return (bool)this[IsTrueTypeIndex]; }
        set
        {
            this[IsTrueTypeIndex] = value;
            SetPropUpdateFlag(IsTrueTypeIndex);
        }
    }

	/// <summary>
	/// Font signature.
	/// </summary>
	public byte[] FontSignature
	{
		get { return (byte[])this[SignatureIndex]; }
		set 
		{
			if (value != null && value.Length != SignatureLength)
			{
				throw new ArgumentException(BookmarkStart.b("", 19));
			}
			else
			{
				this[SignatureIndex] = value; 
				SetPropUpdateFlag(SignatureIndex);
			}
		}
	}

    /// <summary>
    /// Font code page.
    /// </summary>
    public int CodePage
    {
        get { return (int)this[CodePageIndex]; }
        set
        {
            this[CodePageIndex] = value;
            SetPropUpdateFlag(CodePageIndex);
        }
    }

    public EmbeddedFontCollection EmbeddedFonts
    {
        get
        {
            return embeddedFonts;
        }
    }

	#endregion

	#region Constructors

	internal FontTableEntry()
	{
	}
	public FontTableEntry(IDocument doc)
		: base(doc)
	{
	}

	/// <summary>
	/// Initializes new instance of <b>Font</b>.
	/// </summary>
	/// <param name="doc">The document which the instance will be attached to.</param>
	/// <param name="fontName">Font family name. Cannot be null</param>
	public FontTableEntry(IDocument doc, string fontName)
		: this(doc)
	{
		if (fontName == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 14));
		}
		this[NameIndex] = fontName;
	}

	#endregion

	#region IDisposable 成员

	/// <summary>
	/// Release associated resorces the way the <see cref="Close"/> method does.
	/// </summary>
	public void Dispose()
	{
		Close();
	}

	#endregion

	#region Overrides

	/// <summary>
	/// Retrieves default property value.
	/// </summary>
	/// <param name="index">The index of property element.</param>
	/// <returns>Default property value.</returns>
	protected override object GetDefValue(int index)
	{
		switch (index)
		{
			case NameIndex:
			case AltNameIndex:
				return string.Empty;
			case PanoseIndex:
				return new byte[PanoseLength];
			case CharsetIndex:
			case CodePageIndex:
				return 0;
			case FamilyIndex:
				return FontFamily.Auto;
			case PitchIndex:
				return FontPitch.Default;
			case SignatureIndex:
				return new byte[SignatureLength];
			case IsTrueTypeIndex:
				return true;
			default:
				throw new ArgumentException(BookmarkStart.b("", 16));
		}
	}

	#endregion

	/// <summary>
	/// Retrieves list of used alternative names.
	/// </summary>
	/// <returns>
	/// List object contains font's names.
	/// </returns>
	internal List<string> GetAltNames()
	{
		List<string> alts = new List<string>();
		string[] alternatives = AltName.Split(',');
		for (int i = 0; i < alternatives.Length; i++)
		{
			string name = alternatives[i].Trim(' ');
			if (!string.IsNullOrEmpty(name))
			{
				alts.Add(name);
			}
		}
		return alts;
	}

	internal void Copy(FontTableEntry src)
	{
        CopyMissingProperties(src);
        if (src.embeddedFonts != null)
        {
            if (embeddedFonts == null)
            {
                embeddedFonts = new EmbeddedFontCollection();
            }
            embeddedFonts.AddRange(src.embeddedFonts);
        }
	}

	internal EmbeddedFontRecord[] GetEmbeddedFonts(EmbeddedFontFormat format)
	{
		if (embeddedFonts != null)
		{
			return embeddedFonts.GetFonts(format);
		}
		return null;
	}

	internal EmbeddedFontRecord[] GetAllEmbeddedFonts()
	{
		if (embeddedFonts != null)
		{
			return embeddedFonts.GetAllFonts();
		}
		return null;
	}

	internal byte[] GetEmbeddedFontData(EmbeddedFontFormat format, EmbeddedFontStyle style)
	{
		if (embeddedFonts == null)
		{
			return null;
		}
		EmbeddedFontRecord font = embeddedFonts.Find(format, style);
		if (font == null)
		{
			return null;
		}
		return font.FontData;
	}

	internal EmbeddedFontRecord GetEmbeddedFont(EmbeddedFontStyle style)
	{
		if (embeddedFonts == null)
		{
			return null;
		}
		EmbeddedFontRecord font = embeddedFonts.Find(EmbeddedFontFormat.OpenType, style);
		if (font != null && font.FontData != null)
		{
			return font;
		}
		font = embeddedFonts.Find(EmbeddedFontFormat.EmbeddedOpenType, style);
		if (font == null || font.FontData == null)
		{
			return null;
		}
		return font;
	}

	internal void AddEmbeddedFont(byte[] data, EmbeddedFontFormat format, EmbeddedFontStyle style, bool isSubsetted)
	{
		if (embeddedFonts == null)
		{
			embeddedFonts = new EmbeddedFontCollection();
		}
		embeddedFonts.Add(new EmbeddedFontRecord(data, format, style, isSubsetted));
	}

	internal void SetName(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 9));
		}
		Name = name;
	}

	/// <summary>
	/// Takes the properties this entry has not set from the given entry.
	/// </summary>
	private void CopyMissingProperties(FontTableEntry src)
	{
		if (!HasValue(PitchIndex))
		{
			this[PitchIndex] = src.Pitch;
		}
		if (!HasValue(AltNameIndex))
		{
			this[AltNameIndex] = src.AltName;
		}
		if (!HasValue(FamilyIndex))
		{
			this[FamilyIndex] = src.Family;
		}
		if (!HasValue(CodePageIndex))
		{
			this[CodePageIndex] = src.CodePage;
		}
		if (!HasValue(IsTrueTypeIndex) && IsTrueType)
		{
			this[IsTrueTypeIndex] = src.IsTrueType;
		}
		if (!HasValue(CharsetIndex))
		{
			this[CharsetIndex] = src.CharSet;
		}
		if (!HasValue(PanoseIndex))
		{
			this[PanoseIndex] = src.PANOSE;
		}
		if (!HasValue(SignatureIndex))
		{
			this[SignatureIndex] = src.FontSignature;
		}
	}

	public FontTableEntry Clone()
	{
		FontTableEntry entry = (FontTableEntry)base.CloneImpl();
		entry.CopyPropertiesFrom((FormatBase)this);
		if (embeddedFonts != null)
		{
			entry.embeddedFonts = embeddedFonts.Clone();
		}
		return entry;
	}
}
