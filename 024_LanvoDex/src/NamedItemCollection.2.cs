/*
 * Exposes a DOM node collection as attribute items. Lookups delegate to the base collection and
 * cast with as, so a node that is not an AttributeItem comes back as null. Attach and ContainsItem
 * first register a namespace mapping when the item's namespace URI equals the string returned by
 * PdfNamedAction.b. Enumeration wraps the base node enumerator in the same way.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

[DefaultMember("Item")]
internal partial class NamedItemCollection : DomNodeCollection {
  internal NamedItemCollection(ElementNode owner)
      : base(owner) {
  }

  public bool ContainsName(string name) {
    return this.FindNamed(name) != null;
  }

  public AttributeItem FindByName(string name) {
    return this.FindNamed(name) as AttributeItem;
  }

  /// <summary>
  /// Registration happens before attaching, so the namespace manager is updated even if the item is
  /// then returned as null.
  /// </summary>
  public AttributeItem Attach(AttributeItem item) {
    this.RegisterNamespace(item);
    return this.AttachNode((DomNode) item) as AttributeItem;
  }

  public AttributeItem GetItemByName(string name) {
    return this.GetNamed(name) as AttributeItem;
  }

  /// <summary>
  /// Matching is by reference, and only the first match is removed. The method returns null when
  /// the item is not present.
  /// </summary>
  public AttributeItem Remove(AttributeItem item) {
    for (int index = 0; index < this.GetCount(); index++)
    {
      if ((object) this.GetNodes()[index] == (object) item)
      {
        this.RemoveAt(index);
        return item;
      }
    }
    return (AttributeItem) null;
  }

  public AttributeItem ItemAt(int index) {
    return this.GetNodeAt(index) as AttributeItem;
  }

  public AttributeItem FindByKey(string localName, string namespaceUri) {
    return this.LookupNode(localName, namespaceUri) as AttributeItem;
  }

  /// <summary>
  /// Despite its name, this returns the matching node rather than a bool, and it registers the
  /// namespace as a side effect.
  /// </summary>
  public AttributeItem ContainsItem(AttributeItem item) {
    this.RegisterNamespace(item);
    return this.LookupNode((DomNode) item) as AttributeItem;
  }

  public AttributeItem GetByKey(string localName, string namespaceUri) {
    return this.FindNamed(localName, namespaceUri) as AttributeItem;
  }

  public IEnumerator<AttributeItem> GetEnumerator() {
    return (IEnumerator<AttributeItem>) new NamedItemCollection.ItemEnumerator((IEnumerable<DomNode>) this.GetNodes());
  }

  IEnumerator IEnumerable.GetEnumerator() {
    return (IEnumerator) this.GetEnumerator();
  }

  private void RegisterNamespace(AttributeItem item) {
    // When the namespace URI matches, the item's local name and value are added to the owner
    // document's namespace manager.
    if (item.GetNamespaceUri().Equals(LanvoDex.Actions.PdfNamedAction.b("", 13)))
      item.GetOwnerDocument().GetNamespaceManager().AddNamespace(item.GetLocalName(), item.GetValue());
  }

  private partial class ItemEnumerator : IEnumerator<AttributeItem> {
    public ItemEnumerator(IEnumerable<DomNode> nodes) {
      this.inner = nodes.GetEnumerator();
    }

    public void Dispose() {
      this.inner.Dispose();
    }

    public bool MoveNext() {
      return this.inner.MoveNext();
    }

    public void Reset() {
      this.inner.Reset();
    }

    AttributeItem IEnumerator<AttributeItem>.Current {
      get {
        return this.inner.Current as AttributeItem;
      }
    }

    object IEnumerator.Current {
      get {
        // The non-generic Current goes through the generic one, so both apply the same cast.
        return (object) ((IEnumerator<AttributeItem>) this).Current;
      }
    }
  }
}
