/*
 * Orders spr3983 items by a combined rank, returning the difference between the two ranks.
 */
using System.Collections;

internal class RankComparer : IComparer
{
	#region IComparer Members

	int IComparer.Compare(object x, object y)
	{
		spr3983 first = (spr3983)x;
		spr3983 second = (spr3983)y;
		// For example, kqh 2, kqg 3 and kqi 4 give a rank of 2304.
		int firstRank = first.kqh() * 1000 + first.kqg() * 100 + (int)first.kqi();
		int secondRank = second.kqh() * 1000 + second.kqg() * 100 + (int)second.kqi();
		return firstRank - secondRank;
	}

	#endregion
}
