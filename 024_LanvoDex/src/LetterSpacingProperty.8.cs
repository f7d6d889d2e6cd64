/*
 * Holds the letter-spacing style as a LengthValue. The token constructor hands raw terms to the
 * base class, the value constructor takes a ready LengthValue, and CreateDefault builds one from
 * LengthValue's default.
 */
#region Using
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
#endregion

/// <summary>
/// Converts tokens to properties.
/// </summary>
internal partial class LetterSpacingProperty : CssProperty<LengthValue>
{
    #region Ctor
    internal LetterSpacingProperty(CssTerm token, IList<CssTerm> inheritedTokens)
        : base(PropertyType.LetterSpacing, token, inheritedTokens)
    { }
    internal LetterSpacingProperty(LengthValue value) : base(PropertyType.LetterSpacing, value)
    { }
    private LetterSpacingProperty() { }
    #endregion

    /// <summary>
    /// Overrides the base hook with a blank instance of this same type via the private constructor.
    /// </summary>
    protected override CssProperty<LengthValue> CreateInstance()
    {
        return new LetterSpacingProperty();
    }

    #region Property factory methods

    public static LetterSpacingProperty CreateDefault()
    {
        return new LetterSpacingProperty(LengthValue.CreateDefault());
    }
    #endregion
}
