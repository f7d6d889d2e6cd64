/// <summary>
/// Keeps a fixed range (lower bound and width) and an adjustable copy of it, plus an offset.
/// Contains tests a value against the fixed range, and Clamp shifts a value by the offset and
/// forces it inside the adjustable range, which starts equal to the fixed one. Both accept a
/// negative width, treating the range as running downward from its low end.
/// </summary>
internal class PolynomialTerm : IDoubleCalculator
{
    private double lowerBound;

    private double width;

    private double currentLow;

    private double currentWidth;

    private double offset;

    public PolynomialTerm(double low, double size)
    {
        lowerBound = low;
        width = size;
        currentLow = low;
        currentWidth = size;
    }

    public double GetLowerBound()
    {
        return lowerBound;
    }

    public double GetWidth()
    {
        return width;
    }

    public double GetCurrentLow()
    {
        return currentLow;
    }

    public void SetCurrentLow(double value)
    {
        currentLow = value;
    }

    public double GetOffset()
    {
        return offset;
    }

    public void SetOffset(double value)
    {
        offset = value;
    }

    public double GetCurrentWidth()
    {
        return currentWidth;
    }

    public void SetCurrentWidth(double value)
    {
        currentWidth = value;
    }

    /// <summary>
    /// With lowerBound 10, width -4 and epsilon 0.01, the value 7 fails the first test but passes
    /// the second, since 7 ≤ 10.01 and 7 ≥ 5.99.
    /// </summary>
    public bool Contains(double value)
    {
        if (value >= lowerBound - LayoutSettings.GetDefault().GetEpsilon()
            && value <= lowerBound + width + LayoutSettings.GetDefault().GetEpsilon())
        {
            return true;
        }
        if (value <= lowerBound + LayoutSettings.GetDefault().GetEpsilon())
        {
            return value >= lowerBound + width - LayoutSettings.GetDefault().GetEpsilon();
        }
        return false;
    }

    /// <summary>
    /// Out-of-range results are pulled inside by the padding rather than onto the edge: with low 0,
    /// width 10 and padding 1, 12 gives 9 and -3 gives 1.
    /// </summary>
    public double Clamp(double value)
    {
        double result = value + offset;
        if (currentWidth > 0.0)
        {
            if (result > currentLow + currentWidth)
            {
                return currentLow + currentWidth - LayoutSettings.GetDefault().GetPadding();
            }
            if (result < currentLow)
            {
                return currentLow + LayoutSettings.GetDefault().GetPadding();
            }
            return result;
        }
        // When the width is not above zero, the range runs from currentLow + currentWidth up to
        // currentLow, and the same padding rule applies at each end.
        if (result < currentLow + currentWidth)
        {
            result = currentLow + currentWidth + LayoutSettings.GetDefault().GetPadding();
        }
        if (result > currentLow)
        {
            result = currentLow - LayoutSettings.GetDefault().GetPadding();
        }
        return result;
    }
}
