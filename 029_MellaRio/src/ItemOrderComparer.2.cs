internal partial class ItemOrderComparer : System.Collections.IComparer {
    /// <summary>
    /// Orders two GradientStop objects ascending by ayfu(), with equal values giving 0; an argument
    /// of any other type throws InvalidCastException at the cast.
    /// </summary>
    public int Compare(object x, object y)
    {
        GradientStop first = (GradientStop)x;
        GradientStop second = (GradientStop)y;
        if (first.ayfu() < second.ayfu())
        {
            return -1;
        }

        if (first.ayfu() > second.ayfu())
        {
            return 1;
        }

        return 0;
    }
}
