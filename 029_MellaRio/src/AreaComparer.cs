/*
 * Orders SortableItem objects ascending by GetArea(), and items of equal area compare as 0.
 */
using System.Collections;

internal class AreaComparer : IComparer
{
	#region IComparer Members

	public int Compare(object x, object y)
	{
		SortableItem shape1 = (SortableItem) x;
		SortableItem shape2 = (SortableItem) y;

		if( shape1.GetArea() < shape2.GetArea() )
			return -1;
		else if( shape1.GetArea() > shape2.GetArea() )
			return 1;
		else
			return 0;
	}
	#endregion
}
