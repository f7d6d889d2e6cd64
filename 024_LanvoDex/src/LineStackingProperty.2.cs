/*
 * Turns a list of keyword tokens into separate line-height, ruby and line-stack items.
 * GetDefaultValues supplies one default item of each kind. CreateParser returns a blank instance
 * through the private constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineStackingProperty : CssListProperty
{
    private LineStackingProperty()
    { }
    #region Constructs
    internal LineStackingProperty(ComponentValue2 token, IList<ComponentValue2> group) :
        base(PropertyType.LineStacking, token, group) { }
    #endregion

    #region Methods

    /// <summary>
    /// Unlike a grouping parser, this one wraps each matching token in its own single-token item.
    /// Repeated keywords therefore produce repeated items: two ruby keywords give two ruby items.
    /// An empty list throws against the property's own token.
    /// </summary>
    protected override ComponentList ParseLineStacking(IList<ComponentValue2> tokens, ComponentList propertyValues)
    {
        if (tokens.Count == 0)
        {
            throw new TokenException(GetToken());
        }
        foreach (ComponentValue2 token in tokens)
        {
            switch (token.GetTokenType())
            {
                // The four height keywords each become one CssLineHeightItem, in input order.
                case TokenType.KeywordInlineLineHeight:
                case TokenType.KeywordBlockLineHeight:
                case TokenType.KeywordMaxHeight:
                case TokenType.KeywordGridHeight:
                    propertyValues.Add(new CssLineHeightItem(GetToken(), new ComponentValue2[] { token }));
                    break;
                case TokenType.KeywordIncludeRuby:
                case TokenType.KeywordExcludeRuby:
                    propertyValues.Add(new CssRubyItem(GetToken(), new ComponentValue2[] { token }));
                    break;
                case TokenType.KeywordConsiderShifts:
                case TokenType.KeywordDisregardShifts:
                    propertyValues.Add(new CssLineStackItem(GetToken(), new ComponentValue2[] { token }));
                    // The switch has no default case, so a token of any other type adds nothing
                    // and no exception is thrown.
                    break;
            }
        }
        return propertyValues;
    }

    /// <summary>
    /// Defaults are appended in the order line-height, ruby, line-stack.
    /// </summary>
    protected override ComponentList GetDefaultValues()
    {
        ComponentList values = new ComponentList();
        values.Add(CssLineHeightItem.CreateDefault());
        values.Add(CssRubyItem.CreateDefault());
        values.Add(CssLineStackItem.CreateDefault());
        return values;
    }
    protected override PropertyBase<BackgroundValue2> CreateParser()
    {
        return new LineStackingProperty();
    }

    #endregion
}
