/// <summary>
/// Carries a LineStackingStrategy value under PropertyType.LineStackingStrategy, either taken from
/// parsed tokens, where the first value and the whole list go to the base constructor, or given as
/// an enum value. CreateBlankLineStacking returns an empty instance made by the private
/// constructor; CreateDefaultLineStacking returns one set to InlineLineHeight.
/// </summary>
internal class LineStackingStrategyProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.LineStackingStrategy> {
    internal LineStackingStrategyProperty(CssValue2 value, System.Collections.Generic.IList<CssValue2> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingStrategy, value, values) {
    }

    internal LineStackingStrategyProperty(LanvoDex.General.Paper.Css.Model.LineStackingStrategy value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingStrategy, value) {
    }

    private LineStackingStrategyProperty()
        : base() {
    }

    protected override CssProperty<BoxValue<LanvoDex.General.Paper.Css.Model.LineStackingStrategy>> CreateBlankLineStacking() {
        return new LineStackingStrategyProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static LineStackingStrategyProperty CreateDefaultLineStacking() {
        return new LineStackingStrategyProperty(LanvoDex.General.Paper.Css.Model.LineStackingStrategy.InlineLineHeight);
    }
}
