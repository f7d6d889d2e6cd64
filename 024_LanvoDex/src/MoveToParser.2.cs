/*
 * Holds a move-to value read from one token of the declaration, with a default from
 * ParsedValue.CreateDefault().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MoveToParser : CssProperty<ParsedValue>
{
    internal MoveToParser(ComponentValue2 name, IList<ComponentValue2> tokens)
        : base(PropertyType.MoveTo, name, tokens)
    {
    }

    private MoveToParser()
    {
    }

    internal MoveToParser(ParsedValue value)
        : base(PropertyType.MoveTo, value)
    {
    }

    internal override ParsedValue ParseValue(IList<ComponentValue2> tokens)
    {
        CssTokenReader reader = new CssTokenReader(GetNameToken(), tokens);
        // Advance runs before CurrentToken, so the value comes from the token the reader is on
        // after that one step, not from where it started.
        reader.Advance();
        return new ParsedValue(reader.CurrentToken());
    }

    protected override CssProperty<ParsedValue> CreateEmpty()
    {
        return new MoveToParser();
    }

    public static MoveToParser CreateDefault()
    {
        return new MoveToParser(ParsedValue.CreateDefault());
    }
}
