/// <summary>
/// Media condition that holds when its stored length, converted to pixels, is greater than or equal
/// to the context's viewport width.
/// </summary>
internal class MinWidthCondition : ExactWidthCondition
{
    public MinWidthCondition(CssToken type, CssToken item)
        : base(type, item)
    {
    }

    public override bool Matches(LayoutBox3 context)
    {
        return GetLength().ToPixels() >= context.GetViewportSize().Width;
    }
}
