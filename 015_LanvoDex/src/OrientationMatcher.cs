/// <summary>
/// Media condition that converts its value token to an orientation once, when it is constructed. It
/// matches whenever the media context reports that same orientation.
/// </summary>
internal class OrientationMatcher : CssActionBase, ICondition
{
    private LanvoDex.General.Paper.Css.Orientation _orientation;

    public OrientationMatcher(Token name, Token value) : base(name, value)
    {
        _orientation = CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Orientation>().Parse(value.Value);
    }

    public override bool Matches(MediaContext context)
    {
        return _orientation == context.Orientation;
    }
}
