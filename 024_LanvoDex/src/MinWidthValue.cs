/*
 * Holds a min-width declaration as a number value. Parse reads the priority, then requires the
 * value token to parse as a length and throws a syntax error naming that token otherwise; the
 * default is zero.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MinWidthValue : CssPropertyBase<CssNumberValue>
{
    internal MinWidthValue(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.MinWidth, name, tokens)
    {
    }

    internal MinWidthValue(CssNumberValue value)
        : base(PropertyType.MinWidth, value)
    {
    }

    private MinWidthValue()
    {
    }

    internal override CssNumberValue Parse(IList<CssToken2> tokens)
    {
        CssValueParser parser = new CssValueParser(NameToken, tokens);
        parser.ReadPriority();
        IsImportant = parser.IsImportant;
        CssLength3 length;
        // There is no keyword branch here: the token goes straight to the number parser, and any
        // token it cannot read raises the error.
        if (!new NumberValueParser().TryParse(parser.ValueToken, out length))
        {
            throw new CssSyntaxException(parser.ValueToken);
        }
        return new CssNumberValue(parser.ValueToken, length);
    }

    protected override CssPropertyBase<CssNumberValue> CreateEmpty()
    {
        return new MinWidthValue();
    }

    public static MinWidthValue CreateDefault()
    {
        // Zero is the default minimum width.
        return new MinWidthValue(CssNumberValue.CreateZero());
    }
}
