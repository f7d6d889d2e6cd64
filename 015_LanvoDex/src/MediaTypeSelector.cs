/*
 * Represents a media-type condition that compares a MediaContext's Media value with the stored
 * type, and MediaType.All matches any context.
 */
using LanvoDex.General.Paper.Css.Model;



internal class MediaTypeSelector : CssCondition, ICondition
{
    private MediaType mediaType;

    public MediaTypeSelector(MediaType mediaType)
    {
        this.mediaType = mediaType;
    }

    public override bool Matches(MediaContext context)
    {
        // All short-circuits, so it matches whatever context.Media holds.
        if (mediaType == MediaType.All) {
            return true;
        }
        return context.Media == mediaType;
    }


    public override string ToString()
    {
        return CssConverterRegistry.GetConverter<MediaType>().ToCssString(mediaType);
    }
}
