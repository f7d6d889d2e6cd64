/// <summary>
/// Implements a DOM-style node whose children form a circular singly linked list. A subclass stores
/// only the last child, through LastChildNode and SetLastChild, and that child's nextSibling points
/// back to the first, so FirstChild is one hop from the last and NextSibling stops where the ring
/// would wrap. InsertBefore, InsertNodeBefore, AppendChild and RemoveChild keep this ring and each
/// node's parent pointer in step, after checking for cycles and foreign documents. Document-wide
/// services such as namespaces, features and text-node creation are reached by climbing parents
/// through GetDocument. Each node also keeps a lazily created attribute list and a lock-guarded
/// list of event listeners that are queried by event type and phase.
/// </summary>
internal abstract class DomNode : IElementRegistry
{
	private DomNode parentNode;
	/// <summary>
	/// Next node in the parent's circular child ring. For the last child it is the first child, for
	/// a sole child it is the node itself, and it is null while the node is detached.
	/// </summary>
	private DomNode nextSibling;
	/// <summary>
	/// Created on first use by GetAttributeList, which is the only code that touches this field
	/// directly.
	/// </summary>
	private System.Collections.Generic.List<DomNode.AttributeEntry> attributes;
	private readonly object attributesLock = new object();

	/// <summary>
	/// Every method that reads or changes this collection after construction does so under
	/// listenersLock.
	/// </summary>
	private readonly System.Collections.ObjectModel.Collection<EventListenerEntry> listeners;

	private readonly object listenersLock = new object();

	public abstract string NodeName();

	public abstract LanvoDex.General.Paper.Dom.NodeType NodeType();

	public abstract DomNode CloneNode(bool deep);

	internal DomNode()
	{
		this.listeners = new System.Collections.ObjectModel.Collection<EventListenerEntry>();
	}

	/// <summary>
	/// Starts the node with the document as its parent so GetDocument can reach it, without adding
	/// the node to the document's child ring.
	/// </summary>
	internal DomNode(DomDocument document)
	{
		if (document == null)
		{
			throw new System.ArgumentException();
		}
		this.listeners = new System.Collections.ObjectModel.Collection<EventListenerEntry>();
		this.parentNode = document;
	}

	public virtual string NodeValue()
	{
		return null;
	}

	public virtual void SetNodeValue(string value)
	{
	}

	public DomNode ParentNode()
	{
		return this.parentNode;
	}

	public INodeList ChildNodes()
	{
		return new GlyphCollection(this);
	}

	/// <summary>
	/// The ring's last child links to the first, so the first is one hop away; a node with no last
	/// child returns null.
	/// </summary>
	public DomNode FirstChild()
	{
		DomNode last = this.LastChildNode();
		if (last != null)
		{
			return last.nextSibling;
		}
		return null;
	}

	public DomNode LastChild()
	{
		return this.LastChildNode();
	}

	/// <summary>
	/// Finds the predecessor by walking from the parent's first child, so the cost grows with the
	/// number of siblings; a detached node returns null.
	/// </summary>
	public DomNode PreviousSibling()
	{
		DomNode parent = this.ParentNode();
		if (parent == null)
		{
			return null;
		}
		DomNode node = parent.FirstChild();
		while (node != null)
		{
			DomNode next = node.NextSibling();
			if (next == this)
			{
				return node;
			}
			node = next;
		}
		return null;
	}

	public DomNode NextSibling()
	{
		DomNode parent = this.ParentNode();
		if (parent == null)
		{
			return null;
		}
		// The last child's link wraps to the first child, and reporting null there ends iteration
		// instead of looping around the ring forever.
		if (this.nextSibling == parent.FirstChild())
		{
			return null;
		}
		return this.nextSibling;
	}

	public virtual NamedNodeMap OwnerDocument()
	{
		return null;
	}

	/// <summary>
	/// Climbs parents recursively until it reaches a Document node, so the chain must end at one: a
	/// parentless non-document node would call GetDocument on null.
	/// </summary>
	public DomDocument GetDocument()
	{
		if (this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Document)
		{
			return (DomDocument)this;
		}
		return this.ParentNode().GetDocument();
	}

