// Written from its callers (WordMlWriter.VisitShapeObject/LeaveShapeObject/LeaveShapeGroup; ShapeHandler, ShapeSerializer.3/.4
// on a ShapeBase).
using WelriTec.Collections;

namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase
	{
		/// <summary>
		/// Whether the shape has children: text in its text box, or the shapes of a group.
		/// </summary>
		internal bool HasChildElements
		{
			get
			{
				DocumentObjectCollection children = ChildObjects;
				return children != null && children.Count > 0;
			}
		}
	}
}
