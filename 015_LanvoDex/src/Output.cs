/// <summary>
/// Collects CssFunction items in a list in insertion order. It offers count, emptiness, index
/// access and enumeration over that list, and joins the items into text.
/// </summary>
internal class Output : System.Collections.Generic.IEnumerable<CssFunction> {
    internal void Add(CssFunction function) {
        items.Add(function);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int Count() {
        return items.Count;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEmpty() {
        return items.Count == 0;
    }
    public CssFunction this[int index] {
        get {
            // The index goes straight to the list, so an index out of range throws the list's own
            // exception.
            return items[index];
        }
    }
    public System.Collections.Generic.IEnumerator<CssFunction> GetEnumerator() {
        // The list's enumerator is boxed into the generic interface, and the items come out in
        // insertion order.
        return (System.Collections.Generic.IEnumerator<CssFunction>)items.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
    public override string ToString() {
        if (items.Count == 0) {
            // An empty list returns fixed text without building anything.
            return LanvoDex.Actions.PdfNamedAction.b("", 9);
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < items.Count; i++) {
            builder.Append(items[i]);
            // The separator goes only between items, so three items get two separators and one
            // item gets none.
            if (items.Count - 1 != i) {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
        }
        return builder.ToString();
    }
    private System.Collections.Generic.List<CssFunction> items = new System.Collections.Generic.List<CssFunction>();
}
