/*
 * Parses and holds the border-top-width declaration. Header reads one value token through
 * ValueParser2 and records whether it was marked important. It then builds a BwLength from either
 * a thin, thick or medium keyword or a length, and any other token raises CssParseException.
 * CreateEmpty gives the base class a blank instance, and CreateInitial gives one holding
 * BwLength.CreateDefault().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderTopWidthProperty : TypedProperty<BwLength>
{
    internal BorderTopWidthProperty(TokenReader source, IList<TokenReader> args) : 
        base(PropertyType.BorderTopWidth, source, args)
    {
    }

    internal BorderTopWidthProperty(BwLength item) : 
        base(PropertyType.BorderTopWidth, item)
    {
    }

    private BorderTopWidthProperty()
    {
    }

    internal override BwLength Header(IList<TokenReader> args)
    {
        ValueParser2 parser = new ValueParser2(this.GetSource(), args);
        parser.Parse();
        this.SetImportant(parser.IsImportant());
        TokenReader item = parser.GetToken();
        // The three width keywords are handled before the length parser is tried. If KeywordParser
        // cannot map one of them to BorderWidth, the method throws instead of falling through to
        // LengthParser.
        switch (item.GetTokenType())
        {
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
            {
                BorderWidth unit;
                if (new KeywordParser<BorderWidth>().Set(item, out unit))
                {
                    return new BwLength(item, unit);
                }
                throw new CssParseException(item);
            }
        }
        CssMeasure cpLength;
        if (new LengthParser().Set(item, out cpLength))
        {
            return new BwLength(item, cpLength);
        }

        throw new CssParseException(item);
    }

    protected override TypedProperty<BwLength> CreateEmpty()
    {
        return new BorderTopWidthProperty();
    }

    public static BorderTopWidthProperty CreateInitial()
    {
        return new BorderTopWidthProperty(BwLength.CreateDefault());
    }
}
