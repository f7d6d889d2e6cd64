/*
 * Extracts plain text from a CSS token: Url and KeywordLocalUri tokens lose a fixed-length lead
 * when it matches, every token loses a matching last character, and surrounding quote marks are
 * removed.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class UrlTokenMatcher : ValueParser<string>
{
    public UrlTokenMatcher()
    {
    }

    public override bool TryParse(CssToken token, out string value)
    {
        value = token.Value;

        if (token.Type == TokenType.Url)
        {
            if (value.StartsWith(PdfNamedAction.b("", 11)))
            {
                value = value.Substring(4);
            }
        }
        else if (token.Type == TokenType.KeywordLocalUri)
        {
            if (value.StartsWith(PdfNamedAction.b("", 11)))
            {
                value = value.Substring(6);
            }
        }

        if (value.EndsWith(PdfNamedAction.b("", 11)))
        {
            value = value.Substring(0, value.Length - 1);
        }

        // Trim strips any run of single and double quotes from both ends, so 'a.png' in quotes
        // becomes a.png.
        value = value.Trim(new char[] { '\'', '"' });
        return true;
    }

    public override string Parse(CssToken token)
    {
        string value;
        if (!TryParse(token, out value))
        {
            throw new CssUnexpectedTokenException(token);
        }
        return value;
    }
}
