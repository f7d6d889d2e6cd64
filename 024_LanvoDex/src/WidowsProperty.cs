/*
 * Declares the widows property, accepting only an integer token and storing it in a FlexBasisValue
 * as a plain number, with a default of 2 built on TokenReader.ᜀ().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WidowsProperty : TypedProperty<FlexBasisValue>
{
    internal WidowsProperty(TokenReader term, IList<TokenReader> terms)
        : base(PropertyType.Widows, term, terms)
    {
    }

    internal WidowsProperty(FlexBasisValue expression)
        : base(PropertyType.Widows, expression)
    {
    }

    private WidowsProperty()
    {
    }

    internal override FlexBasisValue Header(IList<TokenReader> terms)
    {
        ValueParser2 parser = new ValueParser2(ᜊ(), terms);
        parser.ᜀ();
        ᜀ(parser.ᜁ());
        // For example, the token 3 yields a value of 3 with unit Number; an integer too large for
        // int fails TryParse and falls through to the exception.
        if (parser.ᜂ().ᜅ() == TokenType.Integer)
        {
            int value;
            if (int.TryParse(parser.ᜂ().ᜄ(), out value))
            {
                return new FlexBasisValue(parser.ᜂ(), new sprể(value, CssUnitType.Number));
            }
        }
        throw new CssParseException(parser.ᜂ());
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new WidowsProperty();
    }

    /// <summary>
    /// Initial is 2.
    /// </summary>
    public static WidowsProperty CreateDefault()
    {
        return new WidowsProperty(new FlexBasisValue(TokenReader.ᜀ(), new sprể(2f, CssUnitType.Number)));
    }
}
