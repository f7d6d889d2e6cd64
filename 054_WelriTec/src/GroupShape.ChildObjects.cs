// Written from its callers (the shape-group callers that name it ShapeGroup: DocumentVisitor2.VisitShapeGroup/LeaveShapeGroup,
// WordMlWriter, TextConverter, ShapeImporter.ImportShape, RtfExporter.ShouldSkipParagraph/.Shapes, DocxPackageWriter.VerticalOriginName/.GetPictureContainer, ShapeLayout.2, ...):
// the group shape stands once, as GroupShape (GroupShape.2.cs, a ShapeObject, as DocxPackageWriter.GetPictureLayout casts it);
// ShapeGroup is its other name, and the child shapes the group holds (a written ShapeGroup class, now out) are here.
global using ShapeGroup = global::GroupShape;

using WelriTec.Collections;
using WelriTec.Interface;

/// <summary>
/// The shapes of a group; the children are placed in the group's coordinate space (CoordOrigin, CoordSize).
/// </summary>
internal partial class GroupShape : ICompositeObject
{
	private DocumentObjectCollection m_childObjects;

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
		GroupShape clone = (GroupShape)base.CloneImpl();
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
