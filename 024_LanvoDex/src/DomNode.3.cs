/*
 * Implements a DOM-style node tree that keeps each node's children in a circular singly linked
 * list. The parent stores its tail child through FirstChildImpl, each child's nextSibling points
 * to the child after it, and the tail's nextSibling wraps back to the head. The navigation methods
 * read this ring, and the insert, append, replace, remove and move methods relink it and update
 * each child's parent. Owner-document lookups climb the parent links up to a Document node, and
 * namespace, feature and document-URI queries are handed to that document. Each node also holds a
 * lazily created list of keyed user data and a locked list of event listeners that callers filter
 * by event type and phase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Events;

internal abstract class DomNode : DispatchEvent
{
  /// <summary>
  /// Holds the node's container, or the owner document for a node built with the document
  /// constructor and not yet inserted; RemoveChild sets it to null.
  /// </summary>
  private DomNode parent;
  /// <summary>
  /// Link to the following child in the parent's ring; for the tail child it points to the head,
  /// and a lone child points to itself.
  /// </summary>
  private DomNode nextSibling;
  private readonly object userDataLock = new object();
  private List<DomNode.AttributeEntry> userData;
  private readonly object listenerLock = new object();
  /// <summary>
  /// Event listener registrations; every read and write of this collection takes listenerLock.
  /// </summary>
  private readonly Collection<ListenerEntry> listeners;

  [SpecialName]
  public abstract string NodeName();

  [SpecialName]
  public abstract NodeType NodeType();

  public abstract DomNode CloneNode(bool deep);

  internal DomNode()
  {
    this.listeners = new Collection<ListenerEntry>();
  }

  /// <summary>
  /// Setting parent to the owner document lets OwnerDocument() resolve before the node is inserted
  /// anywhere; a null document throws ArgumentException.
  /// </summary>
  internal DomNode(XmlDocument2 ownerDocument)
  {
    if (ownerDocument == null)
      throw new ArgumentException();
    this.listeners = new Collection<ListenerEntry>();
    this.parent = ownerDocument;
  }

  [SpecialName]
  public virtual string NodeValue()
  {
    return null;
  }

  [SpecialName]
  public virtual void NodeValue(string value)
  {
  }

  [SpecialName]
  public DomNode ParentNode()
  {
    return this.parent;
  }

  [SpecialName]
  public NodeList ChildNodes()
  {
    return new ChildNodeList(this);
  }

  [SpecialName]
  public DomNode NextSibling()
  {
    // Returns this node's first child, not a sibling: the stored tail's nextSibling is the head of
    // the ring, and a childless node gives null.
    return this.FirstChildImpl()?.nextSibling;
  }

  [SpecialName]
  public DomNode FirstChild()
  {
    // Returns the stored tail of the child ring, which is the last child in document order.
    return this.FirstChildImpl();
  }

  /// <summary>
  /// Returns the sibling before this node. It walks the parent's children from the head until it
  /// finds the one whose following node is this node; for the head the walk runs off the end and
  /// yields null.
  /// </summary>
  [SpecialName]
  public DomNode LastChild()
  {
    DomNode parentNode = this.ParentNode();
    if (parentNode == null)
      return null;
    DomNode current = parentNode.NextSibling();
    while (current != null)
    {
      DomNode following = current.PreviousSibling();
      if (following == this)
        return current;
      current = following;
    }
    return current;
  }

  [SpecialName]
  public DomNode PreviousSibling()
  {
    DomNode parentNode = this.ParentNode();
    if (parentNode == null)
      return null;
    // The tail's link wraps around to the parent's head, so that case is reported as null;
    // otherwise the following sibling is returned.
    if (this.nextSibling == parentNode.NextSibling())
      return null;
    return this.nextSibling;
  }

  [SpecialName]
  public virtual DocTypeNode DocType()
  {
    return null;
  }

  [SpecialName]
  public XmlDocument2 OwnerDocument()
  {
    // Recurses up the parent chain until it reaches a Document node, so the chain must end in one;
    // a Document returns itself.
    if (this.NodeType() != LanvoDex.General.Paper.Dom.NodeType.Document)
      return this.ParentNode().OwnerDocument();
    return (XmlDocument2) (object) this;
  }

  public DomNode InsertBefore(DomNode newChild, DomNode refChild)
  {
    // IsAncestorOf rejects a newChild that sits above this node, which would close a cycle in the
    // tree.
    if (this == newChild)
      throw new ArgumentException();
    if (this.IsAncestorOf(newChild))
      throw new ArgumentException();
    if (refChild == null)
      return this.AppendChild(newChild);
    if (refChild.ParentNode() != this)
      throw new ArgumentException();
    if (newChild == refChild)
      return newChild;
    XmlDocument2 newOwner = newChild.OwnerDocument();
    XmlDocument2 owner = this.OwnerDocument();
    if (newOwner != null && newOwner != owner)
      throw new ArgumentException();
    if (newChild.ParentNode() != null)
      newChild.ParentNode().RemoveChild(newChild);
    // For any reference node other than the head, newChild is spliced between refChild's
    // predecessor and refChild.
    if (refChild != this.NextSibling())
    {
      DomNode previous = refChild.LastChild();
      newChild.nextSibling = refChild;
      previous.nextSibling = newChild;
      newChild.SetParentImpl(this);
      return newChild;
    }
    // When refChild is the head, the tail's link is redirected to newChild, which makes newChild
    // the new head while the stored tail stays the same.
    newChild.nextSibling = refChild;
    this.FirstChildImpl().nextSibling = newChild;
    newChild.SetParentImpl(this);
    return newChild;
  }

  /// <summary>
  /// Despite the name, refChild is not unlinked: in both branches newChild is placed directly after
  /// refChild, and becomes the new tail when refChild was the tail.
  /// </summary>
  public virtual DomNode ReplaceChild(DomNode newChild, DomNode refChild)
  {
    if (this == newChild)
      throw new ArgumentException();
    if (this.IsAncestorOf(newChild))
      throw new ArgumentException();
    if (refChild == null)
      return this.AppendChild(newChild);
    if (refChild.ParentNode() != this)
      throw new ArgumentException();
    if (newChild == refChild)
      return newChild;
    XmlDocument2 newOwner = newChild.OwnerDocument();
    XmlDocument2 owner = this.OwnerDocument();
    if (newOwner != null && newOwner != owner)
      throw new ArgumentException();
    if (newChild.ParentNode() != null)
      newChild.ParentNode().RemoveChild(newChild);
    if (refChild != this.FirstChildImpl())
    {
      DomNode following = refChild.nextSibling;
      refChild.nextSibling = newChild;
      newChild.nextSibling = following;
      newChild.SetParentImpl(this);
      return newChild;
    }
    // refChild is the tail here, so newChild goes between it and the head and is then stored as
    // the new tail.
    DomNode first = this.NextSibling();
    refChild.nextSibling = newChild;
    newChild.nextSibling = first;
    this.SetFirstChildImpl(newChild);
    newChild.SetParentImpl(this);
    return newChild;
  }

  public DomNode MoveChild(DomNode newChild, DomNode oldChild)
  {
    // Captures the node that follows oldChild before removal; InsertBefore with that node, or with
    // null to append when oldChild was last, puts newChild at oldChild's former position.
    DomNode following = oldChild.PreviousSibling();
    this.RemoveChild(oldChild);
    this.InsertBefore(newChild, following);
    return oldChild;
  }

  public DomNode RemoveChild(DomNode oldChild)
  {
    if (oldChild.ParentNode() != this)
      throw new ArgumentException();
    // Three cases keep the ring intact: removing the head (and clearing the tail when it was the
    // only child), removing the tail (its predecessor becomes the tail), and removing a middle
    // node (its predecessor skips over it).
    if (oldChild == this.NextSibling())
    {
      if (oldChild == this.FirstChildImpl())
        this.SetFirstChildImpl(null);
      else
        this.FirstChildImpl().nextSibling = oldChild.nextSibling;
    }
    else if (oldChild == this.FirstChildImpl())
    {
      DomNode previous = oldChild.LastChild();
      previous.nextSibling = oldChild.nextSibling;
      this.SetFirstChildImpl(previous);
    }
    else
    {
      DomNode previous = oldChild.LastChild();
      if (previous != null)
        previous.nextSibling = oldChild.nextSibling;
    }
    // Clearing the removed node's link and parent detaches it fully, so its parent is null rather
    // than the owner document.
    oldChild.nextSibling = null;
    oldChild.SetParentImpl(null);
    return oldChild;
  }

  public DomNode AppendChild(DomNode newChild)
  {
    if (this == newChild)
      throw new ArgumentException();
    if (this.IsAncestorOf(newChild))
      throw new ArgumentException();
    if (newChild.ParentNode() != null)
      newChild.ParentNode().RemoveChild(newChild);
    // Only a newChild that is itself a document is checked against this node's owner; other nodes
    // are not compared by owner here.
    XmlDocument2 newDocument = (object) newChild as XmlDocument2;
    XmlDocument2 owner = this.OwnerDocument();
    if (newDocument != null && newDocument != owner)
      throw new ArgumentException();
    DomNode last = this.FirstChildImpl();
    DomNode node = newChild;
    // For an empty ring the new node links to itself so that it is both head and tail.
    if (last == null)
    {
      node.nextSibling = node;
      this.SetFirstChildImpl(node);
      node.SetParentImpl(this);
      return newChild;
    }
    // Appends after the current tail. Example: with children A and B, the tail is B and B points
    // to A; appending C sets C to A and B to C, then stores C as tail, giving A, B, C.
    node.nextSibling = last.nextSibling;
    last.nextSibling = node;
    this.SetFirstChildImpl(node);
    node.SetParentImpl(this);
    return newChild;
  }

  public bool HasChildNodes()
  {
    return this.FirstChildImpl() != null;
  }

  public bool IsSupported(string feature, string version)
  {
    return this.OwnerDocument().IsSupported(feature, version);
  }

  [SpecialName]
  public virtual string NamespaceUri()
  {
    return null;
  }

  [SpecialName]
  public virtual string Prefix()
  {
    return null;
  }

  [SpecialName]
  public virtual void Prefix(string value)
  {
  }

  [SpecialName]
  public virtual string LocalName()
  {
    return null;
  }

  public bool HasDocTypeMode()
  {
    // True only when a doctype exists and its Mode() is nonzero.
    if (this.DocType() != null)
      return this.DocType().Mode() != 0;
    return false;
  }

  [SpecialName]
  public virtual string DocumentUri()
  {
    return this.OwnerDocument().DocumentUri();
  }

  [SpecialName]
  public virtual string TextContent()
  {
    // Comment and processing-instruction nodes return their value, while Document, DocumentType
    // and Notation nodes return null.
    if (this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Comment || this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.ProcessingInstruction)
      return this.NodeValue();
    if (this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Document || this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.DocumentType || this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Notation)
      return null;
    // Otherwise it walks the children from head to end and concatenates the recursive text of each
    // CDATA, Text and Element child; a node with no children returns an empty string.
    DomNode child = this.NextSibling();
    if (child == null)
      return string.Empty;
    StringBuilder builder = new StringBuilder();
    for (; child != null; child = child.PreviousSibling())
    {
      if (child.NodeType() == LanvoDex.General.Paper.Dom.NodeType.CDATA || child.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Text || child.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
        builder.Append(child.TextContent());
    }
    return builder.ToString();
  }

  [SpecialName]
  public virtual void TextContent(string value)
  {
    DomNode child = this.NextSibling();
    // A single Text child is updated in place; any other content is cleared and replaced with one
    // new text node from the owner document.
    if (child != null && child.PreviousSibling() == null && child.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Text)
    {
      child.TextContent(value);
      return;
    }
    this.ClearChildren();
    this.AppendChild(this.OwnerDocument().CreateTextNode(value));
  }

  public virtual bool IsSameNode(DomNode other)
  {
    return System.Object.ReferenceEquals((object) this, (object) other);
  }

  public string LookupPrefix2(string namespaceUri)
  {
    // Namespace queries are answered by the owner document's namespace manager, so the result does
    // not depend on where this node sits in the tree.
    return this.OwnerDocument().NamespaceManager().LookupPrefix(namespaceUri);
  }

  public bool IsDefaultNamespace(string namespaceUri)
  {
    return this.OwnerDocument().NamespaceManager().DefaultNamespace == namespaceUri;
  }

  public string LookupNamespaceUri(string prefix)
  {
    return this.OwnerDocument().NamespaceManager().LookupNamespace(prefix);
  }

  public bool IsEqualNode(DomNode other)
  {
    // Equality here is reference identity through IsSameNode, so two separate nodes with the same
    // content are not equal unless IsSameNode is overridden.
    return this.IsSameNode(other);
  }

  public object GetFeature(string feature, string version)
  {
    return this.OwnerDocument().GetFeature(feature, version);
  }

  public object SetUserData(string key, object data, UserDataHandler handler)
  {
    // Each key keeps one entry. A new key is added and yields null, and an existing key's entry is
    // replaced with the previous value returned.
    int index = this.IndexOfUserData(key);
    if (index == -1)
    {
      this.AttributeList().Add(new DomNode.AttributeEntry(key, data, handler));
      return null;
    }
    DomNode.AttributeEntry entry = this.AttributeList()[index];
    this.AttributeList()[index] = new DomNode.AttributeEntry(key, data, handler);
    return entry.Value();
  }

  public object GetUserData(string key)
  {
    int index = this.IndexOfUserData(key);
    if (index != -1)
      return this.AttributeList()[index].Value();
    return null;
  }

  /// <summary>
  /// The base node has no child storage, so this returns null and the setter discards its argument;
  /// container subclasses override the pair to hold the tail of the child ring.
  /// </summary>
  [SpecialName]
  internal virtual DomNode FirstChildImpl()
  {
    return null;
  }

  [SpecialName]
  internal virtual void SetFirstChildImpl(DomNode node)
  {
  }

  internal bool IsAncestorOf(DomNode node)
  {
    // Walks this node's own ancestors, so it answers whether node is above this node, not below
    // it.
    for (DomNode current = this.ParentNode(); current != null; current = current.ParentNode())
    {
      if (current == node)
        return true;
    }
    return false;
  }

  internal virtual void SetParentImpl(DomNode node)
  {
    this.parent = node;
  }

  public void ClearChildren()
  {
    // The following node is read before each removal because RemoveChild clears the removed node's
    // link.
    DomNode child = this.NextSibling();
    while (child != null)
    {
      DomNode following = child.PreviousSibling();
      this.RemoveChild(child);
      child = following;
    }
  }

  [SpecialName]
  protected List<DomNode.AttributeEntry> AttributeList()
  {
    // Double-checked lazy creation; the second test inside the lock stops two threads that both
    // saw null from each building a list.
    if (this.userData == null)
    {
      lock (this.userDataLock)
      {
        if (this.userData == null)
          this.userData = new List<DomNode.AttributeEntry>();
      }
    }
    return this.userData;
  }

  private int IndexOfUserData(string key)
  {
    DomNode.NameFilter filter = new DomNode.NameFilter();
    filter.Name = key;
    // FindIndex returns -1 when no entry's name equals the key, which the callers use to mean
    // absent.
    return this.AttributeList().FindIndex(new Predicate<DomNode.AttributeEntry>(filter.Matches));
  }

  /// <summary>
  /// Splits at the first colon. For example "svg:rect" gives "svg" and "rect", and "a:b:c" gives
  /// "a" and "b:c"; a missing, leading or trailing colon gives an empty prefix and the whole name.
  /// qualifiedName must not be null.
  /// </summary>
  internal static void SplitQualifiedName(string qualifiedName, out string prefix, out string localName)
  {
    int index = qualifiedName.IndexOf(':');
    if (index == -1 || index == 0 || index == qualifiedName.Length - 1)
    {
      prefix = string.Empty;
      localName = qualifiedName;
      return;
    }
    prefix = qualifiedName.Substring(0, index);
    localName = qualifiedName.Substring(index + 1);
  }

  public override string ToString()
  {
    // Formats NodeName as argument 0 and NodeValue as argument 1 into the format string returned
    // by DecodeString.
    return string.Format(PdfNamedAction.DecodeString("", 4), (object) this.NodeName(), (object) this.NodeValue());
  }

  public virtual void AddEventListener(string type, EventListener listener, bool useCapture)
  {
    lock (this.listenerLock)
    {
      ListenerEntry entry = new ListenerEntry(type, listener, useCapture);
      // The duplicate check relies on ListenerEntry's equality, so whether a repeated registration
      // is skipped depends on how that type compares entries.
      if (!this.listeners.Contains(entry))
        this.listeners.Add(entry);
    }
  }

  public virtual bool DispatchEvent2(Event evt)
  {
    // The event must be a DispatchContext, or the cast throws. The result of CanDispatch is
    // ignored, and the method returns false only when immediate propagation was stopped.
    EventRouter router = new EventRouter(this, (DispatchContext) evt, EventExecutionDirection.Both);
    router.CanDispatch();
    return !router.IsImmediatePropagationStopped();
  }

  public virtual void RemoveEventListener(string type, EventListener listener, bool useCapture)
  {
    lock (this.listenerLock)
    {
      ListenerEntry entry = new ListenerEntry(type, listener, useCapture);
      if (this.listeners.Contains(entry))
        this.listeners.Remove(entry);
    }
  }

  internal ICollection<EventListener> CollectListeners(Event evt, EventExecutionDirection direction)
  {
    lock (this.listenerLock)
    {
      // Builds a fresh collection under the lock so the caller can run the listeners without
      // holding it. Both takes every listener of the event's type, CaptureOnly takes only capture
      // registrations, and BubbleOnly takes only non-capture registrations.
      Collection<EventListener> result = new Collection<EventListener>();
      foreach (ListenerEntry entry in this.listeners)
      {
        if (!entry.Type().Equals(evt.Type()))
          continue;
        if (direction == EventExecutionDirection.Both)
          result.Add(entry.Listener());
        else if (entry.UseCapture())
        {
          if (direction == EventExecutionDirection.CaptureOnly)
            result.Add(entry.Listener());
        }
        else if (direction == EventExecutionDirection.BubbleOnly)
          result.Add(entry.Listener());
      }
      return result;
    }
  }

  /// <summary>
  /// Invokes nothing; it reports whether any listener is registered for the event's type, whatever
  /// its phase.
  /// </summary>
  internal bool FireListeners(Event evt)
  {
    lock (this.listenerLock)
    {
      foreach (ListenerEntry entry in this.listeners)
      {
        if (entry.Type().Equals(evt.Type()))
          return true;
      }
    }
    return false;
  }

  private sealed class NameFilter
  {
    public string Name;

    public bool Matches(DomNode.AttributeEntry entry)
    {
      // Uses string equality, so names must match exactly by ordinal comparison, and a null name
      // matches a null key.
      return entry.Name() == this.Name;
    }
  }

  /// <summary>
  /// One user-data record, holding the key, the stored object and the UserDataHandler passed to
  /// SetUserData, which SchemaType returns.
  /// </summary>
  protected class AttributeEntry
  {
    private readonly string name;
    private object value;
    private UserDataHandler schemaType;

    public AttributeEntry(string name, object value, UserDataHandler schemaType)
    {
      this.name = name;
      this.value = value;
      this.schemaType = schemaType;
    }

    [SpecialName]
    public string Name()
    {
      return this.name;
    }

    [SpecialName]
    public object Value()
    {
      return this.value;
    }

    [SpecialName]
    public void Value(object value)
    {
      this.value = value;
    }

    [SpecialName]
    public UserDataHandler SchemaType()
    {
      return this.schemaType;
    }

    [SpecialName]
    public void SchemaType(UserDataHandler schemaType)
    {
      this.schemaType = schemaType;
    }
  }
}
