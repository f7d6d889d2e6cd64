/// <summary>
/// Returns the magnitude of its input, negating negatives, so -2.5 converts to 2.5.
/// </summary>
internal class AbsoluteValueConverter : IScaleConverter
{
    public double Convert(double value)
    {
        if (value < 0d)
        {
            return -1d * value;
        }
        return value;
    }

    public AbsoluteValueConverter()
    {
    }
}
