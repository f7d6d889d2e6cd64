/*
 * Strips the url wrapper from a token value: the "url(" prefix on Url tokens, a six-character
 * prefix on local-URI keyword tokens, a trailing ')' and the surrounding quotes. TryParse always
 * returns true, so Parse never throws.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class UrlValueParser : Parser2<string>
{
    public override bool TryParse(TokenReader tokenizer, out string val)
    {
        // A null Value would fail at the first StartsWith or EndsWith call.
        val = tokenizer.Value;

        switch (tokenizer.Type)
        {
            case TokenType.Url:
                if (val.StartsWith("url("))
                {
                    val = val.Substring(4);
                }
                break;
            case TokenType.KeywordLocalUri:
                if (val.StartsWith(PdfNamedAction.b("", 6)))
                {
                    val = val.Substring(6);
                }
                break;
        }

        if (val.EndsWith(")"))
        {
            val = val.Substring(0, val.Length - 1);
        }

        // For example, "url('a.png')" becomes "'a.png')", then "'a.png'", then "a.png". Trim
        // removes every leading and trailing quote of either kind.
        val = val.Trim('\'', '"');
        return true;
    }

    public override string Parse(TokenReader tokenizer)
    {
        string val;
        if (TryParse(tokenizer, out val))
        {
            return val;
        }

        throw new CssParseException(tokenizer);
    }
}
