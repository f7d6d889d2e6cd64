/*
 * Accepts (1) an element whose upper-cased local name equals the given name, ignoring case, and
 * rejects (2) any other. A non-element becomes null and throws.
 */
using System;

class NameNodeFilter : INodeFilter
{
    private string name;

    public NameNodeFilter(string name)
    {
        this.name = name;
    }

    public short AcceptNode(DomNode node)
    {
        if ((node as ElementNode2).UpperLocalName().Equals(this.name, StringComparison.OrdinalIgnoreCase))
        {
            return 1;
        }
        return 2;
    }
}
