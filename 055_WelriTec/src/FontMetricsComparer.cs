/*
 * Orders keys by ordinal string comparison through one shared instance; both arguments are cast to
 * string, so non-string values throw InvalidCastException.
 */
using System.Collections.Generic;
using System.Collections;

internal class FontMetricsComparer : System.Collections.IComparer
{
    public static readonly System.Collections.IComparer Instance;
    
    private FontMetricsComparer()
    {
    }
   
    public int Compare(object x, object y)
    {
        return string.CompareOrdinal((string)x, (string)y);
    }
   
    static FontMetricsComparer()
    {
        Instance = new FontMetricsComparer();
    }
}
