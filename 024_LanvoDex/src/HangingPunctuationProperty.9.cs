/*
 * Models hanging-punctuation as a CssPropertyBase over HangingPunctuation values, with no
 * term-parsing override of its own, and Initial defaults to HangingPunctuation.None.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HangingPunctuationProperty : CssPropertyBase<HangingPunctuation>
{
    internal HangingPunctuationProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.HangingPunctuation, term, terms)
    {
    }

    internal HangingPunctuationProperty(HangingPunctuation value) : base(PropertyType.HangingPunctuation, value)
    {
    }

    private HangingPunctuationProperty()
    {
    }

    /// <summary>
    /// Returns a fresh instance that holds no value, built through the private constructor.
    /// </summary>
    protected override CssValue<CssTypedValue<HangingPunctuation>> __n5feceb66ffc86f38d952786c()
    {
        return new HangingPunctuationProperty();
    }

    public static HangingPunctuationProperty Initial()
    {
        return new HangingPunctuationProperty(HangingPunctuation.None);
    }
}
