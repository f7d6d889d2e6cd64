/*
 * Orders shapes by ascending ZOrder and breaks ties by ascending Id, so shapes at equal depth sort
 * predictably.
 */
using System.Collections;

internal class ShapeZOrderComparer : IComparer
{
	public int Compare(object x, object y)
	{
		WelriTec.Fields.Shape.ShapeBase first = (WelriTec.Fields.Shape.ShapeBase)x;
		WelriTec.Fields.Shape.ShapeBase second = (WelriTec.Fields.Shape.ShapeBase)y;
		long zOrder = first.ZOrder;
		int result = zOrder.CompareTo(second.ZOrder);
		if (result == 0)
		{
			int id = first.Id;
			result = id.CompareTo(second.Id);
		}
		return result;
	}

	public ShapeZOrderComparer()
	{
	}
}
