using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// A factory class used to parse content property.
/// </summary>
internal class ContentPropertyParser : CssProperty<ContentValue>
{
    #region cTor

    /// <summary>
    /// Constructor
    /// Constructs the property from its CSS tokens.
    /// </summary>
    /// <param name="token">The property token.</param>
    /// <param name="tokens">List of CSS value tokens.</param>
    /// <param name="context">The parser context.</param>
    internal ContentPropertyParser(CssToken token, IList<CssToken> tokens, ParserContext context)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Content, token, tokens, context)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="value">The ContentValue value.</param>
    /// <param name="context">The parser context.</param>
    internal ContentPropertyParser(ContentValue value, ParserContext context)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Content, value, context)
    {
    }

    /// <summary>
    /// Hidden Constructor
    /// </summary>
    private ContentPropertyParser()
    {
    }

    #endregion cTor

    #region Protected methods

    /// <summary>
    /// Parses the CSS value from the token list.
    /// </summary>
    /// <param name="tokens">List of CSS tokens.</param>
    /// <returns>The parsed css value instance.</returns>
    internal override ContentValue Parse(IList<CssToken> tokens)
    {
        // The list must hold at least one token; an empty list throws here before any parsing.
        CssToken first = tokens[0];
        // "none" and "normal" count only as the first token, and then the remaining tokens are
        // ignored. Later in the list they reach the default case and throw.
        if (first.Type == TokenType.KeywordNone)
            return ContentValue.None(first);
        if (first.Type == TokenType.KeywordNormal)
            return ContentValue.Normal(first);

        ContentValue content = new ContentValue();

        // Children keep the token order, so the generated pieces come out in the order they were
        // written.
        foreach (CssToken token in tokens)
        {
            TokenType type = token.Type;

            switch (type)
            {
                case TokenType.KeywordOpenQuote:
                    content.Children.Add(new ContentValue.OpenQuoteItem(token));
                    break;
                case TokenType.KeywordCloseQuote:
                    content.Children.Add(new ContentValue.CloseQuoteItem(token));
                    break;
                case TokenType.KeywordNoOpenQuote:
                    content.Children.Add(new ContentValue.NoOpenQuoteItem(token));
                    break;
                case TokenType.KeywordNoCloseQuote:
                    content.Children.Add(new ContentValue.NoCloseQuoteItem(token));
                    break;
                case TokenType.KeywordAttribute:
                    string attName = token.Data;
                    // Strips a five-character prefix and the final character, then trims. For
                    // example, "attr( title )" (13 chars) becomes Substring(5, 7) = " title ",
                    // which trims to "title". Data must be at least six characters long, or
                    // Substring throws.
                    attName = attName.Substring(5, token.Data.Length - 6).Trim();
                    content.Children.Add(new ContentValue.AttributeItem(token, attName));
                    break;
                case TokenType.Counter:
                case TokenType.CounterWithStyle:
                    // Both counter forms share one item type; the list style comes from
                    // FactoryItem rather than from the token.
                    content.Children.Add(new ContentValue.CounterItem(token, FactoryItem.ListStyle));
                    break;
                case TokenType.Url:
                    string src;
                    StringTokenReader urlToken = new StringTokenReader();
                    // A url token whose address cannot be extracted rejects the whole declaration.
                    if (!urlToken.TryGetUrl(token, out src))
                        throw new ParseException(token);
                    content.Children.Add(new ContentValue.UrlItem(token, src));
                    break;
                case TokenType.String:
                    content.Children.Add(new ContentValue.StringItem(token, token.Data));
                    break;
                // Any other token type fails the entire value; no partial list is returned.
                default:
                    throw new ParseException(token);

            }
        }
        return content;
    }
    #endregion

    #region AbstractValue Members

    /// <summary>
    /// It creates and returns a value instance.
    /// </summary>
    /// <returns>Returns a ContentPropertyParser value instance.</returns>
    protected override CssProperty<ContentValue> 
        CloneParser()
    {
        // Returns a blank instance through the hidden constructor, with no token or value.
        return new ContentPropertyParser();
    }

    #endregion

    #region Instance Constructor Methods

    /// <summary>
    /// Creates and initializes a ContentPropertyParser instance.
    /// </summary>
    /// <param name="context">The parser context.</param>
    /// <returns></returns>
    public static ContentPropertyParser CreateParser(ParserContext context)
    {
        // The default parser starts from "normal", the property's initial value.
        return new ContentPropertyParser(ContentValue.Normal(), context);
    }
    #endregion


}
