/*
 * Turns a CSS component value into a plain string. It reads the token text and, for a URL token or
 * a local-URI keyword that starts with a given string, drops the first four or six characters. It
 * then drops one trailing character if the text ends with a given string, and finally trims
 * quotes. The throwing overload wraps the try overload.
 */
using System;

internal class CssUrlParser : ILengthConverter<string>
{
    public CssUrlParser()
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(ComponentValue2 value, out string result)
    {
        result = value.ykx();
        if (value.yla() == LanvoDex.General.Paper.Css.Parser.TokenType.Url)
        {
            if (result.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 19)))
            {
                result = result.Substring(4);
            }
        }
        else if (value.yla() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLocalUri)
        {
            if (result.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 19)))
            {
                result = result.Substring(6);
            }
        }
        if (result.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 19)))
        {
            result = result.Substring(0, result.Length - 1);
        }
        // Trim removes every leading and trailing single and double quote, so 'a.png' and "a.png"
        // both become a.png, while a quote inside the text stays.
        result = result.Trim(new char[] { '\'', '"' });
        return true;
    }

    public override string __n5feceb66ffc86f38d952786c(ComponentValue2 value)
    {
        string result;
        // As written, the try overload returns true on every path, so this throw is reached only
        // if that overload starts reporting failure.
        if (!__n5feceb66ffc86f38d952786c(value, out result))
        {
            throw new TokenException(value);
        }
        return result;
    }
}
