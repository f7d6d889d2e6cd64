/// <summary>
/// Clamps value into min..max; for example (0, 5, 3) returns 3.
/// </summary>
internal class ClampOperation2 : IBlend
{
    public double Blend(double min, double value, double max)
    {
        if (value < min)
        {
            return min;
        }
        else if (value > max)
        {
            return max;
        }

        return value;
    }
}
