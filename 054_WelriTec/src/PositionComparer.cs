using System;
using System.Collections.Generic;

	/// <summary>
	/// Sorts ascending by PosX; null items throw.
	/// </summary>
	internal class PositionComparer : IComparer<LayoutElement> {
	public int Compare(LayoutElement x, LayoutElement y){
LayoutElement obj = x; return obj.PosX().CompareTo(y.PosX()); }
}
