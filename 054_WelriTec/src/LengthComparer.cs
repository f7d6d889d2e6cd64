using System.Collections;

internal class LengthComparer : IComparer
{
   int IComparer.Compare(object A_0, object A_1)
   {
      string str1 = (string)A_0;
      string str2 = (string)A_1;
      int num;
      if ((num = str1.Length.CompareTo(str2.Length)) == 0)
         return string.CompareOrdinal(str1.ToUpper(), str2.ToUpper());
      return num;
   }
}
