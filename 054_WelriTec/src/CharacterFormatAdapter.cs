/*
 * Wraps a CharacterFormat and answers formatting queries from it. Most getters forward to the
 * wrapped format on every call, while IsBidi, IsSmallCaps and IsAllCaps read it once and keep the
 * answer in a nullable field. CacheValues fills those fields, plus text scale and character
 * spacing, in one pass, so a later change to the wrapped format is not seen by the three memoized
 * getters.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CharacterFormatAdapter : FormatBase2
{
    internal string tag;
    /// <summary>
    /// The wrapped format that every getter reads through GetCharacterFormat; it is set once, by
    /// the constructor.
    /// </summary>
    private CharacterFormat characterFormat;
    private Font font;
    private float? fontSize;
    private string fontName;
    private string fontNameAscii;
    private string fontNameFarEast;
    private string fontNameBidi;
    private string fontNameNonFarEast;
    private FontTypeHint? fontTypeHint;
    private SubSuperScript? subSuperScript;
    private UnderlineStyle? underlineStyle;
    /// <summary>
    /// Null means not yet read; once a value is stored, IsBidi returns it without consulting the
    /// format again. The same holds for smallCaps with IsSmallCaps and allCaps with IsAllCaps.
    /// </summary>
    private bool? bidi;
    private bool? smallCaps;
    private bool? allCaps;
    private float? textScale;
    private float? characterSpacing;
    private float? position;
    private bool cached;

    /// <summary>
    /// Single access point to the wrapped format, used by every getter and by CacheValues.
    /// </summary>
    private CharacterFormat GetCharacterFormat()
    {
        return this.characterFormat;
    }

    internal Font GetFont()
    {
        return this.GetCharacterFormat().Font;
    }

    internal FontStyle GetFontStyle()
    {
        return this.GetCharacterFormat().FontStyle;
    }

    internal string GetFontName()
    {
        return this.GetCharacterFormat().FontName;
    }

    internal string GetFontNameAscii()
    {
        return this.GetCharacterFormat().FontNameAscii;
    }

    internal string GetFontNameFarEast()
    {
        return this.GetCharacterFormat().FontNameFarEast;
    }

    internal string GetFontNameBidi()
    {
        return this.GetCharacterFormat().FontNameBidi;
    }

    internal string GetFontNameNonFarEast()
    {
        return this.GetCharacterFormat().FontNameNonFarEast;
    }

    internal float GetFontSize()
    {
        return this.GetCharacterFormat().FontSize;
    }

    internal FontTypeHint GetFontTypeHint()
    {
        return this.GetCharacterFormat().FontTypeHint;
    }

    internal SubSuperScript GetSubSuperScript()
    {
        return this.GetCharacterFormat().SubSuperScript;
    }

    internal UnderlineStyle GetUnderlineStyle()
    {
        return this.GetCharacterFormat().UnderlineStyle;
    }

    internal bool IsStrikeout()
    {
        return this.GetCharacterFormat().IsStrikeout;
    }

    internal bool IsBidi()
    {
        // The first call reads Bidi from the format and later calls return the stored value. For
        // example, if Bidi is true on the first call and later becomes false, this still returns
        // true.
        if (!this.bidi.HasValue)
        {
            this.bidi = new bool?(this.GetCharacterFormat().Bidi);
        }
        return this.bidi.Value;
    }

    internal bool IsSmallCaps()
    {
        if (!this.smallCaps.HasValue)
        {
            this.smallCaps = new bool?(this.GetCharacterFormat().IsSmallCaps);
        }
        return this.smallCaps.Value;
    }

    internal bool IsAllCaps()
    {
        if (!this.allCaps.HasValue)
        {
            this.allCaps = new bool?(this.GetCharacterFormat().AllCaps);
        }
        return this.allCaps.Value;
    }

    /// <summary>
    /// Reads TextScaleEx from the wrapped format on every call, without using the textScale field.
    /// </summary>
    internal float GetTextScale()
    {
        return this.GetCharacterFormat().TextScaleEx;
    }

    internal float GetCharacterSpacing()
    {
        return this.GetCharacterFormat().CharacterSpacing;
    }

    internal float GetPosition()
    {
        return this.GetCharacterFormat().Position;
    }

    /// <summary>
    /// Stores the format without a null check, so a null format makes each getter throw a
    /// NullReferenceException on first use.
    /// </summary>
    public CharacterFormatAdapter(CharacterFormat format)
    {
        this.tag = BookmarkStart.b("Ⴐᴮ₤⅁ႶᵚィⰃዒ", 9);
        this.characterFormat = format;
    }

    /// <summary>
    /// Overwrites the memoized fields with the format's current values, so calling it refreshes
    /// what IsBidi, IsSmallCaps and IsAllCaps return.
    /// </summary>
    private void CacheValues()
    {
        this.bidi = new bool?(this.GetCharacterFormat().Bidi);
        this.smallCaps = new bool?(this.GetCharacterFormat().IsSmallCaps);
        this.allCaps = new bool?(this.GetCharacterFormat().AllCaps);
        this.textScale = new float?(this.GetCharacterFormat().TextScaleEx);
        this.characterSpacing = new float?(this.GetCharacterFormat().CharacterSpacing);
    }
}
