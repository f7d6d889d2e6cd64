using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.XML;
using WelriTec.Interface;

namespace WelriTec
{
	/// <summary>
	/// Base of every node of the document tree: its owner, its siblings in the owner's child list, cloning and
	/// visiting.
	/// </summary>
	public abstract partial class DocumentObject : DocumentSerializable, IDocumentObject, IHasIdentity, LayoutElement2
	{
		protected DocumentObject(Document doc)
			: base(doc)
		{
		}

		protected DocumentObject(Document doc, OwnerHolder owner)
			: base(doc, owner)
		{
		}

		/// <summary>
		/// The node this one is a child of, or null while it is not in the tree.
		/// </summary>
		public DocumentObject Owner
		{
			get { return OwnerBase as DocumentObject; }
		}

		/// <summary>
		/// The owner under the name the tree walkers and writers use.
		/// </summary>
		internal DocumentObject ParentObject
		{
			get { return Owner; }
		}

		/// <summary>
		/// The first child of a composite node; null for a leaf or an empty node.
		/// </summary>
		public DocumentObject FirstChild
		{
			get { return ChildObjects != null ? ChildObjects.FirstItem : null; }
		}

		/// <summary>
		/// The last child of a composite node; null for a leaf or an empty node.
		/// </summary>
		public DocumentObject LastChild
		{
			get { return ChildObjects != null ? ChildObjects.LastItem : null; }
		}

		public abstract DocumentObjectType DocumentObjectType { get; }

		/// <summary>
		/// The children of a composite node; null for a leaf.
		/// </summary>
		public virtual DocumentObjectCollection ChildObjects
		{
			get { return null; }
		}

		public bool IsComposite
		{
			get { return this is ICompositeObject; }
		}

		/// <summary>
		/// The next node in the owner's child list, or null at the end.
		/// </summary>
		public IDocumentObject NextSibling
		{
			get { return SiblingAt(1); }
		}

		/// <summary>
		/// The previous node in the owner's child list, or null at the start.
		/// </summary>
		public IDocumentObject PreviousSibling
		{
			get { return SiblingAt(-1); }
		}

		/// <summary>
		/// Position of this node in its owner's child list, or -1.
		/// </summary>
		internal int Index
		{
			get
			{
				DocumentObjectCollection siblings = Owner != null ? Owner.ChildObjects : null;
				return siblings != null ? siblings.IndexOf(this) : -1;
			}
		}

		private IDocumentObject SiblingAt(int offset)
		{
			int index = Index;
			if (index < 0)
			{
				return null;
			}
			DocumentObjectCollection siblings = Owner.ChildObjects;
			index += offset;
			return index >= 0 && index < siblings.Count ? siblings[index] : null;
		}

		public IDocumentObject GetNextWidgetSibling()
		{
			return NextSibling;
		}

		public IDocumentObject GetPreviousWidgetSibling()
		{
			return PreviousSibling;
		}

		/// <summary>
		/// Appends a child (the builders add read items to the current container this way).
		/// </summary>
		internal void AddChild(IDocumentObject item)
		{
			ChildObjects.Add(item);
		}

		/// <summary>
		/// A copy of this node (and its children) that belongs to no owner.
		/// </summary>
		public DocumentObject Clone()
		{
			return (DocumentObject)CloneImpl();
		}

		protected virtual object CloneImpl()
		{
			DocumentObject clone = (DocumentObject)MemberwiseClone();
			clone.SetOwner(Document, null);
			return clone;
		}

		/// <summary>
		/// Builds the layout data of the node; nodes that are laid out override it.
		/// </summary>
		protected virtual void CreateLayoutInfo()
		{
		}

		private object m_layoutInfo;

		/// <summary>
		/// The layout data of the node (paragraph, cell, tab ... layout data), made by CreateLayoutInfo on first use;
		/// the layouters test it against the kind they expect.
		/// </summary>
		internal object LayoutInfo
		{
			get
			{
				if (m_layoutInfo == null)
				{
					CreateLayoutInfo();
				}
				return m_layoutInfo;
			}
			set { m_layoutInfo = value; }
		}

		/// <summary>
		/// The layout data under the name the table and cell layouters read it by (DocumentLayoutHelper, TableLayoutEngine:
		/// aec), typed as the layout data base they take their spacings and flags from.
		/// </summary>
		internal LayoutContainer2 aec
		{
			get { return LayoutInfo as LayoutContainer2; }
		}

		/// <summary>
		/// The node as a laid-out item (LayoutNode's item): its layout data.
		/// </summary>
		LayoutContainer2 IHasIdentity.Identity()
		{
			return aec;
		}

		/// <summary>
		/// Drawing steps of a laid-out item around its child nodes; items that draw themselves there (shapes) re-implement them.
		/// </summary>
		void IHasIdentity.RenderBefore(FontResolver painter, LayoutBlock node)
		{
		}

		void IHasIdentity.RenderAfter(FontResolver painter, LayoutBlock node)
		{
		}

		/// <summary>
		/// The node as the item of the block layouters (LayoutBlock's element, a WrapShape's Parent): its layout data; items
		/// that draw into their blocks (PictureParagraph) re-implement the drawing steps.
		/// </summary>
		object LayoutElement2.GetLayoutInfo()
		{
			return LayoutInfo;
		}

		void LayoutElement2.RenderBackground(FontResolver layouter, LayoutBlock block)
		{
		}

		void LayoutElement2.RenderDecorations(FontResolver layouter, LayoutBlock block)
		{
		}

		/// <summary>
		/// The section the node is in, through its owners (the node itself when it is a section); null when it is in
		/// none. The layout code's names for it: OwnerSection, aow (as Paragraph.GetOwnerSection for a paragraph).
		/// </summary>
		internal Section OwnerSection()
		{
			OwnerHolder owner = this;
			while (owner != null && !(owner is Section))
			{
				owner = owner.OwnerBase;
			}
			return owner as Section;
		}

		internal Section aow()
		{
			return OwnerSection();
		}

		/// <summary>
		/// Drops the layout data so the next layout pass makes it anew.
		/// </summary>
		internal virtual void ResetLayoutInfo()
		{
			m_layoutInfo = null;
		}

		/// <summary>
		/// Visits this node: start, the children of a composite node, end. False stops the walk.
		/// </summary>
		internal virtual bool Accept(DocumentVisitor2 visitor)
		{
			if (AcceptStart(visitor) == VisitorAction.SkipThisElement)
			{
				return true;
			}
			DocumentObjectCollection children = ChildObjects;
			if (children != null)
			{
				for (int i = 0; i < children.Count; i++)
				{
					if (!children[i].Accept(visitor))
					{
						return false;
					}
				}
			}
			AcceptEnd(visitor);
			return true;
		}

		internal virtual VisitorAction AcceptStart(DocumentVisitor2 visitor)
		{
			return VisitorAction.Continue;
		}

		internal virtual VisitorAction AcceptEnd(DocumentVisitor2 visitor)
		{
			return VisitorAction.Continue;
		}

		/// <summary>
		/// Takes this node out of its owner's child list.
		/// </summary>
		internal void RemoveSelf()
		{
			if (Owner != null && Owner.ChildObjects != null)
			{
				Owner.ChildObjects.Remove(this);
			}
		}
	}
}
