/// <summary>
/// Represents a media condition on the smallest height.
/// </summary>
internal class MediaHeightMinCondition : MediaHeightFeature
{
    public MediaHeightMinCondition(CssValue name, CssValue value)
        : base(name, value)
    {
    }

    public override bool Evaluate(MediaEvaluationContext context)
    {
        return Value.ToPixels() >= context.DeviceSize.Width;
    }
}
