// Written from its callers (src/ShapeObject.cs OleData/BackColor): the value of a drawing property as set
// on the shape itself, else null (the one-argument read beside the two-argument write of that name; DrawingShape.GetProperty).
namespace WelriTec.Fields.Shape
{
	public abstract partial class ShapeBase
	{
		internal object __n5feceb66ffc86f38d952786c(int key)
		{
			return GetDirectShapeAttr(key);
		}
	}
}
