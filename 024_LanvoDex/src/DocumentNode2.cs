/*
 * Implements a DOM-style tree node. Each node keeps a parent link and a nextSibling link, and a
 * parent reaches its children only through a last-child reference that subclasses store by
 * overriding GetLastChildInternal and SetLastChildInternal. Siblings form a circular singly linked
 * list in which the last child's nextSibling points back to the first child, so the navigation,
 * insert and remove methods translate between that ring and the null-terminated view callers see.
 * Owner document, base URI, features and namespace lookups walk up the parents to the Document
 * node and delegate to it. Event listener bindings are kept per node under a lock, and keyed user
 * data lives in a list created on first use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Object.Xmp;
using LanvoDex.General.Paper.Dom;
using System.Collections.ObjectModel;
using LanvoDex.General.Paper.Dom.Events;

abstract class DocumentNode2 : XdmsObject
{
    #region Fields

    /// <summary>
    /// Set by SetParentNode when the node is linked or unlinked. The document constructor sets it
    /// to the document before any insertion, so GetOwnerDocument works on a node that is not yet
    /// attached.
    /// </summary>
    private DocumentNode2 parentNode;
    /// <summary>
    /// Ring link: for the last child this points to the first child, and for an only child it
    /// points to itself. It is null once RemoveChild detaches the node.
    /// </summary>
    private DocumentNode2 nextSibling;
    /// <summary>
    /// Stays null until GetUserDataList first needs it.
    /// </summary>
    private List<UserDataEntry> userDataBags;
    /// <summary>
    /// Created in both constructors, so listener methods never see it null.
    /// </summary>
    private readonly Collection<EventBinding> eventBindings;
    #endregion

    #region Properties

    public abstract string GetNodeName();

    /// <summary>
    /// The returned type decides where GetOwnerDocument stops climbing and which children
    /// GetTextContent collects.
    /// </summary>
    public abstract NodeType GetNodeType();

    public abstract DocumentNode2 Clone(bool deep);

    readonly object lockRoot = new object();
    readonly object syncRoot = new object();

    #endregion

    #region Constructors

    /// <summary>
    /// This constructor leaves parentNode null, so GetOwnerDocument on such a node works only if it
    /// is a Document or gets a parent later.
    /// </summary>
    internal DocumentNode2()
    {
        eventBindings = new Collection<EventBinding>();
    }

    internal DocumentNode2(DomDocument document)
    {
        lockRoot = new object();
        syncRoot = new object();
        // A missing document is rejected with ArgumentException rather than leaving a node that
        // cannot reach its owner.
        if (document == null)
        {
            throw new ArgumentException();
        }
        eventBindings = new Collection<EventBinding>();
        this.parentNode = document;
    }

    #endregion

    #region Methods

    public virtual string GetPrefix()
    {
        return null;
    }

    public virtual void SetPrefix(string value)
    {
    }

    public DocumentNode2 GetParentNode()
    {
        return this.parentNode;
    }

    public NodeIterable GetChildNodes()
    {
        // A new XmlNodeReaderList wrapping this node is built on every call.
        return new XmlNodeReaderList(this);
    }

    /// <summary>
    /// The parent stores only the last child, and the first child is the one after it in the ring.
    /// With children A, B, C, the last child is C and C.nextSibling is A.
    /// </summary>
    public DocumentNode2 GetFirstChild()
    {
        DocumentNode2 lastChild = GetLastChildInternal();
        if (lastChild != null)
        {
            return lastChild.nextSibling;
        }
        return null;
    }

    public DocumentNode2 GetLastChild()
    {
        return GetLastChildInternal();
    }

    /// <summary>
    /// Walks forward from the first child until it finds the node whose next sibling is this one,
    /// so the cost grows with the number of earlier siblings. It returns null for the first child
    /// or a parentless node.
    /// </summary>
    public DocumentNode2 GetPreviousSibling()
    {
        DocumentNode2 parent = GetParentNode();
        if (parent == null)
        {
            return null;
        }
        DocumentNode2 child = parent.GetFirstChild();
        while (child != null)
        {
            DocumentNode2 next = child.GetNextSibling();
            if (next == this)
            {
                return child;
            }
            child = next;
        }
        return null;
    }

    /// <summary>
    /// The ring has no end marker, so the last child is detected by its link pointing back to the
    /// first child. With A, B, C, C.nextSibling is A, so C reports null.
    /// </summary>
    public DocumentNode2 GetNextSibling()
    {
        DocumentNode2 parent = GetParentNode();
        if (parent == null)
        {
            return null;
        }
        if (this.nextSibling == parent.GetFirstChild())
        {
            return null;
        }
        return this.nextSibling;
    }

    public virtual XmlAttributeCollection GetAttributes()
    {
        return null;
    }

    /// <summary>
    /// Recurses up the parent chain until it meets a Document node, so every non-document node
    /// needs a parent chain ending at one.
    /// </summary>
    public DomDocument GetOwnerDocument()
    {
        if (GetNodeType() == NodeType.Document)
        {
            return (DomDocument)this;
        }
        return GetParentNode().GetOwnerDocument();
    }

    /// <summary>
    /// Checks run in order: self-insertion, inserting one of this node's own ancestors (which would
    /// form a cycle), a null reference (which appends), a reference that is not a child (which
    /// throws), and inserting the reference before itself (which does nothing). The document check
    /// and detaching newChild from its current parent come before splicing, because RemoveChild
    /// rewrites nextSibling links.
    /// </summary>
    public DocumentNode2 InsertBefore(DocumentNode2 newChild, DocumentNode2 refChild)
    {
        if (this == newChild)
        {
            throw new ArgumentException();
        }
        if (IsAncestor(newChild))
        {
            throw new ArgumentException();
        }
        if (refChild == null)
        {
            return AppendChild(newChild);
        }
        if (refChild.GetParentNode() != this)
        {
            throw new ArgumentException();
        }
        if (newChild == refChild)
        {
            return newChild;
        }
        DomDocument newDocument = newChild.GetOwnerDocument();
        DomDocument ownerDocument = GetOwnerDocument();
        if (newDocument != null && newDocument != ownerDocument)
        {
            throw new ArgumentException();
        }
        if (newChild.GetParentNode() != null)
        {
            newChild.GetParentNode().RemoveChild(newChild);
        }
        // Putting a node before the first child makes it the new first child. The last child's
        // link is redirected to it and the last-child reference stays unchanged.
        if (refChild == GetFirstChild())
        {
            newChild.nextSibling = refChild;
            GetLastChildInternal().nextSibling = newChild;
            newChild.SetParentNode(this);
            return newChild;
        }
        // refChild is not the first child here, so it has a previous sibling whose link is moved
        // onto newChild.
        DocumentNode2 previous = refChild.GetPreviousSibling();
        newChild.nextSibling = refChild;
        previous.nextSibling = newChild;
        newChild.SetParentNode(this);
        return newChild;
    }

    /// <summary>
    /// Inserts newChild directly after refChild.
    /// </summary>
    public virtual DocumentNode2 ReplaceChild(DocumentNode2 newChild, DocumentNode2 refChild)
    {
        // Uses the same validation sequence as InsertBefore, including appending when refChild is
        // null.
        if (this == newChild)
        {
            throw new ArgumentException();
        }
        if (IsAncestor(newChild))
        {
            throw new ArgumentException();
        }
        if (refChild == null)
        {
            return AppendChild(newChild);
        }
        if (refChild.GetParentNode() != this)
        {
            throw new ArgumentException();
        }
        if (newChild == refChild)
        {
            return newChild;
        }
        DomDocument newDocument = newChild.GetOwnerDocument();
        DomDocument ownerDocument = GetOwnerDocument();
        if (newDocument != null && newDocument != ownerDocument)
        {
            throw new ArgumentException();
        }
        if (newChild.GetParentNode() != null)
        {
            newChild.GetParentNode().RemoveChild(newChild);
        }
        // The first child is read before refChild.nextSibling changes, because GetFirstChild
        // follows the current last child's link. With A, B, C and refChild C, the result is C→D,
        // D→A, and D becomes the last child.
        if (refChild == GetLastChildInternal())
        {
            DocumentNode2 firstChild = GetFirstChild();
            refChild.nextSibling = newChild;
            newChild.nextSibling = firstChild;
            SetLastChildInternal(newChild);
            newChild.SetParentNode(this);
            return newChild;
        }
        // A middle insertion only splices between refChild and its old successor, and the
        // last-child reference stays unchanged.
        DocumentNode2 next = refChild.nextSibling;
        refChild.nextSibling = newChild;
        newChild.nextSibling = next;
        newChild.SetParentNode(this);
        return newChild;
    }

    /// <summary>
    /// The successor is captured before removal because RemoveChild clears oldChild's link. If
    /// oldChild was last, next is null and InsertBefore appends, so newChild takes the same
    /// position either way.
    /// </summary>
    public DocumentNode2 ReplaceNode(DocumentNode2 newChild, DocumentNode2 oldChild)
    {
        DocumentNode2 next = oldChild.GetNextSibling();
        RemoveChild(oldChild);
        InsertBefore(newChild, next);
        return oldChild;
    }

    /// <summary>
    /// Four cases keep the ring closed. An only child clears the last-child reference. A first
    /// child makes the last child skip over it. A last child hands both its link to the first child
    /// and the last-child role to its predecessor. A middle child is bypassed by its predecessor.
    /// </summary>
    public DocumentNode2 RemoveChild(DocumentNode2 oldChild)
    {
        if (oldChild.GetParentNode() != this)
        {
            throw new ArgumentException();
        }
        if (oldChild == GetFirstChild())
        {
            if (oldChild == GetLastChildInternal())
            {
                SetLastChildInternal(null);
            }
            else
            {
                GetLastChildInternal().nextSibling = oldChild.nextSibling;
            }
        }
        else if (oldChild == GetLastChildInternal())
        {
            DocumentNode2 previous = oldChild.GetPreviousSibling();
            previous.nextSibling = oldChild.nextSibling;
            SetLastChildInternal(previous);
        }
        else if (oldChild.GetPreviousSibling() != null)
        {
            DocumentNode2 previous = oldChild.GetPreviousSibling();
            previous.nextSibling = oldChild.nextSibling;
        }
        // Clearing both links fully detaches the removed node, so it can be inserted elsewhere.
        oldChild.nextSibling = null;
        oldChild.SetParentNode(null);
        return oldChild;
    }

    public DocumentNode2 AppendChild(DocumentNode2 newChild)
    {
        if (this == newChild)
        {
            throw new ArgumentException();
        }
        if (IsAncestor(newChild))
        {
            throw new ArgumentException();
        }
        if (newChild.GetParentNode() != null)
        {
            newChild.GetParentNode().RemoveChild(newChild);
        }
        DomDocument newDocument = newChild as DomDocument;
        DomDocument ownerDocument = GetOwnerDocument();
        if (newDocument != null && newDocument != ownerDocument)
        {
            throw new ArgumentException();
        }
        // Empty parent: the new node links to itself to form a one-element ring. Otherwise, with
        // A, B, C, appending D gives D→A and C→D, and D becomes the last child.
        DocumentNode2 lastChild = GetLastChildInternal();
        if (lastChild == null)
        {
            newChild.nextSibling = newChild;
        }
        else
        {
            newChild.nextSibling = lastChild.nextSibling;
            lastChild.nextSibling = newChild;
        }
        SetLastChildInternal(newChild);
        newChild.SetParentNode(this);
        return newChild;
    }

    public bool HasChildNodes()
    {
        return GetLastChildInternal() != null;
    }

    /// <summary>
    /// Answered by the owner document, not by this node.
    /// </summary>
    public bool HasNamespacedAttribute(string feature, string version)
    {
        return GetOwnerDocument().HasNamespacedAttribute(feature, version);
    }

    public virtual string GetNamespaceUri()
    {
        return null;
    }

    public virtual string GetLocalName()
    {
        return null;
    }

    public virtual void SetNodeValue(string value)
    {
    }

    public virtual string GetNodeValue()
    {
        return null;
    }

    /// <summary>
    /// False both when there is no attribute collection, as in this base class, and when the
    /// collection is empty.
    /// </summary>
    public bool HasAttributes()
    {
        if (GetAttributes() != null)
        {
            return GetAttributes().GetLength() != 0;
        }
        return false;
    }

    public virtual string GetBaseUri()
    {
        return GetOwnerDocument().GetBaseUri();
    }

    /// <summary>
    /// Returns null for Document, DocumentType and Notation nodes and an empty string when there
    /// are no children. Otherwise it concatenates the text of CDATA, Text and Element children in
    /// order, recursing through elements; other child types are skipped.
    /// </summary>
    public virtual string GetTextContent()
    {
        if (GetNodeType() == NodeType.Comment || GetNodeType() == NodeType.ProcessingInstruction)
        {
            return GetPrefix();
        }
        if (GetNodeType() == NodeType.Document || GetNodeType() == NodeType.DocumentType || GetNodeType() == NodeType.Notation)
        {
            return null;
        }
        DocumentNode2 chield = GetFirstChild();
        if (chield == null)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        while (chield != null)
        {
            if (chield.GetNodeType() == NodeType.CDATA || chield.GetNodeType() == NodeType.Text || chield.GetNodeType() == NodeType.Element)
            {
                sb.Append(chield.GetTextContent());
            }
            chield = chield.GetNextSibling();
        }
        return sb.ToString();
    }

    /// <summary>
    /// A single Text child receives the value directly. Otherwise all children are removed by
    /// Normalize, and one node built by the owner document's CreateComment is appended.
    /// </summary>
    public virtual void SetTextContent(string value)
    {
        DocumentNode2 chield = GetFirstChild();
        if (chield != null && chield.GetNextSibling() == null && chield.GetNodeType() == NodeType.Text)
        {
            chield.SetTextContent(value);
            return;
        }
        Normalize();
        AppendChild(GetOwnerDocument().CreateComment(value));
    }

    /// <summary>
    /// The base class keeps no child storage. For a type that doesn't override this pair, the
    /// parent never records a child, so HasChildNodes stays false and GetFirstChild returns null.
    /// </summary>
    internal virtual DocumentNode2 GetLastChildInternal()
    {
        return null;
    }

    internal virtual void SetLastChildInternal(DocumentNode2 lastChild)
    {
    }

    /// <summary>
    /// True when node is this node's parent or any higher ancestor. Callers use it to refuse an
    /// insertion that would place a node beneath itself.
    /// </summary>
    internal bool IsAncestor(DocumentNode2 node)
    {
        DocumentNode2 ancestor = GetParentNode();
        while (ancestor != null)
        {
            if (ancestor == node)
            {
                return true;
            }
            ancestor = ancestor.GetParentNode();
        }
        return false;
    }

    internal virtual void SetParentNode(DocumentNode2 parent)
    {
        parentNode = parent;
    }

    /// <summary>
    /// Removes every child in order. The next sibling is read before each RemoveChild, because
    /// removal clears the removed node's link.
    /// </summary>
    public void Normalize()
    {
        DocumentNode2 chield = GetFirstChild();
        while (chield != null)
        {
            DocumentNode2 next = chield.GetNextSibling();
            RemoveChild(chield);
            chield = next;
        }
    }

    /// <summary>
    /// Splits at the first colon. "xs:element" gives "xs" and "element", and "a:b:c" gives "a" and
    /// "b:c". A colon at the start or end, or no colon at all, gives an empty prefix and the whole
    /// string as the local name, so ":a" stays ":a".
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
        return string.Format("", GetNodeName(), GetPrefix());
    }

    #region MutationEvent Methods

    /// <summary>
    /// Adding is skipped when eventBindings already holds a matching binding. What counts as
    /// matching depends on how EventBinding defines equality.
    /// </summary>
    public virtual void AddEventListener(string type, IEventListener listener, bool useCapture)
    {
        lock (syncRoot)
        {
            EventBinding runtimeEventListener = new EventBinding(type, listener, useCapture);
            if (!eventBindings.Contains(runtimeEventListener))
            {
                eventBindings.Add(runtimeEventListener);
            }
        }
    }

    /// <summary>
    /// evt must be an IDomEvent or the cast throws. The result is true unless the dispatcher
    /// reports that the event was canceled.
    /// </summary>
    public virtual bool DispatchEvent(NamespaceLookup evt)
    {
        EventDispatcher dispatcher = new EventDispatcher(this, (IDomEvent)evt, EventExecutionDirection.Both);
        dispatcher.Dispatch();
        return !dispatcher.IsCanceled();
    }

    public virtual void RemoveEventListener(string type, IEventListener listener, bool useCapture)
    {
        lock (syncRoot)
        {
            EventBinding runtimeEventListener = new EventBinding(type, listener, useCapture);
            if (eventBindings.Contains(runtimeEventListener))
            {
                eventBindings.Remove(runtimeEventListener);
            }
        }
    }

    /// <summary>
    /// Filters by event type, then by phase: Both takes every binding, CaptureOnly only capture
    /// bindings and BubbleOnly only non-capture ones. The result is a new collection filled under
    /// the lock, so callers iterate it without holding syncRoot.
    /// </summary>
    internal ICollection<IEventListener> GetEventListeners(NamespaceLookup evt, EventExecutionDirection direction)
    {
        lock (syncRoot)
        {
            Collection<IEventListener> collection2 = new Collection<IEventListener>();
            foreach (EventBinding current in eventBindings)
            {
                if (!current.GetEventType().Equals(evt.GetEventType()))
                {
                    continue;
                }
                if (direction == EventExecutionDirection.Both
                    || (current.UsesCapture() && direction == EventExecutionDirection.CaptureOnly)
                    || (!current.UsesCapture() && direction == EventExecutionDirection.BubbleOnly))
                {
                    collection2.Add(current.GetListener());
                }
            }
            return collection2;
        }
    }

    /// <summary>
    /// Matches on event type alone and ignores the capture flag.
    /// </summary>
    internal bool HasMatchingListener(NamespaceLookup evt)
    {
        lock (syncRoot)
        {
            foreach (EventBinding current in eventBindings)
            {
                if (current.GetEventType().Equals(evt.GetEventType()))
                {
                    return true;
                }
            }
        }
        return false;
    }

    #endregion

    #region IXDMApi

    /// <summary>
    /// Reference identity, which IsEqualTo also uses, so two structurally identical nodes are not
    /// equal.
    /// </summary>
    public virtual bool IsSameNode(DocumentNode2 node)
    {
        return object.ReferenceEquals(this, node);
    }

    /// <summary>
    /// These lookups use the owner document's single NamespaceManager, so the result does not
    /// depend on this node's position in the tree.
    /// </summary>
    public string LookupPrefix2(string ns)
    {
        return GetOwnerDocument().NamespaceManager.LookupPrefix(ns);
    }

    public bool IsDefaultNamespace(string ns)
    {
        return GetOwnerDocument().NamespaceManager.DefaultNamespace == ns;
    }

    public string LookupNamespaceUri(string prefix)
    {
        return GetOwnerDocument().NamespaceManager.LookupNamespace(prefix);
    }

    public bool IsEqualTo(DocumentNode2 node)
    {
        return IsSameNode(node);
    }

    public object GetFeature(string feature, string version)
    {
        return GetOwnerDocument().GetFeature(feature, version);
    }

    /// <summary>
    /// An existing key gets a fresh entry, replacing both value and handler, and its previous value
    /// is returned. A new key is appended and null is returned. Keys are compared with string
    /// equality in a linear search.
    /// </summary>
    public object SetUserData(string key, object data, IUserDataHandler handler)
    {
        int pos = FindUserDataBag(key);
        if (pos == -1)
        {
            GetUserDataList().Add(new UserDataEntry(key, data, handler));
            return null;
        }
        else
        {
            UserDataEntry old = GetUserDataList()[pos];
            GetUserDataList()[pos] = new UserDataEntry(key, data, handler);
            return old.GetValue();
        }
    }

    public object GetUserData(string key)
    {
        int pos = FindUserDataBag(key);
        if (pos != -1)
        {
            return GetUserDataList()[pos].GetValue();
        }
        return null;
    }

    #endregion

    #region UserDataBagCollection

    /// <summary>
    /// Double-checked creation: the second null test inside the lock stops two threads from each
    /// installing a list. Only creation is locked; later reads and writes to the list are not.
    /// </summary>
    protected List<UserDataEntry> GetUserDataList()
    {
        if (userDataBags == null)
        {
            lock (lockRoot)
            {
                if (userDataBags == null)
                {
                    userDataBags = new List<UserDataEntry>();
                }
            }
        }
        return userDataBags;
    }

    private int FindUserDataBag(string key)
    {
        return GetUserDataList().FindIndex(delegate(UserDataEntry item) { return item.GetKey() == key; });
    }

    /// <summary>
    /// Holds one key with its value and handler. SetUserData replaces whole entries rather than
    /// calling the setters.
    /// </summary>
    protected class UserDataEntry
    {
        private readonly string key;
        private object value;
        private IUserDataHandler handler;

        public UserDataEntry(string key, object value, IUserDataHandler handler)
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

        public IUserDataHandler GetHandler()
        {
            return handler;
        }

        public void SetHandler(IUserDataHandler handler)
        {
            this.handler = handler;
        }
    }

    #endregion

    #endregion
}
