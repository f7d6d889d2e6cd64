/// <summary>
/// Wraps one double array that Values reads and replaces directly.
/// </summary>
internal class DoubleArrayHolder
{
    private double[] mMetrics;
    public double[] Values
    {
        get
        {
            return mMetrics;
        }
        set
        {
            mMetrics = value;
        }
    }
}
