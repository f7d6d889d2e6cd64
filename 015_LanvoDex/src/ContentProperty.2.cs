/*
 * Parses the content property into a ContentValue. The value is either a single none or normal
 * keyword, or an ordered list of items built from quote keywords, attributes, counters, strings
 * and URLs. The DocumentModel passed to both public constructors goes to the base class along with
 * the tokens or the default value.
 */
using System.Collections.Generic;

internal class ContentProperty : PropertyBase<ContentValue>
{
    internal ContentProperty(CssToken from, IList<CssToken> to, DocumentModel orderContext)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Content, from, to, orderContext)
    {
    }

    internal ContentProperty(ContentValue defaultValue, DocumentModel orderContext)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Content, defaultValue, orderContext)
    {
    }

    private ContentProperty()
    {
    }

    /// <summary>
    /// Expects at least one token, because items[0] is read before anything else. If the first
    /// token is none or normal, the method returns right away and ignores any tokens after it.
    /// </summary>
    internal override ContentValue Parse(IList<CssToken> items)
    {
        ContentValue result = null;
        CssToken first = items[0];
        if (first.Type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            return ContentValue.CreateNone(first);
        }
        if (first.Type == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal)
        {
            return ContentValue.CreateNormal(first);
        }
        // Otherwise each token in turn adds one item, so the items keep the order of the source
        // tokens.
        result = new ContentValue();
        foreach (var token in items)
        {
            LanvoDex.General.Paper.Css.Parser.TokenType type = token.Type;
            switch (type)
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoOpenQuote:
                    result.Items().Add(new ContentValue.NoOpenQuoteItem(token));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAttribute:
                    string attributeName = token.Value;
                    // Drops the first five characters and the last one, then trims the rest. A
                    // 12-character value keeps the six characters from index 5 through 10.
                    attributeName = attributeName.Substring(5, token.Value.Length - 6).Trim();
                    result.Items().Add(new ContentValue.AttrItem(token, attributeName));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOpenQuote:
                    result.Items().Add(new ContentValue.OpenQuoteItem(token));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCloseQuote:
                    result.Items().Add(new ContentValue.CloseQuoteItem(token));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoCloseQuote:
                    result.Items().Add(new ContentValue.NoCloseQuoteItem(token));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.Counter:
                case LanvoDex.General.Paper.Css.Parser.TokenType.CounterWithStyle:
                    // Counter items get the source's default fonts along with the token.
                    result.Items().Add(new ContentValue.CounterItem(token, GetSource().DefaultFonts()));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                    result.Items().Add(new ContentValue.StringItem(token, token.Value));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
                    string url;
                    // Only a URL that UrlTokenMatcher can read becomes an item; any other URL
                    // throws.
                    if (new UrlTokenMatcher().TryParse(token, out url))
                    {
                        result.Items().Add(new ContentValue.UrlItem(token, url));
                    }
                    else
                    {
                        throw new CssUnexpectedTokenException(first);
                    }
                    break;
                default:
                    // Any token type not listed above stops the parse with an exception naming
                    // that token.
                    throw new CssUnexpectedTokenException(token);
            }
        }
        return result;
    }

    protected override PropertyBase<ContentValue> CreateEmpty()
    {
        return new ContentProperty();
    }

    public static ContentProperty Create(DocumentModel orderContext)
    {
        // A new content property starts as normal.
        return new ContentProperty(ContentValue.CreateNormal(), orderContext);
    }
}
