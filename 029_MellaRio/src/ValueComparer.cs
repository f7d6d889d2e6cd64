/*
 * Orders FormulaCell3 items by descending Position, so higher positions sort first. Any other item
 * type throws InvalidCastException.
 */
using System.Collections;

internal partial class ValueComparer : IComparer
{
   int IComparer.Compare(object x, object y)
   {
      FormulaCell3 first = (FormulaCell3)x;
      FormulaCell3 second = (FormulaCell3)y;
      if (first.Position > second.Position)
      {
         return -1;
      }
      if (first.Position < second.Position)
      {
         return 1;
      }
      return 0;
   }
}
