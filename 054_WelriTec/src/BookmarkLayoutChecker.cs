/*
 * Builds on the base layout class by compiling one regular expression per instance, returning the
 * stored base object as a LayoutElement, and keeping a FloatingObjectLayouter that callers can
 * read and replace.
 */
using WelriTec;
using System.Text.RegularExpressions;

internal partial class BookmarkLayoutChecker : LayoutBase2
{
    public BookmarkLayoutChecker(LayoutElement element, LayoutElement2 owner) : base(element, owner)
    {
        int num = 7;
        // The pattern text comes from BookmarkStart.b, and it is compiled once when the object is
        // constructed.
        this.adwz = new Regex(BookmarkStart.b("", num));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutElement GetHost()
    {
        // The as-cast gives null, not an exception, when the stored base object is not a
        // LayoutElement.
        return base.oxr as LayoutElement;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FloatingObjectLayouter GetHandler()
    {
        return this.adxa;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHandler(FloatingObjectLayouter handler)
    {
        // Replaces any earlier handler with no check, so null is stored as given.
        this.adxa = handler;
    }
}
