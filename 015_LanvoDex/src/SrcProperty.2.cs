/*
 * Parses a font source list. It keeps local, url and format terms in the order they appear, skips
 * commas, and wraps the kept terms in one source list.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SrcProperty : TypedStyleProperty<CssSourceList>
{

    private SrcProperty()
    {

    }

    internal SrcProperty(TokenReader property, IList<TokenReader> termList)
        : base(PropertyType.Src, property, termList)
    {

    }

    internal SrcProperty(CssSourceList value)
        : base(PropertyType.Src, value)
    {

    }

    /// <summary>
    /// For "url(a.woff) format('woff'), local(b)" the kept terms are the url, the format and the
    /// local term. Commas are dropped, so how the terms are grouped depends only on this order.
    /// </summary>
    internal override CssSourceList TypedValue(IList<TokenReader> terms)
    {
        List<TokenReader> lst = new List<TokenReader>();
        foreach (var item in terms)
        {
            switch (item.TokenType)
            {
                case TokenType.KeywordLocalUri:
                case TokenType.Url:
                case TokenType.KeywordFontFaceFormat:
                    {
                        lst.Add(item);
                    }
                    break;
                case TokenType.Comma:
                    //ignore
                    break;
                // Any other token, such as a bare identifier, makes the whole src value fail.
                default:
                    throw new CssParseException(item);
            }
        }
        return new CssSourceList(lst);
    }

    protected override TypedStyleProperty<CssSourceList> CreateInstance()
    {
        return new SrcProperty(TypedValue);
    }
}