	/// <summary>
	/// Puts newChild immediately before refChild, or appends it when refChild is null. It first
	/// refuses self-insertion, insertion of an ancestor, a refChild with another parent and a node
	/// from a different document.
	/// </summary>
	public DomNode InsertBefore(DomNode newChild, DomNode refChild)
	{
		if (this == newChild)
		{
			throw new System.ArgumentException();
		}
		if (this.HasAncestor(newChild))
		{
			throw new System.ArgumentException();
		}
		if (refChild == null)
		{
			return this.AppendChild(newChild);
		}
		if (refChild.ParentNode() != this)
		{
			throw new System.ArgumentException();
		}
		if (newChild == refChild)
		{
			return newChild;
		}
		DomDocument newDocument = newChild.GetDocument();
		DomDocument document = this.GetDocument();
		if (newDocument != null && newDocument != document)
		{
			throw new System.ArgumentException();
		}
		// Detaching first keeps newChild from sitting in two rings at once.
		if (newChild.ParentNode() != null)
		{
			newChild.ParentNode().RemoveChild(newChild);
		}
		// Pointing the last child at newChild is what makes it the new first child: for A,B,C with
		// refChild A, C.next becomes N and N.next becomes A, giving N,A,B,C.
		if (refChild == this.FirstChild())
		{
			newChild.nextSibling = refChild;
			this.LastChildNode().nextSibling = newChild;
			newChild.SetParentNode(this);
		}
		else
		{
			DomNode previous = refChild.PreviousSibling();
			newChild.nextSibling = refChild;
			previous.nextSibling = newChild;
			newChild.SetParentNode(this);
		}
		return newChild;
	}

	/// <summary>
	/// Splices newChild directly after refChild, with the same checks as InsertBefore: with
	/// children A,B and refChild A the result is A,N,B, and with refChild B the new node becomes
	/// the last child and links back to A.
	/// </summary>
	public virtual DomNode InsertNodeBefore(DomNode newChild, DomNode refChild)
	{
		if (this == newChild)
		{
			throw new System.ArgumentException();
		}
		if (this.HasAncestor(newChild))
		{
			throw new System.ArgumentException();
		}
		if (refChild == null)
		{
			return this.AppendChild(newChild);
		}
		if (refChild.ParentNode() != this)
		{
			throw new System.ArgumentException();
		}
		if (newChild == refChild)
		{
			return newChild;
		}
		DomDocument newDocument = newChild.GetDocument();
		DomDocument document = this.GetDocument();
		if (newDocument != null && newDocument != document)
		{
			throw new System.ArgumentException();
		}
		if (newChild.ParentNode() != null)
		{
			newChild.ParentNode().RemoveChild(newChild);
		}
		// When refChild is the last child, newChild takes over as last and must carry the wrap
		// link to the first child.
		if (refChild == this.LastChildNode())
		{
			DomNode first = this.FirstChild();
			refChild.nextSibling = newChild;
			newChild.nextSibling = first;
			this.SetLastChild(newChild);
			newChild.SetParentNode(this);
		}
		else
		{
			DomNode next = refChild.nextSibling;
			refChild.nextSibling = newChild;
			newChild.nextSibling = next;
			newChild.SetParentNode(this);
		}
		return newChild;
	}

	/// <summary>
	/// The successor is captured before removal because oldChild loses its links afterwards. If
	/// oldChild was last, next is null and InsertBefore appends, so newChild lands in the same
	/// position; RemoveChild throws when oldChild is not a child of this node.
	/// </summary>
	public DomNode ReplaceChild(DomNode newChild, DomNode oldChild)
	{
		DomNode next = oldChild.NextSibling();
		this.RemoveChild(oldChild);
		this.InsertBefore(newChild, next);
		return oldChild;
	}

