/*
 * Holds letter spacing as a CssSpacingValue; with no Parse override here, token handling is
 * inherited from PropertyBase, and CreateDefault starts from the normal spacing value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class LetterSpacingProperty:PropertyBase<CssSpacingValue>
{
    #region Constructor

    internal LetterSpacingProperty(CssToken owner, IList<CssToken> tokens)
        : base(PropertyType.LetterSpacing, owner, tokens)
    {
    }

    internal LetterSpacingProperty(CssSpacingValue spacing)
        : base(PropertyType.LetterSpacing, spacing)
    {
    }

    private LetterSpacingProperty()
    {
    }

    #endregion

    /// <summary>
    /// Gives the base a blank instance made with the parameterless private constructor.
    /// </summary>
    protected override PropertyBase<CssSpacingValue> CreateEmpty()
    {
        return new LetterSpacingProperty();
    }

    #region LetterSpacingProperty Members

    #region Override methods

    public static LetterSpacingProperty CreateDefault
    {
        get
        {
            return new LetterSpacingProperty(CssSpacingValue.NormalValue);
        }
    }

    #endregion

    #endregion
}
