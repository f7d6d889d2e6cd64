/// <summary>
/// Reads the three line-stacking settings of an ElementStyle through the base Resolve method. Each
/// getter names the property type, passes a default property instance from that property class's
/// factory, and converts the resolved property's value to the public enum with ilz. Strategy's
/// default comes from CreateInlineLineHeight, while ruby and shift use CreateDefault.
/// </summary>
internal class LineStackingAccessor : PropertyResolverBase
{
    internal LineStackingAccessor(ElementStyle A_0) : base(A_0)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.LineStackingStrategy GetStrategy()
    {
        return this.Resolve<LineStackingStrategyProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingStrategy, LineStackingStrategyProperty.CreateInlineLineHeight()).Value().ilz();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.LineStackingRuby GetRuby()
    {
        return this.Resolve<LineStackingRubyProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingRuby, LineStackingRubyProperty.CreateDefault).Value().ilz();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.LineStackingShift GetShift()
    {
        return this.Resolve<LineStackingShiftProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingShift, LineStackingShiftProperty.CreateDefault()).Value().ilz();
    }
}
