/*
 * Keeps a tree of nodes in which each parent's children form a circular singly linked ring: a
 * child's nextSibling field points to the child after it, and the last child's field points back
 * to the first. The parent reaches the ring only through the overridable LastChildLink. The insert
 * and remove methods rewire the ring and the parent fields together, and the navigation properties
 * walk the ring, so finding the child before a node means scanning from the front. Each node also
 * has a lazily created attribute list and a lock-guarded list of event listener entries, which
 * FindCandidateEventListeners filters by event type and direction. Document-wide lookups such as
 * namespaces, features and base URI go through OwnerDocument, which climbs the parent chain.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Dom;
using LanvoDex.General.Paper.Dom.Events;

/// <summary>
/// Subclasses supply Name, Kind and Clone, and must override LastChildLink if they are to hold
/// children.
/// </summary>
internal abstract class DomNode : IEventTarget
{
    #region Protected Fields

    /// <summary>
    /// Guards only the creation of the attributes list; later reads and writes of the list take no
    /// lock.
    /// </summary>
    private readonly object attributeDictionaryLock = new object();
    private readonly object eventHandlerLock = new object();

    /// <summary>
    /// For a node built with an owner document, this starts as that document before the node is
    /// inserted anywhere; RemoveChild sets it to null.
    /// </summary>
    private DomNode parent;
    /// <summary>
    /// Points to the next child under the same parent. On the last child it points to the first
    /// child, on a lone child to itself, and it is null once the node is removed.
    /// </summary>
    private DomNode nextSibling;

    private List<AttributeEntry> attributes;
    /// <summary>
    /// Listener entries in registration order, read and changed only under eventHandlerLock.
    /// </summary>
    private readonly System.Collections.ObjectModel.Collection<EntryKey> eventListenerInfos;

    #endregion

    #region Internal Constructors

    internal DomNode()
    {
        eventListenerInfos = new System.Collections.ObjectModel.Collection<EntryKey>();
    }

    /// <summary>
    /// Throws ArgumentException on a null document; otherwise records it as the parent, so
    /// OwnerDocument resolves before insertion.
    /// </summary>
    internal DomNode(DomDocument ownerDocument)
    {
        if(ownerDocument == null)
            throw new ArgumentException();
        eventListenerInfos = new System.Collections.ObjectModel.Collection<EntryKey>();
        this.parent = ownerDocument;
    }

    #endregion

    #region Public Properties

    public abstract string Name
    { get; }

    public abstract NodeType Kind
    { get; }

    #endregion

    #region Public Methods

    public abstract DomNode Clone(bool deep);

    public virtual string NodeValue
    {
        get
        {
            return null;
        }
        set
        {
            ;
        }
    }

    public DomNode ParentNode
    {
        get
        {
            return parent;
        }
    }

    public INodeList ChildNodes
    {
        get
        {
            return new ChildNodeList(this);
        }
    }

    public DomNode FirstChild
    {
        get
        {
            // The last child's link closes the ring, so it is the first child; with no last child
            // the result is null.
            DomNode last = LastChildLink;
            if(last != null)
                return last.nextSibling;
            return null;
        }
    }

    public DomNode LastChild
    {
        get
        {
            return LastChildLink;
        }
    }

    /// <summary>
    /// Returns the child that comes before this one, found by walking the parent's ring from the
    /// first child to the node whose following child is this. Returns null for the first child, for
    /// a parentless node, and for a node its parent does not list.
    /// </summary>
    public DomNode NextSibling
    {
        get
        {
            DomNode parentNode = ParentNode;
            if(parentNode == null)
                return null;

            DomNode node = parentNode.FirstChild;
            while(node != null)
            {
                DomNode following = node.PreviousSibling;
                if(following == this)
                    return node;
                node = following;
            }

            return null;
        }
    }

    /// <summary>
    /// Returns the child that comes after this one by reading nextSibling, except that the last
    /// child's link leads back to the first child, so that case gives null. With children A, B, C,
    /// B gives C and C gives null.
    /// </summary>
    public DomNode PreviousSibling
    {
        get
        {
            DomNode parentNode = ParentNode;
            if(parentNode == null)
                return null;

            if(nextSibling == parentNode.FirstChild)
                return null;

            return nextSibling;
        }
    }

    /// <summary>
    /// Separate from the list used by SetAttribute, so HasAttributes stays false on a base node
    /// even after SetAttribute.
    /// </summary>
    public virtual NamespaceCollection Attributes
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// The document that owns this node; a document returns itself.
    /// </summary>
    public DomDocument OwnerDocument
    {
        get
        {
            if(Kind == NodeType.Document)
                return (DomDocument)this;
            // Needs a parent chain that reaches a document; a node detached by RemoveChild has a
            // null parent, and this call dereferences it.
            return ParentNode.OwnerDocument;
        }
    }

    /// <summary>
    /// Puts newChild just before refChild and appends when refChild is null. It rejects this node
    /// itself, anything on this node's parent chain, a refChild under another parent and a newChild
    /// from another document.
    /// </summary>
    public DomNode InsertBefore(DomNode newChild, DomNode refChild)
    {
        if(this == newChild)
            throw new ArgumentException();
        if(IsAncestorOf(newChild))
            throw new ArgumentException();
        if(refChild == null)
            return AppendChild(newChild);
        if(refChild.ParentNode != this)
            throw new ArgumentException();
        if(newChild == refChild)
            return newChild;

        DomDocument newDocument = newChild.OwnerDocument;
        DomDocument ownDocument = OwnerDocument;
        if(newDocument != null && newDocument != ownDocument)
            throw new ArgumentException();

        // Detaching first keeps a node out of two rings; if newChild is already a child here, the
        // ring shrinks before the new position is used.
        if(newChild.ParentNode != null)
            newChild.ParentNode.RemoveChild(newChild);

        // Nothing precedes the first child, so the last child's link is repointed and newChild
        // becomes the first child.
        if(refChild == FirstChild)
        {
            newChild.nextSibling = refChild;
            LastChildLink.nextSibling = newChild;
            newChild.SetParentNode(this);
            return newChild;
        }

        // NextSibling gives the child before refChild. For children A, B, C with refChild C,
        // preceding is B, and the result is A, B, newChild, C.
        DomNode preceding = refChild.NextSibling;
        newChild.nextSibling = refChild;
        preceding.nextSibling = newChild;
        newChild.SetParentNode(this);
        return newChild;
    }

    /// <summary>
    /// Runs the same checks as InsertBefore but places newChild just after refChild; a null
    /// refChild appends.
    /// </summary>
    public virtual DomNode InsertChildBefore(DomNode newChild, DomNode refChild)
    {
        if(this == newChild)
            throw new ArgumentException();
        if(IsAncestorOf(newChild))
            throw new ArgumentException();
        if(refChild == null)
            return AppendChild(newChild);
        if(refChild.ParentNode != this)
            throw new ArgumentException();
        if(newChild == refChild)
            return newChild;

        DomDocument newDocument = newChild.OwnerDocument;
        DomDocument ownDocument = OwnerDocument;
        if(newDocument != null && newDocument != ownDocument)
            throw new ArgumentException();

        if(newChild.ParentNode != null)
            newChild.ParentNode.RemoveChild(newChild);

        // After the last child, newChild takes over the ring-closing link to the first child and
        // becomes LastChildLink. For children A, B with refChild B, the result is A, B, newChild.
        if(refChild == LastChildLink)
        {
            DomNode first = FirstChild;
            refChild.nextSibling = newChild;
            newChild.nextSibling = first;
            LastChildLink = newChild;
            newChild.SetParentNode(this);
            return newChild;
        }

        DomNode following = refChild.nextSibling;
        refChild.nextSibling = newChild;
        newChild.nextSibling = following;
        newChild.SetParentNode(this);
        return newChild;
    }

    /// <summary>
    /// Reads the child after oldChild before removing it, because removal clears oldChild's links.
    /// Inserting newChild before that child, or appending when oldChild was last, leaves newChild
    /// in oldChild's place.
    /// </summary>
    public DomNode ReplaceChild(DomNode newChild, DomNode oldChild)
    {
        DomNode following = oldChild.PreviousSibling;
        RemoveChild(oldChild);
        InsertBefore(newChild, following);
        return oldChild;
    }

    /// <summary>
    /// Throws ArgumentException when oldChild's parent is not this node.
    /// </summary>
    public DomNode RemoveChild(DomNode oldChild)
    {
        if(oldChild.ParentNode != this)
            throw new ArgumentException();

        // If the first child is also the last, the node becomes empty; otherwise the last child
        // links to the second child.
        if(oldChild == FirstChild)
        {
            if(oldChild == LastChildLink)
                LastChildLink = null;
            else
                LastChildLink.nextSibling = oldChild.nextSibling;
        }
        else if(oldChild == LastChildLink)
        {
            // The child before the removed last child links to the first child and becomes
            // LastChildLink. NextSibling is read while oldChild still has its parent.
            DomNode preceding = oldChild.NextSibling;
            preceding.nextSibling = oldChild.nextSibling;
            LastChildLink = preceding;
        }
        else if(oldChild.NextSibling != null)
        {
            DomNode preceding = oldChild.NextSibling;
            preceding.nextSibling = oldChild.nextSibling;
        }

        // A node whose parent field names this node but that is not in the ring, such as one just
        // created with its owner document as parent, matches no branch above and is only reset
        // here. This is how AppendChild detaches such nodes.
        oldChild.nextSibling = null;
        oldChild.SetParentNode(null);
        return oldChild;
    }

    /// <summary>
    /// The owner check rejects newChild only when newChild is itself a document other than this
    /// node's owner.
    /// </summary>
    public DomNode AppendChild(DomNode newChild)
    {
        if(this == newChild)
            throw new ArgumentException();
        if(IsAncestorOf(newChild))
            throw new ArgumentException();

        if(newChild.ParentNode != null)
            newChild.ParentNode.RemoveChild(newChild);

        DomDocument newDocument = newChild as DomDocument;
        DomDocument ownDocument = OwnerDocument;
        if(newDocument != null && newDocument != ownDocument)
            throw new ArgumentException();

        DomNode last = LastChildLink;
        DomNode node = newChild;
        if(last != null)
        {
            node.nextSibling = last.nextSibling;
            last.nextSibling = node;
            LastChildLink = node;
            node.SetParentNode(this);
        }
        else
        {
            // A first child links to itself, forming a one-element ring in which it is both first
            // and last.
            node.nextSibling = node;
            LastChildLink = node;
            node.SetParentNode(this);
        }
        return newChild;
    }

    public bool HasChildNodes()
    {
        return LastChildLink != null;
    }

    public bool HasFeature(string feature, string version)
    {
        return OwnerDocument.HasFeature(feature, version);
    }

    public virtual string LocalName
    {
        get
        {
            return null;
        }
    }

    public virtual string Prefix
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    public virtual string NamespaceUri
    {
        get
        {
            return null;
        }
    }

    public bool HasAttributes()
    {
        return ((Attributes != null) && (Attributes.Count != 0));
    }

    public virtual string BaseUri
    {
        get
        {
            return OwnerDocument.BaseUri;
        }
    }

    /// <summary>
    /// Comments and processing instructions give their value; documents, doctypes and notations
    /// give null. Other nodes join, in order, the text of their CDATA, text and element children,
    /// recursing into elements and skipping other kinds. A node with no children gives an empty
    /// string.
    /// </summary>
    public virtual string TextContent
    {
        get
        {
            if(Kind == NodeType.Comment || Kind == NodeType.ProcessingInstruction)
                return NodeValue;

            if(Kind == NodeType.Document || Kind == NodeType.DocumentType || Kind == NodeType.Notation)
                return null;

            DomNode node = FirstChild;
            if(node == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            while(node != null)
            {
                if(node.Kind == NodeType.CDATA || node.Kind == NodeType.Text || node.Kind == NodeType.Element)
                    sb.Append(node.TextContent);
                node = node.PreviousSibling;
            }

            return sb.ToString();
        }
        set
        {
            DomNode first = FirstChild;
            // Only when the single child is a text node is it updated in place. Otherwise all
            // children are removed and one text node from the owner document is appended.
            if(first != null && first.PreviousSibling == null && first.Kind == NodeType.Text)
            {
                first.TextContent = value;
                return;
            }

            ClearChildren();
            AppendChild(OwnerDocument.CreateTextNode(value));
        }
    }

    public virtual bool IsSameNode(DomNode other)
    {
        return object.ReferenceEquals(this, other);
    }

    /// <summary>
    /// Namespace lookups use the owner document's one NamespaceManager, so every node in a document
    /// gets the same answer wherever it sits.
    /// </summary>
    public string LookupPrefix2(string namespaceUri)
    {
        return OwnerDocument.NamespaceManager.LookupPrefix(namespaceUri);
    }

    public bool IsDefaultNamespace(string namespaceUri)
    {
        return OwnerDocument.NamespaceManager.DefaultNamespace == namespaceUri;
    }

    public string LookupNamespaceUri(string prefix)
    {
        return OwnerDocument.NamespaceManager.LookupNamespace(prefix);
    }

    /// <summary>
    /// Goes through the virtual IsSameNode so overrides apply.
    /// </summary>
    public bool IsSameNodeAs(DomNode other)
    {
        return IsSameNode(other);
    }

    public object GetFeature(string feature, string version)
    {
        return OwnerDocument.GetFeature(feature, version);
    }

    /// <summary>
    /// Adds an entry and returns null when the name is absent. Otherwise it swaps in a new entry at
    /// the same index and returns the previous value, which can itself be null.
    /// </summary>
    public object SetAttribute(string name, object value, AttributeTypeInfo info)
    {
        int index = FindAttribute(name);
        if(index == -1)
        {
            GetOrCreateAttributes.Add(new AttributeEntry(name, value, info));
            return null;
        }

        AttributeEntry old = GetOrCreateAttributes[index];
        GetOrCreateAttributes[index] = new AttributeEntry(name, value, info);
        return old.Value;
    }

    /// <summary>
    /// Returns null both for a missing name and for a stored null; the lookup creates an empty list
    /// if none exists.
    /// </summary>
    public object GetAttribute(string name)
    {
        int index = FindAttribute(name);
        if(index != -1)
            return GetOrCreateAttributes[index].Value;
        return null;
    }

    public void ClearChildren()
    {
        // The following child is read before RemoveChild clears the node's link and parent;
        // reading it afterwards would end the loop after one node.
        DomNode node = FirstChild;
        while(node != null)
        {
            DomNode following = node.PreviousSibling;
            RemoveChild(node);
            node = following;
        }
    }

    /// <summary>
    /// Name and NodeValue are passed as the format arguments to a format string returned by a
    /// helper call.
    /// </summary>
    public override string ToString()
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 11), Name, NodeValue);
    }

    #endregion

    #region Internal Properties

    /// <summary>
    /// The base getter returns null and the setter discards its value, so a node that does not
    /// override both reports no children.
    /// </summary>
    internal virtual DomNode LastChildLink
    {
        get
        {
            return null;
        }
        set
        {
        }
    }

    protected List<AttributeEntry> GetOrCreateAttributes
    {
        get
        {
            // The outer test skips the lock once the list exists; the inner test stops two racing
            // callers from each creating a list.
            if(this.attributes == null)
            {
                lock(attributeDictionaryLock)
                {
                    if(this.attributes == null)
                        this.attributes = new List<AttributeEntry>();
                }
            }

            return attributes;
        }
    }

    #endregion

    #region internal methods

    /// <summary>
    /// Returns true when node appears on this node's parent chain, so the insert methods refuse to
    /// place an ancestor beneath this node.
    /// </summary>
    internal bool IsAncestorOf(DomNode node)
    {
        DomNode current = ParentNode;
        while(current != null)
        {
            if(current == node)
                return true;
            current = current.ParentNode;
        }
        return false;
    }

    internal virtual void SetParentNode(DomNode parentNode)
    {
        parent = parentNode;
    }

    private int FindAttribute(string name)
    {
        return GetOrCreateAttributes.FindIndex(delegate(AttributeEntry attr)
        {
            return attr.Name == name;
        });
    }

    /// <summary>
    /// Splits at the first colon. With no colon, or a colon first or last, the prefix is empty and
    /// the local part is the whole name: "svg:rect" gives "svg" and "rect", "a:b:c" gives "a" and
    /// "b:c", and "x:" gives "" and "x:". A null name throws NullReferenceException.
    /// </summary>
    internal static void SplitName(string name, out string prefix, out string local)
    {
        int index = name.IndexOf(':');
        if(index == -1 || index == 0 || index == name.Length - 1)
        {
            prefix = string.Empty;
            local = name;
            return;
        }

        prefix = name.Substring(0, index);
        local = name.Substring(index + 1);
    }

    #endregion

    #region event methods

    /// <summary>
    /// An entry equal, under EntryKey's equality, to one already registered is not added twice.
    /// </summary>
    public virtual void AddEventListener(string type, IEventListener listener, bool useCapture)
    {
        lock(eventHandlerLock)
        {
            EntryKey info = new EntryKey(type, listener, useCapture);
            if(!eventListenerInfos.Contains(info))
                eventListenerInfos.Add(info);
        }
    }

    /// <summary>
    /// Casts the event to DispatchContext, so other IDomEvent types throw InvalidCastException.
    /// Returns false when immediate propagation was stopped.
    /// </summary>
    public virtual bool DispatchEvent(IDomEvent evt)
    {
        EventDispatcher dispatcher = new EventDispatcher(this, (DispatchContext)evt, EventExecutionDirection.Both);
        dispatcher.Dispatch();
        return !dispatcher.IsImmediatePropagationStopped;
    }

    public virtual void RemoveEventListener(string type, IEventListener listener, bool useCapture)
    {
        lock(eventHandlerLock)
        {
            EntryKey info = new EntryKey(type, listener, useCapture);
            if(eventListenerInfos.Contains(info))
                eventListenerInfos.Remove(info);
        }
    }

    /// <summary>
    /// Keeps entries whose name equals the event type. Both takes every match; otherwise entries
    /// with IgnoreCase2 go only to CaptureOnly and the rest only to BubbleOnly. The result is a new
    /// collection filled under the lock, so callers iterate it after the lock is released.
    /// </summary>
    internal System.Collections.Generic.ICollection<IEventListener> FindCandidateEventListeners(IDomEvent evt, EventExecutionDirection eventExecutionDirection)
    {
        lock(eventHandlerLock)
        {
            System.Collections.ObjectModel.Collection<IEventListener> result = new System.Collections.ObjectModel.Collection<IEventListener>();

            foreach(EntryKey current in eventListenerInfos)
            {
                if(!(current.Name2.Equals(evt.Type)))
                    continue;

                if(eventExecutionDirection == EventExecutionDirection.Both)
                {
                    result.Add(current.Target2);
                }
                else if(current.IgnoreCase2)
                {
                    if(eventExecutionDirection == EventExecutionDirection.CaptureOnly)
                        result.Add(current.Target2);
                }
                else
                {
                    if(eventExecutionDirection == EventExecutionDirection.BubbleOnly)
                        result.Add(current.Target2);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// True when any entry matches the event type, whatever its direction flag.
    /// </summary>
    internal bool HasEventListener(IDomEvent evt)
    {
        lock(eventHandlerLock)
        {
            foreach(EntryKey current in eventListenerInfos)
            {
                if((current.Name2.Equals(evt.Type)))
                    return true;
            }
            return false;
        }
    }

    #endregion

    protected class AttributeEntry
    {
        private readonly string name;
        private object value;
        private AttributeTypeInfo info;

        public AttributeEntry(string name, object value, AttributeTypeInfo info)
        {
            this.name = name;
            this.value = value;
            this.info = info;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        public AttributeTypeInfo Info
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
            }
        }
    }
}
