/*
 * Orders strings by length first and breaks ties with an ordinal comparison of the upper-cased
 * text, so "ab" precedes "abc" and "Ab" equals "aB".
 */
using System.Collections;

internal class LengthComparer : IComparer
{
   int IComparer.Compare(object A_0, object A_1)
   {
      string first = (string)A_0;
      string second = (string)A_1;
      int lengthOrder;
      if ((lengthOrder = first.Length.CompareTo(second.Length)) == 0)
         return string.CompareOrdinal(first.ToUpper(), second.ToUpper());
      return lengthOrder;
   }
}
