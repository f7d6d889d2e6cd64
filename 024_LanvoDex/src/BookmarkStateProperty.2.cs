/*
 * Defines the bookmark-state property as an enum property over BookmarkState, built either from
 * parsed tokens or from a known value.
 */
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkStateProperty : EnumProperty<BookmarkState>
{
    internal BookmarkStateProperty(ComponentValue2 left, System.Collections.Generic.IList<ComponentValue2> right)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkState, left, right)
    {
    }

    internal BookmarkStateProperty(BookmarkState associatedValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BookmarkState, associatedValue)
    {
    }

    private BookmarkStateProperty()
    {
    }

    /// <summary>
    /// Gives the base class a blank instance made with the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<BookmarkState>> CreateInstance()
    {
        return new BookmarkStateProperty();
    }

    public static BookmarkStateProperty CreateDefault
    {
        get
        {
            // Each read builds a new property set to Open.
            return new BookmarkStateProperty(BookmarkState.Open);
        }
    }
}
