using System;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Represents font information on the document
/// </summary>
internal class FontInfo : FormatBase, IDisposable
{
	#region Const		
	internal const int PanoseLength = 10;
	internal const int SignatureLength = 24;
	#endregion

	#region Index Const
	internal const short NameKey = 0;
	internal const short AltNameKey = 1;
	internal const short PanoseKey = 2;
	internal const short CharsetKey = 3;
	internal const short FamilyKey = 4;
	internal const short PitchKey = 5;
	internal const short SignatureKey = 6;
	internal const short TrueTypeKey = 7;
	internal const short IndexKey = 8;
	#endregion

	#region Property
	/// <summary>
	/// Gets/Sets the font name
	/// </summary>
	public string FontName
	{
		get { return (string)this[NameKey]; }
		set
		{
			this[NameKey] = value;
			SetPropUpdateFlag(NameKey);
		}
	}
	/// <summary>
	/// Gets/Sets the alternate font name property.
	/// </summary>
	public string AltName
	{
		get { return (string)this[AltNameKey]; }
		set
		{
			this[AltNameKey] = value;
			SetPropUpdateFlag(AltNameKey);
		}
	}

	/// <summary>
	/// Gets/Sets panose property
	/// </summary>
	public byte[] Panose
	{
		get { return (byte[])this[PanoseKey]; }
		set
		{
			if (value != null && value.Length != 10)
				throw new ArgumentException(string.Format("Value must be a byte[] of length {0}.", PanoseLength));
			this[PanoseKey] = value;
			SetPropUpdateFlag(PanoseKey);
		}
	}
	/// <summary>
	/// Gets/Sets charset property
	/// </summary>
	public int Charset
	{
		get { return (int)this[CharsetKey]; }
		set 
		{
			this[CharsetKey] = value; 
			SetPropUpdateFlag(CharsetKey);
		}
	}

	/// <summary>
	/// Gets/Sets font family property
	/// </summary>
	public FontFamily Family
	{
		get { return (FontFamily)this[FamilyKey]; }
		set
		{
			this[FamilyKey] = value;
			SetPropUpdateFlag(FamilyKey);
		}
	}

	/// <summary>
	///  Gets/Sets the font pitch property
	/// </summary>
	public FontPitch Pitch
	{
		get { return (FontPitch)this[PitchKey]; }
		set
		{
			this[PitchKey] = value;
			SetPropUpdateFlag(PitchKey);
		}
	}

	/// <summary>
	/// Gets/Sets whether the font is a TrueType font.
	/// </summary>
	public bool TrueType
	{
		get {return (bool)this[TrueTypeKey];}
		set
		{
			this[TrueTypeKey] = value;
			SetPropUpdateFlag(TrueTypeKey);
		}
	}

	/// <summary>
	/// Gets/Sets font signature data.
	/// </summary>
	public byte[] Signature
	{
		get { return (byte[])this[SignatureKey]; }
		set
		{
			if (value != null && value.Length != 24)
				throw new ArgumentException(string.Format("Value must be a byte[] of length {0}.", SignatureLength));
			this[SignatureKey] = value;
			SetPropUpdateFlag(SignatureKey);
		}
	}


	/// <summary>
	/// Gets/Sets the font index property.
	/// </summary>
	public int FontIndex
	{
		get { return (int)this[IndexKey]; }
		set
		{
			this[IndexKey] = value;
			SetPropUpdateFlag(IndexKey);
		}
	}

	/// <summary>
	/// Gets font embedded information
	/// </summary>
	public FontTable3 EmbeddedFontList
	{
		get { return embeddedFonts; }
	}
	#endregion

	#region Construstor
	private FontTable3 embeddedFonts = null;
	internal FontInfo() : base() { }
	/// <summary>
	/// Initializes a new instance of the <see cref="T:FontInfo"/> class.
	/// </summary>
	/// <param name="doc">The document.</param>
	public FontInfo(IDocument doc) : base(doc)
	{
	}
	/// <summary>
	/// Initializes a new instance of the <see cref="T:FontInfo"/> class.
	/// </summary>
	/// <param name="doc">The document.</param>
	/// <param name="name">The name.</param>
	public FontInfo(IDocument doc, string name) : this(doc)
	{
		if (name == null)
			throw new ArgumentNullException("name");
		this[NameKey] = name;
	}
	#endregion

	#region Method
	/// <summary>
	/// Releases all resources used by this <see cref="T:FontInfo"/> object.
	/// </summary>
	public void Dispose()
	{
		this.Close();
	}

	/// <summary>
	/// Gets the def value.
	/// </summary>
	/// <param name="index">The index.</param>
	/// <returns></returns>
	protected override object GetDefValue(int index)
	{
		switch (index)
		{
			case NameKey:
			case AltNameKey:
				return string.Empty;
			case PanoseKey:
				return new byte[PanoseLength];
			case CharsetKey:
				return 0;
			case FamilyKey:
				return FontFamily.Auto;
			case PitchKey:
				return FontPitch.Default;
			case SignatureKey:
				return new byte[SignatureLength];
			case IndexKey:
				return 0;
			case TrueTypeKey:
				return true;
			default:
				throw new ArgumentException("There is no property with the specified index");
		}
	}


