/// <summary>
/// Exposes eight static methods that each pass their arguments unchanged to a UnitConverter3 member
/// and return its result without further work. The private constructor prevents instances, so the
/// class serves only as a static entry point. EvaluateTriple is the only method returning an int
/// rather than a double.
/// </summary>
internal class TextDecoder {
    // Methods
    private TextDecoder()
    {
    }

    public static double Evaluate(double value)
    {
        return UnitConverter3.abnp(value);
    }

    public static double EvaluatePair(double first, double second)
    {
        return UnitConverter3.abnq(first, second);
    }

    public static double EvaluateSecond(double value)
    {
        return UnitConverter3.abnx(value);
    }

    public static double EvaluateMixed(double first, double second)
    {
        return UnitConverter3.abny(first, second);
    }

    public static int EvaluateTriple(double first, double second, double third)
    {
        return UnitConverter3.abnu(first, second, third);
    }

    public static double EvaluateThird(double value)
    {
        return UnitConverter3.aboa(value);
    }

    public static double EvaluateFourth(double value)
    {
        return UnitConverter3.abob(value);
    }

    public static double EvaluateFifth(double value)
    {
        return UnitConverter3.aboc(value);
    }
}
