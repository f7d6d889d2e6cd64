/*
 * Declares the flex-basis property, whose value comes from running ValueParser2 over the tokens
 * and wrapping its result in a FlexBasisValue. The default is FlexBasisValue.Auto, and CreateEmpty
 * returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class FlexBasisProperty : TypedProperty<FlexBasisValue>
{
    internal FlexBasisProperty(TokenReader style, IList<TokenReader> values)
        : base(PropertyType.FlexBasis, style, values)
    {
    }

    internal FlexBasisProperty(FlexBasisValue value) : base(PropertyType.FlexBasis, value)
    {
    }

    private FlexBasisProperty()
    {
    }

    internal override FlexBasisValue Header(IList<TokenReader> values)
    {
        // The parser needs the property's own token as well as the value tokens, and Parse must
        // run before Result is read.
        var paser = new ValueParser2(Style, values);
        paser.Parse();
        return new FlexBasisValue(paser.Result);
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new FlexBasisProperty();
    }

    public static FlexBasisProperty CreateDefault()
    {
        return new FlexBasisProperty(FlexBasisValue.Auto);
    }
}
