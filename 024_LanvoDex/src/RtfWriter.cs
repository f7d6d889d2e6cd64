/*
 * Holds a root DocumentNode plus two growing lists, one of style records and one of document
 * nodes. Each list is returned as a typed array.
 */
using System.Collections;
using System.Xml.XPath;
using Spire.Common;

internal class RtfWriter : ElementBase
{
    private DocumentNode root;

    private System.Collections.ArrayList elements = new System.Collections.ArrayList();

    private System.Collections.ArrayList nodes = new System.Collections.ArrayList();

    #region 构造函数

    /// <summary>
    /// This constructor builds the root from a name and value and then hands this writer to it. The
    /// other constructor passes the writer straight into DocumentNode's constructor.
    /// </summary>
    internal RtfWriter(string name, string value)
    {
        root = new DocumentNode(name, value);
        root.__n19581e27de7ced00ff1ce50b(this);
    }

    internal RtfWriter(string name)
    {
        root = new DocumentNode(name, this);
    }

    #endregion

    internal void AddElement(StyleRecord element)
    {
        elements.Add(element);
    }

    internal void AddNode(DocumentNode node)
    {
        nodes.Add(node);
    }

    public ChildElement[] GetElements()
    {
        // ToArray(typeof(ChildElement)) throws InvalidCastException if any stored StyleRecord
        // cannot be cast to ChildElement. The same applies to nodes and NamedElement below.
        return (ChildElement[])(elements.ToArray(typeof(ChildElement)));
    }

    public NamedElement[] GetNodes()
    {
        return (NamedElement[])(nodes.ToArray(typeof(NamedElement)));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static DocumentNode GetRoot(RtfWriter writer)
    {
        return writer.root;
    }
}
