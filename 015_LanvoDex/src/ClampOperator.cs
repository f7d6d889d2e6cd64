/// <summary>
/// Limits a value to the range min to max, e.g. min 0, value 7, max 5 gives 5.
/// </summary>
class ClampOperator : IBlend
{
    public double Blend(double min, double value, double max)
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
