using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;




/// <summary>
/// Represents the line-stacking value.
/// </summary>
internal class LineStackingProperty : CssListProperty
{
    /// <summary>
    /// Initializes a new instance of the LineStackingProperty class.
    /// </summary>
    internal LineStackingProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.LineStacking, token, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the LineStackingProperty class.
    /// </summary>
    private LineStackingProperty()
    {
    }

    /// <summary>
    /// Sets the tokens.
    /// </summary>
    protected override ComponentValueList ParseItems(IList<CssToken> tokens, ComponentValueList items)
    {
        if (tokens.Count == 0)
        {
            throw new CssParseException2(GetNameToken());
        }

        foreach (CssToken token in tokens)
        {
            switch (token.GetTokenType())
            {
                case TokenType.KeywordBlockLineHeight:
                case TokenType.KeywordInlineLineHeight:
                case TokenType.KeywordMaxHeight:
                case TokenType.KeywordGridHeight:
                    items.Add(new CssLineHeightItem(GetNameToken(), new CssToken[] { token }));
                    break;

                case TokenType.KeywordConsiderShifts:
                case TokenType.KeywordDisregardShifts:
                    items.Add(new CssShiftItem(GetNameToken(), new CssToken[] { token }));
                    break;

                case TokenType.KeywordIncludeRuby:
                case TokenType.KeywordExcludeRuby:
                    items.Add(new CssRubyItem(GetNameToken(), new CssToken[] { token }));
                    break;
            }
        }

        return items;
    }

    /// <summary>
    /// Returns the initial value.
    /// </summary>
    /// <returns>The instance which represents the initial value.</returns>
    protected override ComponentValueList CreateDefaultItems()
    {
        ComponentValueList ret = new ComponentValueList();
        ret.Add(CssLineHeightItem.CreateDefault());
        ret.Add(CssRubyItem.CreateDefault());
        ret.Add(CssShiftItem.CreateDefault());
        return ret;
    }


    /// <summary>
    /// Clones the property value.
    /// </summary>
    protected override CssPropertyBase2<CssValue3> CreateDefaultValue()
    {
        return new LineStackingProperty();
    }
}
