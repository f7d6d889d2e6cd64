/*
 * Converts GridAlign values to and from CSS. ToCssString maps each of the four members to a string
 * from PdfNamedAction.b. TryReadFrom maps the reader's current keyword token to a member, and
 * TryParse matches lower-cased text against strings from the same source.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class GridAlignConverter : CssValueConverter<GridAlign>
{
    // Methods
    public override string ToCssString(GridAlign value)
    {
        int num = 0;
        // A value outside Start, End, Center and Stretch, such as an integer cast to GridAlign,
        // matches no case and reaches the ArgumentException after the switch.
        switch (value)
        {
            case GridAlign.Start:
                return PdfNamedAction.b("", num);

            case GridAlign.End:
                return PdfNamedAction.b("", num);

            case GridAlign.Center:
                return PdfNamedAction.b("", num);

            case GridAlign.Stretch:
                return PdfNamedAction.b("", num);
        }
        throw new ArgumentException(PdfNamedAction.b("", num));
    }

    public override bool TryReadFrom(TokenReader reader, out GridAlign result)
    {
        // Only the four keyword token types succeed; any other token sets result to Start and
        // returns false, so callers must check the return value rather than trusting result.
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordEnd:
                {
                    result = GridAlign.End;
                    return true;
                }
            case TokenType.KeywordStart:
                {
                    result = GridAlign.Start;
                    return true;
                }
            case TokenType.KeywordCenter:
                {
                    result = GridAlign.Center;
                    return true;
                }
            case TokenType.KeywordStretch:
                {
                    result = GridAlign.Stretch;
                    return true;
                }
        }
        result = GridAlign.Start;
        return false;
    }

    public override bool TryParse(string text, out GridAlign result)
    {
        int num = 11;
        // Lower-casing first makes the match ignore the case of the input; a null text fails here
        // on the ToLower call.
        string str = text.ToLower();
        if (str == PdfNamedAction.b("", num))
        {
            result = GridAlign.Start;
            return true;
        }
        if (str == PdfNamedAction.b("", num))
        {
            result = GridAlign.End;
            return true;
        }
        if (str == PdfNamedAction.b("", num))
        {
            result = GridAlign.Center;
            return true;
        }
        if (str == PdfNamedAction.b("", num))
        {
            result = GridAlign.Stretch;
            return true;
        }
        // Text that matches none of the four comparisons raises ArgumentException here instead of
        // returning false, which differs from how TryReadFrom reports an unknown token.
        throw new ArgumentException(PdfNamedAction.b("", num));
    }
}
