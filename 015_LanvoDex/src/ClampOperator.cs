class ClampOperator : IBlend
{
    /// <summary>
    /// Assumes min &lt;= max; otherwise the min test wins, so the result is min.
    /// </summary>
    public double __n5feceb66ffc86f38d952786c(double min, double value, double max)
    {
        if (value < min)
        {
            return min;
        }
        if (value > max)
        {
            return max;
        }
        return value;
    }
}
