/*
 * Gives a typed view over a node collection of attribute wrappers. Named and namespace-qualified
 * lookups, inserts and removals forward to the base methods and cast with as, so a node that is
 * not an AttributeWrapper comes back as null. AddItem and Register first record xmlns-prefixed
 * attributes in the owner document's namespace table and then insert them. Enumeration wraps the
 * base Items enumerator in the same way.
 */
using System.Collections;
using System.Collections.Generic;

internal class NamespaceCollection : NodeCollection, IEnumerable<AttributeWrapper> {
    internal NamespaceCollection(ElementNode2 A_0) : base(A_0) { }

    public bool Contains(string A_0) { return GetNamedItem(A_0) != null; }

    public AttributeWrapper GetByName(string A_0) { return GetNamedItem(A_0) as AttributeWrapper; }

    public AttributeWrapper AddItem(AttributeWrapper A_0) {
        RegisterNamespace(A_0);
        return SetNamedItem(A_0) as AttributeWrapper;
    }

    /// <summary>
    /// Removes and returns the item with this name through RemoveNamedItem.
    /// </summary>
    public AttributeWrapper FindByKey(string A_0) { return RemoveNamedItem(A_0) as AttributeWrapper; }

    /// <summary>
    /// Matches by reference and detaches only the first match. Returns null when the item is not
    /// present.
    /// </summary>
    public AttributeWrapper Remove(AttributeWrapper A_0) {
        for (int a = 0; a < Count; a++) {
           if (Items[a] == A_0) {
              Detach(a);
              return A_0;
           }
        }
    
        return null;
    }

    public AttributeWrapper this[int A_0] { get { return ItemAt(A_0) as AttributeWrapper; } }

    public AttributeWrapper GetByNamespace(string A_0, string A_1) { return GetNamedItemNs(A_0, A_1) as AttributeWrapper; }

    public AttributeWrapper Register(AttributeWrapper A_0) {
        RegisterNamespace(A_0);
        return SetNamedItemNs(A_0) as AttributeWrapper;
    }

    /// <summary>
    /// Removes and returns the namespace-qualified item through RemoveNamedItemNs.
    /// </summary>
    public AttributeWrapper FindByName(string A_0, string A_1) { return RemoveNamedItemNs(A_0, A_1) as AttributeWrapper; }

    /// <summary>
    /// Only attributes with the xmlns prefix are recorded, keyed by NamespaceUri with iin.
    /// </summary>
    private void RegisterNamespace(AttributeWrapper A_0) {
        if (A_0.Prefix == "xmlns") {
            A_0.OwnerDocument.afmn.AddNamespace(A_0.NamespaceUri, A_0.iin);
        }
    }

    public IEnumerator<AttributeWrapper> GetEnumerator() { return new Enumerator2(Items); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    private class Enumerator2 : IEnumerator<AttributeWrapper> {
        private readonly IEnumerator<DomNode> inner;

        /// <summary>
        /// The inner enumerator is taken from Items when the enumerator is created.
        /// </summary>
        public Enumerator2(IEnumerable<DomNode> A_0) { inner = A_0.GetEnumerator(); }

        public void Dispose() { inner.Dispose(); }

        public bool MoveNext() { return inner.MoveNext(); }

        public void Reset() { inner.Reset(); }

        /// <summary>
        /// Uses an as cast, so a node of another type yields null instead of throwing.
        /// </summary>
        AttributeWrapper IEnumerator<AttributeWrapper>.Current { get { return inner.Current as AttributeWrapper; } }

        object IEnumerator.Current { get { return ((IEnumerator<AttributeWrapper>) this).Current; } }
    }
}
