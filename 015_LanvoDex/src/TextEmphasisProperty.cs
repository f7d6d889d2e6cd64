/*
 * Splits a text-emphasis shorthand into its parts. ParseItems walks the token list left to right:
 * each color token becomes a TextEmphasisColorProperty, each position keyword together with the
 * token after it becomes a TextEmphasisPositionProperty, and each string or shape keyword becomes
 * a TextEmphasisStyleProperty. CreateDefaultItems supplies the three parts with their own
 * defaults.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TextEmphasisProperty : ShorthandProperty
{
    /// <summary>
    /// 初始化 <see cref="TextEmphasisProperty"/> 类的新实例。
    /// </summary>
    internal TextEmphasisProperty(TokenReader value, System.Collections.Generic.IList<TokenReader> values)
        : base(PropertyType.Background, value, values)
    {
    }

    private TextEmphasisProperty()
    {
    }

    /// <summary>
    /// 通过已获取的样式值列表，返回样式值模型。
    /// </summary>
    protected override StylePropertyCollection ParseItems(System.Collections.Generic.IList<TokenReader> values, StylePropertyCollection ret)
    {
        int i = 0;
        TokenReader value = null;
        TokenType type = default(TokenType);
        // Tokens may come in any order, and nothing here stops a part from appearing twice; each
        // match is added to ret as it is met. For example, a color token followed by above and
        // right gives a color property, then one position property built from the last two tokens.
        while (i < values.Count)
        {
            value = values[i];
            type = value.GetTokenType();
            switch (type)
            {
                case TokenType.Ident:
                case TokenType.Color:
                case TokenType.Hexcolor:
                    {
                        ret.Add(new TextEmphasisColorProperty(GetSourceToken(), new TokenReader[] { value }));
                        i++;
                        continue;
                    }
                case TokenType.KeywordLeft:
                case TokenType.KeywordRight:
                case TokenType.KeywordAbove:
                case TokenType.KeywordBelow:
                    {
                        // A position keyword needs a following token and throws if it ends the
                        // list. The following token is not checked here but is passed on with the
                        // keyword, and i is advanced past both.
                        if (i + 1 >= values.Count)
                        {
                            throw new CssParseException(value);
                        }
                        ret.Add(new TextEmphasisPositionProperty(GetSourceToken(), new TokenReader[] { value, values[++i] }));
                        i++;
                        continue;
                    }
                case TokenType.String:
                case TokenType.KeywordNone:
                case TokenType.KeywordCircle:
                case TokenType.KeywordDot:
                case TokenType.KeywordDoubleCircle:
                case TokenType.KeywordFilled:
                case TokenType.KeywordOpen:
                case TokenType.KeywordSesame:
                case TokenType.KeywordTriangle:
                    {
                        ret.Add(new TextEmphasisStyleProperty(GetSourceToken(), new TokenReader[] { value }));
                        i++;
                        continue;
                    }
                default:
                    {
                        // Any other token type ends parsing with a CssParseException at that
                        // token.
                        throw new CssParseException(value);
                    }
            }
        }

        // An empty list skips the loop and is rejected here at the source token.
        if (values.Count == 0)
        {
            throw new CssParseException(GetSourceToken());
        }

        return ret;
    }

    /// <summary>
    /// 获取结果处理实体。
    /// </summary>
    protected override TypedStyleProperty<TextEmphasisValue> CreateInstance()
    {
        return new TextEmphasisProperty();
    }

    protected override StylePropertyCollection CreateDefaultItems()
    {
        StylePropertyCollection ret = new StylePropertyCollection();
        // Defaults are added in the order color, position, style.
        ret.Add(TextEmphasisColorProperty.CreateDefault());
        ret.Add(TextEmphasisPositionProperty.CreateDefault());
        ret.Add(TextEmphasisStyleProperty.CreateDefault());
        return ret;
    }
}
