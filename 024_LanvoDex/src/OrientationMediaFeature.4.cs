/*
 * A media query feature for orientation: the value token's text is converted to an Orientation
 * once, at construction, and Matches compares it with the context's orientation.
 */
using LanvoDex.General.Paper.Css;

internal class OrientationMediaFeature : MediaQueryBase, IMediaCondition
{
    private readonly Orientation orientation;

    public OrientationMediaFeature(CssToken2 name, CssToken2 value)
        : base(name, value)
    {
        orientation = CssFactory.GetEnumConverter<Orientation>().Convert(value.Text);
    }

    public override bool Matches(MediaContext context)
    {
        return orientation == context.Orientation;
    }
}
