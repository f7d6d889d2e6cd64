/*
 * Orders ShapeBase objects by ascending ZOrder, and by Id when ZOrder is equal, so equal layers
 * still sort deterministically.
 */
using WelriTec.Fields.Shape;

internal class ShapeZOrderComparer : System.Collections.IComparer
{
	public int Compare(object x, object y)
	{
		ShapeBase shapeBase = (ShapeBase)x;
		ShapeBase shapeBase2 = (ShapeBase)y;
		return ((!(shapeBase.ZOrder != shapeBase2.ZOrder)) ? shapeBase.Id.CompareTo(shapeBase2.Id) : shapeBase.ZOrder.CompareTo(shapeBase2.ZOrder));
	}
}
