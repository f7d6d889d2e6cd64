/*
 * Parses the bottom declaration into a ZIndexValue. Header reads one value token through
 * ValueParser2 and stores its important flag. It keeps the auto keyword as a value with no measure
 * and otherwise requires a length, throwing CssParseException when LengthParser rejects the token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BottomProperty : TypedProperty<ZIndexValue>
{
    internal BottomProperty(TokenReader source, IList<TokenReader> args) : 
        base(PropertyType.Bottom, source, args)
    {
    }

    internal BottomProperty(ZIndexValue item) : 
        base(PropertyType.Bottom, item)
    {
    }

    private BottomProperty()
    {
    }

    internal override ZIndexValue Header(IList<TokenReader> args)
    {
        ValueParser2 parser = new ValueParser2(this.GetSource(), args);
        parser.Parse();
        this.SetImportant(parser.IsImportant());
        TokenReader item = parser.GetToken();
        // Only auto skips length parsing. Every other token, including any other keyword, must
        // parse as a length or the declaration fails.
        if (item.GetTokenType() != TokenType.KeywordAuto)
        {
            CssMeasure unit;
            if (new LengthParser().Set(item, out unit))
            {
                return new ZIndexValue(item, unit);
            }
            throw new CssParseException(item);
        }
        return new ZIndexValue(item);
    }

    protected override TypedProperty<ZIndexValue> CreateEmpty()
    {
        return new BottomProperty();
    }

    public static BottomProperty CreateInitial()
    {
        return new BottomProperty(ZIndexValue.CreateAuto());
    }
}
