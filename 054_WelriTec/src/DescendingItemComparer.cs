/*
 * Orders CellWidthInfo items from largest to smallest by swapping the operands of the xlj
 * comparison.
 */
using System.Collections.Generic;
using System;

internal class DescendingItemComparer : IComparer<CellWidthInfo>
{
  public int Compare(CellWidthInfo x, CellWidthInfo y)
  {
    CellWidthInfo first = x;
    CellWidthInfo second = y;
    return second.xlj().CompareTo(first.xlj());
  }
}
