/*
 * Presents the nodes under a context node that match a rule as a list that is worked out afresh on
 * every access. Each constructor stores the context node and builds a rule: none, a NameRule or a
 * FilteredNodeQuery, each given a name added to the owner document's NameTable. Length, the
 * indexer and GetEnumerator each open a new node reader over that node and rule, so results follow
 * the document as it is at the time of the call.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class NodeSelection : INodeList, IDisposable
{
    /// <summary>
    /// Every node reader starts from this node; Dispose sets it to null.
    /// </summary>
    private DomNode contextNode;

    /// <summary>
    /// Rule passed to every node reader; the context-only constructor leaves it null.
    /// </summary>
    private MatchRule selection;

    public NodeSelection(DomNode nodeSettings)
        : base()
    {
        contextNode = nodeSettings;
        selection = null;
    }

    /// <summary>
    /// The single name is upper-cased before it goes into the rule, as in the attribute-filter
    /// constructor below. The constructors that also take an attribute value pass qName unchanged.
    /// </summary>
    public NodeSelection(DomNode nodeSettings, string qName)
        : base()
    {
        contextNode = nodeSettings;
        selection = new NameRule(qName.ToUpper(), nodeSettings.OwnerDocument.NameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 9)));
    }

    public NodeSelection(DomNode nodeSettings, string qName, IEnumerable<KeyValuePair<string, string>> attributeFilter, AttributeFilterOptions options)
        : base()
    {
        contextNode = nodeSettings;
        selection = new FilteredNodeQuery(qName.ToUpper(), attributeFilter, options, nodeSettings.OwnerDocument.NameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 15)));
    }

    public NodeSelection(DomNode nodeSettings, IEnumerable<string> qNames)
    {
        contextNode = nodeSettings;
        selection = new NameRule(qNames, nodeSettings.OwnerDocument.NameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 7)));
    }

    public NodeSelection(DomNode nodeSettings, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> nameValueFilters, AttributeFilterOptions options)
    {
        contextNode = nodeSettings;
        selection = new FilteredNodeQuery(nameValueFilters, options, nodeSettings.OwnerDocument.NameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 12)));
    }

    public NodeSelection(DomNode nodeSettings, string qName, string attributeValue)
    {
        contextNode = nodeSettings;
        selection = new NameRule(qName, attributeValue, nodeSettings.OwnerDocument.NameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 8)));
    }

    public NodeSelection(DomNode nodeSettings, string qName, string attributeValue, IEnumerable<KeyValuePair<string, string>> attributeFilter, AttributeFilterOptions options)
        : base()
    {
        contextNode = nodeSettings;
        selection = new FilteredNodeQuery(qName, attributeValue, attributeFilter, options, nodeSettings.OwnerDocument.NameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 5)));
    }

    public NodeSelection(DomNode nodeSettings, IEnumerable<KeyValuePair<string, string>> criteria)
    {
        contextNode = nodeSettings;
        selection = new NameRule(criteria, nodeSettings.OwnerDocument.NameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 15)));
    }

    public NodeSelection(DomNode nodeSettings, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> criteria, AttributeFilterOptions options)
    {
        contextNode = nodeSettings;
        selection = new FilteredNodeQuery(criteria, options, nodeSettings.OwnerDocument.NameTable.Add(LanvoDex.Actions.PdfNamedAction.b("", 11)));
    }

    public override DomNode this[int index]
    {
        get
        {
            IDocumentSource nodeReader = null;
            DomNode node = null;
            // Indices from 0 up to Length() inclusive pass this check, which already costs one
            // full traversal before the walk below. An index equal to Length() reads past the last
            // node and returns null.
            if (index < 0 || index > Length())
            {
                return null;
            }
            nodeReader = contextNode.OwnerDocument.CreateNodeReader(contextNode, 1, selection, false);
            try
            {
                // Each loaded node decrements index until it reaches 0, so indexing is zero-based.
                // For index 2, the first and second nodes are skipped and the third is returned.
                while ((node = nodeReader.Load()) != null && index-- != 0) { }
            }
            finally
            {
                // The reader is disposed even when loading throws.
                nodeReader.Dispose();
            }
            return node;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int Length()
    {
        int length = 0;
        IDocumentSource nodeReader = contextNode.OwnerDocument.CreateNodeReader(contextNode, 1, selection, false);
        try
        {
            // Counts by loading every match, so each call walks the whole selection.
            for (DomNode node; (node = nodeReader.Load()) != null;)
            {
                length++;
            }
        }
        finally
        {
            nodeReader.Dispose();
        }
        return length;
    }

    public override IEnumerator<DomNode> GetEnumerator()
    {
        // The new reader goes to NodeEnumerator and is not disposed here.
        IDocumentSource nodeReader = contextNode.OwnerDocument.CreateNodeReader(contextNode, 1, selection, false);
        return new NodeEnumerator(nodeReader);
    }

    /// <summary>
    /// Only drops the two references. No reader is kept between calls, so there is none to release.
    /// </summary>
    public void Dispose()
    {
        contextNode = null;
        selection = null;
    }
}
