/*
 * Parses the value token into an Orientation when the feature is created, and then matches when
 * the context's orientation equals that stored value.
 */
using LanvoDex.General.Paper.Css;

internal partial class OrientationMediaFeature : MediaFeature, IMediaCondition
{
    public OrientationMediaFeature(CssToken feature, CssToken value)
        : base(feature, value)
    {
        this.orientation = EnumConverters.Get<Orientation>().Parse(value.GetText());
    }

    public override bool Matches(MediaContext context)
    {
        return orientation == context.GetOrientation();
    }
}
