// ReSharper disable UseObjectOrCollectionInitializer

using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Shorthand that spreads its tokens over three sub-properties: stacking strategy, ruby handling
/// and shift handling.
/// </summary>
internal class LineStackingProperty : ShorthandPropertyBase
{
    internal LineStackingProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.LineStacking, token, tokens)
    {
    }

    private LineStackingProperty()
    {
    }

    /// <summary>
    /// Each recognized keyword becomes its own single-token sub-property, appended in input order.
    /// For example, KeywordMaxHeight followed by KeywordIncludeRuby adds a
    /// LineStackingStrategyProperty and then a LineStackingRubyProperty. A second keyword of the
    /// same group adds a second property of that kind. Tokens of any other type are passed over
    /// without an error.
    /// </summary>
    protected override ComponentValueList ParseValues(IList<CssToken> tokens, ComponentValueList list)
    {
        // Only an empty list throws; a non-empty list in which no token matches returns list
        // unchanged.
        if (tokens.Count == 0)
        {
            throw new CssParseException(GetToken());
        }

        foreach (var token in tokens)
        {
            var type = token.GetTokenType();
            switch (type)
            {
                case TokenType.KeywordInlineLineHeight:
                case TokenType.KeywordBlockLineHeight:
                case TokenType.KeywordMaxHeight:
                case TokenType.KeywordGridHeight:
                    list.Add(new LineStackingStrategyProperty(GetToken(), new[] { token }));
                    break;
                case TokenType.KeywordExcludeRuby:
                case TokenType.KeywordIncludeRuby:
                    list.Add(new LineStackingRubyProperty(GetToken(), new[] { token }));
                    break;
                case TokenType.KeywordConsiderShifts:
                case TokenType.KeywordDisregardShifts:
                    list.Add(new LineStackingShiftProperty(GetToken(), new[] { token }));
                    break;
            }
        }

        return list;
    }

    /// <summary>
    /// The strategy default comes from CreateInitial, while ruby and shift use CreateDefault. The
    /// order follows the groups in ParseValues.
    /// </summary>
    protected override ComponentValueList CreateDefaultValues()
    {
        ComponentValueList list = new ComponentValueList();
        list.Add(LineStackingStrategyProperty.CreateInitial());
        list.Add(LineStackingRubyProperty.CreateDefault());
        list.Add(LineStackingShiftProperty.CreateDefault());
        return list;
    }

    /// <summary>
    /// Returns a bare instance from the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<IAnimationFactory> CreateEmpty()
    {
        return new LineStackingProperty();
    }
}
