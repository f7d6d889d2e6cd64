/*
 * Stores one PseudoElementStyle per selector, kept apart by media scheme. A match context without
 * a media scheme uses the flat dictionary keyed by its selector. One with a scheme uses that
 * scheme's inner dictionary, which the first Add2 for the scheme creates. Contains, Add2 and Get
 * all branch on the scheme the same way. Because Get and Add2 throw on a missing or duplicate
 * selector, Contains is the way to test first.
 */
using System.Collections.Generic;

internal class NestedLookupTable
{
    private Dictionary<ElementNode, PseudoElementStyle> specifiedList;
    private Dictionary<ContentSource, Dictionary<ElementNode, PseudoElementStyle>> specifiedGroup;

    public NestedLookupTable()
    {
        specifiedList = new Dictionary<ElementNode, PseudoElementStyle>();
        specifiedGroup = new Dictionary<ContentSource, Dictionary<ElementNode, PseudoElementStyle>>();
    }

    public bool Contains(MatchContext selector)
    {
        if (selector.GetMediaScheme() == null)
        {
            return specifiedList.ContainsKey(selector.GetSelector());
        }
        else if (specifiedGroup.ContainsKey(selector.GetMediaScheme()))
        {
            return specifiedGroup[selector.GetMediaScheme()].ContainsKey(selector.GetSelector());
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the selector is already stored under the same
    /// scheme, so an existing style is never replaced.
    /// </summary>
    public void Add2(MatchContext selector, PseudoElementStyle animation)
    {
        if (selector.GetMediaScheme() == null)
        {
            specifiedList.Add(selector.GetSelector(), animation);
        }
        else if (!specifiedGroup.ContainsKey(selector.GetMediaScheme()))
        {
            specifiedGroup.Add(selector.GetMediaScheme(), new Dictionary<ElementNode, PseudoElementStyle>());
            specifiedGroup[selector.GetMediaScheme()].Add(selector.GetSelector(), animation);
        }
        else
        {
            specifiedGroup[selector.GetMediaScheme()].Add(selector.GetSelector(), animation);
        }
    }

    /// <summary>
    /// A missing selector throws KeyNotFoundException, but a scheme that was never added gives
    /// null.
    /// </summary>
    public PseudoElementStyle Get(MatchContext selector)
    {
        if (selector.GetMediaScheme() == null)
        {
            return specifiedList[selector.GetSelector()];
        }
        else if (specifiedGroup.ContainsKey(selector.GetMediaScheme()))
        {
            return specifiedGroup[selector.GetMediaScheme()][selector.GetSelector()];
        }
        else
        {
            return null;
        }
    }
}
