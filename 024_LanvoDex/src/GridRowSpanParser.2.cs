/*
 * Holds a grid row span parsed from the declaration's tokens as a single integer value, with a
 * default built from ColumnWidthValue.Default().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridRowSpanParser : CssProperty<ColumnWidthValue>
{
    internal GridRowSpanParser(ComponentValue2 name, IList<ComponentValue2> tokens)
        : base(PropertyType.GridRowSpan, name, tokens)
    {
    }

    private GridRowSpanParser(ColumnWidthValue value)
        : base(PropertyType.GridRowSpan, value)
    {
    }

    private GridRowSpanParser()
    {
    }

    internal override ColumnWidthValue ParseValue(IList<ComponentValue2> tokens)
    {
        CssTokenReader reader = new CssTokenReader(GetNameToken(), tokens);
        TokenType type = reader.CurrentToken().GetTokenType();
        // Only an integer token is accepted; any other token type fails, and the error carries
        // that token so it can be reported.
        if (type == TokenType.Integer)
        {
            return new ColumnWidthValue(reader.CurrentToken());
        }
        throw new CssParseException(reader.CurrentToken());
    }

    protected override CssProperty<ColumnWidthValue> CreateEmpty()
    {
        return new GridRowSpanParser();
    }

    internal static GridRowSpanParser CreateDefault()
    {
        return new GridRowSpanParser(ColumnWidthValue.Default());
    }
}
