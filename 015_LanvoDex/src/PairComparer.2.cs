/*
 * Orders IndexPair objects by Second, falling back to First when the Second values are equal. It
 * returns the difference of the compared values, so (5,2) against (3,2) gives 5 - 3 = 2 and the
 * first pair sorts after the second.
 */
using System.Collections;

internal class PairComparer:IComparer
{		
	int IComparer.Compare(object x, object y)
	{
        int num=((IndexPair)x).First;
        int num2=((IndexPair)x).Second;
        int num3=((IndexPair)y).First;
        int num4=((IndexPair)y).Second;
        
        if(num2==num4)
        {
            int i=num-num3;

            if(i == 0)
            {
                return 0;
            }

            return i;
        }
        
        int j=num2-num4;
        
        if(j == 0)
        {
            return 0;
        }
        
        return j;
	}
}
