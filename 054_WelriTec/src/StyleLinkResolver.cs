/*
 * Sets each entry's style BasedOnIstd, NextIstd and LinkedIstd from StyleIndexMap lookups, passing
 * 4095, or the style's own Istd for NextIstd, as the second argument; a null reference leaves that
 * index unchanged.
 */
using WelriTec.Documents;

#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591



internal  class StyleLinkResolver : ObjectList
{
    #region Methods (1) 
    internal  void ResolveLinks(StyleIndexMap indexMap)
    {
        foreach (spr៉ entry in this)
        {
            Style style = entry.ᜀ as Style;
            if (entry.ᜁ != null)
                style.BasedOnIstd = indexMap.ᜀ(entry.ᜁ, 4095);
            if (entry.ᜂ != null)
                style.NextIstd = indexMap.ᜀ(entry.ᜂ, style.Istd);
            if (entry.ᜃ != null)
                style.LinkedIstd = indexMap.ᜀ(entry.ᜃ, 4095);
        }
    }
    #endregion 
}
