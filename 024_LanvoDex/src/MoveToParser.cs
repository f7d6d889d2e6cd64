/*
 * Parses the move-to property into a MoveToValue taken from one token. Instance presets
 * MoveToValue.Default(), and CreateEmpty gives a blank parser.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MoveToParser : TypedProperty<MoveToValue>
{
    internal MoveToParser(TokenReader css, IList<TokenReader> list)
        : base(PropertyType.MoveTo, css, list)
    {
    }

    private MoveToParser()
        : base()
    {
    }

    internal MoveToParser(MoveToValue value)
        : base(PropertyType.MoveTo, value)
    {
    }

    internal override MoveToValue Header(IList<TokenReader> value)
    {
        var site = new ValueParser2(GetContext(), value);
        // Advance runs before Current, so the value wraps the token after the parser's starting
        // position. This method does not check that token's type.
        site.Advance();

        return new MoveToValue(site.Current());
    }

    protected override TypedProperty<MoveToValue> CreateEmpty()
    {
        return new MoveToParser();
    }

    public static MoveToParser Instance()
    {
        return new MoveToParser(MoveToValue.Default());
    }
}
