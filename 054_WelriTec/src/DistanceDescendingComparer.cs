using System;
using System.Collections.Generic;

 /// <summary>
 /// Sorts by DistanceX, largest first.
 /// </summary>
 internal class DistanceDescendingComparer : IComparer<LayoutElement> {
	public int Compare(LayoutElement x, LayoutElement y){
LayoutElement second = y; return second.DistanceX().CompareTo(x.DistanceX()); }
}
