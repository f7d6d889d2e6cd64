using System.Collections;

internal class ReadingComparer : IComparer
{
	/// <summary>
	/// Orders by xtg ascending, then by xte ascending; equal keys return 0.
	/// </summary>
	public int Compare(object x, object y)
	{
		RangeSource mergeX = (RangeSource)x;
		RangeSource mergeY = (RangeSource)y;
		if(mergeX.xtg()>mergeY.xtg())
			return 1;
		if(mergeX.xtg()!=mergeY.xtg())
			return -1;
		if(mergeX.xte()==mergeY.xte())
			return 0;
		if(mergeX.xte()<=mergeY.xte())
			return -1;
		else
			return 1;
	}
}
