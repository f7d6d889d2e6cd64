using System;
using System.Collections;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Fields.Shape;
using WelriTec;

/// <summary>
/// Used to sort the shapes by ZOrder.
/// </summary>
internal class CompareByZOrderDelegate : IComparer
{
	public CompareByZOrderDelegate()
	{
	}

	/// <summary>
	/// Implements the IComparer interface.
	/// </summary>
	public int Compare (object x, object y)
	{
		ShapeBase Shape1 = (ShapeBase)x;
		ShapeBase Shape2 = (ShapeBase)y;
		long shape1Order = Shape1.ZOrder;
		int retValue = shape1Order.CompareTo(Shape2.ZOrder);
		// If the z-order is the same, sort by shape Id.
		if (retValue == 0)
		{
			int shape1Id = Shape1.Id;
			retValue = shape1Id.CompareTo(Shape2.Id);
		}
		return retValue;
	}
}
