using System;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;

/// <summary>
/// Represents font information.
/// </summary>
internal class FontInformation : FormatBase, IDisposable
{

	#region Constants
	internal const int PanoseLength = 10;
	internal const int SignatureLength = 24;
	#endregion

	#region Property Indexes
	internal const short NameIndex = 0;
	internal const short AltNameIndex = 1;
	internal const short PanoseIndex = 2;
	internal const short CharsetIndex = 3;
	internal const short FontFamilyIndex = 4;
	internal const short PitchIndex = 5;
	internal const short SignatureIndex = 6;
	internal const short EmbeddedIndex = 7;
	internal const short RevisionIndex = 8;
	#endregion

	#region Private Data Members
	EmbeddedFontCollection usedFonts;
	#endregion

	#region Properties
	/// <summary>
	/// Gets or sets font name.
	/// </summary>
	public string Name
	{
		get {return (string)this[NameIndex];}
		set{this[NameIndex] = value; SetPropUpdateFlag(NameIndex);}
	}

	/// <summary>
	/// Gets or sets alternative font name.
	/// </summary>
	public string AltName
	{
		get {return (string)this[AltNameIndex];}
		set{this[AltNameIndex] = value; SetPropUpdateFlag(AltNameIndex);}
	}

	/// <summary>
	/// Gets or sets PANOSE string
	/// </summary>
	public byte[] Panose
	{
		get {return (byte[])this[PanoseIndex];}
		set
		{
			if(value != null && value.Length != PanoseLength)
				throw new ArgumentException("Panose should has the length 24.");

			this[PanoseIndex] = value;
			SetPropUpdateFlag(PanoseIndex);
		}
	}

	/// <summary>
	/// Gets or sets character set
	/// </summary>
	public int Charset
	{
		get {return (int)this[CharsetIndex];}
		set{this[CharsetIndex] = value; SetPropUpdateFlag(CharsetIndex);}
	}

	/// <summary>
	/// Gets or sets font family
	/// </summary>
	public FontFamily FontFamily
	{
		get {return (FontFamily)this[FontFamilyIndex];}
		set{this[FontFamilyIndex] = value; SetPropUpdateFlag(FontFamilyIndex);}
	}

	/// <summary>
	/// Gets or sets font pitch
	/// </summary>
	public FontPitch Pitch
	{
		get {return (FontPitch)this[PitchIndex];}
		set{this[PitchIndex] = value; SetPropUpdateFlag(PitchIndex);}
	}

	/// <summary>
	/// Gets or sets embedded flag
	/// </summary>
	public bool Embedded
	{
		get {return (bool)this[EmbeddedIndex];}
		set{this[EmbeddedIndex] = value; SetPropUpdateFlag(EmbeddedIndex);}
	}

	/// <summary>
	/// Gets or sets font signature
	/// </summary>
	public byte[] Signature
	{
		get {return (byte[])this[SignatureIndex];}
		set
		{
			if(value != null && value.Length != SignatureLength)
				throw new ArgumentException("Panose should has the length 24.");

			this[SignatureIndex] = value;
			SetPropUpdateFlag(SignatureIndex);
		}
	}

	/// <summary>
	/// Gets or sets revision
	/// </summary>
	public int Revision
	{
		get {return (int)this[RevisionIndex];}
		set{this[RevisionIndex] = value; SetPropUpdateFlag(RevisionIndex);}
	}

	/// <summary>
	/// Gets the embedded font information if they exists.
	/// </summary>
	public EmbeddedFontCollection FontTable
	{
		get{ return usedFonts; }
	}
	#endregion

	#region Constructors
	internal FontInformation() : base() { }
	/// <summary>
	/// Initializes new instance of FontInformation class.
	/// </summary>
	/// <param name="doc">The owner document.</param>
	public FontInformation(IDocument doc) :base(doc)
	{
	}

	/// <summary>
	/// Initializes new instance of FontInformation class.
	/// </summary>
	/// <param name="doc">The owner document.</param>
	/// <param name="name">The name of the font.</param>
	/// <exception cref="System.ArgumentNullException">name may be null.</exception>
	public FontInformation(IDocument doc, string name) : this(doc)
	{
		if(name == null)
			throw new ArgumentNullException("name");
		this[NameIndex] = name;
	}
	#endregion

