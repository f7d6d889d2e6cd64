/*
 * Declares letter-spacing on top of PropertyBase2 with a LengthOrNormal value. It does not
 * override ParseValue, so token parsing is whatever the base class does. CreateInitial starts from
 * the normal value.
 */
using System.Collections.Generic;

/// <summary>
/// letter-spacing
/// Specifies the spacing between glyphs.
/// </summary>
internal class LetterSpacingProperty : PropertyBase2<LengthOrNormal>
{
    internal LetterSpacingProperty(CssToken nameToken, IList<CssToken> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, nameToken, tokens)
    {
    }
    
    internal LetterSpacingProperty(LengthOrNormal value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, value)
    {
    }
    
    /// <summary>
    /// Private, so within this class it is reached through CreateDefault.
    /// </summary>
    private LetterSpacingProperty()
    {
    }
    
    protected override PropertyBase2<LengthOrNormal> CreateDefault()
    {
        return new LetterSpacingProperty();
    }
    
    public static LetterSpacingProperty CreateInitial()
    {
        //normal
        return new LetterSpacingProperty(LengthOrNormal.CreateNormal());
    }
}
