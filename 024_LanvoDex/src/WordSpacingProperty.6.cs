/*
 * CSS word-spacing property holding a CssSpacingValue. It is built from parsed terms or from a
 * value, and the private constructor lets the base class obtain blank instances through
 * CreateInstance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// word-spacing
/// </summary>
internal class WordSpacingProperty : CssPropertyBase<CssSpacingValue>
{
    internal WordSpacingProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.WordSpacing, term, terms)
    {
    }

    internal WordSpacingProperty(CssSpacingValue value)
        : base(PropertyType.WordSpacing, value)
    {
    }

    private WordSpacingProperty()
    {
    }

    protected override CssPropertyBase<CssSpacingValue> CreateInstance()
    {
        return new WordSpacingProperty();
    }

    /// <summary>
    /// Each read returns a new instance set to Normal.
    /// </summary>
    public static WordSpacingProperty CreateDefault
    {
        get
        {
            return new WordSpacingProperty(CssSpacingValue.Normal);
        }
    }
}
