/*
 * Defines the bookmark-label property, whose value is a ContentList2 built from the parsed
 * component values. The base class makes blank copies through CreateInstance, and CreateDefault
 * supplies a property holding the default content list.
 */
using System.Collections.Generic;

internal class BookmarkLabelProperty : CssProperty<ContentList2>
{
    private BookmarkLabelProperty()
    {
    }

    internal BookmarkLabelProperty(ComponentValue2 left, IList<ComponentValue2> right)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLabel, left, right)
    {
    }

    internal BookmarkLabelProperty(ContentList2 associatedValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkLabel, associatedValue)
    {

    }

    internal override ContentList2 AggregateValue(IList<ComponentValue2> values)
    {
        // Passes the whole token list to ContentList2 unchanged, with no filtering here.
        return new ContentList2(values);
    }

    protected override CssProperty<ContentList2> CreateInstance()
    {
        return new BookmarkLabelProperty();
    }

    public static BookmarkLabelProperty CreateDefault
    {
        get
        {
            return new BookmarkLabelProperty(ContentList2.CreateDefault);
        }
    }
}
