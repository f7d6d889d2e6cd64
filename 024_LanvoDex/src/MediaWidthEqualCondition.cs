/// <summary>
/// Represents a media condition that matches an exact viewport width.
/// </summary>
internal class MediaWidthEqualCondition : MediaFeatureBase, IMediaCondition
{
    public MediaWidthEqualCondition(CssValue name, CssValue value)
        : base(name, value)
    {
    }

    public override bool Evaluate(MediaEvaluationContext context)
    {
        return Value.ToPixels() == context.ViewportSize.Width;
    }
}
