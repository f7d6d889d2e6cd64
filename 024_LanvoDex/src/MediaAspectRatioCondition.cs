/// <summary>
/// Represents a media condition based on the aspect ratio.
/// </summary>
internal class MediaAspectRatioCondition : MediaNumericFeature, IMediaCondition
{
    public MediaAspectRatioCondition(CssValue name, CssValue value)
        : base(name, value)
    {
        // A negative ratio is rejected at construction with the offending value token.
        if (Number < 0)
        {
            throw new CssParseException(value);
        }
    }

    /// <summary>
    /// The name-only form passes 0 to the base as the value.
    /// </summary>
    public MediaAspectRatioCondition(CssValue name)
        : base(name, 0)
    {
    }

    public override bool Evaluate(MediaEvaluationContext context)
    {
        // A zero Number matches any screen with a positive aspect ratio. Otherwise the ratio must
        // equal Number exactly; for example, Number 1.5 matches only a ratio of 1.5.
        if (Number == 0)
        {
            return context.Screen.AspectRatio > Number;
        }

        return context.Screen.AspectRatio == Number;
    }
}
