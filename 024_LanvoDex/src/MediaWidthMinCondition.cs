/// <summary>
/// Represents a media condition on the smallest viewport width.
/// </summary>
internal class MediaWidthMinCondition : MediaWidthEqualCondition
{
    public MediaWidthMinCondition(CssValue name, CssValue value)
        : base(name, value)
    {
    }

    public override bool Evaluate(MediaEvaluationContext context)
    {
        return Value.ToPixels() >= context.ViewportSize.Width;
    }
}
