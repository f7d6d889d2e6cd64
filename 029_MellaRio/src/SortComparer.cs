/// <summary>
/// Orders boxed doubles or strings for a non-generic sort, in ascending or descending order, as
/// fixed at construction.
/// </summary>
internal class SortComparer : System.Collections.IComparer
{
    private bool ascending;
    private bool numeric;

    internal SortComparer(bool ascending, bool numeric)
    {
        this.ascending = ascending;
        this.numeric = numeric;
    }

    /// <summary>
    /// Descending order swaps the operands instead of negating the result, and each item is cast to
    /// the type chosen by numeric.
    /// </summary>
    public int Compare(object x, object y)
    {
        if (this.numeric)
        {
            if (this.ascending)
            {
                double d1 = (double)x;
                return d1.CompareTo((double)y);
            }
            else
            {
                double d2 = (double)y;
                return d2.CompareTo((double)x);
            }
        }
        else if (this.ascending)
        {
            return ((string)x).CompareTo((string)y);
        }
        else
        {
            return ((string)y).CompareTo((string)x);
        }
    }
}
