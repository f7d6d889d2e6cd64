/*
 * Maps the four TextHeight values to and from their keyword strings and parser token types. Format
 * and TryParse use the same four keywords, so formatting a value and parsing the result gives the
 * value back. TryParseToken reads only the reader's current token type.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TextHeightConverter : ValueConverter<TextHeight>
{
    public override string Format(TextHeight A_1)
    {
        switch (A_1)
        {
           case TextHeight.Auto:
                return "auto";
            case TextHeight.FontSize:
                return "font-size";
            case TextHeight.TextSize:
                return "text-size";
            case TextHeight.MaxSize:
                return "max-size";
            default:
                // Any value other than the four listed throws ArgumentException.
                throw new System.ArgumentException("value");
        }
    }

    public override bool TryParse(string A_1, out TextHeight A_2)
    {
        // Matching ignores case because the input is lowercased first, so "AUTO" yields Auto; an
        // unrecognized string throws ArgumentException and never returns false.
        switch (A_1.ToLower())
        {
            case "auto":
                A_2 = TextHeight.Auto;
                return true;
            case "font-size":
                A_2 = TextHeight.FontSize;
                return true;
            case "text-size":
                A_2 = TextHeight.TextSize;
                return true;
            case "max-size":
                A_2 = TextHeight.MaxSize;
                return true;
            default:
                throw new System.ArgumentException("s");
        }
    }

    public override bool TryParseToken(TokenReader A_1, out TextHeight A_2)
    {
        switch (A_1.GetTokenType())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
                A_2 = TextHeight.Auto;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFontSize:
                A_2 = TextHeight.FontSize;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextSize:
                A_2 = TextHeight.TextSize;
                return true;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxSize:
                A_2 = TextHeight.MaxSize;
                return true;
            default:
                // For an unrecognized token the out value is Auto and the result is false, so
                // callers must check the result before using the value.
                A_2 = TextHeight.Auto;
                return false;
        }
    }
}
