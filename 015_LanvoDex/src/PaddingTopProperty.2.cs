/*
 * Declares the top-padding CSS property, whose value is a single length. Parse builds a
 * TokenStream from the property name and tokens, moves to the first token and applies any
 * modifier, then requires LengthParser to accept the current token. CreateDefault starts from a
 * zero Number length with an empty token.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class PaddingTopProperty : TypedProperty<LengthValue>
{
    internal PaddingTopProperty(TokenReader value, IList<TokenReader> list)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingTop, value, list)
    {
    }

    internal PaddingTopProperty(LengthValue initial) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingTop, initial)
    {
    }

    private PaddingTopProperty()
    {
    }

    internal override LengthValue Parse(IList<TokenReader> list)
    {
        var box = new TokenStream(GetPropertyName(), list);
        box.ReadNext();
        ApplyModifier(box.ReadModifier());

        CssLength2 percentage;
        if (!new LengthParser().TryParse(box.Current(), out percentage))
        {
            // The rejected token travels in the exception, and no default value is used in its
            // place.
            throw new CssParseException(box.Current());
        }

        return new LengthValue(box.Current(), percentage);
    }

    protected override TypedProperty<LengthValue> CreateEmpty()
    {
        return new PaddingTopProperty();
    }

    public static new PaddingTopProperty CreateDefault()
    {
        return new PaddingTopProperty(new LengthValue(TokenReader.CreateEmpty(), new CssLength2(0f, CssUnitType.Number)));
    }
}
