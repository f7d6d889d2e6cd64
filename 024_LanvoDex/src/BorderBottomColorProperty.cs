/*
 * Holds the border-bottom color as a ColorValue5. It is built either from parsed tokens or
 * directly from a Color or ColorData, in which case TokenReader.Empty stands in as the source
 * token. Header skips leading whitespace, reads exactly one token, resolves it to a color and then
 * rejects anything left over.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Drawing;

internal class BorderBottomColorProperty : TypedProperty<ColorValue5>
{
    internal BorderBottomColorProperty(TokenReader expression, IList<TokenReader> values)
        : base(PropertyType.BorderBottomColor, expression, values)
    { }

    internal BorderBottomColorProperty(Color value)
        : base(PropertyType.BorderBottomColor, new ColorValue5(TokenReader.Empty, value))
    { }

    internal BorderBottomColorProperty(ColorData value)
        : base(PropertyType.BorderBottomColor, new ColorValue5(TokenReader.Empty, value))
    { }
    
    private BorderBottomColorProperty() { }

    internal override ColorValue5 Header(IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(Expression, values);
        parser.SkipWhitespace();
        TokenReader token = parser.ReadToken();
        ColorData color;
        // An unresolvable token is reported itself, so the error points at the bad color and not
        // at the whole expression.
        if (!new ColorResolver().TryResolve(token, out color))
        {
            throw new CssParseException(token);
        }
        ((Declaration)this).CheckRemaining(parser.Remaining());
        return new ColorValue5(token, color);
    }

    protected override TypedProperty<ColorValue5> CreateEmpty()
    {
        return new BorderBottomColorProperty();
    }

    static internal BorderBottomColorProperty CreateDefault()
    {
        // The default wraps a default-constructed ColorData, not a named Color.
        return new BorderBottomColorProperty(new ColorData());
    }
}
