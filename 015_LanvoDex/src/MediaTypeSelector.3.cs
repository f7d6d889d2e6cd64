/*
 * Matches a CSS value against the one media type given at construction, with All matching any
 * context, and prints that type through the registered MediaType converter.
 */
using LanvoDex.General.Paper.Css.Model;

internal class MediaTypeSelector : SelectorRule, IAspectMatcher
{
    private MediaType m_Media;

    public MediaTypeSelector(MediaType media)
    {
        m_Media = media;
    }

    public override bool Matches(CssValue context)
    {
        // if all media type, will be match anything
        if (m_Media == MediaType.All)
        {
            return true;
        }

        return context.Media == m_Media;
    }

    public override string ToString()
    {
        return CssEnumRegistry.GetHandler<MediaType>().Format(m_Media);
    }
}
