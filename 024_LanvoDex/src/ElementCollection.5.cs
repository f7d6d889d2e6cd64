/*
 * Exposes the nodes matched by a query under a root node as a collection that can be indexed,
 * counted and enumerated. Each constructor stores the root, builds one CSS selector query or
 * attribute-filtered query, and adds an entry to the provider's name table. Count, the indexer and
 * GetEnumerator each ask the root's provider for a fresh cursor over that query. Results are
 * therefore never cached and reflect the tree at the moment of each call. Dispose clears both
 * fields, so any later access throws a NullReferenceException on the root.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom.Iterator;

internal partial class ElementCollection : NodeCollectionBase, IDisposable {
    /// <summary>
    /// Lookup walks a new cursor from the start and returns the node reached after index steps, so
    /// index 2 returns the third node yielded. The Count check before it runs a second full
    /// traversal.
    /// </summary>
    public override Node this[int index] { get {
        if (index < 0) return null;
        if (index > this.Count)
            return null;
        using (NodeCursor cursor = ((DomProvider)this.document.GetProvider()).CreateCursor(this.document, 1, this.query, false)) {
            while (true) {
                Node node = cursor.Next();
                if (index == 0) {
                    return node;
                }
                index--;
            }
        }
    } }

    /// <summary>
    /// Counts by running the query to the end and stops at the first null from Next, so the cost
    /// grows with the number of matches.
    /// </summary>
    public override int Count { get {
        int count = 0;
        using (NodeCursor cursor = ((DomProvider)this.document.GetProvider()).CreateCursor(this.document, 1, this.query, false)) {
            while (cursor.Next() != null) {
                count++;
            }
        }
        return count;
    } }

    public override IEnumerator<Node> GetEnumerator() {
        // The cursor is not wrapped in using here. It is handed to NodeEnumerator and stays open
        // for as long as the enumeration holds it.
        NodeCursor cursor = ((DomProvider)this.document.GetProvider()).CreateCursor(this.document, 1, this.query, false);
        return new NodeEnumerator(cursor);
    }

    public ElementCollection(Node node) {
        this.document = node;
        // With no query stored, the cursor is created with a null query, and the provider decides
        // what that yields.
        this.query = null;
    }

    public ElementCollection(Node node, string selector) {
        this.document = node;
        // The selector is upper-cased before the query is built from it.
        this.query = new CssSelectorQuery(selector.ToUpper(), node.GetProvider().GetNameTable().Add(PdfNamedAction.b("", 7)));
    }

    public ElementCollection(Node node, string name, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options) {
        this.document = node;
        this.query = new FilteredQuery(name.ToUpper(), attributes, options, node.GetProvider().GetNameTable().Add(PdfNamedAction.b("", 4)));
    }

    public ElementCollection(Node node, IEnumerable<string> names) {
        this.document = node;
        this.query = new CssSelectorQuery(names, node.GetProvider().GetNameTable().Add(PdfNamedAction.b("", 2)));
    }

    public ElementCollection(Node node, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options) {
        this.document = node;
        this.query = new FilteredQuery(filters, options, node.GetProvider().GetNameTable().Add(PdfNamedAction.b("", 3)));
    }

    public ElementCollection(Node node, string localName, string namespaceUri) {
        this.document = node;
        this.query = new CssSelectorQuery(localName, namespaceUri, node.GetProvider().GetNameTable().Add(PdfNamedAction.b("", 3)));
    }

    public ElementCollection(Node node, string localName, string namespaceUri, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options) {
        this.document = node;
        this.query = new FilteredQuery(localName, namespaceUri, attributes, options, node.GetProvider().GetNameTable().Add(PdfNamedAction.b("", 15)));
    }

    public ElementCollection(Node node, IEnumerable<KeyValuePair<string, string>> qualifiedNames) {
        this.document = node;
        this.query = new CssSelectorQuery(qualifiedNames, node.GetProvider().GetNameTable().Add(PdfNamedAction.b("", 1)));
    }

    public ElementCollection(Node node, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> filters, AttributeFilterOptions options) {
        this.document = node;
        this.query = new FilteredQuery(filters, options, node.GetProvider().GetNameTable().Add(PdfNamedAction.b("", 10)));
    }

    public void Dispose() { this.document = null; this.query = null; }
}
