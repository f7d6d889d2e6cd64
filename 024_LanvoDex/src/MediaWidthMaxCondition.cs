/// <summary>
/// Represents a media condition on the largest viewport width.
/// </summary>
internal class MediaWidthMaxCondition : MediaWidthEqualCondition
{
    public MediaWidthMaxCondition(CssValue name, CssValue value)
        : base(name, value)
    {
    }

    public override bool Evaluate(MediaEvaluationContext context)
    {
        return Value.ToPixels() <= context.ViewportSize.Width;
    }
}
