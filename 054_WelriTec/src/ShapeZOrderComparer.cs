/*
 * Orders shapes for sorting. A pair of IOrderedShape values compares by Order, and any other pair
 * is cast to ShapeBase and compared by ZOrder, then by Id. Sort compares against a snapshot of the
 * list, so ordered shapes that tie keep their earlier relative positions even though
 * ArrayList.Sort is not stable.
 */
using System;
using System.Collections;
using WelriTec.Fields.Shape;

internal class ShapeZOrderComparer : IComparer
{
	private readonly ArrayList originalOrder;

	internal static void Sort(ArrayList shapes)
	{
		// The clone is taken first, because Sort reorders the list in place.
		shapes.Sort(new ShapeZOrderComparer((ArrayList)shapes.Clone()));
	}

	internal ShapeZOrderComparer()
	{
	}

	private ShapeZOrderComparer(ArrayList order)
	{
		originalOrder = order;
	}

	int IComparer.Compare(object x, object y)
	{
		if (x is IOrderedShape && y is IOrderedShape)
		{
			return Compare((IOrderedShape)x, (IOrderedShape)y);
		}
		// An object that is neither an IOrderedShape nor a ShapeBase throws InvalidCastException
		// here.
		ShapeBase shapeBase = (ShapeBase)x;
		ShapeBase shapeBase2 = (ShapeBase)y;
		int num = shapeBase.ZOrder.CompareTo(shapeBase2.ZOrder);
		if (num == 0)
		{
			num = shapeBase.Id.CompareTo(shapeBase2.Id);
		}
		return num;
	}

	public int Compare(IOrderedShape x, IOrderedShape y)
	{
		IOrderedShape first = x;
		IOrderedShape second = y;
		int num = first.Order.CompareTo(second.Order);
		if (num == 0)
		{
			if (originalOrder != null)
			{
				// IndexOf searches the list from the start using Equals, so each tie costs a pass
				// over the snapshot.
				int firstIndex = originalOrder.IndexOf(first);
				int secondIndex = originalOrder.IndexOf(second);
				num = firstIndex.CompareTo(secondIndex);
			}
			else if (x is ShapeBase && y is ShapeBase)
			{
				num = ((ShapeBase)first).Id.CompareTo(((ShapeBase)second).Id);
			}
		}
		return num;
	}
}
