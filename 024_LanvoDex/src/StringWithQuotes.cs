using System;
using LanvoDex.General.Paper.Css.Parser;

#region CssParser
#region Classes

// 024's copy of UrlValueParser on its own reader names (ReadTokenString/PeekTokenType); the 015 copy (_par.cs) on the
// compiled CSS token model is the one built, so this copy stays out (CS0101). UrlParseException below is built.
#if LANVODEX_024_URLPARSER_COPY
internal class UrlValueParser : ValueParser<string>
{
    public override bool TryTake(CssTokenReader reader, out string value)
    {
        value = reader.ReadTokenString();

        //strip url('...') or local('...'):
        if (reader.PeekTokenType() == TokenType.Url)
        {
            if (value.StartsWith("url("))
                value = value.Substring(4);
        }
        else if (reader.PeekTokenType() == TokenType.KeywordLocalUri)
        {
            if (value.StartsWith("local("))
                value = value.Substring(6);
        }

        if (value.EndsWith(")"))
            value = value.Substring(0, value.Length - 1);

        //strip quotes:
        value = value.Trim('\'', '"');
        return true;
    }
    public override string Take(CssTokenReader reader)
    {
        string value;

        if (TryTake(reader, out value))
            return value;

        throw new UrlParseException(reader);
    }
}
#endif
#endregion
#region Costom Exception
internal class UrlParseException : Exception
{
    private readonly CssTokenReader reader;

    public UrlParseException(CssTokenReader reader)
    {
        this.reader = reader;
    }

    public CssTokenReader GetToken()
    {
        return reader;
    }
}
#endregion
#endregion
