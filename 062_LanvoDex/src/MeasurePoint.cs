/// <summary>
/// Pairs two Measure values as X and Y, built from strings, from doubles or as zero. The setters
/// replace null with a zero Measure, so neither coordinate is ever null.
/// </summary>
internal class MeasurePoint
{
    private Measure xValue;

    private Measure yValue;

    internal MeasurePoint(string x, string y)
    {
        X = new Measure(x);
        Y = new Measure(y);
    }

    internal MeasurePoint(double x, double y)
    {
        X = new Measure(x);
        Y = new Measure(y);
    }

    internal MeasurePoint()
    {
        X = new Measure(0.0);
        Y = new Measure(0.0);
    }

    internal Measure X
    {
        get
        {
            return xValue;
        }
        set
        {
            xValue = value ?? new Measure(0.0);
        }
    }

    internal Measure Y
    {
        get
        {
            return yValue;
        }
        set
        {
            yValue = value ?? new Measure(0.0);
        }
    }
}
