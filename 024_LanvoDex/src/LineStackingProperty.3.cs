/*
 * Parses a line-stacking shorthand by turning each keyword into its own sub-value: spacing, ruby
 * handling or shift handling. Unknown tokens and empty input throw. CreateDefaultItems gives one
 * default of each kind, and CreateEmpty provides a blank instance for cloning.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 属性:行堆栈
/// </summary>
internal class LineStackingProperty : ShorthandProperty
{
    /// <summary>
    /// 初始值构造器
    /// </summary>
    internal LineStackingProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.LineStacking, token, tokens)
    {
    }

    private LineStackingProperty()
    {
    }

    /// <summary>
    /// 重新布局参数
    /// </summary>
    protected override ValueList ParseLineStacking(IList<CssToken> tokens, ValueList style)
    {
        // An empty list has no token of its own to blame, so the error reports the property's
        // token.
        if (tokens.Count == 0)
        {
            throw new CssParseException(this.Token);
        }
        // Tokens are never merged or checked for repeats, so "include-ruby exclude-ruby" adds two
        // RubyValue entries in that order.
        foreach (CssToken token in tokens)
        {
            TokenType tokenType = token.TokenType;
            switch (tokenType)
            {
                case TokenType.KeywordInlineLineHeight:
                case TokenType.KeywordBlockLineHeight:
                case TokenType.KeywordMaxHeight:
                case TokenType.KeywordGridHeight:
                    {
                        style.Add(new SpacingValue(this.Token, new[] { token }));
                        // Skips to the next token once this one is wrapped in its own value.
                        continue;
                    }
                case TokenType.KeywordExcludeRuby:
                case TokenType.KeywordIncludeRuby:
                    {
                        style.Add(new RubyValue(this.Token, new[] { token }));
                        continue;
                    }
                case TokenType.KeywordConsiderShifts:
                case TokenType.KeywordDisregardShifts:
                    {
                        style.Add(new ShiftValue(this.Token, new[] { token }));
                        continue;
                    }
                // Any keyword outside the three groups stops the parse and reports that token.
                default:
                    {
                        throw new CssParseException(token);
                    }
            }
        }
        return style;
    }

    /// <summary>
    /// 实现该接口以返回默认的重排参数列表
    /// </summary>
    protected override ValueList CreateDefaultItems()
    {
        // One default for each group, added in the order spacing, ruby, shifts.
        ValueList items = new ValueList();
        items.Add(SpacingValue.Initial());
        items.Add(RubyValue.Initial());
        items.Add(ShiftValue.NotConsideringShifts());
        return items;
    }

    /// <summary>
    /// 实现该接口以克隆一个新实例
    /// </summary>
    protected override PropertyBase2<BackgroundValue> CreateEmpty()
    {
        return new LineStackingProperty();
    }
}
