/*
 * Orders boxed floats, treating values within 0.0001 of each other as equal, and non-float
 * arguments fail the unboxing cast.
 */
using System;
using System.Collections;

class FloatComparer : IComparer
{
    public static FloatComparer defaultComparer = new FloatComparer();

    public int Compare(object o1, object o2)
    {
        if (Math.Abs((float)o1 - (float)o2) < 0.0001f)
        {
            return 0;
        }
        else if ((float)o1 > (float)o2)
        {
            return 1;
        }
        return -1;
    }
}
