/// <summary>
/// Media feature that matches when the given length equals the viewport width.
/// </summary>
internal class WidthMatchSelector : MediaFeature, IMediaCondition
{
    public WidthMatchSelector(TokenReader name, TokenReader value) : base(name, value)
    {
    }

    public override bool Matches(MediaDevice device)
    {
        return GetLength().ToPixels() == device.GetViewportSize().Width;
    }
}
