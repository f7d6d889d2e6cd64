/*
 * Presents the nodes under a source node that pass a filter as a list without storing any of them.
 * Count, the indexer and GetEnumerator each open a fresh iterator from the owner document with the
 * same source and filter, so results follow the tree as it is at the moment of the call. The
 * constructors differ only in which ElementSelector or AttributeSelector they build from tag
 * names, namespace and local names or attribute pairs; each also passes a name added to the
 * document's name table. Dispose only drops the two references.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Iterator;

/// <summary>
/// A live list of the nodes below a source node that pass a filter.
/// </summary>
internal class NodeList : NodeListBase, IDisposable
{
    /// <summary>
    /// The node whose descendants are walked; it also supplies the owner document that opens every
    /// iterator.
    /// </summary>
    private DomNode sourceNode;
    /// <summary>
    /// Filter handed to every iterator; the constructor that takes only a source leaves it null.
    /// </summary>
    private NodeFilter nodeFilter;

    public NodeList(DomNode source)
    {
        sourceNode = source;
        nodeFilter = null;
    }

    public NodeList(DomNode source, string tagName)
    {
        sourceNode = source;
        // The tag name is upper-cased before it reaches the selector.
        nodeFilter = new ElementSelector(tagName.ToUpper(), source.OwnerDocument.NameTable.Add(PdfNamedAction.DecryptString("\uD7FC", 4)));
    }

    public NodeList(DomNode source, string tagName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
    {
        sourceNode = source;
        nodeFilter = new AttributeSelector(tagName.ToUpper(), attributes, options, source.OwnerDocument.NameTable.Add(PdfNamedAction.DecryptString("⤂", 10)));
    }

    public NodeList(DomNode source, IEnumerable<string> tagNames)
    {
        sourceNode = source;
        nodeFilter = new ElementSelector(tagNames, source.OwnerDocument.NameTable.Add(PdfNamedAction.DecryptString("⌈", 16)));
    }

    public NodeList(DomNode source, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> tagAttributes, AttributeFilterOptions options)
    {
        sourceNode = source;
        nodeFilter = new AttributeSelector(tagAttributes, options, source.OwnerDocument.NameTable.Add(PdfNamedAction.DecryptString("탹", 1)));
    }

    public NodeList(DomNode source, string namespaceUri, string localName)
    {
        sourceNode = source;
        nodeFilter = new ElementSelector(namespaceUri, localName, source.OwnerDocument.NameTable.Add(PdfNamedAction.DecryptString("⬀", 8)));
    }

    public NodeList(DomNode source, string namespaceUri, string localName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
    {
        sourceNode = source;
        nodeFilter = new AttributeSelector(namespaceUri, localName, attributes, options, source.OwnerDocument.NameTable.Add(PdfNamedAction.DecryptString("⌈", 16)));
    }

    public NodeList(DomNode source, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
    {
        sourceNode = source;
        nodeFilter = new ElementSelector(qualifiedNames, source.OwnerDocument.NameTable.Add(PdfNamedAction.DecryptString("\u2009", 17)));
    }

    public NodeList(DomNode source, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> qualifiedNameAttributes, AttributeFilterOptions options)
    {
        sourceNode = source;
        nodeFilter = new AttributeSelector(qualifiedNameAttributes, options, source.OwnerDocument.NameTable.Add(PdfNamedAction.DecryptString("\uD7FC", 4)));
    }

    /// <summary>
    /// Gets the node at the given position, or null when there is none.
    /// </summary>
    public override DomNode this[int index]
    {
        get
        {
            // Out-of-range indexes give null rather than an exception.
            if (index < 0)
            {
                return null;
            }
            // This check calls Count, which walks every matching node once before the lookup walk
            // below starts.
            if (index > Count)
            {
                return null;
            }
            // Each lookup walks from the first match again, so reading items 0 to n-1 one by one
            // costs a walk per item.
            using (IDisposableResource iterator = ((IResourceFactory)sourceNode.OwnerDocument).Open(sourceNode, 1, nodeFilter, false))
            {
                while (true)
                {
                    DomNode node = iterator.NextNode();
                    // The index is counted down per node: for index 2 the first two nodes are
                    // skipped and the third is returned.
                    if (index == 0)
                    {
                        return node;
                    }
                    index--;
                }
            }
        }
    }

    /// <summary>
    /// Gets the number of nodes in this list.
    /// </summary>
    public override int Count
    {
        get
        {
            int count = 0;
            // Nothing is cached; every read of Count walks all matching nodes.
            using (IDisposableResource iterator = ((IResourceFactory)sourceNode.OwnerDocument).Open(sourceNode, 1, nodeFilter, false))
            {
                while (iterator.NextNode() != null)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public override IEnumerator<DomNode> GetEnumerator()
    {
        // Not wrapped in using: the returned enumerator keeps walking this iterator after the
        // method returns.
        IDisposableResource iterator = ((IResourceFactory)sourceNode.OwnerDocument).Open(sourceNode, 1, nodeFilter, false);
        return new NodeIterator(iterator);
    }

    public void Dispose()
    {
        // After this, Count, the indexer and GetEnumerator would dereference a null source node.
        sourceNode = null;
        nodeFilter = null;
    }
}
