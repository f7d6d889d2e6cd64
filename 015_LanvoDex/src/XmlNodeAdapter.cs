using System; using Spire.License; 
using LanvoDex.General.Paper.Dom;
using LanvoDex;
using LanvoDex.General.Paper.Dom.Mutations;
using LanvoDex.General.Paper.Dom.Events;
using LanvoDex.General.Paper.Dom.Collections;
using LanvoDex.General.Paper.Dom.Html;
internal class XmlNodeAdapter
{
    private DomNode2 currentNode;

    /// <summary>Creates the adapter for the specified node.</summary>
    internal XmlNodeAdapter(DomNode2 currentNode)
    {
        this.currentNode = currentNode;
    }

    /// <summary>Provides the name for the kind of the current node</summary>
    /// <returns>the name for element and attribute nodes, otherwise null</returns>
    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        if (currentNode.GetNodeType() == NodeType.Element)
        {
            return "";
        }
        else if (currentNode.GetNodeType() == NodeType.Attribute)
        {
            return "";
        }
        else
        {
            return null;
        }
    }

    /// <summary>Provides the prefix of current node</summary>
    /// <returns>the prefix of the current element or attribute, otherwise null</returns>
    [System.Runtime.CompilerServices.SpecialName]
    public string Value()
    {
        if (currentNode.GetNodeType() == NodeType.Element)
        {
            return currentNode.GetPrefix();
        }
        else if (currentNode.GetNodeType() == NodeType.Attribute)
        {
            return currentNode.GetPrefix();
        }
        else
        {
            return null;
        }
    }
}
