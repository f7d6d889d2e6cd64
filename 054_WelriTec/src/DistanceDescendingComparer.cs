/*
 * Orders Column2 objects by DistanceX descending, comparing y's distance against x's.
 */
using System;
using System.Collections.Generic;

 internal class DistanceDescendingComparer : IComparer<Column2> {
	public int Compare(Column2 x, Column2 y){
Column2 second = y; return second.DistanceX().CompareTo(x.DistanceX()); }
}
