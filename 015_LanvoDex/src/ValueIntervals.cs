/// <summary>
/// Tests whether a number falls inside any of the ranges stored as consecutive pairs in two arrays.
/// Each range is widened by the configured tolerance. The constructor copies both arrays, and a
/// null array is simply skipped during testing. Adjust returns its input unchanged.
/// </summary>
internal class ValueIntervals : IValueFilter
{
    private double[] starts;

	private double[] ends;

    private double scale;

    private double offset;

    [System.Runtime.CompilerServices.SpecialName]
    public double[] Starts()
    {
        return starts;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double[] Ends()
    {
        return ends;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Scale()
    {
        return scale;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Offset()
    {
        return offset;
    }

    public ValueIntervals(double[] min, double[] max, double scale, double offset)
    {
        // Copying keeps later changes to the caller's arrays from affecting this filter, but the
        // accessors return the internal arrays themselves.
        if (min != null) starts = (double[])min.Clone();
        if (max != null) { ends = (double[])max.Clone();}
        this.scale = scale;
        this.offset = offset;
    }

	public bool ContainsValue(double num)
	{
        if (starts != null)
        {
            // Entries are read in pairs, so an array must have an even length; with an odd length,
            // reading i + 1 at the last pair throws. The two bounds of a pair may come in either
            // order.
            for (int i = 0; i < starts.Length; i += 2)
            {
                // With the pair {5, 2} and tolerance 0.1, num 1.95 fails the first test (1.95 ≥
                // 4.9) but passes the second, since 1.95 ≤ 5.1 and 1.95 ≥ 1.9. The tolerance is
                // read from Config.Current() at each comparison.
                if ((num >= starts[i] - Config.Current().Tolerance() && num <= starts[i + 1] + Config.Current().Tolerance())
                    || (num <= starts[i] + Config.Current().Tolerance() && num >= starts[i + 1] - Config.Current().Tolerance()))
                {
                    return true;
                }
            }
        }
        if (ends != null)
        {
            for (int j = 0; j < ends.Length; j += 2)
            {
                if ((num >= ends[j] - Config.Current().Tolerance() && num <= ends[j + 1] + Config.Current().Tolerance())
                    || (num <= ends[j] + Config.Current().Tolerance() && num >= ends[j + 1] - Config.Current().Tolerance()))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public double Adjust(double value)
    {
        return value;
    }
}
