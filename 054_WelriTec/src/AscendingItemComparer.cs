/*
 * Orders CellWidthInfo items from smallest to largest by the value each returns from xlj.
 */
using System;
using System.Collections.Generic;
using WelriTec;

internal class AscendingItemComparer : IComparer<CellWidthInfo>
{
  public int Compare(CellWidthInfo x, CellWidthInfo y)
  {
    CellWidthInfo first = x;
    CellWidthInfo second = y;
    return first.xlj().CompareTo(second.xlj());
  }
}