	#region IDisposable implementation
	/// <summary>
	///Disposes resources that are used by FontInformation.
	/// </summary>
	public void Dispose()
	{
		base.Close();
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Gets default property value.
	/// </summary>
	/// <param name="index">The index of the property.</param>
	/// <returns>Property default value.</returns>
	protected override object GetDefValue(int index)
	{
		switch(index)
		{
			case NameIndex:
			case AltNameIndex:
				return string.Empty;

			case PanoseIndex:
				return new byte[PanoseLength];

			case CharsetIndex:
				return 0;

			case FontFamilyIndex:
				return FontFamily.Auto;

			case PitchIndex:
				return FontPitch.Default;

			case SignatureIndex:
				return new byte[SignatureLength];

			case EmbeddedIndex:
				return true;

			case RevisionIndex:
				return 0;

			default:
				throw new ArgumentException("index");
		}
	}

	internal List<string> SplitAltNames()
	{
		List<string> fontNames = new List<string>();
		string item = AltName;
		string[] char_temp = item.Split(new char[] {','});
		foreach(string h in char_temp)
		{
			string temp = h.Trim(new char[] { ' ' });
			if(!string.IsNullOrEmpty(temp))
			{
				fontNames.Add(temp);
			}
		}
		return fontNames;
	}
	#endregion

	#region Miscellaneous
	internal void MergeFrom(FontInformation format)
	{
		ApplyImp(format);

		if(format.usedFonts != null)
		{
			if(this.usedFonts == null)
			{
				this.usedFonts = new EmbeddedFontCollection();
			}
			this.usedFonts.ApplyBase(format.usedFonts);
		}
	}

	/// <summary>
	/// Gets embedded font
	/// </summary>
	/// <param name="format">Embedded Font format.</param>
	/// <returns></returns>
	internal EmbeddedFontData[] GetFonts(EmbeddedFontFormat format)
	{
		if(this.usedFonts != null)
			return this.usedFonts.GetEmbedFontStream(format);

		return null;
	}

	/// <summary>
	/// Gets embedded font list
	/// </summary>
	/// <returns></returns>
	internal EmbeddedFontData[] GetAllFonts()
	{
		if(this.usedFonts != null)
			return this.usedFonts.EmbedFontList;

		return null;
	}

	/// <summary>
	/// Gets the embedded font.
	/// </summary>
	/// <param name="format">The embedded font format.</param>
	/// <param name="style">The style.</param>
	/// <returns></returns>
	internal byte[] GetFontData(EmbeddedFontFormat format, EmbeddedFontStyle style)
	{
		EmbeddedFontData font = null;
		if(this.usedFonts != null)
			font = this.usedFonts.GetEmbedFontStream(format, style);

		if(font != null)
			return font.Content;

		return null;
	}

	internal EmbeddedFontData GetFont(EmbeddedFontStyle style)
	{
		if(this.usedFonts == null)
			return null;

		EmbeddedFontData font = this.usedFonts.GetEmbedFontStream(EmbeddedFontFormat.OpenType, style);
		if(font != null && font.Content != null)
			return font;

		font = this.usedFonts.GetEmbedFontStream(EmbeddedFontFormat.EmbeddedOpenType, style);
		if(font != null && font.Content != null)
			return font;

		return null;
	}

	/// <summary>
	/// Sets the embedded font.
	/// </summary>
	/// <param name="data">The raw font data.</param>
	/// <param name="format">The embedded font format.</param>
	internal void AddFont(byte[] data, EmbeddedFontFormat format, EmbeddedFontStyle style, bool isItaliaSimulated)
	{
		if(this.usedFonts == null)
			this.usedFonts = new EmbeddedFontCollection();

		this.usedFonts.AddFont(new EmbeddedFontData(data, format, style, isItaliaSimulated));
	}

	/// <summary>
	/// Sets the name of the owner font.
	/// </summary>
	/// <param name="fontName">Name of the font.</param>
	internal void ValidateAndSetName(string fontName)
	{
		if(fontName == null)
			throw new ArgumentNullException("fontName");

		Name = fontName;
	}

	/// <summary>
	/// Fills the values that are not set from the specified font.
	/// </summary>
	/// <param name="format">The format.</param>
	private void ApplyImp(FontInformation format)
	{
		if(!HasValue(PitchIndex))
			this[PitchIndex] = format.Pitch;

		if(!HasValue(AltNameIndex))
			this[AltNameIndex] = format.AltName;

		if(!HasValue(FontFamilyIndex))
			this[FontFamilyIndex] = format.FontFamily;

		if(!HasValue(RevisionIndex))
			this[RevisionIndex] = format.Revision;

		if(!HasValue(EmbeddedIndex) && Embedded)
			this[EmbeddedIndex] = format.Embedded;

		if(!HasValue(CharsetIndex))
			this[CharsetIndex] = format.Charset;

		if(!HasValue(PanoseIndex))
			this[PanoseIndex] = format.Panose;

		if(!HasValue(SignatureIndex))
			this[SignatureIndex] = format.Signature;
	}

	/// <summary>
	/// Clones this instance.
	/// </summary>
	/// <returns></returns>
	public FontInformation Clone()
	{
		FontInformation format = (FontInformation)base.CloneImpl();
		format.ApplyBase(this);
		if(usedFonts != null)
			format.usedFonts = usedFonts.Clone();

		return format;
	}
	#endregion
}
