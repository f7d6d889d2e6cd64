/*
 * Implements the shared behaviour of a tree node: a parent link, a child list, text content,
 * namespace lookups handed to the owner document, per-node user data and event-listener
 * registration. Children are kept as a circular singly linked list. Each parent stores only its
 * last child, through the overridable GetLastChildCore/SetLastChildCore pair, and that last
 * child's nextSibling points back to the first child. InsertBefore, InsertAfter, AppendChild,
 * RemoveChild and ReplaceChild all rewrite nextSibling links and then call SetParentNode, and the
 * insert methods first detach the node from its current parent. One lock guards listener access
 * and another guards the lazy creation of the user-data list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Events;

internal abstract class DomNode : IDomNode
{
    /// <summary>
    /// Link to the containing node. The document-taking constructor sets it to the owner document,
    /// and RemoveChild clears it to null.
    /// </summary>
    private DomNode parentNode;
    /// <summary>
    /// Next node in the parent's circular child ring. For the last child it is the first child, and
    /// for an only child it is the node itself. GetNextSibling hides the wrap-around.
    /// </summary>
    private DomNode nextSibling;
    /// <summary>
    /// Created on first use by GetUserDataEntries, so it stays null on nodes that never store user
    /// data.
    /// </summary>
    private List<UserDataEntry> userDataEntries;
    /// <summary>
    /// Registrations keyed by event type, listener and capture flag. They are read and written only
    /// under listenerLock.
    /// </summary>
    private readonly Collection<ResourceKey> eventListeners;

    private readonly object userDataLock = new object();
    private readonly object listenerLock = new object();

    #region Khi to i tng
    internal DomNode()
    {
        eventListeners = new Collection<ResourceKey>();
    }

    /// <summary>
    /// Throws ArgumentException for a null document. The document is stored as the parent, so
    /// GetOwnerDocument can climb to it before the node is inserted anywhere.
    /// </summary>
    internal DomNode(DomDocument ownerDocument)
    {
        if (ownerDocument == null)
        {
            throw new ArgumentException();
        }

        eventListeners = new Collection<ResourceKey>();
        parentNode = ownerDocument;
    }
    #endregion

    public abstract string GetNodeName();

    public abstract NodeType GetNodeType();

    public abstract DomNode CloneNode(bool deep);

    public virtual string GetNodeValue()
    {
        return null;
    }

    public virtual void SetNodeValue(string value)
    {
    }

    public DomNode GetParentNode()
    {
        return parentNode;
    }

    public ComponentList GetChildNodes()
    {
        return new ChildNodeList(this);
    }

    /// <summary>
    /// The first child is reached through the last child's wrap-around link. With no children the
    /// last child is null, and so is the result.
    /// </summary>
    public DomNode GetFirstChild()
    {
        DomNode lastChild = GetLastChildCore();
        if (lastChild != null)
        {
            return lastChild.nextSibling;
        }

        return null;
    }

    public DomNode GetLastChild()
    {
        return GetLastChildCore();
    }

    /// <summary>
    /// Scans the parent's children from the first, so the cost grows with this node's position. For
    /// the first child the scan ends when GetNextSibling returns null without reaching this node,
    /// so the result is null.
    /// </summary>
    public DomNode GetPreviousSibling()
    {
        DomNode parent = GetParentNode();
        if (parent == null)
        {
            return null;
        }

        DomNode previous = parent.GetFirstChild();
        while (previous != null)
        {
            DomNode current = previous.GetNextSibling();
            if (current == this)
            {
                return previous;
            }

            previous = current;
        }

        return null;
    }

    /// <summary>
    /// Because the ring wraps, the last child's nextSibling equals the first child, and comparing
    /// against it turns that wrap into null. Example: with children A, B, C and C.nextSibling = A,
    /// C.GetNextSibling() returns null.
    /// </summary>
    public DomNode GetNextSibling()
    {
        DomNode parent = GetParentNode();
        if (parent == null || nextSibling == parent.GetFirstChild())
        {
            return null;
        }

        return nextSibling;
    }

    public virtual AttributeMap GetAttributes()
    {
        return null;
    }

    /// <summary>
    /// Climbs parent links until a node reports NodeType.Document.
    /// </summary>
    public DomDocument GetOwnerDocument()
    {
        if (this.GetNodeType() == NodeType.Document)
        {
            return ((DomDocument)this);
        }
        else
        {
            return GetParentNode().GetOwnerDocument();
        }
    }

    /// <summary>
    /// Throws ArgumentException when inserting a node into itself or into one of its own
    /// descendants, which would form a cycle. It also throws when refChild belongs to another
    /// parent or newChild comes from a different document. A null refChild appends.
    /// </summary>
    public DomNode InsertBefore(DomNode newChild, DomNode refChild)
    {
        if (this == newChild || IsDescendantOf(newChild))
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
        DomDocument document = GetOwnerDocument();
        if (newDocument != null && newDocument != document)
        {
            throw new ArgumentException();
        }

        // Detaching first keeps newChild out of two rings at once. If newChild was already a child
        // here, the ring is shortened before refChild's neighbours are looked up.
        if (newChild.GetParentNode() != null)
        {
            newChild.GetParentNode().RemoveChild(newChild);
        }

        // For a middle or last refChild, its predecessor is relinked to newChild. The first child
        // has no predecessor, so the last child's wrap link is pointed at newChild, making it the
        // new first child while the stored last child stays unchanged.
        if (refChild != GetFirstChild())
        {
            DomNode previous = refChild.GetPreviousSibling();
            newChild.nextSibling = refChild;
            previous.nextSibling = newChild;
        }
        else
        {
            newChild.nextSibling = refChild;
            GetLastChildCore().nextSibling = newChild;
        }

        newChild.SetParentNode(this);
        return newChild;
    }

    /// <summary>
    /// Same checks and detaching as InsertBefore, mirrored to the other side of refChild.
    /// </summary>
    public virtual DomNode InsertAfter(DomNode newChild, DomNode refChild)
    {
        if (this == newChild || IsDescendantOf(newChild))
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
        DomDocument document = GetOwnerDocument();
        if (newDocument != null && newDocument != document)
        {
            throw new ArgumentException();
        }

        if (newChild.GetParentNode() != null)
        {
            newChild.GetParentNode().RemoveChild(newChild);
        }

        // After a non-last refChild, newChild is spliced in without touching the last child. After
        // the last child, newChild takes over the wrap link to the first child and becomes the
        // stored last child.
        if (refChild != GetLastChildCore())
        {
            DomNode next = refChild.nextSibling;
            refChild.nextSibling = newChild;
            newChild.nextSibling = next;
        }
        else
        {
            DomNode firstChild = GetFirstChild();
            refChild.nextSibling = newChild;
            newChild.nextSibling = firstChild;
            SetLastChildCore(newChild);
        }

        newChild.SetParentNode(this);
        return newChild;
    }

    /// <summary>
    /// Captures oldChild's next sibling before removal, because RemoveChild clears its link. If
    /// oldChild was last, that sibling is null and InsertBefore appends. The removed node is
    /// returned.
    /// </summary>
    public DomNode ReplaceChild(DomNode newChild, DomNode oldChild)
    {
        DomNode next = oldChild.GetNextSibling();
        RemoveChild(oldChild);
        InsertBefore(newChild, next);
        return oldChild;
    }

    /// <summary>
    /// There are four cases. An only child leaves the parent empty. Removing the first of several
    /// makes the last child's wrap link skip to the second child. Removing the last of several
    /// gives the wrap link to the predecessor, which becomes the last child. A middle child is
    /// skipped by its predecessor. Example: removing C from A, B, C leaves B.nextSibling = A and B
    /// as the last child.
    /// </summary>
    public DomNode RemoveChild(DomNode oldChild)
    {
        if (oldChild.GetParentNode() != this)
        {
            throw new ArgumentException();
        }

        if (oldChild == GetFirstChild())
        {
            if (oldChild == GetLastChildCore())
            {
                SetLastChildCore(null);
            }
            else
            {
                GetLastChildCore().nextSibling = oldChild.nextSibling;
            }
        }
        else if (oldChild == GetLastChildCore())
        {
            DomNode previous = oldChild.GetPreviousSibling();
            previous.nextSibling = oldChild.nextSibling;
            SetLastChildCore(previous);
        }
        else
        {
            DomNode previous = oldChild.GetPreviousSibling();
            if (previous != null)
            {
                previous.nextSibling = oldChild.nextSibling;
            }
        }

        // Clearing both links leaves the removed node detached. Its parent is then null, not the
        // owner document.
        oldChild.nextSibling = null;
        oldChild.SetParentNode(null);
        return oldChild;
    }

    /// <summary>
    /// The document mismatch check here applies only when newChild is itself a DomDocument.
    /// </summary>
    public DomNode AppendChild(DomNode newChild)
    {
        if (this == newChild || IsDescendantOf(newChild))
        {
            throw new ArgumentException();
        }

        if (newChild.GetParentNode() != null)
        {
            newChild.GetParentNode().RemoveChild(newChild);
        }

        DomDocument newDocument = newChild as DomDocument;
        DomDocument document = GetOwnerDocument();
        if (newDocument != null && newDocument != document)
        {
            throw new ArgumentException();
        }

        // Example: with children A, B and B.nextSibling = A, appending C sets C.nextSibling = A,
        // B.nextSibling = C and the last child to C. An empty parent gets a one-node ring that
        // points at itself.
        DomNode lastChild = GetLastChildCore();
        if (lastChild != null)
        {
            newChild.nextSibling = lastChild.nextSibling;
            lastChild.nextSibling = newChild;
        }
        else
        {
            newChild.nextSibling = newChild;
        }

        SetLastChildCore(newChild);
        newChild.SetParentNode(this);
        return newChild;
    }

    /// <summary>
    /// Based on the last child, because the parent stores only that pointer. The base getter
    /// returns null, so a node whose class does not override it never reports children.
    /// </summary>
    public bool HasChildNodes()
    {
        return GetLastChildCore() != null;
    }

    public bool IsSupported(string feature, string version)
    {
        return GetOwnerDocument().IsSupported(feature, version);
    }

    public virtual string GetLocalName()
    {
        return null;
    }

    public virtual string GetNamespaceUri()
    {
        return null;
    }

    public virtual void SetPrefix(string prefix)
    {
    }

    public virtual string GetPrefix()
    {
        return null;
    }

    /// <summary>
    /// The map's ryt() result is compared with zero, and a null map counts as having no attributes.
    /// </summary>
    public bool HasAttributes()
    {
        if (GetAttributes() != null)
        {
            return !(GetAttributes().ryt() == 0);
        }

        return false;
    }

    public virtual string GetBaseUri()
    {
        return GetOwnerDocument().GetBaseUri();
    }

    /// <summary>
    /// Comments and processing instructions return their node value, while document, document type
    /// and notation nodes return null. Other nodes concatenate, in order, the GetTextContent of
    /// their CDATA, text and element children, skipping other children such as comments. A node
    /// with no children yields an empty string.
    /// </summary>
    public virtual string GetTextContent()
    {
        NodeType nodeType = this.GetNodeType();
        if (nodeType == NodeType.Comment || nodeType == NodeType.ProcessingInstruction)
        {
            return this.GetNodeValue();
        }

        if (nodeType == NodeType.Document || nodeType == NodeType.DocumentType || nodeType == NodeType.Notation)
        {
            return null;
        }

        DomNode child = GetFirstChild();
        if (child == null)
        {
            return string.Empty;
        }

        StringBuilder builder = new StringBuilder();
        while (child != null)
        {
            NodeType childType = child.GetNodeType();
            if (childType == NodeType.CDATA || childType == NodeType.Text || childType == NodeType.Element)
            {
                builder.Append(child.GetTextContent());
            }

            child = child.GetNextSibling();
        }

        return builder.ToString();
    }

    /// <summary>
    /// A lone text child is updated in place. Otherwise every child, not only text, is removed, and
    /// the node the owner document's ajlo builds from the value is appended.
    /// </summary>
    public virtual void SetTextContent(string value)
    {
        DomNode firstChild = GetFirstChild();
        if (firstChild != null && firstChild.GetNextSibling() == null && firstChild.GetNodeType() == NodeType.Text)
        {
            firstChild.SetTextContent(value);
            return;
        }

        CollapseTextNodes();
        AppendChild((DomNode)GetOwnerDocument().ajlo(value));
    }

    /// <summary>
    /// Reference identity. IsSameNode calls this overridable hook.
    /// </summary>
    public virtual bool IsSameNodeCore(DomNode other)
    {
        return object.ReferenceEquals(this, other);
    }

    /// <summary>
    /// Prefix and namespace lookups all go to the object returned by the owner document's ajlj(),
    /// so they do not depend on where this node sits in the tree.
    /// </summary>
    public string LookupPrefix2(string namespaceURI)
    {
        return GetOwnerDocument().ajlj().LookupPrefix(namespaceURI);
    }

    public bool IsDefaultNamespace(string namespaceURI)
    {
        return GetOwnerDocument().ajlj().DefaultNamespace == namespaceURI;
    }

    public string LookupNamespaceUri(string prefix)
    {
        return GetOwnerDocument().ajlj().LookupNamespace(prefix);
    }

    public bool IsSameNode(DomNode other)
    {
        return IsSameNodeCore(other);
    }

    public object GetFeature(string feature, string version)
    {
        return GetOwnerDocument().GetFeature(feature, version);
    }

    /// <summary>
    /// Replaces an existing entry with the same key and returns its previous value, or adds a new
    /// entry and returns null. Keys are matched with string ==, so a null key matches an entry
    /// stored under a null key.
    /// </summary>
    public object SetUserData(string key, object data, IOperationHandler handler)
    {
        int index = this.IndexOfUserData(key);
        if (index == -1)
        {
            GetUserDataEntries().Add((new UserDataEntry(key, data, handler)));
            return null;
        }
        else
        {
            UserDataEntry old = (GetUserDataEntries())[index];
            (GetUserDataEntries())[index] = new UserDataEntry(key, data, handler);

            return old.GetValue();
        }
    }

    public object GetUserData(string key)
    {
        int index = this.IndexOfUserData(key);
        if (index != -1)
        {
            return GetUserDataEntries()[index].GetValue();
        }

        return null;
    }

    /// <summary>
    /// The base class stores no child list. Nodes that hold children override both this and
    /// SetLastChildCore; on other nodes SetLastChildCore ignores its value.
    /// </summary>
    internal virtual DomNode GetLastChildCore()
    {
        return null;
    }

    internal virtual void SetLastChildCore(DomNode lastChild)
    {
    }

    /// <summary>
    /// True when node is a proper ancestor of this one. The walk starts at the parent, so a node is
    /// not its own descendant.
    /// </summary>
    internal bool IsDescendantOf(DomNode node)
    {
        DomNode ancestorNode = this.GetParentNode();
        while (ancestorNode != null)
        {
            if (ancestorNode == node)
            {
                return true;
            }

            ancestorNode = ancestorNode.GetParentNode();
        }

        return false;
    }

    internal virtual void SetParentNode(DomNode parent)
    {
        this.parentNode = parent;
    }

    /// <summary>
    /// Removes every child, not only text nodes. The next sibling is read before each removal
    /// because RemoveChild clears the removed node's link.
    /// </summary>
    public void CollapseTextNodes()
    {
        DomNode child = GetFirstChild();
        while (child != null)
        {
            DomNode next = child.GetNextSibling();
            this.RemoveChild(child);
            child = next;
        }
    }

    /// <summary>
    /// Double-checked creation under userDataLock, so two threads that arrive together end up
    /// sharing one list.
    /// </summary>
    protected List<UserDataEntry> GetUserDataEntries()
    {
        if (userDataEntries == null)
        {
            lock (userDataLock)
            {
                if (userDataEntries == null)
                {
                    userDataEntries = new List<UserDataEntry>();
                }
            }
        }

        return userDataEntries;
    }

    private int IndexOfUserData(string key)
    {
        return GetUserDataEntries().FindIndex(entry => entry.GetName() == key);
    }

    /// <summary>
    /// Splits at the first colon. No colon, or a colon at the start or end, gives an empty prefix
    /// and the whole name as the local name. Examples: "svg:rect" gives "svg" and "rect", "a:b:c"
    /// gives "a" and "b:c", and ":x" gives "" and ":x".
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

    /// <summary>
    /// The node name and node value are the format arguments for the format string returned by
    /// PdfNamedAction.b.
    /// </summary>
    public override string ToString()
    {
        return string.Format(PdfNamedAction.b("", 13), new object[] { this.GetNodeName(), this.GetNodeValue() });
    }

    /// <summary>
    /// A registration that eventListeners.Contains reports as already present is not added again.
    /// </summary>
    public virtual void AddEventListener(string type, IPageVisitor listener, bool useCapture)
    {
        lock (this.listenerLock)
        {
            ResourceKey key = new ResourceKey(type, listener, useCapture);
            if (!eventListeners.Contains(key))
            {
                eventListeners.Add(key);
            }
        }
    }

    /// <summary>
    /// The event is cast to DomEventBase, which throws InvalidCastException for other event types.
    /// The dispatcher runs in both directions, and the result is the negation of its aqqk() value
    /// after aqqm() runs.
    /// </summary>
    public virtual bool DispatchEvent(IDomEvent evt)
    {
        EventDispatcher dispatcher = new EventDispatcher(this, (DomEventBase)evt, EventExecutionDirection.Both);
        dispatcher.aqqm();
        return !dispatcher.aqqk();
    }

    public virtual void RemoveEventListener(string type, IPageVisitor listener, bool useCapture)
    {
        lock (this.listenerLock)
        {
            ResourceKey key = new ResourceKey(type, listener, useCapture);
            if (eventListeners.Contains(key))
            {
                eventListeners.Remove(key);
            }
        }
    }

    /// <summary>
    /// Returns a new collection filled under the lock, so callers iterate a copy. Both keeps every
    /// listener for the event type, CaptureOnly keeps registrations whose IsInternal() is true, and
    /// BubblingOnly keeps those where it is false.
    /// </summary>
    internal ICollection<IPageVisitor> GetEventListeners(IDomEvent evt, EventExecutionDirection direction)
    {
        lock (this.listenerLock)
        {
            Collection<IPageVisitor> collection = new Collection<IPageVisitor>();
            foreach (ResourceKey lh in eventListeners)
            {
                if (lh.Name().Equals(evt.EventType))
                    if (direction == EventExecutionDirection.Both ||
                        direction == EventExecutionDirection.CaptureOnly && lh.IsInternal() ||
                        direction == EventExecutionDirection.BubblingOnly && !lh.IsInternal())
                        collection.Add(lh.Kind());
            }
            return collection;
        }
    }

    /// <summary>
    /// Matches on event type only and ignores direction.
    /// </summary>
    internal bool HasEventListener(IDomEvent evt)
    {
        lock (this.listenerLock)
            foreach (var l in eventListeners)
                if (l.Name().Equals(evt.EventType))
                    return true;
        return false;
    }

    #region Class
    /// <summary>
    /// One user-data record holding a key, a stored value and a handler. The key is fixed, while
    /// the value and handler can be changed.
    /// </summary>
    protected class UserDataEntry
    {
        private readonly string name;
        private object value;
        private IOperationHandler handler;

        public UserDataEntry(string key, object data, IOperationHandler handler)
        {
            this.name = key;
            this.value = data;
            this.handler = handler;
        }

        public string GetName()
        {
            return name;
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

        public void SetHandler(IOperationHandler value)
        {
            handler = value;
        }
    }
    #endregion
}
