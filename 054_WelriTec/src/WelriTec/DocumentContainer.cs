using WelriTec.Collections;
using WelriTec.Interface;

namespace WelriTec
{
	/// <summary>
	/// A node that has children (document, section, body, paragraph, table, ...). Each kind makes its own child
	/// collection, which may accept only some kinds of children.
	/// </summary>
	public abstract partial class DocumentContainer : DocumentObject, ICompositeObject
	{
		private DocumentObjectCollection m_childObjects;

		protected DocumentContainer(Document doc)
			: base(doc)
		{
		}

		protected DocumentContainer(Document doc, OwnerHolder owner)
			: base(doc, owner)
		{
		}

		public override DocumentObjectCollection ChildObjects
		{
			get
			{
				if (m_childObjects == null)
				{
					m_childObjects = CreateChildObjects();
				}
				return m_childObjects;
			}
		}

		/// <summary>
		/// Makes the child collection, owned by this node.
		/// </summary>
		protected virtual DocumentObjectCollection CreateChildObjects()
		{
			return new DocumentObjectCollection(Document, this);
		}

		protected override object CloneImpl()
		{
			DocumentContainer clone = (DocumentContainer)base.CloneImpl();
			clone.m_childObjects = null;
			DocumentObjectCollection children = ChildObjects;
			for (int i = 0; i < children.Count; i++)
			{
				clone.ChildObjects.Add(children[i].Clone());
			}
			return clone;
		}
	}
}
