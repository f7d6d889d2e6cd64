/*
 * Returns 1 (NodeFilter.FilterAccept) when the node's name equals the given name, ignoring case,
 * and otherwise 2 (FilterReject).
 */
using System;

internal class ElementNameFilter : IWidthProvider
{
    private string elementName;
    public ElementNameFilter(string name)
    {
        elementName = name;
    }
    public short AcceptNode(DomNode node)
    {
        if ((node as DomNode2).GetName().Equals(elementName, StringComparison.OrdinalIgnoreCase))
        {
            return 1;
        }
        return 2;
    }
}
