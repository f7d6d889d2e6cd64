/*
 * Implements an abstract tree node whose children form a circular singly linked ring: each child's
 * nextSibling points to the following child, and the last child points back to the first. The
 * parent remembers only its last child, through GetLastChild and SetLastChild, which container
 * subclasses override. The insert, append and remove methods first validate their arguments, then
 * rewire that ring and reset the parent link. Document-wide queries, such as namespaces, features
 * and base URI, walk up the parent chain to the owning document. Each node also keeps a lazily
 * created user-data list and a lock-guarded list of event listeners that event dispatch reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using LanvoDex.General.Paper.Dom.Events;

/// <summary>
/// Subclasses supply the name, the type and cloning, and container types add storage for the last
/// child; everything else about tree shape is built here on top of parent and nextSibling.
/// </summary>
internal abstract class Node : DomObject
{
    #region Fields

    /// <summary>
    /// Stays null until GetProperties first needs it, so nodes that never store user data pay
    /// nothing for the list.
    /// </summary>
    private System.Collections.Generic.List<UserDataEntry> userData;
    /// <summary>
    /// Every read and write of this collection happens inside eventListenersLock.
    /// </summary>
    private readonly System.Collections.ObjectModel.Collection<EventListenerEntry> eventListeners =
        new System.Collections.ObjectModel.Collection<EventListenerEntry>();
    /// <summary>
    /// Holds the containing node, or the owner document when the node was built with one and not
    /// yet inserted; OwnerDocument relies on this chain ending at a Document.
    /// </summary>
    private Node parent;
    /// <summary>
    /// Link in the parent's circular ring: the last child's value is the first child, so it is only
    /// null for a node that sits in no ring.
    /// </summary>
    private Node nextSibling;
    private readonly object userDataLock = new object();
    private readonly object eventListenersLock = new object();

    #endregion

    #region Constructors
    #region Protected constructor
    /// <summary>
    /// Abstract members implemented per node kind; NodeType drives OwnerDocument, InnerText and the
    /// child filtering in the text getter.
    /// </summary>
    public abstract string  LocalName() ;
    public abstract LanvoDex.General.Paper.Dom.NodeType NodeType();
    public abstract Node Clone(bool deep);
    /// <summary>
    /// Initializes a new instance of the <see cref="Node" />
    /// class.
    /// </summary>
    internal Node() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="Node" />
    /// class.
    /// </summary>
    /// <param name="owner">Owner document.</param>
    internal Node(Document2 owner)
    {
        // A null owner is rejected because OwnerDocument would otherwise walk into a null parent.
        if (owner == null)
        {
            throw new System.ArgumentException ();
        }

        // The owner is stored as the parent so OwnerDocument can resolve it before the node is
        // placed anywhere in the tree.
        parent = owner;
    }
    #endregion
    #endregion

    #region Virtual methods
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual string  NodeValue() { return null; }
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual void    NodeValue(string value) { }
    [System.Runtime.CompilerServices.SpecialName]
    public  Node ParentNode() { return parent; }
    /// <summary>
    /// Wraps this node in a fresh ChildNodeList on every call rather than caching one.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public  NodeList        ChildNodes()   { return new ChildNodeList(this); }
    [System.Runtime.CompilerServices.SpecialName]
    public  Node FirstChild()
    {
        // The ring makes the first child one step after the last, so no separate first-child field
        // is needed. Example: children A, B, C give last = C and C.nextSibling = A.
        Node lastChild = GetLastChild();
        if (lastChild != null)
        {
            return lastChild.nextSibling;
        }
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public  Node LastChild() { return GetLastChild(); }
    /// <summary>
    /// Walks from the first child until it finds the node whose successor is this one, so the cost
    /// grows with the sibling count. The first child gets null because the walk stops at the last
    /// child.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public  Node PreviousSibling()
    {
        Node owner = ParentNode();
        if (owner == null)
        {
            return null;
        }
        Node node = owner.FirstChild();
        while (node != null)
        {
            Node next = node.NextSibling();
            if (next == this)
            {
                return node;
            }
            node = next;
        }
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public  Node NextSibling()
    {
        Node owner = ParentNode();
        if (owner != null)
        {
            // The last child's stored link wraps around to the first child; comparing against
            // FirstChild turns that wrap into null. With A, B, C, C's link is A, so C reports no
            // next sibling.
            if (owner.FirstChild() != nextSibling)
            {
                return nextSibling;
            }
        }
        return null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual NamedNodeMap CreateNavigator() { return null; }
    /// <summary>
    /// Returns itself for a Document; any other node recurses through its parents, so a node whose
    /// chain never reaches a Document ends in a NullReferenceException.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public Document2 OwnerDocument()
    {
        if (NodeType() == LanvoDex.General.Paper.Dom.NodeType.Document)
        {
            return (Document2) this;
        }
        return ParentNode().OwnerDocument();
    }
    /// <summary>
    /// Rejects inserting a node into itself or into one of its own descendants, since either would
    /// make the parent chain cyclic.
    /// </summary>
    public  Node InsertBefore(Node newChild, Node refChild)
    {
        if (this == newChild)
        {
            throw new System.ArgumentException ();
        }
        if (IsDescendantOf(newChild))
        {
            throw new System.ArgumentException ();
        }
        // A null reference node means append at the end, matching AppendChild.
        if (refChild == null)
        {
            return AppendChild(newChild);
        }
        if (refChild.ParentNode() != this)
        {
            throw new System.ArgumentException ();
        }
        if (newChild == refChild)
        {
            return newChild;
        }
        Document2 owner = newChild.OwnerDocument();
        Document2 other = OwnerDocument();
        // A newChild with no owner document passes this check; only a different document is
        // refused.
        if (owner != null && owner != other)
        {
            throw new System.ArgumentException ();
        }
        // Detaching first keeps newChild from sitting in two rings at once.
        if (newChild.ParentNode() != null)
        {
            newChild.ParentNode().RemoveChild(newChild);
        }
        // Middle or last position: find the node before refChild and splice newChild between them.
        // With A, B, C and refChild B, A.next becomes N and N.next becomes B.
        if (refChild != FirstChild())
        {
            Node oldPrevious = refChild.PreviousSibling();
            newChild.nextSibling = refChild;
            oldPrevious.nextSibling = newChild;
            newChild.SetParent(this);
            return newChild;
        }
        // refChild is the first child, so newChild becomes the new first by making the last child
        // point to it; the last child itself is unchanged.
        newChild.nextSibling = refChild;
        GetLastChild().nextSibling = newChild;
        newChild.SetParent(this);
        return newChild;
    }
    /// <summary>
    /// Runs the same checks as InsertBefore, then places newChild directly after refChild.
    /// </summary>
    public  virtual Node InsertAfter(Node newChild, Node refChild)
    {
        if (this == newChild)
        {
            throw new System.ArgumentException ();
        }
        if (IsDescendantOf(newChild))
        {
            throw new System.ArgumentException ();
        }
        if (refChild == null)
        {
            return AppendChild(newChild);
        }
        if (refChild.ParentNode() != this)
        {
            throw new System.ArgumentException ();
        }
        if (newChild == refChild)
        {
            return newChild;
        }
        Document2 owner = newChild.OwnerDocument();
        Document2 other = OwnerDocument();
        if (owner != null && owner != other)
        {
            throw new System.ArgumentException ();
        }
        if (newChild.ParentNode() != null)
        {
            newChild.ParentNode().RemoveChild(newChild);
        }
        if (refChild != GetLastChild())
        {
            // refChild is not last, so splicing after it leaves the last-child pointer alone.
            Node following = refChild.nextSibling;
            refChild.nextSibling = newChild;
            newChild.nextSibling = following;
            newChild.SetParent(this);
            return newChild;
        }
        // The first child must be read before refChild.nextSibling is overwritten, because
        // FirstChild is defined as the last child's link and refChild is that last child.
        Node firstChild = FirstChild();
        refChild.nextSibling = newChild;
        newChild.nextSibling = firstChild;
        // newChild now closes the ring, so it becomes the recorded last child.
        SetLastChild(newChild);
        newChild.SetParent(this);
        return newChild;
    }
    public  Node ReplaceChild(Node newChild, Node oldChild)
    {
        // The following sibling must be captured before removal, because RemoveChild clears
        // oldChild.nextSibling. When oldChild was last, n is null and InsertBefore appends.
        Node n = oldChild.NextSibling();
        RemoveChild(oldChild);
        InsertBefore(newChild, n);
        return oldChild;
    }
    /// <summary>
    /// Handles three cases: the first child (only child or not), the last child, and a middle
    /// child. Each one keeps the ring closed and the last-child pointer accurate.
    /// </summary>
    public  Node RemoveChild(Node oldChild)
    {
        if (oldChild.ParentNode() != this)
        {
            throw new System.ArgumentException ();
        }
        if (oldChild == FirstChild())
        {
            // Removing the only child leaves an empty list.
            if (oldChild == GetLastChild())
            {
                SetLastChild(null);
            }
            else
            {
                // Removing the first of several: the last child now points past it to the new
                // first child.
                GetLastChild().nextSibling = oldChild.nextSibling;
            }
        }
        else if (oldChild == GetLastChild())
        {
            // Removing the last child: its predecessor inherits the wrap-around link to the first
            // child and becomes the new last.
            Node previous = oldChild.PreviousSibling();
            previous.nextSibling = oldChild.nextSibling;
            SetLastChild(previous);
        }
        else
        {
            Node previous = oldChild.PreviousSibling();
            if (previous != null)
            {
                previous.nextSibling = oldChild.nextSibling;
            }
        }
        // The detached node drops both its ring link and its parent, so it no longer reports
        // siblings.
        oldChild.nextSibling = null;
        oldChild.SetParent(null);
        return oldChild;
    }
    /// <summary>
    /// Adds newChild as the new last child after the same self and ancestor checks as the insert
    /// methods.
    /// </summary>
    public  Node AppendChild(Node newChild)
    {
        if (this == newChild)
        {
            throw new System.ArgumentException ();
        }
        if (IsDescendantOf(newChild))
        {
            throw new System.ArgumentException ();
        }
        // Removal happens before GetLastChild is read, so re-appending a node that is already this
        // node's last child sees the shortened list.
        if (newChild.ParentNode() != null)
        {
            newChild.ParentNode().RemoveChild(newChild);
        }
        // Only a newChild that is itself a Document of a different owner is rejected here.
        Document2 ownerDocb = newChild as Document2;
        Document2 docb = OwnerDocument();
        if (ownerDocb != null && ownerDocb != docb)
        {
            throw new System.ArgumentException ();
        }
        Node lastChild = GetLastChild();
        if (lastChild == null)
        {
            // First child: a single node forms a ring pointing to itself.
            newChild.nextSibling = newChild;
        }
        else
        {
            // Example: with A, B (B.next = A), appending C sets C.next = A, B.next = C, and then C
            // becomes the last child.
            newChild.nextSibling = lastChild.nextSibling;
            lastChild.nextSibling = newChild;
        }
        SetLastChild(newChild);
        newChild.SetParent(this);
        return newChild;
    }
    public  bool  HasChildNodes()
    {
        // With the base GetLastChild always null, nodes that do not override it always report no
        // children.
        return !(GetLastChild() == null);
    }
    public bool HasAttribute(string namespaceUri, string localName)
    {
        // Delegates to the owner document, so the answer does not depend on which node is asked.
        return OwnerDocument().HasAttribute(namespaceUri, localName);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual string  NamespaceUri() { return null; }
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual string  Prefix() { return null; }
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual void    Prefix(string prefix) { }
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual string  TextContent() { return null; }
    public  bool  HasAttributes()
    {
        // The base CreateNavigator returns null, so only subclasses that return a map can report
        // attributes.
        if (CreateNavigator() != null)
        {
            return !(CreateNavigator().Count() == 0);
        }
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual string  BaseUri() { return OwnerDocument().BaseUri(); }
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual string InnerText()
    {
        LanvoDex.General.Paper.Dom.NodeType nodeType = NodeType();
        if (nodeType == LanvoDex.General.Paper.Dom.NodeType.Comment
            || nodeType == LanvoDex.General.Paper.Dom.NodeType.ProcessingInstruction)
        {
            return NodeValue();
        }
        if (nodeType == LanvoDex.General.Paper.Dom.NodeType.Document
            || nodeType == LanvoDex.General.Paper.Dom.NodeType.DocumentType
            || nodeType == LanvoDex.General.Paper.Dom.NodeType.Notation)
        {
            return null;
        }
        Node child = FirstChild();
        if (child == null)
        {
            return string.Empty;
        }
        System.Text.StringBuilder buf = new System.Text.StringBuilder();
        while (child != null)
        {
            LanvoDex.General.Paper.Dom.NodeType childType = child.NodeType();
            if (childType == LanvoDex.General.Paper.Dom.NodeType.CDATA
                || childType == LanvoDex.General.Paper.Dom.NodeType.Text
                || childType == LanvoDex.General.Paper.Dom.NodeType.Element)
            {
                // Comment and processing-instruction children are skipped, so their content never
                // shows up in an element's text.
                buf.Append(child.InnerText());
            }
            child = child.NextSibling();
        }
        return buf.ToString();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public  virtual void InnerText(string value)
    {
        // A lone Text child is updated in place, which keeps that node's identity.
        Node child = FirstChild();
        if (child != null
            && child.NextSibling() == null
            && child.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Text)
        {
            child.InnerText(value);
            return;
        }
        // Otherwise every existing child is dropped and replaced with one new text node made by
        // the owner document.
        RemoveAllChildren();
        AppendChild(OwnerDocument().CreateTextNode(value));
    }
    public  virtual bool IsSameNode(Node other)
    {
        return object.ReferenceEquals (this, other);
    }
    /// <summary>
    /// The prefix, namespace and default-namespace lookups all ask the owner document's namespace
    /// manager, ignoring this node's position in the tree.
    /// </summary>
    public string LookupPrefix2(string namespaceUri)
    {
        return OwnerDocument().GetNamespaceManager().LookupPrefix(namespaceUri);
    }
    public bool IsDefaultNamespace(string namespaceUri)
    {
        return OwnerDocument().GetNamespaceManager().DefaultNamespace == namespaceUri;
    }
    public string LookupNamespaceUri(string prefix)
    {
        return OwnerDocument().GetNamespaceManager().LookupNamespace(prefix);
    }
    public bool HasSameNode(Node other)
    {
        return IsSameNode(other);
    }
    public object GetFeature(string feature, string version)
    {
        return OwnerDocument().GetFeature(feature, version);
    }
    /// <summary>
    /// Returns the previous value for the key, or null when the key is new. A changed key gets a
    /// new entry object in the same slot rather than having the old entry mutated.
    /// </summary>
    public object SetUserData(string key, object data, UserDataHandler handler)
    {
        int i = IndexOfUserData(key);
        if (-1 == i)
        {
            GetProperties().Add(new UserDataEntry(key, data, handler));
            return null;
        }
        UserDataEntry parameter = GetProperties()[i];
        GetProperties()[i] = new UserDataEntry(key, data, handler);
        return parameter.Value();
    }
    public object GetUserData(string key)
    {
        // A missing key and a key stored with a null value both give null.
        int i = IndexOfUserData(key);
        if (i != -1)
        {
            return GetProperties()[i].Value();
        }
        return null;
    }
    #endregion

    #region Internal virtual methods
    [System.Runtime.CompilerServices.SpecialName]
    internal  virtual Node GetLastChild() { return null; }
    [System.Runtime.CompilerServices.SpecialName]
    internal  virtual void    SetLastChild(Node lastChild) { }
    /// <summary>
    /// Climbs this node's parent chain looking for ancestor; the insert and append methods pass the
    /// incoming child here to block cycles.
    /// </summary>
    internal  bool          IsDescendantOf(Node ancestor)
    {
        Node node = ParentNode();
        while (node != null)
        {
            if (node == ancestor)
            {
                return true;
            }
            node = node.ParentNode();
        }
        return false;
    }
    internal virtual void SetParent(Node newParent)
    {
        parent = newParent;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// The successor is saved before each removal because RemoveChild clears the removed node's
    /// link.
    /// </summary>
    public  void RemoveAllChildren()
    {
        Node next = FirstChild();
        while (next != null)
        {
            Node newFirst = next.NextSibling();
            RemoveChild(next);
            next = newFirst;
        }
    }
    #endregion

    #region Protected properties
    [System.Runtime.CompilerServices.SpecialName]
    protected  System.Collections.Generic.List<UserDataEntry> GetProperties()
    {
        if (userData == null)
        {
            lock (userDataLock)
            {
                if (userData == null)
                {
                    userData = new System.Collections.Generic.List<UserDataEntry>();
                }
            }
        }
        return userData;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Finds the first entry whose key equals key by string value; a null key matches an entry
    /// stored under null.
    /// </summary>
    private int IndexOfUserData(string key)
    {
        UserDataKeyMatcher parameter = new UserDataKeyMatcher();
        parameter.targetKey = key;
        return GetProperties().FindIndex(parameter.Matches);
    }
    #endregion

    #region Internal static methods
    /// <summary>
    /// Splits at the first colon. A colon at index 0 or at the end, or no colon at all, gives an
    /// empty prefix and the whole name. Examples: "xs:int" gives "xs" and "int"; "a:b:c" gives "a"
    /// and "b:c"; ":a" and "a:" stay whole.
    /// </summary>
    internal static void SplitQualifiedName(string qualifiedName, out string prefix, out string localName)
    {
        // Despite the variable's name, this holds the index of the first colon.
        int length = qualifiedName.IndexOf(':');
        switch (length)
        {
            case -1:
            case 0:
            {
                prefix = string.Empty;
                localName = qualifiedName;
                break;
            }
            default:
            {
                if ((qualifiedName.Length - 1) == length)
                {
                    prefix = string.Empty;
                    localName = qualifiedName;
                    break;
                }
                prefix = qualifiedName.Substring(0, length);
                localName = qualifiedName.Substring(length + 1);
                break;
            }
        }
    }
    #endregion
    
    #region toString

    public override string ToString()
    {
        
        // LocalName() and NodeValue() are passed as arguments to the format string returned by the
        // call.
        return string.Format(global::LanvoDex.Actions.PdfNamedAction.b("鏉蜨嵩龲ࠬ㯄駦钪ϴ霤㥓劀ዛ㖂苄覿趆穈齊ݼ㞶麻䕴貸メ磐㋂郾趞髒", 12), LocalName (), NodeValue());
    }

    #endregion

    #region IEventProcessor and IEventTarget implementation
    /// <summary>
    /// Registers an event processor for the named event on this node.
    /// </summary>
    /// <param name="eventName">The event name.</param>
    /// <param name="processor">The processor to execute when the event
    /// is raised on this node.</param>
    /// <param name="useCapture">If <b>true</b>, the processor is registered
    /// for the capture phase; otherwise for the bubbling phase.</param>
    public virtual void AddEventListener(string eventName, EventProcessor processor, bool useCapture)
    {
        // An entry that Contains reports as already present, by EventListenerEntry's equality, is
        // not added again, so repeated registrations do not pile up.
        lock (eventListenersLock)
        {
            EventListenerEntry pair = new EventListenerEntry(eventName, processor, useCapture);
            if (eventListeners.Contains(pair))
            {
                return;
            }
            eventListeners.Add(pair);
        }
    }

    /// <summary>
    /// Dispatches an event into the event model, causing the registered
    /// event processors to be executed.
    /// </summary>
    /// <param name="evt">The event to be dispatched.</param>
    /// <returns><b>True</b> unless immediate propagation of the event
    /// was stopped, otherwise <b>false</b>.</returns>
    public virtual bool DispatchEvent(Event evt)
    {
        // The double cast through object compiles for any Event, but it throws
        // InvalidCastException at run time when evt is not an EventDispatcher. The context is set
        // to run both phases, starting from this node.
        EventDispatchContext eventDispatcher = new EventDispatchContext(this, (EventDispatcher)(object)evt, LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both);
        eventDispatcher.CanInvokeAtTarget();
        // The result depends only on whether immediate propagation was stopped during the call.
        return !eventDispatcher.ImmediatePropagationStopped;
    }

    /// <summary>
    /// Removes a registered event processor from this node.
    /// </summary>
    /// <param name="eventName">The event name.</param>
    /// <param name="processor">The processor to remove.</param>
    /// <param name="useCapture">Specifies whether or not the processor was
    /// registered for the capture phase - a <b>true</b>
    /// value indicates that it was; a <b>false</b> value indicates that
    /// it wasn't.</param>
    public virtual void RemoveEventListener(string eventName, EventProcessor processor, bool useCapture)
    {
        // Equality is judged on the rebuilt name, processor and capture triple, so the flag must
        // match the one used at registration.
        lock (eventListenersLock)
        {
            EventListenerEntry pair = new EventListenerEntry(eventName, processor, useCapture);
            if (!eventListeners.Contains(pair))
            {
                return;
            }
            eventListeners.Remove(pair);
        }
    }
    #endregion

    #region Internal methods
    /// <summary>
    /// Returns a new collection built under the lock, so callers can run the processors without
    /// holding it. Entries must match the event type, and capture listeners are included for
    /// CaptureOnly or Both, other listeners for BubbleOnly or Both, in registration order.
    /// </summary>
    internal System.Collections.Generic.ICollection<EventProcessor> CollectEventListeners(Event evt, LanvoDex.General.Paper.Dom.Events.EventExecutionDirection direction)
    {
        lock (eventListenersLock)
        {
            System.Collections.ObjectModel.Collection<EventProcessor> collection = new System.Collections.ObjectModel.Collection<EventProcessor>();
            foreach (EventListenerEntry eventTargetEventProcessorPair in eventListeners)
            {
                if (eventTargetEventProcessorPair.EventName().Equals(evt.Type()))
                {
                    if ((eventTargetEventProcessorPair.UseCapture()) && (direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly || direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both))
                    {
                        collection.Add(eventTargetEventProcessorPair.Processor());
                    }
                    else
                    {
                        if (!(eventTargetEventProcessorPair.UseCapture()) && (direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.BubbleOnly || direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both))
                        {
                            collection.Add(eventTargetEventProcessorPair.Processor());
                        }
                    }
                }
            }
            return collection;
        }
    }
    
    /// <summary>
    /// Matches on event name alone, ignoring the capture flag, so any listener for the type counts.
    /// </summary>
    internal bool HasEventListener(Event evt)
    {
        lock (eventListenersLock)
        {
            foreach (EventListenerEntry eventTargetEventProcessorPair in eventListeners)
            {
                if (eventTargetEventProcessorPair.EventName().Equals(evt.Type()))
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion

    #region Nested type: UserDataEntry
    /// <summary>
    /// Stores a key, value and data handler for user data storage per
    /// node.
    /// </summary>
    protected class UserDataEntry
    {
        #region Fields
        /// <summary>
        /// The key is fixed at construction; the value and handler have setters.
        /// </summary>
        private readonly string entryKey;
        private object entryValue;
        private UserDataHandler entryHandler;
        #endregion

        #region Constructors
        #region Internal constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UserDataEntry" />
        /// class using a key, value and data handler.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="handler">The data handler.</param>
        public  UserDataEntry(string key, object value, UserDataHandler handler)
        {
            entryKey = key;
            entryValue = value;
            entryHandler = handler;
        }
        #endregion
        #endregion

        #region Internal methods
        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The key.</value>
        public  string Key() { return entryKey; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public  object Value() { return entryValue; }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <value>The value.</value>
        public  void Value(object value) { entryValue = value; }

        
        /// <summary>
        /// Gets the data handler.
        /// </summary>
        /// <value>The data handler.</value>
        public  UserDataHandler Handler() { return entryHandler; }

        /// <summary>
        /// Replaces the stored handler; the node's own code never calls this, since SetUserData
        /// builds a fresh entry instead.
        /// </summary>
        public  void Handler(UserDataHandler handler) { entryHandler = handler; }
        #endregion
    }
    #endregion
    #region Nested type: UserDataKeyMatcher
    /// <summary>
    /// Carries the searched key into a method that List.FindIndex can use as its predicate.
    /// </summary>
    private sealed class UserDataKeyMatcher
    {
        #region Fields
        public  string targetKey;
        #endregion

        #region Internal methods
        public  bool Matches(UserDataEntry entry)
        {
            // String == compares by value, so equal keys held in different string instances still
            // match.
            return entry.Key() == targetKey;
        }
        #endregion
    }
    #endregion
}
