/// <summary>
/// Exposes static pass-through methods, each forwarding its double arguments unchanged to one
/// UnitConverter method and returning that result, with EvaluateTriple returning ScaleRounded's
/// int; it adds no arithmetic of its own, and the private constructor keeps the class from being
/// instantiated.
/// </summary>
internal class MathFacade
{
    private MathFacade()
    {
    }

    public static double Evaluate5(double min)
    {
        return UnitConverter.PointsToPixels(min);
    }

    public static double EvaluatePair2(double val, double inMin)
    {
        return UnitConverter.PointsToDpiUnits(val, inMin);
    }

    public static double Evaluate4(double max)
    {
        return UnitConverter.PixelsToPoints(max);
    }

    public static double EvaluatePair(double val, double inMin)
    {
        return UnitConverter.ToPointsFromDpi(val, inMin);
    }

    public static int EvaluateTriple(double min, double max, double val)
    {
        return UnitConverter.ScaleRounded(min, max, val);
    }

    public static double Evaluate3(double max)
    {
        return UnitConverter.InchesToPoints(max);
    }

    public static double Evaluate2(double val)
    {
        return UnitConverter.PointsToInches(val);
    }

    public static double Evaluate(double val)
    {
        return UnitConverter.MillimetersToPoints(val);
    }
}
