/*
 * Provides a live node list and a comment node for the DOM. NodeSequence stores a root and an
 * optional filter. Every read of its indexer, Count or enumerator asks the owner document for a
 * fresh node iterator over the root, so results reflect the tree at the time of the call and
 * nothing is cached. The constructors differ only in the filter they build from element names,
 * attribute names and key-value pairs, and the root-only constructor leaves the filter null.
 * CommentNode is a MutableText that reports the Comment node type.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Iterator;

internal class NodeSequence : NodeList, IDisposable
{
    private DomNode2 _root;
    /// <summary>
    /// Filter handed to each node iterator; it is null when only a root was given.
    /// </summary>
    private IFinder _finder;

    public NodeSequence(DomNode2 root)
    {
        _root = root;
        _finder = null;
    }

    public NodeSequence(DomNode2 root, string elementName)
    {
        _root = root;
        // The element name is upper-cased here and in the filtered single-name constructor. The
        // constructors that take an element name and an attribute name pass the name unchanged.
        _finder = new AttributeFilter(elementName.ToUpper(), root.GetOwnerDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.GetString("", 10)));
    }

    public NodeSequence(DomNode2 root, string elementName, IEnumerable<KeyValuePair<string, string>> keyValues, AttributeFilterOptions options)
    {
        _root = root;
        _finder = new FilteredAttributeIterator(elementName.ToUpper(), keyValues, options, root.GetOwnerDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.GetString("", 9)));
    }

    public NodeSequence(DomNode2 root, IEnumerable<string> elementNames)
    {
        _root = root;
        _finder = new AttributeFilter(elementNames, root.GetOwnerDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.GetString("", 8)));
    }

    public NodeSequence(DomNode2 root, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> names, AttributeFilterOptions options)
    {
        _root = root;
        _finder = new FilteredAttributeIterator(names, options, root.GetOwnerDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.GetString("", 3)));
    }

    public NodeSequence(DomNode2 root, string elementName, string attributeName)
    {
        _root = root;
        _finder = new AttributeFilter(elementName, attributeName, root.GetOwnerDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.GetString("", 19)));
    }

    public NodeSequence(DomNode2 root, string elementName, string attributeName, IEnumerable<KeyValuePair<string, string>> values, AttributeFilterOptions options)
    {
        _root = root;
        _finder = new FilteredAttributeIterator(elementName, attributeName, values, options, root.GetOwnerDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.GetString("", 8)));
    }

    public NodeSequence(DomNode2 root, IEnumerable<KeyValuePair<string, string>> attributeNames)
    {
        _root = root;
        _finder = new AttributeFilter(attributeNames, root.GetOwnerDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.GetString("", 14)));
    }

    public NodeSequence(DomNode2 root, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributeNames, AttributeFilterOptions options)
    {
        _root = root;
        _finder = new FilteredAttributeIterator(attributeNames, options, root.GetOwnerDocument().GetNameTable().Add(LanvoDex.Actions.PdfNamedAction.GetString("", 19)));
    }

    public override DomNode2 this[int index]
    {
        get
        {
            // A negative index yields null rather than throwing. This check also walks the whole
            // sequence once through Count before the walk below starts.
            if (index < 0 || index > Count)
                return null;

            NodeEnumerator2 nodes = ((INodeFactory)_root.GetOwnerDocument()).CreateNodeIterator(_root, 1, _finder, false);
            try
            {
                // Steps through the iterator, counting index down to zero. For index 2, the third
                // node returned is the result.
                while (true)
                {
                    DomNode2 node = nodes.NextNode();
                    if (index == 0)
                        return node;
                    index--;
                }
            }
            finally
            {
                // The iterator is disposed on every exit, including the early return from inside
                // the loop.
                if (nodes != null)
                    nodes.Dispose();
            }
        }
    }

    public override int Count
    {
        get
        {
            int count = 0;
            // Count does a full traversal each time it is read, so its cost grows with the size of
            // the subtree.
            NodeEnumerator2 nodes = ((INodeFactory)_root.GetOwnerDocument()).CreateNodeIterator(_root, 1, _finder, false);
            try
            {
                while (nodes.NextNode() != null)
                    count++;
            }
            finally
            {
                if (nodes != null)
                    nodes.Dispose();
            }

            return count;
        }
    }

    public override IEnumerator<DomNode2> GetEnumerator4()
    {
        NodeEnumerator2 nodes = ((INodeFactory)_root.GetOwnerDocument()).CreateNodeIterator(_root, 1, _finder, false);

        // Unlike in the indexer and Count, the iterator is not disposed here; it is handed to the
        // NodeEnumerator wrapper instead.
        return new NodeEnumerator(nodes);
    }

    public void Dispose()
    {
        // Only clears the root and filter references; nothing else is released.
        _root = null;
        _finder = null;
    }
}

internal class CommentNode : MutableText
{
    internal CommentNode(string text, DomDocument owner) : base(text, owner) { }

    public override string TargetName
    {
        // The node name comes from the owner document rather than being fixed in this class.
        get { return GetOwnerDocument().CommentNodeName; }
    }

    public override NodeType GetNodeType { get { return NodeType.Comment; } }

    public override DomNode2 CloneNode(bool deep)
    {
        // The deep flag is not consulted. The copy is a new comment, created by the owner
        // document, with the same text.
        return GetOwnerDocument().CreateCommentNode(Text);
    }
}