	public DomNode RemoveChild(DomNode oldChild)
	{
		if (oldChild.ParentNode() != this)
		{
			throw new System.ArgumentException();
		}
		// Removing the first child only needs the last child to point at the second, while
		// removing a sole child empties the ring instead.
		if (oldChild == this.FirstChild())
		{
			if (oldChild != this.LastChildNode())
			{
				this.LastChildNode().nextSibling = oldChild.nextSibling;
			}
			else
			{
				this.SetLastChild(null);
			}
		}
		else if (oldChild != this.LastChildNode())
		{
			DomNode previous = oldChild.PreviousSibling();
			if (previous != null)
			{
				previous.nextSibling = oldChild.nextSibling;
			}
		}
		else
		{
			// Removing the last child: the predecessor inherits the wrap link and becomes last, so
			// for A,B,C removing C leaves B.next = A and last = B.
			DomNode previous = oldChild.PreviousSibling();
			previous.nextSibling = oldChild.nextSibling;
			this.SetLastChild(previous);
		}
		// Clearing the link and the parent leaves oldChild detached, so it can be inserted
		// elsewhere.
		oldChild.nextSibling = null;
		oldChild.SetParentNode(null);
		return oldChild;
	}

	public DomNode AppendChild(DomNode newChild)
	{
		if (this == newChild)
		{
			throw new System.ArgumentException();
		}
		if (this.HasAncestor(newChild))
		{
			throw new System.ArgumentException();
		}
		if (newChild.ParentNode() != null)
		{
			newChild.ParentNode().RemoveChild(newChild);
		}
		// Only a DomDocument passed as newChild is compared here, whereas InsertBefore compares
		// the documents that both nodes belong to.
		DomDocument newDocument = newChild as DomDocument;
		DomDocument document = this.GetDocument();
		if (newDocument != null && newDocument != document)
		{
			throw new System.ArgumentException();
		}
		DomNode last = this.LastChildNode();
		// A first child forms a ring of one by pointing at itself.
		if (last == null)
		{
			newChild.nextSibling = newChild;
		}
		else
		{
			// newChild takes over the old last child's wrap link to the first child, then the old
			// last child points to newChild.
			newChild.nextSibling = last.nextSibling;
			last.nextSibling = newChild;
		}
		this.SetLastChild(newChild);
		newChild.SetParentNode(this);
		return newChild;
	}

	public bool HasChildNodes()
	{
		return this.LastChildNode() != null;
	}

	public bool IsSupported(string feature, string version)
	{
		return this.GetDocument().IsSupported(feature, version);
	}

	public virtual string BaseUri()
	{
		return null;
	}

	public virtual string NamespaceUri()
	{
		return null;
	}

	public virtual void SetPrefix(string prefix)
	{
	}

	public virtual string LocalName()
	{
		return null;
	}

	/// <summary>
	/// Counts the entries of the map returned by OwnerDocument; the base implementation returns
	/// null, so this is false unless a subclass overrides it.
	/// </summary>
	public bool HasAttributes()
	{
		if (this.OwnerDocument() != null)
		{
			return this.OwnerDocument().Count() != 0;
		}
		return false;
	}

	public virtual string DocumentBaseUri()
	{
		return this.GetDocument().DocumentBaseUri();
	}

