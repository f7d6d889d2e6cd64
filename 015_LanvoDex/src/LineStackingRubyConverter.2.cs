/*
 * Translates the line stacking ruby enum to and from CSS keywords, from text or from lexer tokens,
 * with ExcludeRuby and IncludeRuby as the only recognized values.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class LineStackingRubyConverter : AbstractConverter<LineStackingRuby>
{
    public override string ToKeyword(LineStackingRuby value)
    {
        switch(value)
        {
            case LineStackingRuby.ExcludeRuby:
                return "exclude-ruby";
            case LineStackingRuby.IncludeRuby:
                return "include-ruby";
        }

        throw new ArgumentException("Unknown Value");
    }

    public override bool TryReadToken(TokenReader lexer, out LineStackingRuby result)
    {
        // Reads one token and maps its keyword type; any other token type is a failed read.
        TokenType token = lexer.GetNextToken();
        switch(token)
        {
            case TokenType.KeywordExcludeRuby:
                result = LineStackingRuby.ExcludeRuby;
                return true;
            case TokenType.KeywordIncludeRuby:
                result = LineStackingRuby.IncludeRuby;
                return true;
        }

        // ExcludeRuby here is a placeholder required for the out parameter, not a parsed result.
        result = LineStackingRuby.ExcludeRuby;
        return false;
    }

    public override bool TryParseKeyword(string value, out LineStackingRuby result)
    {
        // Matching is case-insensitive; any other text, including an empty string, throws
        // ArgumentException, so this method never returns false.
        switch (value.ToLower())
        {
            case "exclude-ruby":
                result = LineStackingRuby.ExcludeRuby;
                return true;
            case "include-ruby":
                result = LineStackingRuby.IncludeRuby;
                return true;
        }

        throw new ArgumentException("Unknown Value");
    }
}