	internal List<string> SplitAltNames()
	{
		List<string> list = new List<string>();
		string[] panose = AltName.Split(',');
		foreach (string p in panose)
		{
			string temp = p.Trim(' ');
			if (!string.IsNullOrEmpty(temp))
			{
				list.Add(temp);
			}
		}
		return list;
	}

	/// <summary>
	/// Clones in this instance with specified object.
	/// </summary>
	/// <param name="fontInfo">Information about the font.</param>
	internal void CopyEmbeddedFontsFrom(FontInfo fontInfo)
	{
		CopyUnsetPropertiesFrom(fontInfo);
		if (fontInfo.embeddedFonts != null)
		{
			if (embeddedFonts == null)
			{
				embeddedFonts = new FontTable3();
			}
			embeddedFonts.CopyFrom(fontInfo.embeddedFonts);
		}
	}
	/// <summary>
	/// Gets embedded font data by OpenType format.
	/// </summary>
	/// <param name="format"></param>
	/// <returns></returns>
	internal EmbeddedFont[] GetEmbeddedFonts(EmbeddedFontFormat format)
	{
		if (embeddedFonts != null)
		{
			return embeddedFonts.GetRow(format);
		}
		return null;
	}

	/// <summary>
	/// Gets all embedded font data.
	/// </summary>
	/// <returns></returns>
	internal EmbeddedFont[] GetAllEmbeddedFonts()
	{
		if (embeddedFonts != null)
		{
			return embeddedFonts.Flatten();
		}
		return null;
	}

	/// <summary>
	/// Gets embedded font data.
	/// </summary>
	/// <param name="format"></param>
	/// <param name="style"></param>
	/// <returns></returns>
	internal byte[] GetEmbeddedFontData(EmbeddedFontFormat format, EmbeddedFontStyle style)
	{
		EmbeddedFont info = null;
		if (embeddedFonts != null)
		{
			info = embeddedFonts.GetFont(format, style);
		}
		if (info != null)
		{
			return info.ryg();
		}
		return null;
	}

	/// <summary>
	/// Gets embedded font data by style.
	/// </summary>
	/// <param name="style"></param>
	/// <returns></returns>
	internal EmbeddedFont FindEmbeddedFont(EmbeddedFontStyle style)
	{
		EmbeddedFont info = null;
		if (embeddedFonts != null)
		{
			info = embeddedFonts.GetFont(EmbeddedFontFormat.OpenType, style);
			if (info != null && info.ryg() != null)
			{
				return info;
			}
			info = embeddedFonts.GetFont(EmbeddedFontFormat.EmbeddedOpenType, style);
			if (info != null && info.ryg() != null)
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Sets embedded font data.
	/// </summary>
	/// <param name="data">The data.</param>
	/// <param name="format"></param>
	/// <param name="style"></param>
	/// <param name="restriction"></param>
	internal void AddEmbeddedFont(byte[] data, EmbeddedFontFormat format, EmbeddedFontStyle style, bool restriction)
	{
		if (embeddedFonts == null)
		{
			embeddedFonts = new FontTable3();
		}
		embeddedFonts.SetFont(new EmbeddedFont(data, format, style, restriction));
	}
	internal void SetAltNames(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		FontName = value;
	}

	private void CopyUnsetPropertiesFrom(FontInfo fontInfo)
	{
		if (!HasValue(AltNameKey))
		{
			this[AltNameKey] = fontInfo.AltName;
		}
		if (!HasValue(PanoseKey))
		{
			this[PanoseKey] = fontInfo.Panose;
		}
		if (!HasValue(CharsetKey))
		{
			this[CharsetKey] = fontInfo.Charset;
		}
		if (!HasValue(FamilyKey))
		{
			this[FamilyKey] = fontInfo.Family;
		}
		if (!HasValue(PitchKey))
		{
			this[PitchKey] = fontInfo.Pitch;
		}
		if (!HasValue(SignatureKey))
		{
			this[SignatureKey] = fontInfo.Signature;
		}
		if (!HasValue(TrueTypeKey) && TrueType)
		{
			this[TrueTypeKey] = fontInfo.TrueType;
		}
		if (!HasValue(IndexKey))
		{
			this[IndexKey] = fontInfo.FontIndex;
		}
	}
 
	/// <summary>
	/// Clones this instance.
	/// </summary>
	/// <returns></returns>
	public FontInfo Clone()
	{
		FontInfo myClone = (FontInfo)CloneImpl();
		myClone.fs(this);
		if (embeddedFonts != null)
		{
			myClone.embeddedFonts = embeddedFonts.Clone3();
		}
		return myClone;
	}
	#endregion

}
