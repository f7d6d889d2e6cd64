/*
 * Represents one document font as a FormatBase-backed property bag plus an optional spr2413 holder
 * of embedded font parts. Names, panose, character sets, family, pitch, TrueType flag and
 * signature are stored under the m_pros_* indices through the inherited indexer. Each public
 * setter writes the value and then calls SetPropUpdateFlag for that same index, and GetDefValue
 * supplies the default for each index. Embedded font parts are added, looked up by format and
 * style, merged and cloned by delegating to m_fontData. That container is created on demand by
 * AddFont or by a Merge that brings data, so every lookup first turns a null container into a null
 * result.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;
using System.Runtime.CompilerServices;
using WelriTec.Collections;

internal class EmbeddedFont : FormatBase, IDisposable
{
	#region Constructors
	internal EmbeddedFont() { }
	public EmbeddedFont(IDocument doc) : base(doc) { }
	public EmbeddedFont(IDocument doc, string name) : this(doc) 
    {
        if (name == null)
            throw new ArgumentNullException("name");
        // Stores the name through the indexer without calling SetPropUpdateFlag, unlike SetName
        // and Rename.
        this[m_pros_Name] = name;
    }
	#endregion

    public void Dispose()
	{
		Close();
	}
    #region FontProperty

    /// <summary>
    /// Exact byte counts that SetPanose and SetSignature require; the arrays from GetDefValue use
    /// the same sizes, 10 and 24, so they would pass these checks.
    /// </summary>
    internal const int PanoseLength = 10;
    internal const int SignatureLength = 24;

	/// <summary>
	/// Font name
	/// </summary>
	internal const short m_pros_Name = 0;
	/// <summary>
	/// AlternativeName
	/// </summary>
	internal const short m_pros_AltName = 1;
	/// <summary>
	/// panose
	/// </summary>
	internal const short m_pros_Pannose = 2;
	/// <summary>
	/// Character set
	/// </summary>
	internal const short m_pros_CharSet = 3;
	/// <summary>
	/// Font family
	/// </summary>
	internal const short m_pros_Family = 4;
	/// <summary>
	/// Pitch
	/// </summary>
	internal const short m_pros_Pitch = 5;
	/// <summary>
	/// Sig
	/// </summary>
	internal const short m_pros_Sig = 6;
	/// <summary>
	/// Is TrueType
	/// </summary>
	internal const short m_pros_IsTrueType = 7;
	/// <summary>
	/// Index 8 is the highest one GetDefValue accepts, so any new index needs a case there or its
	/// default lookup throws.
	/// </summary>
	internal const short m_pros_CharSetInUnix = 8;
    /// <summary>
    /// Stays null for fonts without embedded parts, and GetFonts, GetAllFonts, GetFontBytes and
    /// FindFont then return null.
    /// </summary>
    private spr2413 m_fontData;

	#region Properties

	[SpecialName]
	public string GetName()
	{
        return (string)this[m_pros_Name];
	}

	[SpecialName]
	public void SetName(string value)
	{
        this[m_pros_Name] = value;
		SetPropUpdateFlag(m_pros_Name);
	}

	[SpecialName]
	public string GetAlternativeName()
	{
        return (string)this[m_pros_AltName];
	}

	[SpecialName]
	public void SetAlternativeName(string value)
	{
        this[m_pros_AltName] = value;
		SetPropUpdateFlag(m_pros_AltName);
	}
    

	[SpecialName]
	public byte[] GetPanose()
	{
        return (byte[])this[m_pros_Pannose];
    }

	[SpecialName]
	public void SetPanose(byte[] value)
	{
        // Null skips the length check, while any other array must hold exactly 10 bytes, so a
        // 12-byte array throws before anything is stored.
        if (value != null && value.Length != PanoseLength)
            throw new ArgumentException(ColumnCollection.b("\u000e\u0005\u0010\u001a\u001a\n\u001c\f\u0015T\u0011\u0010\u001e\f\u0010\u001eKLNVT", 9));
		
        this[m_pros_Pannose] = value;
		SetPropUpdateFlag(m_pros_Pannose);
	}

	[SpecialName]
	public int GetCharSet()
	{
        // Unboxes to int, so the stored object must be an int; the default GetDefValue gives for
        // this index is 0.
        return (int)this[m_pros_CharSet];
	}

	[SpecialName]
	public void SetCharSet(int value)
	{
        this[m_pros_CharSet] = value;
		SetPropUpdateFlag(m_pros_CharSet);
	}

	[SpecialName]
	public FontFamily GetFamily()
	{
        return (FontFamily)this[m_pros_Family];
	}

	[SpecialName]
	public void SetFamily(FontFamily value)
	{
        this[m_pros_Family] = value;
		SetPropUpdateFlag(m_pros_Family);
	}
    
	[SpecialName]
	public FontPitch GetPitch()
	{
        return (FontPitch)this[m_pros_Pitch];
	}

	[SpecialName]
    public void SetPitch(FontPitch value)
	{
        this[m_pros_Pitch] = value;
		SetPropUpdateFlag(m_pros_Pitch);
	}

	[SpecialName]
	public bool GetIsTrueType()
	{
        return (bool)this[m_pros_IsTrueType];
	}

	[SpecialName]
	public void SetIsTrueType(bool value)
	{
        this[m_pros_IsTrueType] = value;
		SetPropUpdateFlag(m_pros_IsTrueType);
	}

	[SpecialName]
	public byte[] GetSignature()
	{
        return (byte[])this[m_pros_Sig];
	}

	[SpecialName]
	public void SetSignature(byte[] value)
	{
        // Same rule as SetPanose but with 24 bytes, and null is again accepted.
        if (value != null && value.Length != SignatureLength)
            throw new ArgumentException(ColumnCollection.b("\u000e\u0005\u0010\u001a\u001a\n\u001c\f\u0015T\u0011\u0010\u001e\f\u0010\u001eKLNVT", 12));
		
        this[m_pros_Sig] = value;
		SetPropUpdateFlag(m_pros_Sig);
	}

	[SpecialName]
	public int GetUnixCharSet()
	{
        return (int)this[m_pros_CharSetInUnix];
	}

	[SpecialName]
	public void SetUnixCharSet(int value)
	{
        this[m_pros_CharSetInUnix] = value;
		SetPropUpdateFlag(m_pros_CharSetInUnix);
    }

	[SpecialName]
	public spr2413 GetFontData()
	{
		return m_fontData;
	}
    #endregion
    #endregion
    /// <summary>
    /// Creates and return default value of property by index.
    /// </summary>
    /// <param name="index">Property index.</param>
    /// <returns>Default property value.</returns>
    protected override object GetDefValue(int index)
	{
        // Both names default to an empty string and both character-set indices to 0; each
        // byte-array default is a new array per call, so no two fonts share one.
        switch (index)
        {
            case m_pros_Name:
            case m_pros_AltName:
                return string.Empty;
            case m_pros_Pannose:
                return new byte[10];
            case m_pros_CharSet:
            case m_pros_CharSetInUnix:
                return 0;
            case m_pros_Family:
                return FontFamily.Auto;
            case m_pros_Pitch:
                return FontPitch.Default;
            case m_pros_IsTrueType:
                return true;
            case m_pros_Sig:
                return new byte[24];
            default:
                // Any index outside 0 to 8 ends here.
                throw new ArgumentException(ColumnCollection.b("\u000e\u0005\u0010\u001a\u001a\n\u001c\f\u0015T\u0011\u0010\u001e\f\u0010\u001eKLNVT", 1));
        }

    }

	internal List<string> GetAlternativeNames()
	{
		List<string> al = new List<string>();
		string name = this.GetAlternativeName();
		// Example: "Arial, , Helvetica " splits into three pieces, trimming removes only spaces,
		// and the empty piece is dropped, giving ["Arial", "Helvetica"]; the empty default name
		// yields an empty list.
		string[] tmps = name.Split(new char[]{','});

		for(int i = 0; i < tmps.Length; i++)
		{
			string item = tmps[i];
			string tempItem = item.Trim( new char[]{ ' ' } );
			if(! string.IsNullOrEmpty(tempItem))
				al.Add(tempItem);
		}
		return al;
	}

	internal void Merge(EmbeddedFont value)
	{
		// Properties this font already has win, and only unset ones are taken from value before
		// its font parts are combined.
		FillMissingFrom(value);

		if (value.m_fontData != null)
		{
			// The container is created only when the other font has data, so merging two fonts
			// without data leaves m_fontData null.
			if (this.m_fontData == null)
				this.m_fontData = new spr2413();

			m_fontData.rre(value.m_fontData);
		}
	}

    internal DocumentPart[] GetFonts(EmbeddedFontFormat format)
    {
        if (m_fontData != null)
            return m_fontData.rre(format);
        return null;
    }

    internal DocumentPart[] GetAllFonts()
    {
        if (m_fontData != null)
            return m_fontData.rrf();
        return null;
    }

    internal byte[] GetFontBytes(EmbeddedFontFormat kef, EmbeddedFontStyle kes)
    {
        if (m_fontData == null)
            return null;

        // Null results both when no data exists and when no part matches the format and style;
        // otherwise the bytes come from the part's spt().
        DocumentPart ef = m_fontData.rre(kef, kes);

        if (ef != null)
            return ef.spt();
        return null;
    }

    internal DocumentPart FindFont(EmbeddedFontStyle kes)
    {
        if (m_fontData == null)
            return null;

        // OpenType is preferred but only when its part has bytes; a matching OpenType part whose
        // spt() is null falls through to EmbeddedOpenType, and an EmbeddedOpenType part without
        // bytes yields null.
        DocumentPart ef = m_fontData.rre(EmbeddedFontFormat.OpenType, kes);
        if (ef != null && ef.spt() != null)
            return ef;

        ef = m_fontData.rre(EmbeddedFontFormat.EmbeddedOpenType, kes);
        if (ef != null)
        {
            if (ef.spt() == null)
                return null;
            return ef;
        }

        return null;
    }

    internal void AddFont(byte[] mag, EmbeddedFontFormat kef, EmbeddedFontStyle kes, bool embedNonSymbol)
    {
        if (m_fontData == null)
            m_fontData = new spr2413();

        // Wraps the raw bytes with their format, style and flag into one DocumentPart and hands it
        // to the container.
        m_fontData.rre(new DocumentPart(mag, kef, kes, embedNonSymbol));
    }

    internal void Rename(string name)
    {
        if (name == null)
            throw new ArgumentNullException(ColumnCollection.b("\u0007\n\u0011\u0019\u0000\b\u0019\u0014\u001b^\u0019\f\n\u0016\u0014~?KQKKTLYQaLPYR@\u001aZ", 10));
        // Goes through SetName, so unlike the naming constructor the change is flagged.
        SetName(name);
    }

	private void FillMissingFrom(EmbeddedFont font)
	{
		// Each property is copied only where HasValue reports none of its own, with values read
		// through font's getters.
		if (!HasValue(m_pros_Pitch))
			this[m_pros_Pitch] = font.GetPitch();
		if (!HasValue(m_pros_AltName))
			this[m_pros_AltName] = font.GetAlternativeName();
		if (!HasValue(m_pros_Family))
			this[m_pros_Family] = font.GetFamily();
		if (!HasValue(m_pros_CharSetInUnix))
			this[m_pros_CharSetInUnix] = font.GetUnixCharSet();
		if (!HasValue(m_pros_IsTrueType) && GetIsTrueType())
			this[m_pros_IsTrueType] = font.GetIsTrueType();
		if (!HasValue(m_pros_CharSet))
			this[m_pros_CharSet] = font.GetCharSet();
		if (!HasValue(m_pros_Pannose))
			this[m_pros_Pannose] = font.GetPanose();
		if (!HasValue(m_pros_Sig))
			this[m_pros_Sig] = font.GetSignature();
	}
	public EmbeddedFont CloneFont()
	{
        // CloneImpl produces the copy, and uyn is then called on it with the original.
        EmbeddedFont t = (EmbeddedFont)base.CloneImpl();
        t.uyn(this);

		// Only when the original holds font data is the clone's field set, to the result of rre()
		// on the original's container; otherwise it stays as CloneImpl left it.
		if (this.m_fontData != null)
			t.m_fontData = this.m_fontData.rre();
		
		return t;
	}
}
