/*
 * Orders ranked elements so higher ranks come first.
 */
using System;
using System.Collections.Generic;



internal class DescendingRankComparer : System.Collections.Generic.IComparer<RankedElement>
{


    public  int Compare( RankedElement A_0,  RankedElement A_1)
	{
		RankedElement a =A_0;
		RankedElement b =A_1;
		// Comparing b against a reverses the ascending order.
		return b.GetRank().CompareTo(a.GetRank());
	}

}
