using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

namespace WelriTec.Fields
{
	/// <summary>
	/// A group of shapes; the children are placed in the group's coordinate space (CoordOrigin, CoordSize).
	/// </summary>
	public partial class ShapeGroup : ShapeBase, ICompositeObject
	{
		private DocumentObjectCollection m_childObjects;

		public ShapeGroup(Document doc)
			: base(doc, ShapeType.Group)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.ShapeGroup; }
		}

		public override DocumentObjectCollection ChildObjects
		{
			get
			{
				if (m_childObjects == null)
				{
					m_childObjects = new DocumentObjectCollection(Document, this);
				}
				return m_childObjects;
			}
		}

		protected override object CloneImpl()
		{
			ShapeGroup clone = (ShapeGroup)base.CloneImpl();
			clone.m_childObjects = null;
			if (m_childObjects != null)
			{
				for (int i = 0; i < m_childObjects.Count; i++)
				{
					clone.ChildObjects.Add(m_childObjects[i].Clone());
				}
			}
			return clone;
		}
	}
}
