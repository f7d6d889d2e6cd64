/// <summary>
/// Expands a shorthand into separate sub-properties by mapping each keyword token to the property
/// that owns it. Line-height strategy keywords go to LineStackingStrategyProperty, include-ruby and
/// exclude-ruby go to RubyOverhangProperty, and consider-shifts and disregard-shifts go to
/// BaselineShiftProperty. An empty list throws, while tokens of any other type are passed over
/// without error. GetSubProperties gives the three defaults, starting with the inline line-height
/// strategy.
/// </summary>
internal class LineStackingProperty : CssShorthandProperty {

    internal LineStackingProperty(CssNode node, System.Collections.Generic.IList<CssNode> values):base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking,node,values) {
    }

    private LineStackingProperty() {
    }

    protected override CssPropertyCollection ParseValues(System.Collections.Generic.IList<CssNode> values,CssPropertyCollection properties) {
        if(values.Count == 0) {
            throw new CssParseException(ilg());
        }

        // Each matching token becomes its own property, wrapped in a one-element node array and
        // appended right away. Two strategy keywords such as "max-height grid-height" therefore
        // add two LineStackingStrategyProperty entries, in input order, rather than one combined
        // entry.
        foreach(CssNode value in values) {
            switch(value.wha()) {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
                    properties.Add((CssPropertyBase)new LineStackingStrategyProperty(ilg(),(System.Collections.Generic.IList<CssNode>)new CssNode[]{value}));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
                    properties.Add((CssPropertyBase)new RubyOverhangProperty(ilg(),(System.Collections.Generic.IList<CssNode>)new CssNode[]{value}));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordConsiderShifts:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisregardShifts:
                    properties.Add((CssPropertyBase)new BaselineShiftProperty(ilg(),(System.Collections.Generic.IList<CssNode>)new CssNode[]{value}));
                    break;
            }
        }
        return properties;
    }

    /// <summary>
    /// Builds a fresh collection on each call, so changes to one returned collection do not carry
    /// into later calls.
    /// </summary>
    protected override CssPropertyCollection GetSubProperties() {
        CssPropertyCollection subProperties = new CssPropertyCollection();
        subProperties.Add((CssPropertyBase)LineStackingStrategyProperty.CreateInlineLineHeight());
        subProperties.Add((CssPropertyBase)RubyOverhangProperty.ahfs());
        subProperties.Add((CssPropertyBase)BaselineShiftProperty.aixb());
        return subProperties;
    }

    protected override CssProperty<CssPropertyValue> CreateEmpty() {
        return new LineStackingProperty();
    }
}
