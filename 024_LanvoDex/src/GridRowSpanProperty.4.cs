/*
 * Models the grid-row-span property as a LengthValue2 that accepts only an Integer term. Initial
 * is internal and builds its default from LengthValue2.ipc() through the private value
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowSpanProperty : CssValue<LengthValue2>
{
    internal GridRowSpanProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.GridRowSpan, term, terms)
    {
    }

    private GridRowSpanProperty(LengthValue2 value) : base(PropertyType.GridRowSpan, value)
    {
    }

    private GridRowSpanProperty()
    {
    }

    internal override LengthValue2 __n5feceb66ffc86f38d952786c(IList<CssTerm> terms)
    {
        ValueParser parser = new ValueParser(ini(), terms);
        // The term from parser.aaok() is checked for TokenType.Integer. Any other type, such as a
        // Number or an Ident, throws CssParseException carrying that term.
        TokenType type = parser.aaok().wiq();
        if (type == TokenType.Integer)
        {
            return new LengthValue2(parser.aaok());
        }
        throw new CssParseException(parser.aaok());
    }

    protected override CssValue<LengthValue2> __n5feceb66ffc86f38d952786c()
    {
        return new GridRowSpanProperty();
    }

    internal static GridRowSpanProperty Initial()
    {
        return new GridRowSpanProperty(LengthValue2.ipc());
    }
}