	/// <summary>
	/// Comment and processing-instruction nodes return their value, and document, doctype and
	/// notation nodes return null. Otherwise the text of CDATA, Text and Element children is joined
	/// recursively, other child kinds are skipped, and a childless node gives an empty string.
	/// </summary>
	public virtual string InnerText()
	{
		if (this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Comment
			|| this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.ProcessingInstruction)
		{
			return this.NodeValue();
		}
		if (this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Document
			|| this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.DocumentType
			|| this.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Notation)
		{
			return null;
		}
		DomNode child = this.FirstChild();
		if (child == null)
		{
			return string.Empty;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		while (child != null)
		{
			if (child.NodeType() == LanvoDex.General.Paper.Dom.NodeType.CDATA
				|| child.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Text
				|| child.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
			{
				stringBuilder.Append(child.InnerText());
			}
			child = child.NextSibling();
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// A single Text child is updated in place; any other content, including none, is replaced by
	/// one new text node made by the owning document.
	/// </summary>
	public virtual void SetInnerText(string value)
	{
		DomNode child = this.FirstChild();
		if (child != null)
		{
			if (child.NodeType() == LanvoDex.General.Paper.Dom.NodeType.Text)
			{
				if (child.NextSibling() == null)
				{
					child.SetInnerText(value);
					return;
				}
			}
		}
		this.RemoveAllChildren();
		this.AppendChild(this.GetDocument().CreateTextNode(value));
	}

	public virtual bool IsIdenticalTo(DomNode other)
	{
		return System.Object.ReferenceEquals(this, other);
	}

	public string LookupPrefix2(string namespaceUri)
	{
		return this.GetDocument().GetNamespaceManager().LookupPrefix(namespaceUri);
	}

	public bool IsDefaultNamespace(string namespaceUri)
	{
		return this.GetDocument().GetNamespaceManager().DefaultNamespace == namespaceUri;
	}

	public string LookupNamespaceUri(string prefix)
	{
		return this.GetDocument().GetNamespaceManager().LookupNamespace(prefix);
	}

	public bool IsSameNode(DomNode other)
	{
		return this.IsIdenticalTo(other);
	}

	public object GetFeature(string feature, string version)
	{
		return this.GetDocument().GetFeature(feature, version);
	}

	/// <summary>
	/// Replaces the first entry whose name matches ordinally and returns its previous value; a new
	/// name is appended and null is returned.
	/// </summary>
	public object SetAttribute(string name, object value, IUserDataHandler handler)
	{
		int index = this.IndexOfAttribute(name);
		if (index == -1)
		{
			this.GetAttributeList().Add(new DomNode.AttributeEntry(name, value, handler));
			return null;
		}
		DomNode.AttributeEntry previous = this.GetAttributeList()[index];
		this.GetAttributeList()[index] = new DomNode.AttributeEntry(name, value, handler);
		return previous.Value();
	}

	public object GetAttribute(string name)
	{
		int index = this.IndexOfAttribute(name);
		if (index != -1)
		{
			return this.GetAttributeList()[index].Value();
		}
		return null;
	}

	internal virtual DomNode LastChildNode()
	{
		return null;
	}

	internal virtual void SetLastChild(DomNode node)
	{
	}

	/// <summary>
	/// Walks the parent chain; the insertion methods use it to refuse making a node a child of its
	/// own descendant, which would close a cycle.
	/// </summary>
	internal bool HasAncestor(DomNode node)
	{
		DomNode current = this.ParentNode();
		while (current != null)
		{
			if (current == node)
			{
				return true;
			}
			current = current.ParentNode();
		}
		return false;
	}

	internal virtual void SetParentNode(DomNode node)
	{
		this.parentNode = node;
	}

	/// <summary>
	/// The successor is read before each removal because RemoveChild clears the child's links.
	/// </summary>
	public void RemoveAllChildren()
	{
		DomNode child = this.FirstChild();
		while (child != null)
		{
			DomNode next = child.NextSibling();
			this.RemoveChild(child);
			child = next;
		}
	}

	/// <summary>
	/// Double-checked creation: the unlocked test skips the lock once the list exists, and the
	/// second test stops two threads from each creating a list.
	/// </summary>
	protected System.Collections.Generic.List<DomNode.AttributeEntry> GetAttributeList()
	{
		if (this.attributes == null)
		{
			lock (this.attributesLock)
			{
				if (this.attributes == null)
				{
					this.attributes = new System.Collections.Generic.List<DomNode.AttributeEntry>();
				}
			}
		}
		return this.attributes;
	}

	private int IndexOfAttribute(string name)
	{
		return this.GetAttributeList().FindIndex(entry => entry.Name() == name);
	}

	/// <summary>
	/// Splits at the first colon only when it is neither the first nor the last character: "a:b:c"
	/// gives prefix "a" and local name "b:c", while ":a" or "a:" give an empty prefix and the whole
	/// string as the local name.
	/// </summary>
	internal static void SplitQualifiedName(string qualifiedName, out string prefix, out string localName)
	{
		int index = qualifiedName.IndexOf(':');
		if (-1 != index)
		{
			if (0 != index)
			{
				if (qualifiedName.Length - 1 != index)
				{
					prefix = qualifiedName.Substring(0, index);
					localName = qualifiedName.Substring(index + 1);
					return;
				}
			}
		}
		prefix = string.Empty;
		localName = qualifiedName;
	}

	public override string ToString()
	{
		int key = 14;
		return string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("", key), this.NodeName(), this.NodeValue());
	}

	/// <summary>
	/// A registration already present, judged by EventListenerEntry's equality, is ignored rather
	/// than added twice.
	/// </summary>
	public virtual void Register(string type, ElementDescriptor listener, bool useCapture)
	{
		EventListenerEntry item = new EventListenerEntry(type, listener, useCapture);
		lock (this.listenersLock)
		{
			if (this.listeners.Contains(item))
			{
				return;
			}
			this.listeners.Add(item);
		}
	}

	/// <summary>
	/// Dispatches query as an event aimed at this node in both phases and returns true unless a
	/// listener cancels it; query must implement IEventTarget or the cast throws.
	/// </summary>
	public virtual bool Contains(ElementQuery query)
	{
		EventDispatcher dispatcher = new EventDispatcher(this, (IEventTarget)query, LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both);
		dispatcher.Dispatch();
		return !dispatcher.IsCanceled();
	}

	public virtual void Unregister(string type, ElementDescriptor listener, bool useCapture)
	{
		EventListenerEntry item = new EventListenerEntry(type, listener, useCapture);
		lock (this.listenersLock)
		{
			if (!this.listeners.Contains(item))
			{
				return;
			}
			this.listeners.Remove(item);
		}
	}

	/// <summary>
	/// Filters by event type, then by phase: Both takes every match, CaptureOnly takes only capture
	/// registrations and BubbleOnly only non-capture ones. The result is a new collection filled
	/// under the lock, so later Register or Unregister calls do not change it.
	/// </summary>
	internal System.Collections.Generic.ICollection<ElementDescriptor> GetMatchingListeners(ElementQuery query, LanvoDex.General.Paper.Dom.Events.EventExecutionDirection direction)
	{
		lock (this.listenersLock)
		{
			System.Collections.ObjectModel.Collection<ElementDescriptor> collection = new System.Collections.ObjectModel.Collection<ElementDescriptor>();
			foreach (EventListenerEntry entry in this.listeners)
			{
				if (!entry.EventType().Equals(query.EventType()))
				{
					continue;
				}
				if (direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.Both)
				{
					collection.Add(entry.Listener());
				}
				else if (entry.UseCapture())
				{
					if (direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.CaptureOnly)
					{
						collection.Add(entry.Listener());
					}
				}
				else if (direction == LanvoDex.General.Paper.Dom.Events.EventExecutionDirection.BubbleOnly)
				{
					collection.Add(entry.Listener());
				}
			}
			return collection;
		}
	}

	/// <summary>
	/// True when any listener shares the query's event type, regardless of its capture flag.
	/// </summary>
	internal bool HasMatchingListener(ElementQuery query)
	{
		lock (this.listenersLock)
		{
			foreach (EventListenerEntry entry in this.listeners)
			{
				if (entry.EventType().Equals(query.EventType()))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Holds one named attribute value together with the IUserDataHandler supplied to SetAttribute;
	/// the name is fixed after construction.
	/// </summary>
	protected class AttributeEntry
	{
		private readonly string name;
		private object value;
		private IUserDataHandler info;

		public AttributeEntry(string name, object value, IUserDataHandler info)
		{
			this.name = name;
			this.value = value;
			this.info = info;
		}

		public string Name()
		{
			return this.name;
		}

		public object Value()
		{
			return this.value;
		}

		public void SetValue(object value)
		{
			this.value = value;
		}

		public IUserDataHandler Info()
		{
			return this.info;
		}

		public void SetInfo(IUserDataHandler info)
		{
			this.info = info;
		}
	}
}
