/*
 * Handles the bookmark target CSS property by parsing token readers under the property's name into
 * a BookmarkTarget2 value, and supplies empty and default handlers.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BookmarkTargetHandler : CssProperty<BookmarkTarget2>
{
    internal BookmarkTargetHandler(CssTokenReader wert, IList<CssTokenReader> werte)
        : base(PropertyType.BookmarkTarget, wert, werte)
    {

    }

    internal BookmarkTargetHandler(BookmarkTarget2 wert)
        : base(PropertyType.BookmarkTarget, wert)
    {
    }

    private BookmarkTargetHandler()
        : base()
    {

    }

    /// <summary>
    /// Builds the value by running the tokens through a CssParser that is labelled with this
    /// property's name, then wrapping the parse result.
    /// </summary>
    internal override BookmarkTarget2 Create(IList<CssTokenReader> A_0)
    {
        CssParser nachfolgenderSchluessel =
            new CssParser(this.GetPropertyName(), A_0);

        return new BookmarkTarget2(nachfolgenderSchluessel.Parse());
    }

    /// <summary>
    /// Lets the base class obtain a blank handler through the private constructor.
    /// </summary>
    protected override CssProperty<BookmarkTarget2> CreateInstance()
    {
        return new BookmarkTargetHandler();
    }

    public static BookmarkTargetHandler Default()
    {
        return new BookmarkTargetHandler(BookmarkTarget2.Default());
    }
}
