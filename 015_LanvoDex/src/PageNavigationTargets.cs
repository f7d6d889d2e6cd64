/*
 * Looks up three entries in a page's dictionary once, at construction, and caches them for plain
 * getters to return without any further lookup.
 */
using LanvoDex;
using LanvoDex.Actions;

internal class PageNavigationTargets
{
    private PdfPageBase page;

    private PdfDictionary dictionary;

    private PdfDictionary nextTarget;

    private PdfDictionary previousTarget;

    private PdfDictionary firstTarget;

    internal PageNavigationTargets(PdfPageBase page, PdfDictionary dictionary)
    {
        this.page = page;
        this.dictionary = dictionary;
        // A null dictionary leaves all three targets null, and an entry that is missing or is not
        // a PdfDictionary also becomes null through the as cast.
        if (this.dictionary != null)
        {
            nextTarget = this.dictionary.GetValue(PdfNamedAction.b("", 1)) as PdfDictionary;
        }
        if (this.dictionary != null)
        {
            previousTarget = this.dictionary.GetValue(PdfNamedAction.b("", 1)) as PdfDictionary;
        }
        if (this.dictionary != null)
        {
            firstTarget = this.dictionary.GetValue(PdfNamedAction.b("", 1)) as PdfDictionary;
        }
    }

    /// <summary>
    /// Returns the value captured in the constructor, so replacing the entry in the dictionary
    /// afterwards is not seen here.
    /// </summary>
    internal PdfDictionary NextTarget()
    {
        return nextTarget;
    }

    internal PdfDictionary PreviousTarget()
    {
        return previousTarget;
    }

    internal PdfDictionary FirstTarget()
    {
        return firstTarget;
    }
}
