/*
 * Models letter-spacing as a LetterSpacingValue. There is no Parse override here, so term handling
 * is whatever PropertyBase provides.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class LetterSpacingProperty : PropertyBase<LetterSpacingValue>
{
    internal LetterSpacingProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.LetterSpacing, term, terms)
    {
    }

    internal LetterSpacingProperty(LetterSpacingValue value) : base(PropertyType.LetterSpacing, value)
    {
    }

    private LetterSpacingProperty()
    {
    }

    protected override PropertyBase<LetterSpacingValue> CreateInstance()
    {
        return new LetterSpacingProperty();
    }

    /// <summary>
    /// Builds the property from LetterSpacingValue's own default rather than from terms.
    /// </summary>
    public static LetterSpacingProperty CreateDefault()
    {
        return new LetterSpacingProperty(LetterSpacingValue.CreateDefault());
    }
}
