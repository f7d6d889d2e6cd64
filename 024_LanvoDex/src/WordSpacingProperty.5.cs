/*
 * Models the CSS word-spacing property with the letter-spacing value type, built either from
 * parsed CSS terms or from a ready value.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class WordSpacingProperty : PropertyBase<LetterSpacingValue>
{
    #region ctor.
    internal WordSpacingProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.WordSpacing, term, terms)
    {
    }

    internal WordSpacingProperty(LetterSpacingValue value)
        : base(PropertyType.WordSpacing, value)
    {
    }

    private WordSpacingProperty()
    {
    }
    #endregion

    #region Override members
    protected override PropertyBase<LetterSpacingValue> Clone()
    {
        // Returns a fresh instance made by the private parameterless constructor; nothing from
        // this instance is passed to it.
        return new WordSpacingProperty();
    }
    #endregion

    #region method.
    public static WordSpacingProperty CreateDefault
    {
        get
        {
            // Each read builds a new instance holding the normal value, so no default object is
            // shared.
            return new WordSpacingProperty(LetterSpacingValue.CreateNormal());
        }
    }
    #endregion
}
