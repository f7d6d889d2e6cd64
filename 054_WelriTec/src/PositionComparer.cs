/*
 * Orders Column2 objects ascending by PosX using float comparison.
 */
using System;
using System.Collections.Generic;

	internal class PositionComparer : IComparer<Column2> {
	public int Compare(Column2 x, Column2 y){
Column2 obj = x; return obj.PosX().CompareTo(y.PosX()); }
}
