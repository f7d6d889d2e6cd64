/*
 * For each entry, converts its base, next and linked style references into indexes through
 * visitedList.ᜀ and writes them onto the entry's Style.
 */
using WelriTec.Documents;

/// <summary>
/// Collection of style references whose links are resolved to style indexes.
/// </summary>
internal class StyleReferenceCollection : ObjectCollection
{
    internal void ResolveStyleLinks(sprភ visitedList)
    {
        foreach (ij current in this)
        {
            Style style = current.ᜀ as Style;
            if (current.ᜁ != null)
            {
                style.BasedOnIstd = visitedList.ᜀ(current.ᜁ, 4095);
            }
            if (current.ᜂ != null)
            {
                // Unlike the base and linked references, which pass 4095, the next reference
                // passes the style's own Istd as the second argument.
                style.NextIstd = visitedList.ᜀ(current.ᜂ, style.Istd);
            }
            if (current.ᜃ != null)
            {
                style.LinkedIstd = visitedList.ᜀ(current.ᜃ, 4095);
            }
        }
    }
}
