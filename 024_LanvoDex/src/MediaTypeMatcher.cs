/*
 * Tests a media device against one stored media type, where All accepts every device, and prints
 * the type through the shared enum parser.
 */
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class MediaTypeMatcher : CompositeCheckBase, IMediaQuery
{
    public MediaTypeMatcher(MediaType type)
    {
        mediaType = type;
    }
    public override bool Matches(MediaDevice device)
    {
        // All returns true before the device is queried, so its own media type is never consulted.
        if (mediaType == MediaType.All)
        {
            return true;
        }
        return device.GetMediaType() == mediaType;
    }
    public override string ToString()
    {
        return EnumParser.Get<MediaType>().ToText(mediaType);
    }
}
