/*
 * Models the bookmark-label CSS property, tying PropertyType.BookmarkLabel to a BookmarkLabelValue
 * built from parsed terms or given ready-made; the overrides give the base class new values and
 * blank instances.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class BookmarkLabelProperty : CssPropertyBase<BookmarkLabelValue>
{
    internal BookmarkLabelProperty(CssTerm A_0, IList<CssTerm> A_1) : base(PropertyType.BookmarkLabel, A_0, A_1)
    {
    }

    internal BookmarkLabelProperty(BookmarkLabelValue A_0) : base(PropertyType.BookmarkLabel, A_0)
    {
    }

    private BookmarkLabelProperty()
    {
    }

    /// <summary>
    /// Wraps the whole term list in one value.
    /// </summary>
    internal override BookmarkLabelValue CreateFromItems(IList<CssTerm> A_0)
    {
        return new BookmarkLabelValue(A_0);
    }

    protected override CssPropertyBase<BookmarkLabelValue> CreateEmpty()
    {
        // Uses the private constructor, so the base gets no property type or value.
        return new BookmarkLabelProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BookmarkLabelProperty CreateDefault()
    {
        return new BookmarkLabelProperty(BookmarkLabelValue.CreateDefault());
    }
}
