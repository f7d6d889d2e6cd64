/// <summary>
/// Presents the elements under a root node as a lazily queried sequence that caches no results.
/// Every Count, indexer or enumeration call asks the owner document, cast to QueryEngine, for a
/// fresh ComponentReader over the same root and filter, with the fixed arguments 1 and false. Each
/// constructor fixes the filter once: none, a ListFilter for tag or qualified names, or an
/// AttributeFilter that also takes attribute pairs and AttributeFilterOptions. Dispose drops the
/// root and the filter, so any later call dereferences a null root.
/// </summary>
internal class ElementSelection : DomNodeSequence, System.IDisposable {
    private DomNode element;
    /// <summary>
    /// The root-only constructor leaves this null, and it is then passed unchanged to the query.
    /// </summary>
    private spr11446 filter;

    public ElementSelection(DomNode root) {
        element = root;
        filter = null;
    }
    public ElementSelection(DomNode root, string tagName) {
        // The tag name is upper-cased before it reaches the filter, so "div" and "DIV" build the
        // same filter.
        element = root;
        filter = new ListFilter(tagName.ToUpper(), root.GetOwnerDocument().ajli().Add(LanvoDex.Actions.PdfNamedAction.b("", 16)));
    }
    public ElementSelection(DomNode root, string tagName, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options) {
        element = root;
        filter = new AttributeFilter(tagName.ToUpper(), attributes, options, root.GetOwnerDocument().ajli().Add(LanvoDex.Actions.PdfNamedAction.b("", 12)));
    }
    public ElementSelection(DomNode root, System.Collections.Generic.IEnumerable<string> tagNames) {
        element = root;
        filter = new ListFilter(tagNames, root.GetOwnerDocument().ajli().Add(LanvoDex.Actions.PdfNamedAction.b("", 11)));
    }
    public ElementSelection(DomNode root, System.Collections.Generic.IDictionary<string, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> tagAttributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options) {
        element = root;
        filter = new AttributeFilter(tagAttributes, options, root.GetOwnerDocument().ajli().Add(LanvoDex.Actions.PdfNamedAction.b("", 8)));
    }
    public ElementSelection(DomNode root, string namespaceUri, string localName) {
        element = root;
        filter = new ListFilter(namespaceUri, localName, root.GetOwnerDocument().ajli().Add(LanvoDex.Actions.PdfNamedAction.b("", 3)));
    }
    public ElementSelection(DomNode root, string namespaceUri, string localName, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> attributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options) {
        element = root;
        filter = new AttributeFilter(namespaceUri, localName, attributes, options, root.GetOwnerDocument().ajli().Add(LanvoDex.Actions.PdfNamedAction.b("", 5)));
    }
    public ElementSelection(DomNode root, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> qualifiedNames) {
        element = root;
        filter = new ListFilter(qualifiedNames, root.GetOwnerDocument().ajli().Add(LanvoDex.Actions.PdfNamedAction.b("", 7)));
    }
    public ElementSelection(DomNode root, System.Collections.Generic.IDictionary<System.Collections.Generic.KeyValuePair<string, string>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>> qualifiedAttributes, LanvoDex.General.Paper.Dom.Iterator.AttributeFilterOptions options) {
        element = root;
        filter = new AttributeFilter(qualifiedAttributes, options, root.GetOwnerDocument().ajli().Add(LanvoDex.Actions.PdfNamedAction.b("", 16)));
    }
    public override DomNode this[int index] {
        get {
            // Indexes up to and including Count() get past this check. When index == Count(), the
            // loop reads every node, reaches 0 on the end-of-sequence read and returns null. Each
            // lookup costs one full pass for Count() plus a second pass to reach the node.
            if (index < 0 || index > Count())
                return null;
            using (ComponentReader reader = ((QueryEngine)element.GetOwnerDocument()).__n6b86b273ff34fce19d6b804e(element, 1, filter, false)) {
                while (true) {
                    DomNode node = reader.__nb17ef6d19c7a5b1ee83b907c();
                    if (index == 0)
                        return node;
                    index--;
                }
            }
        }
    }
    public override int Count() {
        int count = 0;
        using (ComponentReader reader = ((QueryEngine)element.GetOwnerDocument()).__n6b86b273ff34fce19d6b804e(element, 1, filter, false)) {
            // Walks the whole result until the reader yields null, and the using block then
            // disposes the reader.
            while (reader.__nb17ef6d19c7a5b1ee83b907c() != null)
                count++;
        }
        return count;
    }
    public override System.Collections.Generic.IEnumerator<DomNode> GetEnumerator() {
        // No using block here: the reader is not disposed in this method but handed to
        // ComponentEnumerator, to be walked later.
        ComponentReader reader = ((QueryEngine)element.GetOwnerDocument()).__n6b86b273ff34fce19d6b804e(element, 1, filter, false);
        return new ComponentEnumerator(reader);
    }
    public void Dispose() {
        // Only clears the two references and does not touch any reader already handed out by
        // GetEnumerator.
        element = null;
        filter = null;
    }
}
