/*
 * Parses a CSS position value into a percentage length. Edge keywords become 0% or 100%, and
 * center becomes 50%. Any other token is handed to NumberValueParser. ParseValue wraps
 * TryParseValue and turns a failure into a syntax exception.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class PositionKeywordParser : IValueParser<CssLength3>
{
    public override bool TryParseValue(CssToken2 tokenizer, out CssLength3 result)
    {
        switch (tokenizer.zdu())
        {
            case TokenType.KeywordLeft:
            case TokenType.KeywordTop:
                // Left and top are the starting edge, so both map to 0%. Right and bottom map to
                // 100%.
                result = new CssLength3(0f, CssUnitType.Percent);
                return true;

            case TokenType.KeywordCenter:
                result = new CssLength3(50f, CssUnitType.Percent);
                return true;

            case TokenType.KeywordRight:
            case TokenType.KeywordBottom:
                result = new CssLength3(100f, CssUnitType.Percent);
                return true;
        }
        NumberValueParser @group = new NumberValueParser();
        // The result and the success flag come straight from NumberValueParser, so its rules
        // decide which non-keyword tokens are accepted.
        return @group.TryParseValue(tokenizer, out result);
    }

    public override CssLength3 ParseValue(CssToken2 tokenizer)
    {
        CssLength3 cssMeasurement;
        if (!TryParseValue(tokenizer, out cssMeasurement))
        {
            // The exception carries the tokenizer, which marks where parsing failed.
            throw new CssSyntaxException(tokenizer);
        }
        return cssMeasurement;
    }
}
