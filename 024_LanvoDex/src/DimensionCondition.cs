/// <summary>
/// True only when the dimension in pixels exactly equals the viewport width from the context.
/// </summary>
internal class DimensionCondition : DimensionConditionBase, ICondition
{
    public DimensionCondition(CssValue3 feature, CssValue3 value) : base(feature, value) { }

    public override bool Evaluate(RenderContext2 context)
    {
        return GetDimension().ToPixels() == context.GetViewportSize().Width;
    }
}
