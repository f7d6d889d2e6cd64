/*
 * Exposes a DomNode as a name/value pair. Attribute and element nodes give the string obtained
 * with key 11 as the name and their local name as the value; all other node kinds give null for
 * both.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class XmlNodeAdapter
{
    private DomNode node;

    internal XmlNodeAdapter(DomNode node)
    {
        this.node = node;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        int key = 11;
        if (node.Kind() == NodeType.Attribute)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", key);
        }

        if (node.Kind() == NodeType.Element)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", key);
        }

        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Value()
    {
        if (node.Kind() == NodeType.Attribute)
        {
            return node.LocalName();
        }

        if (node.Kind() == NodeType.Element)
        {
            return node.LocalName();
        }

        return null;
    }
}
