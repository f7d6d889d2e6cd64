/*
 * Parses a media query's orientation value once and matches only media whose orientation equals
 * it.
 */
using LanvoDex.General.Paper.Css;

internal class OrientationMediaFeature : MediaFeature, IMediaFeature {
    private Orientation orientation;

    public OrientationMediaFeature(MediaToken name, MediaToken value) : base(name, value) {
        orientation = EnumParser.ForType<Orientation>().Parse(value.Value);
    }

    public override bool Match(Media media) {
        return orientation == media.GetOrientation();
    }
}
