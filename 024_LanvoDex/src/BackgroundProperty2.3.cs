/*
 * Parses a shorthand value into up to four sub-properties: decoration colour, line kind, line
 * style and line usage. ParseBackground sorts each token by its TokenType into one of four buckets
 * and rejects any token it does not know. Each bucket that is not empty becomes one value in the
 * style list. CreateDefaultItems gives the same four parts in the same order, and CreateEmpty
 * provides a blank instance for cloning.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 属性：装饰
/// </summary>
internal class BackgroundProperty2 : ShorthandProperty
{
    /// <summary>
    /// 初始值构造器
    /// </summary>
    internal BackgroundProperty2(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.Background, token, tokens)
    {
    }

    /// <summary>
    /// Used only by CreateEmpty to give the base class a blank instance of this type.
    /// </summary>
    private BackgroundProperty2()
    {
    }

    /// <summary>
    /// 重新布局参数
    /// </summary>
    protected override ValueList ParseBackground(IList<CssToken> tokens, ValueList style)
    {
        // An empty list has no token of its own to blame, so the error reports the property's
        // token.
        if (tokens.Count == 0)
        {
            throw new CssParseException(this.Token);
        }
        // Tokens keep their input order within each bucket.
        List<CssToken> colorTokens = new List<CssToken>();
        List<CssToken> lineTokens = new List<CssToken>();
        List<CssToken> styleTokens = new List<CssToken>();
        List<CssToken> useTokens = new List<CssToken>();
        for (int i = 0; i < tokens.Count; i++)
        {
            CssToken token = tokens[i];
            TokenType tokenType = token.TokenType;
            // Example: "underline wavy #f00" puts underline in lineTokens, wavy in styleTokens and
            // #f00 in colorTokens.
            switch (tokenType)
            {
                case TokenType.KeywordNone:
                case TokenType.KeywordUnderline:
                case TokenType.KeywordOverline:
                case TokenType.KeywordLineThrough:
                case TokenType.KeywordBlink:
                    lineTokens.Add(token);
                    break;
                case TokenType.KeywordWavy:
                    styleTokens.Add(token);
                    break;
                case TokenType.KeywordInk:
                case TokenType.KeywordEdges:
                case TokenType.KeywordObjects:
                case TokenType.KeywordSpaces:
                    useTokens.Add(token);
                    break;
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                    styleTokens.Add(token);
                    break;
                case TokenType.Hexcolor:
                    colorTokens.Add(token);
                    break;
                case TokenType.Color:
                case TokenType.Ident:
                    colorTokens.Add(token);
                    break;
                // A single token of any other type, such as a number, stops the whole parse and
                // reports that token.
                default:
                    throw new CssParseException(token);
            }
        }
        // Buckets that stay empty add nothing, so missing parts are left out of style rather than
        // given defaults here; values are added in the order colour, line, style, usage.
        if (colorTokens.Count != 0)
        {
            style.Add(new TextDecorationColorProperty(this.Token, colorTokens));
        }
        if (lineTokens.Count != 0)
        {
            style.Add(new BorderValue(this.Token, lineTokens));
        }
        if (styleTokens.Count != 0)
        {
            style.Add(new DashPatternValue(this.Token, styleTokens));
        }
        if (useTokens.Count != 0)
        {
            style.Add(new OutlineValue(this.Token, useTokens));
        }
        return style;
    }

    /// <summary>
    /// 实现该接口以返回默认的重排参数列表
    /// </summary>
    protected override ValueList CreateDefaultItems()
    {
        // These defaults follow the same order in which ParseBackground adds values.
        ValueList items = new ValueList();
        items.Add(TextDecorationColorProperty.CreateBlackColor());
        items.Add(BorderValue.Initial());
        items.Add(DashPatternValue.BorderStyleNone());
        items.Add(OutlineValue.LineItemsInk());
        return items;
    }

    /// <summary>
    /// 实现该接口以克隆一个新实例
    /// </summary>
    protected override PropertyBase2<BackgroundValue> CreateEmpty()
    {
        return new BackgroundProperty2();
    }
}
