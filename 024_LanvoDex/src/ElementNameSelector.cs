/*
 * The element must have a non-null jms value of the Element node type. Matching then depends on a
 * name search among nodes reached from that value.
 */
using System;

internal class ElementNameSelector : CompositeSelector
{
    public ElementNameSelector(CssToken token)
        : base(token)
    {
    }

    internal override bool Matches
                (ContextScope scope)
    {
        DomNode element = scope.GetScope();

        if (element.jms() == null || element.jms().
                    __nb1556dea32e9d0cdbfed038f() !=
                    LanvoDex.General.Paper.Dom.NodeType.Element)
        {
            return false;
        }

        string name = element.szl();
        DomNode node = ((DomNode)element.jms()).
                    __ne7f6c011776e8db7cd330b54();

        // Walks nodes through __n7902699be42c8a8e46fbbb45 until one's jna equals the element's szl
        // name, ignoring case. If the walk runs out, the result is true. Otherwise the result is
        // whether the first such node is the element itself.
        while (!node.jna().Equals(name, StringComparison.OrdinalIgnoreCase))
        {
            node = node.__n7902699be42c8a8e46fbbb45();

            if (node == null)
            {
                return true;
            }
        }

        return node.Equals(element);
    }
}
