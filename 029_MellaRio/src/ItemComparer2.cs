/*
 * Orders ColorStop objects by ascending GetWidth for non-generic sorts, returning 0 when widths
 * are equal.
 */
using System.Collections;

internal class ItemComparer2 : System.Collections.IComparer
{
	public int Compare(object A_0, object A_1)
	{
		ColorStop left = (ColorStop)A_0;
		ColorStop right = (ColorStop)A_1;
		if (left.GetWidth() < right.GetWidth())
		{
			return -1;
		}
		else
		{
			if (left.GetWidth() > right.GetWidth())
			{
				return 1;
			}
		}
		return 0;
	}
}
