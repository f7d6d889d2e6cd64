/*
 * Orders Column2 objects ascending by cached DistanceX, casting both untyped arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections;

 internal class DistanceComparer : IComparer {

	public int Compare(object x, object y) {
return (x as Column2).DistanceX().CompareTo((y as Column2).DistanceX()); }}
