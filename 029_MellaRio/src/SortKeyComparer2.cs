/*
 * Orders DrawingObject items for non-generic sorts by comparing their Index() values, with null
 * placed before any non-null item.
 */
using System;
using System.Collections;

internal class SortKeyComparer2: IComparer
{
	#region IComparer
	int IComparer.Compare( Object x, Object y  )
	{
		if ( x == null )
		{
			if ( y == null ) 
			{
				return 0;
			}
			else 
			{
				return -1;
			}
		}
		else
		{
			if ( y == null ) 
			{
				return 1;
			}
		}
		
		// Both arguments must be DrawingObject here, or the cast throws InvalidCastException.
		DrawingObject ColorX = (DrawingObject)x;
		DrawingObject ColorY = (DrawingObject)y;
		
		int r;
		
		r = ColorX.Index().CompareTo( ColorY.Index() );
		
		return r;
	}
	#endregion
}
