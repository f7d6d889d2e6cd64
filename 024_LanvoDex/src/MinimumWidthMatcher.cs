/// <summary>
/// Matches when the parsed Length.Value is at least the context's viewport width: 800 against 768
/// matches, 700 doesn't.
/// </summary>
internal class MinimumWidthMatcher : WidthMatchValidator
{
    public MinimumWidthMatcher( ComponentValue2 token, ComponentValue2 unitToken)
        : base(token, unitToken)
    {
    }

    public override bool Matches( ElementContext context)
    {
        return Length.Value >= context.GetViewportSize().Width;
    }
}
