/*
 * Matches a media query candidate by media type, where All matches every candidate, and prints the
 * type through its registered enum converter.
 */
using LanvoDex.General.Paper.Css.Model;

internal class MediaTypeSelector : MediaQueryBase, IMediaFeature
{
    private MediaType mediaType;

    public MediaTypeSelector(MediaType mediaType)
    {
        this.mediaType = mediaType;
    }

    public override bool Matches(Candidate candidate)
    {
        if (mediaType == MediaType.All) return true;
        return candidate.MediaType == mediaType;
    }

    public override string ToString()
    {
        return CssEnumRegistry.GetConverter<MediaType>().ToText(mediaType);
    }
}
