/*
 * Implements a tree node whose children form a circular singly linked ring. Each parent reaches
 * the ring only through GetLastChildNode/SetLastChildNode, whose base versions keep nothing, and
 * the last child's nextSibling points back to the first child. Insert, append and remove calls
 * rewire that ring and then set the child's parent. Each node also holds a lazily created list of
 * keyed user data and a lock-guarded set of event-listener keys. DispatchEvent and
 * EventPathBuilder read those keys back through GetListeners and HasListener.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Events;

internal abstract class DomNode2: DispatchedNode
{
    /// <summary>
    /// Holds the owning document for a node built with the document constructor, until the node is
    /// inserted elsewhere.
    /// </summary>
    private DomNode2 parentNode;
    /// <summary>
    /// Ring link. For the last child it points to the first child, and for a single child it points
    /// to itself. It is null once the node is removed.
    /// </summary>
    private DomNode2 nextSibling;
    private List<AttributeEntry> userDataEntries;
    private readonly object userDataLock = new object();
    private readonly Collection<CacheKey> eventListeners;
    private readonly object listenerLock = new object();
    internal DomNode2()
    {
        eventListeners = new Collection<CacheKey>();
    }
    /// <summary>
    /// A null document raises ArgumentException. Seeding parentNode with the document lets
    /// GetOwnerDocument resolve before the node is inserted anywhere.
    /// </summary>
    internal DomNode2(DomDocument document)
    {
        if (document == null) {
            throw new ArgumentException();
        }
        eventListeners = new Collection<CacheKey>();
        parentNode = document;
    }
    public abstract string GetNodeName();
    public abstract NodeType GetNodeType();
    public abstract DomNode2 CloneNode(bool deep);
    public virtual string GetNodeValue() {
        return null;
    }
    public virtual void SetNodeValue(string value) {
    }
    public DomNode2 GetParentNode()
    {
        return parentNode;
    }
    public NodeList GetChildNodes()
    {
        return new LinkedSequence(this);
    }
    /// <summary>
    /// The first child is found by stepping once from the last child around the ring.
    /// </summary>
    public DomNode2 GetFirstChild() {
        var last = GetLastChildNode();
        return last != null ? last.nextSibling : null;
    }
    public DomNode2 GetLastChild() {
        return GetLastChildNode();
    }
    /// <summary>
    /// Scans from the parent's first child, so the cost grows with the number of siblings before
    /// this node.
    /// </summary>
    public DomNode2 FindPreviousSibling() {
        var parent = GetParentNode();
        if (parent == null) {
            return null;
        }
        var node = parent.GetFirstChild();
        while (node != null) {
            var next = node.FindNextSibling();
            if (next == this)
                return node;
            node = next;
        }
        return null;
    }
    public DomNode2 FindNextSibling() {
        var parent = GetParentNode();
        if (parent == null) {
            return null;
        }
        // Wrapping back to the first child marks the end of the ring, so the last child reports no
        // next sibling.
        if (nextSibling == parent.GetFirstChild()) {
            return null;
        }
        return nextSibling;
    }
    public virtual NamespaceMap GetAttributes() {
        return null;
    }
    public DomDocument GetOwnerDocument() {
        // Recurses up the parent chain until it reaches a Document-typed node.
        return GetNodeType() != NodeType.Document ? GetParentNode().GetOwnerDocument() : (DomDocument)this;
    }
    public DomNode2 InsertBefore(DomNode2 newChild, DomNode2 refChild) {
        // IsAncestorOf looks for newChild on this node's parent chain, so this rejects inserting a
        // node into its own subtree.
        if (this == newChild || IsAncestorOf(newChild)) {
            throw new ArgumentException();
        }
        if (refChild == null) {
            return AppendChild(newChild);
        }
        if (refChild.GetParentNode() != this) {
            throw new ArgumentException();
        }
        if (newChild == refChild) {
            return newChild;
        }
        var newOwner = newChild.GetOwnerDocument();
        var owner = GetOwnerDocument();
        if (newOwner != null && newOwner != owner) {
            throw new ArgumentException();
        }
        if (newChild.GetParentNode() != null) {
            newChild.GetParentNode().RemoveChild(newChild);
        }
        // Splices newChild between refChild's predecessor and refChild.
        if (refChild != GetFirstChild()) {
            var previous = refChild.FindPreviousSibling();
            newChild.nextSibling = refChild;
            previous.nextSibling = newChild;
        }
        else {
            newChild.nextSibling = refChild;
            GetLastChildNode().nextSibling = newChild;
        }
        newChild.SetParentNode(this);
        return newChild;
    }
    public virtual DomNode2 ReplaceChild(DomNode2 newChild, DomNode2 refChild)
    {
        if (this == newChild || IsAncestorOf(newChild)) {
            throw new ArgumentException();
        }
        if (refChild == null) {
            return AppendChild(newChild);
        }
        if (refChild.GetParentNode() != this) {
            throw new ArgumentException();
        }
        if (newChild == refChild) {
            return newChild;
        }
        var newOwner = newChild.GetOwnerDocument();
        var owner = GetOwnerDocument();
        if (newOwner != null && newOwner != owner) {
            throw new ArgumentException();
        }
        if (newChild.GetParentNode() != null) {
            newChild.GetParentNode().RemoveChild(newChild);
        }
        // Links newChild directly after refChild in the ring; refChild itself stays in the list.
        if (refChild != GetLastChildNode()) {
            var next = refChild.nextSibling;
            refChild.nextSibling = newChild;
            newChild.nextSibling = next;
        }
        else {
            // When refChild is last, newChild takes the closing link back to the first child and
            // becomes the new last child.
            var first = GetFirstChild();
            refChild.nextSibling = newChild;
            newChild.nextSibling = first;
            SetLastChildNode(newChild);
        }
        newChild.SetParentNode(this);
        return newChild;
    }
    public DomNode2 ReplaceChildNode(DomNode2 newChild, DomNode2 oldChild) {
        // The successor is captured before removal. When oldChild is last it is null, so
        // InsertBefore falls through to AppendChild and newChild goes at the end.
        var next = oldChild.FindNextSibling();
        RemoveChild(oldChild);
        InsertBefore(newChild, next);
        return oldChild;
    }
    public DomNode2 RemoveChild(DomNode2 oldChild) {
        if (oldChild.GetParentNode() != this) {
            throw new ArgumentException();
        }
        // The first child is unlinked by redirecting the last child's wrap-around link. When the
        // first child is also the last, the list becomes empty.
        if (oldChild == GetFirstChild()) {
            if (oldChild != GetLastChildNode()) {
                GetLastChildNode().nextSibling = oldChild.nextSibling;
            }
            else {
                SetLastChildNode(null);
            }
        }
        else if (oldChild == GetLastChildNode()) {
            // When the last child is removed, its predecessor inherits the link back to the first
            // child and becomes the new last.
            var previous = oldChild.FindPreviousSibling();
            previous.nextSibling = oldChild.nextSibling;
            SetLastChildNode(previous);
        }
        else {
            var previous = oldChild.FindPreviousSibling();
            if (previous != null) {
                previous.nextSibling = oldChild.nextSibling;
            }
        }
        // Clearing the link and the parent fully detaches the node, so it can be appended or
        // inserted again.
        oldChild.nextSibling = null;
        oldChild.SetParentNode(null);
        return oldChild;
    }
    public DomNode2 AppendChild(DomNode2 newChild) {
        if (this == newChild || IsAncestorOf(newChild)) {
            throw new ArgumentException();
        }
        if (newChild.GetParentNode() != null) {
            newChild.GetParentNode().RemoveChild(newChild);
        }
        // Only a newChild that is itself a DomDocument other than this node's owner is refused
        // here.
        var newDocument = newChild as DomDocument;
        var owner = GetOwnerDocument();
        if (newDocument != null && newDocument != owner) {
            throw new ArgumentException();
        }
        var last = GetLastChildNode();
        if (last != null) {
            newChild.nextSibling = last.nextSibling;
            last.nextSibling = newChild;
        }
        else {
            // The first child forms a one-element ring pointing to itself.
            newChild.nextSibling = newChild;
        }
        SetLastChildNode(newChild);
        newChild.SetParentNode(this);
        return newChild;
    }
    public bool HasChildNodes()
    {
        return GetLastChildNode() != null;
    }
    public bool HasAttributeNS(string namespaceUri, string localName)
    {
        return GetOwnerDocument().HasAttributeNS(namespaceUri, localName);
    }
    public virtual string GetPrefix()
    {
        return null;
    }
    public virtual string GetLocalName()
    {
        return null;
    }
    public virtual void SetPrefix(string prefix)
    {
    }
    public virtual string GetBaseUri()
    {
        return null;
    }
    public bool HasAttributes()
    {
        return GetAttributes() != null && GetAttributes().Count() != 0;
    }
    public virtual string GetNamespaceUri() {
        return GetOwnerDocument().GetNamespaceUri();
    }
    /// <summary>
    /// Comment and processing-instruction nodes return their value. Document, DocumentType and
    /// Notation nodes return null. Other nodes concatenate the recursive text of their CDATA, Text
    /// and Element children and skip other child types, so a node with no children gives an empty
    /// string.
    /// </summary>
    public virtual string GetTextContent() {
        var nodeType = GetNodeType();
        if (nodeType == NodeType.Comment || nodeType == NodeType.ProcessingInstruction) {
            return GetNodeValue();
        }
        if (nodeType == NodeType.Document || nodeType == NodeType.DocumentType || nodeType == NodeType.Notation) {
            return null;
        }
        var child = GetFirstChild();
        if (child == null) {
            return string.Empty;
        }
        var sb = new StringBuilder();
        for (; child != null; child = child.FindNextSibling()) {
            var childType = child.GetNodeType();
            if (childType == NodeType.CDATA || childType == NodeType.Text || childType == NodeType.Element) {
                sb.Append(child.GetTextContent());
            }
        }
        return sb.ToString();
    }
    public virtual void SetTextContent(string text) {
        var child = GetFirstChild();
        // A single Text child is updated in place. Otherwise all children are dropped and replaced
        // by the node the owner document's CreateAttributeNode returns for text.
        if (child != null && child.FindNextSibling() == null && child.GetNodeType() == NodeType.Text) {
            child.SetTextContent(text);
            return;
        }
        RemoveAllChildren();
        AppendChild(GetOwnerDocument().CreateAttributeNode(text));
    }
    public virtual bool IsSameNode(DomNode2 other) {
        return object.ReferenceEquals(this, other);
    }
    public string LookupPrefix2(string namespaceUri)
    {
        return GetOwnerDocument().GetNamespaceManager().LookupPrefix(namespaceUri);
    }
    public bool IsDefaultNamespace(string namespaceUri)
    {
        return GetOwnerDocument().GetNamespaceManager().DefaultNamespace == namespaceUri;
    }
    public string LookupNamespaceUri(string prefix)
    {
        return GetOwnerDocument().GetNamespaceManager().LookupNamespace(prefix);
    }
    public bool IsEqualNode(DomNode2 other)
    {
        return IsSameNode(other);
    }
    public object GetFeature(string feature, string version)
    {
        return GetOwnerDocument().GetFeature(feature, version);
    }
    /// <summary>
    /// Replaces an entry with the same key at its existing position and returns the previous value.
    /// A new key is appended and null is returned. The handler is stored but not called here.
    /// </summary>
    public object SetUserData(string key, object data, IOperationHandler handler)
    {
        var index = IndexOfUserData(key);
        if (index == -1) {
            GetUserDataEntries().Add(new AttributeEntry(key, data, handler));
            return null;
        }
        else {
            var existing = GetUserDataEntries()[index];
            GetUserDataEntries()[index] = new AttributeEntry(key, data, handler);
            return existing.GetValue();
        }
    }
    public object GetUserData(string key)
    {
        var index = IndexOfUserData(key);
        if (index != -1) {
            return GetUserDataEntries()[index].GetValue();
        }
        return null;
    }
    internal virtual DomNode2 GetLastChildNode() {
        return null;
    }
    internal virtual void SetLastChildNode(DomNode2 node)
    {
    }
    /// <summary>
    /// Walks upward from this node's parent, so it returns true when node is an ancestor of this
    /// node, not a descendant.
    /// </summary>
    internal bool IsAncestorOf(DomNode2 node) {
        var current = GetParentNode();
        while (current != null) {
            if (current == node) {
                return true;
            }
            current = current.GetParentNode();
        }
        return false;
    }
    internal virtual void SetParentNode(DomNode2 parent) {
        parentNode = parent;
    }
    public void RemoveAllChildren()
    {
        // The successor is read before each removal, because RemoveChild clears the removed node's
        // link.
        var pHead = GetFirstChild();
        while (pHead != null) {
            var pNext = pHead.FindNextSibling();
            RemoveChild(pHead);
            pHead = pNext;
        }
    }
    protected List<AttributeEntry> GetUserDataEntries()
    {
        // Double-checked creation under userDataLock means concurrent first callers share one
        // list; the list itself is not locked afterwards.
        if (userDataEntries == null) {
            lock (userDataLock) {
                if (userDataEntries == null) {
                    userDataEntries = new List<AttributeEntry>();
                }
            }
        }
        return userDataEntries;
    }
    private int IndexOfUserData(string key)
    {
        // Keys are compared with string equality, and the first match wins.
        return GetUserDataEntries().FindIndex(entry => entry.GetKey() == key);
    }
    /// <summary>
    /// Splits at the first colon. "a:b:c" gives prefix "a" and local name "b:c". A missing, leading
    /// or trailing colon, as in ":a" or "a:", gives an empty prefix and the whole name as the local
    /// name.
    /// </summary>
    internal static void SplitQualifiedName(string qualifiedName, out string prefix, out string localName)
    {
        var index = qualifiedName.IndexOf(':');
        if (index == -1 || index == 0 || index == qualifiedName.Length - 1) {
            prefix = string.Empty;
            localName = qualifiedName;
            return;
        }
        prefix = qualifiedName.Substring(0, index);
        localName = qualifiedName.Substring(index + 1);
    }
    public override string ToString()
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 12), GetNodeName(), GetNodeValue());
    }
    public virtual void AddEventListener(string type, IEventListener listener, bool useCapture) {
        lock (listenerLock) {
            var key = new CacheKey(type, listener, useCapture);
            // Adding the same type, listener and capture flag again is ignored when the
            // collection's equality treats the keys as equal.
            if (eventListeners.Contains(key)) {
                return;
            }
            eventListeners.Add(key);
        }
    }
    public virtual bool DispatchEvent(DomEvent evt)
    {
        // The cast throws InvalidCastException for events that are not DomEventArgs. The result is
        // false only when the builder reports the event was stopped immediately.
        var builder = new EventPathBuilder(this, (DomEventArgs)evt, EventExecutionDirection.Both);
        builder.ShouldInvokeListeners();
        return !builder.ImmediateStopped;
    }
    public virtual void RemoveEventListener(string type, IEventListener listener, bool useCapture) {
        lock (listenerLock) {
            var key = new CacheKey(type, listener, useCapture);
            if (eventListeners.Contains(key)) {
                eventListeners.Remove(key);
            }
        }
    }
    /// <summary>
    /// Returns a fresh snapshot built under the lock, so callers can iterate while listeners
    /// change.
    /// </summary>
    internal ICollection<IEventListener> GetListeners(DomEvent evt, EventExecutionDirection direction)
    {
        lock (listenerLock) {
            var listeners = new Collection<IEventListener>();
            foreach (var key in eventListeners) {
                if (!key.Name().Equals(evt.Type())) {
                    continue;
                }
                // Both returns every listener of the event's type. CaptureOnly keeps keys whose
                // IsExact is true, and BubbleOnly keeps keys whose IsExact is false.
                if (direction == EventExecutionDirection.Both
                    || (key.IsExact() && direction == EventExecutionDirection.CaptureOnly)
                    || (!key.IsExact() && direction == EventExecutionDirection.BubbleOnly)) {
                    listeners.Add(key.Owner());
                }
            }
            return listeners;
        }
    }
    /// <summary>
    /// Matches on event type alone, regardless of capture flag.
    /// </summary>
    internal bool HasListener(DomEvent evt)
    {
        lock (listenerLock) {
            foreach (var key in eventListeners) {
                if (key.Name().Equals(evt.Type())) {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Immutable key paired with a replaceable value and handler. SetUserData builds a new entry
    /// rather than mutating one.
    /// </summary>
    protected class AttributeEntry
    {
        private readonly string key;
        private object value;
        private IOperationHandler handler;
        public AttributeEntry(string key, object value, IOperationHandler handler)
        {
            this.key = key;
            this.value = value;
            this.handler = handler;
        }
        public string GetKey()
        {
            return key;
        }
        public object GetValue()
        {
            return value;
        }
        public void SetValue(object value)
        {
            this.value = value;
        }
        public IOperationHandler GetHandler()
        {
            return handler;
        }
        public void SetHandler(IOperationHandler handler)
        {
            this.handler = handler;
        }
    }
}
