/*
 * A shape node for a group whose type is set to Group at construction. Visitor traversal runs over
 * its child objects, with separate start and end calls into VisitShapeGroup and LeaveShapeGroup.
 * Layout uses a horizontal container with wrapping and clipping off, and EditAs is read and
 * written through base-class accessors under key 1280.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal partial class GroupShape : ShapeObject
{
	public GroupShape(Document document)
		: base(document)
	{
		SetShapeType(ShapeType.Group);
	}

	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.ShapeGroup; }
	}

	internal override bool Accept(DocumentVisitor2 visitor)
	{
		return AcceptItems(visitor, ChildObjects);
	}

	internal override VisitorAction AcceptStart(DocumentVisitor2 visitor)
	{
		return visitor.VisitShapeGroup(this);
	}

	internal override VisitorAction AcceptEnd(DocumentVisitor2 visitor)
	{
		return visitor.LeaveShapeGroup(this);
	}

	protected override void CreateLayoutInfo()
	{
		LayoutInfo = new LayoutContainer2(ChildrenLayoutDirection.Horizontal);
		aec.IsWrapping = false;
		aec.IsClipped = false;
	}

	internal EditAs GetEditAs()
	{
		// The getter and setter share key 1280, so a value stored by SetEditAs comes back here.
		return (EditAs)__nd4735e3a265e16eee03f5971(1280);
	}

	internal void SetEditAs(EditAs value)
	{
		__n5feceb66ffc86f38d952786c(1280, value);
	}
}
