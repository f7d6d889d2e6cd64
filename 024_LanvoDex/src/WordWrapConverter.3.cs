/*
 * Converts the word-wrap keywords "normal" and "break-word" to and from WordWrap. It works with
 * plain strings as well as with parser tokens. The string path throws on unknown input, while the
 * token path reports failure by returning false.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WordWrapConverter : sprើ<WordWrap>
{
    public override string ToCssValue(WordWrap value)
    {
        switch (value)
        {
            case WordWrap.Normal:
                return "normal";

            case WordWrap.BreakWord:
                return "break-word";
        }
        // Enum values other than Normal and BreakWord raise ArgumentException.
        throw new System.ArgumentException("value");
    }

    public override bool TryParse(string keyword, out WordWrap tvalue)
    {
        // Lowercasing lets "Break-Word" match. A null keyword fails before the switch.
        switch (keyword.ToLower())
        {
            case "normal":
                tvalue = WordWrap.Normal;
                return true;

            case "break-word":
                tvalue = WordWrap.BreakWord;
                return true;

            default:
                // An unrecognised keyword throws ArgumentException instead of returning false.
                throw new System.ArgumentException("keyword");
        }
    }

    public override bool TryParseToken(TokenStream token, out WordWrap tvalue)
    {
        switch (token.ᜅ())
        {
            case TokenType.KeywordNormal:
                tvalue = WordWrap.Normal;
                return true;

            case TokenType.KeywordBreakWord:
                tvalue = WordWrap.BreakWord;
                return true;

            default:
                // Any other token type leaves the out value at Normal and returns false, so
                // callers must check the result.
                tvalue = WordWrap.Normal;
                return false;
        }
    }
}
