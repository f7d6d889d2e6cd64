/*
 * Represents the line-stacking-strategy property under PropertyType.LineStackingStrategy. It can
 * be created from parsed terms or from a LineStackingStrategy value, and CssPropertyBase receives
 * either form.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class LineStackingStrategyProperty : CssPropertyBase<LineStackingStrategy> {
    ///<param name="terms">Token list</param>
    internal LineStackingStrategyProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.LineStackingStrategy, term, terms) {
    }

    internal LineStackingStrategyProperty(LineStackingStrategy value)
        : base(PropertyType.LineStackingStrategy, value) {
    }

    private LineStackingStrategyProperty() {
    }

    /// <summary>
    /// The instance comes from the private parameterless constructor, so it has this subclass type.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<LineStackingStrategy>> CreateInstance() {
        return new LineStackingStrategyProperty();
    }

    [SpecialName]
    public static LineStackingStrategyProperty CreateInlineLineHeight() {
        // Creates a property holding LineStackingStrategy.InlineLineHeight.
        return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
    }
}
