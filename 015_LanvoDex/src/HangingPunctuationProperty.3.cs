/*
 * Declares the hanging-punctuation CSS property on PropertyBase<HangingPunctuation> and passes
 * PropertyType.HangingPunctuation to the base, along with either a token and token list or an
 * initial value. CreateEmpty returns a bare instance made by the private constructor, and
 * CreateDefault, which hides the base member, starts from HangingPunctuation.None.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class HangingPunctuationProperty : PropertyBase<HangingPunctuation>
{
    internal HangingPunctuationProperty(TokenReader value, IList<TokenReader> list) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.HangingPunctuation, value, list)
    {            
    }

    internal HangingPunctuationProperty(HangingPunctuation initial) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.HangingPunctuation, initial)
    {
    }

    private HangingPunctuationProperty()
    {
    }

    protected override TypedProperty<CssTypedValue<HangingPunctuation>> CreateEmpty()
    {
        return new HangingPunctuationProperty();
    }

    public static new HangingPunctuationProperty CreateDefault()
    {
        return new HangingPunctuationProperty(HangingPunctuation.None);
    }
}
