/*
 * Holds inline box alignment as an InlineBoxAlignValue. ComputeValue runs the tokens through
 * CssValueParser and wraps the resulting values. CreateInstance gives the base a blank object of
 * this type, and InitialValue starts from the value's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


class InlineBoxAlignProperty : PropertyBase<InlineBoxAlignValue>
{
    internal InlineBoxAlignProperty(CssToken token, IList<CssToken> values) : base(PropertyType.InlineBoxAlign, token, values) { }

    private InlineBoxAlignProperty() { }

    internal InlineBoxAlignProperty(InlineBoxAlignValue value) : base(PropertyType.InlineBoxAlign, value) { }

    internal override InlineBoxAlignValue ComputeValue(IList<CssToken> values)
    {
        CssValueParser parser = new CssValueParser(GetToken(), values);
        return new InlineBoxAlignValue(parser.GetValues());
    }

    protected override PropertyBase<InlineBoxAlignValue> CreateInstance()
    {
        return new InlineBoxAlignProperty();
    }

    /// <summary>
    /// Builds a new property on every call instead of returning a shared one.
    /// </summary>
    public static InlineBoxAlignProperty InitialValue()
    {
        return new InlineBoxAlignProperty(InlineBoxAlignValue.CreateDefault());
    }
}
