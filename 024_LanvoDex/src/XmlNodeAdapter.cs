/*
 * Exposes a name and a value for element and attribute nodes of a document tree, and returns null
 * for both on any other node type.
 */
using System;
using LanvoDex.General.Paper.Dom;

class XmlNodeAdapter
{
    private Node3 node;

    internal XmlNodeAdapter(Node3 node)
    {
        this.node = node;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        if (node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Element)
        {
            // Element and attribute nodes get the same fixed string, so callers cannot tell the
            // two apart by Name.
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        }

        if (node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Attribute)
        {
            return LanvoDex.Actions.PdfNamedAction.b("", 12);
        }

        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Value()
    {
        if (node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Element || node.__nb1556dea32e9d0cdbfed038f() == LanvoDex.General.Paper.Dom.NodeType.Attribute)
        {
            return node.__na665a45920422f9d417e4867();
        }

        return null;
    }
}
