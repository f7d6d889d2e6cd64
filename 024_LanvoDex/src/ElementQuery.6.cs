/*
 * Holds an owner node and a filter, and builds a node list from them that is never stored, so each
 * read runs a fresh query. Count, the indexer and GetEnumerator each cast the owner's document to
 * QueryEngine and call Select with the owner, 1, the filter and false, then read the resulting
 * NodeCursor until Next returns null. The constructors differ only in which filter they build from
 * their name, namespace and attribute arguments. Each of those filters also receives the value
 * that the document's name table returns when a string is added to it. Dispose clears both fields.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class ElementQuery : NodeListBase, IDisposable
{
    /// <summary>
    /// Leaves filter null, so every Select call below receives null as its filter.
    /// </summary>
    public ElementQuery(DomNode node)
    {
        this.owner = node;
        this.filter = null;
    }

    public ElementQuery(DomNode node, string name)
    {
        const int key = 6;
        this.owner = node;
        // The name is upper-cased before NameFilter stores it; the localName and namespaceUri
        // overloads pass their names through unchanged.
        this.filter = new NameFilter(name.ToUpper(), node.GetDocument().GetNameTable().Add(PdfNamedAction.DecryptString("", key)));
    }

    public ElementQuery(DomNode node, string name, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
    {
        const int key = 5;
        this.owner = node;
        this.filter = new AttributeNameFilter(name.ToUpper(), attributes, options, node.GetDocument().GetNameTable().Add(PdfNamedAction.DecryptString("", key)));
    }

    public ElementQuery(DomNode node, IEnumerable<string> names)
    {
        const int key = 6;
        this.owner = node;
        this.filter = new NameFilter(names, node.GetDocument().GetNameTable().Add(PdfNamedAction.DecryptString("", key)));
    }

    public ElementQuery(DomNode node, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attributesByName, AttributeFilterOptions options)
    {
        const int key = 14;
        this.owner = node;
        this.filter = new AttributeNameFilter(attributesByName, options, node.GetDocument().GetNameTable().Add(PdfNamedAction.DecryptString("", key)));
    }

    /// <summary>
    /// Unlike the single-name overloads, localName is not upper-cased, so its case reaches the
    /// filter as given.
    /// </summary>
    public ElementQuery(DomNode node, string localName, string namespaceUri)
    {
        const int key = 4;
        this.owner = node;
        this.filter = new NameFilter(localName, namespaceUri, node.GetDocument().GetNameTable().Add(PdfNamedAction.DecryptString("", key)));
    }

    public ElementQuery(DomNode node, string localName, string namespaceUri, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
    {
        const int key = 13;
        this.owner = node;
        this.filter = new AttributeNameFilter(localName, namespaceUri, attributes, options, node.GetDocument().GetNameTable().Add(PdfNamedAction.DecryptString("", key)));
    }

    public ElementQuery(DomNode node, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
    {
        const int key = 16;
        this.owner = node;
        this.filter = new NameFilter(qualifiedNames, node.GetDocument().GetNameTable().Add(PdfNamedAction.DecryptString("", key)));
    }

    public ElementQuery(DomNode node, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributesByQualifiedName, AttributeFilterOptions options)
    {
        const int key = 14;
        this.owner = node;
        this.filter = new AttributeNameFilter(attributesByQualifiedName, options, node.GetDocument().GetNameTable().Add(PdfNamedAction.DecryptString("", key)));
    }

    public override DomNode this[int index]
    {
        get
        {
            NodeCursor cursor;
            DomNode current;
            DomNode result;

            // Reading Count runs a complete traversal of its own before the walk below starts, so
            // one indexed read costs two passes over the matches; a negative index returns null
            // without querying.
            if (index >= 0 && index <= Count)
            {
                cursor = ((QueryEngine) owner.GetDocument()).Select(owner, 1, filter, false);
                try
                {
                    // Each Next call advances one match while index counts down; for index 2 the
                    // loop skips two nodes (2 to 1 to 0) and returns the third.
                    while (true)
                    {
                        current = cursor.Next();
                        if (index == 0)
                        {
                            result = current;
                            break;
                        }

                        --index;
                    }
                }
                finally
                {
                    // Runs whether the loop ends by break or by an exception, so the cursor is
                    // released on every path out of the getter.
                    if (cursor != null)
                    {
                        cursor.Dispose();
                    }
                }

                return result;
            }

            return null;
        }
    }

    public override int Count
    {
        get
        {
            int count = 0;
            NodeCursor cursor = ((QueryEngine) owner.GetDocument()).Select(owner, 1, filter, false);
            try
            {
                // Next returning null ends the sequence; a count of 0 means the query produced no
                // nodes at all.
                while (cursor.Next() != null)
                {
                    ++count;
                }
            }
            finally
            {
                if (cursor != null)
                {
                    cursor.Dispose();
                }
            }

            return count;
        }
    }

    public override IEnumerator<DomNode> GetEnumerator()
    {
        // This cursor is not disposed here; the NodeEnumerator receives the only reference to it.
        NodeCursor cursor = ((QueryEngine) owner.GetDocument()).Select(owner, 1, filter, false);
        var enumerator = new NodeEnumerator(cursor);
        return enumerator;
    }

    public void Dispose()
    {
        // Only the references are dropped; because the other members dereference owner, they must
        // not be called after Dispose.
        owner = null;
        filter = null;
    }
}
